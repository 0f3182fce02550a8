/*
 * Builds the quick-setting page's controls in code and hands them to the base page. Page_PreLoad
 * creates and adds the form, a fixed-height voucher container, a tip label and the OK and Cancel
 * buttons, and RegesiterControl copies those same instances into the base class's fields, so the
 * base page's logic acts on the controls that are actually rendered. Page_LoadComplete only defers
 * to the base.
 */
using System.Drawing;
using System.Web;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;
using WebControl = Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl;
using Label = Lanmeria.EAP.TSystem.Web.UI.WebControls.Label;
using Button = Lanmeria.EAP.TSystem.Web.UI.WebControls.Button;
using PlaceHolder = Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using AjaxPro;
using Ufida.T.EAP.QueryExt.DTO;

using Ufida.T.DI.DTO.RRA;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA.QuickSetting
{
	public class QuickSetting : Ufida.T.DI.UIP.RRA.QuickSettingBasePage
    {
        private readonly HtmlForm form1 = new HtmlForm { ID = "form1" };
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID="voucherContainer"};
        private readonly Label lblTipTitle = new Label() { ID = "lblTipTitle", ForeColor = ColorTranslator.FromHtml("#c13003"), Text = "" };
        private readonly Button btnOK = new Button() { ID = "btnOK",CssClass="btn_normal",AccessKey="o"};
        private readonly Button btnCancle = new Button() { ID = "btnCancle", CssClass = "btn_normal", AccessKey = "c", UseSubmitBehavior = false };
        protected override void Page_PreLoad()
        {
            //添加各种控件
            AddControls(form1);
            // The height is fixed, but overflow stays visible, so content taller than 230px is
            // still shown rather than clipped.
            voucherContainer.AddStyle("height: 230px; overflow: visible;");
            AddControls(voucherContainer);
            lblTipTitle.Font.Size = new FontUnit("Smaller");
            AddControls(lblTipTitle);
            AddControls(btnOK);
            AddControls(btnCancle);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// The base fields are assigned the exact objects added in Page_PreLoad; if any were left
        /// unset, the base page would work with different controls from the ones on the page.
        /// </summary>
        protected override void RegesiterControl()
        {
            base.lblTipTitle = this.lblTipTitle;
            base.form1 = this.form1;
            base.btnOK = this.btnOK;
            base.btnCancle = this.btnCancle;
            base.voucherContainer = this.voucherContainer;
        }
	}
}
