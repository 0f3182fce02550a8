/*
 * Lets a user edit how the columns of one named grid table are shown: their titles, their
 * visibility and their sort direction, with nested column groups shown as an indented tree.
 * Page_Load checks the login, reads TableName and ViewType from the query string and loads the
 * TableInfo through ITongGridService. It builds the grid's columns on every request, and on the
 * first load only it flattens the table's columns or group tree into the dt DataTable and binds
 * it. The flattening goes SetTable, then SetGroupTable or SetColumnTable, then
 * FillColumnGroupTable and FillColumnTable row by row, and ends in SetGridDataSource, which prunes
 * empty groups and decides which cells can be edited. Saving comes through the Ajax method
 * btnSave_Click, which reloads the TableInfo, has GetTableChangedInfo copy the grid rows back onto
 * it by ID, re-sorts the groups and calls SaveTableInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.UIP.UIP.Tree;
using Lanmeria.EAP.TSystem.Common;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using AjaxPro;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.SessionService.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.NetService;
using Ufida.T.CodeRule.BasicCodeRuleClasses;
using Ufida.T.EAP.App.Module;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.SM.DTO.BuildInObj;
using Ufida.T.SM.Login.BPInterface;
using Ufida.T.UIP.Base.FormSubmit;
using Ufida.T.UIP.Base.Taglib;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Privilege.Entity;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    public class TableDesign : App_Code.BasePage
    {
        /// <summary>
        /// Obtained once per page instance from the service factory. It loads the TableInfo in
        /// Page_Load and again in btnSave_Click, and it saves the TableInfo there.
        /// </summary>
        ITongGridService tgService = (ITongGridService) Ufida.T.EAP.Aop.ServiceFactory.getService();
        /// <summary>
        /// Set only from the trimmed TableName query value. Page_Load also copies it into the
        /// hidden txtCurVoucherName field so the client can read it.
        /// </summary>
        private string tableName = string.Empty;
        /// <summary>
        /// Loaded in Page_Load and replaced by a fresh copy in btnSave_Click before the edits are
        /// applied. Find searches this field, not a parameter, so it must hold the same object that
        /// GetTableChangedInfo is working on.
        /// </summary>
        private TableInfo tableInfo;
        /// <summary>
        /// SetGridDataSource adds a ColumnSetInit call to this text for the grid's client ID.
        /// </summary>
        string loadJavaScript = string.Empty;
        /// <summary>
        /// Created by InitDataTable inside SetTable, so it stays null on postbacks, where SetTable
        /// is not called. FillColumnTable adds rows to it, and SetGridDataSource edits it and binds
        /// it.
        /// </summary>
        private DataTable dt;

        /// <summary>
        /// These three defaults are replaced by fixed messages in ReadResources at the start of
        /// Page_Load. pageLoadError is the text shown when a save finds no tableInfo.
        /// </summary>
        string saveSuccess = "SaveSuccess";
        string saveFailed = "SaveFailed";
        string pageLoadError = "Table001";
        /// <summary>
        /// Overwritten from the ViewType query value in Page_Load. Only the exact value "Column"
        /// picks the other page title.
        /// </summary>
        string viewType = "Table";//Table「表格」或者Column「栏目集」

		/// <summary>
		/// The controls get fixed IDs because client script finds them by ID. GetScript, for
		/// example, looks up the element TongGrid1_div.
		/// </summary>
		readonly HtmlForm frmMain = new HtmlForm {ID = "frmMain"};
		readonly HtmlHead Head1 = new HtmlHead {ID = "Head1"};
		readonly HtmlInputHidden txtCurVoucherName = new HtmlInputHidden {ID = "txtCurVoucherName"};
		readonly TongGrid TongGrid1 = new TongGrid{ID = "TongGrid1",Height = new Unit("300px"),Width = new Unit("430px"), 
		               SkinID="ufida",OnValueChange="myOnValueChange()"};
        /// <summary>
        /// Opens the advanced settings dialog on the client and returns false, so this button never
        /// posts back. Page_Load decides whether it is shown.
        /// </summary>
        readonly Button btnAdvanceSet = new Button { CssClass = "btn_normal big", ID = "btnAdvanceSet", OnClientClick = @"if (document.readyState != 'complete') return false;ShowDialog('AdvanceSetWindow');return false;", Visible = true, Width = new Unit("90px"), TabIndex = 5 };
		/// <summary>
		/// The click does nothing until the document has finished loading, and AllDataCheck
		/// returning false stops the save on the client.
		/// </summary>
		readonly Button btnSave = new Button {CssClass = "btn_normal big", ID = "btnSave", TabIndex = 1, OnClientClick= @"if (document.readyState != 'complete') return false;if(AllDataCheck()==false)return false;"};
		/// <summary>
		/// Calls CloseConfirm on the client and returns false, so cancelling never posts back.
		/// </summary>
		readonly Button btnCancel = new Button {CssClass = "btn_normal big", ID = "btnCancel",TabIndex = 2, OnClientClick="CloseConfirm();return false;"};
        /// <summary>
        /// Runs before Page_Load, so every control is registered before Page_Load sets its values.
        /// Each button's text and tooltip come from the same global resource key.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(frmMain);
            AddControls(Head1);
            AddControls(txtCurVoucherName);
            AddControls(TongGrid1);
            btnAdvanceSet.Text = GetGlobalResourceObject("Voucher", "Voucher8016");
            btnAdvanceSet.ToolTip = GetGlobalResourceObject("Voucher", "Voucher8016");
            AddControls(btnAdvanceSet);
            btnSave.Text = GetGlobalResourceObject("Common","CommonOk");
            btnSave.ToolTip = GetGlobalResourceObject("Common", "CommonOk");
            AddControls(btnSave);
            btnCancel.Text = GetGlobalResourceObject("Common","CommonCancel");
            btnCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel");
            AddControls(btnCancel);
        }
	    protected override void Page_LoadComplete(PageLoadContext context)
	    {
            // Each result uses the literal text of a ResourceHelper call as its Id and the
            // resolved resource as the replacement text, so text matching those five expressions
            // is replaced with localized strings. The base method runs only after all five results
            // are added.
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"VoucherDesignToTop\")",
                    Text = GetGlobalResourceObject("Voucher", "VoucherDesignToTop")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8013\")",
                    Text = GetGlobalResourceObject("Voucher", "Voucher8013")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8014\")",
                    Text = GetGlobalResourceObject("Voucher", "Voucher8014")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"VoucherDesignToBottom\")",
                    Text = GetGlobalResourceObject("Voucher", "VoucherDesignToBottom")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"CommonComponent\", \"CommonComponent1046\")",
                    Text =
                        GetGlobalResourceObject("CommonComponent", "CommonComponent1046")
                });
            base.Page_LoadComplete(context);
	    }
        /// <summary>
        /// Stops early in two cases: when the user is not logged in, and when the table name is
        /// missing or unknown. In both cases the handler from ExceptionHandlerFactory deals with
        /// the page and nothing else is built.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The as cast gives null when the current user is not a UserInfo. Reading IsLogin
                // then throws, and that exception also goes to the catch below.
                var userInfo =
                    Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
                if (!userInfo.IsLogin)
                {
                    throw new SessionException();
                }
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return;
            }

            // The message fields are reset before any step that could report an error.
            this.ReadResources();
            try
            {
                // Adding string.Empty turns a missing parameter into "", so both an absent and an
                // empty TableName go to the exception below.
                if (Request.QueryString["TableName"] + string.Empty != string.Empty)
                {
                    // The check above tests the untrimmed value, so a name made only of spaces
                    // passes it, becomes an empty string here and is then passed to GetTableInfo.
                    tableName = Request.QueryString["TableName"].Trim();
                    txtCurVoucherName.Value = tableName;
                }
                else
                {
                    throw new Exception("表格名称不能为空");
                }
                // When ViewType is absent this is null. string.Compare with null returns nonzero,
                // so the title falls back to Voucher8180.
                viewType = Request.QueryString["ViewType"];
                if (string.Compare(viewType, "Column") == 0)
                {
                    Head1.Title = ResourceHelper.GetResourceValue("Voucher","Voucher8181");
                }
                else
                {
                    Head1.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8180");
                }
                // A name the service does not know gives null. That null is turned into the
                // exception below, so the page stops before SetControls reads tableInfo.
                tableInfo = tgService.GetTableInfo(tableName);
                if (tableInfo == null)
                {
                    throw new Exception("不存在指定名称的表格");
                }
            }
            catch (Exception ex)
            {
                // Handled the same way as the login check. Returning here leaves the grid with no
                // columns and no rows.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return;
            }
            // SetControls runs on every request so the grid's columns are built before data is
            // bound or the grid is read on postback. SetTable fills the rows only on the first
            // load.
            this.SetControls(tableInfo);
            if (!this.IsPostBack)
            {
                this.SetTable(tableInfo);
            }
            // The script is registered under the key "prepare" only once per page, so a second
            // registration in the same request is skipped.
            string strScript = "<script language='javascript'> ";
            strScript += this.GetScript();
            strScript += @"</script>";
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("prepare"))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "prepare", strScript);
            }

            // The Advanced Settings button is shown only when ShowBtnAdvanceSet equals "true",
            // ignoring case. Any other value, or no value, hides it.
            if (Request.QueryString["ShowBtnAdvanceSet"] + string.Empty != string.Empty )
            {
                if(Request.QueryString["ShowBtnAdvanceSet"].ToString().ToLower() == "true")
                {
                    btnAdvanceSet.Visible = true;
                }
                else
                {
                    btnAdvanceSet.Visible = false;
                }
            }
            else
            {
                btnAdvanceSet.Visible = false;
            }
        }

        /// <summary>
        /// The messages are fixed Chinese strings rather than resource lookups. They replace the
        /// placeholder values the fields start with.
        /// </summary>
        private  void ReadResources()
        {
            saveSuccess = "保存成功";
            pageLoadError = "加载错误";
            saveFailed = "保存失败";
        }
        /// <summary>
        /// Builds client script that sets GridNames to an empty string, records IsPostBack as
        /// "True" or "False" from bool.ToString, and defines prepareGridData. With the grid ID
        /// TongGrid1, that function gets the element TongGrid1_div and calls its prepareData
        /// method.
        /// </summary>
        private string GetScript()
        {
            string str = "GridNames=";
            str = str + "'';";
            str = str + @"var IsPostBack='" + this.IsPostBack.ToString() + "';"; 
            str += " function prepareGridData(){ ";
            str = str + @"var " + this.TongGrid1.ID + " =document.getElementById('" + this.TongGrid1.ID + "_div');";
            str = str + this.TongGrid1.ID + ".prepareData(); ";
            str += "}";
            return str;
        }

        /// <summary>
        /// The Name given to each column is the key the rest of the page uses. Binding reads values
        /// such as Visible and Title by name, and SetGridDataSource calls setEnableCell with the
        /// same names. Only OriginalTitle, Title, Visible and, when requested, the sort column are
        /// not hidden here.
        /// </summary>
        private void InitGrid(TongGrid grid)
        {
            // Columns are added only once per grid instance, so calling this again does not create
            // duplicates.
            if (grid.Columns.Count == 0)
            {
                
                // A hidden key column. GetTableChangedInfo matches every posted row back to a
                // column or group by this value.
                TextBoxColumn IDCol = new TextBoxColumn("ID", "id");
                IDCol.Visible = false;
                IDCol.DataType = typeof(int).FullName;
                grid.Columns.Add(IDCol);


                // Hidden. For grouped tables, GetTableChangedInfo rewrites it from the row
                // positions before saving.
                TextBoxColumn CtlIndexCol =new TextBoxColumn("CtlIndex", ResourceHelper.GetResourceValue("Voucher","Voucher8001"));//"顺序";
                CtlIndexCol.Visible = false;
                CtlIndexCol.Width = new Unit(60);
                grid.Columns.Add(CtlIndexCol);

                var NameCol = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("Voucher","Voucher8021")); //列名
                NameCol.ReadOnly = true;
                NameCol.Visible = false;
                grid.Columns.Add(NameCol);

                // Read-only. SetControls names it the IndentedColumn, so the tree indentation
                // appears in this column.
                TextBoxColumn OriginalTitleCol = new TextBoxColumn("OriginalTitle",ResourceHelper.GetResourceValue("Voucher","Voucher8002"));//"原标题";
                OriginalTitleCol.DataType = typeof(string).ToString();
                OriginalTitleCol.MaxLength = 50;
                OriginalTitleCol.ReadOnly = true;
                OriginalTitleCol.Width = new Unit(137);
                grid.Columns.Add(OriginalTitleCol);

                // Required and limited to 50 characters. This is the text written back to Title on
                // save.
                TextBoxColumn TitleCol = new TextBoxColumn("Title",ResourceHelper.GetResourceValue("Voucher","Voucher8022"));    //标题
                TitleCol.DataType = typeof(string).ToString();
                TitleCol.MaxLength = 50;
                TitleCol.AllowNull = false;
                TitleCol.Width = new Unit(137);
                grid.Columns.Add(TitleCol);

                // Holds the inverted AllowNull value, so a checked box means the column does not
                // allow null.
                CheckBoxColumn AllowNullColFalseV = new CheckBoxColumn();
                AllowNullColFalseV.Visible = false;
                AllowNullColFalseV.Title = ResourceHelper.GetResourceValue("Voucher","Voucher8003");
                AllowNullColFalseV.Name = "AllowNull";
                AllowNullColFalseV.Width = new Unit(80);
                grid.Columns.Add(AllowNullColFalseV);

                CheckBoxColumn oAllowNullV = new CheckBoxColumn();
                oAllowNullV.Title =ResourceHelper.GetResourceValue("Voucher","Voucher8004");
                oAllowNullV.Name = "oAllowNull";
                oAllowNullV.Width = new Unit(60);
                oAllowNullV.Visible = false;
                grid.Columns.Add(oAllowNullV);


                // Holds the inverted ReadOnly value, so a checked box means the column is not
                // read-only.
                CheckBoxColumn EditReadOnlyColFalseV = new CheckBoxColumn();
                EditReadOnlyColFalseV.Visible = false;
                EditReadOnlyColFalseV.Title = ResourceHelper.GetResourceValue("Voucher","Voucher8044");
                EditReadOnlyColFalseV.Name = "EditReadOnly";
                EditReadOnlyColFalseV.Width = new Unit(80);
                grid.Columns.Add(EditReadOnlyColFalseV);

                CheckBoxColumn oEditReadOnlyV = new CheckBoxColumn();
                oEditReadOnlyV.Visible = false;
                oEditReadOnlyV.Title = ResourceHelper.GetResourceValue("Voucher","Voucher8045");
                oEditReadOnlyV.Name = "oEditReadOnly";
                oEditReadOnlyV.Width = new Unit(60);
                grid.Columns.Add(oEditReadOnlyV);

                // The only checkbox column left visible. Whether each row's box can be changed
                // comes from oVisible, which SetGridDataSource applies.
                CheckBoxColumn VisibleCol = new CheckBoxColumn();
                VisibleCol.Title =ResourceHelper.GetResourceValue("Voucher","Voucher8005");//可见否
                VisibleCol.Name = "Visible";
                VisibleCol.Width = new Unit(45);
                grid.Columns.Add(VisibleCol);

                CheckBoxColumn oVisibleCol = new CheckBoxColumn();
                oVisibleCol.Title = ResourceHelper.GetResourceValue("Voucher","Voucher8006");//原可见否
                oVisibleCol.Name = "oVisible";
                oVisibleCol.Width = new Unit(60);
                oVisibleCol.Visible = false;
                grid.Columns.Add(oVisibleCol);

                TextBoxColumn DefaultValueCol = new TextBoxColumn("DefaultValue",ResourceHelper.GetResourceValue("Voucher","Voucher8116"));//默认值
                DefaultValueCol.DataType = typeof(string).ToString();
                DefaultValueCol.MaxLength = 50;
                DefaultValueCol.Visible = false;
                grid.Columns.Add(DefaultValueCol);

                // Accepts whole numbers from 1 to 880 and is required, but it is hidden, and
                // GetTableChangedInfo does not read Width back.
                TextBoxColumn widthCol = new TextBoxColumn("Width", ResourceHelper.GetResourceValue("Voucher", "Voucher8127"));
                widthCol.AllowNull = false;
                widthCol.DataType = typeof(int).ToString();
                widthCol.Width = Unit.Pixel(60);
                widthCol.MinValue = "1";
                widthCol.MaxValue = "880";
                widthCol.Visible = false;
                grid.Columns.Add(widthCol);

                #region 层级结构，用于保存后台返回的信息
                // SetControls names this the IndentedLevelColumn, so its value sets each row's
                // indent depth.
                TextBoxColumn LevelCol = new TextBoxColumn("Level", "级别");
                LevelCol.DataType = typeof(int).ToString();
                LevelCol.Visible = false;
                grid.Columns.Add(LevelCol);

                TextBoxColumn ParentGroupCol = new TextBoxColumn("ParentGroup", "上级分组ID");
                ParentGroupCol.DataType = typeof(string).ToString();
                ParentGroupCol.Visible = false;
                grid.Columns.Add(ParentGroupCol);

                // The text shown in this column is what GetTableChangedInfo maps back to a
                // SortDir. The item texts below must therefore match the labels written in
                // SetGridDataSource and the cases in that switch.
                ComboColumn OrderModeCol = new ComboColumn("OrderModeName","排序");
                // The sort column is shown only when ShowOrderMode equals "1" exactly.
                if (Request.QueryString["ShowOrderMode"] != null && Request.QueryString["ShowOrderMode"] == "1")
                {
                    OrderModeCol.Visible = true;
                }
                else
                {
                    OrderModeCol.Visible = false;
                }
                OrderModeCol.ReadOnly = false;
                OrderModeCol.DataType = typeof(string).ToString();
                OrderModeCol.Width = Unit.Pixel(60);
                OrderModeCol.IDColumn = "OrderMode";
                grid.Columns.Add(OrderModeCol);
                // Each of the three items pairs a label with a value. The labels are the same
                // three texts used elsewhere on the page.
                DropDownList SortDirList = OrderModeCol.ControlEditor as DropDownList;
                SortDirList.Items.Add(new ListItem("升序", "ASC"));
                SortDirList.Items.Add(new ListItem("降序", "DESC"));
                // The empty value stands for no sort.
                SortDirList.Items.Add(new ListItem("无排序", ""));
                #endregion
            }
        }
        /// <summary>
        /// Builds the empty table behind the grid. The column order is fixed because
        /// FillColumnTable adds each row as a positional list of 19 values, one for each column in
        /// the order added below.
        /// </summary>
        private DataTable InitDataTable()
        {
          DataTable dt = new DataTable();
            
            #region 数据结构列
           
            #region  Grid属性前还原列
                DataColumn IDCol = new DataColumn("ID", typeof(int));
            DataColumn CtlIndex = new DataColumn("CtlIndex",typeof(int));
            DataColumn NameCol = new DataColumn("Name",typeof(string));
            DataColumn OriginalTitleCol = new DataColumn("OriginalTitle", typeof(string));
            DataColumn TitleCol = new DataColumn("Title", typeof(string));
            DataColumn VisibleCol = new DataColumn("Visible", typeof(bool));
            DataColumn oVisibleCol = new DataColumn("oVisible", typeof(bool));
            DataColumn AllowNull=new DataColumn("AllowNull",typeof(bool));
            DataColumn oAllowNullV = new DataColumn("oAllowNull", typeof(bool));
            DataColumn EditReadOnlyCol = new DataColumn("EditReadOnly", typeof(bool));
            DataColumn oEditReadOnlyV = new DataColumn("oEditReadOnly", typeof(bool));
            DataColumn DefaultValueCol = new DataColumn("DefaultValue", typeof(string));
            DataColumn widthCol = new DataColumn("Width",typeof(int));

            // Enable and AllowUserDef have no grid column of their own. They are carried only in
            // the row.
            DataColumn EnableCol = new DataColumn("Enable",typeof(bool));
            DataColumn AllowUserDefCol = new DataColumn("AllowUserDef", typeof(bool));
            #endregion

            //级别
            DataColumn LevelCol = new DataColumn("Level", typeof(int));
            // This is typed as object because group IDs are passed through as given, and the top
            // level passes string.Empty.
            DataColumn ParentGroupIDCol = new DataColumn("ParentGroupID", typeof(object));
            // Set by FillColumnTable and read by SetGridDataSource to tell group rows from column
            // rows. It is never null, because every row supplies a bool.
            DataColumn IsGroupColumnCol = new DataColumn("IsGroupColumn", typeof(bool));
            // Typed as string, so the int? SortDirection that FillColumnTable passes in is stored
            // as its digits. A null becomes DBNull, whose ToString is empty.
            DataColumn OrderModeCol = new DataColumn("OrderModeName", typeof(string));
             #endregion

            #region  Grid列设置
            // The order of the Add calls below sets the position each value must have in
            // FillColumnTable's Rows.Add call.
            dt.Columns.Add(IDCol);
            dt.Columns.Add(CtlIndex);
            dt.Columns.Add(NameCol);
            dt.Columns.Add(OriginalTitleCol);
            dt.Columns.Add(TitleCol);
            dt.Columns.Add(VisibleCol);
            dt.Columns.Add(oVisibleCol);
            dt.Columns.Add(AllowNull);
            dt.Columns.Add(oAllowNullV);
            dt.Columns.Add(EditReadOnlyCol);
            dt.Columns.Add(oEditReadOnlyV);

            dt.Columns.Add(DefaultValueCol);
            dt.Columns.Add(widthCol);
            dt.Columns.Add(EnableCol);
            dt.Columns.Add(AllowUserDefCol);

            dt.Columns.Add(LevelCol);     //级别
            dt.Columns.Add(ParentGroupIDCol);
            dt.Columns.Add(IsGroupColumnCol);//是否为组列
            dt.Columns.Add(OrderModeCol);
            #endregion
            return dt;
        }
        /// <summary>
        /// Configures the grid on every request. Rows cannot be added or deleted, so the row set is
        /// exactly what SetTable produced. The On values name the client functions called for row
        /// clicks, combo clicks, value changes and row checks, and the attributes give the client
        /// the DtoName and TableID. InitGrid adds the columns last.
        /// </summary>
        private void SetControls(TableInfo tbinfo)
        {
            TongGrid grid = TongGrid1;
            grid.ReadOnly = false;
            grid.AllowAdd = false;
            grid.AllowDelete = false;
            grid.Height = new Unit(340);
            grid.Width = new Unit(430);
            grid.ColumnSizeable = true;
            grid.RowHeaderVisible = true;
            grid.OnRowClicked = "myOnRowClicked";
            grid.OnComboClick = "myComboClick";
            grid.OnValueChange = "myOnValueChange";
            grid.OnRowDataCheck = "GridRowDataCheck";
            // Indentation uses each row's OriginalTitle text and its Level number.
            grid.IndentedColumn = "OriginalTitle";
            grid.IndentedLevelColumn = "Level";
            grid.ParentFieldName = tbinfo.Title;
            ((WebControl)grid).Attributes.Add("Type", "TableInfo");
            ((WebControl)grid).Attributes.Add("DtoName", tbinfo.DtoName);
            ((WebControl)grid).Attributes.Add("TableID", tbinfo.ID.ToString());

            this.InitGrid(grid);
        }

        /// <summary>
        /// A table with any column groups is shown from its group tree only, and its Columns list
        /// is not read. Otherwise the flat Columns list is used. Both paths end by binding dt to
        /// the grid.
        /// </summary>
        private void SetTable(TableInfo tbinfo)
        {
            if (tbinfo == null)
            {
                return;
            }
            // A new DataTable is made on each call, so rows never carry over from an earlier fill.
            this.dt = this.InitDataTable();

            if(tbinfo.ColumnGroups != null && tbinfo.ColumnGroups.Count > 0)
            {
                this.SetGroupTable(tbinfo.ColumnGroups);

            }
            else
            {
                this.SetColumnTable(tbinfo.Columns);
            }
          
        }

        /// <summary>
        /// Flat tables have no groups, so every row gets level 0 and an empty parent group ID, and
        /// SetGridDataSource never treats it as a group row.
        /// </summary>
        private void SetColumnTable(IList<TableColumnInfo> tcList)
        {
            foreach (TableColumnInfo tci in tcList)
            {

                this.FillColumnTable(tci, 0, string.Empty);

            }
            this.SetGridDataSource();
        }

        /// <summary>
        /// Top-level groups that have child groups are walked recursively by SetColumnGroupTable.
        /// Groups without child groups are filled directly, but only when their ColumnLevel is 0.
        /// </summary>
        private void SetGroupTable(IList<TableColumnGroupInfo> tcgList)
        {
            foreach (TableColumnGroupInfo tcInfo in tcgList)
            {
                if (tcInfo.ColumnGroups != null && tcInfo.ColumnGroups.Count > 0)
                {
                    this.SetColumnGroupTable(tcInfo);
                }
                else
                {
                    // A group with no child groups is added here only at level 0. Deeper childless
                    // groups are reached through the recursion in SetColumnGroupTable.
                    if(tcInfo.ColumnLevel==0)
                    {
                        this.FillColumnGroupTable(tcInfo);
                    }
                }               
            }
            this.SetGridDataSource();
        }

        /// <summary>
        /// Fills the group first and then each child in turn, so rows come out in pre-order. A
        /// group A with children B and C gives rows A, B, C, with each child followed by its own
        /// subtree, so SetGridDataSource's backward loop reaches every child before its parent.
        /// </summary>
        private void SetColumnGroupTable(TableColumnGroupInfo tcg)
        {
            this.FillColumnGroupTable(tcg); //转化为 转化为列组(有子列组的列组，不可编辑)
            if (tcg.ColumnGroups != null && tcg.ColumnGroups.Count!=0)
            {
                foreach (TableColumnGroupInfo tableColGroupInfo in tcg.ColumnGroups)
                {
                    this.SetColumnGroupTable(tableColGroupInfo); //递归
                }
            }
            else
            {
                return;
            }          
        }

        //tcg转化为 tci
        private void FillColumnGroupTable(TableColumnGroupInfo tcg)
        {          
            // The ID is overwritten with the group ID even when the group wraps a column, so each
            // grid row's ID is a group ID and Find can look it up.
            TableColumnInfo tableColInfo = new TableColumnInfo();

            //如果tableGroupInfo中有对应的Column,则取该column填充表格，否则用该tableGroupInfo去填充
            if (tcg.Column != null)
            {
                tableColInfo = tcg.Column;
                tableColInfo.ID = tcg.ID;
            }
            else  //tcg无子节点,且column为空
            {
                tableColInfo.ID = tcg.ID;
                tableColInfo.ColIndex = tcg.ColIndex;
                tableColInfo.Name = tcg.Name;
                if (tcg.Column == null)
                {
                    // Uses the group's OriginalTitle field when it is set, and falls back to the
                    // group's Title otherwise.
                    tableColInfo.OriginalTitle = tcg.GetFieldValue("OriginalTitle") != null ? tcg.GetFieldValue("OriginalTitle").ToString() : tcg.Title; 
                }
                else
                {
                    tableColInfo.OriginalTitle = tcg.Column.OriginalTitle;
                }
                tableColInfo.Title = tcg.Title;
                // For a group row that has children, SetGridDataSource later replaces this with
                // the combined visibility of those children.
                tableColInfo.Visible = tcg.Visible;

                // This marker flags a row as a group row. FillColumnTable tests only whether the
                // value is non-null.
                tableColInfo.SetFieldValue("dcIsGroupColumn", true);
            }
            // The group's level and parent group ID place the row in the indented tree and let
            // SetGridDataSource find its children.
            this.FillColumnTable(tableColInfo, tcg.ColumnLevel, tcg.ParentGroupID);
          
        }

        /// <summary>
        /// Adds one row for each accepted column. Each getAllowDefineProp call can throw, and any
        /// failure leaves that flag false, which later makes the matching checkbox uneditable in
        /// SetGridDataSource.
        /// </summary>
        private void FillColumnTable(TableColumnInfo tcinfo, int columnlevel, object parentgroupid)
        {
            // Only columns that are both system-shown and user-definable get a row. Every other
            // column is left out of the grid and never changes.
            if (tcinfo.ShowSysField && tcinfo.AllowUserDef)
            {
                bool visCol;
                //之前未保存的Table没有存原值，加入try catch
                try
                {
                    visCol = tcinfo.getAllowDefineProp("Visible");
                }
                catch
                {
                    visCol = false;
                }
                
                bool nullCol;
                try
                {
                    nullCol = tcinfo.getAllowDefineProp("AllowNull");
                }
                catch
                {
                    nullCol = false;
                }

                bool roCol;
                try
                {
                    roCol = tcinfo.getAllowDefineProp("ReadOnly");
                }
                catch
                {
                    roCol = false;
                }
                // Only rows built from a group without a Column carry the dcIsGroupColumn field.
                // Rows for real columns, including columns wrapped by a group, are not group rows.
                bool IsGroupCol = false;
                if (tcinfo.GetFieldValue("dcIsGroupColumn") != null)
                    IsGroupCol = true;

                // The values must stay in the column order set in InitDataTable. AllowNull and
                // EditReadOnly are stored inverted, and Enable takes ReadOnly as it is.
                this.dt.Rows.Add(
                    tcinfo.ID,
                    tcinfo.ColIndex,
                    tcinfo.Name,
                    tcinfo.OriginalTitle,
                    tcinfo.Title,
                    tcinfo.Visible,
                    visCol,
                    !tcinfo.AllowNull,
                    nullCol,
                    !tcinfo.ReadOnly,
                    roCol,
                    tcinfo.DefaultValue,
                    tcinfo.Width,
                    tcinfo.ReadOnly,
                    tcinfo.AllowUserDef,
                    columnlevel,
                    parentgroupid,
                     IsGroupCol,
                    //是否为组列
                    (int?)tcinfo.SortDirection
                    );
            }
        }
        /// <summary>
        /// Finishes the rows in two passes. The backward loop prunes empty groups, sets group
        /// visibility and turns sort values into labels. The forward loop then binds the table and
        /// decides which cells can be edited.
        /// </summary>
        private void SetGridDataSource()
        {
            // Walks backwards because group rows with no child rows are removed in the loop;
            // counting down keeps the index valid for rows not yet visited.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                // Children sit after their parent in dt, so this backward loop handles them first,
                // and a subgroup already removed for having no rows no longer counts. If group A
                // holds only group B and B holds no rows, B is dropped first and then A is
                // dropped.
                if ((bool)dt.Rows[i]["IsGroupColumn"])
                {
                    // Child rows are matched on the ParentGroupID column against this row's ID as
                    // text, so a group with ID 7 collects every row whose parent group is '7'.
                    DataRow[] drs = dt.Select("parentgroupid='" + dt.Rows[i]["ID"].ToString() + "'");
                    // A group row with no children is dropped, so empty groups never show in the
                    // grid.
                    if (drs.Length == 0)
                    {
                        dt.Rows.RemoveAt(i);
                        continue;
                    }
                    else
                    {
                        // Nested groups below this row have already been updated by the time their
                        // visibility is combined here, so a group's value takes the groups beneath
                        // it into account.
                        DataRow[] tmpdrs = dt.Select("parentgroupid='" + dt.Rows[i]["ID"].ToString() + "'");
                        // A group counts as visible only when all its children are visible. For
                        // example, children with Visible true, true, false give false for the
                        // group; oVisible is combined the same way.
                        bool chk = true;
                        bool ochk = true;
                        for (int j = 0; j < tmpdrs.Length; j++)
                        {
                            chk = chk && Convert.ToBoolean(tmpdrs[j]["Visible"]);
                            ochk = ochk && Convert.ToBoolean(tmpdrs[j]["oVisible"]);
                        }
                        dt.Rows[i]["Visible"] = chk;
                        dt.Rows[i]["oVisible"] = ochk;
                    }                    
                }
                else
                {
                    // SortDirection is stored here as text. 0, 1 and 2 turn into the ascending,
                    // descending and no-sort labels, and an empty value also gets the no-sort
                    // label.
                    if (dt.Rows[i]["OrderModeName"].ToString() == "0")
                    {
                        dt.Rows[i]["OrderModeName"] = "升序";
                    }
                    else if (dt.Rows[i]["OrderModeName"].ToString() == "1")
                    {
                        dt.Rows[i]["OrderModeName"] = "降序";
                    }
                    else if (dt.Rows[i]["OrderModeName"].ToString() == "2" || dt.Rows[i]["OrderModeName"] + string.Empty == string.Empty)
                    {
                        dt.Rows[i]["OrderModeName"] = "无排序";
                    }
                    else if (dt.Rows[i]["OrderModeName"].ToString() == "3")
                    {
                        dt.Rows[i]["OrderModeName"] = "无排序";
                        TongGrid1.setEnableCell(i,"OrderModeName",false);
                    }
                }
            }
            // The rows are final only after the loop above, so the grid is bound here, and the
            // setEnableCell calls below use row positions in that final order.
            this.TongGrid1.DataSource = dt.DefaultView;
            //列的是否可编辑，只能任系统控制
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Whether each flag can be edited comes from its stored original value
                // (oAllowNull, oVisible, oEditReadOnly), not from the current value.
                TongGrid1.setEnableCell(i, "AllowNull", Convert.ToBoolean(dt.Rows[i]["oAllowNull"]));
                TongGrid1.setEnableCell(i, "Visible", Convert.ToBoolean(dt.Rows[i]["oVisible"]));
                TongGrid1.setEnableCell(i, "EditReadOnly", Convert.ToBoolean(dt.Rows[i]["oEditReadOnly"]));
                // The match ignores case and looks anywhere in the name. Any column whose Name
                // contains "freeitem" has its title and its required and read-only flags locked.
                if (dt.Rows[i]["Name"].ToString().ToLower().IndexOf("freeitem")!=-1)
                {
                    TongGrid1.setEnableCell(i, "Title", false);
                    TongGrid1.setEnableCell(i, "AllowNull", false);
                    TongGrid1.setEnableCell(i, "EditReadOnly", false);
                }
            }

            // The call names the grid by its ClientID.
            loadJavaScript = loadJavaScript + @"ColumnSetInit('" + TongGrid1.ClientID + "');";
        }
        /// <summary>
        /// This copies the edited grid rows back onto the TableInfo it is given. That TableInfo is
        /// the copy just reloaded from the service, so edits are laid over the latest server state.
        /// </summary>
        private TableInfo GetTableChangedInfo(TableInfo tbinfo)
        {
            // The rows come from the grid's DataSource. When that holds no table, no row is
            // applied and only the table's status is changed below.
            DataTable dt = (DataTable)TongGrid1.DataSource;

            #region 设置CtlIndex
            if (dt != null)
            {
                // For grouped tables, each row's CtlIndex is set to its position in the grid plus
                // one, level by level, starting at level 0. The loop ends at the first level that
                // has no rows. For example, level-0 rows at grid positions 0 and 3 get CtlIndex 1
                // and 4.
                if (tbinfo.ColumnGroups != null && tbinfo.ColumnGroups.Count > 0)
                {
                    int i = 0;
                    // Starts at level 0. The loop stops at the first level number that has no
                    // rows, so levels after a gap are never renumbered.
                    DataRow[] drs = dt.Select("Level=" + i.ToString());
                    while (drs != null && drs.Length != 0)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            if (dt.Rows[j]["Level"].ToString() == i.ToString())
                            {
                                dt.Rows[j]["CtlIndex"] = j + 1;
                            }
                        }
                        i++;
                        drs = dt.Select("Level=" + i.ToString());
                    }
                }
            }
            #endregion

            // save status to modified
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Grouped tables are matched by ID anywhere in the group tree, while flat
                    // tables are matched against the top-level Columns list only. Rows with no
                    // match are skipped.
                    if (tbinfo.ColumnGroups != null && tbinfo.ColumnGroups.Count > 0)
                    {
                        TableColumnGroupInfo tcgInfo = new TableColumnGroupInfo();
                        // Looks up the row's ID anywhere in the group tree of the tableInfo field.
                        // Group rows and rows for wrapped columns both match by the group ID that
                        // FillColumnGroupTable gave them.
                        tcgInfo = this.Find(dr["ID"].ToString());
                        if (tcgInfo != null)
                        {
                            // Every matched group takes the row's order, title and visibility. A
                            // group that wraps a column also passes them on to that column below.
                            tcgInfo.ColIndex = Convert.ToInt32(dr["CtlIndex"]);
                            tcgInfo.Title = dr["Title"].ToString();
                            tcgInfo.Visible = Convert.ToBoolean(dr["Visible"]);
                            tcgInfo.Status = DTOStatus.Modified;

                            //组列属性的属性值为columns属性的属性值
                            if (tcgInfo.Column != null)  //为了满足，在没有修改组列属性时，可能某些数据出问题的情况（包括子孙类该情况），在保存时，把它们的属性值以子类属性为准。
                            {
                                TableColumnInfo tcInfo = tcgInfo.Column;
                                tcInfo.ColIndex = Convert.ToInt32(dr["CtlIndex"]);
                                tcInfo.Visible = Convert.ToBoolean(dr["Visible"]);
                                tcInfo.Title = dr["Title"].ToString();
                                // Only the exact ascending, descending and "无排序" labels map to a
                                // direction (a disabled column, shown as "无排序", stays disabled), and
                                // any other text becomes SortDir.Disabled.
                                if (dr["OrderModeName"] != null)
                                {
                                    // Matches on the label text shown in the grid. A DBNull value
                                    // gives an empty string and falls to the default case.
                                    switch (dr["OrderModeName"]?.ToString() + string.Empty)
                                    {
                                        case "升序":
                                            tcInfo.SortDirection = Ufida.T.EAP.Interface.SortDir.Asc;
                                            break;
                                        case "降序":
                                            tcInfo.SortDirection = Ufida.T.EAP.Interface.SortDir.Desc;
                                            break;
                                        case "无排序":
                                            if (tcInfo.SortDirection != Ufida.T.EAP.Interface.SortDir.Disabled)
                                                tcInfo.SortDirection = Ufida.T.EAP.Interface.SortDir.None;
                                            break;
                                        default:
                                            tcInfo.SortDirection = Ufida.T.EAP.Interface.SortDir.Disabled;
                                            break;
                                    }
                                }

                                tcInfo.Status = DTOStatus.Modified;
                            }
                        }
                    }
                    else
                    {
                        TableColumnInfo tcInfo = null;
                        // A linear search that compares IDs as text. The first match wins.
                        foreach (TableColumnInfo tci in tbinfo.Columns)
                        {
                            if (dr["ID"].ToString() == tci.ID.ToString())
                            {
                                tcInfo = tci;
                                break;
                            }
                        }
                        if (tcInfo != null)
                        {
                            // For flat tables CtlIndex is taken as posted, because it is
                            // renumbered above only for grouped tables.
                            int index = Convert.ToInt32(dr["CtlIndex"]);
                            tcInfo.ColIndex = index;
                            tcInfo.Visible = Convert.ToBoolean(dr["Visible"]);
                            tcInfo.Title = dr["Title"].ToString();

                            if (dr["OrderModeName"] != null)
                            {
                                switch (dr["OrderModeName"]?.ToString() + string.Empty)
                                {
                                    case "升序":
                                        tcInfo.SortDirection = Ufida.T.EAP.Interface.SortDir.Asc;
                                        break;
                                    case "降序":
                                        tcInfo.SortDirection = Ufida.T.EAP.Interface.SortDir.Desc;
                                        break;
                                    case "无排序":
                                        if (tcInfo.SortDirection != Ufida.T.EAP.Interface.SortDir.Disabled)
                                            tcInfo.SortDirection = Ufida.T.EAP.Interface.SortDir.None;
                                        break;
                                    default:
                                        tcInfo.SortDirection = Ufida.T.EAP.Interface.SortDir.Disabled;
                                        break;
                                }
                            }
                            tcInfo.Status = DTOStatus.Modified;
                        }
                    }
                }
                // Groups are re-sorted by ColIndex at every level, so the saved tree follows the
                // new order. The cast assumes each list is a List<TableColumnGroupInfo>.
                if (tbinfo.ColumnGroups != null && tbinfo.ColumnGroups.Count > 0)
                {
                    // for static object:
                    (tbinfo.ColumnGroups as List<TableColumnGroupInfo>).Sort(this.SortColumnGroups);

                    foreach (TableColumnGroupInfo tcg in tbinfo.ColumnGroups)
                    {
                        // for static object:
                        (tcg.ColumnGroups as List<TableColumnGroupInfo>).Sort(this.SortColumnGroups);
                        this.Sort(tcg);
                    }
                }
            }
            #region 更改这个容器的状态位
            // The table itself is marked Modified only if it was still Original, so any other
            // status it already has is kept.
            if (tbinfo.Status == DTOStatus.Original)
            {
                tbinfo.Status = DTOStatus.Modified;
            }
            #endregion
            return tbinfo;
        }

        /// <summary>
        /// Sorts each child's list and then recurses into that child, depth-first, so every level
        /// below the given group ends up ordered.
        /// </summary>
        private void Sort(TableColumnGroupInfo tcg)
        {
            // A group that wraps a column is a leaf, so recursion stops here and its ColumnGroups
            // list is never read.
            if (tcg.Column != null)
            {
                return;
            }

            foreach (TableColumnGroupInfo testTcg in tcg.ColumnGroups)
            {
                // for static object:
                (testTcg.ColumnGroups as List<TableColumnGroupInfo>).Sort(this.SortColumnGroups);

                this.Sort(testTcg);
            }
        }

        /// <summary>
        /// Groups are compared by ColIndex alone, and equal indexes compare as 0. List.Sort is not
        /// stable, so two groups with the same index may come out in either order.
        /// </summary>
        private int SortColumnGroups(TableColumnGroupInfo tcg1, TableColumnGroupInfo tcg2)
        {
            if (tcg1.ColIndex < tcg2.ColIndex)
            {
                return -1;
            }
            else if (tcg1.ColIndex == tcg2.ColIndex)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        //由于不管dt中的是否为组列控件都在一个层次，所以需要在tableInfo中重新找到其在坐标，然后重新赋值
        //最终目的是找到一个 levelinfo
        private TableColumnGroupInfo Find(string id)
        {
            TableColumnGroupInfo tcgFind = null;
            foreach (TableColumnGroupInfo tcg in tableInfo.ColumnGroups)
            {
                if (tcg.ID.ToString() == id)
                {
                    return tcg;
                }
                else
                {
                    tcgFind = this.FindColumnGroupInfo(tcg, id);
                    if (tcgFind != null)
                    {
                        return tcgFind;
                    }
                }
            }
            return tcgFind;
        }

        /// <summary>
        /// 根据id寻找该tableColGroupInfo.如果大于该级别的tableColGroupInfo则递归调用
        /// </summary>
        /// <param name="tcg"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private TableColumnGroupInfo FindColumnGroupInfo(TableColumnGroupInfo tcg, string id)
        {
            // Checks each child before that child's own subtree, and returns null only when no
            // group anywhere in the subtree matches.
            foreach (TableColumnGroupInfo tcgChild in tcg.ColumnGroups)
            {
                if (tcgChild.ID.ToString() == id)
                {
                    return tcgChild;
                }
                else
                {
                    TableColumnGroupInfo tcgFind = this.FindColumnGroupInfo(tcgChild, id);
                    if (tcgFind != null)
                    {
                        return tcgFind;
                    }
                }

            }
            return null;
        }

        //Gird column里有一个SubLevel变量，可以做成如下性质的对象
        private void ResetDtoStatus(IList<TableColumnGroupInfo> tcgList)
        {
            foreach (TableColumnGroupInfo tcg in tcgList)
            {
                tcg.Status = DTOStatus.Modified;
                ResetDtoStatus(tcg.ColumnGroups);
            }
        }

        /// <summary>
        /// The client entry point, called through AjaxPro. The work is done in the overload below,
        /// which ProcessPostData runs with a PageLoadContext.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnSave_Click()
        {
            return ProcessPostData(ctx => btnSave_Click(ctx));
        }
        /// <summary>
        /// Code "0" is the starting result. It changes to "999" with a message only when the save
        /// raises a MutexException, and any other exception is not caught here and leaves this
        /// method.
        /// </summary>
        protected PageLoadContext btnSave_Click(PageLoadContext context)
        {
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            #region Save
            try
            {

                // When tableInfo is null, the page shows its load-error text and returns without
                // saving.
                if (tableInfo != null)
                {
                    //重新读取最新的TableInfo对象，防止数据过期，尽量覆盖更多的修改情况，减少并发冲突的情况
                    if (!string.IsNullOrWhiteSpace(tableInfo.Name))
                        tableInfo = tgService.GetTableInfo(tableInfo.Name);
                    // Find, called inside this method, searches the tableInfo field, which at this
                    // point is the same reloaded object passed in.
                    tableInfo = this.GetTableChangedInfo(tableInfo);
                    // The second argument to SaveTableInfo is true only for grouped tables.
                    if (tableInfo.ColumnGroups != null && tableInfo.ColumnGroups.Count > 0)
                    {
                        // Runs after GetTableChangedInfo, so every group in the tree is sent as
                        // Modified, not only the groups that matched a row.
                        this.ResetDtoStatus(tableInfo.ColumnGroups);
                        tgService.SaveTableInfo(tableInfo, true);
                    }
                    else
                    {
                        tgService.SaveTableInfo(tableInfo, false);
                    }
                }
                else
                {
                    // Clears the client's bChanged flag and shows the load-error text, and nothing
                    // is saved.
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "SaveFailed",
                            "bChanged=false;TalertOnServer('" + this.pageLoadError + "',5);", true);
                    return context;
                }
            #endregion
            }
            catch (Ufida.T.EAP.ErrorInfo.MutexException ex)
            {
                // The message comes from the handler for this exception and is returned in the
                // context rather than in a script.
                string message = Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).GetMessage();
                context.Code = "999";
                context.Message = message;
                return context;
            }
            #region set js
            // This runs only after a save that did not throw. It marks the dialog result true,
            // clears the client's changed flag and closes the modal.
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "SaveSuccess",
                "top.window.returnValue=true;bChanged=false;TalertOnServer('" + this.saveSuccess + "',5);frameElement.modalDialog.modal('hide');", true);
            #endregion

            return context;
        }
	}
}
