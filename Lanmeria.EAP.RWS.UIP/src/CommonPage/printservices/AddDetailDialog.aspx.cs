/*
 * Shows a small dialog with a title label and OK and Cancel HTML buttons for inserting detail rows
 * when printing. Page_PreLoad gives both buttons the "btn_normal big" class and registers the
 * controls. Page_Load fills the window title, the label and both button captions from resources on
 * every request, postbacks included.
 */
using System;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices
{
    /// <summary>
    /// 打印插入明细行
    /// </summary>
    public partial class AddDetailDialog : PageAspx
    {
        protected override void Page_PreLoad()
        {
            AddControls(Label_title);
            ok_btn.Attributes["class"] = "btn_normal big";
            AddControls(ok_btn);
            cancel_btn.Attributes["class"] = "btn_normal big";
            AddControls(cancel_btn);
        }

        /// <summary>
        /// Adds nothing of its own and only passes the context to the base implementation.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Appending string.Empty turns the resource lookup into a string, and a null lookup
            // becomes "".
            Title = GetGlobalResourceObject("Voucher", "ClientTip_Voucher_PrintAddDetailTitle") + string.Empty;
            Label_title.Text = GetGlobalResourceObject("Voucher", "ClientTip_Voucher_PrintDetail") + string.Empty;
            // HtmlInputButton shows its caption through Value, not Text.
            cancel_btn.Value = GetGlobalResourceObject("Common", "CommonCancel") + string.Empty;
            ok_btn.Value = GetGlobalResourceObject("Common", "CommonOK") + string.Empty;
        }

		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label_title = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label
		{
			ID = "Label_title"
		};
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton ok_btn = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton
		{
			ID = "ok_btn"
		};
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton cancel_btn = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton
		{
			ID = "cancel_btn"
		};

    }
}
