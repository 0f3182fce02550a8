// Stand-in for Ufida.T.EAP.DataStruct.Context.TPContext: the signed-in user and the session values of the current
// browser session (outside a web request, of the call's session where the work has one, else of the process).
using System.Web;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class TPContext
    {
        private const string Key = "Ufida.T.EAP.DataStruct.Context.TPContext";
        private static readonly TPContext processContext = new TPContext();
        private readonly TPSession session = new TPSession();

        public static TPContext Current
        {
            get
            {
                HttpContext http = HttpContext.Current;
                if (http == null || http.Session == null)
                {
                    // Work begun off a request, under a session of its own (SessionManager.getSession), has that user.
                    return Ufida.T.EAP.Aop.Session.UserSession.ContextOfCall() ?? processContext;
                }
                TPContext context = http.Session[Key] as TPContext;
                if (context == null)
                {
                    context = new TPContext();
                    http.Session[Key] = context;
                }
                return context;
            }
        }

        /// <summary>The signed-in user, or null before sign-in.</summary>
        public UserInfo User { get; private set; }

        public TPSession Session
        {
            get { return session; }
        }

        public void SetUser(UserInfo user)
        {
            User = user;
            if (user != null && user.IsLogin)
            {
                UserOnlineStatusHelp.Add(user);
            }
        }
    }
}
