// Stand-in for Ufida.T.EAP.Aop.Session.SessionManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop.Session
{
    public class SessionManager
    {
        /// <summary>Keeps the session of a long call from timing out. Here a session ends only with its browser session
        /// (ASP.NET's, which no call's work ends), so there is no time stamp of its own to reset.</summary>
        public static void ResetSessionTimeStamp(string p0)
        {
        }

        /// <summary>The session of the call (work begun off a request names it by "c_u_i_d"), else of the request.</summary>
        public static UserSession getSession()
        {
            return UserSession.Current();
        }

        /// <summary>The signed-in user.</summary>
        public static Ufida.T.EAP.DataStruct.Context.UserInfo GetUserInfo()
        {
            return Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
        }
    }
}
