/*
 * Edits the MRP conversion rule for one target voucher type, chosen by the "targetVoucherCode"
 * request parameter. Page_Load maps that code to a voucher template, loads localized tips, builds
 * the voucher form and fills its inventory-class-level choices from the service. It then wires
 * client event handlers and loads the current user's saved rule into the form. The AjaxPro method
 * btnOK_Click reads the form back into an MrpRuleDTO, stamps it with the user and voucher code,
 * saves it and closes the window. Exceptions in loading and saving go to the shared exception
 * handler.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.SystemObject;
using Ufida.T.BAP.Web.Util;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.WebController;
using Ufida.T.MP.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.Interface;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MRP.Suggest
{
    [AjaxNamespace("MrpRule")]
    public class MrpRule : PageAspx
    {
        private readonly HtmlForm form1 = new HtmlForm { ID = "form1" };

        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        
        /// <summary>
        /// These four tip labels start empty and get their text from InitCulture.
        /// </summary>
        private readonly Label lblTipTitle = new Label { ID = "lblTipTitle", Text = "" };

        private readonly Label lblTipTitle1 = new Label { ID = "lblTipTitle1", Text = "" };

        private readonly Label lblTipTitle2 = new Label { ID = "lblTipTitle2", Text = "" };

        private readonly Label lblTipTitle3 = new Label { ID = "lblTipTitle3", Text = "" };

        private readonly Button btnOK = new Button { ID = "btnOK", CssClass = "btn_normal", AccessKey = "o" };
        private readonly Button btnCancle = new Button { ID = "btnCancle", CssClass = "btn_normal", AccessKey = "c", UseSubmitBehavior = false };

        /// <summary>
        /// Holds a voucher code such as "PU01" or "MP05". It chooses the template, the tip texts
        /// and the key under which the rule is read and saved.
        /// </summary>
        private string targetVoucherCode;
        public string voucherTemplateName;
        public VoucherHelper voucherHelper;
        public VoucherInfo voucherInfo;
        /// <summary>
        /// The service is fetched from the factory when the page is constructed. If the returned
        /// object is not an IMrpSuggestVoucherService, the field is null.
        /// </summary>
        private IMrpSuggestVoucherService mrpSuggestVoucherService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IMrpSuggestVoucherService;

        protected override void Page_PreLoad()
        {
            this.AddControls(form1);

            this.voucherContainer.AddStyle("height: 40px; overflow: visible;");
            this.AddControls(voucherContainer);
            
            this.AddControls(this.lblTipTitle);
            this.AddControls(this.lblTipTitle1);
            this.AddControls(this.lblTipTitle2);
            this.AddControls(this.lblTipTitle3);

            this.AddControls(this.btnOK);

            this.AddControls(this.btnCancle);
        }
                 
        /// <summary>
        /// The order matters. The template name must exist before InitControl loads the voucher,
        /// and InitControl creates voucherHelper and voucherInfo, which RegisterEvent and SetRule
        /// use. Any exception thrown along the way is passed to the exception handler instead of
        /// propagating.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Registers this page type with AjaxPro so the client can call btnOK_Click.
                Utility_RWS.RegisterTypeForAjax(GetType());

                this.targetVoucherCode = Server.UrlDecode(Request["targetVoucherCode"]);
                this.voucherTemplateName = this.GetVoucherTemplateName(this.targetVoucherCode);
                this.InitCulture();
                this.InitControl();
                this.RegisterEvent();
                this.SetRule();
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Loads the voucher template into voucherContainer and keeps its VoucherInfo. The
        /// "InventoryClassLev" field gets its enum items from the service, and the help control is
        /// attached to the form for the current URL.
        /// </summary>
        protected void InitControl()
        {
            this.voucherHelper = new VoucherHelper(this.voucherContainer, this.voucherTemplateName);
            this.voucherHelper.LoadVoucher();
            this.voucherInfo = this.voucherHelper.Voucher;
            
            // The empty list is replaced at once by the service result.
            IList<EnumItem> items = new List<EnumItem>();
            items = this.GetInventoryClassLevItems();
            this.voucherInfo.FindLabelControl("InventoryClassLev").SetFieldValue("EnumItems", items);

            HelpControl.PutContainer(this.form1, this.Request.Url.ToString());
        }

        private IList<EnumItem> GetInventoryClassLevItems()
        {
            return this.mrpSuggestVoucherService.GetInventoryClassLev();
        }

        /// <summary>
        /// Uses an exact, case-sensitive lookup, so "MP05" gives "MrpRule_ManufactureOrder". A code
        /// outside the four keys makes the indexer throw, and a null code makes it throw too;
        /// Page_Load's handler catches either.
        /// </summary>
        private string GetVoucherTemplateName(string targetVoucherCode)
        {
            return new Dictionary<string, string>()
            {
                {"PU01","MrpRule_PurchaseRequisition"},
                {"PU02","MrpRule_PurchaseOrder"},
                {"MP05","MrpRule_ManufactureOrder"},
                {"OM05","MrpRule_OutSourceOrder"},
            }[targetVoucherCode];
        }

        protected void InitCulture()
        {
            this.Title = this.GetGlobalResourceObject("MP", "MP_MIP_BtnRuleSet").ToString();
            this.lblTipTitle.Text = this.GetGlobalResourceObject("MP", "MP_MipRuleTips").ToString();
            this.lblTipTitle1.Text = this.GetGlobalResourceObject("MP", "MP_MipRuleTips_1").ToString();
            this.lblTipTitle2.Text = this.GetGlobalResourceObject("MP", "MP_MipRuleTips_2").ToString();
            this.lblTipTitle3.Text = this.GetGlobalResourceObject("MP", "MP_MipRuleTips_3").ToString();
            if ("MP05".Equals(this.targetVoucherCode, StringComparison.OrdinalIgnoreCase))
            {
                this.lblTipTitle1.Text = this.GetGlobalResourceObject("MP", "MrpRule_ManufactureOrder_1").ToString();
                this.lblTipTitle3.Text = this.GetGlobalResourceObject("MP", "MrpRule_ManufactureOrder_3").ToString();
            }
            if ("OM05".Equals(this.targetVoucherCode, StringComparison.OrdinalIgnoreCase))
            {
                this.lblTipTitle1.Text = this.GetGlobalResourceObject("MP", "MrpRule_OutSourceOrder_1").ToString();
                this.lblTipTitle3.Text = this.GetGlobalResourceObject("MP", "MrpRule_OutSourceOrder_3").ToString();
            }
            if ("PU01".Equals(this.targetVoucherCode, StringComparison.OrdinalIgnoreCase))
            {
                this.lblTipTitle1.Text = this.GetGlobalResourceObject("MP", "MrpRule_PurchaseRequisition_1").ToString();
                this.lblTipTitle3.Text = this.GetGlobalResourceObject("MP", "MrpRule_PurchaseRequisition_3").ToString();
            }
            if ("PU02".Equals(this.targetVoucherCode, StringComparison.OrdinalIgnoreCase))
            {
                this.lblTipTitle1.Text = this.GetGlobalResourceObject("MP", "MrpRule_PurchaseOrder_1").ToString();
                this.lblTipTitle3.Text = this.GetGlobalResourceObject("MP", "MrpRule_PurchaseOrder_3").ToString();
            }
            // The button resources are null-checked. Each tooltip adds the Alt shortcut that
            // matches the button's AccessKey.
            var okText = this.GetGlobalResourceObject("UA", "btnOK");
            if (okText != null)
            {
                this.btnOK.Text = okText.ToString();
                this.btnOK.ToolTip = okText + "(Alt+O)";
            }
            var cancelText = this.GetGlobalResourceObject("UA", "btnCancel");
            if (cancelText != null)
            {
                this.btnCancle.Text = cancelText.ToString();
                this.btnCancle.ToolTip = cancelText + "(Alt+C)";
            }

        }

        /// <summary>
        /// Reads the rule saved for the current user ID and target voucher code, then pushes it
        /// into the voucher form.
        /// </summary>
        public void SetRule()
        {
            MrpRuleDTO mrpRuleDTO = this.mrpSuggestVoucherService.FindRule(TPContext.Current.User.UserID, this.targetVoucherCode);
            this.voucherHelper.SetDTO(mrpRuleDTO);
        }

        /// <summary>
        /// Each event is bound to the name of a client-side handler function, passed as a string.
        /// </summary>
        protected void RegisterEvent()
        {
            this.voucherInfo.OnValueChange = "OnValueChangeHandler";                        //值改变事件
            this.voucherInfo.OnRefChanged = "OnRefChangedHandler";                           //参照发生改变事件
            this.voucherInfo.OnRefClick = "OnRefClickHandler";                              //查-参照事件,针对袖珍型
            this.voucherInfo.SetFieldValue("OnRefCboClick", "OnRefCboClickHandler");            //查-参照事件,针对传统型
            this.voucherInfo.SetFieldValue("OnComboClick", "OnComboClickHandler");          //查下拉框事件
        }
  

        /// <summary>
        /// The AjaxPro entry point runs the inner handler inside ProcessPostData and returns the
        /// PageLoadContext that ProcessPostData gives back.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            return this.ProcessPostData(ctx =>
            {
                this.btnOK_Click_Inner(ctx);
            });
        }

        public PageLoadContext btnOK_Click_Inner(PageLoadContext context)
        {
            try
            {
                // Marks both the container's page and this page as postbacks before the DTO is
                // read back from the form.
                this.voucherContainer.Page.IsPostBack = true;
                this.IsPostBack = true;
                // If GetDTO returns something other than an MrpRuleDTO, this is null and the next
                // line throws, which the handler below catches.
                MrpRuleDTO mrpRuleDTO = this.voucherHelper.GetDTO() as MrpRuleDTO;
                // The user ID and voucher code are stamped on the DTO, matching the pair SetRule
                // uses to find the rule again.
                mrpRuleDTO.IdUser = TPContext.Current.User.UserID;
                mrpRuleDTO.VoucherTypeCode = targetVoucherCode;

                this.mrpSuggestVoucherService.SaveRule(mrpRuleDTO);
                // The window-closing script is only registered after SaveRule succeeds, and
                // context.Data then carries the page's script collection. When the save throws,
                // the handler runs and the context comes back without that script.
                this.ClientScript.RegisterStartupScript(GetType(), "_clientMPConvertToDestinationRule", "window.close();", true);
                context.Data = this.Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            return context;
        }

    }

}
