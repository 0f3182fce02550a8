/*
 * Shows the download prompt for an import template: Control_PreLoad adds the labels, button and
 * hidden field with default resource texts, Page_Load replaces the title and content texts for the
 * current voucher, and Control_LoadComplete copies VoucherName into the hidden field. VoucherName
 * is backed by strVoucherTitle and VoucherTitle by _VoucherTitle.
 */
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.UIP.Base;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DTS.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.EAP.DataStruct.Context;
using Zip.Utility;
using System.Web;

namespace Lanmeria.EAP.RWS.UIP.Portal.Init.Initialization
{
    public partial class InitializationDown : PageAscx
    {
        #region Control
        private readonly Label LabelTitle = new Label() { ID = "LabelTitle" };
        private readonly Label LabelContent = new Label() { ID = "LabelContent" };
        private readonly Button ButtDown = new Button() { ID = "ButtDown", CssClass = "btn_normal" };
        /// <summary>
        /// Carries the voucher name into the rendered page.
        /// </summary>
        private readonly HtmlInputHidden voucherName = new HtmlInputHidden() { ID = "voucherName" };
        #endregion

        private string strVoucherTitle = string.Empty; 
        private string _VoucherTitle = string.Empty; 

        public override AscxStyle Style 
        { 
            get { return AscxStyle.Large; } 
        } 

        protected override void Control_PreLoad()
        {
            // Default texts; Page_Load may overwrite LabelTitle and LabelContent for specific
            // vouchers.
            LabelTitle.Text = this.GetGlobalResourceObject("Account", "Account1126");
            this.AddControls(LabelTitle);
            LabelContent.Text = this.GetGlobalResourceObject("Account", "Account1127");
            this.AddControls(LabelContent);
            ButtDown.Text = this.GetGlobalResourceObject("Account", "Account1128");
            this.AddControls(ButtDown);
            this.AddControls(voucherName);
        }

        protected override void Control_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Runs after Page_Load, so the hidden field gets whatever VoucherName holds by then.
            voucherName.Value = VoucherName;
            base.Control_LoadComplete(context);  
        }

        public string VoucherTitle 
        {
            set 
            {
                _VoucherTitle = value;
            }
            get 
            {
                return _VoucherTitle;
            }
        }

        public string VoucherName 
        {
            set 
            {
                strVoucherTitle = value;
            }
            get 
            {
                return strVoucherTitle;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Nothing is changed when VoucherName is empty.
            if (strVoucherTitle != "")
            {
                string title = ResourceHelper.GetResourceValue("Account", "Account1129");
                string content = ResourceHelper.GetResourceValue("Account", "Account1130");
                if (!string.IsNullOrEmpty(VoucherTitle))
                {
                    // The resource strings serve as format templates with the voucher title as
                    // argument.
                    Page.Header.Title = string.Format(title,  VoucherTitle);
                    LabelContent.Text = string.Format(content, VoucherTitle);
                }

                string vTitle = ResourceHelper.GetResourceValue("Account", "Account2070");

                string auxTitle = ResourceHelper.GetResourceValue("Account", "Account2071");

                string auxDetailTitle = ResourceHelper.GetResourceValue("Account", "Account2072");
                // The three account period-begin names override any VoucherTitle-based text with
                // their own resource title, and also replace LabelTitle.
                if (VoucherName == "AccountPeriodBegin")
                {
                    LabelTitle.Text = ResourceHelper.GetResourceValue("Account", "Account1131");
                    Page.Header.Title = string.Format(title, vTitle);
                    LabelContent.Text = string.Format(content, vTitle);
                }
                else if (VoucherName == "AccountAuxPeriodBegin")
                {
                    LabelTitle.Text = ResourceHelper.GetResourceValue("Account", "Account1131");
                    Page.Header.Title = string.Format(title, auxTitle);
                    LabelContent.Text = string.Format(content, auxTitle);
                }
                else if (VoucherName == "AccountAuxPeriodBeginDetail")
                {
                    LabelTitle.Text = ResourceHelper.GetResourceValue("Account", "Account1131");
                    Page.Header.Title = string.Format(title, auxDetailTitle);
                    LabelContent.Text = string.Format(content, auxDetailTitle);
                }
            }
        }
    }
}
