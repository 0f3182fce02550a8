/*
 * Runs the period carry-forward page. It builds the form controls in code, fills the account and
 * period pickers on first load, and exposes [AjaxMethod] calls that check, back up, start or
 * cancel a carry-forward. BindAccountCode packs the chosen account into one comma-joined value:
 * number, name, ID, dsName and state. Many methods split that value and take the dsName from
 * position 3. Lookups that need an account's own data point the session's DataSource at that
 * dsName and set it back to UFTSystem afterwards. The carry-forward runs through an asynchronous
 * service, and its out state is written to the static state field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using Ufida.T.EAP.DataStruct.Context;
using System.Collections.Generic;
using Ufida.T.EAP.DataStruct;
using System.Security.Principal;
using System.Runtime.Remoting.Messaging;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.AccountUpdate;
using Ufida.T.SM.CarryForward.DTO;
using Ufida.T.SM.CarryForward.Interface;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.SM.Interface;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Mutex.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.PeriodCarryForward
{
    /// <summary>
    /// Sets the client-side proxy name for the [AjaxMethod] members, which Page_Load registers on
    /// every request.
    /// </summary>
    [AjaxNamespace("CommonPage_CarryForward_CarryForward")]
    public class PeriodCarryForward : BasePage
    {
        /// <summary>
        /// The constructor creates these controls once and they are never reassigned. Page_PreLoad
        /// gives the labels their resource texts and adds every control to the page through
        /// AddControls.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.DropDownComboList DropDownComboList1;
        private readonly Label lbAccountCode;
        private readonly Ufida.T.EAP.WebControls.RefComboBox ddlAccountCode;
        private readonly Label lbAccountName;
        private readonly TextBox tbAccountName;
        /// <summary>
        /// Each item's Id is a period ID and its Name is the year, a dot and the two-digit period,
        /// as built in BindAccountCarryForwardPeriod.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.RefComboBox ddllbAccountCarryForwardPeriod;
        private readonly Label lbNewAccountPeriod;
        private readonly TextBox tdllbNewAccountPeriod;
        private readonly TextBox tbNewAccountCode;
        /// <summary>
        /// Holds "true" or "false". The GL radio items' onclick writes it, and InitOption forces
        /// "false" when the GL choice is hidden.
        /// </summary>
        private readonly HtmlInputHidden HiddenCarryForwardDetailGL;
        private readonly Label lblCarryForwardGL;
        private readonly RadioButtonList rbtnCarryForwardGL;
        /// <summary>
        /// Holds "1" or "0". InitOption copies the stored CarryForward_ArapMode option into it, or
        /// forces "1" when the ARAP choice is hidden.
        /// </summary>
        private readonly HtmlInputHidden HiddenCarryForwardDetailArap;
        /// <summary>
        /// InitOption sets this to "1" when the account's LM option is "1" and to "0" otherwise,
        /// including when the option row is missing.
        /// </summary>
        private readonly HtmlInputHidden HiddenIsLM;
        private readonly Label lblCarryForwardArap;
        private readonly RadioButtonList rbtnCarryForwardArap;
        /// <summary>
        /// InitOption hides both check boxes whenever the current user is a UserInfo.
        /// </summary>
        private readonly CheckBox CheckBoxSale;
        private readonly CheckBox CheckBoxStock;
        private readonly Label lab2;
        private readonly Button ButtCancelCarryForward;
        private readonly Button btnSave;
        private readonly Button btnCancel;

        /// <summary>
        /// Being static, this one value is shared by every page instance and request in the
        /// process. StartPeriodCarryForward and ValidateCancelCarryForward write it through their
        /// out arguments.
        /// </summary>
        public static string state = string.Empty;
        /// <summary>
        /// Each service is fetched once per page instance and cast with as, so it is null if the
        /// factory's object does not implement the interface. UpdateAccountStatus later replaces
        /// account with a fresh instance.
        /// </summary>
        IAccount account = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccount;
        IBack backBe = Ufida.T.EAP.Aop.ServiceFactory.getService() as IBack;
        Ufida.T.EAP.Interface.IPeroidCarryForward peroidCarryForward = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Interface.IPeroidCarryForward;
        Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo accInfo = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo;
        Ufida.T.SM.AccountOption.Interface.IAccountOptionService accOption = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IAccountOptionService;
        Ufida.T.SM.PeriodSetting.Interface.IPeriodService period = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.PeriodSetting.Interface.IPeriodService;

        /// <summary>
        /// 控件路径的变量
        /// </summary>
        protected string pSkinPath = "ufida";      

        public delegate bool AsyncDelegateGetPage(Paras paras);

        public PeriodCarryForward()
        {
            // This one drop-down panel is shared by both RefComboBoxes through their
            // DropDownPanelID.
            DropDownComboList1 = new Ufida.T.EAP.WebControls.DropDownComboList() { ID = "DropDownComboList1", ShowAddButton = false };
            lbAccountCode = new Label() { ID = "lbAccountCode", CssClass = "Label_Default" };

            // AllowEdit is false, so only list entries can be chosen. OnRefChanged names
            // ddlAccountCode_SelectedIndexChanged, the method that rebinds the dependent fields.
            Ufida.T.EAP.WebControls.RefComboBox accountCodeBox = new Ufida.T.EAP.WebControls.RefComboBox() { ID = "ddlAccountCode", Width = new Unit("145px") };
            ((Ufida.T.EAP.WebControls.EditControl)accountCodeBox).AllowEdit = false;
            accountCodeBox.DropDownPanelID = "DropDownComboList1";
            accountCodeBox.EnumName = "AccountCodeEnum";
            accountCodeBox.OnRefChanged = "ddlAccountCode_SelectedIndexChanged";
            ddlAccountCode = accountCodeBox;

            lbAccountName = new Label() { ID = "lbAccountName", CssClass = "Label_Default" };
            tbAccountName = new TextBox() { CssClass = "textbox_normal textbox_readonly", ID = "tbAccountName", ReadOnly = true };

            // The period picker is set up the same way as the account picker and shares its
            // drop-down panel.
            Ufida.T.EAP.WebControls.RefComboBox periodBox = new Ufida.T.EAP.WebControls.RefComboBox() { ID = "ddllbAccountCarryForwardPeriod" };
            ((Ufida.T.EAP.WebControls.EditControl)periodBox).AllowEdit = false;
            periodBox.OnRefChanged = "ddllbAccountCarryForwardPeriod_SelectedIndexChanged";
            ((WebControl)periodBox).Width = new Unit("145px");
            periodBox.EnumName = "AccountCarryForwardPeriodEnum";
            periodBox.DropDownPanelID = "DropDownComboList1";
            ddllbAccountCarryForwardPeriod = periodBox;

            lbNewAccountPeriod = new Label() { ID = "lbNewAccountPeriod", CssClass = "Label_Default" };
            tdllbNewAccountPeriod = new TextBox() { CssClass = "textbox_normal textbox_readonly", ID = "tdllbNewAccountPeriod", ReadOnly = true };
            // Six is only a starting length; Page_Load replaces it with the value from
            // account.GetAccountCodeLength on every request.
            tbNewAccountCode = new TextBox() { CssClass = "textbox_normal", ID = "tbNewAccountCode", MaxLength = 6 };

            // Starts as "true" to match the detail item that Page_PreLoad preselects in
            // rbtnCarryForwardGL.
            HiddenCarryForwardDetailGL = new HtmlInputHidden() { ID = "HiddenCarryForwardDetailGL", Value = "true" };
            lblCarryForwardGL = new Label() { ID = "lblCarryForwardGL", Text = "总账核销结转方式：" };
            rbtnCarryForwardGL = new RadioButtonList() { ID = "rbtnCarryForwardGL", RepeatDirection = RepeatDirection.Horizontal, MustRenderHtml = true };

            // Starts empty. InitOption fills it from the stored ARAP mode once an account is
            // selected.
            HiddenCarryForwardDetailArap = new HtmlInputHidden() { ID = "HiddenCarryForwardDetailArap", Value = "" };
            HiddenIsLM = new HtmlInputHidden() { ID = "HiddenIsLM", Value = "" };
            lblCarryForwardArap = new Label() { ID = "lblCarryForwardArap", Text = "往来核销结转方式：" };
            rbtnCarryForwardArap = new RadioButtonList() { ID = "rbtnCarryForwardArap", RepeatDirection = RepeatDirection.Horizontal, MustRenderHtml = true };

            CheckBoxSale = new CheckBox() { ID = "CheckBoxSale", Text = "销售合并流程改为分开流程" };
            CheckBoxStock = new CheckBox() { ID = "CheckBoxStock", Text = "采购合并流程改为分开流程" };

            lab2 = new Label() { ID = "lab2", CssClass = "Label_Default" };

            // The cancel-carry-forward button starts invisible. Its client script ends with return
            // false, so a click never posts the form back.
            ButtCancelCarryForward = new Button() { CssClass = "btn_normal", ID = "ButtCancelCarryForward", Text = "取消期间结转", Width = new Unit("90px"), Visible = false, OnClientClick = "ValidateCancelCarryForward();return false;" };
            // btnSave also returns false after starting the client routine, so the carry-forward
            // is driven from script rather than a postback; btnCancel returns whatever Cancel()
            // returns.
            btnSave = new Button() { CssClass = "btn_normal big", ID = "btnSave", AccessKey = "o", OnClientClick = "ClientStartPeriodCarryForward();return false;" };
            btnCancel = new Button() { CssClass = "btn_normal big", ID = "btnCancel", AccessKey = "c", OnClientClick = "return Cancel();" };
        }

        /// <summary>
        /// Sets each label's text from the SysManage or Common resource file and then adds the
        /// control to the page.
        /// </summary>
        protected override void Page_PreLoad()
        {
            
            AddControls(DropDownComboList1);

            this.lbAccountCode.Text = this.GetGlobalResourceObject("SysManage", "SysManage2246");
            AddControls(lbAccountCode);

            AddControls(ddlAccountCode);

            this.lbAccountName.Text = this.GetGlobalResourceObject("SysManage", "SysManage2247");
            AddControls(lbAccountName);

            AddControls(tbAccountName);

            AddControls(ddllbAccountCarryForwardPeriod);

            this.lbNewAccountPeriod.Text = this.GetGlobalResourceObject("SysManage", "SysManage2250");
            AddControls(lbNewAccountPeriod);

            AddControls(tdllbNewAccountPeriod);

            // The CSS ime-mode: disabled style keeps input method editors off for the account code
            // field.
            tbNewAccountCode.AddStyle("ime-mode: disabled;");
            AddControls(tbNewAccountCode);

            AddControls(HiddenCarryForwardDetailGL);
            AddControls(lblCarryForwardGL);
            AddControls(rbtnCarryForwardGL);
            // The GL items have values "1" and "0", but their onclick handlers write "true" and
            // "false" into HiddenCarryForwardDetailGL. The hidden field therefore holds a boolean
            // text, not the radio value.
            ListItem glDetailItem = new ListItem() { Value = "1", Text = "明细", Selected = true };
            glDetailItem.Attributes["onclick"] = "SetHidVal('HiddenCarryForwardDetailGL','true')";
            rbtnCarryForwardGL.Items.Add(glDetailItem);
            ListItem glBalanceItem = new ListItem() { Value = "0", Text = "余额" };
            glBalanceItem.Attributes["onclick"] = "SetHidVal('HiddenCarryForwardDetailGL','false')";
            rbtnCarryForwardGL.Items.Add(glBalanceItem);
            AddControls(rbtnCarryForwardGL);

            AddControls(HiddenCarryForwardDetailArap);
            AddControls(HiddenIsLM);
            AddControls(lblCarryForwardArap);
            AddControls(rbtnCarryForwardArap);
            // The ARAP items write the same "1" or "0" as their values into
            // HiddenCarryForwardDetailArap. Neither item is preselected here, because InitOption
            // selects the stored mode.
            ListItem arapDetailItem = new ListItem() { Value = "1", Text = "明细" };
            arapDetailItem.Attributes["onclick"] = "SetHidVal('HiddenCarryForwardDetailArap','1')";
            rbtnCarryForwardArap.Items.Add(arapDetailItem);
            ListItem arapBalanceItem = new ListItem() { Value = "0", Text = "余额" };
            arapBalanceItem.Attributes["onclick"] = "SetHidVal('HiddenCarryForwardDetailArap','0')";
            rbtnCarryForwardArap.Items.Add(arapBalanceItem);
            AddControls(rbtnCarryForwardArap);

            AddControls(CheckBoxSale);
            AddControls(CheckBoxStock);

            this.lab2.Text = this.GetGlobalResourceObject("SysManage", "SysManage2258");
            AddControls(lab2);
            
            this.ButtCancelCarryForward.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(ButtCancelCarryForward);
            
            btnSave.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            btnSave.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip");
            btnSave.AddStyle("width: 80px; height: 30px; font-size: 15px;");
            AddControls(btnSave);
            
            btnCancel.Text = this.GetGlobalResourceObject("Common", "CommonCancel");
            btnCancel.ToolTip = this.GetGlobalResourceObject("Common", "CommonCancel_Tip");
            btnCancel.AddStyle("width: 80px; height: 30px; font-size: 15px;");
            AddControls(btnCancel);
        }

        /// <summary>
        /// Each ReplaceTextResult pairs a placeholder Id with its text: resource strings, the theme
        /// name, the skin path and the two combo client IDs. All of them are queued before the base
        /// implementation runs.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            //页面多语言动态化
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage2248", Text = this.GetGlobalResourceObject("SysManage", "SysManage2248") });   
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage2251", Text = this.GetGlobalResourceObject("SysManage", "SysManage2251") });   
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage2253", Text = this.GetGlobalResourceObject("SysManage", "SysManage2253") });
            context.AddResults(new ReplaceTextResult() { Id = "ThemeName", Text = this.ThemeName });
            //客户端提示信息语言
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage2255", Text = this.GetGlobalResourceObject("SysManage", "SysManage2255") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage2256", Text = this.GetGlobalResourceObject("SysManage", "SysManage2256") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage2257", Text = this.GetGlobalResourceObject("SysManage", "SysManage2257") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage2381", Text = this.GetGlobalResourceObject("SysManage", "SysManage2381") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage2382", Text = this.GetGlobalResourceObject("SysManage", "SysManage2382") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage6510", Text = this.GetGlobalResourceObject("SysManage", "SysManage6510") });
            context.AddResults(new ReplaceTextResult { Id = "pSkinPath", Text = pSkinPath });
            // The rendered client IDs are passed on so page script can find the two combo boxes by
            // their actual ids.
            context.AddResults(new ReplaceTextResult() { Id = "ddllbAccountCarryForwardPeriod.ClientID", Text = ddllbAccountCarryForwardPeriod.ClientID });
            context.AddResults(new ReplaceTextResult() { Id = "ddlAccountCode.ClientID", Text = ddlAccountCode.ClientID });
            
           

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Any exception in the body, including the SessionException thrown for a user who is not
        /// logged in, goes to the page's exception handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Both pickers get empty item lists on every request; only the first-load branch
                // below fills them.
                ddllbAccountCarryForwardPeriod.EnumItems = new List<EnumItem>();
                ddlAccountCode.EnumItems = new List<EnumItem>();
   
                if (((UserInfo)Ufida.T.EAP.DataStruct.Context.TPContext.Current.User).IsLogin == false)
                {
                    throw new Ufida.T.EAP.ErrorInfo.SessionException();
                }

                //获取Session里的皮肤，并赋值给变量供依赖包引用。
                if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"] != null)
                {
                    // Replaces the default skin with the session's Skin value when one is set, so
                    // Page_LoadComplete publishes it as pSkinPath.
                    pSkinPath = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"].ToString();
                }

                // An Expires value of -1 marks the response as already expired, so browsers fetch
                // the page again instead of using a cached copy.
                Response.Expires = -1;
                this.Page.Header.Title = ResourceHelper.GetResourceValue("SysManage", "SysManage2234");

                // The order matters on first load. BindAccountCode may preselect an account,
                // SetAccountName and BindAccountCarryForwardPeriod read that selection, and
                // SetNewAccountPeriod needs the period list and the last period chosen by the
                // binding.
                if (!IsPostBack)
                {
                    BindAccountCode();
                    SetAccountName();
                    BindAccountCarryForwardPeriod();
                    SetNewAccountPeriod();
                    // Clears the carry-forward state held by the service, the same state
                    // GetStateMessage reads later.
                    peroidCarryForward.ClearCarryForwordState();
                    SetCancelCarryForward();
                }

                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(PeriodCarryForward));

                // Overrides the constructor's MaxLength of 6 with the account code length the
                // account service reports.
                tbNewAccountCode.MaxLength = account.GetAccountCodeLength();
                InitOption();
                
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }

        /// <summary>
        /// Shows or hides the GL and ARAP mode choices for the selected account and loads the
        /// account's stored ARAP and LM options. It does nothing when the current user is not a
        /// UserInfo.
        /// </summary>
        private void InitOption()
        {
            UserInfo session = TPContext.Current.User as UserInfo;
            if (session != null)
            {
                CheckBoxSale.Visible = false;
                CheckBoxStock.Visible = false;
                // A value with no comma, such as the placeholder Id "0" or an empty selection,
                // splits into one part, and the method returns before touching the data source.
                string[] t = ddlAccountCode.Value.Split(new char[] { ',' });
                if (t.Length == 1) return;
                // The session is pointed at the selected account's dsName (field 3) for the
                // lookups below and set back to UFTSystem at the end.
                session.DataSource = ddlAccountCode.Value.Split(new char[] { ',' })[3];
                IFunctionEnable func = ServiceFactory.getService() as IFunctionEnable;
                // The GL label and radio list are shown only when StdAccount or Ledger is enabled.
                // When hidden, the hidden field is forced to "false", the value of the balance
                // (余额) item.
                lblCarryForwardGL.Visible = func.IsEnable("StdAccount") || func.IsEnable("Ledger");
                rbtnCarryForwardGL.Visible = func.IsEnable("StdAccount") || func.IsEnable("Ledger");
                if(!rbtnCarryForwardGL.Visible) HiddenCarryForwardDetailGL.Value = "false";
                // The stored CarryForward_ArapMode option for this dsName both selects the ARAP
                // radio item and seeds the hidden field, so the two start in agreement.
                Ufida.T.SM.AccountInfo.DTO.AccInformationDTO info_glarap = accOption.FindRowForAdmin(t[3], "CarryForward_ArapMode");
                rbtnCarryForwardArap.SelectedValue = info_glarap.Value;
                HiddenCarryForwardDetailArap.Value = info_glarap.Value;
                // The ARAP choice is shown only when PS or StdIERP is enabled. When it is hidden,
                // the hidden field becomes "1", the value of the detail (明细) item.
                lblCarryForwardArap.Visible = func.IsEnable("PS") || func.IsEnable("StdIERP");
                rbtnCarryForwardArap.Visible = func.IsEnable("PS") || func.IsEnable("StdIERP");
                if (!rbtnCarryForwardArap.Visible) HiddenCarryForwardDetailArap.Value = "1";
                Ufida.T.SM.AccountInfo.DTO.AccInformationDTO info_lm = accOption.FindRowForAdmin(t[3], "LM");
                if (info_lm != null && info_lm.Value == "1")
                { 
                    HiddenIsLM.Value = "1"; 
                }
                else 
                { 
                    HiddenIsLM.Value = "0"; 
                }

                session.DataSource = "UFTSystem";
            }
        }

        /// <summary>
        /// 确定当前的状态信息
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetStateMessage()
        {
            // Msg stays empty unless the version type is EnterpriseGroups or General. It is only
            // used when the state message is formatted below.
            string Msg = string.Empty;    
            Ufida.T.EAP.DataStruct.Context.VersionTypeEnum VersionType = (TPContext.Current.User as UserInfo).VersionType;
            if (VersionType == VersionTypeEnum.EnterpriseGroups)
            {
                Msg = this.GetGlobalResourceObject("SysManage", "SysManage_FunctionEnable_EG").ToString();
            }
            else if (VersionType == VersionTypeEnum.General)
            {
                Msg = this.GetGlobalResourceObject("SysManage", "SysManage_FunctionEnable_EZ").ToString();
            }

            // When IsCarryForwarding occurs in the state message at an index above zero, the whole
            // message is used as a key into the UA resource file. If the message also contains AM,
            // the resource text is formatted with Msg.
            Ufida.T.EAP.ErrorInfo.CarryForwardStateInf cfSInfo = peroidCarryForward.GetCarryForwordState();
            if (cfSInfo.Message.IndexOf("IsCarryForwarding") > 0)
            {
                if (cfSInfo.Message.IndexOf("AM") >= 0)
                {
                    cfSInfo.Message = String.Format(GetResourceValue("UA", cfSInfo.Message), Msg);
                }
                else
                {
                    cfSInfo.Message = GetResourceValue("UA", cfSInfo.Message);
                }
            }
 
            // Joins message, Success and OccurException with commas, for example
            // "text,True,False". The booleans use .NET's True/False spelling.
            return cfSInfo.Message + "," + cfSInfo.Success.ToString() + "," + cfSInfo.OccurException.ToString();
        }

        /// <summary>
        /// 更新账套表中的是否属于特定版本的状态
        /// </summary>
        /// <returns>操作结果，true成功，false失败</returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public bool UpdateAccountStatus(string accountCode)
        {
            string strVersionNo = "";
            string strDsName = string.Empty;            

            // Fetches a fresh account service into the field and looks up the account by the code
            // passed in. Only the first returned row is used.
            account = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccount;
            Ufida.T.EAP.Data.UFTable ufTable = account.GetAccount(accountCode);
            if (ufTable != null && ufTable.DataTable != null && ufTable.DataTable.Rows.Count > 0)
            {
                strVersionNo = ufTable.DataTable.Rows[0]["VersionNo"].ToString();
                strDsName = ufTable.DataTable.Rows[0]["dsName"].ToString();

                // Updates the version status with the row's dsName and VersionNo first, then sets
                // the carry-forward flag on the same dsName. It returns false without changes when
                // no row comes back.
                account.UpdateAccountStatus(strDsName, strVersionNo);
                account.SetCarryForwardFlag(strDsName);

                return true;
            }

            return false;
        }

        /// <summary>
        /// 获得指定资源文件中的资源值,并返回
        /// </summary>
        /// <param name="strResourceFileName">资源文件名</param>
        /// <param name="strKey">资源键值</param>
        /// <returns>返回指定资源文件中的指定资源键值对应的值</returns>
        public string GetResourceValue(string strResourceFileName, string strKey)
        {
            string strResourceValue = string.Empty;

            try
            {
                // A null or empty key returns an empty string. A missing resource returns null
                // through the ?. operator. Any exception is swallowed and the value stays empty.
                if (!string.IsNullOrEmpty(strKey))
                {
                    strResourceValue = this.GetGlobalResourceObject(strResourceFileName, strKey)?.ToString();
                }
                else
                {
                    strResourceValue = string.Empty;
                }
            }
            catch (Exception)
            {
            }

            return strResourceValue;
        }


        private void SetNewAccountPeriod()
        {
            // The next-period text is cleared first, so it stays blank on every early return
            // below.
            this.tdllbNewAccountPeriod.Text = string.Empty;
            // With no carry-forward periods, the suggested new account code is also blanked before
            // returning.
            if (this.ddllbAccountCarryForwardPeriod.EnumItems.Count == 0)
            {
                this.tbNewAccountCode.Text = string.Empty;
                return;
            }
            if (ddlAccountCode.Value.Split(new char[] { ',' }).Length == 1) return;
            string accountDSName = ddlAccountCode.Value.Split(new char[] { ',' })[3];                        
            // Looks up the selected period by its ID in the account's dsName and asks the period
            // service for the period after it. Period 7 is shown with the suffix .07 and period 12
            // with .12.
            Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodInfo = period.GetNextPeriodInfo(accountDSName, period.FindDTOByID(accountDSName, ddllbAccountCarryForwardPeriod.Value));
            this.tdllbNewAccountPeriod.Text = periodInfo.CurrentYear.ToString() + "." + periodInfo.CurrentPeriod.ToString().PadLeft(2, '0');
        }

        private void BindAccountCarryForwardPeriod()
        {
            // Returns without clearing anything when no real account is selected (the value has
            // one part).
            if (ddlAccountCode.Value.Split(new char[] { ',' }).Length == 1) return;

            // The old items, value and text are cleared first, so a failed lookup leaves an empty
            // picker and the empty-list branch below runs.
            ddllbAccountCarryForwardPeriod.EnumItems.Clear();
            ddllbAccountCarryForwardPeriod.Value = string.Empty;
            ddllbAccountCarryForwardPeriod.Text = string.Empty;
            string accountDSName = ddlAccountCode.Value.Split(new char[] { ',' })[3];

            UserInfo session = TPContext.Current.User as UserInfo;
            if (session != null)
            {
                try
                {
                    // The finally block puts the session back on UTFSystem even when
                    // GetTerminalProcessedPeriods throws; the exception itself goes to the page
                    // handler and binding continues.
                    session.DataSource = accountDSName;//切换数据源去获取数据
                    // GetPeriodType decides which kind of processed periods are listed: "FI" or
                    // "Biz".
                    string periodType = GetPeriodType();
                    List<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> periodInfos = period.GetTerminalProcessedPeriods(accountDSName, periodType);
                    foreach (Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodInfo in periodInfos)
                    {
                        EnumItem eItem = new EnumItem();
                        string strName = periodInfo.CurrentYear.ToString() + "." + periodInfo.CurrentPeriod.ToString().PadLeft(2, '0');
                        eItem.Name = strName;
                        eItem.Id = periodInfo.ID.ToString();
                        this.ddllbAccountCarryForwardPeriod.EnumItems.Add(eItem);
                    }
                }
                catch (Exception ex)
                {
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                }
                finally
                {
                    session.DataSource = "UFTSystem";
                }
            }

            if (this.ddllbAccountCarryForwardPeriod.EnumItems.Count == 0)
            {
                // With no periods, the SysManage2259 text is shown through TalertOnServer after a
                // 100 ms delay, and the save button is disabled through HTML attributes.
                this.ClientScript.RegisterClientScriptBlock(this.GetType(), null, "setTimeout(\"TalertOnServer('" + ResourceHelper.GetResourceValue("SysManage", "SysManage2259") + "',5)\",100);", true);
                this.btnSave.Attributes.Add("disabled", "disabled");
                this.btnSave.Attributes.Add("className", "btn_disabled");
                return;
            }

            // The non-empty branch undoes the disabled state, so switching to an account that has
            // periods turns saving back on.
            this.btnSave.Enabled = true;
            this.btnSave.Attributes.Add("className", "btn_normal");
            // Preselects the last item, that is the last period in the order
            // GetTerminalProcessedPeriods returned.
            EnumItem lastPeriod = this.ddllbAccountCarryForwardPeriod.EnumItems[this.ddllbAccountCarryForwardPeriod.EnumItems.Count - 1];
            this.ddllbAccountCarryForwardPeriod.Value = lastPeriod.Id;
            this.ddllbAccountCarryForwardPeriod.Text = lastPeriod.Name;
        }

        private string GetPeriodType()
        {
            // Returns "FI" when any one of StdAccount, Ledger, CS, Asset or Wages is enabled, and
            // "Biz" only when none of them is.
            IFunctionEnable func = ServiceFactory.getService() as IFunctionEnable;
            if (func.IsEnable("StdAccount") || func.IsEnable("Ledger") || func.IsEnable("CS") || func.IsEnable("Asset") || func.IsEnable("Wages"))
                return "FI";
            else
                return "Biz";
        }

        private void SetCancelCarryForward()
        {
            // Field 4 of the account value is the cState column from BindAccountCode. The cancel
            // button is enabled only when that text is exactly "0". The local state shadows the
            // static field.
            if (!string.IsNullOrEmpty(ddlAccountCode.Value))
            {
                string[] strArr = ddlAccountCode.Value.Split(',');
                if (strArr.Length >= 4)
                {
                    string state = strArr[4];
                    ButtCancelCarryForward.Enabled = state == "0" ? true : false;
                }
            }
        }

        private void SetAccountName()
        {
            // The account name is the second field of the selected value. It is set only when
            // items exist and the value has more than one part; otherwise the text box keeps its
            // current text.
            if (ddlAccountCode.EnumItems != null && ddlAccountCode.EnumItems.Count > 0)
            {
                string[] arr = ddlAccountCode.Value.Split(',');

                if (arr.Length > 1)
                {
                    tbAccountName.Text = arr[1];
                }
            }
        }

        private void BindAccountCode()
        {
            // The user's TenantId is passed as the third argument to GetVersionAllAccount,
            // together with the setup version and the database server version.
            string versionID = ((TPContext.Current.User as UserInfo)).TenantId;
            ddlAccountCode.EnumItems = new List<EnumItem>();

            string strVersionNo = Convert.ToString(Ufida.T.EAP.Login.AccountManager.GetSetupVersion());
            string strDBServerVersion = account.GetDBServerVersion();

            DataTable dt = account.GetVersionAllAccount(strVersionNo, strDBServerVersion, versionID).DataTable;
            if (dt.Rows.Count > 0)
            {               
                // CurrentAccountNum from the query string is compared as raw text with cAcc_Num,
                // so only an exact match preselects an account. For example, "001" does not match
                // "1".
                string strCurrentAccountNum = this.Request.QueryString["CurrentAccountNum"];
                foreach (DataRow dr in dt.Rows)
                {
                    EnumItem item = new EnumItem();
                    // For cAcc_Num "7", name "Demo", ID "a1", dsName "DS7" and cState "0", Name is
                    // "007" and Id is "7,Demo,a1,DS7,0". Other methods split this Id on commas.
                    item.Name = AddZero(int.Parse(dr["cAcc_Num"].ToString()));
                    item.Id = dr["cAcc_Num"].ToString() + "," + dr["cAcc_Name"].ToString() + "," + dr["ID"].ToString() + "," + dr["dsName"].ToString() + "," + dr["cState"].ToString();
                    ddlAccountCode.EnumItems.Add(item);

                    if (dr["cAcc_Num"].ToString() == strCurrentAccountNum)
                    {
                        ddlAccountCode.Value = item.Id;
                        ddlAccountCode.Text = item.Name;
                    }
                }

                // When IsDechRds is true, the new account code comes from the cached reserved
                // account and the field is locked. Otherwise it is the next free number from
                // GetAccountNum.
                if (IsDechRds())
                {
                    this.tbNewAccountCode.Text = GetCurrentAccountNum();
                    this.tbNewAccountCode.Enabled = false;
                }
                else
                {
                    this.tbNewAccountCode.Text = GetAccountNum();
                }
            }
            else
            {
                // With no accounts, a single placeholder item with Id "0" is added, and the
                // suggested code defaults to "001".
                EnumItem item = new EnumItem();
                item.Name = ResourceHelper.GetResourceValue("SysManage", "SysManage2260");
                item.Id = "0";
                ddlAccountCode.EnumItems.Add(item);
                this.tbNewAccountCode.Text = "001";
            }
        }

        public string GetCurrentAccountNum()
        {
            int caccNum = 0;

            // The cache key's prefix is the user's SessionID when a session exists, otherwise the
            // c_u_i_d entry of the logical call context. StartPeriodCarryForward and Close build
            // the same key.
            string guid = string.Empty;
            if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session == null)
            {
                guid = CallContext.GetData("c_u_i_d").ToString();
            }
            else
            {
                guid = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.SessionID;
            }

            string key = guid + "_ReserveDechAccounts";
            Ufida.T.EAP.Cache.Interface.ICacheService cacheService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Cache.Interface.ICacheService;

            if (cacheService != null)
            {
                Dictionary<string, string> dic = cacheService.Get(key, Ufida.T.EAP.Cache.Interface.DataType.Inner, Ufida.T.EAP.VCache.CacheLevel.Session) as Dictionary<string, string>;
                // An accountId key is required, or the result is "000". A non-blank accountId
                // wins: the number comes from the account found by the cached dsName. Failing
                // that, a non-blank caccNum is parsed. If both are blank the number stays 0 and
                // comes back as "000".
                if (dic.ContainsKey("accountId"))
                {
                    if (dic["accountId"] != null && !string.IsNullOrWhiteSpace(dic["accountId"].ToString()))
                    {
                        string dsName = dic["dsName"];
                        caccNum = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccount).GetAccountByDSName(dsName).AccountNum;
                    }
                    else if (dic["caccNum"] != null && !string.IsNullOrWhiteSpace(dic["caccNum"].ToString()))
                    {
                        caccNum = int.Parse(dic["caccNum"].ToString());                    
                    }
                    return AddZero(caccNum);
                }
                else
                {
                    return "000";
                }
            }
            else
            {
                return "000";
            }
        }

        private string GetAccountNum()
        {
            // Walks the existing accounts in the order returned and stops at the first gap in the
            // run 1, 2, 3, and so on. For rows 1, 2, 3, 5 the run ends at 3 and the result is
            // "004". If the first row is 2, the walk stops at once and gives "001". The gap search
            // is only meaningful when the rows arrive in ascending order.
            DataTable dt = account.GetExistAccount().DataTable;
            string strAccountNum = "001";

            if (dt.Rows.Count > 0)
            {
                int strNum = 0;
                int intNum = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    intNum = Convert.ToInt32(dr["cAcc_Num"]);
                    if ((intNum - strNum) == 1)
                    {
                        strNum = intNum;
                    }
                    else
                    {
                        break;
                    }
                }
                strAccountNum = AddZero(strNum + 1);
            }

            return strAccountNum;
        }

        /// <summary>
        /// Does the same gap search over item Names, which must parse as integers. A padded "007"
        /// parses as 7.
        /// </summary>
        private string GetAccountNum(IList<EnumItem> items)
        {
            string strAccountNum = "001";
            
            if (items.Count > 0)
            {
                int strNum = 0;
                int intNum = 0;
                foreach (EnumItem item in items)
                {
                    intNum = Convert.ToInt32(item.Name);
                    if ((intNum - strNum) == 1)
                    {
                        strNum = intNum;
                    }
                    else
                    {
                        break;
                    }
                }
                strAccountNum = AddZero(strNum + 1);
            }

            return strAccountNum;
        }

        /// <summary>
        /// Rebinds the account-dependent fields in the same order as the first load. It does not
        /// reload the account list or clear the carry-forward state.
        /// </summary>
        private void ddlAccountCode_SelectedIndexChanged()
        {
            this.SetAccountName();
            this.BindAccountCarryForwardPeriod();
            this.SetNewAccountPeriod();

            this.SetCancelCarryForward(); 
        }

        /// <summary>
        /// Pads 0 to 99 to three digits: 5 becomes "005" and 42 becomes "042". Numbers from 100 up
        /// and negative numbers are returned unchanged, so -3 stays "-3".
        /// </summary>
        private string AddZero(int Num)
        {
            string strNum = Num.ToString();
            if (Num >= 0 && Num <= 9)
            {
                strNum = "00" + Num.ToString();
            }
            else if (Num >= 10 && Num <= 99)
            {
                strNum = "0" + Num.ToString();
            }

            return strNum;
        }

     
        #region AJAX方法

        [AjaxMethod]
        public bool IsDechRds()
        {
            // The result chooses the cache-based paths in BindAccountCode, StartPeriodCarryForward
            // and Close.
            return (Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountService).IsDechRds();
        }

        /// <summary>
        /// 期间结转
        /// </summary>
        /// <param name="accountCode"></param>
        /// <param name="newAccountCode"></param>
        /// <param name="newAccountName"></param>
        /// <param name="periodID"></param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void StartPeriodCarryForward(string accountCode, string newAccountCode, string newAccountName, string periodID, int cfDetailGL, int cfDetailArap, string hiddenSale, string hiddenStock)
        {
            
            UIPLogManager.Log("期间结转--开始进行结转");
            // The login check sits outside the try, so a SessionException propagates without the
            // failure log and alert script below.
            if (((UserInfo)Ufida.T.EAP.DataStruct.Context.TPContext.Current.User).IsLogin == false)
            {
                throw new Ufida.T.EAP.ErrorInfo.SessionException();
            }

            try
            {
                UIPLogManager.Log("期间结转--结转前后账套信息准备");
                string[] accountcode = accountCode.Split(new char[] { ',' });
                // A value with one part returns silently without starting anything.
                if (accountcode.Length == 1) return;
                string accountDSName = accountcode[3];
                AccountStruct accStruct = new AccountStruct();
                // 根据账套号和新账套号得到结转前账套,结转后账套和结转期间
                accStruct.AccountNum = int.Parse(accountcode[0]);
                accStruct.AccountName = accountCode.Split(new char[] { ',' })[1];

                // At least one terminal-processed period must exist for the account's dsName;
                // otherwise the call fails with an exception.
                if (GetAccountCarryForwardPeriod(accountDSName).Length == 0)
                {
                    throw new Exception("未进行过期末处理，不能进行期间结转");
                }
                AccountStruct changedAccountInfo = new AccountStruct();
                // A non-numeric new account code makes Int32.Parse throw, and that exception is
                // logged and rethrown by the catch below.
                changedAccountInfo.AccountNum = Int32.Parse(newAccountCode);
                // Trims the new name and doubles each single quote, so a'b becomes a''b.
                changedAccountInfo.AccountName = newAccountName.Trim().Replace("'", "''");

                    string strVersionNum = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IBuildInfo).GetProductBuildInfo().ProductVersion;
                    changedAccountInfo.VersionNum = strVersionNum;
                // In IsDechRds mode, the new account takes the accountId and dsName of the
                // reserved account cached under the session key, if the cache holds one.
                if (IsDechRds())
                {
                    string guid = string.Empty;
                    if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session == null)
                    {
                        guid = CallContext.GetData("c_u_i_d").ToString();
                    }
                    else
                    {
                        guid = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.SessionID;
                    }
                    string key = guid + "_ReserveDechAccounts";

                    Dictionary<string, string> dic = (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Cache.Interface.ICacheService).Get(key, Ufida.T.EAP.Cache.Interface.DataType.Inner, Ufida.T.EAP.VCache.CacheLevel.Session) as Dictionary<string, string>;
                    if (dic.ContainsKey("accountId"))
                    {
                        changedAccountInfo.AccountID = dic["accountId"];
                        changedAccountInfo.DsName = dic["dsName"];
                    }
                }
                // The selected period is loaded by ID from the original dsName and converted
                // through getChildDto. CAccID is then set to the account ID from field 2 before
                // the next period is derived from it.
                PeriodDTO originalPeriodInfo = accInfo.getChildDto(period.FindDTOByID(accountDSName, periodID));
                ((Ufida.T.SM.PeriodSetting.DTO.PeriodDTO)originalPeriodInfo).CAccID = accountcode[2];

                PeriodDTO periodInfo = accInfo.getChildDto(period.GetNextPeriodInfo(accountDSName, (Ufida.T.SM.PeriodSetting.DTO.PeriodDTO)originalPeriodInfo));
               
                // The current Windows identity, opened with TokenAccessLevels.AllAccess, is passed
                // to the carry-forward service together with the host and port.
                WindowsIdentity winIdentity = WindowsIdentity.GetCurrent(TokenAccessLevels.AllAccess);
                // The carry-forward service is obtained through getAyncService with a null
                // listener.
                Ufida.T.EAP.Interface.IPeroidCarryForward ayncPcfService = Ufida.T.EAP.Aop.ServiceFactory.getAyncService(
                        (Ufida.T.EAP.Aop.AyncListener)null) as Ufida.T.EAP.Interface.IPeroidCarryForward;

                // Convert.ToBoolean on an int is true for any nonzero value, so 2 means detail for
                // GL. For ARAP, only exactly 1 means detail.
                bool cfWithGLD = Convert.ToBoolean(cfDetailGL);
                bool cfWithArapD = cfDetailArap == 1? true : false;

                //添加往来结转方式
                Ufida.T.SM.AccountInfo.DTO.AccInformationDTO info_glarap = accOption.FindRowForAdmin(accountDSName, "CarryForward_ArapMode");

                info_glarap.Value = cfDetailArap.ToString();
                if (!accOption.UpdateForAdmin(accountDSName, info_glarap)) { throw new Exception("往来核销结转方式更新失败"); }

                string hostAndPort = Ufida.T.EAP.Login.AccountManager.GetHostAndPort();

                UIPLogManager.Log("期间结转--开始调用结转服务接口ayncPcfService.PeroidCarryForward");

                // hiddenSale and hiddenStock must be True/False text (any case) or null, which
                // gives false; other text makes Convert.ToBoolean throw. The out state lands in
                // the static field, and GetBackPath supplies the backup folder.
                ayncPcfService.PeroidCarryForward(accStruct, originalPeriodInfo, changedAccountInfo, periodInfo, out state, cfWithGLD, cfWithArapD, Convert.ToBoolean(hiddenSale),Convert.ToBoolean(hiddenStock), true, GetBackPath(), winIdentity, hostAndPort);
                
            }
            catch (Exception ex)
            {
                // On failure, the error is logged, a script block is queued with the SysManage2261
                // text plus the exception message and a window close, and the exception is
                // rethrown to the Ajax caller.
                UIPLogManager.Log("期间结转--结转失败\n\t错误原因：" + ex.Message);
                this.ClientScript.RegisterClientScriptBlock(this.GetType(), null,
                    "TalertOnServer('" + ResourceHelper.GetResourceValue("SysManage", "SysManage2261") + ex.Message + "',5);window.close();", true);
                throw;
            }
        }

        //获取备份路径
        private string GetBackPath()
        {
            // Defaults to GPath. When the first config row marks the database as not local, the
            // account service's remote data path for that DatabaseServer is used instead.
            string backPath = Ufida.T.EAP.Login.AccountManager.GPath;
            DataTable dtConfig = new DataTable();
            dtConfig = this.backBe.GetConfigTable();//配置表信息               
            if (dtConfig.Rows.Count > 0 && !Convert.ToBoolean(dtConfig.Rows[0]["IsLocal"]))
            {
                string DBServer = Convert.ToString(dtConfig.Rows[0]["DatabaseServer"]);
                backPath = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccount).GetRemoteDBDataPath(DBServer);
                 
            }
            return backPath;
        }

        /// <summary>
        /// 检查输入的账套号是否存在
        /// </summary>
        /// <param name="AccountNum">账套号</param>
        /// <returns>true，账套号已存在，false，账套号不存在</returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public bool CheckAccountNum(string AccountNum)
        {        
            // Returns true when the account number already exists for the current setup version.
            string strVersion = Convert.ToString(Ufida.T.EAP.Login.AccountManager.GetSetupVersion());
            return account.CheckIfExistAccount(AccountNum, strVersion);
        }

        /// <summary>
        /// 检查账套空间是否足够
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public bool CheckDiskSpace(string strOrinalAccount, string strOrinalAccountPeriod)
        {
            AccountStruct accStruct = new AccountStruct();
            // The account number and name are the first two fields of the comma-joined account
            // value.
            accStruct.AccountNum = Int32.Parse(strOrinalAccount.Split(new char[] { ',' })[0]);
            accStruct.AccountName = strOrinalAccount.Split(new char[] { ',' })[1];
            // The period text is split on its dot. For "Y.05" the year part goes to IYear and 5 to
            // IID; the leading zero is dropped by int.Parse.
            string[] arr = strOrinalAccountPeriod.Split(new char[] { '.' });
            int years = int.Parse(arr[0]);
            int periods = int.Parse(arr[1]);
            PeriodDTO originalPeriodInfo = new PeriodDTO();
            ((Ufida.T.SM.PeriodSetting.DTO.PeriodDTO)originalPeriodInfo).IYear = years;
            ((Ufida.T.SM.PeriodSetting.DTO.PeriodDTO)originalPeriodInfo).IID = periods;

            ICarryForward carryforwardService =Ufida.T.EAP.Aop.ServiceFactory.getService() as ICarryForward;

            return carryforwardService.CheckDiskSpace(accStruct,originalPeriodInfo);
        }

        /// <summary>
        /// 校验结转期间
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public bool PeroidValidate(string strOrinalAccount, string strOrinalAccountPeriod)
        {
            AccountStruct accStruct = new AccountStruct();
            accStruct.AccountNum = Int32.Parse(strOrinalAccount.Split(new char[] { ',' })[0]);
            accStruct.AccountName = strOrinalAccount.Split(new char[] { ',' })[1];
            string[] arr = strOrinalAccountPeriod.Split(new char[] { '.' });
            int years = int.Parse(arr[0]);
            int periods = int.Parse(arr[1]);
            PeriodDTO originalPeriodInfo = new PeriodDTO();
            ((Ufida.T.SM.PeriodSetting.DTO.PeriodDTO)originalPeriodInfo).IYear = years;
            ((Ufida.T.SM.PeriodSetting.DTO.PeriodDTO)originalPeriodInfo).IID = periods;

            // Returns the service's validation result directly.
            if (!peroidCarryForward.PeroidValidate(accStruct, originalPeriodInfo))
                return false;
            return true;
        }

        [AjaxMethod]
        public string CheckMutex(string url, string accNum, string functionTag)
        {
            // Returns an empty string when registration succeeds, otherwise the mutex message or
            // the exception text. If the service is null, the resulting NullReferenceException is
            // caught by the second catch and its message returned.
            IMutex call = Ufida.T.EAP.Aop.ServiceFactory.getService() as IMutex;
            try
            {
                call.RegisterFunction(url, accNum, functionTag);
            }
            catch (Ufida.T.EAP.ErrorInfo.MutexException mutexEx)
            {
                return mutexEx.MutexMessage;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        [AjaxMethod]
        public void LogOutFunction(string url, string accNum, string functionTag)
        {
            IMutex call = Ufida.T.EAP.Aop.ServiceFactory.getService() as IMutex;
            // Releasing the function is skipped quietly when no mutex service is available.
            if (call != null)
            {
                call.LogoutFunction(url, accNum, functionTag);
            }
        }

        [AjaxMethod]
        public bool IsCarryPerioded(string accNum)
        {
            IAccount call = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccount;
            // The local state shadows the static field. It returns false without a lookup when
            // there is no UserInfo, and passes the version type's enum name as text.
            bool state = false;
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            if (userInfo == null)
            {
                return state;
            }
            string versionType = Convert.ToString(userInfo.VersionType);      
            state = call.IsCarryPerioded(versionType, Convert.ToInt32(accNum));            
            return state;
        }

        [AjaxMethod]
        public bool ValidateCancelCarryForward(string accountInfo)
        {
            // Fewer than four comma fields, as with the placeholder Id "0", returns false without
            // calling the service.
            string[] strArr = accountInfo.Split(',');
            if (strArr.Length < 4) 
            {
                return false;
            }                                
            AccountStruct actStruct = new AccountStruct();
            actStruct.AccountNum = int.Parse(strArr[0]);
            actStruct.AccountName = strArr[1];
            actStruct.AccountID = strArr[2];
            actStruct.DsName = strArr[3];
            // The out state of the undo call is written to the static state field shared with
            // StartPeriodCarryForward.
            return peroidCarryForward.UnPeroidCarryForward(actStruct, out state);
        }    


        /// <summary>
        /// 备份账套
        /// </summary>
        /// <returns>true，备份账套成功，false，备份账套失败</returns>
        [AjaxMethod]
        public bool BackAccount(string AccNum, string AccName, string backPath)
        {
            UIPLogManager.Log("期间结转--开始备份账套：" + DateTime.Now.ToShortTimeString());
            if (((UserInfo)TPContext.Current.User).IsLogin == false)
            {
                throw new Ufida.T.EAP.ErrorInfo.SessionException();
            }
            Ufida.T.EAP.Account.Interface.IBack back = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Account.Interface.IBack;

            // A null backPath, or one whose full path does not start with GPath's full path
            // (case-insensitive), is replaced. The default is GPath, or \\server\Data\ when the
            // first config row marks the database as not local.
            if(backPath == null || !System.IO.Path.GetFullPath(backPath).StartsWith(System.IO.Path.GetFullPath(Ufida.T.EAP.Login.AccountManager.GPath), StringComparison.OrdinalIgnoreCase))
            {
                backPath = Ufida.T.EAP.Login.AccountManager.GPath;
                DataTable dtConfig = new DataTable();
                dtConfig = back.GetConfigTable();//配置表信息               
                if (dtConfig.Rows.Count > 0 && !Convert.ToBoolean(dtConfig.Rows[0]["IsLocal"]))
                {
                    string DBServer = Convert.ToString(dtConfig.Rows[0]["DatabaseServer"]);
                    backPath = "\\\\" + DBServer + "\\Data\\";
                }
            }
            // The timestamp is 14 digits, in the yyyyMMddHHmmss pattern.
            string strDateStamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            // Path.GetFileName removes any directory part from the combined name, so the file
            // stays directly under backPath.
            string destFileName = backPath + System.IO.Path.GetFileName(AccNum + AccName + strDateStamp);
            //  备份包文件 账套号（8）+账套名（50）+时间戳（14）+后缀名(7) 加起来小于128字节
            string shortName = System.IO.Path.GetFileName(AccNum + AccName + strDateStamp);
            string dsName = new Ufida.T.EAP.Login.AccountManager().GetDsName(AccNum);
            DateTime time = DateTime.Now;

            // 备份账套
            UIPLogManager.Log("期间结转--开始备份账套");

            // The version-update service reached through the same host and port receives the
            // current user before the backup is requested.
            string hostAndPort = Ufida.T.EAP.Login.AccountManager.GetHostAndPort();
            (Ufida.T.EAP.Aop.ServiceFactory.getService(
                new Ufida.T.EAP.Aop.CallParas(hostAndPort)) as IVersionUpdate).SetUserInfo(TPContext.Current.User as UserInfo);

            Ufida.T.EAP.Account.Interface.IBack backService = (Ufida.T.EAP.Aop.ServiceFactory.getService(
                new Ufida.T.EAP.Aop.CallParas(hostAndPort)) as Ufida.T.EAP.Account.Interface.IBack);

            try
            {
                // A PlatformException is turned into the Account resource text for its ErrorCode.
                // Other exceptions are rethrown.
                backService.BackupDatabaseWithImpersonation(dsName, destFileName, shortName, "");
            }
            catch (Ufida.T.EAP.ErrorInfo.PlatformException pue)
            {
                throw new Exception(Ufida.T.EAP.DataStruct.ResourceHelper.GetResourceValue("Account", pue.ErrorCode));
            }
            catch (Exception e)
            {
                throw e;
            }

            UIPLogManager.Log("期间结转--插入备份账套信息");
            // The backup record is written only after the backup call returns without error, with
            // the time taken before the backup started.
            back.InsertBackup(dsName, time, AccName, shortName, backPath, "abc", 1);

            return true;
        }

        [AjaxMethod]
        public EnumItem[] GetAccountCarryForwardPeriod(string dsName)
        {
            // Builds the same year.period items as BindAccountCarryForwardPeriod without changing
            // any control. With no UserInfo, or after a handled exception, it returns an empty or
            // partial array. StartPeriodCarryForward uses it to require at least one period.
            List<EnumItem> itemList = new List<EnumItem>();

            var session = TPContext.Current.User as UserInfo;
            if (session != null)
            {
                try
                {
                    session.DataSource = dsName;//切换数据源去获取数据
                    var periodInfos = period.GetTerminalProcessedPeriods(dsName, GetPeriodType());
                    foreach (var periodInfo in periodInfos)
                    {
                        EnumItem eItem = new EnumItem();
                        string strName = periodInfo.CurrentYear.ToString() + "." + periodInfo.CurrentPeriod.ToString().PadLeft(2, '0');
                        eItem.Name = strName;
                        eItem.Id = periodInfo.ID.ToString();
                        itemList.Add(eItem);
                    }
                }
                catch (Exception ex)
                {
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                }
                finally
                {
                    session.DataSource = "UFTSystem";
                }
            }

            return itemList.ToArray();
        }

        [AjaxMethod]
        public string GetNewAccountPeriod(string dsName, string AccountCarryForwardPeriod)
        {
            // The Ajax counterpart of SetNewAccountPeriod: it returns the next period after the
            // given period ID as year and two-digit period.
            Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodInfo = period.GetNextPeriodInfo(dsName, period.FindDTOByID(dsName, AccountCarryForwardPeriod));
            return periodInfo.CurrentYear.ToString() + "." + periodInfo.CurrentPeriod.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// 判断账套是否超大
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public bool IsAccountExcessive()
        {
            // Asks the account service with the argument false and returns its answer unchanged.
            return (Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountService).IsAccountExcessive(false);
        }

        /// <summary>
        ///非标环境下删除新账套的账套信息
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void Close(bool isError)
        {
            // Acts only in IsDechRds mode and only when the session cache holds a reserved
            // accountId. The reserved account is looked up by its cached dsName and its account
            // information deleted, with the last argument true only when isError is false.
            if (IsDechRds())
            {
                IAccount service = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccount;
                Ufida.T.SM.Interface.IAccountService service2 = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.Interface.IAccountService;
                string guid = string.Empty;
                if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session == null)
                {
                    guid = CallContext.GetData("c_u_i_d").ToString();
                }
                else
                {
                    guid = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.SessionID;
                }
                string key = guid + "_ReserveDechAccounts";
                Dictionary<string, string> dic = (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Cache.Interface.ICacheService).Get(key, Ufida.T.EAP.Cache.Interface.DataType.Inner, Ufida.T.EAP.VCache.CacheLevel.Session) as Dictionary<string, string>;
                if (dic.ContainsKey("accountId"))
                {                    
                    service2.DeleteAccountInfo(service.GetAccountByDSName(dic["dsName"]),null,true,!isError);
                }                
            }
        }
        #endregion
    }
}
