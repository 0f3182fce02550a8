// Stand-in for Ufida.T.SM.Login.UIP.LoginManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Login.UIP
{
    public class LoginManager
    {
        public void Login(string p0, string userName, string newPWd, DateTime now)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the session's user is signed in.</summary>
        public bool CheckUserOnline()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user != null && user.IsLogin;
        }
            public string SSOGetAutoLoginUrl(string fromApp)
        {
            throw new NotImplementedException();
        }

        public System.Data.DataTable SSOGetApps()
        {
            throw new NotImplementedException();
        }

        public bool SSORemoveAssociate(string fromApp)
        {
            throw new NotImplementedException();
        }
    }
}
