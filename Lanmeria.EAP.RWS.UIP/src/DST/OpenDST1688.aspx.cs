/*
 * Shows an activation link that is hidden once the "tdst1688" service is already open, and exposes
 * one Ajax method that opens the ALBB variant for an organisation id. Page_Load registers the Ajax
 * type on the first request, checks the open state and turns off caching. The method returns an
 * anonymous {result, msg}, where msg comes from the service's out parameter.
 */
using System;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using Lanmeria.T.DST.Interface;
using Ufida.T.Udt.Common;
using Ufida.T.Udt.Common.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.Publics;
using Ufida.T.EAP.Domains;
using Ufida.T.Udt.WCF.Interface;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.DST
{
    [AjaxNamespace("DSTAjaxALBB")]
    public class OpenDST1688 : PageAspx
    {
        private readonly HtmlAnchor aDstAlbb = new HtmlAnchor() { ID = "aDstAlbb" };

        protected override void Page_PreLoad()
        {
            this.AddControls(aDstAlbb);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Registration happens only on the first request, which makes OpenDSTALBB callable
                // from client script.
                Utility_RWS.RegisterTypeForAjax(this.GetType());
            }
            // Hides the activation link when "tdst1688" reports as already open.
            if ((ServiceFactory.getService() as IDSTOpen).IsOpen("tdst1688"))
            {
                aDstAlbb.Visible = false;
            }

            ClearCache();
        }

        #region 清除Cache
        /// <summary>
        /// An expiry date in the past plus no-store keeps the browser from reusing this page.
        /// </summary>
        private void ClearCache()
        {
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
        }
        #endregion

        #region 公共方法

        #region 开通Tdst
        [AjaxMethod]
        public object OpenDSTALBB(string orgId)
        {
            string message;

            // AjaxPro serialises this to the client as {result, msg}.
            return new
            {

                result = (ServiceFactory.getService() as IDSTOpen).OpenOrCloseDSTALBBByOrgID(orgId, "open", out message),
                msg = message
            };
        }
        #endregion

        #endregion
    }
}
