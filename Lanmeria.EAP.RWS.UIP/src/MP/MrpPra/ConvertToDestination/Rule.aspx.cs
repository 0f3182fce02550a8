/*
 * Shows one rule, chosen by the RuleType query value, in a voucher-style form and saves the edited
 * rule. The layout comes from the VoucherTemplateName query value, which VoucherHelper loads into
 * voucherContainer. The rule DTO is fetched from the rule service and put into the form. Page_Load
 * reads the query values before InitCulture and SetRule use them, and InitControl must create
 * voucherHelper before SetRule fills it. On OK, the edited DTO is read back from the form, saved
 * through the same service and the window is closed by a returned script.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.WebController;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.OQL.Api;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.Util;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Web.Browse;
using Ufida.T.Voucher.UIP.Controls;
using Ufida.T.MP.DTO;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.ConvertToDestination
{
    [AjaxNamespace("Rule")]
    public partial class Rule : PageAspx
    {
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm form1 = new HtmlForm() { ID = "form1" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblTipTitle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblTipTitle", Text = "" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnOK", AccessKey = "o" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnCancle", AccessKey = "c", UseSubmitBehavior = false };
        public string voucherTemplateName;
        public string ruleType;
        private Ufida.T.MP.Interface.IPraVoucherService praService = ServiceFactory.getService() as Ufida.T.MP.Interface.IPraVoucherService;
        public Ufida.T.EAP.WebController.VoucherHelper voucherHelper;
        public VoucherInfo voucherInfo;

        /// <summary>
        /// 添加控件
        /// </summary>
        protected override void Page_PreLoad()
        {
            ////添加子控件至Page
            AddControls(form1);
            // Fixed height with visible overflow, so the loaded voucher layout is not clipped
            // inside the container.
            voucherContainer.AddStyle("height: 180px; overflow: visible;");
            AddControls(voucherContainer);            
            AddControls(lblTipTitle);
            AddControls(btnOK);
            AddControls(btnCancle);
        }

        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                AjaxPro.Utility_RWS.RegisterTypeForAjax(GetType()); 
                // Read first, because InitCulture, InitControl and SetRule all depend on these two
                // values.
                ruleType = Request.QueryString["RuleType"];
                voucherTemplateName = Request.QueryString["VoucherTemplateName"];

                InitCulture();
                RegisterEvent();
                InitControl();
                SetRule();
             }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        } 

        /// <summary>
        /// 初始化模板
        /// </summary>
        protected void InitControl()
        {
            voucherHelper = new VoucherHelper(voucherContainer, voucherTemplateName);
            // Voucher is read only after LoadVoucher, so voucherInfo holds the loaded template.
            voucherHelper.LoadVoucher();
            voucherInfo = voucherHelper.Voucher;
            HelpControl.PutContainer(form1, Request.Url.ToString());

            LabelControlInfo mergeRuleLabelControlInfo = voucherInfo.FindLabelControl("MergeRule");
            // The MergeRule label is optional in the template; when present, its dropdown is
            // limited to codes '00', '01' and '02'.
            if (mergeRuleLabelControlInfo != null)
            {
                mergeRuleLabelControlInfo.DropDownWhere = "Code in ('00','01','02')";
            }
        }

        protected void InitCulture()
        {
            this.Title = this.GetGlobalResourceObject("MP", "MP_MrpPraRuleTitle").ToString();
            string tipTitle = "";
            switch (ruleType)
            {
                case "PraGeneratePurchaseOrderRuleDTO":
                    // The order rule shows one of two tips, depending on whether either
                    // manufacturing feature is enabled.
                    if (BusinessContext.Current.AccountInfo.IsFunctionEnable("Manufacture") || BusinessContext.Current.AccountInfo.IsFunctionEnable("ConsignManufacture"))
                    {
                        tipTitle = this.GetGlobalResourceObject("MP", "MP_PraGeneratePurchaseOrderRuleByBom").ToString();
                    }
                    else
                    {
                        tipTitle = this.GetGlobalResourceObject("MP", "MP_PraGeneratePurchaseOrderRuleByNoBom").ToString();
                    }
                    break;
                case "PraGeneratePurchaseRequisitionRuleDTO":
                    tipTitle = this.GetGlobalResourceObject("MP", "MP_PraGeneratePurchaseRequisitionRule").ToString();
                    break;
                // An unknown RuleType leaves the tip label empty.
                default:
                    break;
            }

            lblTipTitle.Text = tipTitle;

            //设置按钮 英文
            object gb = this.GetGlobalResourceObject("UA", "btnOK");
            // The button texts are set only when the resource exists, while the title lookup above
            // calls ToString directly on its result.
            if (gb != null)
            {
                btnOK.Text = gb.ToString();
                btnOK.ToolTip = gb.ToString() + "(Alt+O)";
            }

            //设置按钮 英文
            object gb2 = this.GetGlobalResourceObject("UA", "btnCancel");
            if (gb2 != null)
            {
                btnCancle.Text = gb2.ToString();
                btnCancle.ToolTip = gb2.ToString() + "(Alt+C)";
            }
        }

        public void SetRule()
        {
            DTO ruleDTO = null;
            // Each known RuleType passes a new DTO of the matching type to FindRule; any other
            // value leaves ruleDTO null.
            switch (ruleType)
            {
                case "PraGeneratePurchaseOrderRuleDTO":
                    ruleDTO = praService.FindRule(new PraGeneratePurchaseOrderRuleDTO());
                    break;
                case "PraGeneratePurchaseRequisitionRuleDTO":
                    ruleDTO = praService.FindRule(new PraGeneratePurchaseRequisitionRuleDTO());
                    break;
                default:
                    break;
            }
            // Needs voucherHelper from InitControl, so SetRule must run after it.
            voucherHelper.SetDTO(ruleDTO);
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        protected void RegisterEvent()
        {
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            // ProcessPostData runs the inner save with the request context and returns that
            // context to the caller.
            return base.ProcessPostData((ctx) => { btnOK_Click_Inner(ctx); return; });
        }
        public PageLoadContext btnOK_Click_Inner(PageLoadContext context)
        {
            try
            {
                // Both the container's page and this page are marked as postbacks before GetDTO
                // reads the edited values back from the voucher controls.
                voucherContainer.Page.IsPostBack = true;
                this.IsPostBack = true;                
                DTO ruleDTO = voucherHelper.GetDTO();
                praService.SaveRule(ruleDTO);                
                // The close script is registered only after SaveRule returns, so a failed save
                // leaves the window open.
                ClientScript.RegisterStartupScript(this.GetType(), "_clientMPConvertToDestinationRule", "window.close();", true);
                // The scripts travel back in the context so the client runs window.close(); on an
                // exception they are not set and the handler deals with the error.
                context.Data = Page.ClientScript.Scripts;                
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            return context;
        }
    }
}
