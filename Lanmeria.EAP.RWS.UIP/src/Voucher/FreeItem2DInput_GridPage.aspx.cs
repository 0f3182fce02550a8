/*
 * Sets up an AJAX-enabled page whose server side only registers a div container and a form, and
 * exposes the class to AjaxPro. It adds no grid or data logic of its own.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
namespace Lanmeria.EAP.RWS.UIP.Voucher
{
    public class FreeItem2DInput_GridPage : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl gridContainer = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("div") { ID = "gridContainer" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm form1 = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm() { ID = "form1" };
        protected override void Page_PreLoad()
        {
            // The container and form are registered before the base PreLoad runs.
            AddControls(gridContainer);
            AddControls(form1);
            base.Page_PreLoad();
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Adds no replacement results of its own and relies on the base page.
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(FreeItem2DInput_GridPage));          
        }
    }
}
