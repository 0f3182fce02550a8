using System;
using System.Web;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP
{
    /// <summary>
    /// The application's start: calls what the pages need set up before the first request.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            RWSSetings.Init();
        }
    }
}
