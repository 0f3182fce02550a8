/*
 * Offers a fixed list of system placeholders, such as system date, login date and operator, that a
 * designer can pick for a card field. Page_PreLoad adds the form, drop-down panel, label, combo
 * box and OK button, and Page_LoadComplete swaps resource placeholders in the output for localized
 * text. Page_Load registers the page with AjaxPro and, on the first request only, builds the six
 * combo items. Each item's Id is a bracketed token and its Code a small script literal that gives
 * a MaxLength.
 */
using System;
using System.Collections.Generic;


using System.Web;
using System.Web.UI;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.UIP.App_Code;


using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.Login.DTO;
using Ufida.T.SM.Module.Interface;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    public partial class RefSystemInfo : BasePage
    {
        #region 界面变量定义
        /// <summary>
        /// View state is switched off for this form.
        /// </summary>
        private readonly HtmlForm frmEnumFiles = new HtmlForm { ID = "frmEnumFiles", EnableViewState = false };
        private readonly DropDownComboList DropDownComboList1 = new DropDownComboList { ID = "DropDownComboList1", ShowAddButton = false };
        private readonly Label LabTitle = new Label { ID = "LabTitle" };

        private readonly RefComboBox rcbBaseFiles = new RefComboBox
        {
            ID = "rcbBaseFiles",
            Width = new Unit("240"),
            DropDownPanelID = "DropDownComboList1"
        };

        /// <summary>
        /// Pressing O with the browser's access-key modifier activates the button, and return false
        /// stops the button from submitting after btOkClick runs.
        /// </summary>
        private readonly Button btnSave = new Button { CssClass = "btn_normal big", ID = "btnSave", AccessKey = "O", OnClientClick = "btOkClick();return false;" };
        #endregion

        protected override void Page_PreLoad()
        {
            AddControls(frmEnumFiles);
            AddControls(DropDownComboList1);

            LabTitle.Text = GetGlobalResourceObject("Voucher", "Voucher8088");
            AddControls(LabTitle);

            AddControls(rcbBaseFiles);
            btnSave.Text = GetGlobalResourceObject("Common", "CommonOK");
            btnSave.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(btnSave);
        }

        /// <summary>
        /// Four placeholder Ids are replaced; two of them, written in different forms, both receive
        /// the CommonCancel text, so either form in the page template gets localized.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            context.AddResults(
            new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
            {
                Id = "Resources.Voucher.Voucher8088",
                Text = GetGlobalResourceObject("Voucher", "Voucher8088")
            }
            );

            context.AddResults(
            new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(Common, CommonCancel_Tip)",
                Text = GetGlobalResourceObject("Common", "CommonCancel_Tip")
            }
            );

            context.AddResults(
            new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(Common, CommonCancel)",
                Text = GetGlobalResourceObject("Common", "CommonCancel")
            }
            );

            context.AddResults(
            new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
            {
                Id = "Resources:Common,CommonCancel",
                Text = GetGlobalResourceObject("Common", "CommonCancel")
            }
            );

            base.Page_LoadComplete(context);

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Uses the AjaxPro registration variant that does not add the default script; Expires
            // -1 then marks the response as already expired.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(GetType());
            Response.Expires = -1;

            if (!this.IsPostBack)
            {
                rcbBaseFilesBind();
            }
        }

        /// <summary>
        /// Builds the six items in a fixed order, sets EnumName and turns off editing. Only the
        /// first item sets the combo's Text and Value, so it is preselected, and the combo's Code
        /// is not set here. MaxLength is 10 for the date and period tokens, 19 for the system time
        /// and 500 for the operator and clerk tokens.
        /// </summary>
        private void rcbBaseFilesBind()
        {
            rcbBaseFiles.EnumItems = new List<EnumItem>();
            rcbBaseFiles.EnumName = "SystemInfo";
            rcbBaseFiles.AllowEdit = false;

            EnumItem item = new EnumItem();
            item.Name = ResourceHelper.GetResourceValue("Voucher", "Voucher8089");
            item.Id = "[%SystemDate%]";
            item.Code = "[{MaxLength:'10'}]";
            rcbBaseFiles.Text = item.Name;
            rcbBaseFiles.Value = item.Id;
            rcbBaseFiles.EnumItems.Add(item);

            // The variable is reused, but each item is a new EnumItem, so every list entry is a
            // separate object.
            item = new EnumItem();
            item.Name = ResourceHelper.GetResourceValue("Voucher", "Voucher8200");
            item.Id = "[%SystemTime%]";
            item.Code = "[{MaxLength:'19'}]";
            rcbBaseFiles.EnumItems.Add(item);

            
            item = new EnumItem();
            item.Name = ResourceHelper.GetResourceValue("Voucher", "Voucher8090");
            item.Id = "[%LoginDate%]";
            item.Code = "[{MaxLength:'10'}]";
            rcbBaseFiles.EnumItems.Add(item);

            item = new EnumItem();
            item.Name = ResourceHelper.GetResourceValue("Voucher", "Voucher8091");
            item.Id = "[%OperationPeriod%]";
            item.Code = "[{MaxLength:'10'}]";
            rcbBaseFiles.EnumItems.Add(item);

            item = new EnumItem();
            item.Name = ResourceHelper.GetResourceValue("Voucher", "Voucher8092");
            item.Id = "[%Operator%]";
            item.Code = "[{MaxLength:'500'}]";
            rcbBaseFiles.EnumItems.Add(item);

            item = new EnumItem();
            item.Name = ResourceHelper.GetResourceValue("Voucher", "Voucher8093");
            item.Id = "[%Clerk%]";
            item.Code = "[{MaxLength:'500'}]";
            rcbBaseFiles.EnumItems.Add(item);

        }
    }
}
