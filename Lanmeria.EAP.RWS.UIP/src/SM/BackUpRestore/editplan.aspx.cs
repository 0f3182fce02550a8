/*
 * Server side of a backup-plan editor that creates, edits and browses scheduled database backup
 * plans, either for the current account or for POS, with POS mode chosen by the isPos query value
 * and kept in ViewState. Page_Load fills the schedule-type and period lists, then either loads an
 * existing plan through bindPlanData or prepares a new plan number, path and start time. Changing
 * the schedule type or period rebuilds the occurs-day list through updateDdlState and bindPeriod.
 * Saving goes through the AjaxPro method btnSubmit_Click, which calls addPlan or updatePlan; both
 * report their outcome as a client script string in Label12.Text, and that string is returned to
 * the browser. The other AjaxPro methods answer client-side checks on plan numbers, start hours,
 * paths and cloud-backup state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using ET = Ufida.T.EAP.Data;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.Interface;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP;

namespace Lanmeria.EAP.RWS.UIP.SM.BackUpRestore
{
    /// <summary>
    /// AjaxPro exposes the [AjaxMethod] members below to client script under the EditPlan
    /// namespace; Page_Load registers the type for Ajax on every request.
    /// </summary>
    [AjaxPro.AjaxNamespace("EditPlan")]
    public class editplan : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        /// <summary>
        /// Account number of the current user, set in Page_Load before the other steps read it.
        /// Page_LoadComplete writes it into the page text, bindPlanData compares it with each row's
        /// cAcc_Id, and saves pass it as the account key of the cloud-upload record.
        /// </summary>
        public string cAcc_Num = string.Empty;

        /// <summary>
        /// True when the page edits POS backup plans, which routes the service calls to posBack
        /// instead of back. Page_Load sets it from the query string on first load and from
        /// ViewState on postback, so it is only meaningful once Page_Load has run.
        /// </summary>
        protected bool isPos = false;

        #region  界面资源 Designer.cs

        /// <summary>
        /// The constructor builds these controls once with fixed IDs, and Page_PreLoad attaches
        /// them to the page. Client scripts and DropDownPanelID refer to controls by these IDs, so
        /// a renamed ID no longer matches its script reference.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.DropDownComboList DropDownComboList1;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label12;
        private readonly Lanmeria.EAP.RWS.UIP.CommonPage.RefStyleSheet RefStyleSheet1;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label1;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tbPlanID;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.CustomValidator CustomValidator2;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tbPlanName;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label3;
        private readonly Ufida.T.EAP.WebControls.RefComboBox ddlscheduleType;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label13;
        private readonly Ufida.T.EAP.WebControls.RefComboBox ddlPeriod;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label14;
        private readonly Ufida.T.EAP.WebControls.RefComboBox ddlOccursDay;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label7;
        private readonly Ufida.T.EAP.WebControls.DateDropDown rdpStartDay;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox rtpStartTime;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label15;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tbBackupPath;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden bakPathHidden;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button BtnBrowser;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox UploadOss;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label10;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tbSaveDays;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox chkPlan;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label8;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tbOccursHours;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label6;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label11;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnLast;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnNext;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSubmit;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnCancel;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl divGrid;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden hidSelectdStoreIds;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden hidSelectdStoreNames;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden hidIsPos;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl spanSelectedNum;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl spanTotalNum;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label16;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LabelAlert;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label4;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label5;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label17;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label18;

        /// <summary>
        /// Creates each control with its ID and static settings. The three RefComboBox controls
        /// share DropDownComboList1 as their drop-down panel. ddlscheduleType names a server
        /// handler in OnRefChanged, while ddlOccursDay and rdpStartDay only run client script that
        /// sets isUpdate.
        /// </summary>
        public editplan()
        {
            DropDownComboList1 = new Ufida.T.EAP.WebControls.DropDownComboList { ID = "DropDownComboList1", ShowAddButton = false };
            // Label12 carries a save's script result, an alert or the window-closing script, back
            // to the client; because view state is off, its text does not carry over to the next
            // request.
            Label12 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label12", EnableViewState = false };
            RefStyleSheet1 = new Lanmeria.EAP.RWS.UIP.CommonPage.RefStyleSheet { ID = "RefStyleSheet1" };
            Label1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label1" };
            // Plan number box, read-only and at most 3 characters long; it is filled from
            // GetNextID for a new plan or from the plan's ShowIndex when editing.
            tbPlanID = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "tbPlanID", TabIndex = 1, ReadOnly = true, MaxLength = 3, Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("137px") };
            CustomValidator2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.CustomValidator { ID = "CustomValidator2" };
            tbPlanName = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "tbPlanName", TabIndex = 2, MaxLength = 30, Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("137px") };
            Label3 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label3" };
            // OnRefChanged names ddlscheduleType_SelectedIndexChanged, which rebuilds the
            // dependent period and occurs-day state.
            ddlscheduleType = new Ufida.T.EAP.WebControls.RefComboBox { ID = "ddlscheduleType", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("137px"), EnumName = "scheduleTypeEnum", DropDownPanelID = "DropDownComboList1", OnRefChanged = "ddlscheduleType_SelectedIndexChanged" };
            Label13 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label13" };
            ddlPeriod = new Ufida.T.EAP.WebControls.RefComboBox { ID = "ddlPeriod", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("137px"), OnRefChanged = "ddlPeriod_SelectedIndexChanged", DropDownPanelID = "DropDownComboList1", EnumName = "PeriodEnum" };
            Label14 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label14" };
            ddlOccursDay = new Ufida.T.EAP.WebControls.RefComboBox { ID = "ddlOccursDay", Enabled = true, Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("137px"), DropDownPanelID = "DropDownComboList1", EnumName = "PeriodEnum", OnRefChanged = "isUpdate=true;" };
            Label7 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label7" };
            // After a date change, the client turns off RequiredFieldValidator4 and marks the form
            // as changed.
            rdpStartDay = new Ufida.T.EAP.WebControls.DateDropDown { ID = "rdpStartDay", OnValueChange = "SetValidator('RequiredFieldValidator4',false);isUpdate=true;", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("137px") };
            rtpStartTime = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "rtpStartTime", MaxLength = 5 };
            Label15 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label15" };
            tbBackupPath = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "tbBackupPath", MaxLength = 255, TabIndex = 1, Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("315px") };
            bakPathHidden = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden { ID = "bakPathHidden" };
            // Opens the client server-folder picker, and the return false cancels the normal
            // postback.
            BtnBrowser = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "BtnBrowser", OnClientClick = "OpenServerPath();return false;" };
            UploadOss = new Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox { ID = "UploadOss", Text = "启用云端备份" };
            Label10 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label10", Visible = true };
            // Starts at "0". In POS mode Page_Load sets it to "3" and disables it, and addPlan and
            // updatePlan save an empty box as 0 days.
            tbSaveDays = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "tbSaveDays", MaxLength = 3, CssClass = "textbox_normal", Text = "0" };
            chkPlan = new Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox { ID = "chkPlan" };
            Label8 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label8", Visible = false };
            tbOccursHours = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "tbOccursHours", Visible = false };
            Label6 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label6", Visible = false };
            Label11 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label11", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("93px") };
            // Both navigation buttons run client functions and return false, so the button's own
            // postback is cancelled.
            btnLast = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "btnLast", OnClientClick = "lastclick();return false;" };
            btnNext = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "btnNext", OnClientClick = "NextClick();return false;" };
            // Returning false from the client Check() function cancels the save click.
            btnSubmit = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "btnSubmit", OnClientClick = "return Check()" };
            btnCancel = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "btnCancel" };
            // Hidden until InitStoreGrid makes it visible for POS plans.
            divGrid = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("div") { ID = "divGrid", Visible = false };
            hidSelectdStoreIds = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden { ID = "hidSelectdStoreIds" };
            hidSelectdStoreNames = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden { ID = "hidSelectdStoreNames" };
            hidIsPos = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden { ID = "hidIsPos" };
            spanSelectedNum = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("span") { ID = "spanSelectedNum" };
            spanTotalNum = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("span") { ID = "spanTotalNum" };
            Label16 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label16", ForeColor = System.Drawing.ColorTranslator.FromHtml("Red"), Visible = true };
            LabelAlert = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "LabelAlert", ForeColor = System.Drawing.ColorTranslator.FromHtml("Red"), Visible = true };
            Label4 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label4", ForeColor = System.Drawing.ColorTranslator.FromHtml("Red"), Visible = true };
            Label5 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label5", ForeColor = System.Drawing.ColorTranslator.FromHtml("Red"), Visible = true };
            Label17 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label17", ForeColor = System.Drawing.ColorTranslator.FromHtml("Red"), Visible = true };
            Label18 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label18", ForeColor = System.Drawing.ColorTranslator.FromHtml("Red"), Visible = true };
        }

        /// <summary>
        /// Attaches every control built in the constructor and fills label and button text from the
        /// Account and Common global resources. It runs in PreLoad, so the controls are on the page
        /// before Page_Load sets their values.
        /// </summary>
        protected override void Page_PreLoad()
        {
            //设置前处理 
            // DropDownComboList1
            this.AddControls(DropDownComboList1);
            // Label12
            this.AddControls(Label12);
            // RefStyleSheet1
            this.AddControls(RefStyleSheet1);
            // Label1
            this.Label1.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label1.Text = GetGlobalResourceObject("Account", "Account1339");
            this.AddControls(Label1);
            // tbPlanID
            this.AddControls(tbPlanID);
            // CustomValidator2
            this.AddControls(CustomValidator2);
            // tbPlanName
            this.AddControls(tbPlanName);
            // Label3
            this.Label3.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label3.Text = GetGlobalResourceObject("Account", "Account1341");
            this.AddControls(Label3);
            // ddlscheduleType
            this.AddControls(ddlscheduleType);
            // Label13
            this.Label13.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label13.Text = GetGlobalResourceObject("Account", "Account1342");
            this.AddControls(Label13);
            // ddlPeriod
            this.AddControls(ddlPeriod);
            // Label14
            this.Label14.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label14.Text = GetGlobalResourceObject("Account", "Account1343");
            this.AddControls(Label14);
            // ddlOccursDay
            this.AddControls(ddlOccursDay);
            // Label7
            this.Label7.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label7.Text = GetGlobalResourceObject("Account", "Account1344");
            this.AddControls(Label7);
            // rdpStartDay
            this.rdpStartDay.Attributes["dateformat"] = @"yyyy-MM-dd";
            this.rdpStartDay.Attributes["displaydateformat"] = @"yyyy-MM-dd";
            this.AddControls(rdpStartDay);
            // rtpStartTime
            this.AddControls(rtpStartTime);
            // Label15
            this.Label15.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label15.Text = GetGlobalResourceObject("Account", "Account1410");
            this.AddControls(Label15);
            // tbBackupPath
            this.AddControls(tbBackupPath);
            // bakPathHidden
            this.AddControls(bakPathHidden);
            // BtnBrowser
            this.BtnBrowser.Attributes["class"] = @"btn_normal";
            this.BtnBrowser.Text = GetGlobalResourceObject("Account", "Account1438");
            this.AddControls(BtnBrowser);
            // UploadOss
            this.UploadOss.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.AddControls(UploadOss);
            // Label10
            this.Label10.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label10.Text = GetGlobalResourceObject("Account", "Account1361");
            this.AddControls(Label10);
            // tbSaveDays
            this.AddControls(tbSaveDays);
            // chkPlan
            this.chkPlan.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.chkPlan.Text = GetGlobalResourceObject("Account", "Account1358");
            this.AddControls(chkPlan);
            // Label8
            this.Label8.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label8.Text = GetGlobalResourceObject("Account", "Account1359");
            this.AddControls(Label8);
            // tbOccursHours
            this.AddControls(tbOccursHours);
            // Label6
            this.Label6.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label6.Text = GetGlobalResourceObject("Account", "Account1360");
            this.AddControls(Label6);
            // Label11
            this.Label11.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label11.Text = GetGlobalResourceObject("Account", "Account1363");
            this.AddControls(Label11);
            // btnLast
            this.btnLast.Attributes["class"] = @"btn_normal";
            this.btnLast.Text = GetGlobalResourceObject("Account", "Account1364");
            this.AddControls(btnLast);
            // btnNext
            this.btnNext.Attributes["class"] = @"btn_normal";
            this.btnNext.Text = GetGlobalResourceObject("Account", "Account1365");
            this.AddControls(btnNext);
            // btnSubmit
            this.btnSubmit.Attributes["class"] = @"btn_normal";
            this.btnSubmit.Text = GetGlobalResourceObject("Common", "CommonSave");
            this.AddControls(btnSubmit);
            // btnCancel
            this.btnCancel.Attributes["class"] = @"btn_normal";
            this.btnCancel.Value = GetGlobalResourceObject("Common", "CommonExit");
            this.AddControls(btnCancel);
            // divGrid
            divGrid.AddStyle("height: 290px; width: 160px; margin-top: -30px");
            this.AddControls(divGrid);
            // hidSelectdStoreIds
            this.AddControls(hidSelectdStoreIds);
            // hidSelectdStoreNames
            this.AddControls(hidSelectdStoreNames);
            // hidIsPos
            this.AddControls(hidIsPos);
            // spanSelectedNum
            this.AddControls(spanSelectedNum);
            // spanTotalNum
            this.AddControls(spanTotalNum);
            // Label16
            this.Label16.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            // Label16 and the red notice labels after it get their account texts here. In POS mode
            // Page_Load replaces these texts with POS ones and clears Label17 and Label18.
            this.Label16.Text = GetGlobalResourceObject("Account", "Account2090");
            this.AddControls(Label16);
            // LabelAlert
            this.LabelAlert.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.LabelAlert.AddStyle("margin-left: 20px;");
            this.LabelAlert.Text = GetGlobalResourceObject("Account", "Account2091");
            this.AddControls(LabelAlert);
            // Label4
            this.Label4.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label4.AddStyle("margin-left: 20px;");
            this.Label4.Text = GetGlobalResourceObject("Account", "Account2092");
            this.AddControls(Label4);
            // Label5
            this.Label5.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label5.Text = GetGlobalResourceObject("Account", "Account2093");
            this.Label5.AddStyle("margin-left: 20px;");
            this.AddControls(Label5);
            // Label17
            this.Label17.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label17.Text = GetGlobalResourceObject("Account", "Account2094");
            this.Label17.AddStyle("margin-left: 20px;");
            this.AddControls(Label17);
            // Label18
            this.Label18.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            this.Label18.Text = GetGlobalResourceObject("Account", "Account2095");
            this.Label18.AddStyle("margin-left: 20px;");
            this.AddControls(Label18);
        }

        #endregion

        #region Field

        /// <summary>
        /// Grid helper for the POS store list. Only InitStoreGrid creates it, so LoadStoreGrid has
        /// to run after InitStoreGrid on the same request.
        /// </summary>
        private GridHelper gh;

        /// <summary>
        /// 门店参照表格数据源
        /// </summary>
        private readonly string refDataSourceKey = "RefStoreTable";

        /// <summary>
        /// Backup folder used for every POS plan. GetPath returns it in POS mode, and Page_Load
        /// disables the path box there.
        /// </summary>
        private readonly string posBackPath = "D:\\Lanmeria\\TPlusPos\\databak";

        #endregion
        
        #region PL
        /// <summary>
        /// Adds ReplaceTextResult pairs to the load context, where each Id names a placeholder
        /// expression and Text is its value for this request. The values are resource texts, the
        /// ClientIDs of the date control and the three combo controls, the account number and the
        /// theme. The base implementation runs after these results have been added.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            //L6方式 Start
            context.AddResults(new ReplaceTextResult {Id = "Resources:Account,Account1337", Text = GetGlobalResourceObject("Account", "Account1337")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1056\")", Text = GetGlobalResourceObject("Account", "Account1056")});
            context.AddResults(new ReplaceTextResult {Id = "Resources.Common.CommonIsError", Text = GetGlobalResourceObject("Common", "CommonIsError")});
            context.AddResults(new ReplaceTextResult {Id = "Resources.Common.CommonCodeIsNull", Text = GetGlobalResourceObject("Common", "CommonCodeIsNull")});
            context.AddResults(new ReplaceTextResult {Id = "Resources.Account.Account1357", Text = GetGlobalResourceObject("Account", "Account1357")});
            context.AddResults(new ReplaceTextResult {Id = "Resources.Account.Account4001", Text = GetGlobalResourceObject("Account", "Account4001")});
            // In POS mode the notice placeholder becomes an empty string, so the backup notice
            // text is not shown.
            context.AddResults(new ReplaceTextResult {Id = "isPos?\"\":Resources.Account.BackUpNotice", Text = isPos ? "" : GetGlobalResourceObject("Account", "BackUpNotice")});
            context.AddResults(new ReplaceTextResult {Id = "rdpStartDay.ClientID", Text = rdpStartDay.ClientID});
            context.AddResults(new ReplaceTextResult {Id = "ddlscheduleType.ClientID", Text = ddlscheduleType.ClientID});
            context.AddResults(new ReplaceTextResult {Id = "ddlPeriod.ClientID", Text = ddlPeriod.ClientID});
            context.AddResults(new ReplaceTextResult {Id = "ddlOccursDay.ClientID", Text = ddlOccursDay.ClientID});
            context.AddResults(new ReplaceTextResult {Id = "cAcc_Num", Text = cAcc_Num});
            context.AddResults(new ReplaceTextResult {Id = "ThemeName", Text = ThemeName});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1058\")", Text = GetGlobalResourceObject("Account", "Account1058")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1059\")", Text = GetGlobalResourceObject("Account", "Account1059")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1366\")", Text = GetGlobalResourceObject("Account", "Account1366")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1371\")", Text = GetGlobalResourceObject("Account", "Account1371")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1372\")", Text = GetGlobalResourceObject("Account", "Account1372")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1373\")", Text = GetGlobalResourceObject("Account", "Account1373")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1374\")", Text = GetGlobalResourceObject("Account", "Account1374")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1375\")", Text = GetGlobalResourceObject("Account", "Account1375")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1376\")", Text = GetGlobalResourceObject("Account", "Account1376")});
            context.AddResults(new ReplaceTextResult {Id = "ResourceHelper.GetResourceValue(\"Account\",\"Account1060\")", Text = GetGlobalResourceObject("Account", "Account1060")});

//L6方式 End
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Filled by bindResources on every Page_Load.
        /// </summary>
        private string saveSuccess;
        private void bindResources()
        {
            saveSuccess = ResourceHelper.GetResourceValue("Account", "SaveSuccess");
        }

        /// <summary>
        /// Loads the plan whose GUID is in ViewState["Id"] into the form. It checks by display
        /// number whether a previous and a next plan exist, restores the cloud-upload flag for the
        /// current account, locks the form for administrator-created plans and, for POS, refills
        /// the store grid. Page_Load calls it on first load when an id is given, and btnLast_Click
        /// and btnNext_Click call it after changing ViewState["Id"].
        /// </summary>
        private void bindPlanData()
        {
            string id = this.ViewState["Id"].ToString();
            // An empty id leaves the form unchanged, since there is no plan row to read.
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            //按计划ID从表中取数据  并显示出来
            ET.UFTable table = null;
            if (isPos)
            {
                table = posBack.GetBackupPlan(id);
            }
            else
            {
                table = back.GetBackupPlan(id);
            }
            // Only row 0 of the result is read. An id with no matching row makes the row indexer
            // throw.
            DataTable dt = table.DataTable;

            string planId = dt.Rows[0]["plan_ID"].ToString();
            string planName = dt.Rows[0]["plan_Name"].ToString();
            string period = dt.Rows[0]["planPeriod"].ToString();
            string scheduleType = dt.Rows[0]["scheduleType"].ToString();
            int day = Convert.ToInt32(dt.Rows[0]["occursdays"]);
            System.DateTime startDay = Convert.ToDateTime(dt.Rows[0]["startDay"]);
            System.DateTime startTime = Convert.ToDateTime(dt.Rows[0]["startTime"]);
            int hours = 0;
            // A null or empty occurshours value falls back to 10 hours, the same default addPlan
            // uses for an empty hours box.
            if (dt.Rows[0]["occurshours"] == null || string.IsNullOrEmpty(dt.Rows[0]["occurshours"].ToString()))
            {
                hours = 10;
            }
            else
            {
                hours = Convert.ToInt32(dt.Rows[0]["occurshours"]);
            }
            string backupPath = dt.Rows[0]["backupPath"].ToString();
            int saveDays = Convert.ToInt32(dt.Rows[0]["saveDays"]);
            bool isActive = Convert.ToBoolean(dt.Rows[0]["state"]);
            // The number box shows ShowIndex, the plan's sequential display number, while
            // ViewState["Id"] keeps the GUID key. The previous and next lookups below search by
            // this number.
            tbPlanID.Text = dt.Rows[0]["ShowIndex"].ToString();

            DataTable previousPlan = null;
            DataTable nextPlan = null;
            // POS uses CheckPreviewValue and CheckNextValue, and account mode uses the AsAccount
            // variants. An empty result disables the matching navigation button and gives it the
            // btn_disabled style.
            if (isPos)
            {
                previousPlan = posBack.CheckPreviewValue(System.Convert.ToInt32(tbPlanID.Text)).DataTable;
                nextPlan = posBack.CheckNextValue(System.Convert.ToInt32(tbPlanID.Text)).DataTable;
            }
            else
            {
                previousPlan = back.CheckPreviewValueAsAccount(System.Convert.ToInt32(tbPlanID.Text)).DataTable;
                nextPlan = back.CheckNextValueAsAccount(System.Convert.ToInt32(tbPlanID.Text)).DataTable;
            }
            if (previousPlan.Rows.Count == 0)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "btn_disabled";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "btn_normal";
            }
            //获得下一条记录
            if (nextPlan.Rows.Count == 0)
            {
                btnNext.Enabled = false;
                btnNext.CssClass = "btn_disabled";
            }
            else
            {
                btnNext.Enabled = true;
                btnNext.CssClass = "btn_normal";
            }
            tbPlanName.Text = planName.ToString();
            ddlscheduleType.Value = scheduleType;
            tbBackupPath.Text = backupPath;
            bakPathHidden.Value = backupPath;
            // An empty stored period, which addPlan stores for one-off plans, leaves ddlPeriod at
            // its current value.
            if ((string.Empty + period) != string.Empty)
            {
                ddlPeriod.Value = period.ToString();
            }

            rdpStartDay.Date = startDay;
            rtpStartTime.Text = startTime.ToString("HH:mm");
            tbOccursHours.Text = hours.ToString();
            tbSaveDays.Text = saveDays.ToString();
            // chkPlan means the plan is switched off, so it holds the inverse of the state column;
            // addPlan and updatePlan invert it again when saving.
            chkPlan.Checked = !isActive;
            //查询是否开启云备份并启用
            UploadOss.Checked = false;
            // Cloud upload is shown as on only if a row for this plan has a cAcc_Id numerically
            // equal to cAcc_Num and tooss "1", and the loop stops at the first such row. For
            // account 3, rows (5,"1") and (3,"0") leave the box unchecked, while a row (3,"1")
            // checks it.
            ET.UFTable ut = back.GetBackupPlans(id);
            if (ut != null && ut.DataTable.Rows.Count > 0)
            {
                foreach (DataRow dr in ut.DataTable.Rows)
                {
                    UIPLogManager.Log("备份计划列表" + dr["cAcc_Id"].ToString());
                    UIPLogManager.Log("备份计划列表" + cAcc_Num);
                    UIPLogManager.Log("备份计划列表" + dr["tooss"].ToString());
                    if (int.Parse(dr["cAcc_Id"].ToString()) == int.Parse(cAcc_Num) && dr["tooss"].ToString() == "1")
                    {
                        UploadOss.Checked = true;
                        break;
                    }
                }
            }

            // updateDdlState rebuilds the occurs-day items from the period that was just set. It
            // must run before the stored day is assigned, because bindPeriod replaces the item
            // list and resets the value to "1" for weekly plans.
            updateDdlState();
            ddlOccursDay.Value = day.ToString();
            // A true isAdmin column marks an administrator-created plan, and SetCardEnable(true)
            // then locks the form, including the save button.
            bool isAdminLogin = Convert.ToBoolean(dt.Rows[0]["isAdmin"]);
            SetCardEnable(isAdminLogin);

            if (isPos)
            {
                // StoreIds and StoreNames hold lists joined by ",,"; for example, "S1,,S2" with
                // "North,,South" gives two grid rows. gh must already exist here, which holds
                // because Page_Load calls InitStoreGrid before bindPlanData.
                string storeIdstr = Convert.ToString(dt.Rows[0]["StoreIds"]);
                string storeNamestr = Convert.ToString(dt.Rows[0]["StoreNames"]);
                if (!string.IsNullOrWhiteSpace(storeIdstr))
                {
                    string[] storeIdArr = storeIdstr.Split(new[] {",,"}, StringSplitOptions.None);
                    string[] storeNamearr = storeNamestr.Split(new[] {",,"}, StringSplitOptions.None);
                    LoadStoreGrid(storeIdArr, storeNamearr);
                }
            }
        }

        /// <summary>
        /// True locks the editor by disabling save, the off checkbox, number, name, schedule type,
        /// period, day, start date, time and path. False re-enables only save, the checkbox, number
        /// and name; the schedule and date controls keep whatever state Page_Load and
        /// updateDdlState gave them.
        /// </summary>
        private void SetCardEnable(bool disable)
        {
            if (disable)
            {
                btnSubmit.Enabled = false;
                chkPlan.Enabled = false;
                tbPlanID.Enabled = false;
                tbPlanName.Enabled = false;
                ddlscheduleType.Enabled = false;
                ddlPeriod.Enabled = false;
                ddlOccursDay.Enabled = false;
                rdpStartDay.Enabled = false;
                rtpStartTime.Enabled = false;
                tbBackupPath.Enabled = false;
            }
            else
            {
                btnSubmit.Enabled = true;
                chkPlan.Enabled = true;
                tbPlanID.Enabled = true;
                tbPlanName.Enabled = true;
            }
        }

        /// <summary>
        /// 是否由管理员创建
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public bool IsAdminPlan(string planId)
        {
            // An empty plan id counts as not administrator-created. Otherwise the method returns
            // the isAdmin column of row 0 from the account-mode lookup, which goes through back
            // even when the page is in POS mode.
            if (string.IsNullOrEmpty(planId))
            {
                return false;
            }

            return Convert.ToBoolean(back.GetBackupPlan(planId).DataTable.Rows[0]["isAdmin"]);
        }

        #region 获得数据库文件存放地址
        /// <summary>
        /// 获得数据库文件存放地址  
        /// </summary>    
        private string GetPath()
        {
            // Picks the default backup folder for a new plan, checking in this order: an empty
            // string when IsDechRds is true, the fixed POS folder in POS mode, the remote database
            // server's data path when the config row has IsLocal false, the account's default
            // backup path if that folder exists on disk, and otherwise a DBServer\data folder
            // beside the site folder.
            if (this.IsDechRds())
            {
                return string.Empty;
            }

            if (isPos)
            {
                return posBackPath;
            }

            string path = string.Empty;
            System.Data.DataTable dt = new System.Data.DataTable();
            dt = back.GetConfigTable();
            // An empty config table is treated as a local backup server.
            if (dt.Rows.Count > 0 && !Convert.ToBoolean(dt.Rows[0]["IsLocal"]))//当前备份服务器指向远程
            {
                string dbServer = Convert.ToString(dt.Rows[0]["DatabaseServer"]);
                return (ServiceFactory.getService() as IAccount).GetRemoteDBDataPath(dbServer);
            }
            Ufida.T.EAP.DataStruct.Account.DefaultBackUpPathInfo pathInfo = account.GetDefaultBackUpPath();
            if (pathInfo == null || string.IsNullOrEmpty(pathInfo.BackUpPath) || !System.IO.Directory.Exists(pathInfo.BackUpPath))
            {
                // Builds a path beside the site folder. With Server.MapPath("~/") = C:\Site\Web\,
                // TrimEnd gives C:\Site\Web, whose last backslash is at index 7, so Substring(0,
                // 7) is C:\Site and the result is C:\Site\DBServer\data.
                path = Server.MapPath("~/");
                int len = path.TrimEnd('\\').LastIndexOf("\\");
                path = path.Substring(0, len);
                path += @"\DBServer\data";
            }
            else
            {
                path = pathInfo.BackUpPath;
            }
            return path;
        }
        #endregion

        #region 清除缓存

        /// <summary>
        /// 清除缓存
        /// </summary>
        private void ClearCache()
        {
            // Sets the response's caching controls to no-cache, with an expiry one second in the
            // past, so the browser requests the editor again instead of reusing a stored copy.
            // Page_Load calls it on every request.
            System.Web.HttpResponse response = System.Web.HttpContext.Current.Response;
            response.Buffer = true;
            response.ExpiresAbsolute = System.DateTime.Now.AddSeconds(-1);
            response.Expires = 0;
            response.CacheControl = "no-cache";
            response.AddHeader("Pragma", "No-Cache");
            response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
            response.Cache.SetExpires(System.DateTime.Now.AddSeconds(-1));
        }

        #endregion

        #endregion

        #region 页面初始化

        private Ufida.T.EAP.DataStruct.Context.UserInfo currentUserInfo
        {
            // Read from the current context on each access. The as cast gives null when the user
            // object is not a UserInfo.
            get { return Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo; }
        }

        /// <summary>
        /// The service fields are resolved when each page instance is constructed, by casting the
        /// untyped factory result to each interface.
        /// </summary>
        private Ufida.T.EAP.Account.Interface.IBack back = (Ufida.T.EAP.Account.Interface.IBack)ServiceFactory.getService();
        private Ufida.T.EAP.Account.Interface.IPOSBack posBack = (Ufida.T.EAP.Account.Interface.IPOSBack) ServiceFactory.getService();
        private Ufida.T.EAP.CommonInterface.SystemManagement.IAccount account = (Ufida.T.EAP.CommonInterface.SystemManagement.IAccount) ServiceFactory.getService();

        //操作日志 应用服务
        private IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();

        /// <summary>
        /// Sets POS mode, registers styles, script resources and the Ajax type, reads the account
        /// number and turns off caching on every request. Only the first load fills the lists and
        /// the form; a postback just queues the client SetStartDayState call again. Any exception
        /// goes to the platform exception handler for this page instead of propagating.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                //POS备份计划
                if (Request.QueryString["isPos"] == "1")
                {
                    // Keeping the flag in ViewState keeps postbacks in POS mode even without the
                    // query value, and hidIsPos passes the flag to client script.
                    this.ViewState["isPos"] = "1";
                    isPos = true;
                    hidIsPos.Value = "1";
                }
                else if (Convert.ToString(this.ViewState["isPos"]) == "1")
                {
                    isPos = true;
                }

                (new Ufida.T.EAP.UIP.Base.BasePage()).RegCtlCss(this);
                ResourceHelper_RWS.RegisterJSResource(this.Page, new string[] { "Account" });
                cAcc_Num = currentUserInfo.AccountNum;
                ClearCache();
                bindResources();

                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(editplan));

                if (!IsPostBack)
                {
                    ddlscheduleType.EnumItems =  new  List<EnumItem>() ;// 不new 一下，不会刷新就更新不到服务器端的Id值
                    ddlPeriod.EnumItems = new List<EnumItem>();


                    #region 绑定备份计划类型
                    // Each schedule-type item uses the same resource text as Id and Name, and the
                    // Account1057 item is selected by default. Later code treats a Value equal to
                    // the Account1056 text as a one-off schedule.
                    EnumItem enuitem = new EnumItem();
                    enuitem.Name = ResourceHelper.GetResourceValue("Account",@"Account1057");
                    enuitem.Id = ResourceHelper.GetResourceValue("Account", @"Account1057");
                    ddlscheduleType.EnumItems.Add(enuitem);
                    ddlscheduleType.Value = enuitem.Id;
                    ddlscheduleType.Text = enuitem.Name;

                    enuitem = new EnumItem();
                    enuitem.Name = ResourceHelper.GetResourceValue("Account", "Account1056");
                    enuitem.Id = ResourceHelper.GetResourceValue("Account", "Account1056");
                    ddlscheduleType.EnumItems.Add(enuitem);
                    #endregion

                    // The cloud-upload checkbox is hidden when the account service says cloud
                    // backup should not be shown.
                    if (!(ServiceFactory.getService<Ufida.T.SM.Interface.IAccountService>().IsShowCloudBackup()))
                    {
                        UploadOss.Visible = false;    //是否上传的数据
                    }

                    // 绑定执行周期：按天、按周、按月
                    enuitem = new EnumItem();
                    // Period items display the Account1440 to 1442 texts but carry the Account1058
                    // to 1060 texts as their Id. bindPeriod and updateDdlState compare Value with
                    // these Ids for daily, weekly and monthly. POS plans default to the daily item
                    // and account plans to the weekly one.
                    enuitem.Name = ResourceHelper.GetResourceValue("Account", "Account1440");
                    enuitem.Id = ResourceHelper.GetResourceValue("Account", "Account1058");
                    ddlPeriod.EnumItems.Add(enuitem);

                    //POS备份计划
                    if (isPos)
                    {
                        ddlPeriod.Value = enuitem.Id;
                        ddlPeriod.Text = enuitem.Name;
                    }

                    enuitem = new EnumItem();
                    enuitem.Name = ResourceHelper.GetResourceValue("Account", "Account1441");
                    enuitem.Id = ResourceHelper.GetResourceValue("Account", "Account1059");
                    ddlPeriod.EnumItems.Add(enuitem);
                    if (!isPos)// POS备份计划
                    {
                        ddlPeriod.Value = enuitem.Id;
                        ddlPeriod.Text = enuitem.Name;
                    }

                    enuitem = new EnumItem();
                    enuitem.Name = ResourceHelper.GetResourceValue("Account", "Account1442");
                    enuitem.Id = ResourceHelper.GetResourceValue("Account", "Account1060");
                    ddlPeriod.EnumItems.Add(enuitem);

                    System.Data.DataTable dtdh = new System.Data.DataTable();
                    dtdh = back.GetConfigTable();
                    // Without a config row the server counts as local. For a remote backup server
                    // the path box becomes read-only.
                    bool isLocal = true;
                    if (dtdh.Rows.Count > 0)
                        isLocal = Convert.ToBoolean(dtdh.Rows[0]["IsLocal"]);
                    tbBackupPath.ReadOnly = !isLocal;

                    // A non-empty TenantId disables the server-folder browse button.
                    if (!string.IsNullOrEmpty(currentUserInfo.TenantId))
                    {
                        BtnBrowser.Enabled = false;
                    }

                    // POS mode builds the store grid, disables the path box and browse button,
                    // shows the POS notices, and fixes save days to 3 and the occurs day to 1.
                    if (isPos)
                    {
                        InitStoreGrid();
                        tbBackupPath.Enabled = false;
                        BtnBrowser.Visible = false;
                        this.Label16.Text = ResourceHelper.GetResourceValue("Account", "Account1505");
                        this.LabelAlert.Text = ResourceHelper.GetResourceValue("Account", "Account1506");
                        this.Label4.Text = ResourceHelper.GetResourceValue("Account", "Account1507");
                        this.Label5.Text = ResourceHelper.GetResourceValue("Account", "Account1508");
                        this.Label17.Text = string.Empty;
                        this.Label18.Text = string.Empty;
                        this.tbSaveDays.Text = "3";
                        ddlOccursDay.ReadOnly = true;
                        ddlOccursDay.Value = "1";
                        tbSaveDays.Enabled = false;
                    }


                    // An id in the query string means edit mode: its GUID goes to ViewState["Id"]
                    // and bindPlanData fills the form. Without an id a new plan is prepared with
                    // the next number from the service.
                    if (Request.QueryString["id"] != null)
                    {
                        this.ViewState["Id"] = Convert.ToString(Request["id"]);
                        this.bindPlanData();
                        CustomValidator2.Visible = false;
                    }
                    else
                    {
                        //获得计划ID                                
                        ET.UFTable utable = null;
                        if (isPos)
                        {
                            utable = posBack.GetNextID();
                        }
                        else
                        {
                            utable = back.GetNextID();
                        }
                        // GetNextID returns a single cell. An empty value starts numbering at 1
                        // and disables the previous-plan button.
                        tbPlanID.Text = utable.DataTable.Rows[0][0].ToString();
                        if (tbPlanID.Text == string.Empty)
                        {
                            tbPlanID.Text = "1";
                            btnLast.Enabled = false;
                            btnLast.CssClass = "btn_disabled";
                        }
                        //获得上一条记录
                        if (back.CheckPreviewValueAsAccount(System.Convert.ToInt32(tbPlanID.Text)).DataTable.Rows.Count == 0)
                        {
                            btnLast.Enabled = false;
                            btnLast.CssClass = "btn_disabled";
                        }
                        else
                        {
                            btnLast.Enabled = true;
                            btnLast.CssClass = "btn_normal";
                        }
                        //获得存储路径
                        string path = GetPath();
                        tbBackupPath.Text = path;
                        bakPathHidden.Value = path;

                        //获得系统日期 
                        rdpStartDay.Date = System.DateTime.Now;
                        System.DateTime startTime = DateTime.Now;
                        // New plans start today at 00:00, or at 10:00 in POS mode, and the time
                        // box shows this as HH:mm, for example "10:00".
                        startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, isPos ? 10 : 0, 0, 0);
                        rtpStartTime.Text = startTime.ToString("HH:mm");
                        ddlOccursDay.Enabled = false;

                        tbPlanID.ReadOnly = true;
                        // Cloud upload is on by default for a new plan, and there is no next plan
                        // to browse to.
                        UploadOss.Checked = true;

                        btnNext.Enabled = false;
                        btnNext.CssClass = "btn_disabled";
                        // Builds the occurs-day list for the default period; for the weekly
                        // default this also sets the day to "1".
                        updateDdlState();
                    }
                    // The tooltip shows the start date in the server's short date format.
                    rdpStartDay.ToolTip = rdpStartDay.Date.Value.ToShortDateString();
                }
                else
                {
                    // On postback only the client SetStartDayState script is queued again.
                    this.SetStartDayState();
                }
            }
            catch (Exception exp)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(exp).Handle(this.Page);
            }   
        }
        #endregion

        /// <summary>
        /// Shows the store count from the store service query, 0 when the query returns null, and
        /// sets up the grid bound under refDataSourceKey. The grid gets one empty row, a height of
        /// 280, no total row and a hidden first column. The second column gets a fixed title,
        /// multi-select reference mode and client handlers, and further handlers cover row add,
        /// delete and copy. Any exception is caught and ignored, so the page still loads without a
        /// configured store grid.
        /// </summary>
        private void InitStoreGrid()
        {
            //pos备份计划
            try
            {
                int count = 0;

                var bas = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.AA.DR.Interface.IStore;
                IList result = bas.Query(null);
                if (result != null) { count = result.Count; }

               this.spanTotalNum.InnerText = count.ToString();
               this.spanSelectedNum.InnerText = "0";

                this.divGrid.Visible = true;
                gh = new GridHelper(divGrid, refDataSourceKey);
                gh.TableInfo.EmptyRowCount = 1;
                gh.TableInfo.SetFieldValue("height", new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(280));

                gh.TableInfo.TotalRowVisible = false;
                gh.TableInfo.Columns[0].Visible = false;
                gh.TableInfo.Columns[1].Title = "门店";
                gh.TableInfo.Columns[1].SetFieldValue("OnRefClicked", "OnRefClickedHandler");
                gh.TableInfo.Columns[1].SetFieldValue("OnRefChanged", "OnRefChangedHandler");
                gh.TableInfo.Columns[1].SetFieldValue("RefMultiMode", true);
                gh.TableInfo.OnRowAdding = "CheckRowNum";
                gh.TableInfo.OnRowDeleted = "gridRowDeleted";
                gh.TableInfo.OnRowCopied = "gridRowCopied";
                gh.TableInfo.SetFieldValue("OnBodyValueChange", "OnBodyValueChangedHandler");

                gh.LoadTableInfo();
            }
            catch (Exception)
            {

            }
        }

        private void LoadStoreGrid(string[] idArr, string[] nameArr)
        {
            var dtos = GetDataSourceDTO(idArr, nameArr);
            // Binds the parsed stores to the grid, and the selected count falls back to "0" when
            // no list is returned.
            gh.SetDtoList(dtos);

            this.spanSelectedNum.InnerText = dtos == null ? "0" : dtos.Count.ToString();
        }

        private IList<DTO> GetDataSourceDTO(string[] idArr, string[] nameArr)
        {
            // Pairs ids and names by position into store DTOs, using the id as both ID and Code.
            // If the two arrays differ in length the result is an empty list, so ids "S1,,S2" with
            // names "North" give no rows.
            List<DTO> dtoList = new List<DTO>();

            //添加数据行区间
            if (idArr.Length != nameArr.Length)
            {
                return dtoList;
            }

            for (int i = 0; i < idArr.Length; i++)
            {
                dtoList.Add(new Ufida.T.AA.DR.DTO.StoreDTO { ID = idArr[i], Code = idArr[i], Name = nameArr[i] });
            }

            return dtoList;
        }

        /// <summary>
        /// 判断闰年
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public bool IsLeapYear(int year)
        {
            // && binds tighter than ||, so this is the Gregorian rule. 2024 and 2000 are leap
            // years, while 1900 is not because it divides by 100 but not by 400.
            return (year % 4 == 0 && year % 100 != 0 || year % 400 == 0);
        }

        [AjaxPro.AjaxMethod]
        public PageLoadContext btnSubmit_Click()
        {
            // Ajax entry point for saving: ProcessPostData passes a context to the private
            // overload and returns it to the caller.
            return base.ProcessPostData(ctx => this.btnSubmit_Click(ctx));
        }

        /// <summary>
        /// Returns Code "0" with Label12.Text as Data whenever the save ran, whether that text is
        /// the success script or an alert. An exception gives Code "999" with the exception
        /// message. With an id in the query string it edits the plan in ViewState["Id"]; otherwise
        /// it adds a new plan.
        /// </summary>
        private PageLoadContext btnSubmit_Click(PageLoadContext context)
        {
            context.Code = "0";

            try
            {
                btnSubmit.Enabled = false;
                if (Request.QueryString["id"] != null)
                {
                    string planid = this.ViewState["Id"].ToString();

                    // If the plan was deleted after the page opened, the client gets an alert
                    // script that redirects to autoplan.aspx instead of saving.
                    if (!CheckExistID(planid, isPos))
                    {
                        Label12.Text = "TalertOnServer('" +
                                       ResourceHelper.GetResourceValue("Account", "Account1338") +
                                       "',5);clickok=function(){window.location.href('autoplan.aspx');}";
                        context.Data = new ae<string>(Label12.Text);
                        return context;
                    }

                    if (isPos)
                    {
                        this.updatePlan();
                    }
                    else
                    {
                        //判断是否是管理员创建的计划还是云平台的计划
                        if (back.GetBackupPlans(planid).DataTable.Rows.Count > 1)
                        {
                            //云平台计划，走新增流程
                            string Cacc_Id = string.Empty;
                            Cacc_Id = cAcc_Num;
                            EnumItem enuit = new EnumItem();
                            enuit.Name = "1";
                            enuit.Id = "1";
                            // An item with Id "1" is appended to the occurs-day list before
                            // addPlan reads ddlOccursDay.Value.
                            ddlOccursDay.EnumItems.Add(enuit);
                            ET.UFTable utable = back.GetNextID();
                            // The copy gets a fresh number from GetNextID, which addPlan checks
                            // again with CheckExistPlanNum.
                            tbPlanID.Text = utable.DataTable.Rows[0][0].ToString();
                            this.addPlan(); //创建新的计划
                            //删除原来的计划
                            if (Label12.Text == "returnValue=true;window.close();")
                            {
                                back.DeleteBackupPlans(planid, Cacc_Id);
                            }
                        }
                        else
                        {
                            //自动创建计划或管理员维护的平台计划，走修改流程
                            this.updatePlan();
                        }
                    }
                }
                else
                {
                    this.addPlan();
                }

                // The save button is re-enabled only on a normal return; the exception path leaves
                // it disabled.
                btnSubmit.Enabled = true;
                context.Data = new ae<string>(Label12.Text);
            }
            catch (Exception exp)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(exp).Handle(this.Page);
                context.Code = "999";
                context.Message = exp.Message;
            }

            return context;
        }

        /// <summary>
        /// Validates the plan number, builds the start time and flags from the form, and stores a
        /// new plan under a fresh GUID key with the typed number as its display number. A failed
        /// check returns before any service write and leaves an alert script in Label12; success
        /// leaves the window-closing script.
        /// </summary>
        private void addPlan()
        {			
            int planid = 0;
            // The number is checked in order for being empty, not an integer and already used. For
            // example, "12a" fails TryParse and gets the CommonIsError alert.
            if (tbPlanID.Text.Trim().Length == 0)
            {
                Label12.Text = "TalertOnServer('" + ResourceHelper.GetResourceValue("Common", "CommonCodeIsNull") +
                               "',3);";
                return;
            }
            if (!(int.TryParse(tbPlanID.Text, out planid)))
            {
                Label12.Text = "TalertOnServer('" + ResourceHelper.GetResourceValue("Common", "CommonIsError") + "',3);";
                return;
            }

            if (CheckExistPlanNum(planid.ToString(), isPos))
            {
                Label12.Text = "TalertOnServer('该备份计划编码已经存在，请关闭当前窗体再重新打开获取新的编码！',3);";
                return;
            }

            back.GetPathConfig();

            // The saved path comes from bakPathHidden, not from the visible path box.
            string path = bakPathHidden.Value;

            string planId = System.Guid.NewGuid().ToString();
            string planname = tbPlanName.Text.ToString();
            string period = ddlPeriod.Value.ToString();
            string scheduleType = ddlscheduleType.Value.ToString();
            int day = Convert.ToInt32(ddlOccursDay.Value);
            bool UploadToOss = UploadOss.Checked;
            // One-off schedules are stored with an empty period and day 1.
            if (scheduleType == ResourceHelper.GetResourceValue("Account", "Account1056"))
            {
                period = string.Empty;
                day = 1;
            }
            System.DateTime startDay = this.rdpStartDay.Date.Value;
            int h = 0;
            int m = 0;
            // Only a time with exactly one colon that is not the first character is parsed:
            // "08:30" gives h = 8 and m = 30, while ":30" or "8:30:00" leave 00:00. Parts that are
            // not numbers make Convert.ToInt32 throw.
            if (rtpStartTime.Text.IndexOf(":") > 0)
            {
                string[] time = rtpStartTime.Text.Split(':');
                if (time.Length == 2)
                {
                    h = Convert.ToInt32(time[0]);
                    m = Convert.ToInt32(time[1]);
                }
            }
            // Only the hour and minute of this helper are used, combined with the chosen start
            // date, so "08:30" on day D becomes D at 08:30:00. An hour over 23 or a minute over 59
            // makes the DateTime constructor throw.
            System.DateTime dt = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, h, m, 0);
            DateTime startTime = new System.DateTime(startDay.Year, startDay.Month, startDay.Day, dt.Hour, dt.Minute, dt.Second);
            // A start time that has already passed is rejected only for one-off plans; recurring
            // plans may start in the past.
            if (startTime < DateTime.Now && scheduleType == ResourceHelper.GetResourceValue("Account", "Account1056"))
            {
                Label12.Text = "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1352") + "',3);";
                return;
            }
            if (tbOccursHours.Text == null || string.IsNullOrEmpty(tbOccursHours.Text))
            {
                tbOccursHours.Text = "10";
            }
            int hours = Convert.ToInt32(tbOccursHours.Text);
            int saveDays = 0;
            // Save days are parsed as a decimal and rounded by Convert.ToInt32, which rounds
            // halves to the even number: "3.5" gives 4 and "2.5" gives 2.
            if (tbSaveDays.Text.Length > 0)
            {
                saveDays = Convert.ToInt32(Convert.ToDecimal(tbSaveDays.Text));
            }
            bool isActive = !chkPlan.Checked;

            //计划是否由管理员创建
            bool isAdmin = false;
            // Without a current UserInfo the plan is stored as not administrator-created.
            if (currentUserInfo != null)
            {
                isAdmin = currentUserInfo.IsAdmin;
            }

            // POS plans store the store ids and names from the hidden fields. Account plans
            // instead get a cloud-upload record for the new GUID and the current account. Each
            // branch writes its own operation log code.
            if (isPos)
            {
                string storeIds = this.hidSelectdStoreIds.Value;
                string storeNames = this.hidSelectdStoreNames.Value;
                posBack.AddBackupPlan(planId, planname, scheduleType, period, day, startDay, startTime, storeIds, storeNames, hours, path, saveDays, isActive, planid, isAdmin);
                
                oprtLog.AddLog(Ufida.T.EAP.CommonDTO.BringType.Both, "SYS", "SYS0106", ResourceHelper.GetResourceValue("Account", "Account1502"), Ufida.T.EAP.CommonDTO.Status.KeepHit, "", "");

            }
            else
            {
                back.AddBackupPlan(planId, planname, scheduleType, period, day, startDay, startTime, hours, path, saveDays, isActive, planid, isAdmin);

                string Cacc_Id = cAcc_Num;
                back.AddBackupPlansForOss(planId, Cacc_Id, UploadToOss);
                oprtLog.AddLog(Ufida.T.EAP.CommonDTO.BringType.Both, "SYS", "SYS0105", ResourceHelper.GetResourceValue("Account", "Account1369"), Ufida.T.EAP.CommonDTO.Status.KeepHit, "", "");
            }
            Label12.Text = "returnValue=true;window.close();";
        }

        /// <summary>
        /// Reads the form the same way addPlan does but writes to the existing plan keyed by the
        /// GUID in ViewState["Id"]. The display number and the administrator flag are not passed to
        /// the update.
        /// </summary>
        private void updatePlan()
        {
            back.GetPathConfig();

            string path = bakPathHidden.Value;
            string planId = tbPlanID.Text.ToString();
            string planname = tbPlanName.Text.ToString();
            string period = ddlPeriod.Value.ToString();
            string scheduleType = ddlscheduleType.Value.ToString();
            bool UploadToOss = UploadOss.Checked;
            int day = Convert.ToInt32(ddlOccursDay.Value);
            // A one-off schedule is saved with an empty period and day 1, matched here by a fixed
            // text compared with the schedule type value.
            if (scheduleType == "一次性")
            {
                period = string.Empty;
                day = 1;
            }

            System.DateTime startDay = this.rdpStartDay.Date.Value;
            int h = 0;
            int m = 0;
            if (rtpStartTime.Text.IndexOf(":") > 0)
            {
                string[] time = rtpStartTime.Text.Split(':');
                if (time.Length == 2)
                {
                    h = Convert.ToInt32(time[0]);
                    m = Convert.ToInt32(time[1]);
                }
            }
            System.DateTime dt = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, h, m, 0);
            DateTime startTime = new System.DateTime(startDay.Year, startDay.Month, startDay.Day, dt.Hour, dt.Minute, dt.Second);
            if (startTime < DateTime.Now && scheduleType == "一次性")
            {
                Label12.Text = "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1352") + "',3);";
                return;
            }
            int hours = Convert.ToInt32(tbOccursHours.Text);
            int saveDays = 0;
            if (tbSaveDays.Text.Length > 0)
            {
                saveDays = Convert.ToInt32(Convert.ToDecimal(tbSaveDays.Text));
            }
            bool isActive = !chkPlan.Checked;
            if (isPos)
            {
                string storeIds = this.hidSelectdStoreIds.Value;
                string storeNames = this.hidSelectdStoreNames.Value;
                posBack.UpdateBackupPlan(this.ViewState["Id"].ToString(), planname, scheduleType, period, day, startDay, startTime, storeIds, storeNames, hours, path, saveDays, isActive);
                oprtLog.AddLog(Ufida.T.EAP.CommonDTO.BringType.Both, "SYS", "SYS0106", ResourceHelper.GetResourceValue("Account", "Account1503"), Ufida.T.EAP.CommonDTO.Status.KeepHit, "", "");
                
            }
            else
            {
                // For account plans the cloud-upload flag is recorded again for this plan and
                // account after the update, with the same call addPlan uses.
                back.UpdateBackupPlan(this.ViewState["Id"].ToString(), planname, scheduleType, period, day, startDay, startTime, hours, path, saveDays, isActive);
                string Cacc_Id = cAcc_Num;
                UIPLogManager.Log("AddBackupPlansForOss参数：" + this.ViewState["Id"].ToString());
                UIPLogManager.Log("AddBackupPlansForOss参数：" + Cacc_Id);
                UIPLogManager.Log("AddBackupPlansForOss参数：" + UploadToOss.ToString());
                back.AddBackupPlansForOss(this.ViewState["Id"].ToString(), Cacc_Id, UploadToOss);
                Label12.EnableViewState = false;
                oprtLog.AddLog(Ufida.T.EAP.CommonDTO.BringType.Both, "SYS", "SYS0105", ResourceHelper.GetResourceValue("Account", "Account1370"), Ufida.T.EAP.CommonDTO.Status.KeepHit, "", "");
            }
            Label12.Text = "returnValue=true;window.close();";
        }

        /// <summary>
        /// 根据执行周期绑定执行次数
        /// </summary>
        private void bindPeriod()
        {

            // Rebuilds the occurs-day list from the period value. Daily and any unrecognised value
            // give one item "1"; weekly gives items 1 to 7 named from resources and selects "1";
            // monthly gives items 1 to 31. The list is editable only when the period is not daily,
            // and when it is disabled its text is forced to "1".
            string selectName = ddlPeriod.Value.ToString();
            if (selectName == ResourceHelper.GetResourceValue("Account", "Account1058"))//按天
            {
                //计划执行周期不是一次，一次性下拉列表只有一个值 
                ddlOccursDay.EnumItems = new List<EnumItem>();
                EnumItem enuit = new EnumItem();
                enuit.Name = "1";
                enuit.Id = "1";
                ddlOccursDay.EnumItems.Add(enuit);
            }
            else if (selectName == ResourceHelper.GetResourceValue("Account", "Account1059"))//按周
            {
                //计划执行周期不是一次，周循环  一周7天  值 1－7
                ddlOccursDay.EnumItems = new List<EnumItem>();
                // Weekday Ids 1 to 7 are the values saved as the occurs day, and their names are
                // the same resource texts Page_LoadComplete sends to the client.
                for (int i = 1; i <= 7; i++)
                {
                    EnumItem enuit = new EnumItem();
                    enuit.Id = i.ToString();
                    switch (i)
                    {
                        case 1: enuit.Name = ResourceHelper.GetResourceValue("Account", "Account1366"); break;
                        case 2: enuit.Name = ResourceHelper.GetResourceValue("Account", "Account1371"); break;
                        case 3: enuit.Name = ResourceHelper.GetResourceValue("Account", "Account1372"); break;
                        case 4: enuit.Name = ResourceHelper.GetResourceValue("Account", "Account1373"); break;
                        case 5: enuit.Name = ResourceHelper.GetResourceValue("Account", "Account1374"); break;
                        case 6: enuit.Name = ResourceHelper.GetResourceValue("Account", "Account1375"); break;
                        case 7: enuit.Name = ResourceHelper.GetResourceValue("Account", "Account1376"); break;
                    }
                    ddlOccursDay.EnumItems.Add(enuit);
                }
                ddlOccursDay.Value = "1";
            }
            else if (selectName == ResourceHelper.GetResourceValue("Account", "Account1060"))//按月
            {
                //计划执行周期不是一次，月循环  一个月最多31天
                int maxDays = 31;
                // Every month offers 31 items, whatever the month's actual length.
                ddlOccursDay.EnumItems = new List<EnumItem>(maxDays);
                for (int i = 1; i <= maxDays; i++)
                {
                    EnumItem enuit = new EnumItem();
                    enuit.Name = enuit.Id = i.ToString();
                    ddlOccursDay.EnumItems.Add(enuit);
                }
            }
            else
            {
                //计划执行周期不是一次，一次性下拉列表只有一个值 
                ddlOccursDay.EnumItems = new List<EnumItem>();
                EnumItem enuit = new EnumItem();
                enuit.Name = enuit.Id = "1";
                ddlOccursDay.EnumItems.Add(enuit);
            }

            // 备份执行次数
            ddlOccursDay.Enabled = !(selectName == ResourceHelper.GetResourceValue("Account", "Account1058"));
            if (!ddlOccursDay.Enabled)
                ddlOccursDay.Text = "1";

        }

        /// <summary>
        /// Moves to the previous plan by display number: row 0 of the lookup gives the GUID stored
        /// in ViewState["Id"], and bindPlanData then redraws the form, including the navigation
        /// buttons.
        /// </summary>
        protected void btnLast_Click(object sender, System.EventArgs e)
        {
            DataTable table = null;
            if (isPos)
            {
                table = posBack.CheckPreviewValue(System.Convert.ToInt32(tbPlanID.Text)).DataTable;
            }
            else
            {
                table = back.CheckPreviewValue(System.Convert.ToInt32(tbPlanID.Text)).DataTable;
            }
            this.ViewState["Id"] = table.Rows[0]["plan_ID"].ToString();
            this.bindPlanData();
        }

        /// <summary>
        /// Moves to the next plan the same way: row 0 gives the new ViewState["Id"], and
        /// bindPlanData then redraws the form.
        /// </summary>
        protected void btnNext_Click(object sender, System.EventArgs e)
        {
            DataTable table = null;
            if (isPos)
            {
                table = posBack.CheckNextValue(System.Convert.ToInt32(tbPlanID.Text)).DataTable;
            }
            else
            {
                table = back.CheckNextValue(System.Convert.ToInt32(tbPlanID.Text)).DataTable;
            }
            this.ViewState["Id"] = table.Rows[0]["plan_ID"].ToString();
            this.bindPlanData();
        }

        /// <summary>
        /// Server handler named in ddlscheduleType's OnRefChanged.
        /// </summary>
        protected void ddlscheduleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.updateDdlState();
        }

        /// <summary>
        /// Updates period and day state after the schedule type or period changes. bindPeriod
        /// rebuilds the day list and SetStartDayState queues the client update. A one-off schedule
        /// then disables and locks both period and day; a recurring one enables the day list for
        /// every period except daily.
        /// </summary>
        private void updateDdlState()
        {
            //执行次数
            this.bindPeriod();
            this.SetStartDayState();

            //计划执行周期
            ddlPeriod.Enabled =
                !(ddlscheduleType.Value == ResourceHelper.GetResourceValue("Account", "Account1056"));

            //执行次数
            if (ddlscheduleType.Value == ResourceHelper.GetResourceValue("Account", "Account1056"))
            {
                ddlOccursDay.Enabled = false;
                ddlOccursDay.ReadOnly = true;
                ddlPeriod.ReadOnly = true;
            }
            else
            {
                ddlOccursDay.Enabled = ddlPeriod.Value.ToString() != ResourceHelper.GetResourceValue("Account", "Account1058");
                ddlOccursDay.ReadOnly = ddlPeriod.Value.ToString() == ResourceHelper.GetResourceValue("Account", "Account1058");
            }
        }

        /// <summary>
        /// 设置开始日期和备份执行次数可用性
        /// </summary>
        private void SetStartDayState()
        {
            // The fixed type and key make ASP.NET emit this startup script at most once per
            // response, even though several steps call it.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SetStartDayState", "<script type='text/javascript'>SetStartDayState();</script>");
        }

        /// <summary>
        /// 浏览下一个备份计划编码
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string GetPlanID(string pID, bool isPos = false)
        {
            // Returns the GUID of the plan after number pID, or null when none follows; POS uses
            // CheckNextValue and account mode uses CheckNextValueAsAccount. A pID that is not a
            // number makes Convert.ToInt32 throw.
            DataTable table = null;
            if (isPos)
            {
                table = posBack.CheckNextValue(System.Convert.ToInt32(pID)).DataTable;
            }
            else
            {
                table = back.CheckNextValueAsAccount(System.Convert.ToInt32(pID)).DataTable;
            }
            return (table.Rows.Count > 0 ? table.Rows[0]["plan_ID"].ToString() : null);

        }

        /// <summary>
        /// 浏览上一个备份计划编码
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string GetPreviewPlanID(string pId, bool isPos = false)
        {
            // Returns the GUID of the plan before number pId, or null when none precedes it, using
            // the POS or account-mode lookup in the same way as GetPlanID.
            DataTable table = null;
            if (isPos)
            {
                table = posBack.CheckPreviewValue(System.Convert.ToInt32(pId)).DataTable;
            }
            else
            {
                table = back.CheckPreviewValueAsAccount(System.Convert.ToInt32(pId)).DataTable;
            }
            return (table.Rows.Count > 0 ? table.Rows[0]["plan_ID"].ToString() : null);
        }

        [AjaxPro.AjaxMethod]
        public void AddBackupPlans(string planid, string cAcc_Id, bool isOss)
        {
            // Writes the cloud-upload record for a plan and account from client script, passing
            // isOss through unchanged.
            back.AddBackupPlansForOss(planid, cAcc_Id, isOss);     
        }

        /// <summary>
        /// 检查备份路径是否存在
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool CheckBackupPath(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        /// <summary>
        /// 检查备份计划所执行的小时是否存在
        /// （每天存储一次）
        /// （允许计划执行的小时重复）
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool CheckExist(string planId, string hour, bool isPos = false)
        {
            // Returns true as soon as any other plan starts at the same HH:mm; the date part is
            // ignored. Ids are compared ignoring case, so the edited plan never clashes with
            // itself. With hour "02:00", another plan at 02:00 gives true, while a match only on
            // the edited plan itself gives false.
            ET.UFTable utable = null;
            if (isPos)
            {
                utable = posBack.GetBackupPlans();
            }
            else
            {
                utable = back.GetBackupPlan();
            }
            string isActive = string.Empty;
            System.DateTime startTime = System.DateTime.Now;
            foreach (DataRow dr in utable.DataTable.Rows)
            {
                startTime = Convert.ToDateTime(dr["startTime"]);
                if (string.Compare(dr["plan_ID"].ToString(), planId, StringComparison.OrdinalIgnoreCase) != 0 && hour == startTime.ToString("HH:mm"))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 检查备份计划编码存是否存在
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool CheckExistPlanNum(string num, bool isPos = false)
        {
            // Checks the display number; addPlan calls it before saving.
            if (isPos)
            {
                return posBack.CheckExistValue(num); 
            }
            else
            {
                return back.CheckExistValue(num);
            }
        }

        /// <summary>
        /// 检查备份计划是否存在
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool CheckExistID(string id, bool isPos = false)
        {
            // Checks the GUID key; btnSubmit_Click uses it to detect a plan that was deleted after
            // the page loaded.
            if (isPos)
            {
                return posBack.CheckExistID(id);
            }
            else
            {
                return back.CheckExistID(id);
            }
        }

        /// <summary>
        /// 检查备份路径对平台用户是否有访问权限
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool CheckRight(string path)
        {
            return account.HasWriteRight(path);
        }

        /// <summary>
        /// 增加备份计划
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string AddPlan(int planid, string planname, string path, string period, string scheduleType, int occursDays, int year, int month, int day, int hour, int minute, int second, int occursHours, int saveDays, bool isActive)
        {
            // Client-side add for account plans, with the start given as separate numbers. A
            // one-off schedule clears the period and sets occursDays to 1, an impossible date such
            // as month 13 makes the DateTime constructor throw, and a user who is not logged in
            // gets a SessionException before anything is stored. Returns the new plan's GUID.
            back.GetPathConfig();

            string planId = System.Guid.NewGuid().ToString();

            string plannam = planname;
            string pp = period;

            //计划执行周期为 一次 没有计划执行周期
            if (scheduleType == ResourceHelper.GetResourceValue("Account", "Account1056"))
            {
                pp = string.Empty;
                occursDays = 1;
            }
            System.DateTime startday = new System.DateTime(year, month, day);
            System.DateTime startTime = new System.DateTime(year, month, day, hour, minute, second);
            bool isAdmin = false;
            if (currentUserInfo.IsLogin)
                isAdmin = currentUserInfo.IsAdmin;
            else
            { throw new Ufida.T.EAP.ErrorInfo.SessionException(); }
            back.AddBackupPlan(planId, plannam, scheduleType, pp, occursDays, startday, startTime, occursHours, path, saveDays, isActive, planid, isAdmin);

            //记录操作日志
            oprtLog.AddLog(Ufida.T.EAP.CommonDTO.BringType.Both, "SYS", "SYS0105", ResourceHelper.GetResourceValue("Account", "Account1369"), Ufida.T.EAP.CommonDTO.Status.KeepHit, "", "");

            return planId;
        }

        /// <summary>
        /// 更新备份计划
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool UpdatePlan(string planid, string planname, string path, string period, string scheduleType, int occursDays, int year, int month, int day, int hour, int minute, int second, int occursHours, int saveDays, bool isActive)
        {
            // Updates the plan with GUID planid from client values, using the same one-off rule as
            // AddPlan. It returns true whenever no exception is thrown.
            back.GetPathConfig();

            string planId = planid;
            string plannam = planname;
            string pp = period;

            //计划执行周期为 一次 没有计划执行周期
            if (scheduleType == ResourceHelper.GetResourceValue("Account", "Account1056"))
            {
                pp = string.Empty;
                occursDays = 1;
            }
            System.DateTime startday = new System.DateTime(year, month, day);
            System.DateTime startTime = new System.DateTime(year, month, day, hour, minute, second);
            back.UpdateBackupPlan(planId, plannam, scheduleType, pp, occursDays, startday, startTime, occursHours, path, saveDays, isActive);

            //记录操作日志
            oprtLog.AddLog(Ufida.T.EAP.CommonDTO.BringType.Both, "SYS", "SYS0105", ResourceHelper.GetResourceValue("Account", "Account1370"), Ufida.T.EAP.CommonDTO.Status.KeepHit, "", "");

            return true;
        }

        //备份路径校验
        [AjaxPro.AjaxMethod]
        public string CheckPath(string path)
        {

            // Returns null when the path is acceptable and a message otherwise. With a local
            // backup server the folder must exist and CheckDBDataPath must return empty; with a
            // remote one the check goes to CheckRemotePath, and an empty server name accepts the
            // path.
            Ufida.T.EAP.CommonInterface.SystemManagement.IAccount account = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount;
            //判断当前备份服务器的IsLocal属性及DatabaseServer属性
            DataTable dt_dh = new DataTable();
            dt_dh = back.GetConfigTable();
            bool isLocal = true;
            string dbServer = string.Empty;
            if (dt_dh.Rows.Count > 0)
            {
                isLocal = Convert.ToBoolean(dt_dh.Rows[0]["IsLocal"]);
                dbServer = Convert.ToString(dt_dh.Rows[0]["DatabaseServer"]);
            }

            if (isLocal)//当前备份服务器指向本地
            {
                if (System.IO.Directory.Exists(path) && string.IsNullOrEmpty(account.CheckDBDataPath(path)))
                {
                    try
                    {
                        // Creates and removes a temp subfolder named with the current tick count,
                        // then writes and deletes a file with the same name, so both folder
                        // creation and file writing are tested. A denied access returns the
                        // Account1455 text, and any other failure returns its exception message.
                        string path2 = path + "\\temp" + DateTime.Now.Ticks.ToString();
                        System.IO.Directory.CreateDirectory(path2);
                        System.IO.Directory.Delete(path2);
                        //check the write access
                        System.IO.StreamWriter sw = new System.IO.StreamWriter(path2, false, System.Text.Encoding.UTF8);
                        sw.Write("Test");
                        sw.Flush();
                        sw.Close();
                        System.IO.File.Delete(path2);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        return ResourceHelper.GetResourceValue("Account", "Account1455");
                    }
                    catch (Exception exp)
                    {
                        return exp.Message;
                    }
                }
                else
                {
                    // A folder that does not exist, or one CheckDBDataPath reports a problem with,
                    // gets the Account1456 text.
                    return ResourceHelper.GetResourceValue("Account", "Account1456");
                }
            }
            else//当前备份服务器指向远程
            {
                if (string.IsNullOrEmpty(dbServer))
                {
                    return null;
                }
                return account.CheckRemotePath(path, dbServer);
            }
            // Reaching this line means the local checks passed.
            return null;
        }

        [AjaxPro.AjaxMethod]
        public bool IsDechRds()
        {
            // Forwards to the account service; when this is true, GetPath gives an empty default
            // path.
            return (ServiceFactory.getService() as Ufida.T.SM.Interface.IAccountService).IsDechRds();
        }

        [AjaxPro.AjaxMethod]
        public bool IsHasDog()
        {
            // Passes the product build's version type to the wrapper service and returns its
            // answer as a bool.
            var buildInfo = ServiceFactory.getService<IBuildInfo>();
            var dogServer = ServiceFactory.getService<Ufida.T.SM.Login.Interface.IDogWrapper>();
            var type = buildInfo.GetProductBuildInfo().VersionType;
            if (dogServer.IsHasDog(type))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 查询是否开启云备份
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public object IsOpenOss()
        {

            // Returns the account service's cloud backup check, called with an empty argument, to
            // the client exactly as the service gives it.
            var pubAcc = Ufida.T.EAP.Aop.ServiceFactory.getService<IAccount>();
            //云存储有效期的判断
            var ret = pubAcc.CheckCloudBak(string.Empty);
            return ret;

        }

        /// <summary>
        /// 获取应用商店登录参数
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public object AppStoreLogin()
        {
            // Returns the app store service's admin SDK parameters to client script unchanged.
            var appStore = ServiceFactory.getService() as Ufida.T.EAP.AppStore.Interface.IAppStoreService;
            var result = appStore.GetSDKParamAdmin();
            return result;
        }
    }
}
