/*
 * Shows a dialog for choosing how the sales and purchasing business processes of the current
 * account set are configured, and saves those choices through an AJAX method. Page_PreLoad places
 * the fixed controls and their localized texts on the page. Page_Load then calls InitPage, which
 * reads the stored options, checks the matching radio buttons, builds a script of client calls
 * that replays those choices, and disables what the option service says cannot change.
 * Page_LoadComplete sends localized strings, that script, the two change flags and isCyvaria to
 * the client. SavePara maps posted values back to option codes, writes only changed options, then
 * refreshes option expressions and several caches.
 */
namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    using System;
    using System.Collections.Generic;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.UIP.App_Code;
    using TSystem.Util;
    using TSystem.Web.UI;
    using TSystem.Web.UI.HtmlControls;
    using TSystem.Web.UI.WebControls;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.CommonDTO;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.Mutex.Interface;
    using Ufida.T.EAP.Privilege.Interface;
    using Ufida.T.EAP.WebController;
    using Ufida.T.SM.AccountInfo.DTO;
    using Ufida.T.SM.AccountOption.Interface;
    using Ufida.T.SM.CommonInterface;
    using Ufida.T.SM.Interface;
    using Ufida.T.UIP.Base.ExceptionHandler;
    using Ufida.T.UIP.Util;

    /// <summary>
    /// Client script reaches the AJAX methods of this page under this namespace name, so renaming
    /// it breaks those client calls.
    /// </summary>
    [AjaxPro.AjaxNamespace("CommonPage_SetupAccount_BusinessProcess")]
    public class BusinessProcess : DialogPageBase
    {
        /// <summary>
        /// Script of client function calls assembled by InitPage to replay the stored choices in
        /// the browser; it stays empty when InitPage does not finish, and Page_LoadComplete sends
        /// whatever it holds.
        /// </summary>
        string InitPageJs = "";
        /// <summary>
        /// Container handed to HelpControl.PutContainer in Page_Load together with the current
        /// request URL; Page_PreLoad styles it and places it on the page.
        /// </summary>
        HtmlGenericControl helpDiv = new HtmlGenericControl("div") { ID = "helpDiv" };
        /// <summary>
        /// Set in Page_Load from the account service and sent to the client in Page_LoadComplete;
        /// it keeps its default false when InitPage throws first.
        /// </summary>
        protected bool isCyvaria;
        #region 销售
        // 显示/隐藏
        HtmlGenericControl SAAccountSaleDeliveryDiv = new HtmlGenericControl("div") { ID = "SAAccountSaleDeliveryDiv" };
        // （销售账户）核算规则
        DropDownList ddlSAAccount = new DropDownList { ID = "ddlSAAccount", Width = new Unit("150") };
        // 独立流程
        RadioButton radSAWorkflow_Divide = new RadioButton { ID = "radSAWorkflow_Divide", Checked = true, GroupName = "gnSAWorkflow" };
        /// <summary>
        /// Default-workflow pair shown under the independent flow; InitPage checks _0 when
        /// SADefaultWorkflow is "0" and _1 for any other value.
        /// </summary>
        RadioButton radSADefaultWorkflow_0 = new RadioButton { ID = "radSADefaultWorkflow_0", Checked = true, GroupName = "gnSADefaultWorkflow" };
        RadioButton radSADefaultWorkflow_1 = new RadioButton { ID = "radSADefaultWorkflow_1", GroupName = "gnSADefaultWorkflow" };

        // 一体化流程
        RadioButton radSAWorkflow_Unite = new RadioButton { ID = "radSAWorkflow_Unite", GroupName = "gnSAWorkflow" };
        /// <summary>
        /// Default-workflow pair used when SAAccount is not "0"; InitPage checks _1 only when
        /// SAAccountDefaultWorkflow is "1", so a missing or unexpected value falls back to _0.
        /// </summary>
        RadioButton radSAAccountDefaultWorkflow_0 = new RadioButton { ID = "radSAAccountDefaultWorkflow_0", Checked = true, GroupName = "gnSAAccountDefaultWorkflow" };
        RadioButton radSAAccountDefaultWorkflow_1 = new RadioButton { ID = "radSAAccountDefaultWorkflow_1", GroupName = "gnSAAccountDefaultWorkflow" };
        #endregion

        #region 进货

        // 显示/隐藏
        HtmlGenericControl PUAccountPuArrivalDiv = new HtmlGenericControl("div") { ID = "PUAccountPuArrivalDiv" };
        // （进货账户）核算规则 
        DropDownList ddlPUAccount = new DropDownList { ID = "ddlPUAccount", Width = new Unit("150") };
        // 独立流程
        RadioButton radPUWorkflow_Divide = new RadioButton { ID = "radPUWorkflow_Divide", GroupName = "gnPUWorkflow", Checked = true };
        /// <summary>
        /// Purchasing counterpart of the sales default pair; PUDefaultWorkflow "0" checks _0, any
        /// other value checks _1.
        /// </summary>
        RadioButton radPUDefaultWorkflow_0 = new RadioButton { ID = "radPUDefaultWorkflow_0", Checked = true, GroupName = "gnPUDefaultWorkflow" };
        RadioButton radPUDefaultWorkflow_1 = new RadioButton { ID = "radPUDefaultWorkflow_1", GroupName = "gnPUDefaultWorkflow" };

        // 一体化流程
        RadioButton radPUWorkflow_Unite = new RadioButton { ID = "radPUWorkflow_Unite", GroupName = "gnPUWorkflow" };
        /// <summary>
        /// Used when PUAccount is not "0"; unlike sales, InitPage checks _0 only for "0", so a
        /// missing or unexpected value falls back to _1 here.
        /// </summary>
        RadioButton radPUAccountDefaultWorkflow_0 = new RadioButton { ID = "radPUAccountDefaultWorkflow_0", Checked = true, GroupName = "gnPUAccountDefaultWorkflow" };
        RadioButton radPUAccountDefaultWorkflow_1 = new RadioButton { ID = "radPUAccountDefaultWorkflow_1", GroupName = "gnPUAccountDefaultWorkflow" };
        #endregion

        /// <summary>
        /// The client click handler returns the result of Save(), so a false result stops the
        /// button from posting back; saving goes through SavePara instead.
        /// </summary>
        Button ButtSave = new Button { ID = "ButtSave", CssClass = "btn_normal big", AccessKey = "o", OnClientClick = "return Save()", UseSubmitBehavior = false };
        /// <summary>
        /// The client handler always returns false, so this button never posts back and only runs
        /// exit() in the browser.
        /// </summary>
        Button ButtExit = new Button { ID = "ButtExit", CssClass = "btn_normal big", AccessKey = "c", OnClientClick = "exit();return false;", UseSubmitBehavior = false };
        /// <summary>
        /// Used only by SavePara, to record a success entry after all save steps have completed.
        /// </summary>
        IOperationLogService oprtLog = ServiceFactory.getService() as IOperationLogService;

        /// <summary>
        /// Shared by InitPage, IsAccCanChange and SavePara; options are read and written as
        /// AccInformationDTO records looked up by codes such as "SAAccount" or "PUWorkflow".
        /// </summary>
        IAccountOptionService accountOptionService = ServiceFactory.getService() as IAccountOptionService;

        /// <summary>
        /// Places every control on the page before Page_Load runs, so InitPage can set Checked and
        /// Enabled on controls that are already in place; each radio's Text is filled from a global
        /// resource before it is added.
        /// </summary>
        protected override void Page_PreLoad()
        {
            // Zero width keeps the help container from taking horizontal space in the dialog.
            helpDiv.AddStyle("position: relative;width: 0px; height: 15px;");
            this.AddControls(helpDiv);

            this.AddControls(this.SAAccountSaleDeliveryDiv);
            this.AddControls(this.radSAWorkflow_Divide);
            radSADefaultWorkflow_0.Text = base.GetGlobalResourceObject("Account","Account1432").ToString();
            this.AddControls(this.radSADefaultWorkflow_0);
            radSADefaultWorkflow_1.Text = base.GetGlobalResourceObject("Account", "Account1432").ToString();
            this.AddControls(this.radSADefaultWorkflow_1);
            this.AddControls(this.radSAWorkflow_Unite);
            radSAAccountDefaultWorkflow_0.Text = base.GetGlobalResourceObject("Account", "Account1432").ToString();
            this.AddControls(this.radSAAccountDefaultWorkflow_0);
            radSAAccountDefaultWorkflow_1.Text = base.GetGlobalResourceObject("Account", "Account1432").ToString();
            this.AddControls(this.radSAAccountDefaultWorkflow_1);

            this.AddControls(this.PUAccountPuArrivalDiv);
            this.AddControls(this.radPUWorkflow_Divide);
            radPUDefaultWorkflow_0.Text = base.GetGlobalResourceObject("Account", "Account1432").ToString();
            this.AddControls(this.radPUDefaultWorkflow_0);
            radPUDefaultWorkflow_1.Text = base.GetGlobalResourceObject("Account", "Account1432").ToString();
            this.AddControls(this.radPUDefaultWorkflow_1);
            this.AddControls(this.radPUWorkflow_Unite);
            radPUAccountDefaultWorkflow_0.Text = base.GetGlobalResourceObject("Account", "Account1432").ToString();
            this.AddControls(this.radPUAccountDefaultWorkflow_0);
            radPUAccountDefaultWorkflow_1.Text = base.GetGlobalResourceObject("Account", "Account1432").ToString();
            this.AddControls(this.radPUAccountDefaultWorkflow_1);

            // The OK and Cancel captions and tooltips come from the Common resource set.
            ButtSave.Text = base.GetGlobalResourceObject("Common", "CommonOK").ToString();
            ButtSave.ToolTip = base.GetGlobalResourceObject("Common", "CommonOK_Tip").ToString();
            this.AddControls(ButtSave);
            ButtExit.Text = base.GetGlobalResourceObject("Common", "CommonCancel").ToString();
            ButtExit.ToolTip = base.GetGlobalResourceObject("Common", "CommonCancel_Tip").ToString();
            this.AddControls(ButtExit);
        }

        /// <summary>
        /// Each ReplaceTextResult pairs an Id with a value for the client side; the Ids appear in
        /// two spellings, "Resources:Set,Key" and "Resources.Set.Key", and a new entry must use
        /// exactly the spelling the page refers to.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources:Account,Account1226", Text = this.GetGlobalResourceObject("Account", "Account1226") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Common.CommonSaveSuccess", Text = this.GetGlobalResourceObject("Common", "CommonSaveSuccess") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1234", Text = this.GetGlobalResourceObject("Account", "Account1234") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1472", Text = this.GetGlobalResourceObject("Account", "Account1472") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources:SM,SM_BusinessProcess_001", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_001") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources:SM,SM_BusinessProcess_002", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_002") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1235", Text = this.GetGlobalResourceObject("Account", "Account1235") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1236", Text = this.GetGlobalResourceObject("Account", "Account1236") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1237", Text = this.GetGlobalResourceObject("Account", "Account1237") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1238", Text = this.GetGlobalResourceObject("Account", "Account1238") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1239", Text = this.GetGlobalResourceObject("Account", "Account1239") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1240", Text = this.GetGlobalResourceObject("Account", "Account1240") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1466", Text = this.GetGlobalResourceObject("Account", "Account1466") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1241", Text = this.GetGlobalResourceObject("Account", "Account1241") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_003", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_003") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_004", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_004") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_005", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_005") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_006", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_006") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_007", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_007") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_008", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_008") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_009", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_009") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_010", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_010") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_011", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_011") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1242", Text = this.GetGlobalResourceObject("Account", "Account1242") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources:SM,SM_BusinessProcess_012", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_012") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources:SM,SM_BusinessProcess_013", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_013") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1243", Text = this.GetGlobalResourceObject("Account", "Account1243") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1244", Text = this.GetGlobalResourceObject("Account", "Account1244") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1245", Text = this.GetGlobalResourceObject("Account", "Account1245") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1246", Text = this.GetGlobalResourceObject("Account", "Account1246") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1247", Text = this.GetGlobalResourceObject("Account", "Account1247") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Account.Account1467", Text = this.GetGlobalResourceObject("Account", "Account1467") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_014", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_014") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_015", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_015") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_016", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_016") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_017", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_017") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_018", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_018") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_019", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_019") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_020", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_020") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_021", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_021") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_BusinessProcess_022", Text = this.GetGlobalResourceObject("SM", "SM_BusinessProcess_022") });
            // These last four results carry state computed in Page_Load, so this method must run
            // after it; if InitPage failed, the flags stay false and the script stays empty.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "saAccountValidat", Text = saAccountValidat });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "puAccountValidat", Text = puAccountValidat });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "InitPageJs", Text = InitPageJs });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "isCyvaria", Text = isCyvaria });
            base.Page_LoadComplete(context);
        }


        /// <summary>
        /// Handles the normal load: it turns off browser caching, registers the AJAX proxy, reads
        /// the stored options and sets help and menu data. Every step after the registration sits
        /// in one try block, so a failure anywhere is shown through the page's exception handler
        /// instead of propagating.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // An expiry of -1 marks the response as already expired, so reopening the dialog
            // fetches the page again and shows the current option values.
            Response.Expires = -1;

            // Registration generates the client proxy through which the browser calls the
            // AjaxMethod members of this type, SavePara among them.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(BusinessProcess));

            try
            {
                // InitPage runs first; when it throws, the menu code, request URL, help container
                // and isCyvaria are all skipped.
                this.InitPage();
                // The same menu code is written to the operation log by SavePara.
                MenuCode = "SYS0403";
                RequestUrl = this.Request.RawUrl;
                HelpControl.PutContainer(helpDiv, System.Web.HttpContext.Current.Request.Url.ToString());

                IAccountService accountWebService = ServiceFactory.getService<IAccountService>();
                // This value is sent to the client as isCyvaria in Page_LoadComplete, so it must
                // be set before that stage runs.
                isCyvaria = accountWebService.IsCyvariaType("");

            }
            catch (Exception ex)
            {
                // The handler is chosen by the exception's type and reports the error on this
                // page.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }

        }

        /// <summary>
        /// Whether the SAAccount option may still be changed; set by InitPage, used there to enable
        /// ddlSAAccount, and sent to the client in Page_LoadComplete. puAccountValidat plays the
        /// same role for PUAccount and ddlPUAccount.
        /// </summary>
        private bool saAccountValidat;
        private bool puAccountValidat;
        /// <summary>
        /// 选项是否允许修改
        /// </summary>
        /// <param name="accCode"></param>
        /// <returns></returns>
        public bool IsAccCanChange(string accCode)
        {
            bool saAccountValidat = false;
            // Returns the service's answer directly; any exception from the check gives false, so
            // an option whose state cannot be checked is treated as locked.
            try
            {
                return accountOptionService.AccValidat(accCode);
            }
            catch (Exception)
            {
                saAccountValidat = false;
            }
            return saAccountValidat;
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        private void InitPage()
        {
            // The script is built in a local that hides the field and is copied to the field near
            // the end, so an exception part way through leaves the field empty rather than half
            // built.
            string InitPageJs = string.Empty;
            #region 销售的初始化执行
            // Both change flags are read before the option values, and they only affect Enabled
            // and tooltips below, not which radios are checked.
            saAccountValidat = IsAccCanChange("SAAccount");
            bool saWorkflowValidat = IsAccCanChange("SAWorkflow");
            // Example: SAAccount "0", SAWorkflow "1" and SADefaultWorkflow "1" check
            // radSAWorkflow_Divide and radSADefaultWorkflow_1 and add
            // "onclickRadSADefaultWorkflow_1();". Any SAAccount value other than "0" takes the
            // else branch.
            if (accountOptionService.GetAccountInfo("", "SAAccount").Value == "0")//SA账户模式
            {
                // Only "1" means the independent flow; any other SAWorkflow value, including an
                // unexpected one, selects the unified flow.
                if (accountOptionService.GetAccountInfo("", "SAWorkflow").Value == "1")//独立流程
                {
                    radSAWorkflow_Divide.Checked = true;
                    if (accountOptionService.GetAccountInfo("", "SADefaultWorkflow").Value == "0")//默认流程为销售流程
                    {
                        radSADefaultWorkflow_0.Checked = true;
                        InitPageJs = InitPageJs + "onclickRadSADefaultWorkflow_0();";
                    }
                    else//默认流程为物流流程
                    {
                        radSADefaultWorkflow_1.Checked = true;
                        InitPageJs = InitPageJs + "onclickRadSADefaultWorkflow_1();";
                    }
                }
                else//一体化流程
                {
                    // The unified flow appends a single call and leaves the default-workflow pair
                    // at its declared state.
                    radSAWorkflow_Unite.Checked = true;
                    InitPageJs = InitPageJs + "onclickRadSAWorkflow_Unite();";
                }
            }
            else //物流账户模式
            {
                // Here only the account-mode pair is set; the workflow radios keep their declared
                // defaults, which has radSAWorkflow_Divide checked.
                if (accountOptionService.GetAccountInfo("", "SAAccountDefaultWorkflow").Value == "1")//物流流程
                {
                    InitPageJs = InitPageJs + "onclickRadSAAccountDefaultWorkflow_1();";
                    radSAAccountDefaultWorkflow_1.Checked = true;
                }
                else//销售流程
                {
                    InitPageJs = InitPageJs + "onclickRadSAAccountDefaultWorkflow_0();";
                    radSAAccountDefaultWorkflow_0.Checked = true;
                }
            }
            #endregion

            #region 进货的初始化执行
            // Same decision tree as sales, read from the PU option codes, and appended after the
            // sales calls so the script runs the sales calls first.
            puAccountValidat = IsAccCanChange("PUAccount");
            bool PUWorkflowValidat = IsAccCanChange("PUWorkflow");
            if (accountOptionService.GetAccountInfo("", "PUAccount").Value == "0") //PU账户模式
            {
                if (accountOptionService.GetAccountInfo("", "PUWorkflow").Value == "1")//独立流程
                {
                    radPUWorkflow_Divide.Checked = true;
                    if (accountOptionService.GetAccountInfo("", "PUDefaultWorkflow").Value == "0")//默认流程为进货流程
                    {
                        radPUDefaultWorkflow_0.Checked = true;
                        InitPageJs = InitPageJs + "onclickRadPUDefaultWorkflow_0();";
                    }
                    else//默认流程为物流流程
                    {
                        radPUDefaultWorkflow_1.Checked = true;
                        InitPageJs = InitPageJs + "onclickRadPUDefaultWorkflow_1();";
                    }
                }
                else//一体化流程
                {
                    radPUWorkflow_Unite.Checked = true;
                    InitPageJs = InitPageJs + "onclickRadPUWorkflow_Unite();";
                }
            }
            else  //物流账户模式
            {
                // Example: PUAccount "1" with PUAccountDefaultWorkflow "0" checks
                // radPUAccountDefaultWorkflow_0 and appends
                // "onclickRadPUAccountDefaultWorkflow_0();".
                if (accountOptionService.GetAccountInfo("", "PUAccountDefaultWorkflow").Value == "0")//进货流程
                {
                    InitPageJs = InitPageJs + "onclickRadPUAccountDefaultWorkflow_0();";
                    radPUAccountDefaultWorkflow_0.Checked = true;
                }
                else//物流流程
                {
                    InitPageJs = InitPageJs + "onclickRadPUAccountDefaultWorkflow_1();";
                    radPUAccountDefaultWorkflow_1.Checked = true;
                }
            }
            #endregion

            // Publishes the finished script for Page_LoadComplete to send.
            this.InitPageJs = InitPageJs;
            // The account dropdowns follow the account flags, while the workflow radio pairs
            // follow the separate workflow flags read above.
            ddlSAAccount.Enabled = saAccountValidat;
            ddlPUAccount.Enabled = puAccountValidat;
            radSAWorkflow_Divide.Enabled = saWorkflowValidat;
            radSAWorkflow_Unite.Enabled = saWorkflowValidat;
            radPUWorkflow_Divide.Enabled = PUWorkflowValidat;
            radPUWorkflow_Unite.Enabled = PUWorkflowValidat;

            // When the sales workflow is locked, the div gets a tooltip saying that sales
            // documents have unaudited data or that document data prevents changing the process.
            if (!saWorkflowValidat)
            {
                this.SAAccountSaleDeliveryDiv.Attributes.Add("title", "销售单存在未审核数据，或单据数据影响流程修改。");
            }

            // Same tooltip logic for purchasing, using the purchasing workflow flag.
            if (!PUWorkflowValidat)
            {
                this.PUAccountPuArrivalDiv.Attributes.Add("title", "进货单存在未审核数据，或单据数据影响流程修改。");
            }

        }

        /// <summary>
        /// Queues an option for writing only when the new value differs by ordinal string
        /// comparison; the DTO is changed in place and added to the list. Example: value "1" with
        /// accInfo.Value "0" sets Value to "1" and adds it; "1" against "1" adds nothing. A null
        /// stored Value differs from every value, so it is always written.
        /// </summary>
        private void GetChangeList(string value, AccInformationDTO accInfo, List<AccInformationDTO> accUpdateList)
        {
            if (value != accInfo.Value)
            {
                accInfo.Value = value;
                accUpdateList.Add(accInfo);
            }
        }

        /// <summary>
        /// 保存业务流程选项
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool SavePara(string ddlSAAccountval, string ddlPUAccountval, string radSAWorkflow_Divide, string radPUWorkflow_Divide,
             string cbSales, string cbBuy, string rb1241, string rb1251)
        {
            // Form values arrive as strings and are matched exactly, so radio and checkbox values
            // must be "True" with that casing. The method returns true on success; any other
            // outcome leaves as an exception, with mutex conflicts rethrown under a reworded
            // message.
            List<AccInformationDTO> accUpdateList = new List<AccInformationDTO>();
            bool ret = false;
            try
            {
                //独占功能调用
                IMutex mutex = ServiceFactory.getService() as IMutex;
                UserInfo dataUser = TPContext.Current.User as UserInfo;
                // The exclusive-use check comes before any option is read or written, so a
                // conflict stops the save with nothing updated.
                mutex.CheckUserFunction(dataUser.AccountNum);
                // The dropdown value is inverted into the stored code: "1" stores SAAccount "0",
                // which InitPage reads as account mode, and any other value stores "1".
                GetChangeList(ddlSAAccountval == "1" ? "0" : "1", accountOptionService.GetAccountInfo("", "SAAccount"), accUpdateList);
                if (ddlSAAccountval == "1")
                {
                    // These codes mirror InitPage: a checked divide radio stores SAWorkflow "1",
                    // and a checked cbSales stores SADefaultWorkflow "0", which InitPage shows as
                    // radSADefaultWorkflow_0.
                    GetChangeList(radSAWorkflow_Divide == "True" ? "1" : "0", accountOptionService.GetAccountInfo("", "SAWorkflow"), accUpdateList);
                    GetChangeList(cbSales == "True" ? "0" : "1", accountOptionService.GetAccountInfo("", "SADefaultWorkflow"), accUpdateList);
                }
                else
                {
                    GetChangeList("1", accountOptionService.GetAccountInfo("", "SAWorkflow"), accUpdateList);//一体化流程时  gnSAWorkflow 设置为独立流程
                    // rb1241 "True" stores "0", which InitPage shows as
                    // radSAAccountDefaultWorkflow_0; any other value stores "1".
                    GetChangeList(rb1241 == "True" ? "0" : "1", accountOptionService.GetAccountInfo("", "SAAccountDefaultWorkflow"), accUpdateList);
                    //当"已转单销售单不能生成发货单"字段被单独修改为true或者false时会出现该问题，以及数据库中栏数据为null时同样会出现这个问题
                    GetChangeList("0", accountOptionService.GetAccountInfo("", "NoSaledDispatchVoucher"), accUpdateList);
                    //发货单"已转单销售出库单不能修改"被单独修改为true或者false时会出现该问题，以及数据库中栏数据为null也会出现这个问题
                    GetChangeList("0", accountOptionService.GetAccountInfo("", "NoDispatchSaleDelivery"), accUpdateList);
                    //当已转单销售出库单转发货单类型"字段被单独修改有默认可选值之外的值时或修改为null时会出现该问题
                    GetChangeList("2", accountOptionService.GetAccountInfo("", "SaledToDispatchType"), accUpdateList);
                }
                // Purchasing uses "3" as the dropdown value that stores PUAccount "0"; any other
                // value, "1" included, stores "1".
                GetChangeList(ddlPUAccountval == "3" ? "0" : "1", accountOptionService.GetAccountInfo("", "PUAccount"), accUpdateList);
                if (ddlPUAccountval == "3")
                {
                    // Mirrors the sales mapping: a checked divide radio stores PUWorkflow "1" and
                    // a checked cbBuy stores PUDefaultWorkflow "0".
                    GetChangeList(radPUWorkflow_Divide == "True" ? "1" : "0", accountOptionService.GetAccountInfo("", "PUWorkflow"), accUpdateList);
                    GetChangeList(cbBuy == "True" ? "0" : "1", accountOptionService.GetAccountInfo("", "PUDefaultWorkflow"), accUpdateList);
                }
                else
                {
                    GetChangeList("1", accountOptionService.GetAccountInfo("", "PUWorkflow"), accUpdateList);//一体化流程时  gnPUWorkflow 设置为独立流程
                    // rb1251 "True" stores "0", shown by InitPage as
                    // radPUAccountDefaultWorkflow_0; unlike sales, no other related options are
                    // reset here.
                    GetChangeList(rb1251 == "True" ? "0" : "1", accountOptionService.GetAccountInfo("", "PUAccountDefaultWorkflow"), accUpdateList);
                }




                //进行数据库操作
                foreach (AccInformationDTO accInfo in accUpdateList)
                {
                    // Updates run one per changed option, in the order queued, sales first; when
                    // nothing changed, the list is empty and no update is issued.
                    accountOptionService.Update(accInfo);
                }

                //执行选项表达式 不论业务流程有没有修改，都刷新账套以确保后台选项表达式使业务流程生效
                IOptExpressionService optSvc = ServiceFactory.getService() as IOptExpressionService;
                // Placed after the update loop, so the expressions run against the option values
                // just written.
                optSvc.ExecuteOptionOperator();
                //清理validate缓存
                VoucherHelper.Refresh();
                VoucherHelper.Refresh();
                //新增清理效验账套规则缓存【销售业务流程修改为物流业务流程后，效验规则的缓存需要清空】
                AjaxEnumService.Refresh();
                //清空权限缓存
                UserInfo dataUser2 = TPContext.Current.User as UserInfo;
                IPrivilegeCacheService privilegeCacheService = ServiceFactory.getService() as IPrivilegeCacheService;
                // The privilege cache is cleared for the data source of the current user.
                privilegeCacheService.ClearPrivilegeCache(dataUser2.DataSource);

                //档案服务同步关系配置，销售业务流程变更后，销售计量单位同步规则更新
                Ufida.T.AA.Interface.ISyncDataCommonService syncDataCommonService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.AA.Interface.ISyncDataCommonService;
                // Sync rules are rebuilt for the "AccInformationDTO" archive so that dependent
                // sync settings follow the new process options.
                syncDataCommonService.NewSingleArchiveSyncTableAllSolution("AccInformationDTO");
                // Logged under the same menu code set in Page_Load; this line is reached only
                // after every earlier step has succeeded.
                oprtLog.AddLog(BringType.Manual, "SYS", "SYS0403", ResourceHelper.GetResourceValue("Account", "Account1226"), Status.Success, "", "");
                ret = true;
            }
            catch (Ufida.T.EAP.ErrorInfo.MutexException e)
            {
                // The exclusive-use message is reworded so the phrase about an account-set-level
                // exclusive function reads as a warning that changing the process would disrupt
                // other users' work; if the phrase is absent, the message passes through
                // unchanged, now inside a plain Exception.
                throw new Exception(e.MutexMessage.Replace("账套级独占功能", "修改业务流程会导致其他账户运行异常"));
            }
            // Reached only on success, so true is the only value returned here.
            return ret;
        }
    }

}
