// Stand-in for Ufida.T.AA.UIP.Privilige.PreviligeControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.UIP.Privilige
{
    public class PreviligeControl
    {
        /// <summary>Whether the signed-in user holds the right (operation) on the function (menu code); nobody signed in holds none.</summary>
        public static bool HavePrevilige(string p0, string p1)
        {
            return Ufida.T.UIP.UAUIPrivilige.UAUIPriviligeControl.HavePrevilige(p0, p1);
        }

        /// <summary>The signed-in user's ID; null where nobody is signed in.</summary>
        public static string GetUserID()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user == null ? null : user.UserID;
        }
    }
}
