// Stand-in for Ufida.T.EAP.DataStruct.LoginInfoHelper, which no part holds: the signed-in user's facts (TPContext).
using System;

using Ufida.T.BAP.Base.Util;

namespace Ufida.T.EAP.DataStruct
{
    public class LoginInfoHelper
    {
        /// <summary>The ID of the signed-in user; null where nobody is signed in.</summary>
        public static dynamic GetUserID()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user == null ? null : user.UserID;
        }

        /// <summary>The edition of the signed-in user's account set; the first edition where nobody is signed in.</summary>
        public static Ufida.T.EAP.DataStruct.Context.VersionTypeEnum GetVersionType()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user == null ? default(Ufida.T.EAP.DataStruct.Context.VersionTypeEnum) : user.VersionType;
        }

        /// <summary>The date the signed-in user signed in with.</summary>
        public static DateTime GetLoginDate()
        {
            return Ufida.T.SCM.Base.SCMDate.GetLoginDate();
        }

        /// <summary>Whether the signed-in user's account set has been carried forward to its next year: the flag that the
        /// carry-forward leaves with the account set (IAccount.SetCarryForwardFlag); false where nobody is signed in.</summary>
        public static bool IsCarriedForward()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user != null && Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.CommonInterface.SystemManagement.IAccount>().IsCarryPerioded(user.DataSource);
        }
    }
}
