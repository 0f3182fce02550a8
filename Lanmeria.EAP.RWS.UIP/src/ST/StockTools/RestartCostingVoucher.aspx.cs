/*
 * Runs the dialog that restarts inventory costing. It shows a warehouse grid and a
 * production-voucher grid, each with a check-box column, and takes the period and filter from the
 * "Stock_RestartInventoryCosting" search plan. The constructor creates the controls, Page_PreLoad
 * attaches them, and Page_Load configures them, binding both grids only on the first request. The
 * Ajax methods share state through session keys "warID", "voucherid" and "period", which
 * ClearMutex resets. They also share a per-user memory cache entry, which InvenoryRestartCosting
 * clears, notify fills with the outcome and CheckIsFinished reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.BAP.Util;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.UIP_RWS;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.FI.Web;
using Ufida.T.SM.PeriodSetting.DTO;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.ST.UIP.Util;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.ST.StockTools
{
    public partial class RestartCostingVoucher : Ufida.T.UIP.Base.DialogPageBase, Ufida.T.EAP.Aop.AyncListener
    {
        private readonly Ufida.T.EAP.WebControls.DropDownComboList comboxPanel;

        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlImage img_help;

        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl panel;

        private readonly Ufida.T.EAP.WebControls.Calculator Calculator1;

        private readonly Ufida.T.EAP.WebControls.DropDownComboList DropDownComboList1;

        private readonly Ufida.T.EAP.WebControls.DropDownGrid DropDownGrid1;

        private readonly Ufida.T.EAP.SearchControl.SimpleSearchControl Stock_RestartInventoryCosting;

        private readonly Ufida.T.EAP.WebControls.TabStrip restartCostingTab;

        private readonly Ufida.T.EAP.WebControls.MultiPage mpSale;

        private readonly Ufida.T.EAP.WebControls.Tab tabInventoryInfo;

        private readonly Ufida.T.EAP.WebControls.Tab tabPorductInfo;

        private readonly Ufida.T.EAP.WebControls.PageView tabInventoryInfoPage;

        private readonly Ufida.T.EAP.WebControls.PageView tabPorductInfoPage;

        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid TongGrid1;

        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid TongGrid2;

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.ImageButton btUP;

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.ImageButton btDown;

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancle;

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSave;

        /// <summary>
        /// These hidden fields carry the generated client IDs of the move buttons and of both
        /// grids. Their own IDs are static, so page script can find them by fixed name.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField hfButtonUp_clientID;

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField hfButtonDown_clientID;

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField hfTongGrid1_clientID;

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField hfTongGrid2_clientID;

        /// <summary>
        /// Skin name used to build the help icon path. Page_Load replaces it with the session
        /// "Skin" value when one is set.
        /// </summary>
        public string currSkin = "Ufida";

        /// <summary>
        /// Reads the current "Stock_RestartInventoryCosting" dialog plan, both for the period text
        /// and for the where clause sent to the costing service.
        /// </summary>
        private Ufida.T.EAP.QueryExt.Interface.ISearchService searchService = ServiceFactory.getService() as ISearchService;

        /// <summary>
        /// Where clause taken from the current search plan. It is set by
        /// InventoryRestartCosting_BeforOperation and InvenoryRestartCosting, and is only
        /// meaningful within the call that set it.
        /// </summary>
        private string whereOQL = string.Empty;

        private IWarehouseService warehouseService = ServiceFactory.getService() as IWarehouseService;

        public string helpImgUrl = string.Empty;

        /// <summary>
        /// Backing field for HelpUrl. A null or empty value makes the getter return the default
        /// help page.
        /// </summary>
        private string _helpUrl;

        /// <summary>
        /// Creates every control with a fixed ID. The tabs reach their page views through
        /// PageViewID, and the tab strip reaches mpSale through MultiPageID, so those IDs must
        /// match the ones given here. Nothing is placed on the page until Page_PreLoad.
        /// </summary>
        public RestartCostingVoucher()
        {
            comboxPanel = new Ufida.T.EAP.WebControls.DropDownComboList() { ID = "comboxPanel", ShowAddButton = false, ShowEditButton = false };
            img_help = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlImage() { ID = "img_help" };
            panel = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("span") { ID = "panel" };
            Calculator1 = new Ufida.T.EAP.WebControls.Calculator() { ID = "Calculator1" };
            DropDownComboList1 = new Ufida.T.EAP.WebControls.DropDownComboList() { ID = "DropDownComboList1" };
            DropDownGrid1 = new Ufida.T.EAP.WebControls.DropDownGrid() { ID = "DropDownGrid1" };
            Stock_RestartInventoryCosting = new Ufida.T.EAP.SearchControl.SimpleSearchControl() { ID = "Stock_RestartInventoryCosting", SearchStyle = SearchStyle.dialog, SearchName = "Stock_RestartInventoryCosting" };
            restartCostingTab = new Ufida.T.EAP.WebControls.TabStrip() { ID = "restartCostingTab", MultiPageID = "mpSale", MustRenderHtml = true };
            mpSale = new Ufida.T.EAP.WebControls.MultiPage() { ID = "mpSale" };
            tabInventoryInfo = new Ufida.T.EAP.WebControls.Tab() { ID = "tabInventoryInfo", PageViewID = "tabInventoryInfoPage" };
            tabPorductInfo = new Ufida.T.EAP.WebControls.Tab() { ID = "tabPorductInfo", PageViewID = "tabPorductInfoPage" };
            tabInventoryInfoPage = new Ufida.T.EAP.WebControls.PageView() { ID = "tabInventoryInfoPage" };
            tabPorductInfoPage = new Ufida.T.EAP.WebControls.PageView() { ID = "tabPorductInfoPage" };

            // The warehouse grid is not read-only, so its check-box column can be toggled. Sorting
            // is off and the height is fixed at 150px; its columns are added in Page_PreLoad.
            Ufida.T.EAP.WebControls.Grid.TongGrid grid1 = new Ufida.T.EAP.WebControls.Grid.TongGrid() { AutoKeepDtoState = true, ID = "TongGrid1", Height = new Unit("150px") };
            grid1.SortOption = default(Smart.Web.UI.WebControls.SortOption);
            grid1.ColumnSizeable = true;
            grid1.AllowSorting = false;
            grid1.ReadOnly = false;
            TongGrid1 = grid1;

            // The product grid has the same settings plus a 95% width. Its columns come later, in
            // Page_Load, from the user's saved column settings.
            Ufida.T.EAP.WebControls.Grid.TongGrid grid2 = new Ufida.T.EAP.WebControls.Grid.TongGrid() { ID = "TongGrid2" };
            grid2.ColumnSizeable = true;
            grid2.AutoKeepDtoState = true;
            grid2.ReadOnly = false;
            grid2.Height = new Unit("150px");
            grid2.Width = new Unit("95%");
            grid2.SortOption = default(Smart.Web.UI.WebControls.SortOption);
            grid2.AllowSorting = false;
            TongGrid2 = grid2;

            // Both move buttons call the client handler LanMuSet_Click_Handler and return its
            // result, so that result decides whether the click goes on to post back.
            btUP = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ImageButton() { ID = "btUP", ToolTip = "上移(Ctrl+↑)", ImageUrl = "~/UFControls/Ufida/images/ColumnSet/up-normal.png", OnClientClick = "return LanMuSet_Click_Handler('up','0');" };
            btDown = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ImageButton() { ID = "btDown", ToolTip = "下移(Ctrl+↓)", ImageUrl = "~/UFControls/Ufida/images/ColumnSet/down-normal.png", OnClientClick = "return LanMuSet_Click_Handler('down','0');" };
            // Cancel ends with return false, so it does not post back. Save goes on only when the
            // client Check() returns true.
            btnCancle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnCancle", CssClass = "btn_normal", OnClientClick = "Cancel();return false;", ToolTip = "取消(Alt+C)" };
            btnSave = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnSave", CssClass = "btn_normal", OnClientClick = "return Check();", ToolTip = "开始(Alt+S)" };
            hfButtonUp_clientID = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField() { ID = "hfButtonUp_clientID", ClientIDMode = ClientIDMode.Static };
            hfButtonDown_clientID = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField() { ID = "hfButtonDown_clientID", ClientIDMode = ClientIDMode.Static };
            hfTongGrid1_clientID = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField() { ID = "hfTongGrid1_clientID", ClientIDMode = ClientIDMode.Static };
            hfTongGrid2_clientID = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField() { ID = "hfTongGrid2_clientID", ClientIDMode = ClientIDMode.Static };
        }

        /// <summary>
        /// Attaches the controls and defines the four warehouse-grid columns. The first is a hidden
        /// warehouseID, which btnSave_Click_Inner reads as the selected ID. Next comes the
        /// isNeedAudit_b check box, whose header Page_Load replaces with a select-all box. Code and
        /// name follow, with headers from the ST resources.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(comboxPanel);
            this.img_help.AddStyle("cursor: hand; float: z-index:20000;");
            this.AddControls(img_help);
            this.panel.AddStyle("display:none;");
            this.AddControls(panel);
            this.AddControls(Calculator1);
            this.AddControls(DropDownComboList1);
            this.AddControls(DropDownGrid1);
            this.AddControls(Stock_RestartInventoryCosting);
            // Tabs and page views are added warehouse first, then product. Each tab is linked to
            // its view by the PageViewID set in the constructor.
            this.restartCostingTab.Tabs.Add(this.tabInventoryInfo);
            this.restartCostingTab.Tabs.Add(this.tabPorductInfo);
            this.AddControls(restartCostingTab);
            this.mpSale.PageViews.Add(this.tabInventoryInfoPage);
            this.mpSale.PageViews.Add(this.tabPorductInfoPage);
            this.AddControls(mpSale);
            Ufida.T.EAP.WebControls.Grid.TextBoxColumn column1 = new Ufida.T.EAP.WebControls.Grid.TextBoxColumn() { ColumnName = "warehouseID", Width = Unit.Parse("130px"), HeaderText = "", AllowZero = true, MaxValue = "", MinValue = "", Name = "warehouseID", ReadOnly = true, OnValueChange = "", RefDataSource = "", RefLinkField = "", Title = "", Visible = false, };
            TextBoxColumn textBoxColumn1 = column1;
            this.TongGrid1.Columns.Add(textBoxColumn1);
            // The only editable warehouse column. ClickOnce edit mode routes clicks to the client
            // handler ClickCheckBox; every other column here is ReadOnly.
            Ufida.T.EAP.WebControls.Grid.CheckBoxColumn column2 = new Ufida.T.EAP.WebControls.Grid.CheckBoxColumn() { ColumnName = "isNeedAudit_b", Width = Unit.Parse("40px"), HeaderText = "", AllowZero = true, MaxValue = "", MinValue = "", Name = "isNeedAudit_b", RefDataSource = "", RefLinkField = "", Title = "", EditMode = Smart.Web.UI.WebControls.EditMode.ClickOnce, HorizontalAlign = HorizontalAlign.Center, OnClientClick = "ClickCheckBox", ReadOnly = false, AllowSorting = false, };
            CheckBoxColumn textBoxColumn2 = column2;
            this.TongGrid1.Columns.Add(textBoxColumn2);
            Ufida.T.EAP.WebControls.Grid.TextBoxColumn column3 = new Ufida.T.EAP.WebControls.Grid.TextBoxColumn() { ColumnName = "warehouseCode", Width = Unit.Parse("100px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "warehouseCode", ReadOnly = true, OnValueChange = "", RefDataSource = "", RefLinkField = "", };
            TextBoxColumn textBoxColumn3 = column3;
            textBoxColumn3.HeaderText = this.GetGlobalResourceObject("ST", "ST_VoucherAuding_Code");
            textBoxColumn3.Title = this.GetGlobalResourceObject("ST", "ST_VoucherAuding_Code");
            this.TongGrid1.Columns.Add(textBoxColumn3);
            Ufida.T.EAP.WebControls.Grid.TextBoxColumn column4 = new Ufida.T.EAP.WebControls.Grid.TextBoxColumn() { ColumnName = "warehouseName", Width = Unit.Parse("160px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "warehouseName", ReadOnly = true, OnValueChange = "", RefDataSource = "", RefLinkField = "", Title = "", };
            TextBoxColumn textBoxColumn4 = column4;
            textBoxColumn4.HeaderText = this.GetGlobalResourceObject("ST", "ST_VoucherAuding_Name");
            this.TongGrid1.Columns.Add(textBoxColumn4);
            this.AddControls(TongGrid1);
            this.AddControls(TongGrid2);
            this.AddControls(btUP);
            this.AddControls(btDown);
            this.AddControls(btnCancle);
            this.AddControls(btnSave);
            this.AddControls(hfButtonUp_clientID);
            this.AddControls(hfButtonDown_clientID);
            this.AddControls(hfTongGrid1_clientID);
            this.AddControls(hfTongGrid2_clientID);
           
        }


        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

       //点击帮助文档图片链接
       
        /// <summary>
        /// A relative/absolute URL which specifies where to seek help
        /// 
        /// 帮助Url, 定义了要打开的帮助链接
        /// </summary>
        public string HelpUrl
        {
            // Returns the application's help page under /WebHelp when no URL was set. An empty
            // string counts as unset.
            get
            {
                if (string.IsNullOrEmpty(_helpUrl))
                {
                    return Request.ApplicationPath + "/WebHelp/T3Help.htm#navigate=PO/Query.htm";
                }

                return _helpUrl;
            }

            set
            {
                _helpUrl = value;
            }
        }

        /// <summary>
        /// Registers a script block that calls DialogPageBase.ClearMutexAsClose with the menu code
        /// and request URL when the window unloads. Both values are set in Page_Load and are
        /// JavaScript-encoded, so a quote in them cannot end the string literal early.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<script>");
            builder.Append("window.onbeforeunload = function() {");
            builder.Append("DialogPageBase.ClearMutexAsClose(");
            builder.Append("'" + System.Web.HttpUtility.JavaScriptStringEncode(this.MenuCode) + "'");
            builder.Append(",");
            builder.Append("'" + System.Web.HttpUtility.JavaScriptStringEncode(this.RequestUrl) + "'");
            builder.Append(")");
            builder.Append("}");
            builder.Append("</script>");
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "clearmutex", builder.ToString()); 
        }

        /// <summary>
        /// Configures the page on every request. It sets client IDs, header check boxes, skin,
        /// titles, Ajax registrations and the product-grid columns, and loads the search plan. Grid
        /// data is bound only when the request is not a postback. Any exception inside the try
        /// block is passed to the platform exception handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Generated client IDs are copied into the static-ID hidden fields, so page script can
            // reach the buttons and grids.
            hfButtonUp_clientID.Value = btUP.ClientID;
            hfButtonDown_clientID.Value = btDown.ClientID;
            hfTongGrid1_clientID.Value = TongGrid1.ClientID;
            hfTongGrid2_clientID.Value = TongGrid2.ClientID; 

            // The plan is read before LoadSearchPlan runs below. Its second item decides at the
            // end whether panel is shown, so the plan must hold at least two items.
            SearchPlanInfo searchPlanInfo = searchService.GetCurrentSearchPlan("Stock_RestartInventoryCosting", SearchStyle.dialog);
            TongColumn col = TongGrid1.ColumnFromName("isNeedAudit_b");
            // The header becomes a select-all check box that starts checked. This matches
            // SetCheckBox, which checks every row when none is checked.
            col.HeaderText = string.Format("<input type='checkbox' id = 'selectAll' onClick= 'isSelected()' checked = true />");
          
            col.AllowSorting = false;
            if (TPContext.Current.Session["Skin"] != null)
            {
                currSkin = TPContext.Current.Session["Skin"].ToString(); //输出皮肤标记
            }
            // Example: skin "Ufida" gives <application path>/App_Themes/Ufida/images/Top/help.png.
            helpImgUrl = Request.ApplicationPath + "/App_Themes/" + currSkin + "/images/Top/help.png";
            img_help.Src = helpImgUrl;
            try
            {
                BasePage ctlPage = new BasePage();
                ctlPage.RegCtlCss(this);
                this.MenuCode = "ST3001";
                // MenuCode and RequestUrl feed the unload script registered in OnLoadComplete.
                // TaskId and TaskSessionId are copied from the current query string.
                this.RequestUrl = "ST/StockTools/RestartCostingVoucher.aspx?TaskId=" + Request["TaskId"] + "&TaskSessionId=" + Request["TaskSessionId"];
                // Registering these types makes the [AjaxMethod] members of this page and of the
                // two helper classes callable from client script.
                AjaxHelper.Register();
                //注册类型
                Utility_RWS.RegisterTypeForAjax(typeof(AjaxSearchHelp));
                Utility_RWS.RegisterTypeForAjax(typeof(RestartCostingVoucher));
                Utility_RWS.RegisterTypeForAjax(typeof(Ufida.T.ST.UIP.Util.STAjaxHelper));
                btnSave.Text = this.GetGlobalResourceObject("ST", "ClientTip_Common_Start").ToString();
                btnCancle.Text = this.GetGlobalResourceObject("UA", "btnCancel").ToString();
                Title = this.GetGlobalResourceObject("ST", "ClientTip_Common_RestartCost_Title").ToString();
                Stock_RestartInventoryCosting.AfterBindSearchPlan += new EventHandler(Stock_RestartInventoryCosting_AfterBindSearchPlan);


                //先判断本账套是否已结转成本，已结转则不能进行重新计价
                if (LoginInfoHelper.IsCarriedForward())
                {
                    btnSave.Enabled = false;
                }

                Stock_RestartInventoryCosting.LoadSearchPlan();

                this.tabInventoryInfo.Text = this.GetGlobalResourceObject("ST", "RestartCostingForWarOrder").ToString();
                this.tabInventoryInfo.Selected = true;
                this.tabInventoryInfoPage.Selected = true;
                this.tabPorductInfo.Text =this.GetGlobalResourceObject("ST", "RestartCostingForProOrder").ToString();

                UserInfo info = TPContext.Current.User as UserInfo;
                // Product-grid columns come from the current user's saved settings under
                // "RestartCostingForPorduct". A user that is not a UserInfo makes info null, and
                // the exception ends in the catch below.
                ColumnSetHelp.SetGridColumns(this.TongGrid2, info.UserID, "RestartCostingForPorduct", "RestartCostingForPorduct", "", "", "ST3001");

                //CheckBox Column
                Ufida.T.EAP.WebControls.Grid.CheckBoxColumn checkbox = new Ufida.T.EAP.WebControls.Grid.CheckBoxColumn();
                checkbox.ColumnName = "isNeedAudit_b";
                checkbox.ColumnType = "CheckBox";
                checkbox.OnClientClick = "ClickCheckBoxForProdcut" ;
                checkbox.Width = Unit.Parse("40");
                //插在索引0处
                TongGrid2.InsertColumn(0, checkbox);
                TongColumn col1 = TongGrid2.ColumnFromName("isNeedAudit_b");
                col1.HeaderText = string.Format("<input type='checkbox' id = 'selectAllForProdcut' onClick= 'isSelectedForProduct()' checked = true ReadOnly='false'/>");
               
                col1.AllowSorting = false;

                // voucherid is hidden but stays in the data, because btnSave_Click_Inner reads it
                // as each product row's ID.
                TongGrid2.SetColumnVisible("voucherid", false);

                // Both grids are bound only on the first request. On later requests
                // btnSave_Click_Inner reloads a grid itself when it finds no data source.
                if (!this.IsPostBack)
                {
                    ListLoadWar();
                    ListLoadPro();
                }
                //不是检选框的都是只读
                foreach (Smart.Web.UI.WebControls.SmartGridColumn col2 in TongGrid2.Columns)
                {
                    if (col2.ColumnName != "isNeedAudit_b")
                    {
                        TongGrid2.SetColumnEnabled(col2.ColumnName, false);
                    }
                }
                if (searchPlanInfo.SearchPlanItems[1].BeginValue == "01")//登账与未登账
                {
                    panel.Style.Add(HtmlTextWriterStyle.Display, "block");
                }
            }
            catch (Exception exception)
            {
                // A failure anywhere above is handed to the platform exception handler for this
                // page rather than thrown on.
                ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(exception).Handle(this);
            }
        }


        
        /// <summary>
        /// 初始化绑定 仓库Grid
        /// </summary>
        protected void ListLoadWar()
        {

            // The costing service supplies the warehouse table. SetCheckBox edits its rows in
            // place, so its return value is not needed here.
            DataTable groupList = (ServiceFactory.getService() as IInventoryCosting).GetWarehouse();
           
            this.SetCheckBox(groupList);

            TongGrid1.DataSource = groupList;
            TongGrid1.DataBind();

        }


        protected void ListLoadPro()
        {
            // Passing null lets GetProCostTable pick the period from the session first, then from
            // the search plan, then from the current month.
            DataTable groupProCostList = GetProCostTable(null);

            this.SetCheckBox(groupProCostList);
            TongGrid2.DataSource = groupProCostList;
            TongGrid2.DataBind();

          
        }
        /// <summary>
        /// Applies the default selection. If no row's isNeedAudit_b reads "true", every row is set
        /// to "true"; if any row already does, the table is left as it is. A null table returns a
        /// new empty table, and any other input is returned as the same instance.
        /// </summary>
        private DataTable SetCheckBox(DataTable t)
        {
           
                bool isIgnore = true;
                //初始化表格时，如果表中没有一个值为true，则将所有数据为默认为true
                if (t == null)
                {
                    return new DataTable();
                }
                foreach (DataRow dr in t.Rows)
                {
                    // The comparison ignores case. A DBNull value turns into an empty string, so
                    // it counts as unchecked.
                    if ((dr["isNeedAudit_b"] == null ? string.Empty : dr["isNeedAudit_b"].ToString().ToLower()).Equals("true"))
                    {
                        isIgnore = false;
                    }
                }
                // Example: rows false, false both become true. Rows true, false stay unchanged.
                if (isIgnore)
                {
                    foreach (DataRow dr in t.Rows)
                    {
                        dr["isNeedAudit_b"] = "true";
                    }
                }
           
            return t;
        }
        public DataTable GetProCostTable(String selPeriod)
        {
            // The period is taken first from selPeriod, then from the session, then from the first
            // search-plan item. If all are empty, the current year and month are used.
            string[] periods = string.IsNullOrEmpty(selPeriod) ? null : selPeriod.Split('.');
            String year = string.Empty, month = string.Empty;
            if (periods == null && TPContext.Current.Session["period"] != null)
            {
                periods = TPContext.Current.Session["period"].ToString().Split('.');
            }
            if (periods == null)
            {
                periods = this.searchService.GetCurrentSearchPlan("Stock_RestartInventoryCosting", SearchStyle.dialog).SearchPlanItems[0].BeginValue.Split('.');
            }
            // String.Split always returns at least one element, so the real test is an empty first
            // part, for instance an empty plan value. In that case the current year and month are
            // used.
            if (periods.Length == 0 || periods[0].Length == 0)
            {
                periods = new String[] { DateTime.Now.Year.ToString(), DateTime.Now.Month.ToString() };

            }
            // The period text must contain a '.', because a single part leaves periods with one
            // element and periods[1] throws IndexOutOfRangeException.
            year = periods[0];
            month = periods[1];

            IPeriodService periodService = ServiceFactory.getService() as IPeriodService;
            PeriodDTO periodDTO = new PeriodDTO();

            // Convert.ToInt16 accepts leading zeros, so a month part "05" becomes 5. GetPeriodInfo
            // fills periodDTO through the ref argument.
            periodService.GetPeriodInfo(Convert.ToInt16(year), Convert.ToInt16(month), ref periodDTO);

            // A period flagged IsBizTerminalClosing stops here with business error ST8000017,
            // before any voucher query is made.
            if (periodDTO.IsBizTerminalClosing)
            {
                throw new BusinessException("ST8000017");
            }


            Ufida.T.ST.Interface.IInventoryCosting temp = ServiceFactory.getService() as IInventoryCosting;
            string priorOWhere = string.Empty;
            string pubOWhere = string.Empty;
            string priorDecWhere = string.Empty;
            string pubDecWhere = string.Empty;
            string finOWhere;
            // Builds four field lists for fields 1 to 6. With i = 1 it adds "dto.priuserdefnvc1,",
            // "dto.pubuserdefnvc1,", " dto.priuserdefdecm1," and "dto.pubuserdefdecm1,", giving 24
            // comma-terminated names in all.
            for (int i = 1; i < 7; i++)
            {
                priorOWhere += "dto.priuserdefnvc" + i.ToString() + ",";

                pubOWhere += "dto.pubuserdefnvc" + i.ToString() + ",";

                priorDecWhere += " dto.priuserdefdecm" + i.ToString() + ",";

                pubDecWhere += "dto.pubuserdefdecm" + i.ToString() + ",";

            }


            // The lists are joined in the order priuserdefnvc, pubuserdefnvc, priuserdefdecm,
            // pubuserdefdecm. Removing from the last comma drops only the trailing one, so
            // "...dto.pubuserdefdecm6," becomes "...dto.pubuserdefdecm6".
            finOWhere = priorOWhere + pubOWhere + priorDecWhere + pubDecWhere;
            finOWhere = finOWhere.Remove(finOWhere.LastIndexOf(","));
            // Only vouchers dated on or after the period's begin date are selected; the clause
            // sets no upper bound.
            string finWhereOQL = " dto.voucherdate >= '" + TPDateTime.ToString(periodDTO.BeginDate, TPDateTime.ToStringStyle.Stander) + "' ";

            return temp.GetProdcutCost(finOWhere, finWhereOQL);
        }

        /// <summary>
        /// Ajax entry for the Start button. ProcessPostData supplies the context, and the inner
        /// method returns its registered client scripts through context.Data.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnSave_Click()
        {
            return ProcessPostData(ctx => btnSave_Click_Inner(ctx));
        }
        /// <summary>
        /// Builds the list of checked warehouse and voucher IDs, lets session selections take
        /// precedence, and saves the list through SaveWarehouse. It then checks the period and
        /// returns a script that calls RestartCosting(). Every failure becomes an alert script, so
        /// the call itself returns a context in all cases.
        /// </summary>
        public PageLoadContext btnSave_Click_Inner(PageLoadContext context)
        {

            try
            {
                // Repeats the carry-forward test from Page_Load on the server. When it holds, only
                // an alert script is returned and nothing is saved.
                if (LoginInfoHelper.IsCarriedForward())
                {
                    this.ClientScript.RegisterStartupScript(this.GetType(), "eee", "MessageBox.Alert('d','本账套已结转，不能重新计价');", true);
                    context.Data = this.Page.ClientScript.Scripts;
                    return context;
                }

                // The dialog's values are made the current plan first, so the plan read next and
                // the session period reflect what the user entered.
                this.Stock_RestartInventoryCosting.SetAsCurrentPlan();

                SearchPlanInfo searchPlanInfo = searchService.GetCurrentSearchPlan("Stock_RestartInventoryCosting", SearchStyle.dialog);
                String[] year = searchPlanInfo.SearchPlanItems[0].BeginValue.Split('.');

                // The raw period text goes into the session, which GetProCostTable prefers when it
                // is given no period.
                TPContext.Current.Session["period"] = searchPlanInfo.SearchPlanItems[0].BeginValue;

                // The first plan item must hold text with a '.'. Without one, year[1] throws and
                // the catch shows the message.
                String yearName = year[0];
                String month = year[1];
                DataTable dt = TongGrid1.DataSource as DataTable;
                // When a grid has no data source in this request, its table is rebuilt from the
                // service. That rebuild gets SetCheckBox's default, where every row is checked if
                // none was.
                if (TongGrid1.DataSource == null)
                {
                    ListLoadWar();
                    dt = TongGrid1.DataSource as DataTable;
                }
                DataTable dtPro = TongGrid2.DataSource as DataTable;
                if (TongGrid2.DataSource == null)
                {
                    ListLoadPro();
                    dtPro = TongGrid2.DataSource as DataTable;
                }
                // Each checked warehouse adds a "sequence,ID" pair, with sequence numbers counting
                // from 1 over checked rows only. Example: checked warehouses 7 and 9 give
                // "1,7,2,9".
                int i = 1;
                StringBuilder warIdSB = new StringBuilder();
                foreach (DataRow dr in dt.Rows)
                {
                    // bool.Parse accepts "true" and "false" in any case but throws on other text,
                    // such as an empty value. That exception lands in the catch below.
                    if (bool.Parse(dr["isNeedAudit_b"].ToString()))
                    {
                        String warId = dr["warehouseID"].ToString();
                        if (warIdSB.Length == 0)
                            warIdSB.Append(i).Append(",").Append(warId);
                        else
                            warIdSB.Append(",").Append(i).Append(",").Append(warId);
                        i++;
                    }

                }



                // Product pairs use the same format, but their sequence numbers start at 3001.
                // Example: checked vouchers 15 and 16 give "3001,15,3002,16".
                i = 3001;
                StringBuilder proIDSB = new StringBuilder();
                foreach (DataRow dr in dtPro.Rows)
                {
                    if (bool.Parse(dr["isNeedAudit_b"].ToString()))
                    {
                        String proId = dr["voucherid"].ToString();
                        if (proIDSB.Length == 0)
                            proIDSB.Append(i).Append(",").Append(proId);
                        else
                            proIDSB.Append(",").Append(i).Append(",").Append(proId);
                        i++;
                    }
                }

                IInventoryCosting temp = ServiceFactory.getService() as IInventoryCosting;


                // IDs stored in the session by SaveWarehouse take precedence over the grid-built
                // strings. SaveWarehouse stores null for empty input, which lets the grid-built
                // value be used again.
                string warIds = TPContext.Current.Session["warID"] == null ? warIdSB.ToString() : TPContext.Current.Session["warID"].ToString();
                string proIds = TPContext.Current.Session["voucherid"] == null ? proIDSB.ToString() : TPContext.Current.Session["voucherid"].ToString();
                // Whichever lists are non-empty are joined with a comma, warehouses first.
                // Example: "1,7,2,9" and "3001,15" give "1,7,2,9,3001,15"; when both are empty an
                // empty string is saved.
                if (!string.IsNullOrEmpty(proIds) && !string.IsNullOrEmpty(warIds))
                {
                    temp.SaveWarehouse(warIds + "," + proIds);
                }
                else if (string.IsNullOrEmpty(warIds) && !string.IsNullOrEmpty(proIds))
                {
                    temp.SaveWarehouse(proIds);
                }
                else if (!string.IsNullOrEmpty(warIds) && string.IsNullOrEmpty(proIds))
                {
                    temp.SaveWarehouse(warIds);
                }
                else
                {
                    temp.SaveWarehouse(string.Empty);
                }


                // The period is checked after the IDs are saved. A terminal-closed period raises
                // ST8000017, which the catch turns into an alert.
                IPeriodService periodService = ServiceFactory.getService() as IPeriodService;
                PeriodDTO periodDTO = new PeriodDTO();


                periodService.GetPeriodInfo(Convert.ToInt16(yearName), Convert.ToInt16(month), ref periodDTO);

                if (periodDTO.IsBizTerminalClosing)
                {
                    throw new BusinessException("ST8000017");
                }


                // On success, the only script sent back calls the client function
                // RestartCosting().
                this.ClientScript.RegisterStartupScript(this.GetType(), "info", "RestartCosting();");

                context.Data = this.Page.ClientScript.Scripts;
                return context;
            }
            catch (Exception ex)
            {
                // The platform handler runs first, then the message is sent back as an alert.
                // JavaScriptStringEncode keeps quotes in the message from ending the string
                // literal.
                ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);

                this.ClientScript.RegisterStartupScript(this.GetType(), "eee", "MessageBox.Alert('d','" + System.Web.HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);

                context.Data = this.Page.ClientScript.Scripts;
                return context;
            }
        }


        /// <summary>
        /// Formats the first period not yet terminal-processed as "year.month", with the month
        /// padded to two digits. Example: month 3 becomes "03", giving "&lt;year&gt;.03".
        /// </summary>
        private string GetFirstNoProcessedPeriod()
        {

            PeriodDTO period = (PeriodDTO)(ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo).GetFirstNoTerminalProcessedPeriod();
            String yearName = period.ICurrentYear.ToString();
            String month = period.IID.ToString();
            if (Int32.Parse(month) < 10)
            {
                month = "0" + month;

            }
            return yearName + "." + month;
        }
        [AjaxMethod]
        public DataTable OnDateChange(String period)
        {
            return this.GetProCostTable(period);
        }
        //根据仓库表中的多个主键查询仓库表的信息
        [AjaxMethod]
        public DataTable GetWarForWarIds(string warids)
        {
            IInventoryCosting temp = ServiceFactory.getService() as IInventoryCosting;


            warids = warids.Remove(warids.LastIndexOf(","));
            if (warids.Equals("''")) warids = "";

            return temp.GetWarehouse(warids);
        }
        //把标题中全选按钮点击事件中选中的值放到负载当中
        [AjaxMethod]
        public void SaveWarehouse(bool isProduct, object param)
        {
            if (string.IsNullOrEmpty(param.ToString()))
            {
                param = null;
            }
            if (isProduct)
            {
                TPContext.Current.Session["voucherid"] = param;
                return;
            }
            TPContext.Current.Session["warID"] = param;
        }

        [AjaxMethod]
        public void InvenoryRestartCosting()
        {
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            if (userInfo != null)
            {
                ICache iCache = CacheManager.getMemoryCache(userInfo.DataSource + "_InvenoryRestartCosting");
                string typeKey = userInfo.UserID + "_" + "InvenoryRestartCosting";
                if (iCache.Contains(typeKey))
                {
                    iCache.Remove(typeKey);
                }
            }
            try
            {
                // The page itself, an AyncListener, is passed to getAyncService, so the outcome of
                // RestartCosting is reported through notify.
                IInventoryCosting service = ServiceFactory.getAyncService(this) as IInventoryCosting;
                // whereOQL is read from the current search plan here, as in
                // InventoryRestartCosting_BeforOperation, since each Ajax call has its own instance.
                this.whereOQL = this.searchService.GetCurrentSearchPlanSQLWhere("Stock_RestartInventoryCosting", SearchStyle.dialog);
                service.RestartCosting(whereOQL);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }

        [AjaxMethod]
        public List<object> InventoryRestartCosting_BeforOperation()
        {
            List<object> returnList = new List<object>();
            bool flag = false;
            try
            {
                //从查询对话框获取WHERE搜索条件
                this.whereOQL = this.searchService.GetCurrentSearchPlanSQLWhere("Stock_RestartInventoryCosting", SearchStyle.dialog);
                string dateMessage = TPDateTime.ToString(System.DateTime.Now, TPDateTime.ToStringStyle.Stander);
                // The initial dateMessage is overwritten by the out parameter. Only a result code
                // of 2 makes the flag true; any other code gives false.
                int resultFlag = (ServiceFactory.getService() as IInventoryCosting).RestartCostingCheck(whereOQL, out dateMessage);
                flag = resultFlag == 2;

                returnList.Add(flag);
                returnList.Add(dateMessage);

                return returnList;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            // Reached only after an exception. The list is empty then, because both Add calls come
            // after the service call.
            return returnList;
        }

        //true表示存货已经结束
        [AjaxMethod]
        public string CheckIsFinished()
        {
            // With no user in the context, the method returns the fixed text "IIS Restart!"
            // instead of a result.
            if (TPContext.Current.User == null)
            {
                return "IIS Restart!";
            }
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            ICache iCache = CacheManager.getMemoryCache(userInfo.DataSource + "_InvenoryRestartCosting");
            string typeKey = userInfo.UserID + "_" + "InvenoryRestartCosting";

            if (iCache.Contains(typeKey))
            {
                System.Collections.Hashtable hashTable = iCache[typeKey] as System.Collections.Hashtable;
                if (hashTable.Contains(typeKey + "_" + "Error"))
                {
                    return hashTable[typeKey + "_" + "Error"].ToString();
                }
                else if (hashTable.Contains(typeKey + "_" + "Flag_Ajax"))
                {
                    return "true";
                }
            }
            return "";
        }
        //正在结转中
        [AjaxMethod]
        public bool IsCarriedForward()
        {
            if (LoginInfoHelper.IsCarriedForward())
            {


                return true;
            }

            return false;
        }
        [AjaxMethod]
        public void ClearMutex(string taskID)
        {
            try
            {
                IMutex mutex = ServiceFactory.getService() as IMutex;
                // The session keys are cleared before the mutex call, so a failure there still
                // leaves the next dialog without the previous selections and period.
                TPContext.Current.Session["voucherid"] = null;
                TPContext.Current.Session["warID"] = null;
                TPContext.Current.Session["period"] = null;
                mutex.ClearMutex(Server.UrlDecode(taskID));
                
            }
            catch (Exception)
            {
                //在初始的时候释放前个对话框的锁，这个时候后台是有产生bug，有锁是释放不了，
                //不进行处理，只是让锁正常释放
            }
        }


        /// <summary>
        /// Callback for the asynchronous costing call. It builds a hashtable with either an
        /// "_Error" entry or a "_Flag_Ajax" entry and stores it in the per-user cache. A
        /// BusinessException's text is taken from the ST resources, or else from the resource
        /// module named by the error code's prefix.
        /// </summary>
        public void notify(bool success, object returnObj, string method)
        {
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            ICache iCache = CacheManager.getMemoryCache(userInfo.DataSource + "_InvenoryRestartCosting");
            string typeKey = userInfo.UserID + "_" + "InvenoryRestartCosting";
            System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
            if (returnObj is Ufida.T.EAP.ErrorInfo.BusinessException)
            {
                string errMsg = string.Empty;
                string errorCode = (returnObj as Ufida.T.EAP.ErrorInfo.BusinessException).ErrorCode;

                object tempObj = this.GetGlobalResourceObject("ST", errorCode);
                if (tempObj != null)
                {
                    errMsg = tempObj.ToString();
                }
                else
                {
                    // Example: an error code "AB_X" that ST does not define is looked up in
                    // resource module "AB", the text before the first underscore.
                    string moduleName = errorCode.ToString().Trim().Split('_')[0];
                    tempObj = this.GetGlobalResourceObject(moduleName, errorCode);

                    errMsg = tempObj == null ? string.Empty : tempObj.ToString();
                }
                //格式化错误信息
                if (!errMsg.Equals(string.Empty))
                {
                    // OperatingValue fills the format placeholders in the resource text.
                    errMsg = string.Format(errMsg, (returnObj as Ufida.T.EAP.ErrorInfo.BusinessException).OperatingValue);

                }
                else
                {
                    // When no resource text is found, the message carries the raw error code and
                    // stack trace instead.
                    errMsg = "ErrorCode:" + (returnObj as Ufida.T.EAP.ErrorInfo.BusinessException).ErrorCode + "\r\nStackTrace:" + (returnObj as Ufida.T.EAP.ErrorInfo.BusinessException).StackTrace + "\r\n";
                }
                hashTable.Add(typeKey + "_" + "Error", errMsg);
            }
            else if (returnObj is Exception)
            {
                hashTable.Add(typeKey + "_" + "Error", (returnObj as Exception).Message);
            }
            else
            {
                hashTable.Add(typeKey + "_" + "Flag_Ajax", "true");
            }
            // Stored under the same key that CheckIsFinished reads and that InvenoryRestartCosting
            // removes before each run.
            iCache.Add(typeKey, hashTable);
        }



        /// <summary>
        /// Returns the MarketingOrganDTO of the current user, as reported by the user service.
        /// </summary>
        public static MarketingOrganDTO GetCurrentMarketingOrgan()
        {
            IUserService createService = (IUserService)ServiceFactory.getService();
            UserDTO userDTO = (UserDTO)createService.GetCurrentUser();
            return userDTO.MarketingOrganDTO;
        }

    }
}
