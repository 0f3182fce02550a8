/*
 * Builds a batch-update dialog the same way as the quick-setting page, using fields it inherits,
 * but with a 270px voucher container. It also registers a hidden field that carries the user's
 * login date. OnInit fills that field from the business context in a standard date format, so the
 * value travels with the rendered page.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Drawing;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.DataStruct;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MRP.Suggest
{
    public class BatchUpdate : Ufida.T.MP.UIP.QuickSettingBasePage
    {
        protected override void Page_PreLoad()
        {
            this.form1 = new HtmlForm() { ID = "form1" };
            this.AddControls(this.form1); 

            this.voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
            this.voucherContainer.AddStyle("height: 270px; overflow: visible;");
            this.AddControls(voucherContainer);
            this.AddControls(txtLoginDate);

            this.lblTipTitle = new Label { ID = "lblTipTitle", ForeColor = ColorTranslator.FromHtml("#c13003"), Text = "" };
            this.lblTipTitle.Font.Size = new FontUnit("Smaller");
            this.AddControls(this.lblTipTitle);

            this.btnOK = new Button { ID = "btnOK", CssClass = "btn_normal", AccessKey = "o" };
            this.AddControls(this.btnOK);

            this.btnCancle = new Button { ID = "btnCancle", CssClass = "btn_normal", AccessKey = "c", UseSubmitBehavior = false };
            this.AddControls(this.btnCancle);
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The login date comes from BusinessContext.Current.UserInfo and is formatted with
            // TPDateTime's Standard style.
            this.txtLoginDate.Value = TPDateTime.ToString(BusinessContext.Current.UserInfo.LoginDate, TPDateTime.ToStringStyle.Standard);
        }
        
        /// <summary>
        /// Declared last but initialized with the instance, so it already exists when Page_PreLoad
        /// registers it and OnInit sets it.
        /// </summary>
        private readonly HiddenField txtLoginDate= new HiddenField { ID = "txtLoginDate" };

    }
}
