/*
 * Page class for the sale order trace body with no logic of its own: Page_Load is empty and
 * load-complete only calls the base page, so what this page does at run time comes from PageAspx.
 */
using System;
using Smart.Web.UI.WebControls;
using TSystem.Web.UI.WebControls;
using AjaxPro;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.Print;
using Lanmeria.EAP.RWS;
using TSystem.MTMsg;
using Lanmeria.EAP.RWS.Base.Abstractions;
using System.Web.UI.WebControls;
using Ufida.T.EAP.ErrorInformation;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.Base;
using System.Data.SqlClient;

using Ufida.T.SA.DTO;
using Ufida.T.UAP.Auth;
using Ufida.T.EAP.DataStruct;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool
{
    public class SaleOrderTraceBody : PageAspx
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
