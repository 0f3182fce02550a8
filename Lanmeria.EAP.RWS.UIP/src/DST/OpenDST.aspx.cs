/*
 * Shows an activation link that is hidden once the "tdst" service is already open, and exposes two
 * Ajax methods that open a service for an organisation id. Page_Load registers the Ajax type,
 * checks the open state and disables caching. Each Ajax method returns an anonymous object: result
 * holds the service's success flag, and msg holds the message it hands back through its out
 * parameter.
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
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.DST
{
    [AjaxNamespace("DSTAjax")]
    public class OpenDST : PageAspx
    {
        private readonly HtmlAnchor aDst = new HtmlAnchor() { ID = "aDst" };

        protected override void Page_PreLoad()
        {
            this.AddControls(aDst);
        }
        
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Registration happens only on the first request; postbacks reuse the client proxy
                // that already exists.
                Utility_RWS.RegisterTypeForAjax(this.GetType());
            }

            // The link is hidden once "tdst" reports as open, so the user cannot open it a second
            // time.
            if ((ServiceFactory.getService() as IDSTOpen).IsOpen("tdst"))
            {
                aDst.Visible = false;
            }

            ClearCache();
        }

        #region 清除Cache
        /// <summary>
        /// Sets an expiry date in the past and no-store, so the browser never shows a cached copy.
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
        public object OpenDSTNew(string orgId)
        {
            string message;

            // AjaxPro serialises this anonymous object to the client as {result, msg}.
            return new
            {
                result = (ServiceFactory.getService() as IDSTOpen).OpenOrCloseDSTByOrgID(orgId, "open", out message),
                msg = message
            };
        }
        #endregion

        #endregion
        #region 开通Tdst ALBB
        /// <summary>
        /// Same shape as OpenDSTNew, but it calls the ALBB open operation instead.
        /// </summary>
        [AjaxMethod]
        public object OpenDSTALBB(string orgId)
        {
            string message;

            return new
            {

                result = (ServiceFactory.getService() as IDSTOpen).OpenOrCloseDSTALBBByOrgID(orgId, "open", out message),
                msg = message
            };
        }
        #endregion
    }
}
