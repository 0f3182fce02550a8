/*
 * Runs a dialog page that shows three tabbed grids, each listing entries with a visibility
 * checkbox, a read-only name and hidden code, order-index and must-select columns, for one
 * work-plan solution. The constructor builds the controls and Page_PreLoad attaches them to the
 * page with localized texts. Page_Load takes the solution name from the request, defaulting to
 * "Purchase". On first load it may narrow the view to one tab, then defines the columns and binds
 * three tables from the work-plan service. btnOK_Click copies the three bound tables, renumbers
 * OrderIndex by row position and saves them through the same service under the same solution name.
 */
using System;
using System.Data;
using System.Text;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.Portal.Interface;
using Ufida.T.EAP.Portal.DTO.WorkPlanForm;

namespace Lanmeria.EAP.RWS.UIP.Portal.WorkPlanForm
{
    public class ListSetting : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        #region 控件声明
        /// <summary>
        /// Hidden input with a static client ID, so client script can find it by the literal id
        /// "GridControls"; Page_Load fills it with the three grid client IDs joined by "$_$".
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden GridControls;
        private readonly TabStrip tab1;
        private readonly MultiPage Pages;
        private readonly Tab tabBasalArch;
        private readonly Tab tabRelaVoucher;
        private readonly Tab tabRelaReport;
        private readonly PageView Page0;
        private readonly PageView Page1;
        private readonly PageView Page2;
        private readonly TongGrid sgBasalArch;
        private readonly TongGrid sgRelaVoucher;
        private readonly TongGrid sgRelaReport;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel;
        #endregion
        /// <summary>
        /// 待办设置服务
        /// </summary>
        private IWorkPlanForm workPlanFormService = (IWorkPlanForm)ServiceFactory.getService();
        /// <summary>
        /// Key passed to both the load and the save service calls; it stays empty until Page_Load
        /// assigns it.
        /// </summary>
        private string strWorkPlatFormSolutionName = string.Empty;

        public ListSetting()
        {
            GridControls = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden()
            {
                ID = "GridControls",
                ClientIDMode = ClientIDMode.Static
            };

            // MultiPageID ties this strip to the Pages control, so tab n switches to page view n;
            // OnClientTabSelected names a client-side function to run when a tab is picked.
            tab1 = new TabStrip()
            {
                ID = "tab1",
                Skin = "Ufida",
                MultiPageID = "Pages",
                SelectedIndex = 0,
                Align = TabStripAlign.Left,
                Width = new Unit("100%"),
                BorderWidth = new Unit("0px"),
                OnClientTabSelected = "OnChildSelected"
            };

            Pages = new MultiPage()
            {
                ID = "Pages",
                SelectedIndex = 0,
                Width = new Unit("100%"),
                Height = new Unit("100%")
            };

            // Tab captions are not set here; Page_PreLoad assigns them from the SysManage
            // resources.
            tabBasalArch = new Tab() { Width = new Unit("76px"), ID = "tabBasalArch" };
            tabRelaVoucher = new Tab() { Width = new Unit("76px"), ID = "tabRelaVoucher" };
            tabRelaReport = new Tab() { Width = new Unit("76px"), ID = "tabRelaReport" };

            Page0 = new PageView() { ID = "Page0", Width = new Unit("100%"), Height = new Unit("100%") };
            Page1 = new PageView() { ID = "Page1", Width = new Unit("100%"), Height = new Unit("100%") };
            Page2 = new PageView() { ID = "Page2", Width = new Unit("100%"), Height = new Unit("100%") };

            // All three grids get the same base settings; each is given its own columns later in
            // SetGridColumns.
            sgBasalArch = CreateSettingGrid("sgBasalArch");
            sgRelaVoucher = CreateSettingGrid("sgRelaVoucher");
            sgRelaReport = CreateSettingGrid("sgRelaReport");

            // The client click runs ClientValidate first; only on success does it set the dialog
            // return value to 'R', call cancelDialog and return true so the click continues,
            // otherwise returning false stops it.
            btnOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
            {
                ID = "btnOK",
                CssClass = "btn_normal",
                AccessKey = "o",
                OnClientClick = "if(ClientValidate()){top.window.returnValue = 'R';cancelDialog();return true;}else{return false;}"
            };

            // Returning false after Cancel() keeps the browser from submitting the page.
            btnCancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
            {
                ID = "btnCancel",
                CssClass = "btn_normal",
                AccessKey = "c",
                OnClientClick = "Cancel();return false;"
            };
        }

        /// <summary>
        /// 创建设置用的Grid控件
        /// </summary>
        private static TongGrid CreateSettingGrid(string id)
        {
            // ReadOnly is false so the Visible checkbox column can be edited; columns that must
            // stay fixed set ReadOnly themselves.
            TongGrid grid = new TongGrid()
            {
                ID = id,
                Height = new Unit("320px"),
                ColumnForSaveOrder = ""
            };
            grid.ReadOnly = false;
            grid.FillMargins = false;
            grid.RowHeaderVisible = true;
            grid.Width = new Unit("100%");
            grid.ActiveCellColor = System.Drawing.ColorTranslator.FromHtml("LightSteelBlue");
            grid.ClientRuntimePath = "";
            grid.ContainerID = "";
            grid.CssPath = "";
            grid.CurrentColumnName = "";
            grid.CurrentRowIndex = -1;
            grid.FrozenAlternatingCellStyleName = "frozenCellStyle";
            grid.FrozenAlternatingRowStyleName = "frozenRowStyle";
            grid.FrozenCellStyleName = "frozenCellStyle";
            grid.FrozenMultirowHeaderXml = "";
            grid.FrozenRowStyleName = "frozenRowStyle";
            grid.FrozenTotalCellStyleName = "frozenCellStyle";
            grid.FrozenTotalRowStyleName = "frozenRowStyle";
            grid.ImgPath = "";
            grid.MouseOverRowStyleName = "";
            grid.SelectedRowStyleName = "";
            grid.StatusBarVisible = false;
            return grid;
        }

        /// <summary>
        /// 页面初始化
        /// </summary>
        protected override void Page_PreLoad()
        {
            //默认控件
            this.AddControls(GridControls);


            // Tabs are added in the same order as the page views below, so the index used in
            // SetTabPagesIndex_New (0, 1, 2) lines up with both tab and page.
            this.tab1.Tabs.Add(this.tabBasalArch);
            this.tab1.Tabs.Add(this.tabRelaVoucher);
            this.tab1.Tabs.Add(this.tabRelaReport);
            this.AddControls(this.tab1);

            //Pages
            this.Pages.PageViews.Add(this.Page0);
            this.Pages.PageViews.Add(this.Page1);
            this.Pages.PageViews.Add(this.Page2);
            this.AddControls(this.Pages);



            //tabBasalArch
            this.tabBasalArch.Text = GetGlobalResourceObject("SysManage", "SysManage1001");
            // Each tab caption is a separate SysManage resource entry.
            this.tabRelaVoucher.Text = GetGlobalResourceObject("SysManage", "SysManage1002");
            this.tabRelaReport.Text = GetGlobalResourceObject("SysManage", "SysManage1003");

            // All three grids use the same resource key.
            this.sgBasalArch.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            this.AddControls(this.sgBasalArch);

            this.sgRelaVoucher.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            this.AddControls(this.sgRelaVoucher);

            this.sgRelaReport.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            this.AddControls(this.sgRelaReport);



            // Button captions and tooltips come from the shared Common resources.
            this.btnOK.Text = GetGlobalResourceObject("Common", "CommonOK");
            this.btnOK.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            this.AddControls(this.btnOK);
            this.btnCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
            this.btnCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");

            this.AddControls(this.btnCancel);
        }

        /// <summary>
        /// Adds two text-replacement results that pair a resource id with its localized SysManage
        /// text, then lets the base class finish.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SysManage.SysManage2365",
                Text = GetGlobalResourceObject("SysManage", "SysManage2365")
            });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SysManage.SysManage2364",
                Text = GetGlobalResourceObject("SysManage", "SysManage2364")
            });
            // Runs after the page's own results have been added to the context.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Page_Load 事件
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {

                this.Page.Title = ResourceHelper.GetResourceValue("SysManage", "SysManage2050");
                // A negative expiry marks the response as already expired, so the browser fetches
                // a fresh copy instead of reusing a cached one.
                Response.Expires = -1;
                // When no WorkPlanformSolutionName arrives with the request, the page loads and
                // saves the "Purchase" solution.
                if (Request["WorkPlanformSolutionName"] != null)
                {
                    strWorkPlatFormSolutionName = Request["WorkPlanformSolutionName"].ToString();
                }
                else
                {
                    strWorkPlatFormSolutionName = "Purchase";
                }
                // Columns and data are set up only on the first request; postbacks skip this
                // block.
                if (!this.Page.IsPostBack)
                {
                    // Without a Type value all three tabs stay visible and the first page is
                    // selected.
                    if (Request["Type"] != null)
                        this.SetTabPagesIndex();

                    this.SetGridColumns();
                    this.BindDataToGrids();

                }
                // Registers the focus script on every request, postbacks included.
                setFocus(this.btnOK);
                string GridClientIDCollection;
                string GridClientIDSpliter = "$_$";
                // Builds the value for the hidden field; with client IDs A, B and C it yields
                // "A$_$B$_$C$_$", with a trailing separator, so splitting on "$_$" leaves an empty
                // last item.
                StringBuilder sb = new StringBuilder();
                sb.Append(this.sgBasalArch.ClientID);
                sb.Append(GridClientIDSpliter);
                sb.Append(this.sgRelaVoucher.ClientID);
                sb.Append(GridClientIDSpliter);
                sb.Append(this.sgRelaReport.ClientID);
                sb.Append(GridClientIDSpliter);

                GridClientIDCollection = sb.ToString();

                GridControls.Value = GridClientIDCollection;
            }
            catch (Exception ex)
            {
                // Any exception in this method, including one from the service call or from
                // parsing Type, goes to the handler chosen for its exception type instead of
                // escaping the page.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }



        #region 以下页面布局逻辑
        /// <summary>
        /// 设定选中布局
        /// </summary>
        public static void setFocus(Lanmeria.EAP.TSystem.Web.UI.Control ctl)
        {
            // Skips the script when the control is not yet on a page; the script is keyed by the
            // control's type and "setfocus", so a second registration with the same key is
            // ignored.
            if (ctl.Page != null)
            {
                string jsFmt =
                    "document.getElementById('{0}').focus();";
                ctl.Page.ClientScript.RegisterStartupScript(ctl.GetType(), "setfocus", string.Format(jsFmt, ctl.ClientID), true);
            }
        }

        /// <summary>
        /// 切换默认选中
        /// </summary>
        private void SetTabPagesIndex()
        {
            // Plain pass-through to SetTabPagesIndex_New.
            SetTabPagesIndex_New();
        }

        /// <summary>
        /// 请求传过来的索引转换成索引
        /// </summary>
        private void SetTabPagesIndex_New()
        {
            // Enum.Parse is case-sensitive and throws on a name that is not in ListType; a numeric
            // string such as "7" parses to an undefined value and falls to the default branch,
            // leaving every tab hidden and the selected page unchanged.
            string type = Request["Type"].ToString();
            ListType index = (ListType)Enum.Parse(typeof(ListType), type);

            // Hides all three tabs first, so after the switch exactly one tab is visible for a
            // known type.
            this.tabBasalArch.Style.Add(HtmlTextWriterStyle.Display, "none");
            this.tabRelaVoucher.Style.Add(HtmlTextWriterStyle.Display, "none");
            this.tabRelaReport.Style.Add(HtmlTextWriterStyle.Display, "none");

            switch (index)
            {
                case ListType.BasalArch:
                    this.tabBasalArch.Style.Remove(HtmlTextWriterStyle.Display); ;
                    // Page index 0 is the first page view, which holds the base-archive grid.
                    this.Pages.SelectedIndex = 0;
                    break;

                case ListType.RelaVoucher:
                    this.tabRelaVoucher.Style.Remove(HtmlTextWriterStyle.Display);
                    this.Pages.SelectedIndex = 1;
                    break;

                case ListType.RelaReport:
                    this.tabRelaReport.Style.Remove(HtmlTextWriterStyle.Display);
                    this.Pages.SelectedIndex = 2;
                    break;
                default:
                    break;

            }

        }

        #endregion

        #region 设置Grid控件

        /// <summary>
        /// 设置控件
        /// </summary>
        private void SetGridColumns()
        {
            // The three grids end up with the same column names, which btnOK_Click relies on when
            // it writes OrderIndex into every table.
            SetBasalArchGridColumns();
            SetRelaVoucherGridColumns();
            SetRelaReportGridColumns();
        }

        /// <summary>
        /// 设置基础档案
        /// </summary>
        private void SetBasalArchGridColumns()
        {
            // Clearing first keeps a repeated call from adding the columns twice.
            this.sgBasalArch.Columns.Clear();

            //1.菜单是否显示
            CheckBoxColumn colVisible = new CheckBoxColumn("Visible", ResourceHelper.GetResourceValue("Common", "CommonSelect"));
            colVisible.ReadOnly = false;
            colVisible.Width = Unit.Pixel(50);
            // Checkbox column bound by name to the Visible field; it is the only column the user
            // edits.
            this.sgBasalArch.Columns.Add(colVisible);

            //2.菜单名称
            TextBoxColumn colName = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("SysManage", "SysManage2218"));
            // Read-only, so names are shown but cannot be changed in the grid.
            colName.ReadOnly = true;
            colName.FieldName = "Name";
            colName.Width = Unit.Pixel(310);
            this.sgBasalArch.Columns.Add(colName);

            //3.菜单编码
            TextBoxColumn colCode = new TextBoxColumn("Code", "编码名称");
            // Hidden but still part of the column set, so the Code value travels with each row.
            colCode.Visible = false;
            colCode.ReadOnly = false;
            colCode.FieldName = "Code";
            colCode.Width = Unit.Pixel(316);
            this.sgBasalArch.Columns.Add(colCode);

            //4.索引
            TextBoxColumn colOrderIndex = new TextBoxColumn("OrderIndex", "索引");
            // Hidden and typed as string; whatever it holds is overwritten with the row position
            // when the page saves.
            colOrderIndex.Visible = false;
            colOrderIndex.ReadOnly = false;
            colOrderIndex.FieldName = "OrderIndex";
            colOrderIndex.DataType = typeof(string).ToString();
            this.sgBasalArch.Columns.Add(colOrderIndex);

            //5.必选
            TextBoxColumn colMustSelect = new TextBoxColumn("MustSelect", "必选");
            // Hidden column that keeps the MustSelect value with each row.
            colMustSelect.Visible = false;
            colMustSelect.ReadOnly = false;
            colMustSelect.FieldName = "MustSelect";
            colMustSelect.DataType = typeof(string).ToString();
            this.sgBasalArch.Columns.Add(colMustSelect);

            //6.设置行首标题是否显示
            sgBasalArch.RowHeaderVisible = false;
        }

        /// <summary>
        /// 设置相关单据
        /// </summary>
        private void SetRelaVoucherGridColumns()
        {
            // Same layout as the base-archive grid, applied to the related-voucher grid.
            this.sgRelaVoucher.Columns.Clear();

            CheckBoxColumn colVisible = new CheckBoxColumn("Visible", ResourceHelper.GetResourceValue("Common", "CommonSelect"));
            colVisible.ReadOnly = false;
            colVisible.Width = Unit.Pixel(50);
            this.sgRelaVoucher.Columns.Add(colVisible);


            //2.菜单名称
            TextBoxColumn colName = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("SysManage", "SysManage2218"));
            colName.ReadOnly = true;
            colName.FieldName = "Name";
            colName.Width = Unit.Pixel(310);
            this.sgRelaVoucher.Columns.Add(colName);

            //3.菜单编码
            TextBoxColumn colCode = new TextBoxColumn("Code", "编码名称");
            colCode.Visible = false;
            colCode.ReadOnly = false;
            colCode.FieldName = "Code";
            colCode.Width = Unit.Pixel(316);
            this.sgRelaVoucher.Columns.Add(colCode);

            //4.索引
            TextBoxColumn colOrderIndex = new TextBoxColumn("OrderIndex", "索引");
            colOrderIndex.Visible = false;
            colOrderIndex.ReadOnly = false;
            colOrderIndex.FieldName = "OrderIndex";
            colOrderIndex.DataType = typeof(string).ToString();
            this.sgRelaVoucher.Columns.Add(colOrderIndex);

            //5.必选
            TextBoxColumn colMustSelect = new TextBoxColumn("MustSelect", "必选");
            colMustSelect.Visible = false;
            colMustSelect.ReadOnly = false;
            colMustSelect.FieldName = "MustSelect";
            colMustSelect.DataType = typeof(string).ToString();
            this.sgRelaVoucher.Columns.Add(colMustSelect);

            //6.设置行首标题是否显示
            sgRelaVoucher.RowHeaderVisible = false;
        }

        /// <summary>
        /// 设置统计报表
        /// </summary>
        private void SetRelaReportGridColumns()
        {
            // Same layout again for the report grid; a new column has to be added to all three
            // methods to keep the grids alike.
            this.sgRelaReport.Columns.Clear();

            //1.菜单是否显示
            CheckBoxColumn colVisible = new CheckBoxColumn("Visible", ResourceHelper.GetResourceValue("Common", "CommonSelect"));
            colVisible.ReadOnly = false;
            colVisible.Width = Unit.Pixel(50);
            this.sgRelaReport.Columns.Add(colVisible);

            //2.菜单名称
            TextBoxColumn colName = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("SysManage", "SysManage2218"));
            colName.ReadOnly = true;
            colName.FieldName = "Name";
            colName.Width = Unit.Pixel(310);
            this.sgRelaReport.Columns.Add(colName);
            //3.菜单编码
            TextBoxColumn colCode = new TextBoxColumn("Code", "编码名称");
            colCode.Visible = false;
            colCode.ReadOnly = false;
            colCode.FieldName = "Code";
            colCode.Width = Unit.Pixel(316);
            this.sgRelaReport.Columns.Add(colCode);

            //4.索引
            TextBoxColumn colOrderIndex = new TextBoxColumn("OrderIndex", "索引");
            colOrderIndex.Visible = false;
            colOrderIndex.ReadOnly = false;
            colOrderIndex.FieldName = "OrderIndex";
            colOrderIndex.DataType = typeof(string).ToString();
            this.sgRelaReport.Columns.Add(colOrderIndex);

            //5.必选
            TextBoxColumn colMustSelect = new TextBoxColumn("MustSelect", "必选");
            colMustSelect.Visible = false;
            colMustSelect.ReadOnly = false;
            colMustSelect.FieldName = "MustSelect";
            colMustSelect.DataType = typeof(string).ToString();
            this.sgRelaReport.Columns.Add(colMustSelect);

            //6.设置行首标题是否显示
            sgRelaReport.RowHeaderVisible = false;
        }
        #endregion

        #region 绑定Grid数据源
        /// <summary>
        /// 绑定数据源
        /// </summary>
        private void BindDataToGrids()
        {
            //读取索引及可选信息
            DataSet gridDataSet = workPlanFormService.GetWorkPlatFormList(strWorkPlatFormSolutionName);
            // Tables are matched by position: the service result needs at least three tables, and
            // the first three go to the base-archive, voucher and report grids in that order.
            this.sgBasalArch.DataSource = gridDataSet.Tables[0];
            this.sgRelaVoucher.DataSource = gridDataSet.Tables[1];
            this.sgRelaReport.DataSource = gridDataSet.Tables[2];
        }

        #endregion
        #region 响应按钮单击事件
        /// <summary>
        /// Marked as an AjaxPro method, which exposes it to calls from client script.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext btnOK_Click()
        {
            // The save logic is passed as a lambda to ProcessPostData, which returns the page
            // context.
            return this.ProcessPostData((ctx) =>
            {
                DataSet dsGrids = new DataSet();
                // The cast needs each grid's DataSource to still be a DataTable; Copy lets the
                // renumbering work on separate tables rather than the ones bound to the grids.
                dsGrids.Tables.Add(((DataTable)this.sgBasalArch.DataSource).Copy());
                dsGrids.Tables.Add(((DataTable)this.sgRelaVoucher.DataSource).Copy());
                dsGrids.Tables.Add(((DataTable)this.sgRelaReport.DataSource).Copy());
                for (int count = 0; count < dsGrids.Tables.Count; count++)
                {
                    DataTable dt = dsGrids.Tables[count];
                    //重排索引
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // OrderIndex is rewritten from the current row order, starting at 1; a
                        // table whose rows come in order X, Y, Z gets 1, 2 and 3.
                        dt.Rows[i]["OrderIndex"] = i + 1;
                    }
                    // AcceptChanges marks every row as Unchanged, so the tables reach the service
                    // with no pending edit flags.
                    dt.AcceptChanges();
                }

                // A true result registers script that sets the dialog return value to 'R' and
                // closes the dialog; false shows an alert with the SysManage2054 message.
                if (workPlanFormService.SaveWorkPlatFormList(strWorkPlatFormSolutionName, dsGrids))
                {
                    // Both branches use the key "Prompt", so at most one of the two scripts is
                    // registered for this type.
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Prompt", "<script language='javascript'>top.window.returnValue = 'R';cancelDialog();</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Prompt", "<script language='javascript'>alert('" + ResourceHelper.GetResourceValue("SysManage", "SysManage2054") + "');</script>");
                }
            });
        }

        #endregion


    }
}
