/*
 * Shows and saves the rule for generating purchase orders. Page_PreLoad builds the controls.
 * Page_Load then reads RuleType and VoucherTemplateName from the query string, localizes the
 * texts, wires the cancel button's client handler, loads the named voucher template into the
 * container and fills it with the stored rule. btnOK_Click is an AJAX method run through
 * ProcessPostData: it saves the voucher's DTO through the RRA service and returns the page's
 * registered client scripts. Exceptions on both paths go to the exception handler for this page.
 */
using System;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.BAP.Web.Util;
using AjaxPro;
using System.Drawing;
using System.Data;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Lock.Interface;

using Ufida.T.EAP.Domains;
using Ufida.T.DI.DTO.RRA;
namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
	public class Rule : PageAspx
	{
        private readonly HtmlForm form1 = new HtmlForm { ID = "form1" };
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer"};
        private readonly Label lblTipTitle = new Label() { ID = "lblTipTitle", ForeColor = ColorTranslator.FromHtml("#c13003"), Text = "" };
        private readonly Button btnOK = new Button() { ID = "btnOK",AccessKey="o"};
        private readonly Button btnCancle = new Button() { ID = "btnCancle", AccessKey = "c", UseSubmitBehavior = false };
        protected override void Page_PreLoad()
        {
            //添加各种控件
            AddControls(form1);
            voucherContainer.AddStyle("height: 180px; overflow: visible;");
            AddControls(voucherContainer);
            lblTipTitle.Font.Size = new FontUnit("Smaller");
            AddControls(lblTipTitle);
            AddControls(btnOK);
            AddControls(btnCancle);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        public string voucherTemplateName;
        public string ruleType;

        public Ufida.T.EAP.WebController.VoucherHelper voucherHelper;
        public VoucherInfo voucherInfo;

        /// <summary>
        /// The service is resolved once per page instance; SetRule and btnOK_Click_Inner both
        /// depend on it.
        /// </summary>
        IRRABulidPOBaseService rraService = ServiceFactory.getService() as IRRABulidPOBaseService;
        
        
        

        /// <summary>
        /// The order matters: voucherTemplateName must be read before InitControl builds the
        /// VoucherHelper from it, and InitControl must run before SetRule, which writes into that
        /// helper.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                ruleType = Request.QueryString["RuleType"];
                voucherTemplateName =Request.QueryString["VoucherTemplateName"];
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

        protected void InitControl()
        {
            // LoadVoucher must run before Voucher is read, because the template is loaded into
            // voucherContainer by that call.
            voucherHelper = new VoucherHelper(this.voucherContainer, voucherTemplateName);
            voucherHelper.LoadVoucher();
            voucherInfo = voucherHelper.Voucher as Ufida.T.EAP.SystemObject.VoucherInfo;

            HelpControl.PutContainer(this.form1, Request.Url.ToString());

            // 动态设定html参照的DropDownWhere
            LabelControlInfo GenerateLabelControlInfoMergeStrategy = voucherInfo.FindLabelControl("MergeRule");
            // Only a template that contains a "MergeRule" label control gets the filter; otherwise
            // the template is left unchanged.
            if (GenerateLabelControlInfoMergeStrategy != null)
            {
                GenerateLabelControlInfoMergeStrategy.DropDownWhere = "Code in ('00','01','02')";
            }
        }

        protected void InitCulture()
        {
            // The title and tip text are used as returned, while the two button texts are applied
            // only when their resource exists; if either button resource is missing, that button
            // keeps its empty text and tooltip.
            this.Title = GetGlobalResourceObject("DI", "DI_RRA_MrpPraRuleTitle").ToString();
            this.lblTipTitle.Text = GetGlobalResourceObject("DI", "DI_RRA_GeneratePurchaseOrderRule").ToString();
            object objOk = GetGlobalResourceObject("UA", "btnOK");
            if (objOk != null)
            {
                btnOK.Text = objOk.ToString();
                // For example, a resource text of "OK" gives the tooltip "OK(Alt+O)", which
                // matches the button's AccessKey "o".
                btnOK.ToolTip = objOk.ToString() + "(Alt+O)";
            }
            object objCancel = GetGlobalResourceObject("UA", "btnCancel");
            if (objCancel != null)
            {
                btnCancle.Text = objCancel.ToString();
                btnCancle.ToolTip = objCancel.ToString() + "(Alt+C)";
            }
        }

        /// <summary>
        /// 设置规则到前台
        /// </summary>
        public void SetRule()
        {
            // 得到规则DTO，并且将规则赋值给当前页面
            Ufida.T.EAP.Domains.DTO ruleDTO = null;
            // FindRule is given a new, empty RRAGeneratePORuleDTO, and the DTO it returns is
            // pushed into the voucher's fields.
            ruleDTO = rraService.FindRule(new Ufida.T.DI.DTO.RRA.RRAGeneratePORuleDTO());
            voucherHelper.SetDTO(ruleDTO);
        }

        #region 控件方法
        protected void RegisterEvent()
        {
            // The client handler's return value decides whether the click goes any further.
            btnCancle.OnClientClick = "return btnCancel_Click()";
        }
        
        [AjaxMethod]
        public PageLoadContext btnOK_Click() { 
            // ProcessPostData wraps the inner handler, which receives the context and returns it
            // after setting its Data.
            return this.ProcessPostData(
                ctx => btnOK_Click_Inner(ctx));
        }
        public PageLoadContext btnOK_Click_Inner(PageLoadContext context)
        {
            try
            {
                // GetDTO reads the edited voucher fields back out. The window.close() script is
                // registered only if SaveRule returns without throwing, so a failed save leaves
                // the window open after the handler runs.
                rraService.SaveRule(voucherHelper.GetDTO());
                ClientScript.RegisterStartupScript(GetType(), "_clientDIConvertToDestinationRule", "window.close();", true);
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }

            // Data is set whether the save succeeded or not, so the client always receives the
            // scripts registered so far.
            context.Data = Page.ClientScript.Scripts;
            return context;
        }
        #endregion

    }

}
