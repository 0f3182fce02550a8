/*
 * Backs a dialog that edits the current user's rule through a voucher form. Page_Load registers
 * the page for AjaxPro, then fills the title, tip labels and button texts from resources. It then
 * builds the voucher form named by voucherTemplateName into voucherContainer and loads the rule
 * from FindRule into it. btnOK_Click runs the save handler through ProcessPostData. The handler
 * reads the form back into a DTO, passes it to SaveRule and returns a startup script that closes
 * the window. Exceptions in loading and saving go to the handler from ExceptionHandlerFactory.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Configuration;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Config;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.FileHandle.Interface;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.SM.Login.DTO;
using Ufida.T.SM.Login.Interface;
using Ufida.T.UIP.Base;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.WebController;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.OSS.Interface;
using Ufida.T.EAP.Voucher.WebController_RWS;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.Tails.Exceptions;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.UIP_RWS.MetadataParser;
using Ufida.T.DI.BQ.Base;
using Ufida.T.EAP.AopBase;
using Ufida.T.SCM.UIP.Base.BQ.Base;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.EAP.NetJoin.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.FI.Web.BQ.Constants;
using Ufida.T.SCM.UIP.MaterialFilter.DTO;
using Ufida.T.UIP.Base.ControlLogic;
using Ufida.T.UIP.Base.JSCaseManage;
using Ufida.T.UIP.Base.SCMBaseControlLogic;
using Ufida.T.UIP.Base.TCreate;
using Ufida.T.Union.Tails.Core.Toolkit;
using Ufida.T.StateMentAffair.Base;
using Ufida.T.Tails.DefaultValue;
using Ufida.T.Union.Tails.Core.Security;
using Ufida.T.EAP.VoucherExt;
using Ufida.T.Union.Tails.Core.MetaData;
using Ufida.T.UIP.Base.JsonParser;
using EAPSystem = Ufida.T.EAP.SystemObject;
using Ufida.T.FI.Web;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.Util;
using Ufida.T.ZTE.Base;
using Ufida.T.UpgradeAssistant;
using Ufida.T.SCM.UIP.Base.Common;
using Ufida.T;
using Ufida.T.BAP.Web.Upload;
using Ufida.T.SCM.Base;
using Ufida.T.PMD.Web.BQ.Constants;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Ufida.T.SM.UIP.ResourceCommon;
using Ufida.T.SM.UIP.Checkin.BQ.Constants;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Data;
using Ufida.T.SM.UIP.Checkin;
using Lanmeria.EAP.TSystem.Diagnostics;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.MP.Constants;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MultiIntoProduction
{
    [AjaxNamespace("MipRule")]
    public class MipRule : PageAspx
    {
        private readonly HtmlForm form1 = new HtmlForm { ID = "form1" };
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        private readonly Label lblTipTitle = new Label { ID = "lblTipTitle", Text = "" }; //text只能动态在后台取
        private readonly Label lblTipTitle1 = new Label { ID = "lblTipTitle1", Text = "" }; //text只能动态在后台取
        private readonly Label lblTipTitle2 = new Label { ID = "lblTipTitle2", Text = "" }; //text只能动态在后台取
        private readonly Label lblTipTitle3 = new Label { ID = "lblTipTitle3", Text = "" }; //text只能动态在后台取
        private readonly Button btnOK = new Button { ID = "btnOK", CssClass = "btn_normal", AccessKey = "o" };
        private readonly Button btnCancle = new Button { ID = "btnCancle", CssClass = "btn_normal", AccessKey = "c", UseSubmitBehavior = false };

        /// <summary>
        /// Set in Page_Load before InitControl passes it to VoucherHelper to pick the form
        /// template.
        /// </summary>
        public string voucherTemplateName = null;
        /// <summary>
        /// Created in InitControl. SetRule and the save handler both depend on it, so neither works
        /// before InitControl has run.
        /// </summary>
        public VoucherHelper voucherHelper = null;
        public VoucherInfo voucherInfo; //枚举select使用

        /// <summary>
        /// Created once per page instance when the field is initialised. Both loading and saving
        /// the rule use it.
        /// </summary>
        private IMipVoucherService mipVoucherService = Ufida.T.EAP.Aop.ServiceFactory.getService<IMipVoucherService>();

        #region init 

        /// <summary>
        /// The container gets a fixed 40px height with visible overflow, so the form can extend
        /// past it. The buttons are added after the labels.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(form1);
            voucherContainer.AddStyle("height: 40px; overflow: visible;");
            this.AddControls(voucherContainer);
            this.AddControls(lblTipTitle);
            this.AddControls(lblTipTitle1);
            this.AddControls(lblTipTitle2);
            this.AddControls(lblTipTitle3);

            this.AddControls(btnOK);
            this.AddControls(btnCancle);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());

                this.voucherTemplateName = "MipRule";

                // InitControl has to run before SetRule, because SetRule calls voucherHelper,
                // which InitControl creates. Any exception in these steps stops the remaining ones
                // and goes to the handler below.
                InitCulture();
                RegisterEvent();
                InitControl();
                SetRule();
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #endregion

        #region InitControl
        /// <summary>
        /// Loads the voucher template into voucherContainer and keeps the resulting voucher
        /// definition in voucherInfo. It then attaches the help container to form1 using the
        /// current request URL.
        /// </summary>
        protected void InitControl()
        {
            this.voucherHelper = new VoucherHelper(this.voucherContainer, this.voucherTemplateName);
            this.voucherHelper.LoadVoucher();
            this.voucherInfo = this.voucherHelper.Voucher;


            HelpControl.PutContainer(this.form1, this.Request.Url.ToString());

        }

        #endregion

        #region 界面初始化

        /// <summary>
        /// The title and tip label lookups call ToString directly, so a missing resource throws
        /// there and ends up in Page_Load's exception handler.
        /// </summary>
        protected void InitCulture()
        {
            this.Title = this.GetGlobalResourceObject("MP", "MP_MIP_BtnRuleSet").ToString();

            lblTipTitle.Text = this.GetGlobalResourceObject("MP", "MP_MipRuleTips").ToString();
            lblTipTitle1.Text = this.GetGlobalResourceObject("MP", "MP_MipRuleTips_1").ToString();
            lblTipTitle2.Text = this.GetGlobalResourceObject("MP", "MP_MipRuleTips_2").ToString();
            lblTipTitle3.Text = this.GetGlobalResourceObject("MP", "MP_MipRuleTips_3").ToString();

            // A missing button resource is skipped, which leaves that button with no text or
            // tooltip.
            var btn1 = this.GetGlobalResourceObject("UA", "btnOK");
            if (btn1 != null)
            {
                btnOK.Text = btn1.ToString();
                // The tooltip hint matches the button's access key: "o" for OK and "c" for cancel.
                btnOK.ToolTip = btn1.ToString() + "(Alt+O)";
            }
            var btn2 = this.GetGlobalResourceObject("UA", "btnCancel");
            if (btn2 != null)
            {
                btnCancle.Text = btn2.ToString();
                btnCancle.ToolTip = btn2.ToString() + "(Alt+C)";
            }
        }

        /// <summary>
        /// Reads the saved rule for the current user and writes its values into the voucher form.
        /// </summary>
        public void SetRule()
        {
            MipRuleDTO ruleDTO = mipVoucherService.FindRule(BusinessContext.Current.UserInfo.UserID);
            voucherHelper.SetDTO(ruleDTO);
        }
        protected void RegisterEvent()
        {

        }



        #endregion

        /// <summary>
        /// Client entry point for OK. ProcessPostData supplies the PageLoadContext that the inner
        /// handler fills and returns.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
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
                // Both postback flags are set before GetDTO reads the form back.
                this.voucherContainer.Page.IsPostBack = true;
                this.IsPostBack = true;
                // If SaveRule or GetDTO throws, the close script below is never registered, so the
                // window stays open and the error is handled instead.
                mipVoucherService.SaveRule(voucherHelper.GetDTO());

                Page.ClientScript.RegisterStartupScript(this.GetType(), "_clientMPConvertToDestinationRule", "window.close();", true);

                // The registered scripts are returned in the context data, which is how the close
                // script reaches the client after the save.
                context.Data = Page.ClientScript.Scripts;

            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }

            // The context is returned whether or not the save succeeded. On failure, it carries no
            // close script.
            return context;
        }
    }
}
