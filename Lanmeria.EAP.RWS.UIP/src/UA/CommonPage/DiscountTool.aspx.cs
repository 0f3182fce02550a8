/*
 * Renders a discount dialog with labels for amounts passed in the query string, two numeric inputs
 * for the discount amount and the amount after discount, and a tip. Page_PreLoad sets up the
 * inputs and adds every control. Page_Load turns off caching, registers help and CSS, then
 * InitCulture fills the labels from SCM resources and query values. It also emits a script block
 * that defines __noZero and _origTaxAmount for the browser. Both inputs send their changes to the
 * client function NumTextBoxOnValueChange, and no server code here handles those changes.
 */
using System;
using System.Text;
using System.Web.UI;

using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.Data;

using AjaxPro;
using Ufida.T.UIP.Util;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.EAP.UFWeb.UI;
using Lanmeria.EAP.RWS.Base.ControlBuilders;

namespace Lanmeria.EAP.RWS.UIP.UA.CommonPage {
	public partial class DiscountTool : PageAspx {
        /// <summary>
        /// This list item holds the no-close amount; InitCulture shows or hides it depending on
        /// VoucherTypeCode.
        /// </summary>
        private readonly HtmlGenericControl noCLoseAmountLi = new HtmlGenericControl("li") {
            ID = "noCLoseAmountLi"
        };
        private readonly Label amountLable = new Label() {
            ID = "amountLable"
        };
        private readonly Label noCLoseAmountLable = new Label() {
            ID = "noCLoseAmountLable"
        };
        private readonly Label discountLable = new Label() {
            ID = "discountLable"
        };
        /// <summary>
        /// TabIndex 301 and 302 move focus from this box to the after-discount box.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.NumTextBox DiscountAmountText = new Ufida.T.EAP.WebControls.NumTextBox() {
            ID = "DiscountAmountText",
            AllowEdit = true,
            Width = Unit.Pixel(160),
            NegativeFormatColor = "Red",
            OnValueChange = "NumTextBoxOnValueChange",
            TabIndex = 301
        };
        private readonly Label discountAmountLable = new Label() {
            ID = "discountAmountLable"
        };
        private readonly Ufida.T.EAP.WebControls.NumTextBox AfterDiscountAmountText = new Ufida.T.EAP.WebControls.NumTextBox() {
            ID = "AfterDiscountAmountText",
            AllowEdit = true,
            Width = Unit.Pixel(160),
            NegativeFormatColor = "Red",
            OnValueChange = "NumTextBoxOnValueChange",
            TabIndex = 302
        };
        private readonly Label lblTip = new Label() {
            ID = "lblTip"
        };

		protected override void Page_PreLoad() {
			noCLoseAmountLi.Attributes["class"] = "row1";
			this.AddControls(noCLoseAmountLi);
			this.AddControls(amountLable);
			this.AddControls(noCLoseAmountLable);
            this.AddControls(discountLable);
            // maxlength is the standard HTML limit of 13 characters. precision "2" and format
            // "double" are custom attributes that the numeric box carries in its rendered markup.
            DiscountAmountText.Attributes["precision"] = "2";
            DiscountAmountText.Attributes["maxlength"] = "13";
            DiscountAmountText.Attributes["format"] = "double";
			this.AddControls(DiscountAmountText);
            this.AddControls(discountAmountLable);
            // Only the second box gets the offsettop attribute.
            AfterDiscountAmountText.Attributes["offsettop"] = "-2";
            AfterDiscountAmountText.Attributes["precision"] = "2";
            AfterDiscountAmountText.Attributes["maxlength"] = "13";
            AfterDiscountAmountText.Attributes["format"] = "double";
			this.AddControls(AfterDiscountAmountText);
            this.AddControls(lblTip);
		}

		protected override void Page_LoadComplete(PageLoadContext context) {
			base.Page_LoadComplete(context);
		}

		protected void Page_Load(object sender, EventArgs e) {
			// An expiry one tick in the past, together with Expires 0 and no-cache, stops the
			// dialog from being served from cache.
			Response.ExpiresAbsolute = DateTime.Now.AddTicks(-1);
			Response.Expires = 0;
			Response.CacheControl = "no-cache";
			HelpControl.PutContainer(this.Form, System.Web.HttpContext.Current.Request.Url.ToString());
            new BasePage().RegCtlCss(this);

			InitCulture();
		}

        private void InitCulture() {
            lblTip.Text = this.GetGlobalResourceObject("SCM", "DiscountToolTip").ToString();
            discountLable.Text = this.GetGlobalResourceObject("SCM", "UA_Common_ClientTip_Discounttool").ToString();
            discountAmountLable.Text = this.GetGlobalResourceObject("SCM", "DiscountAmount").ToString();

		    // The amounts are used as raw strings; only CurrencyName is URL-decoded.
		    var origTaxAmount = HttpGetter.GetString("OrigTaxAmount");
            var currencyName = System.Web.HttpUtility.UrlDecode(HttpGetter.GetString("CurrencyName"));
            var origTaxAmountNoClose = HttpGetter.GetString("OrigTaxAmountNoClose");

            // Any non-blank VoucherTypeCode shows the no-close line. A missing or blank one hides
            // it and clears its text.
            if(!string.IsNullOrWhiteSpace(HttpGetter.GetString("VoucherTypeCode"))) {
                noCLoseAmountLi.Visible = true;
                // The amount and currency name are joined with no separator, so "100.00" and "USD"
                // become "100.00USD" in the resource format.
                noCLoseAmountLable.Text = string.Format(this.GetGlobalResourceObject("SCM", "ClientTip_Discounttool_Tip_NoCloseAmount").ToString(), origTaxAmountNoClose + currencyName);
            } else {
                noCLoseAmountLi.Visible = false;
                noCLoseAmountLable.Text = string.Empty;
            }
		    // A blank amount becomes "0", so the label shows a number and not just the currency
		    // name.
		    if (string.IsNullOrWhiteSpace(origTaxAmount))
		        origTaxAmount = "0";
            amountLable.Text = string.Format(this.GetGlobalResourceObject("SCM", "ClientTip_Discounttool_Tip1").ToString(), origTaxAmount + currencyName);

            // The key "__tip" registers this block only once per page type. The amount is
            // JavaScript-string-encoded inside quotes and parsed by Number, so "1234.5" gives
            // 1234.5 and "1,234" gives NaN.
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "__tip", "var __noZero='" + this.GetGlobalResourceObject("SCM", "UADiscountToolNoZero").ToString() + "';var _origTaxAmount=Number('" + System.Web.HttpUtility.JavaScriptStringEncode(origTaxAmount) + "')", true);
        }
    }
}
