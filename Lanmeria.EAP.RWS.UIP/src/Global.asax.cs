using System;
using System.Web;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP
{
    /// <summary>
    /// The application's start: calls what the pages need set up before the first request; a session's end releases its locks.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            RWSSetings.Init();
        }

        /// <summary>The functions that the session held end with it.</summary>
        protected void Session_End(object sender, EventArgs e)
        {
            Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Mutex.Interface.IMutex>().ClearApplyAsRefresh(Session.SessionID);
        }
    }
}
