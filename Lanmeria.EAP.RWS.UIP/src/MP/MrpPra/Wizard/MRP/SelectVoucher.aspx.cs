/*
 * Page exposed to AjaxPro under the namespace "SelectVoucher". Its load-complete hook only defers
 * to the base page, and Page_Load does nothing.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using System;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MRP
{
    [AjaxNamespace("SelectVoucher")]
    public class SelectVoucher : PageAspx
    {
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
