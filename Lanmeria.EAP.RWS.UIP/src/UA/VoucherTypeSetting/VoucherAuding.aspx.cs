/*
 * Serves a dialog that lists voucher types in a grid and lets the user set, for each type, whether
 * it needs auditing, the isNeedGzqAudit flag, workflow approval and workflow e-mail. Page_PreLoad
 * builds the form, hidden fields, grid columns and buttons. On the first request Page_Load calls
 * ListLoad, which copies the service's audit table, turns its "1" flag columns into boolean grid
 * columns, reads extra flags from the comma-separated SysPropFields text and binds the grid; when
 * workflow is switched off, the workflow columns are hidden. The OK button calls the AjaxPro
 * method btnOK_Click, which reads the hidden field cv to pick an update mode, saves the affected
 * rows through the voucher type service, then refreshes, logs and returns a start-up script with a
 * message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.UIP.Base;
using DialogPageBase = Lanmeria.EAP.RWS.UIP.App_Code.DialogPageBase;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.EAP.UIP.ImportExport;
using Ufida.T.BAP.Util;
using Ufida.T.BAP.Base.Log;
using Ufida.T.UIP.Util;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.CommonLDGet;

using AjaxPro;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Lock.Interface;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.SM.AccountOption.Interface;

namespace Lanmeria.EAP.RWS.UIP.UA.VoucherTypeSetting
{
    public class VoucherAuding : DialogPageBase
    {
        /// <summary>
        /// Service used both to load the audit table in ListLoad and to save each row's flags in
        /// btnOK_Click_Inner.
        /// </summary>
        private IVoucherTypeService voucherTypeService = ServiceFactory.getService() as IVoucherTypeService;
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm form1
             = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm() { ID = "form1" };
        /// <summary>
        /// Container that Page_Load passes to HelpControl.PutContainer together with the current
        /// request URL.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl help
            = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("div") { ID = "help" };
        /// <summary>
        /// 工作流功能是否启用
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden isEableWFHidden
            = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden() { ID = "isEableWFHidden" };
        /// <summary>
        /// 单据审核流程模板
        /// </summary>
        private readonly TongGrid gridAudit = new TongGrid()
        {
            AutoKeepDtoState = true,
            ID = "gridAudit",
            Height = new Unit("410px"),
            SortOption = Smart.Web.UI.WebControls.SortOption.LocalFullSort,
            AllowSorting = false,
            Width = new Unit("760px"),
            ReadOnly = false
        };
        #region 隐藏字段
        /// <summary>
        /// Posted-back mode switch read by btnOK_Click_Inner: "AllClear", "AllChoose" or
        /// "clickCheckBox". It starts as "clickCheckBox", and ListLoad resets it to that value on
        /// every load, including when the table is empty.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden cv
            = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden() { ID = "cv", Value = "clickCheckBox" };
        #endregion
        #region 按钮

        /// <summary>
        /// Runs only the client function ChooseAll; returning false stops the browser from
        /// submitting the form. Page_Load and ListLoad keep this button hidden.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnAll = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btnAll",
            Text = "全选",
            OnClientClick = "ChooseAll();return false;"
        };
        /// <summary>
        /// Runs only the client function ClearAll and cancels the submit. It is hidden by Page_Load
        /// and ListLoad like btnAll.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnClear = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btnClear",
            Text = "全清",
            OnClientClick = "ClearAll(); return false;"
        };
        /// <summary>
        /// With UseSubmitBehavior off, the button does not act as a plain form submit. Its text and
        /// tooltip come from resources in Page_PreLoad, and ListLoad shows it only when the user
        /// holds the "Operation" privilege.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK = new Button()
        {
            CssClass = "btn_normal big",
            AccessKey = "o",
            ID = "btnOK",
            UseSubmitBehavior = false
        };
        /// <summary>
        /// Calls the client function BeforePageClose and returns false, so closing the dialog sends
        /// nothing to the server.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel = new Button()
        {
            CssClass = "btn_normal big",
            AccessKey = "c",
            ID = "btnCancel",
            OnClientClick = "BeforePageClose();return false;"
        };
        #endregion


        /// <summary>
        /// 单据审核
        /// </summary>
        protected override void Page_PreLoad()
        {
            // Adds the form, help container and workflow flag field before the grid, so they exist
            // before Page_Load writes into isEableWFHidden and the help container.
            AddControls(form1);
            AddControls(help);
            AddControls(isEableWFHidden);
            #region 订单类型集合
            // Each column's ColumnName must match a DataTable column that ListLoad creates or
            // keeps, because the grid binds cells by name. The Fluent calls set the header and
            // title from the SM resource set.
            this.gridAudit.Columns.Add(new TextBoxColumn() { ColumnName = "supMenuName", Width = new Unit("80px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "supMenuName", ReadOnly = true, OnValueChange = "", RefDataSource = "", RefLinkField = "" }
                        .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_SupName")).Fluent(o => o.Title = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_SupName")));
            this.gridAudit.Columns.Add(new TextBoxColumn() { ColumnName = "Name", Width = new Unit("141px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "Name", ReadOnly = true, OnValueChange = "", RefDataSource = "", RefLinkField = "" }
                        .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_Name")).Fluent(o => o.Title = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_Name")));
            // Each CheckBox column names a client handler in OnClientClick. Page_Load later
            // replaces this column's header with text that has a select-all checkbox in it.
            this.gridAudit.Columns.Add(new CheckBoxColumn() { ColumnName = "isNeedAudit_b", Width = new Unit("80px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "isNeedAudit_b", RefDataSource = "", RefLinkField = "", EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center, OnClientClick = "ClickCheckBox", ReadOnly = false, AllowSorting = false }
                    .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsNeedAudit")).Fluent(o => o.Title = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsNeedAudit")));
            // Hidden column; ListLoad fills it with the same value as isNeedAudit_b.
            this.gridAudit.Columns.Add(new CheckBoxColumn() { ColumnName = "isColAuditPrint_b", Width = new Unit("80px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "isColAuditPrint_b", RefDataSource = "", RefLinkField = "", EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center, OnClientClick = "ClickCheckBox3", ReadOnly = false, Visible = false, AllowSorting = false }
                    .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsPrint")).Fluent(o => o.Title = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsPrint")));
            this.gridAudit.Columns.Add(new CheckBoxColumn() { ColumnName = "isNeedWorkFlow_b", Width = new Unit("80px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "isNeedWorkFlow_b", RefDataSource = "", RefLinkField = "", EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center, OnClientClick = "ClickCheckBox2", ReadOnly = false, AllowSorting = false }
                    .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsNeedWorkFlow")).Fluent(o => o.Title = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsNeedWorkFlow")));
            // Link column whose text comes from the setUpWorkFlow cell. ListLoad writes "设置" there
            // for every row, and a click calls the client function SetUpWorkFlow.
            this.gridAudit.Columns.Add(new LinkColumn() { ColumnName = "setUpWorkFlow", Width = new Unit("93px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "setUpWorkFlow", ReadOnly = true, LinkText = "设置", OnClientClick = "SetUpWorkFlow", RefDataSource = "", RefLinkField = "setUpWorkFlow" }
                    .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_SetUpWorkFlow")).Fluent(o => o.Title = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_SetUpWorkFlow")));
            // Hidden flag column, filled by ListLoad from the IsNeedWfOptionSetting key in
            // SysPropFields.
            this.gridAudit.Columns.Add(new TextBoxColumn() { ColumnName = "IsNeedWfOptionSetting", Visible = false});
            this.gridAudit.Columns.Add(new LinkColumn() { ColumnName = "setUpOptionSetting", Width = new Unit("93px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "setUpOptionSetting", ReadOnly = true, LinkText = "", OnClientClick = "SetUpOptionSetting", RefDataSource = "", RefLinkField = "setUpOptionSetting" }
                .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_OptionSetting")).Fluent(o => o.Title = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_OptionSetting")));
            // Hidden copies of the row's id and code as text. btnOK_Click_Inner uses id_txt as the
            // DTO ID and code_txt as the business code for its workflow checks.
            this.gridAudit.Columns.Add(new TextBoxColumn() { ColumnName = "id_txt", Visible = false });
            this.gridAudit.Columns.Add(new TextBoxColumn() { ColumnName = "code_txt", Visible = false });
            // Hidden read-only flags for the audit and workflow checkboxes. ListLoad fills them
            // from SysPropFields; a missing key gives false.
            this.gridAudit.Columns.Add(new CheckBoxColumn() { ColumnName = "isNeedAuditReadOnly", Width = new Unit("80px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "isNeedAuditReadOnly", RefDataSource = "", RefLinkField = "", Title = "isNeedAuditReadOnly", EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center, OnClientClick = "ClickCheckBox", ReadOnly = false, AllowSorting = false , Visible = false }
                    .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsNeedAudit")));
            this.gridAudit.Columns.Add(new CheckBoxColumn() { ColumnName = "isNeedWorkFlowReadOnly", Width = new Unit("80px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "isNeedWorkFlowReadOnly", RefDataSource = "", RefLinkField = "", Title = "isNeedWorkFlowReadOnly", EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center, OnClientClick = "ClickCheckBox2", ReadOnly = false, AllowSorting = false, Visible = false }
                    .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsNeedWorkFlow")));
            #region 移动审核支持：是否可以走移动审核
            // isNeedGzqAudit_b is only true in ListLoad when isNeedAudit is also "1". Page_Load
            // later adds a select-all checkbox to this column's header.
            this.gridAudit.Columns.Add(new CheckBoxColumn() { ColumnName = "isNeedGzqAudit_b", Width = new Unit("80px"),
                AllowZero = true, MaxValue = "", MinValue = "", Name = "isNeedGzqAudit_b", RefDataSource = "", RefLinkField = "",
                EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center, OnClientClick = "ClickCheckBox4", ReadOnly = false,
                AllowSorting = false }
            .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_MBAudit"))
            .Fluent(o => o.Title = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_MBAudit")));
            // Hidden companion flag, filled from the isNeedGzqAuditReadOnly key in SysPropFields.
            this.gridAudit.Columns.Add(new CheckBoxColumn()
            {
                ColumnName = "isNeedGzqAuditReadOnly", Width = new Unit("80px"),
                AllowZero = true, MaxValue = "", MinValue = "", Name = "isNeedGzqAuditReadOnly", RefDataSource = "", RefLinkField = "",
                Title = "isNeedGzqAuditReadOnly", EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center,
                OnClientClick = "", ReadOnly = false, AllowSorting = false, Visible = false
            }
            .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_MBAudit")));
            #endregion

            // IsEnableWFEmail is not one of the columns ListLoad adds, so its values come straight
            // from the table the service returns. btnOK_Click_Inner treats DBNull in it as false.
            this.gridAudit.Columns.Add(new CheckBoxColumn() { ColumnName = "IsEnableWFEmail", Width = new Unit("80px"), AllowZero = true,
                MaxValue = "", MinValue = "", Name = "IsEnableWFEmail", RefDataSource = "", RefLinkField = "", Title = "IsEnableWFEmail",
                EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center, OnClientClick = "ClickCheckBox3", ReadOnly = false,
                AllowSorting = false, Visible = true }
                .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsNeedWFEmail")));
            // Hidden read-only flag for the e-mail column, filled from SysPropFields in ListLoad.
            this.gridAudit.Columns.Add(new CheckBoxColumn() { ColumnName = "IsEnableWFEmailReadOnly", Width = new Unit("80px"), AllowZero = true,
                MaxValue = "", MinValue = "", Name = "IsEnableWFEmailReadOnly", RefDataSource = "", RefLinkField = "", Title = "IsEnableWFEmailReadOnly",
                EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center, OnClientClick = "", ReadOnly = false,
                AllowSorting = false, Visible = false }
                .Fluent(o => o.HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_IsNeedWFEmail")));
            #endregion
            // The grid is added only after all its columns exist, so later lookups by
            // ColumnFromName in Page_Load find them.
            this.AddControls(gridAudit);

            this.AddControls(cv);
            this.AddControls(btnAll);
            this.AddControls(btnClear);
            // Only OK and Cancel take their text and tooltip from resources; btnAll and btnClear
            // keep the fixed texts set in their initializers.
            this.btnOK.Text = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_Ok");
            this.btnOK.ToolTip = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_OkTip");
            this.AddControls(btnOK);
            this.btnCancel.Text = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_Cancel");
            this.btnCancel.ToolTip = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_CancelTip");
            this.AddControls(btnCancel);
        }

        /// <summary>
        /// 调用前台的加载时的控件计算方法
        /// </summary>
        /// <param name="context"></param>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Each result swaps a placeholder Id in the page markup for the localized text, before
            // the base class finishes the load.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
            {
                Id = "Resources:SM,SM_VoucherAuding_title",
                Text = this.GetGlobalResourceObject("SM", "SM_VoucherAuding_title")
            });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"VoucherAudingTip\")",
                Text = this.GetGlobalResourceObject("Voucher", "VoucherAudingTip")
            });

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // MenuCode and RequestUrl must match the values btnOK_Click_Inner passes to
                // IMutex.RegisterFunction, and "SYS0702" is also the privilege code checked in
                // ListLoad.
                this.MenuCode = "SYS0702";
                RequestUrl = "UA/VoucherTypeSetting/VoucherAuding.aspx#415:450";
                // Registers this page type with AjaxPro, so the client can call the [AjaxMethod]
                // members btnOK_Click and CheckHasInProcess.
                AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(this.GetType());
                SessionStateManager.GetSession<UserInfo>("UserInfo");
                HelpControl.PutContainer(help, System.Web.HttpContext.Current.Request.Url.ToString());
                Response.Expires = -1;
                // The grid is only loaded on the first request. On postback btnOK_Click_Inner
                // reads the data source the grid already holds, so reloading here would replace
                // the user's edits.
                if (!IsPostBack)// 下拉
                {
                    this.ListLoad();
                }
                //添加是否开启工作流功能代码
                string hasEnableWorkFlow = WFSelfStaticService.GetHasEnableWorkFlow();
                // Stores the workflow switch value in the hidden field so the client can read it;
                // the same value is compared with "0" below.
                this.isEableWFHidden.Value = hasEnableWorkFlow;
                #region 设置全选框
                TongColumn col = this.gridAudit.ColumnFromName("isNeedAudit_b");
                // Puts a checkbox inside the header markup that calls isSelected on click. colGzq
                // gets the same kind of checkbox calling isGzqSelected.
                col.HeaderText = "需要审核<input type='checkbox' id = 'selectAll' onClick= 'isSelected()' />";
                TongColumn colGzq = this.gridAudit.ColumnFromName("isNeedGzqAudit_b");
                colGzq.HeaderText = ResourceHelper.GetResourceValue("SM", "SM_VoucherAuding_MBAudit") + "<input type='checkbox' id = 'selectGzq' onClick= 'isGzqSelected()' />";
                #endregion
                col.AllowSorting = false;
                this.btnAll.Visible = false;
                this.btnClear.Visible = false;
                // When workflow is switched off ("0", compared case-insensitively), the workflow,
                // option and e-mail columns are hidden and the remaining columns are widened. For
                // example, the Name column grows from 141 px to 160 + 61 = 221 px.
                if (string.Equals(WFSelfStaticService.GetHasEnableWorkFlow(), "0", StringComparison.OrdinalIgnoreCase))
                {
                    this.gridAudit.ColumnFromName("supMenuName").Width = new Unit(160);
                    this.gridAudit.ColumnFromName("Name").Width = new Unit(160 + 61);
                    this.gridAudit.ColumnFromName("isNeedAudit_b").Width = new Unit(160);
                    this.gridAudit.ColumnFromName("isNeedWorkFlow_b").Visible = false;
                    this.gridAudit.ColumnFromName("setUpWorkFlow").Visible = false;
                    this.gridAudit.ColumnFromName("setUpOptionSetting").Visible = false;
                    this.gridAudit.ColumnFromName("IsEnableWFEmail").Visible = false;
                }

            }
            catch (BusinessException exce)
            {
                // Business errors and all other errors each go to a handler from the exception
                // handler factory, so a load failure is shown through the page rather than thrown.
                HandleBusinessException(exce);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        ///  OnPreLoad
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreLoad(EventArgs e)
        {
            // The base pre-load runs first, then the shared control CSS is registered on this
            // page.
            base.OnPreLoad(e);

            //注册页面样式
            Ufida.T.EAP.UIP.Base.BasePage basePage = new Ufida.T.EAP.UIP.Base.BasePage();
            basePage.RegCtlCss(this.Page);
        }
        #region 业务逻辑
        /// <summary>
        /// 加载单据类型列表
        /// </summary>
        protected void ListLoad()
        {
            // Only btnOK depends on the "Operation" privilege for menu "SYS0702"; btnAll and
            // btnClear are hidden in both branches.
            if (Ufida.T.UIP.UAUIPrivilige.UAUIPriviligeControl.HavePrevilige("SYS0702", "Operation"))
            {
                this.btnOK.Visible = true;
                this.btnAll.Visible = false;
                this.btnClear.Visible = false;
            }
            else
            {
                this.btnOK.Visible = false;
                this.btnAll.Visible = false;
                this.btnClear.Visible = false;
            }
            
            UFTable ufTable = this.voucherTypeService.FindAuditTable();//查询所有需要审核的单据出来

            // If the service returns no table, the grid is not bound and only cv is reset.
            if (ufTable == null || ufTable.DataTable == null)
            {
                this.cv.Value = "clickCheckBox";
                return;
            }

            // Works on a copy, so the columns added and removed below do not change the table the
            // service returned.
            DataTable dt = ufTable.DataTable.Copy();
            // Adds typed columns for the grid. The _b booleans replace the "1"/other text flags,
            // the ReadOnly and option columns hold SysPropFields values, and id_txt/code_txt hold
            // text copies of id and code.
            DataColumn column = new DataColumn("isNeedAudit_b");
            column.DataType = typeof(bool);
            dt.Columns.Add(column);
            DataColumn column1 = new DataColumn("isNeedGzqAudit_b");
            column1.DataType = typeof(bool);
            dt.Columns.Add(column1);

            DataColumn column2 = new DataColumn("isNeedWorkFlow_b");
            column2.DataType = typeof(bool);
            dt.Columns.Add(column2);

            DataColumn column3 = new DataColumn("setUpWorkFlow");
            column3.DataType = typeof(string);
            dt.Columns.Add(column3);

            DataColumn column4 = new DataColumn("IsNeedWfOptionSetting");
            column4.DataType = typeof(bool);
            dt.Columns.Add(column4);

            DataColumn column5 = new DataColumn("setUpOptionSetting");
            column5.DataType = typeof(string);
            dt.Columns.Add(column5);

            DataColumn column6 = new DataColumn("id_txt");
            column6.DataType = typeof(string);
            dt.Columns.Add(column6);

            DataColumn column7 = new DataColumn("code_txt");
            column7.DataType = typeof(string);
            dt.Columns.Add(column7);

            DataColumn column8 = new DataColumn("isNeedAuditReadOnly");
            column8.DataType = typeof(bool);
            dt.Columns.Add(column8);

            DataColumn column9 = new DataColumn("isNeedWorkFlowReadOnly");
            column9.DataType = typeof(bool);
            dt.Columns.Add(column9);

            DataColumn column10 = new DataColumn("isNeedGzqAuditReadOnly");
            column10.DataType = typeof(bool);
            dt.Columns.Add(column10);

            DataColumn column11 = new DataColumn("isColAuditPrint_b");
            column11.DataType = typeof(bool);
            dt.Columns.Add(column11);

            DataColumn column12 = new DataColumn("IsEnableWFEmailReadOnly");
            column12.DataType = typeof(bool);
            dt.Columns.Add(column12);

            // Blanks a supMenuName that repeats the one in the row just before it, so each group
            // label shows once. temp keeps the last non-repeated name, so "A","A","A","B" becomes
            // "A","","","B". Only runs next to each other are merged, so the effect depends on the
            // order of the returned rows.
            string temp = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                if (temp == dr["supMenuName"].ToString())
                {
                    dr["supMenuName"] = "";
                }
                else
                {
                    temp = dr["supMenuName"].ToString();
                }

                dr["id_txt"] = dr["id"].ToString();
                dr["code_txt"] = dr["code"].ToString();
                dr["setUpWorkFlow"] = "设置";
                // A flag is true only when its text is exactly "1"; DBNull turns into "" and gives
                // false. isColAuditPrint_b follows isNeedAudit, and isNeedGzqAudit_b is forced to
                // false whenever audit is off.
                if (dr["isNeedAudit"].ToString() == "1")
                {
                    dr["isNeedAudit_b"] = true;
                    dr["isColAuditPrint_b"] = true;
                    if (dr["isNeedGzqAudit"] != null && dr["isNeedGzqAudit"].ToString() == "1")
                    {
                        dr["isNeedGzqAudit_b"] = true;
                    }
                    else
                    {
                        dr["isNeedGzqAudit_b"] = false;
                    }
                }
                else
                {
                    dr["isNeedAudit_b"] = false;
                    dr["isColAuditPrint_b"] = false;
                    dr["isNeedGzqAudit_b"] = false;
                }
                if (dr["isNeedWorkFlow"].ToString() == "1")
                {
                    dr["isNeedWorkFlow_b"] = true;
                }
                else
                {
                    dr["isNeedWorkFlow_b"] = false;
                }

                // The key "isNeedAuditReadonly" differs in case from the column name, but
                // getValueFromSysPropFields compares keys without regard to case, so it still
                // matches.
                dr["isNeedAuditReadOnly"] = getValueFromSysPropFields(dr, "isNeedAuditReadonly");
                dr["isNeedWorkFlowReadOnly"] = getValueFromSysPropFields(dr, "isNeedWorkFlowReadOnly");
                dr["isNeedGzqAuditReadOnly"] = getValueFromSysPropFields(dr, "isNeedGzqAuditReadOnly");

                var hasOptionSetting = getValueFromSysPropFields(dr, "IsNeedWfOptionSetting");
                // Every row gets the same link text; whether an option setting exists is kept
                // apart in the hidden IsNeedWfOptionSetting column.
                dr["setUpOptionSetting"] = "设置";
                dr["IsNeedWfOptionSetting"] = hasOptionSetting;

                dr["IsEnableWFEmailReadOnly"] = getValueFromSysPropFields(dr, "IsEnableWFEmailReadOnly");
            }

            // The raw text flags are dropped once they have been turned into _b columns, so the
            // grid and btnOK_Click_Inner only see the boolean versions.
            dt.Columns.Remove(dt.Columns["isNeedAudit"]);
            dt.Columns.Remove(dt.Columns["isNeedWorkFlow"]);
            dt.Columns.Remove(dt.Columns["isNeedGzqAudit"]);

            this.gridAudit.DataSource = dt;
            this.gridAudit.DataBind();
            this.cv.Value = "clickCheckBox";
        }

        /// <summary>
        /// 获取系统属性表中的字段
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        protected bool getValueFromSysPropFields(DataRow dr, string field)
        {
            // Defaults to false when SysPropFields is null, DBNull (whose text is empty), blank,
            // or has no entry for the key.
            bool result = false;

            var sysPropFields = dr["SysPropFields"];
            if (sysPropFields != null && !string.IsNullOrWhiteSpace(sysPropFields.ToString()))
            {
                // Expects "key=value" entries split by commas. For "isNeedAuditReadOnly=1,
                // IsEnableWFEmailReadOnly=true", the field "isneedauditreadonly" gives true. Keys
                // are trimmed and compared without regard to case, and the first matching entry
                // decides.
                var arr = sysPropFields.ToString().Split(',');

                foreach (var item in arr)
                {
                    if (string.Compare(field, item.Split('=')[0].Trim(), true) == 0)
                    {
                        // The value is the trimmed text after the first '='. Only "1" or "true"
                        // (in any case) count as true, so "yes" or "0" give false.
                        var value = item.Split('=')[1].Trim();
                        result = value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 异常处理
        /// </summary>
        /// <param name="ex"></param>
        protected void HandleBusinessException(BusinessException ex)
        {
            // The factory picks a handler for this exception type, and the handler reports it on
            // this page.
            Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory
                 .GetExceptionHandler(ex).Handle(this);
        }
        #endregion

        #region btnOK_Click
        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        [AjaxMethod]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext btnOK_Click()
        {
            // AjaxPro entry point for OK. ProcessPostData supplies the page context that the inner
            // handler fills with the script to run, and that context is returned to the caller.
            return this.ProcessPostData(ctx =>
            {
                btnOK_Click_Inner(ctx);
            });
        }

        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        /// <param name="ctx"></param>
        private void btnOK_Click_Inner(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ctx)
        {
            try
            {
                // Registers this function under the same URL and menu code that Page_Load sets,
                // through the IMutex service, before any rows are changed.
                UserInfo userInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
                (ServiceFactory.getService() as IMutex).RegisterFunction("UA/VoucherTypeSetting/VoucherAuding.aspx#415:450", "SYS0702"); // 业务处理

                // The rows come from the grid's current data source, which holds the flags as
                // edited on the client since ListLoad bound them.
                DataTable dt = (DataTable)gridAudit.DataSource;
                // Both bulk modes write every row, forcing IsNeedAudit to false or true and
                // keeping each row's workflow and isNeedGzqAudit values. "clickCheckBox" writes
                // only rows whose RowState is Modified. Any other cv value saves nothing here, but
                // the steps after the switch still run.
                switch (this.cv.Value)
                {
                    case "AllClear":
                        foreach (DataRow dr in dt.Rows)
                        {
                            dr["isNeedAudit_b"] = false;
                            VoucherTypeDTO vDto = new VoucherTypeDTO();
                            vDto.ID = dr["id_txt"];
                            // Boolean.Parse needs "True" or "False" text; a DBNull cell gives an
                            // empty string and a FormatException, which goes to the general catch.
                            vDto.IsNeedWorkFlow = Boolean.Parse(dr["isNeedWorkFlow_b"].ToString());
                            vDto.IsNeedGzqAudit = Boolean.Parse(dr["isNeedGzqAudit_b"].ToString());
                            vDto.IsNeedAudit = false;
                            this.voucherTypeService.UpdateIsNeedAudit(vDto);
                            VoucherHelper.Refresh();
                        }
                        break;
                    case "AllChoose":
                        foreach (DataRow dr in dt.Rows)
                        {
                            dr["isNeedAudit_b"] = true;
                            VoucherTypeDTO vDto = new VoucherTypeDTO();
                            vDto.ID = dr["id_txt"];
                            vDto.IsNeedWorkFlow = Boolean.Parse(dr["isNeedWorkFlow_b"].ToString());
                            vDto.IsNeedGzqAudit = Boolean.Parse(dr["isNeedGzqAudit_b"].ToString());
                            vDto.IsNeedAudit = true;
                            this.voucherTypeService.UpdateIsNeedAudit(vDto);
                            VoucherHelper.Refresh();
                        }
                        break;
                    case "clickCheckBox":
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (dr.RowState == DataRowState.Modified)
                            {
                                VoucherTypeDTO vDto = new VoucherTypeDTO();
                                vDto.ID = dr["id_txt"];
                                vDto.IsNeedAudit = Boolean.Parse(dr["isNeedAudit_b"].ToString());
                                vDto.IsNeedWorkFlow = Boolean.Parse(dr["isNeedWorkFlow_b"].ToString());
                                vDto.IsNeedGzqAudit = Boolean.Parse(dr["isNeedGzqAudit_b"].ToString());
                                // A missing e-mail value counts as false, and e-mail only matters
                                // when workflow is on.
                                vDto.IsEnableWFEmail = (dr["IsEnableWFEmail"] != DBNull.Value) && Boolean.Parse(dr["IsEnableWFEmail"].ToString());
                                
                                //修改单据审核是否启用状态时，判断是否设置了审批流
                                string bizCode = dr["code_txt"].ToString();
                                string bizName = dr["Name"].ToString();
                                // Turning workflow on requires a workflow solution for the row's
                                // business code, and when e-mail is on, the e-mail connection is
                                // checked too. Turning it off forces e-mail off and is refused
                                // while that code has documents in approval; otherwise its tasks
                                // and audit logs are deleted.
                                if (vDto.IsNeedWorkFlow)
                                {
                                    if (!WFSelfStaticService.CheckHasWFSolution(bizCode))
                                    {
                                        throw new BusinessException("WF_rand7", bizName);
                                    }
                                    if (vDto.IsEnableWFEmail)
                                    {
                                        WFEmailCheckService.CheckEmailConnect();
                                    }
                                }
                                else
                                {
                                    vDto.IsEnableWFEmail = false;
                                    //判断 更新 启用状态 点取消是否存在在审批中单据，如果存在在审批中业务存在，则点取消操作不能执行
                                    bool hasInProcess = CheckHasInProcess(bizCode);
                                    if (hasInProcess) throw new BusinessException("WF_rand8", bizName);
                                    WFSelfStaticService.DeleteTaskAndAuditLogs(bizCode);
                                }

                                // Rows are saved one by one, so if a later row throws, the rows
                                // before it stay saved and the ones after it are not.
                                this.voucherTypeService.UpdateIsNeedAudit(vDto);
                                VoucherHelper.Refresh();
                            }
                        }

                        break;
                }
                (ServiceFactory.getService() as IOptExpressionService).ExecuteOptionOperator();
                VoucherHelper.Refresh();
                OperationLog.AddLog("SYS0702", "VoucherAuditing"); // 业务处理完成打日志

                //业务完成后判断启用工作流销售单的人员是否设置了邮箱
                string resultToShow = string.Empty;
                // Checks the saved rows for workflow users who have no e-mail address. A non-empty
                // list of names goes into the message shown to the user.
                WFEmailCheckService wfEmailCheckSvc = new WFEmailCheckService(dt);
                string noEmailUserNames = wfEmailCheckSvc.GetNoEmailUserNames();
                if (!string.IsNullOrEmpty(noEmailUserNames))
                {
                    resultToShow = " 下列用户没有设置对应的邮箱，因此收不到审批邮件:" + noEmailUserNames;
                }
                   
                // A new ClientScriptManager means only the script registered here is returned in
                // ctx.Data. JavaScriptStringEncode keeps quotes in the message from breaking the
                // MessageOk('...') string.
                this.Page.ClientScript = new ClientScriptManager();
                this.ClientScript.RegisterStartupScript(this.GetType(), "tip", string.Format("MessageOk('{0}');", System.Web.HttpUtility.JavaScriptStringEncode(resultToShow)), true);
                Lanmeria.EAP.RWS.Base.Results.ScriptResult retResult = new Lanmeria.EAP.RWS.Base.Results.ScriptResult();
                ctx.Data = this.Page.ClientScript.Scripts;
            }
            catch (BusinessException bex)
            {
                // After a business error, such as a missing workflow solution or a document in
                // approval, the grid is reloaded from the service so it shows what was actually
                // saved.
                HandleBusinessException(bex);
                this.ListLoad();
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        /// <summary>
        /// Exception异常处理
        /// </summary>
        /// <param name="e"></param>
        protected void HandleException(Exception e)
        {
            // Same handler lookup as HandleBusinessException, used for all other exception types.
            Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory
                 .GetExceptionHandler(e).Handle(this);
        }
        #endregion

        /// <summary>
        /// 判断是否存在在审批中业务
        /// </summary>
        [AjaxMethod]
        public bool CheckHasInProcess(string bizCode)
        {
            // Exposed to the client through AjaxPro and also called on the server by
            // btnOK_Click_Inner before workflow is turned off for a business code.
            return WFSelfStaticService.CheckHasInProcess(bizCode);
        }
    }
}
