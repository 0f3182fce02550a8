/*
 * Page class with no logic of its own: Page_Load is empty and load-complete only calls the base
 * page, so what this page does at run time comes from PageAspx.
 */
using System;
using Lanmeria.EAP.RWS;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.DataTransfer;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.DataStruct;
using Ufida.T.UIP_RWS.UAW;
using Ufida.T.UAP;
using Ufida.T.EAP.ErrorInfo.UIP;
using Ufida.T.UIP.Data.BO;
using Ufida.T.UIP.Data.Pub.Contract;
using AjaxPro;
using Ufida.T.UIP.Util;
using Ufida.T.UIP.Print.Web;
using Ufida.T.UAP.Auth;
using Ufida.T.BAP.Web.Base;
using Ufida.T.SA.Itf.UIP.UAW;
using Ufida.T.BAP.Web.Base.Script;
using Ufida.T.EAP.Upgrade.UIP;
using Ufida.T.SA.UIP_RWS.UAW;
using Ufida.T.EAP.VCache;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.SA.SaleInvoice
{
    public class DownLoadSaleInvoiceStringStream : PageAspx
    {

        /// <summary>
        /// Overridden without calling the base, so whatever PageAspx does at pre-load does not run
        /// for this page.
        /// </summary>
        protected override void Page_PreLoad()
        {

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {

           
        }

    }
}
