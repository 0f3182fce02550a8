/*
 * Hands page script the server table from the AQD service, without needing session state.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.Login.Interface;

namespace Lanmeria.EAP.RWS.UIP.UFAQD
{
    [AjaxNamespace("InitServerInfo")]
    public class InitServerInfo : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected override void Page_PreLoad()
        {
            
        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public DataTable GetServerUrl(string urlType) //获取访问URL
        {
            // Returns the service's table as it is. If the factory returns another service type,
            // the as cast gives null and this call throws.
            return (ServiceFactory.getService() as IAQDService).GetServer();
            
        }
    }
}
