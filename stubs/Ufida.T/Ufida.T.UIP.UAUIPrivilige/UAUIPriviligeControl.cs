// Stand-in for Ufida.T.UIP.UAUIPrivilige.UAUIPriviligeControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.UAUIPrivilige
{
    public class UAUIPriviligeControl
    {
        /// <summary>Whether the signed-in user holds the right (operation) on the function (menu code); nobody signed in holds none.</summary>
        public static bool HavePrevilige(string p0, string p1)
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user != null && Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService>().IsHasAuth(user.UserID, p0, p1);
        }
    }
}
