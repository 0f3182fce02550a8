/*
 * Success page for opening a cloud organisation. On first load it passes the HTML-encoded
 * organisation name to client script as orgName. Its AjaxGetRedirectUrl callback returns the
 * redirect URL that CSPUrlManager builds from the given root URL.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.TP.EAP.Cloud.Interface;
using System;
using System.Web;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.GZQ.UIP;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    [AjaxNamespace("RegistOrgRetT")]
    public class RegistOrgRetT : PageAspx
    {
        #region 私有方法

        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                Utility_RWS.RegisterTypeForAjax(typeof(RegistOrgRetT));
                // A direct cast throws if the service is not an ICloudAppService, where an as cast
                // would yield null.
                var cloudSvr = (ICloudAppService)ServiceFactory.getService();
                this.ClientScript.RegisterStartupScript(this.GetType(), "RegistOrgRetT", "<script type='text/javascript'>var orgName='" + HttpUtility.HtmlEncode(cloudSvr.GetCloudOrgName()) + "';</script>");
            }
        }
        #endregion

        #region 客户端回调方法
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        [AjaxPreventInjection(true)]
        public string AjaxGetRedirectUrl(string rootUrl)
        {
            // Unlike the failure page's version, no connection check runs before the URL is built.
            string r = new CSPUrlManager(rootUrl).GetRegOrgPageRedirectUrl();
            return r;
        }
        #endregion


    }
}
