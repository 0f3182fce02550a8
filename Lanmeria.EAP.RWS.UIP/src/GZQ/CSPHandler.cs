/*
 * Page class whose own PreLoad and Load handlers are empty; LoadComplete passes straight to
 * CSPHandlerPageBase, which supplies any behaviour beyond these handlers.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.TP.EAP.Cloud.DTO;
using Lanmeria.TP.EAP.Cloud.Interface;
using System;
using System.Web;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.GZQ.UIP;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    public class CSPHandler : CSPHandlerPageBase
    {
        #region 私有方法
        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Keeps the base LoadComplete work in place; without this call that work would be
            // skipped.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
