// Stand-in for Ufida.T.EAP.Aop.Session.SessionManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop.Session
{
    public class SessionManager
    {
        public static void ResetSessionTimeStamp(string p0)
        {
            throw new NotImplementedException();
        }

        public static UserSession getSession()
        {
            throw new NotImplementedException();
        }

        /// <summary>The signed-in user.</summary>
        public static Ufida.T.EAP.DataStruct.Context.UserInfo GetUserInfo()
        {
            return Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
        }
    }
}
