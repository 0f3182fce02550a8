/*
 * Builds a column-settings panel: a grid that lists one column set's columns with editable show,
 * fixed, alignment, sort and total settings, plus move buttons and detail-row checkboxes.
 * Page_Load reads the query string to pick a search plan, loads the column table, valid-field
 * table and solution table from the column-set service, and copies Display flags across. It then
 * sorts the rows and calls BindData. BindData adds helper data columns before it defines the grid
 * columns, wires the client-side script handlers and sets the detail checkboxes from the single
 * solution row. RenderControl writes the whole layout by hand around the child controls;
 * GridIndex, strColumnSetKeys and grid must be set before Page_Load runs.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.WebControls.Grid;
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Web;
using CheckBoxColumn = Ufida.T.EAP.WebControls.Grid.CheckBoxColumn;
using ComboColumn = Ufida.T.EAP.WebControls.Grid.ComboColumn;
using TongColumn = Ufida.T.EAP.WebControls.Grid.TongColumn;
using TextBoxColumn = Ufida.T.EAP.WebControls.Grid.TextBoxColumn;

namespace Lanmeria.EAP.RWS.UIP.CommonPage
{
    /// <summary>
    /// User control for one column set; GridIndex is passed into every client-side handler and
    /// element id, so several instances can be told apart by script.
    /// </summary>
    public class ColumnSetCtrl : PageAscx
    {
        /// <summary>
        /// Taken once per instance with an explicit cast, so a factory result of another type
        /// throws here at construction rather than at first use.
        /// </summary>
        IColumnSetService columnSetService = (IColumnSetService)ServiceFactory.getService();

        #region 列表值处理

        protected string pSkinPath="ufida";
        protected TongGrid _grid = null;
        protected string _strSkin;

        /// <summary>
        /// The host fills these before Page_Load. strUserID, strDBAccount and strBussCode go into
        /// every service call, and a non-empty strSourceVoucherType switches the lookups to the
        /// voucher-type overloads.
        /// </summary>
        public string strUserID = "";
        public string strBussCode = "";
        public string strSourceVoucherType = "";
        public string strDBAccount = "";
        public string searchName = "";

        /// <summary>
        /// 列设置校验控件的GridIndex
        /// </summary>
        public String GridIndex;
        /// <summary>
        /// 栏目列控件的Key
        /// </summary>
        public String[] strColumnSetKeys;

        /// <summary>
        /// Set in Page_Load; a value above 0 selects the service overloads that take a search-plan
        /// id, and 0 means no plan.
        /// </summary>
        public int idSearchPlan;

        /// <summary>
        /// Backing value for FromDraft; stays 0 while the fromDraft parameter is absent.
        /// </summary>
        private int _fromDraft;

        /// <summary>
        /// Must be assigned before Page_Load, which places it in td1 and fills its columns and data
        /// source.
        /// </summary>
        public TongGrid grid
        {
            get { return _grid; }
            set { _grid = value; }
        }

        public string strSkin
        {
            get { return _strSkin; }
            set { _strSkin = value; }
        }

        /// <summary>
        /// Cell that hosts the grid; it is written out explicitly by RenderControl, not by normal
        /// child rendering.
        /// </summary>
        private readonly HtmlTableCell td1 = new HtmlTableCell
        {
            VAlign = "top",
            Align = "left",
            Width = "420px",
            ID = "td1"
        };

        /// <summary>
        /// Move buttons whose client-side click script is built in Page_Load; each script returns
        /// the handler's result, so a false result cancels the postback.
        /// </summary>
        private readonly ImageButton btTop = new ImageButton()
        {
            ID = "btTop",
            ToolTip = "置顶"
        };

        private readonly ImageButton btUP = new ImageButton()
        {
            ID = "btUP",
            ToolTip = "上移(Ctrl+↑)"
        };

        private readonly ImageButton btDown = new ImageButton()
        {
            ID = "btDown",
            ToolTip = "下移(Ctrl+↓)"
        };

        private readonly ImageButton btBottom = new ImageButton()
        {
            ID = "btBottom",
            ToolTip = "置底"
        };

        /// <summary>
        /// Static client id, so client script can find this checkbox by the fixed id
        /// cbIsShowDetail.
        /// </summary>
        private readonly CheckBox cbIsShowDetail = new CheckBox
        {
            Checked = false,
            ClientIDMode=ClientIDMode.Static,
            ID = "cbIsShowDetail"
        };

        //只显示明细行文本
        private readonly Label lbShowDetail = new Label
        {
            ID = "lbShowDetail"
        };

        //列设置-明细项，只显示第一行明细
        private readonly CheckBox chkShowFirst = new CheckBox
        {
            ClientIDMode=ClientIDMode.Static,
            Checked = false,
            ID = "chkShowFirst",
            Text ="只显示第一行明细",
            Visible = false
        };

        /// <summary>
        /// Registers the child controls and gives them inline styles; the label text comes from the
        /// global resource class CommonComponent. Page_Load calls it directly before anything else.
        /// </summary>
        protected override void Control_PreLoad()
        {
            AddControls(td1);
            AddControls(btTop);
            AddControls(btUP);
            AddControls(btDown);
            AddControls(btBottom);
            this.cbIsShowDetail.AddStyle("margin-left: -4px; margin-bottom: -2px");
            AddControls(cbIsShowDetail);
            lbShowDetail.AddStyle("margin-top: -4px");
            lbShowDetail.Text = GetGlobalResourceObject("CommonComponent", "CommonComponent1043");
            AddControls(lbShowDetail);
            chkShowFirst.AddStyle("margin-left: 10px;");
            AddControls(chkShowFirst);
        }


        /// <summary>
        /// Only defers to the base implementation.
        /// </summary>
        protected override void Control_LoadComplete(PageLoadContext context)
        {
            base.Control_LoadComplete(context);
        }

        /// <summary>
        /// Wires the buttons, picks the search plan, loads and merges the column data, and binds
        /// it; each step reads the query string of the current request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.Control_PreLoad();
            #region 呼叫上移、下移按钮，进行单击操作方法
            // GridIndex is pasted into the script as is, so it must be a plain number; for
            // GridIndex "1" this yields return LanMuSet_Click_Handler('up',1);
            this.btUP.OnClientClick = "return LanMuSet_Click_Handler('up'," + this.GridIndex + ");";
            this.btDown.OnClientClick = "return LanMuSet_Click_Handler('down'," + this.GridIndex + ");";
            //在ie11未跟踪的情况下，取不到btTop,btBottom的ClientID
            this.btTop.OnClientClick = "return LanMuSet_Click_Handler('top'," + this.GridIndex + ");";
            this.btBottom.OnClientClick = "return LanMuSet_Click_Handler('bottom'," + this.GridIndex + ");";
            this.cbIsShowDetail.Attributes.Add("onclick", "LanMu_ShowDetail_Click(" + this.GridIndex + ")");

            // Relative image paths, resolved against the address of the page that hosts the
            // control.
            this.btTop.ImageUrl = "../UFControls/Ufida/images/ColumnSet/top-normal.png";
            this.btBottom.ImageUrl = "../UFControls/Ufida/images/ColumnSet/bottom-normal.png";
            this.btUP.ImageUrl = "../UFControls/Ufida/images/ColumnSet/up-normal.png";
            this.btDown.ImageUrl = "../UFControls/Ufida/images/ColumnSet/down-normal.png";
            #endregion

            // Putting the grid inside td1 is what makes it appear in the custom layout written by
            // RenderControl.
            this.td1.Controls.Add(grid);

            #region 添加对GetColumnSet方法会根据"栏目列参数设置"记录，调用装载过程服务的解释

            // Starts as an empty table and stays empty when OnlyTableHead is present with any
            // value other than "true".
            UFTable ut = new UFTable();

            String strSearchName = String.Empty;
            if (Request.QueryString["SearchName"] != null)
            {
                strSearchName = Request.QueryString["SearchName"].ToString();
            }
            // True only when BussCode is given and the voucher service reports multi-plan support
            // for it.
            Boolean bSupportMulitSearchPlan = false;
            if (Request.QueryString["BussCode"] != null)
            {
                String voucherBussCode = Request.QueryString["BussCode"].ToString();
                bSupportMulitSearchPlan = (ServiceFactory.getService() as IVoucherService).IsSupportMultiSearchPlan(voucherBussCode);
            }
            // A plan is looked up only when SearchName is non-blank and multi-plan is supported;
            // otherwise idSearchPlan is reset to 0. If the lookup finds no plan or one with a
            // blank UserID, idSearchPlan keeps its earlier value.
            if (!string.IsNullOrWhiteSpace(strSearchName) && bSupportMulitSearchPlan != false)
            {
                // The as cast gives null for a service of another type, which then throws on the
                // method call.
                SearchPlanInfo searchPlanInfo = (ServiceFactory.getService() as ISearchService).GetDefaultSearchPlan(strSearchName, SearchStyle.BillSearch);
                if (null != searchPlanInfo && !String.IsNullOrWhiteSpace(searchPlanInfo.UserID))
                {
                    this.idSearchPlan = searchPlanInfo.ID;
                }
            }
            else
            {
                this.idSearchPlan = 0;
            }
            // Chooses one of five GetColumnSetTable overloads. OnlyTableHead "true" passes an
            // extra true flag, with or without the plan id; otherwise a source voucher type wins
            // over the plan id, so that branch loads without the plan.
            if (Request.QueryString["OnlyTableHead"] != null)
            {
                if (Request.QueryString["OnlyTableHead"].ToString() == "true")
                {
                    if (this.idSearchPlan > 0)
                    {
                        // int.Parse(GridIndex) must give a valid index into strColumnSetKeys, or
                        // this throws a format or range exception; the same lookup recurs in every
                        // later service call.
                        ut = columnSetService.GetColumnSetTable(this.strColumnSetKeys[int.Parse(GridIndex)], strUserID, false, strDBAccount, false, this.strBussCode, true, this.idSearchPlan);
                    }
                    else
                    {
                        ut = columnSetService.GetColumnSetTable(this.strColumnSetKeys[int.Parse(GridIndex)], strUserID, false, strDBAccount, false, this.strBussCode, true);
                    }
                }
            }
            else
            {
                if (String.IsNullOrEmpty(this.strSourceVoucherType))
                {
                    if (this.idSearchPlan > 0)
                    {
                        ut = columnSetService.GetColumnSetTable(this.strColumnSetKeys[int.Parse(GridIndex)], strUserID, false, strDBAccount, false, this.strBussCode, this.idSearchPlan);
                    }
                    else
                    {
                        ut = columnSetService.GetColumnSetTable(this.strColumnSetKeys[int.Parse(GridIndex)], strUserID, false, strDBAccount, false, this.strBussCode);
                    }
                }
                else
                {
                    ut = columnSetService.GetColumnSetTable(this.strColumnSetKeys[int.Parse(GridIndex)], strUserID, false, strDBAccount, false, this.strBussCode, this.strSourceVoucherType);
                }
            }



            // For the GLDocList key both checkboxes start checked and the first-row option is
            // shown; BindData may later overwrite the Checked values from the solution row.
            if (Request.QueryString["ColumnSetKey"] != null && Request.QueryString["ColumnSetKey"] == "GLDocList")
            {
                cbIsShowDetail.Checked = true;
                chkShowFirst.Checked = true;
                chkShowFirst.Visible = true;
                //列设置-明细项，只显示第一行明细
                this.chkShowFirst.Attributes.Add("onclick", "LanMu_ShowFirst_Click(" + this.GridIndex + ")");//设置属性OnClick   
            }
         
            // Only the exact value "false" hides the top and bottom buttons; absence or any other
            // value keeps them.
            if (Request.QueryString["IsShowToEnd"] != null && Request.QueryString["IsShowToEnd"] == "false")
            {
                btTop.Visible = false;
                btBottom.Visible = false;
            }

            // Valid-field info uses the same branching as above, except that here a source voucher
            // type can be combined with the plan id.
            UFTable newut = new UFTable();

            if (String.IsNullOrEmpty(this.strSourceVoucherType))
            {
                if (this.idSearchPlan > 0)
                {
                    newut = columnSetService.GetGridValidFieldsInfor(string.Empty, strUserID, this.strColumnSetKeys[int.Parse(GridIndex)], string.Empty, string.Empty, this.strBussCode, false, this.idSearchPlan);
                }
                else
                {
                    newut = columnSetService.GetGridValidFieldsInfor(string.Empty, strUserID, this.strColumnSetKeys[int.Parse(GridIndex)], string.Empty, string.Empty, this.strBussCode, false);
                }
            }
            else
            {
                if (this.idSearchPlan > 0)
                {
                    newut = columnSetService.GetGridValidFieldsInfor(string.Empty, strUserID, this.strColumnSetKeys[int.Parse(GridIndex)], string.Empty, string.Empty, this.strBussCode, false, this.strSourceVoucherType, this.idSearchPlan);
                }
                else
                {
                    newut = columnSetService.GetGridValidFieldsInfor(string.Empty, strUserID, this.strColumnSetKeys[int.Parse(GridIndex)], string.Empty, string.Empty, this.strBussCode, false, this.strSourceVoucherType);
                }
            }

            // Copies Display from the valid-field table onto the first column-table row with the
            // same Field. Rows without a match keep their own Display; for example, a Qty row with
            // Display false here sets the Qty row's Display to false.
            foreach (DataRow row in newut.DataTable.Rows)
            {
                DataRow[] rows = ut.DataTable.Select("Field='" + row["Field"].ToString() + "'");
                if (rows.Length > 0)
                {
                    rows[0]["Display"] = row["Display"];
                }
            }

            // The solution table holds the per-user options (detail display, first-row detail,
            // totals) that BindData and AddCustomerGridColumns read from its first row.
            UFTable utSolution = null;
            if (this.idSearchPlan > 0)
            {
                utSolution = columnSetService.GetColumnSetSolutionTable(this.strColumnSetKeys[int.Parse(GridIndex)], strUserID, false, strDBAccount, this.idSearchPlan);
            }
            else
            {
                utSolution = columnSetService.GetColumnSetSolutionTable(this.strColumnSetKeys[int.Parse(GridIndex)], strUserID, false, strDBAccount);
            }
            // Rows are sorted before binding, because the row indexes recorded later by
            // ColumnIndentedColumn depend on the final order.
            BindData(OrderedTable(ut), utSolution);
            #endregion
        }


        /// <summary>
        /// A non-empty fromDraft value is parsed with int.Parse, so a non-numeric value throws;
        /// AddCustomerGridColumns shows the total column only while this is 0.
        /// </summary>
        public int FromDraft
        {
            get
            {
                if ((TQueryString("fromDraft") + string.Empty) != string.Empty)
                {
                    _fromDraft = int.Parse(TQueryString("fromDraft"));
                }

                return _fromDraft;
            }
        }
        /// <summary>
        /// Reads a query-string value through App_Code.PowerRequest for the current page.
        /// </summary>
        private string TQueryString(string strQueryString)
        {
            return App_Code.PowerRequest.QueryString(Page, strQueryString);
        }

        /// <summary>
        /// 排序数据表
        /// </summary>
        private UFTable OrderedTable(UFTable ut)
        {
            //排序明细项放到最后
            if (Request.QueryString["IsShowDetail"] != null)
            {
                // Null IsMergeColumn values become false so that the sort below can compare every
                // row and these rows land among the detail rows.
                foreach (DataRow mutRow in ut.DataTable.Rows)
                {
                    if (mutRow["IsMergeColumn"] == null ||
                        mutRow["IsMergeColumn"] == System.DBNull.Value)
                    {
                        mutRow["IsMergeColumn"] = false;
                    }
                }
                // Runs whenever IsShowDetail is present at all, even as "false". Select("true",
                // ...) returns every row, header rows (true) first, then by ColPos; rows (true,3),
                // (false,1), (true,1) become (true,1), (true,3), (false,1). CopyToDataTable throws
                // when there are no rows, and the copy replaces ut.DataTable.
                DataTable dt = ut.DataTable.Select("true", "IsMergeColumn Desc,ColPos ASC").CopyToDataTable();
                ut.DataTable = dt;
            }
            return ut;
        }

        /// <summary>
        /// 判断DataTable里面有没有表体列
        /// catpion为开票折扣的列，隐藏掉，直接判断会导致显示明细
        /// </summary>
        bool hasDetailVisible(DataTable dt)
        {
            try
            {
                // Returns true at the first row that is a detail column (IsMergeColumn 0 or null),
                // shown (display 1) and not a system column (issystem 0); a row with false, true,
                // 0 converts to 0, 1, 0 and qualifies.
                foreach (DataRow r in dt.Rows)
                {
                    int mergeColumn = (r["IsMergeColumn"] == null ||
                        r["IsMergeColumn"] == System.DBNull.Value) ? 0 : Convert.ToInt32(r["IsMergeColumn"]);
                    int visible = (r["display"] == null ||
                        r["display"] == System.DBNull.Value) ? 0 : Convert.ToInt32(r["display"]);
                    int issys = (r["issystem"] == null ||
                        r["issystem"] == System.DBNull.Value) ? 0 : Convert.ToInt32(r["issystem"]);
                    if (mergeColumn == 0 && visible == 1 && issys == 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                // Any failure, such as a missing column or a value Convert.ToInt32 cannot read,
                // counts as no visible detail column.
                return false;
            }

        }

        // 单据列表缩进
        void ColumnIndentedColumn(DataTable dt)
        {
            // The column is added only when missing, so a second call on the same table reuses it.
            DataColumn newColumn = new DataColumn("LevelColumn", typeof(Int32));
            if (!dt.Columns.Contains("LevelColumn"))
            {
                dt.Columns.Add(newColumn);
            }

            foreach (DataRow mutRow in dt.Rows)
            {
                // Level 0 for rows without a parent and 1 for rows with any non-null idParent,
                // even a blank one; the string is converted by the Int32 column.
                int levelColumn = (mutRow["idParent"] == null || mutRow["idParent"] == System.DBNull.Value) ? 0 : 1;
                mutRow["LevelColumn"] = levelColumn.ToString();
            }

            // Same table object, not a copy, so the writes below change the bound data directly.
            DataTable dtTransface = dt;
            foreach (DataRow mutRow in dtTransface.Rows)
            {
                object idParent = mutRow["idParent"];
                // Each child records its parent's row index in parentRowIndex, and the parent
                // gathers child indexes in sonRowIndex as a comma list. With row 0 having id 5 and
                // rows 2 and 3 having idParent 5, row 0 gets "2,3" and rows 2 and 3 get "0".
                if (idParent != System.DBNull.Value && idParent != null && !string.IsNullOrWhiteSpace(idParent.ToString()))
                {
                    string sIdParent = idParent.ToString();
                    DataRow[] rowFindsNew = dtTransface.Select("id='" + sIdParent + "'");
                    if (rowFindsNew != null && rowFindsNew.Length > 0)
                    {
                        // Needs the sonRowIndex and parentRowIndex columns, which
                        // AddCustomDataColumns adds, so this method only works after that call.
                        if (rowFindsNew[0]["sonRowIndex"] == System.DBNull.Value || string.IsNullOrWhiteSpace(rowFindsNew[0]["sonRowIndex"].ToString()))
                        {
                            rowFindsNew[0]["sonRowIndex"] = dt.Rows.IndexOf(mutRow).ToString();
                        }
                        else
                        {
                            rowFindsNew[0]["sonRowIndex"] = rowFindsNew[0]["sonRowIndex"].ToString() + "," + dt.Rows.IndexOf(mutRow).ToString();
                        }
                        mutRow["parentRowIndex"] = dt.Rows.IndexOf(rowFindsNew[0]).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 标识是否设置过明细显示
        /// </summary>
        public bool IsShowDetailItem
        {
            // Reflects the detail flag worked out by BindData; false until BindData sets it.
            get
            {
                return isShowDetailItem;
            }
            set
            {
                isShowDetailItem = value;
            }
        }

        /// <summary>
        /// Returns the current state of the detail checkbox, including any change made by BindData.
        /// </summary>
        public bool GetCbIsShowDetail()
        {
            return this.cbIsShowDetail.Checked;
        }

        private bool isShowDetailItem = false;
        /// <summary>
        /// Does nothing when the column table has no rows; the detail-checkbox logic and
        /// indentation run only when the solution table has exactly one row.
        /// </summary>
        public void BindData(UFTable ut, UFTable solutionUt)
        {

            if (ut.DataTable.Rows.Count > 0)
            {
                #region 动态添加栏目设置相关数据列
                //注意顺序，先添加数据列，再添加列，否则设置对齐方式会报错
                AddCustomDataColumns(ut);
                // Reads the solution table, not the column table, to decide on the total column.
                AddCustomerGridColumns(solutionUt);
                #endregion
                // Active and selected cell colours given as RGB values.
                this.grid.ActiveCellColor = Color.FromArgb(175, 213, 255);
                this.grid.SelectedCellColor = Color.FromArgb(102, 153, 204);

                // Names of client-side functions the grid calls on value change, cell and row
                // checks, and row click.
                this.grid.OnValueChange = "ColumnSetClientValueChange";
                this.grid.OnCellDataCheck = "ColumnSetRowDataCheck";
                this.grid.OnRowClicked = "onRowClick";
                this.grid.OnRowDataCheck = "ColumnSetRowDataCheck";
                this.grid.DataSource = ut.DataTable;
                // With zero or several solution rows the checkboxes keep the state set in
                // Page_Load.
                if (solutionUt.DataTable.Rows.Count == 1)
                {
                    // Local copy that shadows the field; IsShowDetail counts as true when its text
                    // is "true" in any letter case.
                    bool isShowDetailItem = solutionUt.DataTable.Rows[0]["IsShowDetail"].ToString().ToLower() == "true" ? true : false;
                    // 采购开票折扣 当开票折扣可见时，判断option[displayMergeColumn]的值
                    // catpion为开票折扣的列，隐藏掉，直接判断会导致显示明细
                    if (isShowDetailItem)
                    {
                        if (Request.QueryString["ColumnSetKey"] != null && Request.QueryString["ColumnSetKey"] == "GLDocList")
                        {
                            isShowDetailItem = true;
                        }
                        else
                        {
                            // Outside GLDocList the stored option holds only while at least one
                            // shown, non-system detail column remains.
                            isShowDetailItem = hasDetailVisible(ut.DataTable);
                        }

                    }
                    //是否需要过滤掉没有表体行的单据
                    cbIsShowDetail.Checked = isShowDetailItem;
                    this.isShowDetailItem = isShowDetailItem;
                    // IsFirstShowDetail is read with the same case-insensitive "true" test.
                    bool isShowFirst = solutionUt.DataTable.Rows[0]["IsFirstShowDetail"].ToString().ToLower() == "true" ? true : false;
                    //列设置-明细项，只显示第一行明细
                    chkShowFirst.Checked = isShowFirst;
                    // Level and parent/child indexes are filled in only on this path.
                    ColumnIndentedColumn(ut.DataTable);

                    // If the host page exposes a public SetClientcbShowDetailFlag method, it is
                    // called through reflection with the flag text, such as "True:" or "False:".
                    Type t = this.Page.GetType();

                    if (t != null)
                    {
                        MethodInfo method = t.GetMethod("SetClientcbShowDetailFlag");

                        if (method != null)
                        {
                            method.Invoke(this.Page,
                                new object[] { string.Format("{0}:", isShowDetailItem) });
                        }
                    }
                    // When IsShowDetail is absent or "false" the checkbox stays in the markup but
                    // is hidden with display:none, while the label is not rendered at all; any
                    // other value shows both.
                    if (Request["IsShowDetail"] == null)
                    {
                        cbIsShowDetail.Style.Add(HtmlTextWriterStyle.Display, "none");
                        lbShowDetail.Visible = false;
                    }
                    else if (Request["IsShowDetail"].ToString().ToLower() == "false")
                    {
                        cbIsShowDetail.Style.Add(HtmlTextWriterStyle.Display, "none");
                        lbShowDetail.Visible = false;
                    }
                    else
                    {
                        cbIsShowDetail.Visible = true;
                        lbShowDetail.Visible = true;
                    }
                }
            }
        }
        /// <summary>
        /// Adds six helper columns; DataColumnCollection.Add throws on a duplicate name, so this
        /// runs once per table.
        /// </summary>
        private void AddCustomDataColumns(UFTable ut)
        {
            DataTable newTable = ut.DataTable;
            newTable.Columns.Add(new DataColumn("parentRowIndex"));
            newTable.Columns.Add(new DataColumn("sonRowIndex"));
            newTable.Columns.Add(new DataColumn("OrderModeName"));
            foreach (DataRow row in newTable.Rows)
            {
                // Null or empty OrderMode maps to the no-sort caption and ASC or DESC in any case
                // to ascending or descending; other values such as "off" leave the caption empty.
                if (((row["OrderMode"])?.ToString() + string.Empty) == string.Empty)
                {
                    row["OrderModeName"] = "无排序";
                }
                else if (String.Compare(row["OrderMode"].ToString(), "ASC", true) == 0)
                {
                    row["OrderModeName"] = "升序";
                }
                else if (String.Compare(row["OrderMode"].ToString(), "DESC", true) == 0)
                {
                    row["OrderModeName"] = "降序";
                }
            }

            newTable.Columns.Add(new DataColumn("AlignName"));
            // Align codes "0", "1" and "2" map to left, right and centre captions, matching the
            // values of the alignment drop-down; other codes leave it empty.
            foreach (DataRow row in newTable.Rows)
            {
                if (String.Compare(row["Align"].ToString(), "0", true) == 0)
                {
                    row["AlignName"] = "左对齐";
                }
                else if (String.Compare(row["Align"].ToString(), "1", true) == 0)
                {
                    row["AlignName"] = "右对齐";
                }
                else if (String.Compare(row["Align"].ToString(), "2", true) == 0)
                {
                    row["AlignName"] = "中间对齐";
                }
            }

            newTable.Columns.Add(new DataColumn("PartType"));
            foreach (DataRow row in newTable.Rows)
            {
                // Empty IsMergeColumn (including DBNull, whose text is empty) or False marks a
                // detail column, True a header column.
                if (String.Compare(row["IsMergeColumn"].ToString(), string.Empty, true) == 0)
                {
                    row["PartType"] = "明细";
                }
                else if (String.Compare(row["IsMergeColumn"].ToString(), "True", true) == 0)
                {
                    row["PartType"] = "表头";
                }
                else if (String.Compare(row["IsMergeColumn"].ToString(), "False", true) == 0)
                {
                    row["PartType"] = "明细";
                }
            }

            //判断是否有准确的满足可以设置排序的条件
            newTable.Columns.Add(new DataColumn("CanSetSort", typeof(Boolean)));
            // Fields listed in diableSortFields cannot be sorted, and ATPQuantity is always added.
            // "Price,Qty" becomes "Price,Qty,ATPQuantity," and splits into Price, Qty, ATPQuantity
            // and an empty entry that matches no named field.
            string strNoSortKey = Page.Request.QueryString["diableSortFields"];
            if (!string.IsNullOrEmpty(strNoSortKey))
            {
                strNoSortKey = strNoSortKey + ",ATPQuantity,";
            }
            else
            {
                strNoSortKey = "ATPQuantity";
            }
            String[] diableSortFieldArray = null;
            if (!string.IsNullOrEmpty(strNoSortKey))
            {
                diableSortFieldArray = strNoSortKey.Split(',');
            }
            // Every row starts sortable; OrderMode "off" or a name match (trimmed,
            // case-insensitive) turns it off.
            foreach (DataRow row in newTable.Rows)
            {
                row["CanSetSort"] = true;
                if (row["OrderMode"] != null && row["OrderMode"].ToString() == "off")
                {
                    row["CanSetSort"] = false;
                }

                if (diableSortFieldArray != null)
                {
                    for (int i = 0; i < diableSortFieldArray.Length; i++)
                    {
                        if (diableSortFieldArray[i].Trim().ToLower() == (row["Field"].ToString().ToLower()))
                        {
                            row["CanSetSort"] = false;
                        }
                    }
                }
            }
        }

        #region 添加自定义列表列及值类型的处理过程

        /// <summary>
        /// Clears the grid and defines its columns in a fixed order; ut here is the solution table.
        /// </summary>
        private void AddCustomerGridColumns(UFTable ut)
        {
            grid.Clear();
            CheckBoxColumn displayColumn = new CheckBoxColumn("Display", "显示");
            displayColumn.ReadOnly = false;
            // The header carries a select-all checkbox whose id ends in GridIndex and which calls
            // LanMu_AllSelect_Check with this instance's index.
            displayColumn.HeaderText =
                "<span style='vertical-align:top'>显示</span><input id='HeadCheckBox_DisplayColumn" + GridIndex + "' type='checkbox' style='margin-top:1px' onclick='LanMu_AllSelect_Check(this," +
                GridIndex + ");' />";
            displayColumn.Width = Unit.Pixel(50);
            grid.Columns.Add(displayColumn);

            CheckBoxColumn cbf = new CheckBoxColumn("Fixed", "固定列");
            cbf.DataType = typeof(bool).ToString();
            cbf.ReadOnly = false;
            // The fixed column is hidden only when IsShowFixedColumn is "false" in any case.
            if (Request["IsShowFixedColumn"] == null)
            {
                cbf.Visible = true;
            }
            else if (Request["IsShowFixedColumn"].ToString().ToLower() == "false")
            {
                cbf.Visible = false;
            }
            else
            {
                cbf.Visible = true;
            }
            cbf.Width = Unit.Pixel(50);
            grid.Columns.Add(cbf);



            TextBoxColumn captionColumn = new TextBoxColumn("Caption", "栏目名称");
            captionColumn.ReadOnly = true;
            captionColumn.Width = Unit.Pixel(150);
            grid.Columns.Add(captionColumn);

            TextBoxColumn partColumn = new TextBoxColumn("PartType", "类型");
            partColumn.DataType = typeof(System.String).ToString();
            partColumn.ReadOnly = true;
            partColumn.Width = Unit.Pixel(40);
            // Same visibility rule as the detail checkbox: hidden when IsShowDetail is absent or
            // "false".
            if (Request["IsShowDetail"] == null)
            {
                partColumn.Visible = false;
            }
            else if (Request["IsShowDetail"].ToString().ToLower() == "false")
            {
                partColumn.Visible = false;
            }
            else
            {
                partColumn.Visible = true;
            }
            grid.Columns.Add(partColumn);

            TextBoxColumn widthColumn = new TextBoxColumn("Width", "列宽");
            widthColumn.DataType = typeof(System.Int32).ToString();
            widthColumn.ReadOnly = true;
            widthColumn.Width = Unit.Pixel(50);
            widthColumn.Visible = false;
            grid.Columns.Add(widthColumn);

            // Hidden column that holds the alignment code behind the visible caption column.
            TongColumn alignColumn = new TongColumn("Align", string.Empty)
            {
                Visible = false
            };
            grid.Columns.Add(alignColumn);

            ComboColumn alignNameColumn = new ComboColumn("AlignName", "对齐方式");
            alignNameColumn.ReadOnly = false;
            alignNameColumn.Visible = false;
            alignNameColumn.DataType = typeof(System.String).ToString();
            alignNameColumn.Width = Unit.Pixel(80);
            // Links the combo to the Align column through valueColumn, so choosing a caption
            // stores its code there.
            alignNameColumn.ExtendedProperties = "<?xml version='1.0'?><Info valueColumn='Align'/>";
            grid.Columns.Add(alignNameColumn);
            DropDownList ddlAlign = alignNameColumn.ControlEditor as DropDownList;
            ddlAlign.Items.Add(new ListItem("左对齐", "0"));
            ddlAlign.Items.Add(new ListItem("右对齐", "1"));
            ddlAlign.Items.Add(new ListItem("中间对齐", "2"));

            TongColumn orderModeColumn = new TongColumn("OrderMode", string.Empty)
            {
                Visible = false
            };
            grid.Columns.Add(orderModeColumn);

            // Only ShowOrderMode "0" hides the sort column.
            ComboColumn orderModeNameColumn = new ComboColumn("OrderModeName", "排序");
            if (Request.QueryString["ShowOrderMode"] != null)
            {
                if (Request.QueryString["ShowOrderMode"] == "0")
                {
                    orderModeNameColumn.Visible = false;
                }
            }
            orderModeNameColumn.ReadOnly = false;
            orderModeNameColumn.DataType = typeof(System.String).ToString();
            orderModeNameColumn.Width = Unit.Pixel(50);
            // Pairs the caption column with OrderMode; the item values ASC, DESC and empty match
            // the mapping in AddCustomDataColumns.
            orderModeNameColumn.IDColumn = "OrderMode";
            grid.Columns.Add(orderModeNameColumn);
            DropDownList ddlOrderMode = orderModeNameColumn.ControlEditor as DropDownList;
            ddlOrderMode.Items.Add(new ListItem("升序", "ASC"));
            ddlOrderMode.Items.Add(new ListItem("降序", "DESC"));
            ddlOrderMode.Items.Add(new ListItem("无排序", string.Empty));

            #region CheckBox column
            DataTable dtLanMu = ut.DataTable;
            // The total column is added only when the solution table has rows, FromDraft is 0 and
            // the first row's IsTotal is "true" in any case.
            if (dtLanMu != null && dtLanMu.Rows.Count > 0 && FromDraft == 0)
            {
                if ((dtLanMu.Rows[0]["IsTotal"])?.ToString() + string.Empty != string.Empty)
                {

                    if (String.Compare(dtLanMu.Rows[0]["IsTotal"].ToString(), "true", true) == 0)
                    {
                        CheckBoxColumn ISTotal = new CheckBoxColumn("IsTotal", "合计")
                        {
                            ReadOnly = false,
                            Width = Unit.Pixel(30),
                            Visible = true
                        };
                        grid.Columns.Add(ISTotal);
                    }
                }
            }
            #endregion

            // Hidden columns from here on keep row data (old display flag, merge flag, position,
            // key, field, total and sort options) in the grid without showing it.
            CheckBoxColumn displayOldColumn = new CheckBoxColumn("DisplayOld", string.Empty);
            displayOldColumn.ReadOnly = true;
            displayOldColumn.DataType = typeof(System.Boolean).ToString();
            displayOldColumn.Width = Unit.Pixel(50);
            displayOldColumn.Visible = false;
            grid.Columns.Add(displayOldColumn);

            TextBoxColumn mergeColumn = new TextBoxColumn("IsMergeColumn", string.Empty);
            mergeColumn.DataType = typeof(System.String).ToString();
            mergeColumn.ReadOnly = true;
            mergeColumn.Width = Unit.Pixel(100);
            mergeColumn.Visible = false;
            grid.Columns.Add(mergeColumn);

            TongColumn cpColumn = new TongColumn("ColPos", string.Empty)
            {
                Visible = false
            };
            grid.Columns.Add(cpColumn);

            TongColumn keyColumn = new TongColumn("Key", string.Empty)
            {
                Visible = false
            };
            grid.Columns.Add(keyColumn);

            TongColumn fieldColumn = new TongColumn("Field", string.Empty)
            {
                Visible = false
            };
            grid.Columns.Add(fieldColumn);

            new TongColumn("FieldType", string.Empty);
            fieldColumn.Visible = false;
            fieldColumn.Width = Unit.Pixel(0);
            grid.Columns.Add(fieldColumn);

            TongColumn haveTotal = new TongColumn("IsShowTotal", string.Empty);
            haveTotal.Visible = false;
            haveTotal.Width = Unit.Pixel(0);
            grid.Columns.Add(haveTotal);

            CheckBoxColumn MustSelect = new CheckBoxColumn("MustSelect", string.Empty)
            {
                Visible = false
            };
            grid.Columns.Add(MustSelect);

            TongColumn refdtoprop = new TongColumn("refdtoprop", string.Empty)
            {
                Visible = false
            };
            grid.Columns.Add(refdtoprop);

            TongColumn dtoprop = new TongColumn("dtoprop", string.Empty)
            {
                Visible = false
            };
            grid.Columns.Add(dtoprop);

            TongColumn sortCanSet = new TongColumn("CanSetSort", string.Empty)
            {
                Visible = false
            };
            grid.Columns.Add(sortCanSet);

            // 单据列表缩进
            TongColumn spaceColumn = new TongColumn("LevelColumn", "存储缩进级次数");
            spaceColumn.Visible = false;
            spaceColumn.ReadOnly = true;
            grid.Columns.Add(spaceColumn);

            TongColumn parentRowIndex = new TongColumn("parentRowIndex", "父级行的索引");
            parentRowIndex.Visible = false;
            parentRowIndex.ReadOnly = true;
            grid.Columns.Add(parentRowIndex);

            TongColumn sonRowIndex = new TongColumn("sonRowIndex", "子级行的索引");
            sonRowIndex.Visible = false;
            sonRowIndex.ReadOnly = true;
            grid.Columns.Add(sonRowIndex);

            // The fuzzy-search column is added only for DropDownGrid_ keys; short-circuit
            // evaluation means the service is asked about search support only after both query
            // checks pass.
            if (Request.QueryString["ColumnSetKey"] != null
                && Request.QueryString["ColumnSetKey"].Contains("DropDownGrid_")
                && columnSetService.GetColumnSetIsRearch(this.strColumnSetKeys[int.Parse(GridIndex)], strUserID) == true)
            {
                CheckBoxColumn isSearchColumn = new CheckBoxColumn("IsSearch", "模糊查找");
                isSearchColumn.ReadOnly = false;
                isSearchColumn.Width = Unit.Pixel(70);
                grid.Columns.Add(isSearchColumn);
            }
            // Indents the Caption text by each row's LevelColumn value, starting from row 0.
            grid.IndentedColumn = "Caption";
            // 单据列表缩进
            grid.IndentedLevelColumn = "LevelColumn";
            grid.IndentedStartIndex = 0;
        }

        #endregion

        /// <summary>
        /// Writes the panel's own markup instead of the default output; only the seven child
        /// controls held in fields are rendered, inside a table whose outer div takes this
        /// control's ID.
        /// </summary>
        public override void RenderControl(HtmlTextWriter htmlTextWriter)
        {
            const string spacer = "                                        <div class=\"div_height8\" style=\"height: 8px;\"></div>";

            htmlTextWriter.Write("<div id='" + this.ID + "'>");
            // Full-size white overlay, hidden by default, that stops click events from bubbling
            // when shown.
            htmlTextWriter.Write("<div id=\"PingBi\" style=\"position: absolute; background-color: White; width: 100%; height: 100%; z-index: 99999; display: none\""
                + "    onclick='event.cancelBubble=true;return true;'>"
                + "</div> ");
            // Key presses anywhere in this area go to KeyDown with this instance's GridIndex.
            htmlTextWriter.Write("<div class=\"container5\" id=\"keyDownArea\" style=\"background-color: #f9f9f9;\" onkeydown=\"KeyDown(" + GridIndex + ")\">"
                + "    <table class=\"table\" style=\"width: 200px; \">"
                + "        <tr>"
                + "            <td valign=\"top\" colspan=\"2\">"
                + "                <table class=\"table\">"
                + "                    <tr align=\"center\">");
            td1.RenderControl(htmlTextWriter);
            // The help image opens the help page in a new window.
            htmlTextWriter.Write("                        <td> "
                + "                            <div class=\"div_width8\">"
                + "                            </div>"
                + "                        </td>"
                + "                        <td valign=\"top\">"
                + "                            <table style=\"height: 320px\">"
                + "                                <tr style=\"height: 15px;\">"
                + "                                    <td>"
                + "<img alt=\"帮助\" class=\"t-help-div\"  style=\"position: relative; top: -5px;\" border=\"0\" src=\"../App_Themes/Ufida/images/Top/help.png\""
                + "                                            onclick=\"javascript: window.open('/WebHelp/TPlusHelp.htm#navigate=PO/Subject/Cote.htm', '', '')\" />"
                + "                                    </td>"
                + "                                </tr>"
                + "                                <tr>"
                + "                                    <td valign=\"middle\" align=\"left\" style=\"width: 60px; padding-right: 5px;\">");
            btTop.RenderControl(htmlTextWriter);
            // The same fixed-height spacer separates each pair of move buttons.
            htmlTextWriter.Write(spacer);
            btUP.RenderControl(htmlTextWriter);
            htmlTextWriter.Write(spacer);
            btDown.RenderControl(htmlTextWriter);
            htmlTextWriter.Write(spacer);
            btBottom.RenderControl(htmlTextWriter);
            htmlTextWriter.Write("                                    </td>"
                + "                                </tr>"
                + "                            </table>"
                + "                        </td>"
                + "                    </tr>"
                + "                </table>"
                + "            </td>"
                + "        </tr>"
                + "        <tr>"
                + "            <td style=\"vertical-align: top\">"
                + "                <table border=\"0\" cellpadding=\"0\" cellspacing=\"0\">"
                + "                    <tr>"
                + "                        <td>");
            // Detail checkbox, its label and the first-row checkbox share one row; their
            // visibility was set in Page_Load and BindData.
            cbIsShowDetail.RenderControl(htmlTextWriter);
            htmlTextWriter.Write("                        </td>" + "                        <td>");
            lbShowDetail.RenderControl(htmlTextWriter);
            htmlTextWriter.Write("                        </td>" + "                        <td>");
            chkShowFirst.RenderControl(htmlTextWriter);
            htmlTextWriter.Write("                        </td>"
                + "                    </tr>"
                + "                </table>"
                + "            </td>"
                + "        </tr>"
                + "    </table>"
                + "</div>"
                + "</div>");
        }
        #endregion
    }
}
