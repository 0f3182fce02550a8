// Stand-in for Ufida.T.SCM.Base.SCMSession, which no part holds: values kept in the user's web session.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMSession
    {
        /// <summary>The value kept under the key in the user's session; null where none is (or there is no session).</summary>
        public static object GetSession(string p0)
        {
            var session = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Session;
            return session == null ? null : session[p0];
        }

        public static void SetSession(string p0, object value)
        {
            var session = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Session;
            if (session != null)
            {
                session[p0] = value;
            }
        }

        public static void Remove(string p0)
        {
            var session = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Session;
            if (session != null)
            {
                session.Remove(p0);
            }
        }
    }
}
