// Stand-in for Ufida.T.SM.Login.UIP.LoginManager, which no part holds: written from its callers. The sign-in and its single sign-on are not rebuilt.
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
        // Single sign-on is part of the sign-in, which is not rebuilt: no other application is ever associated with a user.

        /// <summary>The address that signs the user in to the associated application: none is associated.</summary>
        public string SSOGetAutoLoginUrl(string fromApp)
        {
            throw new InvalidOperationException("No application is associated through single sign-on: " + fromApp);
        }

        /// <summary>The applications associated with the signed-in user (AppCode, AppName, AppUserID): none.</summary>
        public System.Data.DataTable SSOGetApps()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("AppCode");
            table.Columns.Add("AppName");
            table.Columns.Add("AppUserID");
            return table;
        }

        /// <summary>Ends the association with the application: there is none to end.</summary>
        public bool SSORemoveAssociate(string fromApp)
        {
            return false;
        }
    }
}
