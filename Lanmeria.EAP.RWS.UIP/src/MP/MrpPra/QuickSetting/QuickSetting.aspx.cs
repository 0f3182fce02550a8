/*
 * Builds the control tree of a quick-setting dialog during pre-load, and every control it builds
 * goes into a field the class inherits rather than declares. The controls are a form, a voucher
 * container fixed at 230px, an empty red tip label and OK/Cancel buttons, each registered with
 * AddControls. Only the cancel button opts out of submit behaviour.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Drawing;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.QuickSetting
{
    public class QuickSetting : Ufida.T.MP.UIP.QuickSettingBasePage
    {
        protected override void Page_PreLoad()
        {
            this.form1 = new HtmlForm() { ID = "form1" };
            this.AddControls(this.form1);

            this.voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
            this.voucherContainer.AddStyle("height: 230px; overflow: visible;");
            this.AddControls(this.voucherContainer);

            this.lblTipTitle = new Label { ID = "lblTipTitle", ForeColor = ColorTranslator.FromHtml("#c13003"), Text = "" };
            this.lblTipTitle.Font.Size = new FontUnit("Smaller");
            this.AddControls(this.lblTipTitle);

            this.btnOK = new Button { ID = "btnOK", CssClass = "btn_normal", AccessKey = "o" };
            this.AddControls(this.btnOK);

            // Unlike OK, Cancel is built with UseSubmitBehavior off, so it does not act as the
            // form's submit button.
            this.btnCancle = new Button { ID = "btnCancle", CssClass = "btn_normal", AccessKey = "c", UseSubmitBehavior = false };
            this.AddControls(this.btnCancle);
        }
    }
}
