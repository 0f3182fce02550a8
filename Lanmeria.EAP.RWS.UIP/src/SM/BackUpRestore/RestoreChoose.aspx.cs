/*
 * Restores an account database from one of four sources, chosen by the posted hiddenType value: a
 * server backup record, a cloud (Oss) backup record, an uploaded zip, or a zip path on the
 * database server. Page_PreLoad builds the controls, and Page_Load loads the account list and the
 * grids. On a postback, or through app_Click, Page_Load dispatches through RestoreAccountChoose.
 * The restore branches set accInfo, restore through BackService, record the account, run
 * AddMultiCompanyClass and AfterRestore, and fill the _restore fields read for the backup plan.
 * Results reach the browser only as script text in Label4.Text, and same-number conflicts are
 * parked in session and finished by RestoreByRecoverTheSameNameAccount on a later postback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Management;
using System.Text;
using System.Threading;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.EAP.Aop;
using AjaxPro;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.AccountUpdate;
using Ufida.T.EAP.AppStore.Interface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.CommonInterface.CommonService;
using Ufida.T.EAP.CommonInterface.Enum;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.GZQ.Interface;
using Ufida.T.EAP.Log;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.SessionManagement;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Interface.MultiCompany;
using Ufida.T.SM.Login.Interface;
using Ufida.T.SM.UIP;
using Ufida.T.SM.UIP.Controller;

namespace Lanmeria.EAP.RWS.UIP.SM.BackUpRestore
{
    using Enum = System.Enum;
	/// <summary>
	/// 恢复账套区分本地文件和备份记录
	/// </summary>
    [AjaxNamespace("RestoreChoose")]
	public class RestoreChoose : BasePage
	{
		#region 私有变量
		/// <summary>
		/// 本地文件路径
		/// </summary>
		private HtmlInputHidden HiddenFileName;
		/// <summary>
		/// 所有账套列表
		/// </summary>
		private DropDownComboList DropDownComboList1;
		/// <summary>
		/// Creates every control field with the ID that server lookups and client script rely on.
		/// For example, hiddenType is read back through Request.Form["hiddenType"], and the grids'
		/// ClientID values are written into the delete scripts that BindGridData builds. Only
		/// construction happens here. Page_PreLoad adds each control to the page, so a control
		/// created here but never passed to AddControls is not part of the page output.
		/// </summary>
		public RestoreChoose()
		{
            this.HiddenFileName = new HtmlInputHidden() { ID = "HiddenFileName" };
            this.DropDownComboList1 = new DropDownComboList() { ID = "DropDownComboList1", ShowAddButton = false };
            this.PanelRestoreNew = new Panel() { ID = "PanelRestoreNew", Height = new Unit("118px") };
            this.localFileUploadDiv = new HtmlGenericControl("div") { ID = "localFileUploadDiv" };
            this.backupRecordDiv = new HtmlGenericControl("div") { ID = "backupRecordDiv" };
            this.dbServerFileUploadDiv = new HtmlGenericControl("div") { ID = "dbServerFileUploadDiv" };
            this.ossDiv = new HtmlGenericControl("div") { ID = "ossDiv" };
            this.uploadFilePathHidden = new HtmlInputHidden() { ID = "uploadFilePathHidden" };
            // RButtNew starts checked and shares GroupName "Restore" with rdoCoverAccount, so in
            // the browser the two radios exclude each other. The server code treats
            // RButtNew.Checked as restoring into a new account and rdoCoverAccount.Checked as
            // overwriting the account picked in ddlAccount.
            this.RButtNew = new RadioButton() { ID = "RButtNew", AutoPostBack = false, Checked = true, EnableTheming = true, GroupName = "Restore" };
            this.LabelAccountCode = new Label() { ID = "LabelAccountCode" };
            // MaxLength 6 on the code box has no server-side counterpart in this class. The name
            // box's 50 matches the Substring(0, 50) truncation that the restore paths apply to
            // TxtBoxName on the server, so a name pasted past the limit is still cut to 50
            // characters there.
            this.TxtBoxCode = new TextBox() { ID = "TxtBoxCode", MaxLength = 6, Width = new Unit("300px") };
            this.LabelAccountName = new Label() { ID = "LabelAccountName" };
            this.TxtBoxName = new TextBox() { ID = "TxtBoxName", MaxLength = 50, Width = new Unit("300px") };
            this.rdoCoverAccount = new RadioButton() { ID = "rdoCoverAccount", AutoPostBack = false, GroupName = "Restore", TabIndex = 1 };
            // ddlAccount opens DropDownComboList1 as its drop-down panel. LoadAccounts rebuilds
            // its EnumItems on every request, with Id holding the three-digit padded account
            // number that SelectItem matches and that the cover-account branch converts back to an
            // integer.
            this.ddlAccount = new RefComboBox() { ID = "ddlAccount", Width = new Unit("385px"), DropDownPanelID = "DropDownComboList1", EnumName = "ddlAccount" };
            // The four source checkboxes share Name "r1". RestoreInitControls checks the one
            // matching the posted hiddenType, so the chosen source is shown again after a
            // postback.
            this.radioBackupRecord = new HtmlInputCheckBox() { ID = "radioBackupRecord", Name = "r1", Checked = false };
            this.radioLocalFile = new HtmlInputCheckBox() { ID = "radioLocalFile", Name = "r1" };
            this.radioDBServerFile = new HtmlInputCheckBox() { ID = "radioDBServerFile", Name = "r1" };
            this.radioDBServerFileLabel = new Label() { ID = "radioDBServerFileLabel" };
            this.radioOss = new HtmlInputCheckBox() { ID = "radioOss", Name = "r1" };
            this.radioOssLabel = new Label() { ID = "radioOssLabel" };
            this.Label3 = new Label() { ID = "Label3", CssClass = "Label_Default" };
            this.localFileUpload = new FileUpload() { Width = new Unit("400px"), ID = "localFileUpload" };
            // Both grids allow deletion. The restore code reads only SelectedRows[0] from
            // RestorePlanGrid or ossGrid, so with several rows selected only the first one is
            // restored.
            this.RestorePlanGrid = new TongGrid() { ID = "RestorePlanGrid", Height = new Unit("320px"), ReadOnly = false, EnableViewState = true, AllowDelete = true };
            this.Label1 = new Label() { ID = "Label1", CssClass = "Label_Default" };
            this.dbServerRestorePath = new TextBox() { CssClass = "textbox_normal", ID = "dbServerRestorePath", Width = new Unit("570px"), Height = new Unit("60px"), TextMode = TextBoxMode.MultiLine, ReadOnly = true };
            this.ossGrid = new TongGrid() { ID = "ossGrid", Height = new Unit("320px"), ReadOnly = false, EnableViewState = true, AllowDelete = true };
            // hiddenType carries the chosen source back to the server. Its constructed value
            // matches none of the four source types. Page_Load replaces it with BackupRecordType
            // on the first request, and RestoreInitControls copies the posted value into it on
            // postback. When the posted value is none of the four types, RestoreAccountChoose runs
            // no restore branch at all.
            this.hiddenType = new HtmlInputHidden() { ID = "hiddenType", Name = "hiddenType", Value = "whar" };
            // txtValue holds an account number: either the non-admin user's own number or the
            // "name" request parameter, both set on the first request.
            this.txtValue = new HiddenField() { ID = "txtValue" };
            this.Label4 = new Label() { ID = "Label4" };
            this.Label6 = new Label() { ID = "Label6", Enabled = false, Visible = false };
            this.btnRestore = new HtmlInputButton() { ID = "btnRestore", Name = "button" };
            this.btnCancel = new HtmlInputButton() { ID = "btnCancel", Name = "btnCancel" };
            // btnAdd_Click in this class redirects to the same URL. btnRestore and btnCancel have
            // no server-side click handler in this class.
            this.btnAdd = new Button() { ID = "btnAdd", Text = "Button" };
		}
		private Panel PanelRestoreNew;
		private HtmlGenericControl localFileUploadDiv;
		private HtmlGenericControl backupRecordDiv;
				
		private HtmlGenericControl dbServerFileUploadDiv;
		
		private HtmlGenericControl ossDiv;
		private HtmlInputHidden uploadFilePathHidden;
		private RadioButton RButtNew;
		private Label LabelAccountCode;
		private TextBox TxtBoxCode;
		private Label LabelAccountName;
		private TextBox TxtBoxName;
		private RadioButton rdoCoverAccount;
		private RefComboBox ddlAccount;
		
		private HtmlInputCheckBox radioBackupRecord;
		private HtmlInputCheckBox radioLocalFile;
		
		private HtmlInputCheckBox radioDBServerFile;
		
		private Label radioDBServerFileLabel;
		
		private HtmlInputCheckBox radioOss;
		
		private Label radioOssLabel;
		
		private Label Label3;
		private FileUpload localFileUpload;
		private TongGrid RestorePlanGrid;
		private Label Label1;
		private TextBox dbServerRestorePath;
		private TongGrid ossGrid;
		private HtmlInputHidden hiddenType;
		private HiddenField txtValue;
		private Label Label4;
		private Button btnAdd;
		private Label Label6;
		private HtmlInputButton btnRestore;
		private HtmlInputButton btnCancel;
        #endregion


		#region Web 窗体设计器生成的代码
		/// <summary>
		/// Adds the controls in a fixed order and sets the starting layout. Only backupRecordDiv is
		/// displayed, matching the BackupRecordType default that Page_Load writes into hiddenType;
		/// the local-upload, database-server and Oss panels start hidden. Both grids get their
		/// columns here, before Page_Load assigns any DataSource. Each column's FieldName must
		/// match a column of the DataTable that BindGridData produces, or the cell has no value to
		/// show.
		/// </summary>
		protected override void Page_PreLoad()
		{
            this.AddControls(this.HiddenFileName);
            this.AddControls(this.DropDownComboList1);
			this.AddControls(this.PanelRestoreNew);
            this.localFileUploadDiv.AddStyle("display: none; white-space: nowrap; width: 400px;");
            this.AddControls(this.localFileUploadDiv);
            this.backupRecordDiv.AddStyle("display: block");
            this.AddControls(this.backupRecordDiv);
            this.dbServerFileUploadDiv.AddStyle("display: none; white-space: nowrap; width: 400px;");
            this.AddControls(this.dbServerFileUploadDiv);
            this.ossDiv.AddStyle("display: none;");
            this.AddControls(this.ossDiv);
            this.AddControls(this.uploadFilePathHidden);
            this.AddControls(this.RButtNew);
            // Label texts come from the Account resource class. Calling ToString on the result of
            // GetGlobalResourceObject means a missing resource key throws a NullReferenceException
            // and stops the whole PreLoad.
            this.LabelAccountCode.Text = GetGlobalResourceObject("Account", "Account1204").ToString();
            this.AddControls(this.LabelAccountCode);
            this.TxtBoxCode.AddStyle("margin-bottom: 0px; ime-mode: disabled;");
            this.AddControls(this.TxtBoxCode);
            this.LabelAccountName.Text = GetGlobalResourceObject("Account", "Account1208").ToString();
            this.AddControls(this.LabelAccountName);
            this.TxtBoxName.AddStyle("margin-bottom: 0px");
            this.AddControls(this.TxtBoxName);
            this.AddControls(this.rdoCoverAccount);
            this.AddControls(this.ddlAccount);
            this.AddControls(this.radioBackupRecord);
            this.AddControls(this.radioLocalFile);
            this.AddControls(this.radioDBServerFile);
            this.radioDBServerFileLabel.Text = GetGlobalResourceObject("Account", "Account1479").ToString();
            this.AddControls(this.radioDBServerFileLabel);
            this.AddControls(this.radioOss);
            this.AddControls(this.radioOssLabel);
            this.Label3.Text = GetGlobalResourceObject("Account", "Account1410").ToString();
            this.AddControls(this.Label3);
            // localFileUpload gets a white background. Its posted file is either the browser's
            // normal upload or the one that app_Click builds from Request.Files.
            this.localFileUpload.AddStyle("background-color:#FFFFFF");
            this.AddControls(this.localFileUpload);
            //
			//RestorePlanGrid
			//
            #region columns
            TextBoxColumn tongTextBoxColumn_rowidNum = new TextBoxColumn();
            // rowidNum is not a service column. BindGridData adds it and numbers the rows from 1,
            // so the first backup shows 1, the second 2, and so on.
            tongTextBoxColumn_rowidNum.ColumnName = "rowidNum";
            tongTextBoxColumn_rowidNum.ReadOnly = true;
            tongTextBoxColumn_rowidNum.Width = new Unit("55px");
            tongTextBoxColumn_rowidNum.FieldName = "rowidNum";
            tongTextBoxColumn_rowidNum.HorizontalAlign = HorizontalAlign.Center;
            tongTextBoxColumn_rowidNum.HeaderText = this.GetGlobalResourceObject("Account", "Account1411").ToString();
            this.RestorePlanGrid.Columns.Add(tongTextBoxColumn_rowidNum);
            // backDate comes from the backup service, and BindGridData rewrites its slashes as
            // hyphens before display.
            TextBoxColumn tongTextBoxColumn_backDate = new TextBoxColumn();
            tongTextBoxColumn_backDate.ColumnName = "backDate";
            tongTextBoxColumn_backDate.ReadOnly = true;
            tongTextBoxColumn_backDate.Width = new Unit("138px");
            tongTextBoxColumn_backDate.FieldName = "backDate";
            tongTextBoxColumn_backDate.HeaderText = this.GetGlobalResourceObject("Account", "Account1412").ToString();
            this.RestorePlanGrid.Columns.Add(tongTextBoxColumn_backDate);
            TextBoxColumn tongTextBoxColumn_cAcc_Name = new TextBoxColumn();
            tongTextBoxColumn_cAcc_Name.ColumnName = "cAcc_Name";
            tongTextBoxColumn_cAcc_Name.ReadOnly = true;
            tongTextBoxColumn_cAcc_Name.Width = new Unit("235px");
            tongTextBoxColumn_cAcc_Name.FieldName = "cAcc_Name";
            tongTextBoxColumn_cAcc_Name.HeaderText = this.GetGlobalResourceObject("Account", "Account1413").ToString();
            this.RestorePlanGrid.Columns.Add(tongTextBoxColumn_cAcc_Name);
            TextBoxColumn tongTextBoxColumn_BackName = new TextBoxColumn();
            tongTextBoxColumn_BackName.ColumnName = "BackName";
            tongTextBoxColumn_BackName.ReadOnly = true;
            tongTextBoxColumn_BackName.Width = new Unit("270px");
            tongTextBoxColumn_BackName.FieldName = "BackName";
            tongTextBoxColumn_BackName.HeaderText = this.GetGlobalResourceObject("Account", "Account1414").ToString();
            this.RestorePlanGrid.Columns.Add(tongTextBoxColumn_BackName);
            // BackPath is hidden but still bound, because BackupRecordRestore reads the backup
            // folder from the selected row's BackPath cell when it builds the restore path.
            TextBoxColumn tongTextBoxColumn_BackPath = new TextBoxColumn();
            tongTextBoxColumn_BackPath.ColumnName = "BackPath";
            tongTextBoxColumn_BackPath.FieldName = "BackPath";
            tongTextBoxColumn_BackPath.HeaderText = "BackPath";
            tongTextBoxColumn_BackPath.Visible = false;
            this.RestorePlanGrid.Columns.Add(tongTextBoxColumn_BackPath);
            TextBoxColumn tongTextBoxColumn_Remark = new TextBoxColumn();
            tongTextBoxColumn_Remark.ColumnName = "Remark";
            tongTextBoxColumn_Remark.FieldName = "Remark";
            tongTextBoxColumn_Remark.HeaderText = "Remark";
            tongTextBoxColumn_Remark.Visible = false;
            this.RestorePlanGrid.Columns.Add(tongTextBoxColumn_Remark);
            // cloudbakid is hidden in this grid, and nothing reads it from here. The restore code
            // takes cloudbakid only from ossGrid rows.
            TextBoxColumn tongTextBoxColumn_cloudbakid = new TextBoxColumn();
            tongTextBoxColumn_cloudbakid.ColumnName = "cloudbakid";
            tongTextBoxColumn_cloudbakid.FieldName = "cloudbakid";
            tongTextBoxColumn_cloudbakid.HeaderText = "cloudbakid";
            tongTextBoxColumn_cloudbakid.Visible = false;
            this.RestorePlanGrid.Columns.Add(tongTextBoxColumn_cloudbakid);
            // filesize is hidden in RestorePlanGrid but left visible in ossGrid. This is the only
            // column setting that differs between the two grids.
            TextBoxColumn tongTextBoxColumn_filesize = new TextBoxColumn();
            tongTextBoxColumn_filesize.ColumnName = "filesize";
            tongTextBoxColumn_filesize.FieldName = "filesize";
            tongTextBoxColumn_filesize.HeaderText = "文件大小";
            tongTextBoxColumn_filesize.Visible = false;
            this.RestorePlanGrid.Columns.Add(tongTextBoxColumn_filesize);
            // The ImageButton column shows a delete image whose HTML markup BindGridData writes
            // into each row's ImageButton field. That markup's onclick calls DeleteRow or
            // DeleteOssRow with the grid, the row's path, the account name and the backup name.
            LinkColumn tongLinkColumn_ImageButton = new LinkColumn();
            tongLinkColumn_ImageButton.ColumnName = "ImageButton";
            tongLinkColumn_ImageButton.Width = new Unit("60px");
            tongLinkColumn_ImageButton.FieldName = "ImageButton";
            tongLinkColumn_ImageButton.HeaderText = this.GetGlobalResourceObject("Common", "CommonDelete").ToString();
            this.RestorePlanGrid.Columns.Add(tongLinkColumn_ImageButton);
            #endregion
            this.AddControls(this.RestorePlanGrid);
            
			this.Label1.Text = GetGlobalResourceObject("Account", "Account1410").ToString();
			this.AddControls(this.Label1);
            // dbServerRestorePath is read-only and multi-line. Its text reaches the server through
            // app_Click's dbServerRestorePath_Text value and becomes the path that
            // RestoreByDBServerFile splits into folder and file name.
            this.AddControls(this.dbServerRestorePath);
			//
			//ossGrid
			//
            #region ossGridColumns
            TextBoxColumn ossTextBoxColumn_rowidNum = new TextBoxColumn();
            ossTextBoxColumn_rowidNum.ColumnName = "rowidNum";
            ossTextBoxColumn_rowidNum.ReadOnly = true;
            ossTextBoxColumn_rowidNum.Width = new Unit("55px");
            ossTextBoxColumn_rowidNum.FieldName = "rowidNum";
            ossTextBoxColumn_rowidNum.HorizontalAlign = HorizontalAlign.Center;
            ossTextBoxColumn_rowidNum.HeaderText = this.GetGlobalResourceObject("Account", "Account1411").ToString();
            this.ossGrid.Columns.Add(ossTextBoxColumn_rowidNum);
            TextBoxColumn ossTextBoxColumn_backDate = new TextBoxColumn();
            ossTextBoxColumn_backDate.ColumnName = "backDate";
            ossTextBoxColumn_backDate.ReadOnly = true;
            ossTextBoxColumn_backDate.Width = new Unit("138px");
            ossTextBoxColumn_backDate.FieldName = "backDate";
            ossTextBoxColumn_backDate.HeaderText = this.GetGlobalResourceObject("Account", "Account1412").ToString();
            this.ossGrid.Columns.Add(ossTextBoxColumn_backDate);
            TextBoxColumn ossTextBoxColumn_cAcc_Name = new TextBoxColumn();
            ossTextBoxColumn_cAcc_Name.ColumnName = "cAcc_Name";
            ossTextBoxColumn_cAcc_Name.ReadOnly = true;
            ossTextBoxColumn_cAcc_Name.Width = new Unit("235px");
            ossTextBoxColumn_cAcc_Name.FieldName = "cAcc_Name";
            ossTextBoxColumn_cAcc_Name.HeaderText = this.GetGlobalResourceObject("Account", "Account1413").ToString();
            this.ossGrid.Columns.Add(ossTextBoxColumn_cAcc_Name);
            TextBoxColumn ossTextBoxColumn_BackName = new TextBoxColumn();
            ossTextBoxColumn_BackName.ColumnName = "BackName";
            ossTextBoxColumn_BackName.ReadOnly = true;
            ossTextBoxColumn_BackName.Width = new Unit("270px");
            ossTextBoxColumn_BackName.FieldName = "BackName";
            ossTextBoxColumn_BackName.HeaderText = this.GetGlobalResourceObject("Account", "Account1414").ToString();
            this.ossGrid.Columns.Add(ossTextBoxColumn_BackName);
            TextBoxColumn ossTextBoxColumn_BackPath = new TextBoxColumn();
            ossTextBoxColumn_BackPath.ColumnName = "BackPath";
            ossTextBoxColumn_BackPath.FieldName = "BackPath";
            ossTextBoxColumn_BackPath.HeaderText = "BackPath";
            ossTextBoxColumn_BackPath.Visible = false;
            this.ossGrid.Columns.Add(ossTextBoxColumn_BackPath);
            TextBoxColumn ossTextBoxColumn_Remark = new TextBoxColumn();
            ossTextBoxColumn_Remark.ColumnName = "Remark";
            ossTextBoxColumn_Remark.FieldName = "Remark";
            ossTextBoxColumn_Remark.HeaderText = "Remark";
            ossTextBoxColumn_Remark.Visible = false;
            this.ossGrid.Columns.Add(ossTextBoxColumn_Remark);
            TextBoxColumn ossTextBoxColumn_cloudbakid = new TextBoxColumn();
            ossTextBoxColumn_cloudbakid.ColumnName = "cloudbakid";
            ossTextBoxColumn_cloudbakid.FieldName = "cloudbakid";
            ossTextBoxColumn_cloudbakid.HeaderText = "cloudbakid";
            ossTextBoxColumn_cloudbakid.Visible = false;
            this.ossGrid.Columns.Add(ossTextBoxColumn_cloudbakid);
            TextBoxColumn ossTextBoxColumn_filesize = new TextBoxColumn();
            ossTextBoxColumn_filesize.ColumnName = "filesize";
            ossTextBoxColumn_filesize.FieldName = "filesize";
            ossTextBoxColumn_filesize.HeaderText = "文件大小";
            // Unlike the record grid, this filesize column is not set to Visible = false, so cloud
            // backups show their size.
            this.ossGrid.Columns.Add(ossTextBoxColumn_filesize);
            LinkColumn ossLinkColumn_ImageButton = new LinkColumn();
            ossLinkColumn_ImageButton.ColumnName = "ImageButton";
            ossLinkColumn_ImageButton.Width = new Unit("60px");
            ossLinkColumn_ImageButton.FieldName = "ImageButton";
            ossLinkColumn_ImageButton.HeaderText = this.GetGlobalResourceObject("Common", "CommonDelete").ToString();
            this.ossGrid.Columns.Add(ossLinkColumn_ImageButton);
            #endregion
            this.AddControls(this.ossGrid);
            
            // hiddenType and txtValue are added after the grids. The posted value of hiddenType
            // picks the restore source on every postback.
            this.AddControls(this.hiddenType);
            this.AddControls(this.txtValue);
            this.AddControls(this.Label4);
            this.Label6.Font.Size = new FontUnit("12px");
            this.AddControls(this.Label6);
            // Both dialog buttons use the "btn_normal big" class and take their captions from the
            // Common resources. btnAdd gets the smaller "btn_normal" class.
            this.btnRestore.Attributes["class"] = "btn_normal big";
            this.btnRestore.Value = this.GetGlobalResourceObject("Common", "CommonOK").ToString();
            this.AddControls(this.btnRestore);
            this.btnCancel.Attributes["class"] = "btn_normal big";
            this.btnCancel.Value = this.GetGlobalResourceObject("Common", "CommonCancel").ToString();
            this.AddControls(this.btnCancel);
            this.btnAdd.Attributes["class"] = "btn_normal";
            this.AddControls(this.btnAdd);
        }

        /// <summary>
        /// Replaces placeholder IDs in the page output with localized strings, the current skin
        /// name and the help link, then lets the base class finish. The helpLink replacement is an
        /// empty string unless Page_Load has already set it earlier in the same request.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
		{
			context.AddResults(new ReplaceTextResult
              {
                  Id = "Resources.Account.Account1406",
                  Text = GetGlobalResourceObject("Account", "Account1406").ToString()
              });
			context.AddResults(new ReplaceTextResult
              {
                  Id = "helpLink",
                  Text = this.helpLink.ToString()
              });
            // Theme resolves from the session "Skin" value first and otherwise falls back to the
            // default theme field.
            context.AddResults(new ReplaceTextResult
            {
                Id = "Theme",
                Text = this.Theme
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1460",
                Text = GetGlobalResourceObject("Account", "Account1460").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1461",
                Text = GetGlobalResourceObject("Account", "Account1461").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.AccountCodeExist",
                Text = GetGlobalResourceObject("Account", "AccountCodeExist").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Common.CommonCodeIsNull",
                Text = GetGlobalResourceObject("Common", "CommonCodeIsNull").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1462",
                Text = GetGlobalResourceObject("Account", "Account1462").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1407",
                Text = GetGlobalResourceObject("Account", "Account1407").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1408",
                Text = GetGlobalResourceObject("Account", "Account1408").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1409",
                Text = GetGlobalResourceObject("Account", "Account1409").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1479",
                Text = GetGlobalResourceObject("Account", "Account1479").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1490",
                Text = GetGlobalResourceObject("Account", "Account1490").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1418",
                Text = GetGlobalResourceObject("Account", "Account1418").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account14181",
                Text = GetGlobalResourceObject("Account", "Account14181").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.Account.Account1417",
                Text = GetGlobalResourceObject("Account", "Account1417").ToString()
            });
            // The base Page_LoadComplete runs last, after all replacement results have been added
            // to the context.
            base.Page_LoadComplete(context);
		}
        #endregion

        #region private property
        /// <summary>
        /// These fields start as resource key names, and ReadResources overwrites them with
        /// localized text on each Page_Load. If Page_Load throws before ReadResources, any alert
        /// built from them shows the key name itself. restorationSuccessCsp starts empty instead.
        /// </summary>
        string restorationSuccess = "RestorationSuccess";
        string choiceRestorationFile = "ChoiceRestorationFile";
        string noIdentifyFailed = "NoIdentifyFailed";
        string fileNoExistFailed = "FileNoExistFailed";
        string noDedicatedRestore = "NoDedicatedRestore";
        string restorationSuccessCsp = string.Empty;

        /// <summary>
        /// Computed once per page instance at construction. BackService passes it in CallParas only
        /// when IsLocal reports a local database.
        /// </summary>
        string hostAndPort = Ufida.T.EAP.Login.AccountManager.GetHostAndPort();

        /// <summary>
        /// 账套数据业务
        /// </summary>
        IAccount AccountServer = (IAccount)ServiceFactory.getService();

        /// <summary>
        /// The service references above and below are fetched when the page object is built.
        /// AccountServer creates, updates, checks and deletes accounts. accountUpdate reads the
        /// additional info stored in a backup zip or its extraction folder.
        /// </summary>
        IUpdate accountUpdate = ServiceFactory.getService<IUpdate>();
       
        /// <summary>
        /// 操作日志业务
        /// </summary>
        IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();
        /// <summary>
        /// _sMRetailAccountService is used only when an uploaded backup carries a CCBackupId, to
        /// run CCAccountUploadRestore and collect the option values it returns.
        /// </summary>
        ISMRetailAccountService _sMRetailAccountService = (ISMRetailAccountService)ServiceFactory.getService();

        /// <summary>
        /// 当前恢复的账套信息
        /// </summary>
        private BackupFileAdditionalInfo accInfo;

        /// <summary>
        /// 备份恢复服务
        /// </summary>
        private IBack backService;

        /// <summary>
        /// These fields are written only after a restore completes: number, name, version number
        /// and version type, with _restoreSuccess set to true. RestoreAccountChoose reads them
        /// after the dispatch to decide whether to create an automatic backup plan. _defaultAccNum
        /// holds the backup file's own account number and stands in when the request gave no
        /// number.
        /// </summary>
        string _accountNum;
        string _accountName;
        bool _restoreSuccess = false;
        string _accountVersion;
        string _accountType;
        private string _defaultAccNum
        {
            get;
            set;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// MenuCode identifies this function in the mutex calls and in the operation log entry.
        /// CheckMutex compares its functionTag with the same literal, ignoring case.
        /// </summary>
        string MenuCode = "SYS0104";
        /// <summary>
        /// Page_Load replaces this with Request.RawUrl. It is passed to ClearMutexAsClose both from
        /// the finally block of RestoreAccountChoose and from the onbeforeunload script.
        /// </summary>
        string RequestUrl = "SM/BackUpRestore/RestoreChoose.aspx#800:400";
        /// <summary>
        /// Used only when the session holds no "Skin" value.
        /// </summary>
        string theme = "Ufida";

        /// <summary>
        /// 当前菜单唯一标示串。
        /// </summary>
        string curMutexUrl = "/SM/BackUpRestore/RestoreChoose.aspx?taskID=%u6062%u590D%u8D26%u5957";
        /// <summary>
        /// Each read fetches the user again from TPContext and throws SessionException when that
        /// user is not logged in, so code that continues after reading it always holds a logged-in
        /// user.
        /// </summary>
        private UserInfo CurrentUser
        {
            get
            {
                UserInfo userInfo = TPContext.Current.User as UserInfo;
                if (!userInfo.IsLogin)
                {
                    UIPLogManager.Log("上下文UserInfo为空，请重新登陆。");
                    //需出非正常登陆提示页面
                    throw new SessionException();
                }
                return userInfo;
            }
        }

        /// <summary>
        /// The session "Skin" value overrides the default theme. The result is also sent as the
        /// "Theme" replacement text in Page_LoadComplete.
        /// </summary>
        public override string Theme
        {
            get
            {
                if (TPContext.Current.Session["Skin"] != null)
                {
                    return TPContext.Current.Session["Skin"].ToString();
                }
                else
                {
                    return this.theme;
                }
            }
        }

        /// <summary>
        /// Page_Load fills this with the admin or the non-admin help page, and Page_LoadComplete
        /// emits it. It stays empty if Page_Load throws before that point.
        /// </summary>
        public string helpLink = string.Empty;
        /// <summary>
        /// Page_Load runs in two modes. The first request binds the grids, selects the account
        /// named in the "name" parameter, registers a script that clicks RButtNew once the document
        /// is complete, and sets hiddenType to BackupRecordType. A postback either finishes a
        /// parked same-name restore, or enables inputs by radio choice, restores the panel layout
        /// and runs RestoreAccountChoose. Any exception ends up as a TalertOnServer script in
        /// Label4.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // LinkText is cleared and OnClientClick is set to "void" on the delete column of both
            // grids. The delete call comes from the onclick inside the img markup that
            // BindGridData writes into each ImageButton cell.
            try
            {
                ((LinkColumn)RestorePlanGrid.ColumnFromName("ImageButton")).LinkText = null;
                ((LinkColumn)RestorePlanGrid.ColumnFromName("ImageButton")).OnClientClick = "void";

                ((LinkColumn)ossGrid.ColumnFromName("ImageButton")).LinkText = null;
                ((LinkColumn)ossGrid.ColumnFromName("ImageButton")).OnClientClick = "void";

                // Registers the Account resource set for page script, so client code can show the
                // same localized texts.
                string[] uiids = new string[] { "Account" };
                ResourceHelper_RWS.RegisterJSResource(Page, uiids);

                // Response.Expires = -1 marks the page as already expired, so the browser asks the
                // server again instead of reusing a cached copy of an earlier result.
                Response.Expires = -1;

                // This must run before any restore branch, because those branches build their
                // alerts from the fields it fills.
                ReadResources();
                this.RequestUrl = Request.RawUrl;
                // A non-admin is bound to a single account. The function is logged out and then
                // registered again under curMutexUrl and MenuCode, the new-account panel is
                // hidden, and both grids grow to 250 units. Admins keep the panel visible, get
                // 170-unit grids and the admin help page.
                if (!CurrentUser.IsAdmin)
                {
                    //向互斥表登记。
                    IMutex objMutex = (IMutex)ServiceFactory.getService();
                    string curTaskTag = this.curMutexUrl;
                    objMutex.LogoutFunction(curTaskTag, MenuCode);
                    objMutex.RegisterFunction(curTaskTag, MenuCode);

                    helpLink = "../../webhelp/T3Help.htm#navigate=SYS\\AccountManage\\RecoverAccount.htm";
                    this.PanelRestoreNew.Visible = false;
                    this.RestorePlanGrid.Height = new Unit(250);
                    this.ossGrid.Height = new Unit(250);
                }
                else
                {
                    this.RestorePlanGrid.Height = new Unit(170);
                    this.ossGrid.Height = new Unit(170);
                    this.PanelRestoreNew.Visible = true;
                    helpLink = "../../Adminhelp/T3SysHelp.htm#navigate=AccountManage\\MaintenanceAccount.htm";
                }

                // Lets client script call this class's AjaxMethod members through the
                // "RestoreChoose" namespace from the AjaxNamespace attribute, for example
                // RestoreChoose.ClearSession and RestoreChoose.UnRegisterPage in the alert
                // scripts.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(RestoreChoose));

                #region 读取账套
                // LoadAccounts runs on postbacks too, so ddlAccount.EnumItems is always rebuilt
                // before SelectItem or the cover-account branch reads it.
                LoadAccounts();
                #endregion

                if (!this.IsPostBack)
                {
                    //加载备份记录
                    BindGridData();

                    //非管理员，写死账套
                    if (!CurrentUser.IsAdmin)
                    {
                       // A non-admin can only restore into the account of the current session, so
                       // txtValue is fixed to that number.
                       this.txtValue.Value = CurrentUser.AccountNum;
                    }
                    //不是管理员 直接新建 （page_prelord 中做优化）

                    string strScript = @"(function(){if(document.readyState=='complete'){var rb = ";
                    //页面从AccountChoose中过来,在AccountChoose使用了Response.Redirect方法，因此需职接从request中获取参数
                    if ((Request.Params["name"] + string.Empty) != string.Empty)
                    {
                        // Appending string.Empty in the test above turns a missing parameter into
                        // an empty string, so an absent "name" skips the selection instead of
                        // throwing. Otherwise SelectItem pads the value, so "5" selects the item
                        // with Id "005".
                        txtValue.Value = Request.Params["name"].ToString();
                        SelectItem(txtValue.Value);
                    }
                    // The registered script is a self-invoking function. It polls
                    // document.readyState through window.setTimeout with a zero delay until it
                    // reads "complete", then clicks RButtNew when that element exists.
                    strScript += @"document.getElementById('" + RButtNew.ClientID + "');";


                    strScript += @"if(rb!= null){rb.click();}}else{window.setTimeout(arguments.callee,0);}})();";
                    this.Page.ClientScript.RegisterClientScriptBlock(GetType(), "Check", strScript, true);
                    // Matches the starting layout from Page_PreLoad, where only backupRecordDiv is
                    // displayed.
                    this.hiddenType.Value = "BackupRecordType";

                    //将焦点放在退出按钮
                    this.btnCancel.Focus();

                    // When the account service reports cloud backup as not shown, the cloud-backup
                    // checkbox and its label are hidden. The ossDiv itself stays in the page.
                    if (!ServiceFactory.getService<IAccountService>().IsShowCloudBackup())
                    {
                        this.radioOss.Visible = false;
                        this.radioOssLabel.Visible = false;
                    }
                }
                else
                {
                    // Despite its name, this flag stays true unless this request finishes a parked
                    // same-name restore. When it turns false, the radio-driven enabling,
                    // RestoreInitControls and RestoreAccountChoose are all skipped for this
                    // request.
                    bool isRestoreAfterRefresh = true;
                    //恢复同名账套（一期临时方案）
                    if (Request.QueryString["UpLoadFileName"] != null
                        && Convert.ToBoolean(TPContext.Current.Session["IsRestoreAfterRefresh"]))
                    {
                        // The restore is finished only when the query string carries
                        // UpLoadFileName and the session flag IsRestoreAfterRefresh is true.
                        // accInfo is reloaded from session first, because
                        // RestoreByRecoverTheSameNameAccount writes the new DsName into accInfo
                        // only when it is not null, and AfterRestore reads accInfo.DsName.
                        accInfo = TPContext.Current.Session["accountInfo"] as BackupFileAdditionalInfo;
                        RestoreByRecoverTheSameNameAccount();
                        // The eight parked keys are removed whether or not that restore succeeded,
                        // because RestoreByRecoverTheSameNameAccount reports failures by logging
                        // rather than throwing.
                        TPContext.Current.Session.Remove("databaseName");
                        TPContext.Current.Session.Remove("tempFile");
                        TPContext.Current.Session.Remove("backName");
                        TPContext.Current.Session.Remove("accountInfo");
                        TPContext.Current.Session.Remove("temNum");
                        TPContext.Current.Session.Remove("tempPath");
                        TPContext.Current.Session.Remove("IsRestoreAfterRefresh");
                        TPContext.Current.Session.Remove("IsNew");
                        isRestoreAfterRefresh = false;
                    }

                    //新建账套是同名账套时，，需要设置账套编码。原账套编码与名称文本框是锁定的
                    if (this.RButtNew.Visible && isRestoreAfterRefresh)
                    {
                        // With RButtNew visible, the checked radio decides which inputs are live.
                        // New-account mode enables the code and name boxes and disables
                        // ddlAccount; cover mode does the reverse.
                        if (this.RButtNew.Checked)//新建账套页
                        {
                            this.ddlAccount.Enabled = false;
                            this.TxtBoxCode.Enabled = true;
                            this.TxtBoxName.Enabled = true;
                        }
                        else
                        {
                            this.ddlAccount.Enabled = true;
                            this.TxtBoxCode.Enabled = false;
                            this.TxtBoxName.Enabled = false;
                        }
                    }


                    // RestoreInitControls runs first, so the chosen source panel and checkbox
                    // reflect the posted hiddenType even when RestoreAccountChoose fails.
                    if (isRestoreAfterRefresh)
                    {
                        //恢复页面初始化
                        this.RestoreInitControls();

                        //恢复账套
                        this.RestoreAccountChoose();
                    }
                }

                // Users who are neither account admins nor admins get a startup script that clears
                // window.opener and closes the window.
                if (!CurrentUser.IsAccountAdmin && !CurrentUser.IsAdmin)
                {
                    ClientScript.RegisterStartupScript(this.Page.GetType(), "", "<script language=javascript>window.opener=null;window.open('','_self').close();</script>");

                }

            }
            catch (System.Exception exp)
            {
                // Builds a script for the client. Line breaks and spaces are removed and each
                // backslash is doubled, so the message stays a valid single-quoted JavaScript
                // string. For example "Path C:\x y" becomes "PathC:\\xy".
                string strMsg = exp.Message;
                strMsg = strMsg.Replace("\r\n", "").Replace(" ", "");
                strMsg = strMsg.Replace("\\", "\\\\");
                this.Label4.Text = "HideProcessBar();TalertOnServer('" + strMsg + "',5);";
            }
        }

        /// <summary>
        /// Redirecting to the current URL turns the click into a fresh GET, so IsPostBack is false
        /// and the first-request setup runs again.
        /// </summary>
        protected void btnAdd_Click(object sender, System.EventArgs e)
        {
            Response.Redirect(Request.Url.ToString());
        }

        /// <summary>
        /// 处理页面提交的恢复请求
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext app_Click()
        {
            // AjaxPro entry point for a restore submitted by script. ProcessPostData receives a
            // delegate that runs the private overload with the context it supplies, and whatever
            // ProcessPostData returns goes back to the caller.
            return base.ProcessPostData(new Action<PageLoadContext>(ctx =>
            {
                app_Click(ctx);
            }));
        }

        /// <summary>
        /// Copies the posted code, name and database-server path into their controls. When exactly
        /// one file was posted, it is wrapped as the upload control's posted file with a fixed
        /// content type; zero or several files leave the upload control as it was. Page_Load then
        /// runs with null arguments.
        /// </summary>
        private PageLoadContext app_Click(PageLoadContext context)
        {
            this.TxtBoxCode.Text = HttpGetter.GetString("TxtBoxCode_Text");
            this.TxtBoxName.Text = HttpGetter.GetString("TxtBoxName_Text");
            this.dbServerRestorePath.Text = HttpGetter.GetString("dbServerRestorePath_Text");
            System.Web.HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;
            if (files.Count == 1)
            {
                this.localFileUpload.FileName = files[0].FileName;
                this.localFileUpload.PostedFile = new HttpPostedFile(files[0].FileName, "multiple/form-data", files[0].InputStream);
            }
            Page_Load(null, null);
            // Label4.Text is the only result returned, so every outcome of Page_Load, success or
            // failure, reaches the caller only if it was written there as script text.
            context.Data = new { Text = this.Label4.Text };
            return context;
        }

        /// <summary>
        /// Runs after the base load-complete work. For a non-admin it registers a
        /// window.onbeforeunload handler that calls RestoreChoose.ClearMutexAsClose with the
        /// HTML-encoded MenuCode and RequestUrl. A user with a TenantId never sees the
        /// database-server source option; all other users have it made visible.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(DialogPageBase));
            UserInfo userInfo = this.CurrentUser;
            if (userInfo != null)
            {
                if (!userInfo.IsAdmin)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<script>");
                    sb.Append("window.onbeforeunload = function() {");
                    sb.Append("RestoreChoose.ClearMutexAsClose(");
                    sb.Append("'" + HttpInterceptor.HtmlEncode(this.MenuCode) + "'");
                    sb.Append(",");
                    sb.Append("'" + HttpInterceptor.HtmlEncode(this.RequestUrl) + "'");
                    sb.Append(");");
                    sb.Append("}");
                    sb.Append("");
                    base.RegisterClientScriptBlock("RestoreChoose_OnLoadComplete", sb.ToString());
                }
                if (!string.IsNullOrEmpty(userInfo.TenantId))
                {
                    this.radioDBServerFile.Visible = false;
                    this.radioDBServerFileLabel.Visible = false;
                    return;
                }
                this.radioDBServerFile.Visible = true;
                this.radioDBServerFileLabel.Visible = true;
            }
        }

        /// <summary>
        /// 备份恢复服务
        /// </summary>
        private IBack BackService
        {
            // Created on first access and cached in backService for the life of the page instance.
            // When IsLocal reports a local database, the service is requested with CallParas built
            // from hostAndPort; otherwise the default factory call is used. IsLocal is therefore
            // consulted only once per page instance here.
            get
            {
                if (backService == null)
                {
                    if (IsLocal())
                    {
                        backService = (IBack)ServiceFactory.getService(new CallParas(this.hostAndPort));
                    }
                    else
                    {
                        backService = (IBack)ServiceFactory.getService();
                    }
                }
                return backService;
            }
        }

        /// <summary>
        /// 非AjaxPro辅助方法，下同
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable SreeenDataTable(DataTable dt, string strWhere)
        {
            // Returns a new table with the source schema, since Clone copies the columns but not
            // the rows, holding copies of the rows that match strWhere. An empty source is
            // returned as the same instance. For example, three rows with one matching cAcc_Name =
            // 'A' yield a one-row table.
            if (dt.Rows.Count <= 0)
                return dt;
            DataTable temp_dt = dt.Clone();

            DataRow[] dr = dt.Select(strWhere);
            for (int i = 0; i < dr.Length; i++)
            {
                temp_dt.Rows.Add(dr[i].ItemArray);
            }
            return temp_dt;
        }

        /// <summary>
        /// 绑定Grid数据
        /// </summary>
        private void BindGridData()
        {
            // Loads the server backup records and the cloud backup records into the two grids. A
            // non-admin sees only backups of the data source behind their own account; an admin
            // sees the backups for the user's version type and tenant. Each table gains a 1-based
            // rowidNum, a BackPath with doubled backslashes, a hyphenated backDate and an
            // ImageButton cell holding delete markup.
            UserInfo userInfo = this.CurrentUser;
            if (userInfo == null)
            {
                return;
            }

            string accountNum = Convert.ToString(Request.Params["name"]);
            if (!userInfo.IsAdmin)
            {
                accountNum = userInfo.AccountNum;
            }

            UFTable datatable;
            UFTable ossDataTable;
            if (!userInfo.IsAdmin)
            {
                Ufida.T.EAP.Login.AccountManager mgr = new Ufida.T.EAP.Login.AccountManager();
                // Converting to int and back strips leading zeros, so account "005" is looked up
                // as "5" by GetDsName. A non-numeric number throws here and lands in Page_Load's
                // catch.
                int nAccountNum = Convert.ToInt32(accountNum);
                string dbName = mgr.GetDsName(Convert.ToString(nAccountNum));
                datatable = BackService.GetBackupFileAsDBName(dbName);
                ossDataTable = BackService.GetBackupFileAsDBNameForOss(dbName);
            }
            else
            {
                // The admin calls pass the literal "abc" as given, together with the version type
                // and the tenant.
                datatable = BackService.GetBackupFile("abc", userInfo.VersionType.ToString(), userInfo.TenantId);
                ossDataTable = BackService.GetBackupFileForOss("abc", userInfo.VersionType.ToString(), userInfo.TenantId);
            }

            DataTable dt = datatable.DataTable;
            dt.Columns.Add("rowidNum");
            DataTable ossTable = ossDataTable.DataTable;
            ossTable.Columns.Add("rowidNum");

            int intshuzi = 1;
            foreach (DataRow dr in datatable.DataTable.Rows)
            {
                dr["rowidNum"] = intshuzi;
                // Backslashes are doubled because the value is later placed in a single-quoted
                // JavaScript argument. "D:\bak" becomes "D:\\bak", which the browser's string
                // parser reads back as "D:\bak".
                dr["BackPath"] = dr["BackPath"].ToString().Replace("\\", "\\\\");
                intshuzi++;
            }


            int intshuzi2 = 1;
            foreach (DataRow dr in ossDataTable.DataTable.Rows)
            {
                dr["rowidNum"] = intshuzi2;
                dr["BackPath"] = dr["BackPath"].ToString().Replace("\\", "\\\\");
                intshuzi2++;
            }

            DataColumn column = new DataColumn();
            column.ColumnName = "ImageButton";
            dt.Columns.Add(column);
            DataColumn ossColumn = new DataColumn();
            ossColumn.ColumnName = "ImageButton";
            ossTable.Columns.Add(ossColumn);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    dr["backDate"] = dr["backDate"].ToString().Replace('/', '-');
                    // Apostrophes in account and backup names are escaped, so each single-quoted
                    // script argument stays closed: "a'b" is emitted as "a\'b". The grid ClientID
                    // passed first tells DeleteRow which grid the row belongs to.
                    dr["ImageButton"] = "<img border='0' src='jpg/Del.gif' onclick=\"DeleteRow(" + RestorePlanGrid.ClientID + ",'" + dr["BackPath"]?.ToString() + "','" + dr["cAcc_Name"].ToString().Replace("'", "\\'") + "','" + dr["BackName"].ToString().Replace("'", "\\'") + "')\" alt='" + ResourceHelper.GetResourceValue("Common", "CommonDelete") + "' style='cursor:hand'/>";
                }
            }
            if (ossTable != null && ossTable.Rows.Count > 0)
            {
                foreach (DataRow dr in ossTable.Rows)
                {
                    dr["backDate"] = dr["backDate"].ToString().Replace('/', '-');
                    string cloudbakid=dr["cloudbakid"].ToString();
                    // Cloud rows get the same markup, with cloudbakid added as a fifth argument to
                    // DeleteOssRow.
                    dr["ImageButton"] = "<img border='0' src='jpg/Del.gif' onclick=\"DeleteOssRow(" + ossGrid.ClientID + ",'" + dr["BackPath"]?.ToString() + "','" + dr["cAcc_Name"].ToString().Replace("'", "\\'") + "','" + dr["BackName"].ToString().Replace("'", "\\'") + "','" + cloudbakid + "')\" alt='" + ResourceHelper.GetResourceValue("Common", "CommonDelete") + "' style='cursor:hand'/>";
                }
            }


            this.RestorePlanGrid.DataSource = dt;
            this.ossGrid.DataSource = ossTable;
        }

        /// <summary>
        /// 读取当前版本的账套列表
        /// </summary>
        private void LoadAccounts()
        {
            // Fills ddlAccount from the tenant's accounts for the installed product, keeping only
            // rows whose Version equals the user's VersionType, ignoring case. Account numbers are
            // left-padded with zeros to three digits, so "7" becomes Id "007" with display text
            // "[007] name"; numbers of three or more digits are unchanged. A new list replaces the
            // items on each call.
            string tId = (TPContext.Current.User as UserInfo).TenantId;
            ProductBuildInfo buildInfo = ServiceFactory.getService<IBuildInfo>().GetProductBuildInfo();
            UFTable table = AccountServer.GetTenantVersionAllAccount(tId, buildInfo.ProductFlag, false, false);

            DataTable dt = table.DataTable;

            this.ddlAccount.EnumItems = new List<EnumItem>();
            this.ddlAccount.EnumItems.Clear();
            UserInfo defaultAcc = this.CurrentUser;
            foreach (DataRow row in dt.Rows)
            {
                string versionType = row["Version"].ToString().ToLowerInvariant();
                if (defaultAcc.VersionType.ToString().ToLowerInvariant().Equals(versionType))
                {
                    string accNum = row["cAcc_Num"].ToString();
                    string accName = row["cAcc_Name"].ToString();
                    accNum = accNum.PadLeft(3, '0');//补位
                    EnumItem item = new EnumItem();
                    item.Name = "[" + accNum + "] " + accName;
                    item.Id = accNum;
                    this.ddlAccount.EnumItems.Add(item);
                }
            }

        }

        /// <summary>
        /// 读取资源文件
        /// </summary>
        private void ReadResources()
        {

            // Overwrites the message fields with Account resource text. Page_Load calls this
            // before any restore branch can build an alert.
            restorationSuccess = GetGlobalResourceObject("Account", "RestorationSuccess").ToString();
            restorationSuccessCsp = GetGlobalResourceObject("Account", "RestorationSuccessCsp").ToString();
            choiceRestorationFile = GetGlobalResourceObject("Account", "ChoiceRestorationFile").ToString();
            noIdentifyFailed = GetGlobalResourceObject("Account", "NoIdentifyFailed").ToString();
            fileNoExistFailed = GetGlobalResourceObject("Account", "FileNoExistFailed").ToString();
            noDedicatedRestore = GetGlobalResourceObject("Account", "NoDedicatedRestore").ToString();
        }

        /// <summary>
        /// 恢复账套
        /// </summary>
        /// <param name="accountNum">帐套号</param>
        private void RestoreFromServer(string accountNum)
        {
            // Chooses between a stream restore of a file saved on the web server and a restore of
            // the selected backup record. The stream restore runs when the session "location" is
            // "remote" and the posted type is not BackupRecordType. Both session keys are cleared
            // afterwards whichever path ran, so a later request cannot pick up a stale temp path.
            if (TPContext.Current.Session["location"] != null
                && Convert.ToString(TPContext.Current.Session["location"]) == "remote"
                && Request.Form["hiddenType"] != "BackupRecordType")
            {
                AppServerAndDataBaseServer(accountNum);
            }
            else
            {
                BackupRecordRestore(accountNum);
            }
            TPContext.Current.Session["location"] = null;
            TPContext.Current.Session["TempPath"] = null;
        }

        /// <summary>
        /// Restores a zip saved on the web server whose path is in session "TempPath"; without that
        /// key the method does nothing and leaves Label4 unchanged. The backup's own account number
        /// and name are kept, a new data source name is generated for that number, and the file is
        /// streamed to RestoreDatabaseForCreate. The accountName parameter is used only as the
        /// HideProcessBar argument.
        /// </summary>
        private void AppServerAndDataBaseServer(string accountName)
        {
            if (TPContext.Current.Session["TempPath"] != null)
            {
                string TempPath = TPContext.Current.Session["TempPath"].ToString();
                // The extraction folder is the temp path with matches of the pattern ".zip"
                // removed, so "X:\t\a.zip" gives "X:\t\a". The backup info is read from that
                // folder.
                string tempFile = System.Text.RegularExpressions.Regex.Replace(TempPath, ".zip", string.Empty);
                BackupFileAdditionalInfo accountInfo = new BackupFileAdditionalInfo();
                accountInfo = accountUpdate.GetLocalBackupFileAdditionalInfo(TempPath, tempFile + "\\");
                string accountNum = accountInfo.AccountNum;
                string actName = accountInfo.AccountName;
                _defaultAccNum = accountNum;

                string databaseName = new Ufida.T.EAP.Login.AccountManager().GetNewDsName(accountInfo.AccountNum);
                accountInfo.DsName = databaseName;
                accInfo = accountInfo;

                string msg = string.Empty;

                if (System.IO.File.Exists(TempPath) == true)
                {
                    try
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(@TempPath);
                        System.IO.Stream file = new System.IO.FileStream(@TempPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                        UIPLogManager.Log("开始恢复帐套：BackService.RestoreDatabaseForCreate");

                        // Runs before the restore and relies on accInfo, which is already set to
                        // this account with its new DsName.
                        BeforeRestoreDBForCloudApp(databaseName);

                        BackService.RestoreDatabaseForCreate(databaseName, file, fileInfo.Name, accountNum, actName, true);

                        //恢复完毕，提交流的内容。
                        file.Flush();
                        file.Close();

                        //恢复后修改数据路径
                        AccountServer.UpdateAccount(accountInfo.AccountNum, accountInfo);

                        // Cloud apps are told about the restored data source before BackService's
                        // after-create work and the status update. AddMultiCompanyClass and
                        // AfterRestore run last.
                        ServiceFactory.getService<ICloudAppService>().AfterRestoreAccount(accountInfo.DsName);

                        BackService.AfterRestoreDatabaseForCreate(accountInfo);

                        AccountServer.UpdateAccountStatus(accountInfo.DsName, accountInfo.VersionNum);

                        //如果备份文件是本省的，做多公司相关的数据操作
                        AddMultiCompanyClass(accountInfo.DsName);

                        AfterRestore();

                        msg = SetUserRule(accountInfo.DsName);
                        if (msg == null)
                        {
                            msg = string.Empty;
                        }

                            
                        // The success text is the CSP variant when the restored account has an
                        // organization, followed by SetUserRule's text, which is always empty
                        // here.
                        if (ServiceFactory.getService<ICSPService>().CheckAccountHasOrg(accountInfo.DsName))
                        {
                            msg = this.restorationSuccessCsp + msg;
                        }
                        else
                        {
                            msg = this.restorationSuccess + msg;
                        }
                        // Non-admins are sent to the login page when the alert closes, after
                        // UnRegisterPage ends their session. Admins get a clickok handler that
                        // closes the dialog.
                        if (CurrentUser.IsAdmin == false)
                        {
                            Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + msg + "',5);closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../login.html');}";
                        }
                        else
                        {
                            Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + msg + "',5);clickok=function(){ this.close(); }";
                        }
                        // These fields drive the backup-plan step in RestoreAccountChoose.
                        _restoreSuccess = true;
                        _accountNum = accountNum;
                        _accountName = actName;
                        _accountVersion = accountInfo.VersionNum;
                        _accountType = accountInfo.Version;
                        return;
                    }
                    catch (PlatformException ex)
                    {
                        // A PlatformException's ErrorCode is looked up as an Account resource key,
                        // so the alert shows the localized text for that code.
                        Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", ex.ErrorCode) + "',5);";
                        return;
                    }
                    catch (System.Exception ex)
                    {
                        Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ex.Message.Replace("\r\n", "").Replace(" ", "").Replace("\\", "\\\\") + "',3);";
                        return;
                    }
                    finally
                    {
                        try
                        {
                            // Deleting the saved zip is attempted whatever happened above; a
                            // failed delete is only logged.
                            System.IO.File.Delete(TempPath);
                        }
                        catch (System.Exception ex)
                        {
                            UIPLogManager.Log(ex.Message);
                        }
                    }
                }
                else
                {
                    Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + fileNoExistFailed + "',5);";
                    return;
                }
            }
        }

        /// <summary>
        /// Restores the first selected row of RestorePlanGrid. With no selection it only sets the
        /// "choose a file" alert and returns.
        /// </summary>
        private void BackupRecordRestore(string accountNum)
        {
            if (this.RestorePlanGrid.SelectedRows.Length == 0)
            {
                Label4.Text = "TalertOnServer('" + choiceRestorationFile + "',3);";
                return;
            }

            // The row's BackName, cAcc_Name and BackPath cells become the file name, account name
            // and folder for HandleResore. The account number comes from the caller, not from the
            // row.
            DataRow dr = this.RestorePlanGrid.SelectedRows[0];
            string fileName = dr["BackName"].ToString();
            string accountName = dr["cAcc_Name"].ToString();
            string path = dr["BackPath"].ToString();
            UIPLogManager.Log("开始进行BackupRecordRestore，accountNum：" + accountNum);
            UIPLogManager.Log("开始进行BackupRecordRestore，accountName：" + accountName);
            UIPLogManager.Log("开始进行BackupRecordRestore，fileName：" + fileName);
            UIPLogManager.Log("开始进行BackupRecordRestore，path：" + path);
            HandleResore(accountNum, accountName, fileName, path);
        }

        /// <summary>
        /// Downloads the first selected cloud backup into a DBServer\data folder beside the web
        /// root and restores it through HandleResore. With no row selected, it sets the choose-file
        /// alert and clears the session "location" and "TempPath" keys.
        /// </summary>
        private void RestoreFromOss(string accountNum)
        {
            if (this.ossGrid == null)
            {
                UIPLogManager.Log("this.ossGrid");
            }
            if (this.ossGrid.SelectedRows == null)
            {
                UIPLogManager.Log("this.ossGrid.SelectedRows");
            }
            if (this.ossGrid.SelectedRows.Length == 0)
            {
                Label4.Text = "TalertOnServer('" + choiceRestorationFile + "',3);";
                TPContext.Current.Session["location"] = null;
                TPContext.Current.Session["TempPath"] = null;
                return;
            }
            UIPLogManager.Log("开始进行oss恢复RestoreFromOss");
            DataRow dr = this.ossGrid.SelectedRows[0];

            // cloudbakid identifies the backup to download. BackName names the downloaded file,
            // and cAcc_Name becomes the account name recorded after a successful restore.
            string id = dr["cloudbakid"].ToString();
            UIPLogManager.Log("开始进行oss恢复RestoreFromOss，id" + id);
            string fileName = dr["BackName"].ToString();
            UIPLogManager.Log("开始进行oss恢复RestoreFromOss，fileName" + fileName);
            string accountName = dr["cAcc_Name"].ToString();
            UIPLogManager.Log("开始进行oss恢复RestoreFromOss，accountName" + accountName);
            // The target folder is the web root's parent plus DBServer\data. For "C:\app\web\",
            // the trailing backslash is trimmed, the last backslash sits at index 6, and
            // Substring(0, 6) gives "C:\app", so the result is "C:\app\DBServer\data\".
            string path = Server.MapPath("~/");

            int indexpath= path.TrimEnd('\\').LastIndexOf("\\");
            path = path.Substring(0, indexpath);
            path += "\\DBServer\\data\\";
            
           
          
            UIPLogManager.Log("开始进行oss恢复RestoreFromOss，path" + path);

            //下载备份文件到path
            //文件名必须加上后缀，否则不能识别是“压缩文件”
            IAccount acc = ServiceFactory.getService<IAccount>();
            UIPLogManager.Log("开始从oss下载，下载到"+path+ fileName + "_cloud.zip");
            // The download is saved as BackName plus "_cloud.zip", and fileName gains "_cloud"
            // because ResoreByBackPath appends ".zip" itself when locating the source file. For
            // BackName "B1", the file "...\data\B1_cloud.zip" is both written here and read by the
            // restore. The returned zid is passed on to the restore calls.
            string zid=acc.RestoreFromOss(id, path + fileName + "_cloud.zip");
            fileName = fileName + "_cloud";

            UIPLogManager.Log("开始进行oss恢复RestoreFromOss，accountNum：" + accountNum);
            UIPLogManager.Log("开始进行oss恢复RestoreFromOss，accountName：" + accountName);
            UIPLogManager.Log("开始进行oss恢复RestoreFromOss，downloadName：" + fileName);
            UIPLogManager.Log("开始进行oss恢复RestoreFromOss，path：" + path);
            UIPLogManager.Log("开始进行oss恢复RestoreFromOss，zid：" + zid);
            HandleResore(accountNum, accountName, fileName, path,zid);
            UIPLogManager.Log("HandleResore恢复完成");
            
            // HandleResore catches the exceptions of its restore steps, so the downloaded zip is
            // removed here after a failed restore as well as after a successful one.
            if (File.Exists(path + fileName + ".zip"))
            {
                File.Delete(path + fileName + ".zip");
            }

            TPContext.Current.Session["location"] = null;
            TPContext.Current.Session["TempPath"] = null;
        }

        /// <summary>
        /// 统一处理恢复
        /// </summary>
        /// <param name="accountNum">传入的账套号（非连续）</param>
        /// <param name="accountName">传入的账套名称</param>
        /// <param name="fileName">待恢复的文件名</param>
        /// <param name="backPath">选中备份记录的备份文件路径</param>
        private void HandleResore(string accountNum, string accountName, string fileName, string backPath,string zid="")
        {
            UIPLogManager.Log("HandleResore开始进行："+ zid );
            Ufida.T.EAP.Login.AccountManager mgr = new Ufida.T.EAP.Login.AccountManager();
            int nAccountNum = 0;

            //当前账套库的名称
            string datasource = string.Empty;

            //进来进行一次账套号设置
            try
            {
                // "007" converts to 7 and is looked up as "7". An empty or non-numeric number
                // throws here, is logged, and leaves datasource empty, which makes
                // ResoreByBackPath generate a new data source name.
                nAccountNum = Convert.ToInt32(accountNum);
                datasource = mgr.GetDsName(Convert.ToString(nAccountNum));
            }
            catch (Exception ex)
            {
                UIPLogManager.Log(ex.Message);
                UIPLogManager.Log(ex.StackTrace);
            }

            try
            {
                // datasource is passed twice: by value as the target name, and by ref as dsName.
                // ResoreByBackPath overwrites dsName with the name it restored into in both of its
                // branches, so the CheckAccountHasOrg call below examines the restored database.
                UIPLogManager.Log("ResoreByBackPath开始进行：" + zid);
                //恢复
                bool blResult = ResoreByBackPath(datasource, accountNum, accountName, fileName, backPath, ref datasource,zid);
                UIPLogManager.Log("ResoreByBackPath完成：" + zid);
                string msg = string.Empty;

                msg = SetUserRule(datasource);
                if (msg == null)
                {
                    msg = string.Empty;
                }
                string cspRestoreCOmpletedMsg;
                if (!string.IsNullOrEmpty(datasource) && ServiceFactory.getService<ICSPService>().CheckAccountHasOrg(datasource))
                {
                    cspRestoreCOmpletedMsg = this.restorationSuccessCsp + msg;
                }
                else
                {
                    cspRestoreCOmpletedMsg = this.restorationSuccess + msg;
                }
                if (blResult)
                {
                    //非管理员，退出登录
                    if (CurrentUser.IsAdmin == false)
                    {
                        Label4.Text = "HideProcessBar('" + accountNum.Replace("'", "\\'") + "');TalertOnServer('" + restorationSuccess + "',5);closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../login.html');}";
                    }
                    else
                    {
                        Label4.Text = "HideProcessBar('" + accountNum.Replace("'", "\\'") + "');TalertOnServer('" + restorationSuccess + "',5);clickok=function(){ CloseWin(true); }";
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(Label4.Text))
                    {
                        Label4.Text = "HideProcessBar('" + accountNum.Replace("'", "\\'") + "');TalertOnServer('" + fileNoExistFailed + "',5);";
                    }
                }
            }
            catch (PlatformException ex)
            {
                // The ErrorCode is looked up as an Account resource key for the alert text.
                Label4.Text = "HideProcessBar('" + accountNum.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", ex.ErrorCode) + "',5);";
            }
            catch (Exception ex)
            {
                // Besides the usual line-break, space and backslash handling, apostrophes are
                // replaced by the full-width ‘ so they cannot end the quoted script argument.
                Label4.Text = "HideProcessBar('" + accountNum.Replace("'", "\\'") + "');TalertOnServer('" + ex.Message.Replace("\r\n", "").Replace(" ", "").Replace("\\", "\\\\").Replace("'", "‘") + "',3);";
            }

        }

        /// <summary>
        /// 根据备份文件路径恢复备份
        /// </summary>
        /// <param name="backPath"></param>
        /// <returns></returns>
        private bool ResoreByBackPath(string accountDBName, string accountNum, string accountName, string fileName, string backPath, ref string dsName, string zid="")
        {
            UIPLogManager.Log("ResoreByBackPat开始进行"+ zid );
            //账套库的名称
            string datasource = accountDBName;
            //文件路径
            string filePath = (backPath.EndsWith("\\") ? backPath : backPath + "\\") + fileName;
            //文件名称
            string file = fileName;

            //源文件路径，用于提取账套信息
            string orgPath = filePath;
            if (!filePath.EndsWith(".zip"))
            {
                orgPath = filePath + ".zip";
            }

            try
            {
                UserInfo userInfo = this.CurrentUser;
                if (userInfo == null)
                {
                    return false;
                }

                // The info is read from the zip at orgPath, with filePath plus a backslash as the
                // extraction folder and zid as an extra input. A null result becomes an exception
                // carrying the Account1443 text.
                BackupFileAdditionalInfo accInfom = accountUpdate.GetBackupFileAdditionalInfo(orgPath, filePath + "\\",zid);
                if (accInfom == null)
                {
                    throw new Exception(ResourceHelper.GetResourceValue("Account", "Account1443"));
                }
                // _defaultAccNum remembers the backup's own number. Below, an empty target number
                // takes the backup's number, while a given number replaces the backup's number, so
                // the account is recorded under the requested one.
                _defaultAccNum = accInfom.AccountNum;
                #region 恢复账套
                //如果恢复账套账套号与备份的账套号同名，且账套号与账套名称为空，这需要设置账套位新生成的号
                if (accountNum + string.Empty == string.Empty)
                {
                    accountNum = accInfom.AccountNum;
                }
                else
                {
                    accInfom.AccountNum = accountNum;
                }

                Ufida.T.EAP.Login.AccountManager mgr = new Ufida.T.EAP.Login.AccountManager();

                // Because of the && order, CheckAccountNum is reached only for admins, so its own
                // admin check passes here. A number it reports as unused selects the new-account
                // branch.
                if (RButtNew.Checked && userInfo.IsAdmin && !CheckAccountNum(accountNum))//新建账套页  如果账套号已经存在，且新建账套页
                {
                    if (IsAccountOver())
                    {
                        return false;
                    }
                    // A code typed in TxtBoxCode overrides the number, and the typed name is cut
                    // to 50 characters, so a 60-character name keeps its first 50. With no code
                    // typed, the backup's number and name are kept.
                    accInfom.AccountId = Guid.NewGuid();
                    if (TxtBoxCode.Text.Trim().Length > 0)
                    {
                        accInfom.AccountNum = TxtBoxCode.Text.Trim();
                        if (TxtBoxName.Text.Trim().Length > 50)
                        {
                            accInfom.AccountName = TxtBoxName.Text.Trim().Substring(0, 50);
                        }
                        else
                        {
                            accInfom.AccountName = TxtBoxName.Text.Trim();
                        }
                    }
                    // GetNewDsName derives the data source name from the final account number,
                    // after any TxtBoxCode override. accInfo takes the same object, so the cloud
                    // hooks see this name.
                    dsName = mgr.GetNewDsName(accInfom.AccountNum);
                    accInfom.DsName = dsName;
                    accInfo = accInfom;
                    accountNum = accInfom.AccountNum;
                    // GetPath returns the remote database server's data folder when the backup
                    // config says the database is not local.
                    accInfom.AccountPath = GetPath();
                    try
                    {
                        //添加恢复账套前置操作
                        BeforeRestoreDBForCloudApp(dsName);
                        UIPLogManager.Log("RestoreDatabaseForWebCreateZid开始进行" + zid);
                        // The database restore, CreateAccount, the cloud notification, the
                        // after-create work and the status update all use the new dsName and this
                        // account info.
                        BackService.RestoreDatabaseForWebCreateZid(dsName, accInfom.AccountPath, filePath, file,  zid);
                        AccountServer.CreateAccount(accInfom);

                        ServiceFactory.getService<ICloudAppService>().AfterRestoreAccount(accInfom.DsName);

                        BackService.AfterRestoreDatabaseForCreate(accInfom);

                        AccountServer.UpdateAccountStatus(accInfom.DsName, accInfom.VersionNum);

                        //如果备份文件是本省的，做多公司相关的数据操作
                        AddMultiCompanyClass(accInfom.DsName);

                        AfterRestore();

                    }
                    catch (Exception ex)
                    {
                        UIPLogManager.Log("RestoreDataBase:" + ex.Message.ToString());
                        // On failure, the half-created database is dropped when both AccountId and
                        // dsName are non-empty; AccountId always is, since it was just set to a
                        // new Guid. A message containing i_EAP_Account_01 becomes an "account
                        // number already exists" text. Other errors are rethrown as they are.
                        if ((accInfom.AccountId) + string.Empty != string.Empty && dsName + string.Empty != string.Empty)
                        {
                            AccountServer.DeleteAccountDB(dsName);
                        }
                        if (ex.Message.Contains("i_EAP_Account_01"))
                        {
                            throw new Exception(string.Format("账套号{0}已经存在，请换个账套号。", accInfom.AccountNum));
                        }
                        throw;
                    }
                    
                }
                else
                {
                    UIPLogManager.Log("ResoreByBackPat开始进行" + zid);
                    // Overwrite path: when no data source was resolved for the number, a new name
                    // is generated. The restore then writes into that name, and the account row is
                    // updated under accountNum.
                    if (string.IsNullOrEmpty(datasource))
                    {
                        datasource = mgr.GetNewDsName(accInfom.AccountNum);
                    }
                    accInfom.DsName = datasource;
                    accInfo = accInfom;
                    BeforeRestoreDBForCloudApp(datasource);

                    UIPLogManager.Log("RestoreDatabaseForWebCreateZid开始进行1" + zid);
                    BackService.RestoreDatabaseForWebCreateZid(datasource, GetPath(), filePath, orgPath,  zid);
                    // Waits one second between the database restore and the account update.
                    Thread.Sleep(1000);
                    AccountServer.UpdateAccount(accountNum, accInfom);

                    ServiceFactory.getService<ICloudAppService>().AfterRestoreAccount(accInfom.DsName);

                    BackService.AfterRestoreDatabaseForCreate(accInfom);

                    // dsName is written back here too, so HandleResore sees the name used
                    // whichever branch ran.
                    dsName = accInfom.DsName;

                    //如果备份文件是本省的，做多公司相关的数据操作
                    AddMultiCompanyClass(dsName);

                    AfterRestore();
                }

                // Only non-admin restores are written to the operation log, under SYS0104 with the
                // Account1406 text.
                if (!userInfo.IsAdmin)//非管理员  增加操作日志
                {
                    oprtLog.AddLog(BringType.Route, "SYS", "SYS0104", ResourceHelper.GetResourceValue("Account", "Account1406"), Status.Success, string.Empty, string.Empty);
                }

                _restoreSuccess = true;
                _accountNum = accountNum;
                _accountName = accountName;
                _accountVersion = accInfom.VersionNum;
                _accountType = accInfom.Version;
                #endregion

            }
            catch (Exception ex) { UIPLogManager.Log("RestoreDataBase:" + ex.Message.ToString()); throw ex; }
            finally
            {
                // Runs on success and on failure. It uses accountNum as it stands here, which may
                // be the backup's number or the TxtBoxCode override rather than the number passed
                // in.
                ClearMutexAsClose(this.MenuCode, accountNum, this.RequestUrl);
            }
            return true;
        }

        /// <summary>
        /// The product-line update and the multi-company class entry happen only when the restored
        /// account's VersionNum equals the installed patch version, so an account from another
        /// version skips them. The print additional info is updated for every restored data source
        /// either way.
        /// </summary>
        private void AddMultiCompanyClass(string dsName)
        {
            PatchBuildInfo buildInfo = ServiceFactory.getService<IBuildInfo>().GetPatchBuildInfo();
            IAccount account = ServiceFactory.getService() as IAccount;
            AccountStruct item = account.GetAccountByDSName(dsName);
            if (buildInfo.PatchVersion == item.VersionNum)//当备份同年份版本的账套才同步多公司需要的信息
            {
                account.UpdateProductLine(dsName);//修改为新的开账产品线
                ServiceFactory.getService<IMultiCompanyClass>().AddToDefaultClass(item.AccountID + "", item.AccountNum.ToString(), item.AccountName, string.Empty);
                UIPLogManager.Log("companySrv.AddToDefaultClass 结束");
            }
            //设置打印辅助信息
            ServiceFactory.getService<IBack>().UpdatePrintAdditionalInfoForNewAcount(dsName);
            UIPLogManager.Log("打印辅助设置结束");
        }

        /// <summary>
        /// 设置登陆规则
        /// </summary>
        /// <param name="dsName"></param>
        /// <returns></returns>
        private string SetUserRule(string dsName)
        {
            return string.Empty;
        }

        /// <summary>
        /// 恢复账套页面初始化
        /// </summary>
        private void RestoreInitControls()
        {
            string type = System.Convert.ToString(Request.Form["hiddenType"]);
            this.hiddenType.Value = type;
            if (type == "BackupRecordType")
            {
                this.radioBackupRecord.Checked = true;
                this.localFileUploadDiv.Style.Add("display", "none");
                this.backupRecordDiv.Style.Add("display", "block");
                this.dbServerFileUploadDiv.Style.Add("display", "none");
                this.ossDiv.Style.Add("display", "none");
            }
            else if (type == "LoaclFileType")
            {
                this.radioLocalFile.Checked = true;
                this.localFileUploadDiv.Style.Add("display", "block");
                this.backupRecordDiv.Style.Add("display", "none");
                this.dbServerFileUploadDiv.Style.Add("display", "none");
                this.ossDiv.Style.Add("display", "none");
            }
            else if (type == "DBServerType")
            {
                this.radioDBServerFile.Checked = true;
                this.localFileUploadDiv.Style.Add("display", "none");
                this.backupRecordDiv.Style.Add("display", "none");
                this.dbServerFileUploadDiv.Style.Add("display", "block");
                this.ossDiv.Style.Add("display", "none");
            }
            else if (type == "OssType")
            {
                this.radioOss.Checked = true;
                this.localFileUploadDiv.Style.Add("display", "none");
                this.backupRecordDiv.Style.Add("display", "none");
                this.dbServerFileUploadDiv.Style.Add("display", "none");
                this.ossDiv.Style.Add("display", "block");
            }
        }

        /// <summary>
        /// 恢复账套选择
        /// </summary>
        private void RestoreAccountChoose()
        {
            try
            {
                // Cleared first, so HandleResore's "alert only if empty" check and the final
                // script see only this request's messages.
                this.Label4.Text = string.Empty;
                UIPLogManager.Log("开始执行帐套恢复");

                #region 获取账套信息
                //关键TXT，账套号
                string accountNum = Convert.ToString(Request.Params["name"]);
                // A "name" parameter that is present and not "undefined" must parse as an int.
                // Otherwise the alert shows it HTML-encoded and then JavaScript-encoded so it fits
                // in the quoted script argument, and nothing is restored; for example "12x" is
                // refused here.
                if (!string.IsNullOrWhiteSpace(accountNum) && accountNum != "undefined")
                {
                    try
                    {
                        int.Parse(accountNum);
                    }
                    catch (Exception ex)
                    {
                        string strMsgInt = "恢复账套失败，输入的账套号必须为数值型。accountNum:" + System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.HtmlEncode(accountNum)) + ".";
                        UIPLogManager.Log("恢复账套报错，" + ex.Message);
                        Label4.Text = "HideProcessBar();TalertOnServer('" + strMsgInt + "',5);";
                        return;
                    }
                }

                string accountName = string.Empty;//账套名称
                // A non-admin always restores into the account of the session, whatever was
                // posted.
                if (!this.CurrentUser.IsAdmin)
                {
                    accountNum = this.CurrentUser.AccountNum;
                }
                else
                {
                    if (this.rdoCoverAccount.Checked)
                    {
                        try
                        {
                            // ddlAccount.Value holds the padded Id, so "007" becomes "7". A failed
                            // conversion is only logged and keeps the number read from the
                            // request.
                            accountNum = Convert.ToInt32(this.ddlAccount.Value).ToString();
                            accountName = this.ddlAccount.Text;
                            if (accountName.Length > 0)
                            {
                                int index = accountName.IndexOf("[" + accountNum + "]");
                                if (index > -1)
                                {
                                    accountName = accountName.Substring(index, accountName.Length);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            UIPLogManager.Log(ex.Message);
                            UIPLogManager.Log(ex.StackTrace);
                        }
                    }
                    // New-account mode takes the number from TxtBoxCode as typed and cuts the name
                    // to 50 characters.
                    if (!this.rdoCoverAccount.Checked)
                    {
                        accountNum = this.TxtBoxCode.Text.Trim();
                        if (this.TxtBoxName.Text.Trim().Length > 50)
                        {
                            accountName = this.TxtBoxName.Text.Trim().Substring(0, 50);
                        }
                        else
                        {
                            accountName = this.TxtBoxName.Text.Trim();
                        }
                    }
                    if (this.rdoCoverAccount.Checked)//覆盖账套
                    {
                        // Overwriting is refused when IsOpenCCApp reports the chosen account's
                        // data source. The alert text is set here and the method returns before
                        // any restore.
                        AccountStruct accountInfo = ServiceFactory.getService<IAccount>().GetAccountByAccNum(accountNum.ToString());
                        if (ServiceFactory.getService<ISMRetailService>().IsOpenCCApp(accountInfo.DsName))
                        {
                            string checkStr = "启用智慧零售、小畅报销或自配送的账套暂不支持覆盖账套！";
                            Label4.Text = "HideProcessBar();TalertOnServer('" + checkStr + "',5);";
                            return;
                        }
                    }
                }
                #endregion

                string msg = string.Empty;
                // At most one branch runs, chosen by the posted type. Any other value restores
                // nothing but still reaches the post-processing below.
                if (Convert.ToString(Request.Form["hiddenType"]) == "BackupRecordType")//服务器end
                {
                    RestoreFromServer(accountNum);
                }
                else if (Convert.ToString(Request.Form["hiddenType"]) == "OssType")//服务器end
                {
                    UIPLogManager.Log("开始进行oss恢复");
                    RestoreFromOss(accountNum);
                    UIPLogManager.Log("oss恢复完成");
                }
                else if (Convert.ToString(Request.Form["hiddenType"]) == "LoaclFileType")
                {
                    this.RestoreFromClientUpFile(accountNum, accountName);
                }
                else if (Convert.ToString(Request.Form["hiddenType"]) == "DBServerType")
                {
                    this.RestoreByDBServerFile(accountNum, accountName);
                }

                //如果本次恢复是本产品行的版本账套
                PatchBuildInfo buildInfo = ServiceFactory.getService<IBuildInfo>().GetPatchBuildInfo();
                ProductBuildInfo productBuildInfo = ServiceFactory.getService<IBuildInfo>().GetProductBuildInfo();
                // A backup plan is created only when a restore succeeded, its version number
                // equals the installed patch version, and its version type equals the product's,
                // compared in upper case. _accountNum must then be numeric, because
                // Convert.ToInt32 is applied to it.
                if (this._restoreSuccess)
                {
                    //如果备份版本是本产品行版本
                    if (this._accountVersion == buildInfo.PatchVersion)
                    {
                        if (this._accountType.ToUpper() == productBuildInfo.VersionType.ToString().ToUpper())
                        {
                            //自动生成备份计划，只在最终版账套中自动
                            IAccountService accountSrv = ServiceFactory.getService<IAccountService>();
                            int accNum = Convert.ToInt32(this._accountNum);
                            accountSrv.AutoCreateBackupPlan(accNum, this._accountName);
                        }
                    }
                }

                // With no target number, the backup's own number saved in _defaultAccNum is used
                // to find the account for the post processor. A number with no matching account is
                // only logged.
                string tempAccountNum = string.IsNullOrWhiteSpace(accountNum) ? this._defaultAccNum : accountNum;
                UIPLogManager.Log("恢复后的后置处理accountNum：" + accountNum + "。defaultAccNum：" + this._defaultAccNum);
                if (!string.IsNullOrWhiteSpace(tempAccountNum))
                {
                    AccountStruct accountInfo = ServiceFactory.getService<IAccount>().GetAccountByAccNum(tempAccountNum.ToString());
                    IAccountService accountSrv = ServiceFactory.getService<IAccountService>();

                    if (accountInfo != null)
                    {
                        //恢复账套 后置操作
                        accountSrv.AccountProcessor(accountInfo.DsName, "restoreaccount", "operator");
                    }
                    else
                    {
                        UIPLogManager.Log("恢复后的后置处理acc为null");
                    }
                }
            }
            catch (Exception ex)
            {
                // Same sanitizing as Page_Load's catch: line breaks and spaces are removed and
                // backslashes doubled before the text goes into the script.
                UIPLogManager.Log("恢复账套报错" + ex.Message);
                UIPLogManager.Log("恢复账套报错" + ex.StackTrace);
                string strMsgExe = ex.Message;
                strMsgExe = strMsgExe.Replace("\r\n", "").Replace(" ", "");
                strMsgExe = strMsgExe.Replace("\\", "\\\\");
                Label4.Text = "HideProcessBar();TalertOnServer('" + strMsgExe + "',5);";
            }
            finally
            {
                //清理恢复账套互斥。 
                this.ClearMutexAsClose(this.MenuCode, this.RequestUrl);
            }
        }

        #region 恢复账套选择（客户端上传恢复、服务器数据库恢复、Oss恢复）

        /// <summary>
        /// 恢复来自于数据库服务器的文件
        /// </summary>
        /// <param name="accountNum">账套号或"恢复账套名称"</param>
        /// <param name="accountName">账套名称</param>
        private void RestoreByDBServerFile(string accountNum, string accountName)
        {
            string path = this.dbServerRestorePath.Text;
            string backPath = System.IO.Path.GetDirectoryName(path);
            string fileName = System.IO.Path.GetFileName(path);
            string fullPath = System.IO.Path.GetFullPath(path);
            BackupFileAdditionalInfo accountInfo = new BackupFileAdditionalInfo();
            if (CheckEnvirement(ref accountInfo, fullPath, fullPath.Replace(".zip", ""), accountName, false))
            {
                HandleResore(accountNum, accountName, fileName, backPath);
            }
            // accountInfo may have been replaced through ref inside CheckEnvirement, so the
            // backup's own number is read after the call.
            this._defaultAccNum = accountInfo.AccountNum;
        }

        /// <summary>
        /// 恢复来自客户端指定位置的文件
        /// </summary>
        /// <param name="accountNum">账套号或"恢复账套名称"</param>
        /// <param name="accountName">账套名称</param>
        private void RestoreFromClientUpFile(string accountNum, string accountName)
        {
            UIPLogManager.Log("本地文件恢复，开始上传附件");
            Ufida.T.EAP.Login.AccountManager mgr = new Ufida.T.EAP.Login.AccountManager();
            int nAccountNum = 0;
            // A number that fails conversion is logged and leaves 0, so the existing-account data
            // source below is looked up for "0".
            if (!string.IsNullOrEmpty(accountNum))
            {
                try
                {
                    nAccountNum = Convert.ToInt32(accountNum);
                }
                catch (Exception ex)
                {
                    UIPLogManager.Log(ex.Message);
                    UIPLogManager.Log(ex.StackTrace);
                }
            }
            // Resolved from the incoming number before any upload handling. It is later the target
            // of the existing-account restore and an argument to CCAccountUploadRestore.
            string datasource = mgr.GetDsName(Convert.ToString(nAccountNum));
            string fileName = this.localFileUpload.FileName;
            try
            {
                // Exceptions from GetCleanFileName are rethrown to RestoreAccountChoose, whose
                // catch turns them into the alert.
                fileName = RequestChecker.GetCleanFileName(fileName);
            }
            catch (Exception)
            {
                throw;
            }
            if (fileName.Length < 1)
            {
                this.Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + choiceRestorationFile + "',5)";
                return;
            }
            //用于上传文件路径
            UIPLogManager.Log("本地文件恢复，附件所在的位置是：" + fileName);
            if (fileName != null && fileName != "")
            {
                string extension = System.IO.Path.GetExtension(fileName);
                // The extension test is an exact string comparison, so only names ending in
                // lowercase ".zip" get past it. Other names get the noIdentifyFailed alert.
                if (extension == ".zip")
                {
                    StringBuilder sb = new StringBuilder(fileName);
                    string backName = sb.Replace(@".zip", string.Empty).ToString();
                    //账套配置文件路经

                    BackService.GetPathConfig();
                    string accountPath = GetPath();
                    string serverFilePath;
                    string tempPath;
                    DateTime currentTime = System.DateTime.Now;
                    // The temp name is the current time's file-time value in lowercase hex. With
                    // hex "1a2b" and upload "B1.zip", tempPath is "1a2b.zip" and serverFilePath is
                    // accountPath + "B11a2b.zip", with accountPath concatenated directly. backName
                    // becomes "B11a2b" and tempFile becomes "B11a2b_1a2b.zip".
                    long fileTime = currentTime.ToFileTime();
                    tempPath = fileTime.ToString("x") + ".zip";
                    serverFilePath = accountPath + backName + tempPath;
                    backName += tempPath.Substring(0, tempPath.Length - 4);
                    string tempFile = backName + "_" + tempPath;

                    // With a local database, the drive holding serverFilePath needs the upload
                    // size plus 100 MiB (104,857,600 bytes) free, so a 50 MiB upload needs 150
                    // MiB. GetDiskLeftSpace returns 0 for an unmatched drive, which fails this
                    // test.
                    if (this.IsLocal())
                    {
                        TPContext.Current.Session["location"] = "local";
                        TPContext.Current.Session["TempPath"] = string.Empty;
                        UIPLogManager.Log("本地文件恢复，数据库服务器未分离");
                        // GetPathRoot takes the drive root of the save path, for example "D:\" for
                        // "D:\acc\B11a2b.zip".
                        ulong diskLeftSpace = this.GetDiskLeftSpace(System.IO.Path.GetPathRoot(serverFilePath));
                        long uploadSize = this.localFileUpload.PostedFile.ContentLength;
                        if (diskLeftSpace < (ulong)(uploadSize + 100 * 1024 * 1024))
                        {
                            Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1021") + "',5);";
                            return;
                        }
                        else
                        {

                            UIPLogManager.Log("本地文件恢复，数据库服务器未分离");
                            string currPath = Server.MapPath("./");
                            try
                            {
                                UIPLogManager.Log("本地文件恢复，保存临时文件：" + serverFilePath);
                                // A failed save is reported as missing read/write permission on
                                // serverFilePath, whatever the actual exception was.
                                this.localFileUpload.SaveAs(serverFilePath);
                            }
                            catch (Exception)
                            {
                                Label4.Text = "HideProcessBar();TalertOnServer('文件上传失败，没有权限，请给" + serverFilePath + "授读写权限！',5);";
                                return;
                            }
                            UIPLogManager.Log("上传文件结束：" + serverFilePath + ".zip");
                            // The extraction folder is the saved path with the ".zip" pattern
                            // removed, for example accountPath + "B11a2b".
                            string TempPath = System.Text.RegularExpressions.Regex.Replace(serverFilePath, ".zip", string.Empty);
                            string backPath = accountPath;//保存附件上传的文件夹
                            BackupFileAdditionalInfo accountInfo = new BackupFileAdditionalInfo();
                            UIPLogManager.Log("开始缓解检查");
                            // On a failed check, CheckEnvirement has already written the alert.
                            // When it also set HiddenFileName (an admin's new-account restore
                            // whose number exists), this branch parks the data source, extraction
                            // folder, backup name, info, number, zip path and new-account flag in
                            // session, together with IsRestoreAfterRefresh, for Page_Load to
                            // finish on a later postback.
                            if (!CheckEnvirement(ref accountInfo, serverFilePath, TempPath, accountName))
                            {
                                if (!string.IsNullOrEmpty(HiddenFileName.Value))
                                {
                                    TPContext.Current.Session.Add("databaseName", accountInfo.DsName);
                                    TPContext.Current.Session.Add("tempFile", TempPath);
                                    TPContext.Current.Session.Add("backName", backName);
                                    TPContext.Current.Session.Add("accountInfo", accountInfo);
                                    TPContext.Current.Session.Add("temNum", nAccountNum);
                                    TPContext.Current.Session.Add("tempPath", serverFilePath);
                                    TPContext.Current.Session.Add("IsRestoreAfterRefresh", true);
                                    TPContext.Current.Session.Add("IsNew", RButtNew.Checked);
                                }
                                _defaultAccNum = accountInfo.AccountNum;
                                return;
                            }
                            _defaultAccNum = accountInfo.AccountNum;

                            // With no name given, the backup's number and name are used, and that
                            // number must then be numeric for Convert.ToInt32.
                            if (accountName.Length == 0)
                            {
                                //不允许同一账套恢复多次。
                                nAccountNum = Convert.ToInt32(accountInfo.AccountNum);
                                accountName = accountInfo.AccountName;
                            }

                            // New-account mode is tested with nAccountNum as text, so "007" is
                            // checked as "7". CheckAccountNum is reached only for admins, and
                            // IsAccountOver writes its own alert before the return.
                            try
                            {
                                //恢复过程中新建账套
                                if (RButtNew.Checked && this.CurrentUser.IsAdmin && !CheckAccountNum(nAccountNum.ToString()))
                                {
                                    if (IsAccountOver())
                                    {
                                        return;
                                    }

                                    accountInfo.AccountId = Guid.NewGuid();
                                    if (accountName.Length > 0)
                                    {
                                        accountInfo.AccountName = accountName;
                                    }
                                    if (TxtBoxCode.Text.Trim().Length > 0)
                                    {
                                        accountInfo.AccountNum = TxtBoxCode.Text.Trim();
                                        if (TxtBoxName.Text.Trim().Length > 50)
                                        {
                                            accountInfo.AccountName = TxtBoxName.Text.Trim().Substring(0, 50);
                                        }
                                        else
                                        {
                                            accountInfo.AccountName = TxtBoxName.Text.Trim();
                                        }
                                    }
                                    // Convert.ToInt16 accepts at most 32767. A larger or
                                    // non-numeric code is logged, and nAccountNum keeps its
                                    // earlier value.
                                    try
                                    {
                                        //恢复账套ACC_NO
                                        nAccountNum = Convert.ToInt16(accountInfo.AccountNum);
                                    }
                                    catch (Exception ex)
                                    {
                                        UIPLogManager.Log(ex.Message);
                                        UIPLogManager.Log(ex.StackTrace);
                                    }
                                    accountInfo.AccountPath = this.GetPath();
                                    string datasource1 = mgr.GetNewDsName(accountInfo.AccountNum);
                                    accountInfo.DsName = datasource1;
                                    accInfo = accountInfo;
                                    UIPLogManager.Log("恢复帐套：开始环境检查" + datasource1 + ":" + TempPath);
                                    
                                    try
                                    {
                                        UIPLogManager.Log("恢复帐套：开始恢复创建2" + datasource1 + ":" + TempPath);

                                        //添加恢复账套前置操作
                                        BeforeRestoreDBForCloudApp(datasource1);
                                        Dictionary<string, string> dicMsg = new Dictionary<string, string>();
                                        try
                                        {
                                            UIPLogManager.Log("恢复帐套路径" + TempPath);
                                            // For a backup with a CCBackupId, either the retail
                                            // alert text is set (when CCFunctions contains
                                            // "BCRetail"), or CCAccountUploadRestore restores the
                                            // retail data and returns key/value pairs for account
                                            // options. Any failure there is rethrown carrying only
                                            // its message.
                                            if (!string.IsNullOrWhiteSpace(accInfo.CCBackupId))
                                            {
                                                if (!string.IsNullOrWhiteSpace(accInfo.CCFunctions) && accInfo.CCFunctions.Contains("BCRetail"))
                                                {
                                                    string checkStr = "当前账套开通智慧零售, 零售数据不支持恢复!";
                                                    Label4.Text = "HideProcessBar();TalertOnServer('" + checkStr + "',5);";
                                                }
                                                else
                                                {
                                                    dicMsg = _sMRetailAccountService.CCAccountUploadRestore(TempPath, accInfo.CCBackupId, datasource, accInfo.AccountName, accInfo.TaxCate.ToString());
                                                }
                                            }
                                           
                                        }
                                        catch (Exception messageEx)
                                        {
                                            throw new Exception(messageEx.Message);
                                        }

                                        

                                        // The database restore, CreateAccount, the cloud
                                        // notification, the after-create work, the status update
                                        // and the multi-company step all use the new data source
                                        // datasource1.
                                        BackService.RestoreDatabaseForWebCreate(datasource1, backPath, TempPath, backName, "");
                                        AccountServer.CreateAccount(accountInfo);

                                        ServiceFactory.getService<ICloudAppService>().AfterRestoreAccount(accountInfo.DsName);

                                        BackService.AfterRestoreDatabaseForCreate(accountInfo);

                                        AccountServer.UpdateAccountStatus(accountInfo.DsName, accountInfo.VersionNum);

                                        //如果备份文件是本省的，做多公司相关的数据操作
                                        AddMultiCompanyClass(accountInfo.DsName);

                                        // Each returned key names an account option whose value is
                                        // overwritten in the new database. With no pairs,
                                        // UpdateUnOpenBCRetail is called on datasource1 instead.
                                        if (dicMsg.Count > 0)
                                        {
                                            foreach (var item in dicMsg.Keys)
                                            {
                                                IAccountOptionService accountOptionService = ServiceFactory.getService<IAccountOptionService>();
                                                AccInformationDTO accountOption = accountOptionService.GetAccountInfoByName(accountInfo.DsName, item);
                                                accountOption.Value = dicMsg[item];
                                                accountOptionService.UpdateAccInformation(accountInfo.DsName, accountOption, true);
                                            }
                                        }
                                        else
                                        {
                                            IAccountService accountService = ServiceFactory.getService<IAccountService>();
                                            accountService.UpdateUnOpenBCRetail(datasource1);
                                        }

                                        AfterRestore();

                                        _restoreSuccess = true;
                                        _accountNum = accountInfo.AccountNum;
                                        _accountName = accountInfo.AccountName;
                                        _accountVersion = accountInfo.VersionNum;
                                        _accountType = accountInfo.Version;
                                    }
                                    catch (System.Data.SqlClient.SqlException)
                                    {
                                        // A SqlException is reported as a database version
                                        // mismatch and returns without calling DeleteAccountDB.
                                        Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('恢复失败，数据库版本不兼容，请检查SQL SERVER数据库版本！',5);";
                                        return;
                                    }
                                    catch (PlatformException sqlPlatEx)
                                    {
                                        UIPLogManager.Log("恢复帐套：" + sqlPlatEx.StackTrace);
                                        // AccountId was set to a new Guid above, so the condition
                                        // depends on datasource1 being non-empty. The
                                        // half-restored database is then dropped before the alert
                                        // is written.
                                        if ((accountInfo.AccountId) + string.Empty != string.Empty && datasource1 + string.Empty != string.Empty)
                                        {
                                            AccountServer.DeleteAccountDB(datasource1);
                                        }
                                        Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", sqlPlatEx.ErrorCode) + "',5);";
                                        return;
                                    }
                                    catch (Exception ex)
                                    {
                                        string strMsgMoban = ex.Message;
                                        UIPLogManager.Log("恢复帐套：" + ex.StackTrace);
                                        if ((accountInfo.AccountId) + string.Empty != string.Empty && datasource1 + string.Empty != string.Empty)
                                        {
                                            AccountServer.DeleteAccountDB(datasource1);
                                        }
                                        if (ex.Message.Contains("i_EAP_Account_01"))
                                        {
                                            strMsgMoban = string.Format("账套号{0}已经存在，请换个账套号。", accountInfo.AccountNum);
                                        }
                                        Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + strMsgMoban.Replace("\r\n", "").Replace(" ", "").Replace("\\", "\\\\").Replace("'", "\\'") + "',5);";
                                        return;
                                    }
                                }
                                else
                                {
                                    // Existing-account path. datasource was resolved at the top
                                    // from the incoming number, before nAccountNum could be
                                    // replaced with the backup's number, and the account row is
                                    // updated under nAccountNum.
                                    UIPLogManager.Log("恢复帐套：开始恢复创建3" + datasource + ":" + TempPath);
                                    accountInfo.DsName = datasource;
                                    accInfo = accountInfo;

                                    //添加恢复账套前置操作
                                    BeforeRestoreDBForCloudApp(datasource);

                                    BackService.RestoreDatabaseForWebCreate(datasource, backPath, TempPath, backName, "");
                                    AccountServer.UpdateAccount(nAccountNum.ToString(), accountInfo);
                                    ServiceFactory.getService<ICloudAppService>().AfterRestoreAccount(accountInfo.DsName);

                                    BackService.AfterRestoreDatabaseForCreate(accountInfo);

                                    AccountServer.UpdateAccountStatus(accountInfo.DsName, accountInfo.VersionNum);

                                    //如果备份文件是本省的，做多公司相关的数据操作
                                    AddMultiCompanyClass(accountInfo.DsName);

                                    AfterRestore();

                                    _restoreSuccess = true;
                                    _accountNum = accountInfo.AccountNum;
                                    _accountName = accountInfo.AccountName;
                                    _accountVersion = accountInfo.VersionNum;
                                    _accountType = accountInfo.Version;
                                }
                                if (!this.CurrentUser.IsAdmin)//非管理员	增加操作日志
                                {
                                    oprtLog.AddLog(BringType.Route, "SYS", "SYS0104", ResourceHelper.GetResourceValue("Account", "Account1406"), Status.Success, string.Empty, string.Empty);
                                }
                                // Only a completed restore reaches this cleanup, which deletes the
                                // extraction folder recursively and then the uploaded zip. The
                                // catches below delete only the zip.
                                if (Directory.Exists(TempPath))
                                {
                                    Directory.Delete(TempPath, true);
                                }
                                File.Delete(serverFilePath);

                                string msg = string.Empty;
                                msg = SetUserRule(accountInfo.DsName);
                                if (msg == null)
                                {
                                    msg = string.Empty;
                                }

                                if (ServiceFactory.getService<ICSPService>().CheckAccountHasOrg(accountInfo.DsName))
                                {
                                    msg = this.restorationSuccessCsp + msg;
                                }
                                else
                                {
                                    msg = this.restorationSuccess + msg;
                                }
                                // The alert shows restorationSuccess. Non-admins are sent to the
                                // login page when it closes; admins get a clickok handler that
                                // calls CloseWin(true).
                                if (CurrentUser.IsAdmin == false)
                                {
                                    Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + restorationSuccess + "',5);closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../login.html');}";
                                }
                                else
                                {
                                    Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + restorationSuccess + "',5);clickok=function(){ CloseWin(true); }";
                                }

                            }
                            catch (PlatformException platEx)
                            {
                                UIPLogManager.Log("恢复帐套：" + platEx.StackTrace);
                                try
                                {
                                    if (File.Exists(serverFilePath) == true)
                                    {
                                        File.Delete(serverFilePath);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    UIPLogManager.Log("恢复帐套：" + ex.StackTrace);
                                }
                                Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", platEx.ErrorCode) + "',5);";
                            }
                            catch (Exception ex)
                            {
                                UIPLogManager.Log("恢复帐套：" + ex.StackTrace);
                                try
                                {
                                    if (File.Exists(serverFilePath) == true)
                                    {
                                        File.Delete(serverFilePath);
                                    }
                                }
                                catch (Exception exx)
                                {
                                    UIPLogManager.Log(exx.Message);
                                    UIPLogManager.Log(exx.StackTrace);
                                }
                                Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ex.Message.Replace("'", "\\'") + "',5);";
                            }


                        }
                    }

                    else
                    {
                        // Separate database server. The session marks the location as remote, and
                        // a typed code and name (cut to 50 characters) replace the incoming ones.
                        // The upload is then saved under the site's Templates folder, with its
                        // path stored in session "TempPath".
                        TPContext.Current.Session["location"] = "remote";
                        TPContext.Current.Session["TempPath"] = string.Empty;
                        UIPLogManager.Log("恢复帐套：数据库服务器分离状态");
                        string strMsgPD = string.Empty;

                        string accountNumStr = accountNum;
                        if (this.TxtBoxCode.Text.Trim().Length > 0)
                        {
                            accountNumStr = this.TxtBoxCode.Text.Trim();
                        }

                        string accountNameStr = accountName;
                        if (this.TxtBoxName.Text.Trim().Length > 0)
                        {
                            if (this.TxtBoxName.Text.Trim().Length > 50)
                            {
                                accountNameStr = this.TxtBoxName.Text.Trim().Substring(0, 50);
                            }
                            else
                            {
                                accountNameStr = this.TxtBoxName.Text.Trim();
                            }
                        }
                        try
                        {
                            // Request.MapPath("~") is the site root. The saved file is tempFile in
                            // its Templates subfolder.
                            tempPath = Request.MapPath("~") + "\\Templates\\" + tempFile;

                            try
                            {
                                this.localFileUpload.SaveAs(tempPath);
                                TPContext.Current.Session["TempPath"] = tempPath;
                            }
                            catch (Exception ex)
                            {
                                UIPLogManager.Log("恢复帐套：" + ex.StackTrace);
                                Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ex.Message.Replace("'", "\\'") + "',5);";
                                return;
                            }
                            string TempPath = System.Text.RegularExpressions.Regex.Replace(tempPath, ".zip", string.Empty);
                            // The backup info is read here from the saved file. CheckEnvirement
                            // reads info itself only when both number and name are null, so it
                            // reuses this object.
                            BackupFileAdditionalInfo accountInfo = accountUpdate.GetLocalBackupFileAdditionalInfo(tempPath, TempPath + "\\");
                            if (!CheckEnvirement(ref accountInfo, tempPath, TempPath, accountName))
                            {
                                if (!string.IsNullOrEmpty(HiddenFileName.Value))
                                {
                                    TPContext.Current.Session.Add("databaseName", accountInfo.DsName);
                                    TPContext.Current.Session.Add("tempFile", TempPath);
                                    TPContext.Current.Session.Add("backName", tempFile);
                                    TPContext.Current.Session.Add("accountInfo", accountInfo);
                                    TPContext.Current.Session.Add("temNum", nAccountNum);
                                    TPContext.Current.Session.Add("tempPath", tempPath);
                                    TPContext.Current.Session.Add("IsRestoreAfterRefresh", true);
                                    TPContext.Current.Session.Add("IsNew", RButtNew.Checked);
                                }
                                _defaultAccNum = accountInfo.AccountNum;
                                return;
                            }
                            _defaultAccNum = accountInfo.AccountNum;

                            if (accountNameStr.Length == 0)
                            {
                                accountNumStr = accountInfo.AccountNum;
                                accountNameStr = accountInfo.AccountName;
                            }
                            Ufida.T.EAP.Login.AccountManager mgrt = new Ufida.T.EAP.Login.AccountManager();
                            // In this path a new data source name is generated for the number in
                            // both new and cover modes. RestoreDatabaseForCreate receives
                            // RButtNew.Checked as its last argument.
                            string datasource1 = mgrt.GetNewDsName(accountNumStr);
                            accountInfo.DsName = datasource1;
                            this.accInfo = accountInfo;
                            System.IO.Stream file = new System.IO.FileStream(@tempPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                            UIPLogManager.Log("开始恢复帐套：BackService.RestoreDatabaseForCreate");

                           BeforeRestoreDBForCloudApp(datasource1);
                            Dictionary<string, string> dicMsg = new Dictionary<string, string>();
                            try
                            {
                                if (!string.IsNullOrWhiteSpace(accountInfo.CCBackupId))
                                {
                                    if (!string.IsNullOrWhiteSpace(accountInfo.CCFunctions) && accountInfo.CCFunctions.Contains("BCRetail"))
                                    {
                                        string checkStr = "当前账套开通智慧零售, 零售数据不支持恢复!";
                                        Label4.Text = "HideProcessBar();TalertOnServer('" + checkStr + "',5);";
                                    }
                                    else
                                    {
                                        dicMsg = _sMRetailAccountService.CCAccountUploadRestore(TempPath, accountInfo.CCBackupId, datasource, accountInfo.AccountName, accountInfo.TaxCate.ToString());
                                    }
                                }
                                
                            }
                            catch (Exception messageEx)
                            {
                                throw new Exception(messageEx.Message);
                            }
                            // The stream opened above is passed to the restore with tempFile as
                            // its file name, then flushed and closed after the call returns.
                            BackService.RestoreDatabaseForCreate(datasource1, file, tempFile, accountNumStr, accountNameStr, this.RButtNew.Checked);

                            //恢复完毕，提交流的内容。
                            file.Flush();
                            file.Close();

                            ServiceFactory.getService<ICloudAppService>().AfterRestoreAccount(accountInfo.DsName);

                            BackService.AfterRestoreDatabaseForCreate(accountInfo);

                            AccountServer.UpdateAccountStatus(accountInfo.DsName, accountInfo.VersionNum);

                            // The saved zip is deleted once the restore and the follow-up account
                            // calls have returned.
                            File.Delete(tempPath);

                            //如果备份文件是本省的，做多公司相关的数据操作
                            AddMultiCompanyClass(accountInfo.DsName);

                            // Same option handling as the local new-account path: returned pairs
                            // overwrite account options, and with none, UpdateUnOpenBCRetail runs
                            // on datasource1.
                            if (dicMsg.Count > 0)
                            {
                                foreach (var item in dicMsg.Keys)
                                {
                                    IAccountOptionService accountOptionService = ServiceFactory.getService<IAccountOptionService>();
                                    AccInformationDTO accountOption = accountOptionService.GetAccountInfoByName(accountInfo.DsName, item);
                                    accountOption.Value = dicMsg[item];
                                    accountOptionService.UpdateAccInformation(accountInfo.DsName, accountOption, true);
                                }
                            }
                            else
                            {
                                IAccountService accountService = ServiceFactory.getService<IAccountService>();
                                accountService.UpdateUnOpenBCRetail(datasource1);
                            }

                            AfterRestore();

                            string msg = string.Empty;
                            msg = SetUserRule(accountInfo.DsName);
                            if (msg == null)
                            {
                                msg = string.Empty;
                            }

                            if (ServiceFactory.getService<ICSPService>().CheckAccountHasOrg(accountInfo.DsName))
                            {
                                msg = this.restorationSuccessCsp + msg;
                            }
                            else
                            {
                                msg = this.restorationSuccess + msg;
                            }

                            _restoreSuccess = true;
                            _accountNum = accountInfo.AccountNum;
                            _accountName = accountInfo.AccountName;
                            _accountVersion = accountInfo.VersionNum;
                            _accountType = accountInfo.Version;

                        }
                        catch (Exception ex)
                        {
                            UIPLogManager.Log("开始恢复帐套：" + ex.StackTrace);
                            // Any failure in the remote path ends with the exception message as
                            // the alert, with apostrophes escaped.
                            Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ex.Message.Replace("'", "\\'") + "',5);";
                            return;
                        }

                        //恢复账套提示信息

                        if (this.CurrentUser.IsAdmin == false)
                        {
                            Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + this.restorationSuccess + "',5);closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../Login.html');}";
                        }
                        else
                        {
                            Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + this.restorationSuccess + "',5);clickok=function(){ CloseWin(true); }";
                        }

                    }
                }
                else
                {
                    // Reached for a file whose extension is not exactly ".zip".
                    Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + noIdentifyFailed + "',5);";
                    return;
                }
            }
            else
            {
                Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + noIdentifyFailed + "',5);";
                return;
            }
        }

        #endregion

        #region 恢复同名账套

        /// <summary>
        /// 恢复同名账套
        /// </summary>
        private void RestoreByRecoverTheSameNameAccount()
        {
            // Finishes a same-number restore parked in session by the upload branch. It reads the
            // eight keys and picks a new data source name when the parked flag says new account,
            // or the existing one for the backup's number otherwise. It then restores locally from
            // the extracted folder, or remotely by streaming the saved zip. Any failure is only
            // logged before ClearSession, so no alert is set in that case.
            try
            {
                // Each value is read with ToString, so a key missing from session throws and sends
                // the method straight to its catch.
                string datasource = TPContext.Current.Session["databaseName"].ToString();
                string TempPath = TPContext.Current.Session["tempFile"].ToString();
                string backName = TPContext.Current.Session["backName"].ToString();
                BackupFileAdditionalInfo accInfom = TPContext.Current.Session["accountInfo"] as BackupFileAdditionalInfo;
                string temNum = TPContext.Current.Session["temNum"].ToString();
                string tempPath = TPContext.Current.Session["tempPath"].ToString();
                bool IsNew = TPContext.Current.Session["IsNew"] != null && Convert.ToBoolean(TPContext.Current.Session["IsNew"].ToString());

                Ufida.T.EAP.Login.AccountManager mgr = new Ufida.T.EAP.Login.AccountManager();

                // IsNew is the RButtNew state saved when the restore was parked, not the current
                // radio state.
                if (IsNew)
                {
                    datasource = mgr.GetNewDsName(accInfom.AccountNum);
                }
                else
                {
                    datasource = mgr.GetDsName(accInfom.AccountNum);
                }

                // Page_Load reloaded accInfo from session, so when it is present both objects get
                // the resolved name that AfterRestore reads.
                if (this.accInfo != null)
                {
                    accInfom.DsName = datasource;
                    this.accInfo.DsName = datasource;
                }

                UIPLogManager.Log("恢复帐套：开始恢复创建1" + datasource + ":" + TempPath);
                string msg = string.Empty;
                if (IsLocal())
                {

                    //添加恢复账套前置操作
                    BeforeRestoreDBForCloudApp(datasource);


                    // In the local path the post processor runs right after the restore and before
                    // UpdateAccount. The remote path below instead runs the cloud hook, the
                    // after-create work and the status update.
                    BackService.RestoreDatabaseWithoutDel(datasource, TempPath, backName);
                    ServiceFactory.getService<IAccountService>().AccountProcessor(datasource, "restoreaccount", "operator");
                    AccountServer.UpdateAccount(accInfom.AccountNum, accInfom);
                }
                else
                {
                    // Remote path: the saved zip at tempPath is streamed to
                    // RestoreDatabaseForCreate together with the parked new-account flag.
                    System.IO.Stream file = new System.IO.FileStream(@tempPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                    UIPLogManager.Log("开始恢复帐套：BackService.RestoreDatabaseForCreate");

                    //添加恢复账套前置操作
                    BeforeRestoreDBForCloudApp(datasource);

                    BackService.RestoreDatabaseForCreate(datasource, file, backName, accInfom.AccountNum, accInfom.AccountName, IsNew);

                    //恢复完毕，提交流的内容。
                    file.Flush();
                    file.Close();

                    ServiceFactory.getService<ICloudAppService>().AfterRestoreAccount(accInfom.DsName);

                    BackService.AfterRestoreDatabaseForCreate(accInfom);

                    AccountServer.UpdateAccountStatus(datasource, accInfom.VersionNum);
                }
                // The saved zip is removed on both the local and the remote path once the restore
                // returns.
                File.Delete(tempPath);
                AfterRestore();

                msg = SetUserRule(accInfom.DsName);
                if (msg == null)
                {
                    msg = string.Empty;
                }
                if (ServiceFactory.getService<ICSPService>().CheckAccountHasOrg(datasource))
                {
                    msg = this.restorationSuccessCsp + msg;
                }
                else
                {
                    msg = this.restorationSuccess + msg;
                }
                if (CurrentUser.IsAdmin == false)
                {
                    Label4.Text = "HideProcessBar('" + accInfom.AccountName + "');TalertOnServer('" + restorationSuccess + "',5);closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../login.html');}";
                }
                else
                {
                    Label4.Text = "HideProcessBar('" + accInfom.AccountName + "');TalertOnServer('" + restorationSuccess + "',5);clickok=function(){ CloseWin(true); }";
                }
            }
            catch (Exception EX)
            {
                UIPLogManager.Log(EX.Message);
                UIPLogManager.Log(EX.StackTrace);

                //出错时，清除Session。
                ClearSession();
            }
        }

        #endregion

        /// <summary>
        /// 校验帐套文件环境
        /// </summary>
        /// <param name="accountInfo">备份文件的账套信息</param>
        /// <param name="tempPath">备份文件路径</param>
        /// <param name="tempFile">备份文件解压目录</param>
        /// <param name="accountName">账套名称</param>
        /// <param name="isDeleteBackupFile">校验失败时是否删除备份文件</param>
        private bool CheckEnvirement(ref BackupFileAdditionalInfo accountInfo, string tempPath, string tempFile, string accountName, bool isDeleteBackupFile = true)
        {
            try
            {
                // Info is read only when both number and name are null, so callers that pass info
                // they already read keep it. A null result throws the Account1443 text, which the
                // catch below turns into an alert.
                if (accountInfo.AccountNum == null && accountInfo.AccountName == null)
                {
                    accountInfo = accountUpdate.GetBackupFileAdditionalInfo(tempPath, tempFile + "\\", "");
                }
                if(accountInfo == null)
                {
                    throw new Exception(ResourceHelper.GetResourceValue("Account", "Account1443"));
                }
            }
            catch (PlatformException platEx)
            {
                try
                {
                    if (isDeleteBackupFile == true && File.Exists(tempPath) == true)
                    {
                        File.Delete(tempPath);
                    }
                    if (Directory.Exists(tempFile) == true)
                    {
                        // Directory.Delete without the recursive flag removes only an empty
                        // folder. Any failure in this cleanup is logged.
                        Directory.Delete(tempFile);
                    }
                }
                catch (Exception ex)
                {
                    UIPLogManager.Log(ex.Message);
                    UIPLogManager.Log(ex.StackTrace);
                }
                Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", platEx.ErrorCode) + "',5);";
                return false;
            }
            catch (Exception ex)
            {
                try
                {
                    if (isDeleteBackupFile == true && File.Exists(tempPath) == true)
                    {
                        File.Delete(tempPath);
                    }
                    if (Directory.Exists(tempFile) == true)
                    {
                        Directory.Delete(tempFile);
                    }
                }
                catch (Exception exx)
                {
                    UIPLogManager.Log(exx.Message);
                    UIPLogManager.Log(exx.StackTrace);
                }
                Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ex.Message.Replace("\r\n", "").Replace(" ", "").Replace("\\", "\\\\").Replace("'", "\\'") + "',5);";
                return false;
            }

            bool b = false;
            // The product policy decides whether a backup of one version type may be restored into
            // the current user's version type.
            IProductPolicy productPolicy = ServiceFactory.getService<IProductPolicy>();
            try
            {
                // The backup's Version must name a VersionTypeEnum member. A parse or policy
                // failure is logged and leaves b false, which refuses the file with Account1444.
                VersionTypeEnum backupFileVersion = (VersionTypeEnum)Enum.Parse(typeof(VersionTypeEnum), accountInfo.Version);
                b = productPolicy.CanRestore(backupFileVersion, this.CurrentUser.VersionType);
            }
            catch (Exception ex)
            {
                UIPLogManager.Log(ex.Message);
                UIPLogManager.Log(ex.StackTrace);
            }
            if (!b)
            {
                try
                {
                    if (isDeleteBackupFile == true && File.Exists(tempPath) == true)
                    {
                        File.Delete(tempPath);
                    }
                    if (Directory.Exists(tempFile) == true)
                    {
                        Directory.Delete(tempFile);
                    }
                }
                catch (Exception ex)
                {
                    UIPLogManager.Log(ex.Message);
                    UIPLogManager.Log(ex.StackTrace);
                }
                Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1444") + "',5);";
                return false;
            }

            string verNum = Ufida.T.EAP.Login.AccountManager.GetPatchVersionNum();
            // A backup version "13.0" against an installed "12.5" compares greater and is refused
            // with Account14531, which shows the backup's version.
            if (string.Compare(accountInfo.VersionNum, verNum) > 0)
            {
                Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + string.Format(ResourceHelper.GetResourceValue("Account", "Account14531"), accountInfo.VersionNum) + "',5);";
                return false;
            }

            // A non-admin may restore only a backup whose account number, account type and data
            // source all match the session user. Any mismatch, missing info or error gives
            // Account1445.
            if (!this.CurrentUser.IsAdmin)
            {
                try
                {
                    if (accountInfo != null)
                    {
                        if (this.CurrentUser.AccountNum != accountInfo.AccountNum
                        || (this.CurrentUser.AccountType != accountInfo.AccountType)
                        || this.CurrentUser.DataSource != accountInfo.DsName)
                        {
                            try
                            {
                                if (isDeleteBackupFile == true && File.Exists(tempPath) == true)
                                {
                                    File.Delete(tempPath);
                                }
                                if (Directory.Exists(tempFile) == true)
                                {
                                    Directory.Delete(tempFile);
                                }
                            }
                            catch (Exception ex)
                            {
                                UIPLogManager.Log(ex.Message);
                                UIPLogManager.Log(ex.StackTrace);
                            }
                            Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1445") + "',5);";
                            return false;
                        }
                    }
                    else
                    {
                        try
                        {
                            if (isDeleteBackupFile == true && File.Exists(tempPath) == true)
                            {
                                File.Delete(tempPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            UIPLogManager.Log(ex.Message);
                            UIPLogManager.Log(ex.StackTrace);
                        }
                        Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1445") + "',5);";
                        return false;
                    }
                }
                catch
                {
                    try
                    {
                        if (isDeleteBackupFile == true && File.Exists(tempPath) == true)
                        {
                            File.Delete(tempPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        UIPLogManager.Log(ex.Message);
                        UIPLogManager.Log(ex.StackTrace);
                    }
                    Label4.Text = "HideProcessBar('" + accountName.Replace("'", "\\'") + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1445") + "',5);";
                    return false;
                }
            }
            this.accInfo = accountInfo;
            // Before the confirm prompt, HiddenFileName keeps the temp path; the upload branches
            // test it to decide whether to park state in session. The prompt's OK handler shows
            // the process bar and calls RestoreAccount with the backup's number and name. Its
            // cancel handler calls RestoreChoose.ClearSession.
            if (this.RButtNew.Checked && this.CurrentUser.IsAdmin && string.IsNullOrEmpty(this.TxtBoxCode.Text) && this.AccountServer.CheckIfExistAccount(accountInfo.AccountNum))
            {
                this.HiddenFileName.Value = tempPath;
                this.Label4.Text = "HideProcessBar('" + accountInfo.AccountNum + "');TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1458") + "',1);clickok=function(){    var div = document.getElementById('ProcessBar');div.style.display = '';div.style.visibility = 'visible';RestoreAccount('" + accountInfo.AccountNum + "','" + accountInfo.AccountName + "')};clickcancel=function(){ RestoreChoose.ClearSession(); return false;};";
                int i = this.localFileUpload.Controls.Count;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 清空Session
        /// </summary>
        [AjaxPro.AjaxMethodAttribute]
        public void ClearSession()
        {
            // Removes the eight session keys that park a same-number restore, each only if
            // present. It is called from the confirm prompt's cancel handler and from
            // RestoreByRecoverTheSameNameAccount on failure.
            if (TPContext.Current.Session["databaseName"] != null)
            {
                TPContext.Current.Session.Remove("databaseName");
            }
            if (TPContext.Current.Session["tempFile"] != null)
            {
                TPContext.Current.Session.Remove("tempFile");
            }
            if (TPContext.Current.Session["backName"] != null)
            {
                TPContext.Current.Session.Remove("backName");
            }
            if (TPContext.Current.Session["accountInfo"] != null)
            {
                TPContext.Current.Session.Remove("accountInfo");
            }
            if (TPContext.Current.Session["temNum"] != null)
            {
                TPContext.Current.Session.Remove("temNum");
            }
            if (TPContext.Current.Session["tempPath"] != null)
            {
                TPContext.Current.Session.Remove("tempPath");
            }
            if (TPContext.Current.Session["IsRestoreAfterRefresh"] != null)
            {
                TPContext.Current.Session.Remove("IsRestoreAfterRefresh");
            }
            if (TPContext.Current.Session["IsNew"] != null)
            {
                TPContext.Current.Session.Remove("IsNew");
            }
        }

        /// <summary>
        /// 选择列表中的账套
        /// </summary>
        /// <param name="accountNum"></param>
        private void SelectItem(string accountNum)
        {
            if (this.ddlAccount.EnumItems == null)
            {
                return;
            }
            accountNum = accountNum.PadLeft(3, '0');
            foreach (EnumItem item in this.ddlAccount.EnumItems)
            {
                if (item.Id == accountNum)
                {
                    this.ddlAccount.Value = item.Id;
                    this.ddlAccount.Text = item.Name;
                    return;
                }
            }
        }

        /// <summary>
        /// 返回磁盘剩余空间
        /// </summary>
        /// <param name="pathRoot">驱动器盘符名称</param>
        /// <returns></returns>
        private ulong GetDiskLeftSpace(string pathRoot)
        {
            string DiskName = pathRoot.ToLower();
            ulong leftSpace = 0;
            ManagementClass cimobject1 = new ManagementClass("Win32_LogicalDisk");
            // GetInstances enumerates every logical disk; the loop stops at the first match.
            ManagementObjectCollection moc1 = cimobject1.GetInstances();
            foreach (ManagementObject mo1 in moc1)
            {
                if (mo1["Name"] != null && DiskName.Contains(mo1["Name"].ToString().ToLower()))
                {
                    leftSpace = (ulong)mo1["FreeSpace"];
                    break;
                }
            }
            return leftSpace;
        }

        /// <summary>
        /// 得到系统盘符
        /// </summary>
        /// <returns></returns>
        private string GetSysDisk()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.System);
        }

        /// <summary>
        /// 配置文件路径
        /// </summary>
        private string GetPath()
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            dt = BackService.GetConfigTable();

            string accountPath = Ufida.T.EAP.Login.AccountManager.GPath;
            if (dt.Rows.Count > 0)
            {
                if (!Convert.ToBoolean(dt.Rows[0]["IsLocal"]))
                {
                    IAccount server = ServiceFactory.getService<IAccount>();
                    string databaseServer = Convert.ToString(dt.Rows[0]["DatabaseServer"]);
                    accountPath = server.GetRemoteDBDataPath(databaseServer);
                }
            }


            return accountPath;
        }

        /// <summary>
        /// 账套数超过上限
        /// </summary>
        /// <returns>账套数超过上限正确返回True</returns>
        private bool IsAccountOver()
        {
            bool isOver = ServiceFactory.getService<IAccountService>().IsAccountExcessive(false);
            if (isOver)
            {
                string strMsg = ResourceHelper.GetResourceValue("Account", "Account1476");
                UIPLogManager.Log(strMsg);
                Label4.Text = "HideProcessBar();TalertOnServer('" + strMsg + "',5);";
            }
            return isOver;
        }

        /// <summary>
        /// True only for a logged-in user who is an admin or an account admin. Every AjaxPro method
        /// that checks it throws SessionException otherwise.
        /// </summary>
        private bool IsLoginAndAdmin()
        {
            if (CurrentUser.IsLogin == false || (CurrentUser.IsAccountAdmin == false && CurrentUser.IsAdmin == false))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads IsLocal from the first row of the backup config table. A null or empty table
        /// counts as local.
        /// </summary>
        private bool IsLocal()
        {
            DataTable table = ServiceFactory.getService<IBack>().GetConfigTable();
            bool isLocal = true;
            if (table != null && table.Rows.Count > 0)
            {
                isLocal = Convert.ToBoolean(table.Rows[0]["IsLocal"]);
            }
            return isLocal;
        }

        #endregion

        #region AjaxPro所调用

        /// <summary>
        /// 检查系统盘是否有足够空间进行恢复
        /// </summary>
        /// <returns>如果空间够正确返回True</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public bool CheckSysDiskSpace()
        {
            // Only a local database needs at least 100 MiB (104,857,600 bytes) free on the system
            // drive. With a separate database server the answer is always true.
            if (IsLoginAndAdmin() == false)
            {
                throw new SessionException();
            }

            string strTemp = GetSysDisk();
            if (IsLocal())
            {
                if (GetDiskLeftSpace(System.IO.Path.GetPathRoot(strTemp)) < 100 * 1024 * 1024)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 清除会话数据
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public bool UnRegisterPage()
        {
            // Signs the user out. The online-status record, the user's mutex entries, the skin,
            // the login registration and forms authentication are cleared, and then the session
            // keys are removed. Any exception is logged and reported as false.
            if (IsLoginAndAdmin() == false)
            {
                throw new SessionException();
            }
            bool isSucced = true;
            try
            {
                // The online-status record is removed using the user's SessionID before the
                // session itself is emptied.
                IMutex objMutex = (IMutex)ServiceFactory.getService();
                UserOnlineStatusHelp.DeleteUserOnlineInfBySessionId(Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.SessionID);
                objMutex.ClearApplyAsUser();
                TPContext.Current.Session["Skin"] = null;
                ServiceFactory.getService<ILogin>().UnRegister();
                System.Web.Security.FormsAuthentication.SignOut();
                foreach (var key in Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session.Keys)
                {
                    Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session.Remove(Convert.ToString(key));
                }
                if (TPContext.Current.Session["TempPath"] != null)
                {
                    string tempPath = TPContext.Current.Session["TempPath"].ToString();
                    if (File.Exists(tempPath) == true)
                    {
                        File.Delete(tempPath);
                    }
                    string tempFile = System.Text.RegularExpressions.Regex.Replace(tempPath, ".zip", string.Empty);
                    if (Directory.Exists(tempFile) == true)
                    {
                        Directory.Delete(tempFile, true);
                    }
                }
            }
            catch (System.Exception ex)
            {
                isSucced = false;
                UIPLogManager.Log(ex.Message);
                UIPLogManager.Log(ex.StackTrace);
            }
            return isSucced;
        }

        /// <summary>
        /// 删除备份记录
        /// </summary>
        /// <param name="backPath">备份路径</param>
        /// <param name="accountName">账套名</param>
        /// <param name="backName">备份文件名</param>
        /// <returns>删除成功正确返回True</returns>
        [AjaxPro.AjaxMethod]
        public bool DeleteBackUp(string backPath, string accountName, string backName)
        {
            // Deletes a server backup through BackService. Failures are logged and reported as
            // false rather than thrown.
            if (IsLoginAndAdmin() == false)
            {
                throw new SessionException();
            }
            try
            {
                BackService.DeleteBackup(backPath, accountName, backName);
                return true;
            }
            catch (Exception ex)
            {
                UIPLogManager.Log(ex.Message);
                UIPLogManager.Log(ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 删除云备份记录
        /// </summary>
        /// <param name="backPath">备份路径</param>
        /// <param name="accountName">账套名</param>
        /// <param name="backName">备份文件名</param>
        /// <returns>删除成功正确返回True</returns>
        [AjaxPro.AjaxMethod]
        public bool DeleteOssBackUp(string backPath, string accountName, string backName)
        {
            // Uses a fresh IBack from the factory rather than the cached BackService property.
            if (IsLoginAndAdmin() == false)
            {
                throw new SessionException();
            }
            try
            {
                UIPLogManager.Log("开始删除备份");
                ServiceFactory.getService<IBack>().DeleteOssBackUp(backPath, accountName, backName);
                UIPLogManager.Log("备份删除完成");
                return true;
            }
            catch (Exception ex)
            {
                UIPLogManager.Log(ex.Message);
                UIPLogManager.Log(ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 检查账套是否存在
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="backPath">账套备份文件路径</param>
        /// <returns>账套号</returns>
        [AjaxPro.AjaxMethod]
        public string CheckAccount(string backPath, string fileName)
        {
            // Builds the same folder path as ResoreByBackPath but always adds ".zip" for the
            // source file. It returns the backup's account number only when that account already
            // exists, and null otherwise. Unreadable info throws the Account1443 text to the
            // caller.
            if (IsLoginAndAdmin() == false)
            {
                throw new SessionException();
            }
            string filePath = (backPath.EndsWith("\\") ? backPath : backPath + "\\") + fileName;
            string orgPath = filePath + ".zip";
            // No zid is available here, so an empty string is passed.
            BackupFileAdditionalInfo accInfom = accountUpdate.GetBackupFileAdditionalInfo(orgPath, filePath + "\\", "");
            if (accInfom == null)
            {
                throw new Exception(ResourceHelper.GetResourceValue("Account", "Account1443"));
            }
            if (AccountServer.CheckIfExistAccount(accInfom.AccountNum))
            {
                return accInfom.AccountNum;
            }
            return null;
        }

        /// <summary>
        /// 检查账套号是否存在
        /// </summary>
        /// <param name="accountNum">账套号</param>
        /// <returns>true正确</returns>
        [AjaxPro.AjaxMethod]
        public bool CheckAccountNum(string accountNum)
        {
            // Also called from the server restore paths, so the admin check applies there as well.
            if (IsLoginAndAdmin() == false)
            {
                throw new SessionException();
            }
            return AccountServer.CheckIfExistAccount(accountNum);
        }

        /// <summary>
        /// 关闭时清除互斥信息
        /// </summary>
        /// <param name="mnuCode"></param>
        /// <param name="requestUrl"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public bool ClearMutexAsClose(string mnuCode, string requestUrl)
        {
            // With the cover radio checked, the logout is scoped to the account in
            // ddlAccount.Value; otherwise only the task id and menu code are used. Any error gives
            // false.
            bool cleared = true;
            try
            {
                IMutex mutex = (IMutex)ServiceFactory.getService();
                string taskId = this.curMutexUrl;
                if (this.rdoCoverAccount != null && this.rdoCoverAccount.Checked == true)
                {
                    if (this.rdoCoverAccount.Checked == true)
                    {
                        mutex.LogoutFunction(taskId, ddlAccount.Value, mnuCode);
                    }
                }
                else
                {
                    mutex.LogoutFunction(taskId, mnuCode);
                }
            }
            catch
            {
                cleared = false;
            }
            return cleared;
        }

        /// <summary>
        /// Account-specific variant used by ResoreByBackPath's finally block. It carries no
        /// AjaxMethod attribute, so AjaxPro does not expose it to client script.
        /// </summary>
        public bool ClearMutexAsClose(string mnuCode, string accNum, string requestUrl)
        {
            bool cleared = true;
            try
            {
                IMutex mutex = (IMutex)ServiceFactory.getService();
                string taskId = this.curMutexUrl;
                mutex.LogoutFunction(taskId, accNum, mnuCode);
            }
            catch
            {
                cleared = false;
            }
            return cleared;
        }

        /// <summary>
        /// 检查账套+作业互斥。
        /// </summary>
        /// <param name="accNum">帐套号</param>
        /// <param name="url">菜单或任务TAG</param>
        /// <param name="functionTag">菜单编号</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public string CheckMutex(string url, string accNum, string functionTag)
        {
            // Normalises the account number through Int16, then runs CheckUserFunction for the
            // SYS0104 menu and registers the function. It returns the MutexException message,
            // another error's message, or an empty string on success.
            IMutex mutex = ServiceFactory.getService() as IMutex;
            try
            {
                try
                {
                    // "007" becomes "7". Non-numeric text stays as given, and the conversion error
                    // is only logged.
                    accNum = Convert.ToInt16(accNum).ToString();
                }
                catch (Exception ex)
                {
                    UIPLogManager.Log(ex.Message);
                    UIPLogManager.Log(ex.StackTrace);
                }
                if (string.Compare(functionTag, "SYS0104", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    mutex.CheckUserFunction(accNum);
                }
                string taskId = this.curMutexUrl;
                mutex.RegisterFunction(taskId, accNum, functionTag);
            }
            catch (MutexException mutextEx)
            {
                return mutextEx.MutexMessage;
            }
            catch (Exception ex1)
            {
                return ex1.Message;
            }
            return "";
        }

        /// <summary>
        /// 登出作业。
        /// </summary>
        /// <param name="accNum">帐套号</param>
        /// <param name="url">菜单或任务TAG</param>
        /// <param name="functionTag">菜单编号</param>
        [AjaxPro.AjaxMethod]
        public void LogOutFunction(string url, string accNum, string functionTag)
        {
            // Normalises the number the same way as CheckMutex, then logs the function out for
            // that account. A null mutex service does nothing.
            IMutex mutex = ServiceFactory.getService() as IMutex;
            if (mutex != null)
            {
                try
                {
                    accNum = Convert.ToInt16(accNum).ToString();
                }
                catch (Exception ex)
                {
                    UIPLogManager.Log(ex.Message);
                    UIPLogManager.Log(ex.StackTrace);
                }
                string taskId = this.curMutexUrl;
                mutex.LogoutFunction(taskId, accNum, functionTag);
            }
        }

        /// <summary>
        /// Passes the path to IVersionUpdate and returns its integer code unchanged. Only admins
        /// and account admins may call it.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public int CheckFileIsValidate(string serverFilePath)
        {
            if (IsLoginAndAdmin() == false)
            {
                throw new SessionException();
            }
            IVersionUpdate versionUpdate = Ufida.T.EAP.Aop.ServiceFactory.getService<IVersionUpdate>();
            return versionUpdate.CheckFileIsValidate(serverFilePath);
        }
        #endregion

        #region 恢复账套-后置处理
        /// <summary>
        /// Common steps after any restore. The log backup path is reset, and the app store and
        /// cloud app after-restore hooks run with failures only logged. For a non-admin, the
        /// session user, the voucher helper and the account option and privilege caches are
        /// refreshed. Cloud enterprise sync comes last.
        /// </summary>
        private void AfterRestore()
        {

            // accInfo.DsName is read first, so accInfo must already hold the restored account.
            string dataSource = this.accInfo.DsName;

            // 更新或者初始化日志存放位置
            ServiceFactory.getService<IOperationLogService>().ResetLogBakPathAuto(dataSource);
           

            IAppStoreService appStoreService = ServiceFactory.getService<IAppStoreService>();
            //恢复账套后增加恢复应用注册表信息
            try
            {
                // An empty data source returns from the method here, skipping the hooks, the cache
                // refresh and the cloud enterprise sync.
                if (this.accInfo == null || string.IsNullOrEmpty(dataSource))
                {
                    UIPLogManager.Log("恢复帐套：恢复账套后置操作出错 AccountName为空");
                    return;
                }
                else
                {
                    appStoreService.AfterRecoveryAccount(dataSource);
                    UIPLogManager.Log("恢复帐套：恢复账套后置操作 AccountName:" + this.accInfo.AccountName);
                    AfterRestoreDBForCloudApp(dataSource);
                }
            }
            catch (Exception ex)
            {
                UIPLogManager.Log("恢复帐套：恢复账套后置操作失败 AccountName:" + this.accInfo.AccountName + "\r\n" + ex.Message);
            }
            UserInfo curUser = this.CurrentUser;
            if (!curUser.IsAdmin)
            {
                AjaxEnumService.Refresh();
                // OpenCloudAppState is reset to 0 before SetSession writes the user back.
                curUser.OpenCloudAppState = 0;
                ServiceFactory.getService<IAccount>().SetSession(curUser);
                VoucherHelper.Refresh();
                ServiceFactory.getService<IAccountOptionService>().ClearAccountInfoCache(this.accInfo.DsName);
                ServiceFactory.getService<IPrivilegeCacheService>().ClearPrivilegeCache(this.accInfo.DsName);
            }

            // Runs for admins and non-admins alike once the data source is known.
            ServiceFactory.getService<IAccountService>().CheckAndSyncCloudEnterprise(dataSource, null, "");

        }
        #endregion

        #region 恢复账套前置操作
        /// <summary>
        /// 恢复账套前置操作
        /// 这里用于调用云应用的恢复前置方法,如调用E+的前置恢复
        /// </summary>
        private void BeforeRestoreDBForCloudApp(string dataSource)
        {
            // Calls the cloud apps' before-restore hook only when overwriting (cover radio visible
            // and checked) or when both radios are hidden. The hook receives accInfo.DsName rather
            // than the dataSource argument, so callers set accInfo first. Its failure is logged
            // and the restore continues.
            if ((rdoCoverAccount.Visible && rdoCoverAccount.Checked)
                || (!rdoCoverAccount.Visible && !RButtNew.Visible))
            {
                ICloudAppService service = ServiceFactory.getService<ICloudAppService>();
                try
                {
                    service.BeforeRestoreAccount(accInfo.DsName);
                }
                catch (Exception ex)
                {
                    UIPLogManager.Log(ex.Message);
                }
            }
        }

        /// <summary>
        /// 恢复账套后置操作
        /// 这里用于调用云应用的恢复后置方法,如调用E+的后置恢复
        /// </summary>
        private void AfterRestoreDBForCloudApp(string dataSource)
        {
            // Same pattern as the before hook: accInfo.DsName is passed, and errors are only
            // logged.
            ICloudAppService service = ServiceFactory.getService<ICloudAppService>();
            try
            {
                service.AfterRestoreAccount(accInfo.DsName);
            }
            catch (Exception ex)
            {
                UIPLogManager.Log(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 是否已经分离数据库
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public bool IsDechRds()
        {
            // Reports from the account service whether the database is separated. Only admins and
            // account admins may call it.
            if (IsLoginAndAdmin() == false)
            {
                throw new SessionException();
            }
            return ServiceFactory.getService<IAccountService>().IsDechRds();
        }
    }
}
