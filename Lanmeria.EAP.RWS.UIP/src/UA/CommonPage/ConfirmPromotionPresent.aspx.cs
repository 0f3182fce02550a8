/*
 * Backs a modal page where the user reviews promotion schemes for a sales document and picks their
 * gift items. On first load it builds three grids (schemes, the chosen scheme's gifts, the gifts
 * already selected) and binds the scheme grid from a per-user, session-level cache dictionary
 * whose keys are an inventory-and-unit list joined with a promotion voucher ID. The AjaxPro
 * methods work on that same dictionary: once their arguments pass the checks, they reload it, fill
 * in missing inventory DTOs, read or change selections and matched sale rows, and write it back.
 * No state is kept on the page instance between calls. GetSelPresentInvInfoList is the last step:
 * it gathers every scheme with selected gifts, attaches automatically matched batch data, and
 * throws one joined message if any batch cannot be matched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.UIP.UA;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.SM.UIP.Base;
using Ufida.T.BAP.Base.Util;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.AA.DTO;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.ST.DTO;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.SCM.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.AA.DTO.PriceStrategy;

namespace Lanmeria.EAP.RWS.UIP.UA.CommonPage
{
    [AjaxPro.AjaxNamespace("ConfirmPromotionPresent")]
    public class ConfirmPromotionPresent : PageAspx
    {
        #region 控件声明

        /// <summary>
        /// Every control is created once here with a fixed ID and attached in Page_PreLoad. The tab
        /// strip finds its MultiPage, and each tab finds its PageView, by these ID strings, so an
        /// ID change must be made on both sides and in any client script that looks the control up.
        /// </summary>
        private readonly Calculator Calculator;

        private readonly TabStrip tabStripPresentScheme;
        private readonly MultiPage multiPresentScheme;
        private readonly Tab tabSchemeInfo;
        private readonly Tab tabPresentInfo;
        private readonly PageView pvSchemeInfo;
        private readonly PageView pvPresentInfo;
        private readonly TongGrid gridSchemeInfo;
        private readonly Label lblPresentDetailTitle;
        private readonly Label lblSaleQuantity;
        private readonly Label lblGiftQuantity;
        private readonly Label lblDouble;
        private readonly TongGrid gridPresentInfo;
        private readonly Label lblSelPresentDetailTitle;
        private readonly TongGrid gridSelectPresentInfo;
        private readonly Button btnOK;
        private readonly Button btnCancel;

        #endregion

        /// <summary>
        /// Resolved once per page instance. It serves both the per-user scheme dictionary and the
        /// cached sale document that GetSchemePresentAndSelectPresent reads when it recomputes a
        /// scheme.
        /// </summary>
        private ICacheService cacheService;

        public ConfirmPromotionPresent()
        {
            Calculator = new Calculator { ID = "Calculator" };
            // MultiPageID must equal the ID given to multiPresentScheme below, and each tab's
            // PageViewID must equal one of the two PageView IDs, or switching tabs shows nothing.
            tabStripPresentScheme = new TabStrip { ID = "tabStripPresentScheme", MultiPageID = "multiPresentScheme", MustRenderHtml = true };
            multiPresentScheme = new MultiPage { ID = "multiPresentScheme" };
            tabSchemeInfo = new Tab { ID = "tabSchemeInfo", PageViewID = "pvSchemeInfo" };
            tabPresentInfo = new Tab { ID = "tabPresentInfo", PageViewID = "pvPresentInfo" };
            pvSchemeInfo = new PageView { ID = "pvSchemeInfo" };
            pvPresentInfo = new PageView { ID = "pvPresentInfo" };
            gridSchemeInfo = new TongGrid { ID = "gridSchemeInfo", Height = new Unit("525px"), Width = new Unit("100%"), ColumnSizeable = true };
            lblPresentDetailTitle = new Label { CssClass = "txtStyle", ID = "lblPresentDetailTitle", Text = "促销方案的赠品明细" };
            lblSaleQuantity = new Label { ID = "lblSaleQuantity", Text = "销售数量:" };
            lblGiftQuantity = new Label { ID = "lblGiftQuantity", Text = "赠送数量:" };
            lblDouble = new Label { ID = "lblDouble", Text = "允许成倍赠送" };
            gridPresentInfo = new TongGrid { ID = "gridPresentInfo", ScrollBarRowCount = 5, Height = new Unit("220px"), Width = new Unit("100%"), ColumnSizeable = true };
            lblSelPresentDetailTitle = new Label { CssClass = "txtStyle", ID = "lblSelPresentDetailTitle", Text = "已选赠品" };
            gridSelectPresentInfo = new TongGrid { ID = "gridSelectPresentInfo", Height = new Unit("220px"), Width = new Unit("100%"), ColumnSizeable = true };
            // The client handler's return value decides the click: returning false from an
            // OnClientClick script cancels the postback. TabIndex 100 and 101 put both buttons
            // after the grids in tab order.
            btnOK = new Button { ID = "btnOK", CssClass = "t-btn t-btn-b t-btn-imp", Text = "确定", OnClientClick = "return btnOKClick();", TabIndex = 100 };
            btnCancel = new Button { ID = "btnCancel", CssClass = "t-btn t-btn-b", Text = "取消", OnClientClick = "return btnCancelClick();", TabIndex = 101 };
            // The service is resolved in the constructor, so it is available before Page_Load and
            // before any Ajax method runs on a fresh instance.
            cacheService = ServiceFactory.getService<ICacheService>();
        }

        protected override void Page_PreLoad()
        {
            // Tabs and page views are added to their containers before the containers are added to
            // the page. Add order sets display order, so the scheme tab comes first and pairs with
            // the first page view.
            this.AddControls(Calculator);
            tabStripPresentScheme.Tabs.Add(tabSchemeInfo);
            tabStripPresentScheme.Tabs.Add(tabPresentInfo);
            this.AddControls(tabStripPresentScheme);
            multiPresentScheme.PageViews.Add(pvSchemeInfo);
            multiPresentScheme.PageViews.Add(pvPresentInfo);
            this.AddControls(multiPresentScheme);
            this.AddControls(gridSchemeInfo);
            this.AddControls(lblPresentDetailTitle);
            // Inline styles are applied before each label is attached; the gift-quantity label
            // also gets a right margin to space it from the following text.
            lblSaleQuantity.AddStyle("font-size: 12px;");
            this.AddControls(lblSaleQuantity);
            lblGiftQuantity.AddStyle("font-size: 12px; margin-right: 4px;");
            this.AddControls(lblGiftQuantity);
            lblDouble.AddStyle("font-size: 12px;");
            this.AddControls(lblDouble);
            // The gift stock grid gets a vertical scrollbar, matching its ScrollBarRowCount of 5
            // and fixed 220px height.
            gridPresentInfo.AddStyle("overflow-y:scroll;");
            this.AddControls(gridPresentInfo);
            this.AddControls(lblSelPresentDetailTitle);
            this.AddControls(gridSelectPresentInfo);
            this.AddControls(btnOK);
            this.AddControls(btnCancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Adds nothing to the base behaviour; it is kept as an override point.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Set from the MenuCode query value only on the first, non-postback request. Each request
        /// gets a new page instance, so on postbacks and Ajax calls it is back to empty.
        /// </summary>
        public string BusinessCode = string.Empty;

        /// <summary>
        /// Part of the cache key, so every method that touches the cache first sets it from the
        /// session UserInfo. Until then it is empty and would address a different cache entry.
        /// </summary>
        private string userId = string.Empty;

        //从缓存获取促销方案
        private Dictionary<string, PromotionSchemesDTO> GetPromotionSchemesFromCache()
        {
            // The as cast returns null when nothing is stored under this user's key or the stored
            // object is of another type.
            return cacheService.GetBigCache("PromotionSchemeDic_" + userId, DataType.UserInfo, CacheLevel.Session) as Dictionary<string, PromotionSchemesDTO>;
        }
        //设置促销方案到运行时
        private void SetPromotionSchemesToCache(Dictionary<string, PromotionSchemesDTO> dicPromotionSchemes)
        {
            // Callers change the DTOs inside the dictionary in place and then call this to store
            // the whole dictionary again under the same per-user key.
            cacheService.SetBigCache("PromotionSchemeDic_" + userId, dicPromotionSchemes, CacheLevel.Session, DataType.UserInfo);
        }

        #region 页面加载
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, including postbacks, so the dialog never shows a
            // browser-cached copy.
            SetShowModalDialogArr();
            //注册ajax调用的类、方法
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(ConfirmPromotionPresent));
            // Grids, columns and data are built only on the first GET. On postbacks the controls
            // rely on their own posted state.
            if (!IsPostBack)
            {
                new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
                // Appending string.Empty turns a missing MenuCode into "" instead of null.
                BusinessCode = Request.QueryString["MenuCode"] + string.Empty;
                UserInfo userInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
                // userId must be set before InitGridInfo, because the scheme grid's data source is
                // read from the cache under this user's key.
                userId = userInfo.UserID.ToString();
                InitTab();
                InitGridInfo();
                // Runs after the grids are built and replaces the default captions set in the
                // constructor with localized resource text.
                SetLocalResourceObject();                
            }
            // Set on every request, so the title is present on postbacks too.
            Title = "选择促销方案";
        }
        /// <summary>
        /// 设定的不缓存。
        /// </summary>
        private void SetShowModalDialogArr()
        {
            Response.Buffer = true;
            // The page is marked as already expired (a day in the past, expiry 0) and not
            // storable. Each opening of the dialog then fetches current scheme data rather than a
            // cached page.
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
        }
        /// <summary>
        /// 初始化选项卡
        /// </summary>
        private void InitTab()
        {
            // The resource lookups call ToString on what GetLocalResourceObject returns, so each
            // key must exist in the page's local resources.
            tabPresentInfo.Text = GetLocalResourceObject("TabPresentText").ToString();
            tabSchemeInfo.Text = GetLocalResourceObject("TabSchemeText").ToString();
            // Selecting both the tab and its page view makes the scheme list the visible tab on
            // first load.
            tabSchemeInfo.Selected = true;
            tabSchemeInfo.PageView.Selected = true;
        }
        /// <summary>
        /// 初始化表格信息
        /// </summary>
        private void InitGridInfo()
        {
            // Only the scheme grid is bound to data here. The two gift grids get columns only;
            // their rows come from GetSchemePresentAndSelectPresent when a scheme row is clicked.
            InitSchemeInfo();//初始化促销方案列表
            InitPresentInfoGrid();//初始化赠品列表            
            InitSelectPresentInfoGrid();//初始化已选赠品列表
        }
        #region 初始化促销方案列表
        /// <summary>
        /// 初始化促销方案列表
        /// </summary>
        private void InitSchemeInfo()
        {
            //初始化促销方案列表
            InitSchemeInfoGrid();
            //数据绑定
            InitSchemeInfoDataSource();
        }
        /// <summary>
        /// 初始化促销方案列表
        /// </summary>
        private void InitSchemeInfoGrid()
        {
            //选择
            CheckBoxColumn colSelect = new CheckBoxColumn("BSelect", GetLocalResourceObject("GridSchemeCol1").ToString());
            // Read-only, so the tick reflects the cached IsSelectScheme flag and cannot be toggled
            // directly in the grid.
            colSelect.Width = 80;
            colSelect.ReadOnly = true;
            gridSchemeInfo.AddColumn(colSelect);
            //促销方案ID
            TongColumn colPromotionTypeId = new TongColumn("PromotionTypeId", GetLocalResourceObject("GridSchemeCol2").ToString());
            colPromotionTypeId.Visible = false;
            gridSchemeInfo.AddColumn(colPromotionTypeId);
            //促销类型
            colPromotionTypeId = new TongColumn("PromotionTypeName", GetLocalResourceObject("GridSchemeCol3").ToString());
            colPromotionTypeId.Width = 120;
            gridSchemeInfo.AddColumn(colPromotionTypeId);
            //促销单编号
            colPromotionTypeId = new TongColumn("PromotionVoucherCode", GetLocalResourceObject("GridSchemeCol4").ToString());
            colPromotionTypeId.Width = 120;
            gridSchemeInfo.AddColumn(colPromotionTypeId);
            //促销单ID
            colPromotionTypeId = new TongColumn("PromotionVoucherID", GetLocalResourceObject("GridSchemeCol6").ToString());            
            gridSchemeInfo.AddColumn(colPromotionTypeId);
            colPromotionTypeId.Visible = false;
            //促销时间区间
            colPromotionTypeId = new TongColumn("PromotionTime", GetLocalResourceObject("GridSchemeCol7").ToString());
            colPromotionTypeId.Width = 160;
            gridSchemeInfo.AddColumn(colPromotionTypeId);  
            //促销方案描述
            colPromotionTypeId = new TongColumn("PromotionSchemeDesc", GetLocalResourceObject("GridSchemeCol5").ToString());
            colPromotionTypeId.Width = 510;
            gridSchemeInfo.AddColumn(colPromotionTypeId);
            //产品行ID串
            colPromotionTypeId = new TongColumn("IdInventory", GetLocalResourceObject("GridPresentInvCol2").ToString());
            colPromotionTypeId.Visible = false;
            gridSchemeInfo.AddColumn(colPromotionTypeId);
            //排除产品行ID串：输回时将销售单中已满足非赠品促销方案的销售明细行去掉后再做后续处理
            colPromotionTypeId = new TongColumn("ExcludeIdInventory", GetLocalResourceObject("GridPresentInvCol2").ToString());
            colPromotionTypeId.Visible = false;
            gridSchemeInfo.AddColumn(colPromotionTypeId);
            //满足条件类型
            colPromotionTypeId = new TongColumn("TrussCondition", GetLocalResourceObject("GridSchemeCol8").ToString());
            colPromotionTypeId.Visible = false;
            gridSchemeInfo.AddColumn(colPromotionTypeId);
            // Names the client-side function the grid calls on row click.
            gridSchemeInfo.OnRowClicked = "schemeInfoOnEnterRow";
        }
        /// <summary>
        /// 解析表单的成员
        /// </summary>
        private void ResolvePromotionSchemeInfo(Dictionary<string, PromotionSchemesDTO> dicPromotionSchemeInfo)
        {
            // Fills the Inventory property of every gift and sale-row DTO that lacks one. Each
            // distinct inventory ID is fetched only once per call, because dicInventory keeps what
            // was fetched. For example, three gifts sharing inventory X cost one FindById and two
            // map hits. DTOs that already have Inventory are left alone, so later calls on the
            // same cached dictionary do no fetching for them.
            Dictionary<string, InventoryDTO> dicInventory = new Dictionary<string, InventoryDTO>();

            IInventoryService inventoryService = ServiceFactory.getService() as IInventoryService;
            foreach (PromotionSchemesDTO promotionScheme in dicPromotionSchemeInfo.Values)
            {
                foreach (PromotionPresentsDTO promotionPresent in promotionScheme.SchemePresents)
                {
                    // Skipped when Inventory is already set or the gift has no inventory ID, or an
                    // ID whose text is empty.
                    if (promotionPresent.Inventory == null && promotionPresent.Idinventory != null && !string.IsNullOrEmpty(promotionPresent.Idinventory.ToString()))
                    {
                        if (dicInventory.ContainsKey(promotionPresent.Idinventory.ToString()))
                        {
                            promotionPresent.Inventory = dicInventory[promotionPresent.Idinventory.ToString()] as InventoryDTO;
                            // continue skips the service call and the dynamic-value step, since
                            // the stored DTO already went through both.
                            continue;
                        }

                        // SetInventoryDynamicValues runs on each newly fetched inventory before it
                        // is stored. Every later hit then receives the same already-processed
                        // object.
                        InventoryDTO inventoryDto = inventoryService.FindById(promotionPresent.Idinventory.ToString()) as InventoryDTO;
                        SalePromotionHelper.SetInventoryDynamicValues(inventoryDto);

                        // Add cannot collide because the key was checked just above.
                        dicInventory.Add(promotionPresent.Idinventory.ToString(), inventoryDto);
                        promotionPresent.Inventory = inventoryDto;
                    }
                }

                // Sale rows share the same map as gifts, so a product that is both sold and given
                // away is fetched only once.
                foreach (SalePromotionInvsDTO salePromotionInv in promotionScheme.SalePromotionInvs)
                {
                    string idInventory = string.Empty;
                    string idUnit = string.Empty;
                    if (salePromotionInv.Idinventory != null)
                    {
                        idInventory = salePromotionInv.Idinventory.ToString();
                    }
                    if (salePromotionInv.Idunit != null)
                    {
                        idUnit = salePromotionInv.Idunit.ToString();
                    }
                    // Unlike gifts, a sale row is filled only when both its inventory ID and its
                    // unit ID are present and non-empty.
                    if (!string.IsNullOrEmpty(idInventory) && !string.IsNullOrEmpty(idUnit) && (salePromotionInv.Inventory == null && salePromotionInv.Idinventory != null && !string.IsNullOrEmpty(salePromotionInv.Idinventory.ToString())))
                    {
                        if (dicInventory.ContainsKey(salePromotionInv.Idinventory.ToString()))
                        {
                            salePromotionInv.Inventory = dicInventory[salePromotionInv.Idinventory.ToString()] as InventoryDTO;
                            continue;
                        }

                        InventoryDTO inventoryDto = inventoryService.FindById(salePromotionInv.Idinventory.ToString()) as InventoryDTO;
                        SalePromotionHelper.SetInventoryDynamicValues(inventoryDto);

                        dicInventory.Add(salePromotionInv.Idinventory.ToString(), inventoryDto);
                        salePromotionInv.Inventory = inventoryDto;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化促销方案列表的数据源
        /// </summary>
        private void InitSchemeInfoDataSource()
        {
            // Builds one row per cached scheme, in the dictionary's enumeration order. The column
            // names must equal the DataField names set in InitSchemeInfoGrid, or the grid shows
            // empty cells.
            DataTable schemeInfoTable = null;            
           
            UserInfo userInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
            // Set again here so the cache read below uses this user's key even when the method is
            // reached without Page_Load having set it.
            userId = userInfo.UserID.ToString();

            Dictionary<string, PromotionSchemesDTO> dicPromotionSchemeInfo = GetPromotionSchemesFromCache();

            schemeInfoTable = new DataTable();
            //促销类型
            DataColumn col = new DataColumn("PromotionTypeName", typeof(string));
            schemeInfoTable.Columns.Add(col);
            //促销类型id
            col = new DataColumn("PromotionTypeID", typeof(string));
            schemeInfoTable.Columns.Add(col);
            //促销单编码
            col = new DataColumn("PromotionVoucherCode", typeof(string));
            schemeInfoTable.Columns.Add(col);
            //促销单id
            col = new DataColumn("PromotionVoucherID", typeof(string));
            schemeInfoTable.Columns.Add(col);
            //促销时间区间
            col = new DataColumn("PromotionTime", typeof(string));
            schemeInfoTable.Columns.Add(col);
            //促销方案描述列
            col = new DataColumn("PromotionSchemeDesc", typeof(string));
            schemeInfoTable.Columns.Add(col);
            //选择列
            col = new DataColumn("BSelect", typeof(bool));
            schemeInfoTable.Columns.Add(col);
            //产品行ID串
            col = new DataColumn("IdInventory", typeof(string));
            schemeInfoTable.Columns.Add(col);
            //排除产品行ID串：输回时将销售单中已满足非赠品促销方案的销售明细行去掉后再做后续处理
            col = new DataColumn("ExcludeIdInventory", typeof(string));
            schemeInfoTable.Columns.Add(col);
            //满足条件类型
            col = new DataColumn("TrussCondition", typeof(string));
            schemeInfoTable.Columns.Add(col);

            foreach (var schemeEntry in dicPromotionSchemeInfo)
            {
                PromotionSchemesDTO promotionSchemeTemp = schemeEntry.Value;
                DataRow rowNew = schemeInfoTable.NewRow();
                rowNew["PromotionTypeName"] = promotionSchemeTemp.PromotionTypeName;
                rowNew["PromotionVoucherCode"] = promotionSchemeTemp.PromotionVoucherCode;
                rowNew["PromotionVoucherID"] = promotionSchemeTemp.PromotionVoucherID;
                rowNew["PromotionTypeID"] = promotionSchemeTemp.PromotionTypeID;
                // The date range is shown as begin and end dates joined by the Chinese word for
                // "to". Each date is formatted by TPDateTime.ToString.
                rowNew["PromotionTime"] = TPDateTime.ToString(promotionSchemeTemp.BeginDate) + " 至 " + TPDateTime.ToString(promotionSchemeTemp.EndDate);
                rowNew["PromotionSchemeDesc"] = promotionSchemeTemp.PromotionSchemeDesc;
                // Reflects IsSelectScheme, which SetIsSelectSchemeState sets and clears as gifts
                // are added or removed.
                rowNew["BSelect"] = promotionSchemeTemp.IsSelectScheme;
                // SetInvSelPresent builds release IDs as Inventories + "_" + voucher ID, the same
                // shape as the cache key. This column therefore carries the prefix that matches a
                // scheme's key.
                rowNew["IdInventory"] = promotionSchemeTemp.Inventories;
                rowNew["ExcludeIdInventory"] = string.Empty;
                rowNew["TrussCondition"] = promotionSchemeTemp.IdTrussCondition;
                schemeInfoTable.Rows.Add(rowNew);
            }
            gridSchemeInfo.DataSource = schemeInfoTable;
            gridSchemeInfo.DataBind();           
        }
        #endregion

        #region 初始化赠品列表
        /// <summary>
        /// 初始化赠品列表
        /// </summary>
        private void InitPresentInfoGrid()
        {
            //商品编码
            TongColumn col = new TongColumn("PresentCode", GetLocalResourceObject("GridSchemePresentCol1").ToString());
            gridPresentInfo.AddColumn(col);
            //商品名称
            col = new TongColumn("PresentName", GetLocalResourceObject("GridSchemePresentCol2").ToString());
            gridPresentInfo.AddColumn(col);
            //商品ID
            col = new TongColumn("IdPresent", GetLocalResourceObject("GridSchemePresentCol3").ToString());
            col.Visible = false;
            gridPresentInfo.AddColumn(col);
            //计价单位
            col = new TongColumn("PresentUnitName", GetLocalResourceObject("GridSchemePresentCol4").ToString());
            gridPresentInfo.AddColumn(col);
            //计价单位ID
            col = new TongColumn("IdPresentUnit", GetLocalResourceObject("GridSchemePresentCol5").ToString());
            col.Visible = false;
            gridPresentInfo.AddColumn(col);           
            //计价单位编码
            col = new TongColumn("PresentUnitCode", GetLocalResourceObject("GridSchemePresentCol7").ToString());
            col.Visible = false;
            gridPresentInfo.AddColumn(col);
            //零售价
            NumTextColumn colP = new NumTextColumn("PresentRetailPrice", GetLocalResourceObject("GridSchemePresentCol6").ToString());
            // Price precision follows the system price setting instead of a fixed number of
            // decimals.
            colP.Precision = SCMFormat.GetPricePrecision();
            colP.FieldType = "decimal";
            colP.ReadOnly = true;
            gridPresentInfo.AddColumn(colP);

            //批次信息
            col = new TongColumn("PromotionBatchMemo", GetLocalResourceObject("GridSchemePresentCol8").ToString());
            col.Visible = true;
            col.Width = new Unit(130);
            gridPresentInfo.AddColumn(col);

            // Names the client-side function the grid calls on row double-click.
            gridPresentInfo.OnRowDblClicked = "presentInfoOnRowDblCliked";
        }
        #endregion

        #region 初始化已选赠品列表
        /// <summary>
        /// 初始化已选赠品列表
        /// </summary>        
        private void InitSelectPresentInfoGrid()
        {            
            // The grid is editable, row headers are visible, and row delete is allowed. Among the
            // visible columns, only the gift quantity is left writable.
            gridSelectPresentInfo.ReadOnly = false;
            gridSelectPresentInfo.Enabled = true;
            gridSelectPresentInfo.RowHeaderVisible = true;
            gridSelectPresentInfo.AllowDelete = true;
            gridSelectPresentInfo.ShowPopToolBar= true;
            // Set as a raw attribute, so the grid's client script reads the handler name from the
            // rendered markup. Row deletion goes through OnRowDeleting instead.
            gridSelectPresentInfo.Attributes.Add("OnCellValueChanged", "selPresentInfoOnValueChange");
            gridSelectPresentInfo.OnRowDeleting = "selPresentInfoOnRowDeleted";
            //商品编码
            TongColumn col = new TongColumn("SelPresentCode", GetLocalResourceObject("GridSchemeSelPresentCol1").ToString());
            col.ReadOnly = true;
            gridSelectPresentInfo.AddColumn(col);
            //商品名称
            col = new TongColumn("SelPresentName", GetLocalResourceObject("GridSchemeSelPresentCol2").ToString());
            col.ReadOnly = true;
            gridSelectPresentInfo.AddColumn(col);
            //商品ID
            col = new TongColumn("IdSelPresent", GetLocalResourceObject("GridSchemeSelPresentCol3").ToString());
            col.Visible = false;
            gridSelectPresentInfo.AddColumn(col);
            //计价单位
            col = new TongColumn("SelPresentUnitName", GetLocalResourceObject("GridSchemeSelPresentCol4").ToString());
            col.ReadOnly = true;
            gridSelectPresentInfo.AddColumn(col);            
            //计价单位ID
            col = new TongColumn("IdSelPresentUnit", GetLocalResourceObject("GridSchemeSelPresentCol5").ToString());
            col.Visible = false;
            gridSelectPresentInfo.AddColumn(col);
            //计价单位编码
            col = new TongColumn("SelPresentUnitCode", GetLocalResourceObject("GridSchemeSelPresentCol5").ToString());
            col.Visible = false;
            gridSelectPresentInfo.AddColumn(col);
            //赠送数量
            NumTextColumn colP = new NumTextColumn("SelPresentQuantity", GetLocalResourceObject("GridSchemeSelPresentCol6").ToString());
            // Zero precision shows gift quantities as whole numbers.
            colP.Precision = 0;
            colP.FieldType = "decimal";
            gridSelectPresentInfo.AddColumn(colP);
            //零售价
            colP = new NumTextColumn("SelRetailPrice", GetLocalResourceObject("GridSchemeSelPresentCol7").ToString());
            colP.Precision = SCMFormat.GetPricePrecision();
            colP.FieldType = "decimal";
            colP.ReadOnly = true;
            gridSelectPresentInfo.AddColumn(colP);
            //零售金额
            colP = new NumTextColumn("SelRetailAmount", GetLocalResourceObject("GridSchemeSelPresentCol8").ToString());
            // The retail amount is shown with a fixed two decimals, while the price column uses
            // the configured price precision.
            colP.Precision = 2;
            colP.FieldType = "decimal";
            colP.ReadOnly = true;
            gridSelectPresentInfo.AddColumn(colP);

            //批次信息
            col = new TongColumn("PromotionBatchMemo", GetLocalResourceObject("GridSchemeSelPresentCol10").ToString());
            col.Visible = true;
            col.ReadOnly = true;
            col.Width = new Unit(130);
            gridSelectPresentInfo.AddColumn(col);
        }
        #endregion
        /// <summary>
        /// 在资源文件中对控件的属性赋值
        /// </summary>
        private void SetLocalResourceObject()
        {
            // Only the OK button's caption is replaced. For the cancel button the resource value
            // goes to its tooltip, so its caption stays the constructor's text.
            btnOK.Text = GetLocalResourceObject("BtnOKText").ToString();
            btnCancel.ToolTip = GetLocalResourceObject("BtnCancelText").ToString();

            lblDouble.Text = GetLocalResourceObject("LblDoubleText").ToString();
            lblGiftQuantity.Text = GetLocalResourceObject("LblGiftQuantityText").ToString();
            lblSaleQuantity.Text = GetLocalResourceObject("LblSaleQuantityText").ToString();

            lblPresentDetailTitle.Text = GetLocalResourceObject("LblPresentDetailTitleText").ToString();
            lblSelPresentDetailTitle.Text = GetLocalResourceObject("LblSelPresentDetailTitle").ToString();
        }
        #endregion

        #region AJax方法
        /// <summary>
        /// 获取促销方案的赠品库存与已选赠品信息
        /// </summary>
        /// <param name="IdInventoryAndUnit">产品ID；格式为：(产品ID_计价单位ID) 单个产品格式：xxxx_xxxx 多个产品格式为：xxxx_xxxx,yyyy_yyyy,zzzz_zzzz,...</param>
        /// <param name="promotionVoucherID">促销方案ID</param>
        /// <param name="excludeInventoriesStr">产品ID；格式为：(产品ID_计价单位ID) 单个产品格式：xxxx_xxxx 多个产品格式为：xxxx_xxxx,yyyy_yyyy,zzzz_zzzz,...；用于页面个别单据应用时过滤已满足促销需求的行。如补运费单</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public DataTable[] GetSchemePresentAndSelectPresent(string IdInventoryAndUnit, string promotionVoucherID, string excludeInventoriesStr)
        {
            // Missing inputs return null before the cache is read or written.
            if (string.IsNullOrEmpty(IdInventoryAndUnit) || string.IsNullOrEmpty(promotionVoucherID))
            {
                return null;
            }
            PromotionSchemesDTO promotionSchemeDTO = null;

            // The key mirrors the cache dictionary's keys. For example, "A_U1,B_U2" with voucher
            // "V9" gives "A_U1,B_U2_V9".
            string keyPromotionScheme = IdInventoryAndUnit + "_" + promotionVoucherID;

            UserInfo userInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
            userId = userInfo.UserID.ToString();
            string idPartner = TPContext.Current.Session["PromotionPartner_" + userId].ToString();            

            Dictionary<string, PromotionSchemesDTO> dicPromotionSchemeInfo = GetPromotionSchemesFromCache();

            // Must run before the tables are built: the gift loops below read Inventory.Code, Name
            // and ID, which this fills in.
            ResolvePromotionSchemeInfo(dicPromotionSchemeInfo);

            // Slot 0 holds a one-row scheme summary, slot 1 the scheme's gifts, and slot 2 the
            // already selected gifts. When the key is not found, all three stay null.
            DataTable[] retObj = new DataTable[3];
            // Starts as an empty list and takes the cached scheme's SelectPresents only when that
            // list exists and is non-empty. The recompute branch relies on it to carry selections
            // over.
            IList<PromotionPresentsDTO> selPresents = new List<PromotionPresentsDTO>();
            //取出选中的促销方案信息
            if (dicPromotionSchemeInfo.ContainsKey(keyPromotionScheme))
            {
                promotionSchemeDTO = dicPromotionSchemeInfo[keyPromotionScheme];
                if (promotionSchemeDTO.SelectPresents != null && promotionSchemeDTO.SelectPresents.Count > 0)
                {
                    selPresents = promotionSchemeDTO.SelectPresents;
                }
            }

            if (promotionSchemeDTO != null)
            {
                //已选中的促销方案并且为主方案则判断是否需要重新计算赠品及满足信息
                string[] arrIdInventoryAndUnit = IdInventoryAndUnit.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);//销售订单上的产品
                // Starts as all sale rows of the cached scheme; only the exclude branch below
                // narrows it.
                IList<SalePromotionInvsDTO> schemeSalePromotionInvs = promotionSchemeDTO.SalePromotionInvs;

                // Recomputing happens only when the scheme's IdTrussCondition is null or its text
                // is not "2110", and the caller passed a non-empty exclusion list.
                if (promotionSchemeDTO.IdTrussCondition == null || promotionSchemeDTO.IdTrussCondition.ToString() != "2110")
                {
                    //有排除促销产品的条件则认为选择的是附属促销方案，需要重新取一次，逻辑与选择主方案相同；在赠品交替计算后产生的主赠品情况
                    if (!string.IsNullOrEmpty(excludeInventoriesStr))
                    {
                        // Walks backwards so RemoveAt does not shift entries not yet visited.
                        // Example: ["A_1","B_2","C_3"] with exclusions ["B_2"] leaves
                        // ["A_1","C_3"].
                        List<string> idInventoryAndUnits = IdInventoryAndUnit.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();

                        List<string> excludeInventories = excludeInventoriesStr.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();

                        for (int i = idInventoryAndUnits.Count - 1; i >= 0; i--)
                        {
                            if (excludeInventories.Contains(idInventoryAndUnits[i]))
                            {
                                idInventoryAndUnits.RemoveAt(i);
                            }
                        }

                        ISaleControlService saleControlService = ServiceFactory.getService() as ISaleControlService;
                        // The sale document cached for this user is rebuilt by ReBuildDTO to hold
                        // only detail rows whose "inventory_unit" pair survived the exclusion.
                        // That reduced document is what the sale control service evaluates.
                        DTO saleDTO = cacheService.GetBigCache("PromotionSADTO_" + userId, DataType.UserInfo, CacheLevel.Session) as DTO;
                        DTO newSaleDTO = ReBuildDTO(saleDTO, idInventoryAndUnits);

                        // The service's first returned scheme replaces promotionSchemeDTO only for
                        // building the tables below. The dictionary entry keeps its own figures;
                        // only SelectPromotionInvs and AppRowsTmp are written to it further down.
                        SalePromotionInfoDTO salePromotionInfoDTO = saleControlService.GetSinglePromotionPresentInfo(newSaleDTO, promotionVoucherID);
                        //赠品已不满足合并的情况
                        if (salePromotionInfoDTO.PromotionSchemes != null && salePromotionInfoDTO.PromotionSchemes.Count > 0)
                        {
                            promotionSchemeDTO = salePromotionInfoDTO.PromotionSchemes[0];
                        }
                        else
                        {
                            //因无法传空引用，所以此时再次赋值一个空的对象，用于后面的判断
                            promotionSchemeDTO = new PromotionSchemesDTO();
                        }
                        // Keeps only the scheme's sale rows whose "inventory_unit" pair is still
                        // in the reduced list. Rows A/1 and B/2 with list ["A_1"] leave only A/1.
                        schemeSalePromotionInvs = schemeSalePromotionInvs.Where(O => idInventoryAndUnits.Any(o => o == O.Idinventory.ToString() + "_" + O.Idunit.ToString())).ToList();

                        //附属促销方案赠品的选中状态保持与主方案的一致:
                        promotionSchemeDTO.SelectPresents = selPresents;
                    }
                }

                // Stored on the cached entry, not on the recomputed DTO. SetInvSelPresent later
                // reads it to detect schemes that claim the same sale rows.
                dicPromotionSchemeInfo[keyPromotionScheme].SelectPromotionInvs = schemeSalePromotionInvs;
                System.Text.StringBuilder appRows = new System.Text.StringBuilder();
                foreach (SalePromotionInvsDTO salePromotionInv in schemeSalePromotionInvs)
                {
                    // Row numbers are joined with commas and the leading comma is trimmed. Rows
                    // "1" and "3" give ",1,3", then "1,3". GetSelPresentInvInfoList returns this
                    // value as AppRows.
                    string formatRowNumber = salePromotionInv.RowNumber;
                    appRows.Append("," + formatRowNumber);
                }
                dicPromotionSchemeInfo[keyPromotionScheme].AppRowsTmp = appRows.ToString().TrimStart(',');                

                // A single summary row for the chosen scheme: quantity to reach, gift quantity,
                // the doubling flag, amounts already applied and the condition type.
                DataTable schemeDataTable = new DataTable();
                //满足数量
                DataColumn col = new DataColumn("QuantityMeet", typeof(decimal));
                schemeDataTable.Columns.Add(col);
                //赠送数量
                col = new DataColumn("GiftItem", typeof(decimal));
                schemeDataTable.Columns.Add(col);
                //是否成倍赠送
                col = new DataColumn("IsMultipleGift", typeof(bool));
                schemeDataTable.Columns.Add(col);
                //已应用数量
                col = new DataColumn("AppQuantity", typeof(decimal));
                schemeDataTable.Columns.Add(col);
                //已应用金额
                col = new DataColumn("AppAmount", typeof(decimal));
                schemeDataTable.Columns.Add(col);
                //满足条件类型
                col = new DataColumn("IdMeetCondition", typeof(string));
                schemeDataTable.Columns.Add(col);
                

                DataRow schemeRow = schemeDataTable.NewRow();
                // Null properties are skipped, so the matching cell keeps its DBNull default
                // instead of getting a null value assigned.
                if (promotionSchemeDTO.QuantityMeet != null)
                {
                    schemeRow["QuantityMeet"] = promotionSchemeDTO.QuantityMeet;
                }
                if (promotionSchemeDTO.GiftQuantity != null)
                {
                    schemeRow["GiftItem"] = promotionSchemeDTO.GiftQuantity;
                }
                // Written unconditionally, unlike the nullable numeric fields around it.
                schemeRow["IsMultipleGift"] = promotionSchemeDTO.IsMultipleGift;

                if (promotionSchemeDTO.AppQuantity != null)
                {
                    schemeRow["AppQuantity"] = promotionSchemeDTO.AppQuantity;
                }
                if (promotionSchemeDTO.AppAmount != null)
                {
                    schemeRow["AppAmount"] = promotionSchemeDTO.AppAmount;
                }
                if (promotionSchemeDTO.IdMeetCondition != null)
                {
                    schemeRow["IdMeetCondition"] = promotionSchemeDTO.IdMeetCondition;
                }
                schemeDataTable.Rows.Add(schemeRow);
                retObj[0] = schemeDataTable;

                //组装赠品库存信息
                DataTable schemeSelPresentInvTable = new DataTable();
                //商品编码
                col = new DataColumn("PresentCode", typeof(string));
                schemeSelPresentInvTable.Columns.Add(col);
                //商品名称
                col = new DataColumn("PresentName", typeof(string));
                schemeSelPresentInvTable.Columns.Add(col);
                //商品ID
                col = new DataColumn("IdPresent", typeof(string));
                schemeSelPresentInvTable.Columns.Add(col);
                //计价单位名称
                col = new DataColumn("PresentUnitName", typeof(string));
                schemeSelPresentInvTable.Columns.Add(col);
                //计价单位ID
                col = new DataColumn("IdPresentUnit", typeof(string));
                schemeSelPresentInvTable.Columns.Add(col);
                //计价单位编码
                col = new DataColumn("PresentUnitCode", typeof(string));
                schemeSelPresentInvTable.Columns.Add(col);
                //零售价
                col = new DataColumn("PresentRetailPrice", typeof(decimal));
                schemeSelPresentInvTable.Columns.Add(col);

                col = new DataColumn("PromotionBatchMemo", typeof(string));
                schemeSelPresentInvTable.Columns.Add(col);

                // One row per gift the scheme offers. Inventory was filled by
                // ResolvePromotionSchemeInfo; Unit is read as it stands in the cache.
                foreach (PromotionPresentsDTO schemeSelPresentDto in promotionSchemeDTO.SchemePresents)
                {
                    DataRow schemeSelPresentRow = schemeSelPresentInvTable.NewRow();                    
                    schemeSelPresentRow["PresentCode"] = schemeSelPresentDto.Inventory.Code;
                    schemeSelPresentRow["PresentName"] = schemeSelPresentDto.Inventory.Name;
                    schemeSelPresentRow["IdPresent"] = schemeSelPresentDto.Inventory.ID;
                    schemeSelPresentRow["PresentUnitName"] = schemeSelPresentDto.Unit.Name;
                    schemeSelPresentRow["IdPresentUnit"] = schemeSelPresentDto.Unit.ID;
                    schemeSelPresentRow["PresentUnitCode"] = schemeSelPresentDto.Unit.Code;
                    //零售价
                    decimal? retailPrice = GetRetailPrice(schemeSelPresentDto.Inventory.ID, schemeSelPresentDto.Unit.ID);
                    if (retailPrice != null)
                    {
                        schemeSelPresentRow["PresentRetailPrice"] = retailPrice;
                    }
                    // Gives a text describing how the gift's batch is to be chosen, or an empty
                    // string when none of the batch rules is set.
                    schemeSelPresentRow["PromotionBatchMemo"] = GetPromotionBatchMeno(schemeSelPresentDto);
                    schemeSelPresentInvTable.Rows.Add(schemeSelPresentRow);
                }
                retObj[1] = schemeSelPresentInvTable;

                //组装已选赠品库存信息
                DataTable schemeSelPresentTable = new DataTable();
                //商品编码
                col = new DataColumn("SelPresentCode", typeof(string));
                schemeSelPresentTable.Columns.Add(col);
                //商品名称
                col = new DataColumn("SelPresentName", typeof(string));
                schemeSelPresentTable.Columns.Add(col);
                //商品ID
                col = new DataColumn("IdSelPresent", typeof(string));
                schemeSelPresentTable.Columns.Add(col);
                //计价单位名称
                col = new DataColumn("SelPresentUnitName", typeof(string));
                schemeSelPresentTable.Columns.Add(col);
                //计价单位ID
                col = new DataColumn("IdSelPresentUnit", typeof(string));
                schemeSelPresentTable.Columns.Add(col);
                //计价单位编码
                col = new DataColumn("SelPresentUnitCode", typeof(string));
                schemeSelPresentTable.Columns.Add(col);
                //赠送数量
                col = new DataColumn("SelPresentQuantity", typeof(decimal));
                schemeSelPresentTable.Columns.Add(col);
                //零售价
                col = new DataColumn("SelRetailPrice", typeof(decimal));
                schemeSelPresentTable.Columns.Add(col);
                //零售金额
                col = new DataColumn("SelRetailAmount", typeof(decimal));
                schemeSelPresentTable.Columns.Add(col);
                //批次信息
                col = new DataColumn("PromotionBatchMemo", typeof(string));
                schemeSelPresentTable.Columns.Add(col);

                // One row per already selected gift. The column names match those configured in
                // InitSelectPresentInfoGrid.
                foreach (PromotionPresentsDTO selPresentDto in promotionSchemeDTO.SelectPresents)
                {
                    DataRow selPresentRow = schemeSelPresentTable.NewRow();
                    selPresentRow["SelPresentCode"] = selPresentDto.Inventory.Code;
                    selPresentRow["SelPresentName"] = selPresentDto.Inventory.Name;
                    selPresentRow["IdSelPresent"] = selPresentDto.Inventory.ID;
                    selPresentRow["SelPresentUnitName"] = selPresentDto.Unit.Name;
                    selPresentRow["IdSelPresentUnit"] = selPresentDto.Unit.ID;
                    selPresentRow["SelPresentUnitCode"] = selPresentDto.Unit.Code;
                    //赠送数量
                    if (selPresentDto.Quantity != null)
                    {
                        selPresentRow["SelPresentQuantity"] = selPresentDto.Quantity;
                    }
                    //零售价
                    decimal? retailPrice = GetRetailPrice(selPresentDto.Inventory.ID, selPresentDto.Unit.ID);
                    if (retailPrice != null)
                    {
                        selPresentRow["SelRetailPrice"] = retailPrice;
                        if (selPresentDto.Quantity != null)
                        {
                            // The amount exists only when both price and quantity are known. For
                            // example, 12.50 × 3 becomes 37.50 after FormatAmount.
                            selPresentRow["SelRetailAmount"] = SCMFormat.FormatAmount(retailPrice * selPresentDto.Quantity);
                        }
                    }

                    selPresentRow["PromotionBatchMemo"] = GetPromotionBatchMeno(selPresentDto);
                    schemeSelPresentTable.Rows.Add(selPresentRow);
                }
                retObj[2] = schemeSelPresentTable;
            }
            else
            {
                //没有选择促销方案促销时，不能从运行时中取出而报错。所以赋值为空
                retObj[1] = null;
                retObj[2] = null;
            }



            // Saved even when the key was not found, so the inventory DTOs filled in above stay in
            // the cache for later calls.
            SetPromotionSchemesToCache(dicPromotionSchemeInfo);

            return retObj;
        }

        /// <summary>
        /// 获取赠品批次备注格式
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private string GetPromotionBatchMeno(PromotionPresentsDTO dto)
        {
            //按批次
            if (!string.IsNullOrEmpty(dto.PromotionBatch))
            {
                return PromotionHelper.GetPromotionBatchMemo("01", dto.PromotionBatch);
            }
            //临近保质期
            else if (dto.DueDate != null && dto.DueDate != DateTime.MinValue)
            {
                return PromotionHelper.GetPromotionBatchMemo("02", TPDateTime.ToString(dto.DueDate.Value));
            }
            //按距保质期天数
            else if (dto.DueDays != null && dto.DueDays > 0)
            {
                return PromotionHelper.GetPromotionBatchMemo("03", dto.DueDays.ToString());
            }
            //按距保质期比例
            else if (dto.DueDaysRate != null && dto.DueDaysRate > 0m)
            {
                return PromotionHelper.GetPromotionBatchMemo("04", dto.DueDaysRate.ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first scheme gift whose inventory and unit IDs match the given gift by exact
        /// string equality, which is case-sensitive unlike IdCompare. Returns null when nothing
        /// matches or the scheme is null.
        /// </summary>
        private PromotionPresentsDTO GetSelectedPresent(PromotionSchemesDTO promotionScheme, PromotionPresentsDTO selectedPresent)
        {
            if (promotionScheme != null)
            {
                foreach (PromotionPresentsDTO scehmePresent in promotionScheme.SchemePresents)
                {
                    if (scehmePresent.Idinventory.ToString() == selectedPresent.Idinventory.ToString() && scehmePresent.Idunit.ToString() == selectedPresent.Idunit.ToString())
                    {
                        return scehmePresent;
                    }
                }
            }
            return null;
        }

        private decimal? GetRetailPrice(object idInventory, object idUnit)
        {
            // Fetches the inventory on every call. All price entries are scanned without stopping,
            // so when several entries match the unit, the last one's RetailPriceNew wins. Entries
            // 10 then 12 for unit U give 12. With no match the result is null.
            decimal? price = null;

            IInventoryService inventoryService = ServiceFactory.getService() as IInventoryService;
            InventoryDTO inventoryDto = inventoryService.FindById(idInventory) as InventoryDTO;
            if (inventoryDto != null && inventoryDto.InventoryPriceDTOs != null)
            {
                foreach (InventoryPriceDTO priceDto in inventoryDto.InventoryPriceDTOs)
                {
                    // Units are compared with IdCompare, so the match ignores case, and a null
                    // unit on either side never matches.
                    if (priceDto.Idunit != null && idUnit != null && IdCompare(priceDto.Idunit, idUnit))
                    {
                        price = priceDto.RetailPriceNew;
                    }
                }
            }
            return price;
        }

        /// <summary>
        /// 获取已选赠品并对运行时的选择赠品进行赋值
        /// </summary>
        /// <param name="IdInventoryAndUnit"></param>
        /// <param name="promotionVoucherID"></param>
        /// <param name="selPromotionPresentDto"></param>
        [AjaxPro.AjaxMethod]
        public Dictionary<object, object> SetInvSelPresent(string IdInventoryAndUnit, string promotionVoucherID, PromotionPresentsDTO selPromotionPresentDto)
        {            
            // Returns null, with no release list, when the scheme cannot be addressed.
            if (string.IsNullOrEmpty(IdInventoryAndUnit) || string.IsNullOrEmpty(promotionVoucherID))
            {
                return null;
            }
            string keyPromotionScheme = IdInventoryAndUnit + "_" + promotionVoucherID;
            Dictionary<object, object> retDic = new Dictionary<object, object>();
            // Collects the keys of schemes whose selections are released during this call. They
            // are returned joined with "|" so the client can clear them.
            IList<string> releaseVoucherIds = new List<string>();//当选择主方案后，赠品与赠品可能会交替，与以前的选择逻辑冲突，所以要释放原来备选方案里的选择

            UserInfo userInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
            userId = userInfo.UserID.ToString();
            Dictionary<string, PromotionSchemesDTO> dicPromotionSchemeInfo = GetPromotionSchemesFromCache();
            ResolvePromotionSchemeInfo(dicPromotionSchemeInfo);
            string idPartner = string.Empty;
            // The partner is read only when present; otherwise it stays an empty string for the
            // multi-code lookup below.
            if (TPContext.Current.Session["PromotionPartner_" + userId] != null)
            {
                idPartner = TPContext.Current.Session["PromotionPartner_" + userId].ToString();
            }
            
            IInventoryMutiCodeStrategyService inventoryMutiCodeStrategyService = ServiceFactory.getService() as IInventoryMutiCodeStrategyService;

            if (dicPromotionSchemeInfo.ContainsKey(keyPromotionScheme))
            {
                //当前被选择的促销方案
                PromotionSchemesDTO currentPromotionSchemeDTO = dicPromotionSchemeInfo[keyPromotionScheme];
                #region 选择促销方案后，处理促销方案和提示信息
                // When the posted gift matches one of the scheme's own gifts, the cached gift
                // object is updated and used instead. Quantity, status and two dynamic flags come
                // from the client; retail price and amount are recomputed. For example, quantity 3
                // at price 5 gives RetailAmount 15.
                PromotionPresentsDTO dtoTemp = GetSelectedPresent(currentPromotionSchemeDTO, selPromotionPresentDto);
                if (dtoTemp != null)
                {
                    dtoTemp.Quantity = selPromotionPresentDto.Quantity;
                    decimal? retailPrice = GetRetailPrice(dtoTemp.Idinventory, dtoTemp.Idunit);
                    dtoTemp.RetailPrice = retailPrice;
                    dtoTemp.RetailAmount = SCMFormat.FormatAmount(dtoTemp.Quantity * dtoTemp.RetailPrice);
                    dtoTemp.Status = selPromotionPresentDto.Status;
                    dtoTemp.SetFieldValue("isSetInvRowSel", selPromotionPresentDto.GetFieldValue("isSetInvRowSel"));
                    dtoTemp.SetFieldValue("invRowSelState", selPromotionPresentDto.GetFieldValue("invRowSelState"));
                    // From here on the variable points into the cached dictionary, so every later
                    // change is stored when the dictionary is saved.
                    selPromotionPresentDto = dtoTemp;
                }

                // Fills the second unit, the converted quantity, the composition text and the cost
                // figures before the gift is added to or replaced in the list.
                SetSelPresentUnit2AndQuantity(selPromotionPresentDto);

                // Looks up a partner-specific code for this inventory and unit. When one exists,
                // its name and code are copied onto the gift.
                object idInventoryMutiCode = inventoryMutiCodeStrategyService.GetInventoryMutiCodeExist(idPartner, selPromotionPresentDto.Idinventory.ToString(), selPromotionPresentDto.Idunit.ToString());



                if (idInventoryMutiCode != null)
                {
                    InventoryMutiCodeDTO inventoryMutiCodeDto = inventoryMutiCodeStrategyService.FindById(idInventoryMutiCode) as InventoryMutiCodeDTO;
                    selPromotionPresentDto.PartnerInventoryName = inventoryMutiCodeDto.Name;
                    selPromotionPresentDto.PartnerInventoryCode = inventoryMutiCodeDto.Code;
                }

                if (selPromotionPresentDto != null)
                {
                    // Copies IsBatch into a dynamic field on the inventory.
                    selPromotionPresentDto.Inventory.SetFieldValue("isbatch_dy", selPromotionPresentDto.Inventory.IsBatch);
                    bool isSetInvRowSel = false;
                    // Defaults apply when the client sends no flags: sale rows are not touched,
                    // and if touched they would be marked selected.
                    bool invRowSelState = true;
                    if (selPromotionPresentDto.GetFieldValue("isSetInvRowSel") != null)
                    {
                        isSetInvRowSel = (bool)selPromotionPresentDto.GetFieldValue("isSetInvRowSel");
                    }
                    if (selPromotionPresentDto.GetFieldValue("invRowSelState") != null)
                    {
                        invRowSelState = (bool)selPromotionPresentDto.GetFieldValue("invRowSelState");
                    }
                    // When requested, every sale row of this scheme is marked with the given
                    // state. Its voucher ID is set to this voucher when selected and cleared when
                    // not.
                    if (isSetInvRowSel)
                    {
                        foreach (SalePromotionInvsDTO dto in currentPromotionSchemeDTO.SalePromotionInvs)
                        {
                            dto.IsSelectPresent = invRowSelState;
                            if (invRowSelState)
                            {
                                dto.PromotionVoucherID = promotionVoucherID;
                            }
                            else
                            {
                                dto.PromotionVoucherID = string.Empty;
                            }
                        }
                    }
                }
                //赠品是否被增加或修改了
                if (selPromotionPresentDto.Status == DTOStatus.New)
                {
                    currentPromotionSchemeDTO.SelectPresents.Add(selPromotionPresentDto);
                    foreach (SalePromotionInvsDTO inv in currentPromotionSchemeDTO.SalePromotionInvs)
                    {
                        SetIsSelectSchemeState(dicPromotionSchemeInfo, inv, promotionVoucherID, keyPromotionScheme, true);   
                    }
                    retDic.Add("SelectedVoucherID", IdInventoryAndUnit + "_" + promotionVoucherID);
                }
                else
                {
                    //所选赠品在运行内中的索引
                    int idxInRunTime = -1;
                    // Finds the first selected gift with the same inventory and unit, compared
                    // case-insensitively by IdCompare. The index stays -1 when none matches.
                    for (int i = 0; i < currentPromotionSchemeDTO.SelectPresents.Count; i++)
                    {
                        if (IdCompare(selPromotionPresentDto.Idinventory, currentPromotionSchemeDTO.SelectPresents[i].Idinventory)
                            && IdCompare(selPromotionPresentDto.Idunit, currentPromotionSchemeDTO.SelectPresents[i].Idunit))
                        {
                            idxInRunTime = i;
                            break;
                        }
                    }
                    //删除赠品的情况
                    if (selPromotionPresentDto.Status == DTOStatus.Deleted)
                    {
                        currentPromotionSchemeDTO.SelectPresents.RemoveAt(idxInRunTime);
                        //赠品删除后，运行时赠品为空时，释放此时选中的主方案信息
                        if (currentPromotionSchemeDTO.SelectPresents.Count == 0)
                        {
                            foreach (SalePromotionInvsDTO inv in currentPromotionSchemeDTO.SalePromotionInvs)
                            {
                                inv.IsSelectPresent = false;
                                SetIsSelectSchemeState(dicPromotionSchemeInfo, inv, currentPromotionSchemeDTO.PromotionVoucherID.ToString(), keyPromotionScheme, false);                                
                            }
                            releaseVoucherIds.Add(currentPromotionSchemeDTO.Inventories + "_" + currentPromotionSchemeDTO.PromotionVoucherID.ToString());
                        }
                    }
                    else//修改赠品时的操作
                    {
                        // Any other status replaces the stored gift at the found position with the
                        // updated object.
                        currentPromotionSchemeDTO.SelectPresents[idxInRunTime] = selPromotionPresentDto;
                    }
                }

                //其它方案已选赠品重新计算赠品时，如果当前方案已吸收掉了其它赠品方案的促销条件，则将其它方案所有赠品均释放掉
                foreach (var schemeEntry in dicPromotionSchemeInfo)
                {
                    if (schemeEntry.Key != keyPromotionScheme)
                    {
                        PromotionSchemesDTO promotionScheme = schemeEntry.Value;
                        if (promotionScheme.SelectPresents.Count > 0)
                        {
                            // Both sides use SelectPromotionInvs, which
                            // GetSchemePresentAndSelectPresent writes. Each scheme's matched rows
                            // are therefore those recorded the last time its gifts were shown.
                            var count = promotionScheme.SelectPromotionInvs.Where(O => currentPromotionSchemeDTO.SelectPromotionInvs.Any(P => P.Idinventory.ToString() == O.Idinventory.ToString() && O.Idunit.ToString() == P.Idunit.ToString())).Count();
                            if (count > 0)
                            {
                                promotionScheme.SelectPresents.Clear();
                                foreach (SalePromotionInvsDTO inv in promotionScheme.SelectPromotionInvs)
                                {
                                    // The key is added once for each matched row of the released
                                    // scheme, so a scheme with two rows appears twice in the
                                    // joined string.
                                    releaseVoucherIds.Add(promotionScheme.Inventories + "_" + promotionScheme.PromotionVoucherID.ToString());                                    
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            // Always present in the result, as an empty string when nothing was released or the
            // scheme key was not found.
            retDic.Add("ReleaseVoucherID", string.Join("|", releaseVoucherIds));

            SetPromotionSchemesToCache(dicPromotionSchemeInfo);
            return retDic;
        }

        /// <summary>
        /// 设置选中状态
        /// </summary>
        /// <param name="promotionScheme"></param>
        /// <param name="promotionInvsDto"></param>
        private void SetIsSelectSchemeState(Dictionary<string, PromotionSchemesDTO> promotionScheme, SalePromotionInvsDTO promotionInvsDto, string promotionVoucherID, string keyPromotionScheme, bool status)
        {
            // Sets the flag on the dictionary entry for keyPromotionScheme. It also sets the same
            // flag on every scheme in the sale row's own PromotionSchemes list whose voucher ID
            // text equals the given ID.
            promotionScheme[keyPromotionScheme].IsSelectScheme = status;
            foreach (PromotionSchemesDTO scheme in promotionInvsDto.PromotionSchemes)
            {
                if (scheme.PromotionVoucherID.ToString() == promotionVoucherID)
                {
                    scheme.IsSelectScheme = status;
                }
            }
        }

        /// <summary>
        /// 获取已选中的促销方案信息和ID
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public IList<ResultPromotionPresentDTO> GetSelPresentInvInfoList()
        {
            // Builds one result per cached scheme that has at least one selected gift, copying its
            // summary figures, matched rows and gifts. Batch data is filled in along the way.
            IList<ResultPromotionPresentDTO> retPromotionDtoList = new List<ResultPromotionPresentDTO>();

            UserInfo userInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
            userId = userInfo.UserID.ToString();
            Dictionary<string, PromotionSchemesDTO> dicPromotionSchemeInfo = GetPromotionSchemesFromCache();
            ResolvePromotionSchemeInfo(dicPromotionSchemeInfo);

            IList<string> errorList = new List<string>();
            foreach (var schemeEntry in dicPromotionSchemeInfo)
            {
                PromotionSchemesDTO schemeDto = schemeEntry.Value;
                if (schemeDto.SelectPresents != null && schemeDto.SelectPresents.Count > 0)
                {
                    ResultPromotionPresentDTO retPromotionDto = new ResultPromotionPresentDTO();
                    retPromotionDto.SalePromotionInvs = schemeDto.SalePromotionInvs;
                    retPromotionDto.PromotionVoucherID = schemeDto.PromotionVoucherID;
                    retPromotionDto.PromotionVoucherCode = schemeDto.PromotionVoucherCode;
                    retPromotionDto.QuantityMeet = schemeDto.QuantityMeet;
                    retPromotionDto.GiftQuantity = schemeDto.GiftQuantity;
                    retPromotionDto.IsMultipleGift = schemeDto.IsMultipleGift;
                    retPromotionDto.PromotionTypeID = schemeDto.PromotionTypeID;
                    retPromotionDto.PromotionTypeName = schemeDto.PromotionTypeName;
                    retPromotionDto.AppQuantity = schemeDto.AppQuantity;
                    // AppRowsTmp is the comma list of matched row numbers recorded by
                    // GetSchemePresentAndSelectPresent.
                    retPromotionDto.AppRows = schemeDto.AppRowsTmp;
                    retPromotionDto.PromotionVoucherTs = schemeDto.PromotionVoucherTs;
                    retPromotionDto.SelPresents = schemeDto.SelectPresents;
                    retPromotionDto.IsMemberIntegral = schemeDto.IsMemberIntegral;
                    retPromotionDto.IdMeetCondition = schemeDto.IdMeetCondition;
                    // The result's DiscountRate is taken from the scheme's AboveDiscountEffect.
                    retPromotionDto.DiscountRate = schemeDto.AboveDiscountEffect;
                    // The same error list is passed through every scheme, so messages from all
                    // schemes pile up before anything is thrown.
                    errorList = SetPromotionPresentBatchInfo(retPromotionDto, errorList);

                    retPromotionDtoList.Add(retPromotionDto);
                }
            }

            // The cache is saved before any error is thrown, so the resolved inventories and any
            // batch data written onto the cached DTOs are kept.
            SetPromotionSchemesToCache(dicPromotionSchemeInfo);
            if (errorList.Count > 0)
            {
                // The messages are joined with HTML line breaks into a single exception message.
                throw new Exception(string.Join("<br />", errorList));
            }
            return retPromotionDtoList;
        }

        private IList<string> SetPromotionPresentBatchInfo(ResultPromotionPresentDTO rstPromotionPresentDto, IList<string> errorList)
        {
            IList<SalePromotionInvsDTO> salePromotionInvList = rstPromotionPresentDto.SalePromotionInvs;
            IList<PromotionPresentsDTO> selPromotionPresentList = rstPromotionPresentDto.SelPresents;

            // The voucher date is read from the session under this user's key and parsed with
            // DateTime.Parse, so the entry must exist and be parseable.
            DateTime dtVoucher = DateTime.Parse(TPContext.Current.Session["PromotionSAVoucherDate_" + userId].ToString());
            bool needAutoBatch = false;

            foreach (SalePromotionInvsDTO salePromotionInvDto in salePromotionInvList)
            {
                // Read again for each sale row. After the loop it keeps the last row's value, and
                // that value decides whether the gift loop below matches batches; with no sale
                // rows it stays false.
                needAutoBatch = (bool)salePromotionInvDto.GetDynamicFieldValue("__NeedAutoBatch__");

                // Only batch-managed products whose row asks for automatic batches are matched.
                if(salePromotionInvDto.Inventory.IsBatch && needAutoBatch)
                {
                    //参数效验
                    BatchDispatchDTO batchValidateDto = new BatchDispatchDTO();
                    batchValidateDto = SalePromotionHelper.BuildBatchDispatchDTO(salePromotionInvDto, dtVoucher);
                    // Only when BuildBatchDispatchDTO produced a batch value is a lookup
                    // attempted.
                    if (!string.IsNullOrEmpty(batchValidateDto.Batch))
                    {
                        // Sale rows use GetBatchInfoByBatch, which retries with other warehouses
                        // and tests the "Existed" entry. Gifts below call BatchValidate once and
                        // test the "Batch" entry instead.
                        Dictionary<string, Object> dicResults = GetBatchInfoByBatch(batchValidateDto);
                        if (dicResults["Existed"].ToString().Equals("true"))
                        {
                            salePromotionInvDto.Batch = dicResults["Batch"] as string;
                            if (salePromotionInvDto.Inventory.IsQualityPeriod)
                            {
                                // Expiry and production dates are copied only for
                                // shelf-life-managed products, and only when the value parses to
                                // something other than DateTime.MinValue.
                                if (dicResults["ExpiryDate"] != null && DateTime.Parse(dicResults["ExpiryDate"].ToString()) != DateTime.MinValue)
                                {
                                    salePromotionInvDto.ExpiryDate = dicResults["ExpiryDate"].ToString();
                                }
                                if (dicResults["ProductionDate"] != null && DateTime.Parse(dicResults["ProductionDate"].ToString()) != DateTime.MinValue)
                                {
                                    salePromotionInvDto.ProductionDate = dicResults["ProductionDate"].ToString();
                                }
                            }
                            // Stores only the location's name, or null when the result has no
                            // location.
                            salePromotionInvDto.InvLocation = dicResults["Invlocation"] == null ? null : (dicResults["Invlocation"] as InvLocationDTO).Name;
                            if (dicResults["Warehouse"] != null)
                            {
                                salePromotionInvDto.Warehouse = dicResults["Warehouse"] as WarehouseDTO;
                                salePromotionInvDto.IdWarehouse = salePromotionInvDto.Warehouse.ID;
                            }
                            string strStockAttribute = "freeitem";
                            // Ten stock attributes, freeitem0 to freeitem9, are written by index
                            // into the sale row's FreeItems.
                            for (int i = 0; i < 10; i++)
                            {
                                salePromotionInvDto.FreeItems[i] = dicResults[strStockAttribute + i.ToString()];
                            }
                        }
                        else
                        {
                            // The message takes the voucher code and product name as its two
                            // format arguments; gifts use a different resource key with the same
                            // arguments.
                            string errorInfo = System.Web.HttpContext.GetGlobalResourceObject("SA", "SA_Promotion_BatchError_02").ToString();
                            errorList.Add(string.Format(errorInfo, rstPromotionPresentDto.PromotionVoucherCode, salePromotionInvDto.Inventory.Name));
                        }
                    }
                }
            }

            foreach (PromotionPresentsDTO selPresentDto in selPromotionPresentList)
            {
                if (selPresentDto.Inventory.IsBatch && needAutoBatch)
                {
                    //参数效验
                    BatchDispatchDTO batchValidateDto = new BatchDispatchDTO();
                    batchValidateDto = SalePromotionHelper.BuildBatchDispatchDTO(selPresentDto, dtVoucher);
                    if (!string.IsNullOrEmpty(batchValidateDto.Batch))
                    {
                        Dictionary<string, Object> dicResults = BatchNoReference.BatchValidate(batchValidateDto);
                        if (dicResults.ContainsKey("Batch") && dicResults["Batch"] != null && !string.IsNullOrEmpty(dicResults["Batch"].ToString()))
                        {
                            selPresentDto.Batch = dicResults["Batch"] as string;
                            if (selPresentDto.Inventory.IsQualityPeriod)
                            {
                                if (dicResults["ExpiryDate"] != null && DateTime.Parse(dicResults["ExpiryDate"].ToString()) != DateTime.MinValue)
                                {
                                    selPresentDto.ExpiryDate = dicResults["ExpiryDate"].ToString();
                                }
                                if (dicResults["ProductionDate"] != null && DateTime.Parse(dicResults["ProductionDate"].ToString()) != DateTime.MinValue)
                                {
                                    selPresentDto.ProductionDate = dicResults["ProductionDate"].ToString();
                                }
                            }
                            selPresentDto.InvLocation = dicResults["Invlocation"] == null ? null : (dicResults["Invlocation"] as InvLocationDTO).Name;
                            if (dicResults["Warehouse"] != null)
                            {
                                selPresentDto.Warehouse = dicResults["Warehouse"] as WarehouseDTO;
                                selPresentDto.IdWarehouse = selPresentDto.Warehouse.ID;
                            }
                            string strStockAttribute = "freeitem";
                            for (int i = 0; i < 10; ++i)
                            {
                                // Gifts get their ten stock attributes appended with Add, where
                                // sale rows write them by index.
                                selPresentDto.FreeItems.Add(dicResults[strStockAttribute + i.ToString()]);
                            }
                        }
                        else
                        {
                            string errorInfo = System.Web.HttpContext.GetGlobalResourceObject("SA", "SA_Promotion_BatchError_04").ToString();
                            errorList.Add(string.Format(errorInfo, rstPromotionPresentDto.PromotionVoucherCode, selPresentDto.Inventory.Name));
                        }
                    }
                }
            }
            return errorList;
        }

        /// <summary>
        /// 自动匹配批次暂时放在UI上做
        /// </summary>
        /// <param name="batchDispatchDto"></param>
        /// <returns></returns>
        private Dictionary<string, object> GetBatchInfoByBatch(BatchDispatchDTO batchDispatchDto)
        {
            // Starts with the request as built. If no batch exists and a warehouse was given, it
            // retries with the product's default warehouse when there is one, and then with no
            // warehouse at all. For example, W1 fails, default W2 is tried, and if that also fails
            // the lookup runs without a warehouse.
            Dictionary<string, Object> dict = BatchNoReference.BatchValidate(batchDispatchDto);
            
            //如果该库存属性项（批号、生产日期、失效日期、保质期、残次旧、库位）下的批号找不到，则找个该产品下该仓库（若该仓库不存在库存信息，则不指定仓库匹配）
            if (!dict["Existed"].ToString().Equals("true") && batchDispatchDto.Warehouse != null)
            {
                if (batchDispatchDto.Inventory != null && batchDispatchDto.Inventory.Warehouse != null)
                {
                    batchDispatchDto.Warehouse = batchDispatchDto.Inventory.Warehouse;
                    batchDispatchDto.IdWarehouse =  batchDispatchDto.Warehouse.ID;
                    dict = BatchNoReference.BatchValidate(batchDispatchDto);
                }
                if (!dict["Existed"].ToString().Equals("true"))
                {
                    batchDispatchDto.Warehouse = null;
                    batchDispatchDto.IdWarehouse = null;
                    dict = BatchNoReference.BatchValidate(batchDispatchDto);
                }
            }

            return dict;
        }

        /// <summary>
        /// 获取赠品信息
        /// </summary>
        /// <param name="codeOrBarcode"></param>
        /// <param name="IdInventoryAndUnit"></param>
        /// <param name="promotionVoucherID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public PromotionPresentsDTO GetPresentInfoByCodeAndBarcode(string codeOrBarcode, string IdInventoryAndUnit, string promotionVoucherID)
        {
            if (string.IsNullOrEmpty(IdInventoryAndUnit) || string.IsNullOrEmpty(promotionVoucherID))
            {
                return null;
            }
            string keyPromotionScheme = IdInventoryAndUnit + "_" + promotionVoucherID;

            UserInfo userInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
            userId = userInfo.UserID.ToString();
            Dictionary<string, PromotionSchemesDTO> dicPromotionSchemeInfo = GetPromotionSchemesFromCache();
            ResolvePromotionSchemeInfo(dicPromotionSchemeInfo);
            if (!dicPromotionSchemeInfo.ContainsKey(keyPromotionScheme))
            {
                return null;
            }
            PromotionSchemesDTO promotionSchemeDTO = dicPromotionSchemeInfo[keyPromotionScheme];
            PromotionPresentsDTO retPresentInfoDto = null;
            object idInventory = null;
            object idUnit = null;

            // Single quotes are doubled before the text goes into the filter strings: A'B becomes
            // A''B.
            string safeCodeOrBarcode = (codeOrBarcode ?? string.Empty).Replace("'", "''");
            // Barcodes are tried first and give both inventory and unit. A product code is tried
            // only when no barcode matches, and gives the inventory alone.
            UFTable resultsInvBarCode = (ServiceFactory.getService() as IInventoryBarCodeService).FindTable("idInventoryDTO,idUnit", "barCode='" + safeCodeOrBarcode + "'");
            if (resultsInvBarCode != null && resultsInvBarCode.Count > 0)
            {
                InvBarCodeDTO entityFound = resultsInvBarCode.getDTO_Ext(new InvBarCodeDTO(), 0) as InvBarCodeDTO;
                idInventory = entityFound.IdinventoryDTO;
                idUnit = entityFound.Idunit;
            }
            else
            {
                UFTable resultsInv = (ServiceFactory.getService() as IInventoryService).FindTable("id,code,name", "code='" + safeCodeOrBarcode + "'");
                if (resultsInv != null && resultsInv.Count > 0)
                {
                    idInventory = (resultsInv.getDTO_Ext(new InventoryDTO(), 0) as InventoryDTO).ID;
                }
            }

            // With a unit known, the gift must match both inventory and unit. With only the
            // inventory known, the first gift of that inventory is taken, whatever its unit.
            if (idInventory != null && idUnit != null)
            {
                foreach (PromotionPresentsDTO scehmePresentDto in promotionSchemeDTO.SchemePresents)
                {
                    if (idInventory.ToString() == scehmePresentDto.Idinventory.ToString() && idUnit.ToString() == scehmePresentDto.Idunit.ToString())
                    {
                        retPresentInfoDto = scehmePresentDto;
                        break;
                    }
                }
            }
            else if (idInventory != null)
            {
                foreach (PromotionPresentsDTO scehmePresentDto in promotionSchemeDTO.SchemePresents)
                {
                    if (idInventory.ToString() == scehmePresentDto.Idinventory.ToString())
                    {
                        retPresentInfoDto = scehmePresentDto;
                        break;
                    }
                }
            }

            // Saves the cache and returns the cached gift object itself, or null when nothing
            // matched.
            SetPromotionSchemesToCache(dicPromotionSchemeInfo);
            return retPresentInfoDto;
        }

        private void SetCostAmount(PromotionPresentsDTO selPresentDto)
        {
            // For multi-unit products the base price applies to whichever unit was chosen, and the
            // other unit's price is derived from the amount. Main unit, BasePrice 2, quantity 12,
            // Quantity2 1: amount 24 and Price2 24. A zero in the other quantity leaves that price
            // unchanged.
            if (!selPresentDto.Inventory.IsSingleUnit)
            {
                if (selPresentDto.Unit.IsMainUnit)
                {
                    selPresentDto.Price = selPresentDto.BasePrice;
                    selPresentDto.Amount = SCMFormat.FormatAmount(selPresentDto.Quantity * selPresentDto.Price);
                    if (selPresentDto.Quantity2 != 0)
                    {
                        selPresentDto.Price2 = SCMFormat.FormatPrice(selPresentDto.Amount / selPresentDto.Quantity2);
                    }
                }
                else
                {
                    selPresentDto.Price2 = selPresentDto.BasePrice;
                    selPresentDto.Amount = SCMFormat.FormatAmount(selPresentDto.Quantity2 * selPresentDto.Price2);
                    if (selPresentDto.Quantity != 0)
                    {
                        selPresentDto.Price = SCMFormat.FormatPrice(selPresentDto.Amount / selPresentDto.Quantity);
                    }
                }
            }
            else
            {
                // Single-unit products use the base price and the first quantity directly.
                selPresentDto.Price = selPresentDto.BasePrice;
                selPresentDto.Amount = SCMFormat.FormatAmount(selPresentDto.Quantity * selPresentDto.Price);
            }
        }

        private void SetSelPresentUnit2AndQuantity(PromotionPresentsDTO selPresentDto)
        {
            // A null gift is ignored, so callers can pass the result of GetSelectedPresent or the
            // posted DTO without checking.
            if (selPresentDto == null)
            {
                return;
            }
            IUnitService unitService = ServiceFactory.getService() as IUnitService;
            InventoryDTO inventoryDto = selPresentDto.Inventory;
            selPresentDto.Inventory = inventoryDto;
            // The chosen unit is loaded with its change rate, main-unit flag and change type; the
            // first result is used.
            UnitDTO unitDto = unitService.FindListWithLevel("ID,Code,Name,changeRate,IsMainUnit,ChangeType1.Id", "ID='" + selPresentDto.Idunit.ToString().Replace("'", "''") + "'", 2)[0] as UnitDTO;
            UnitDTO unit2Dto = null;
            if (!inventoryDto.IsSingleUnit)
            {
                // For the main unit, the second unit is the first other unit of the same group,
                // and the rate comes from that unit's price entry: rate 12, quantity 24 gives
                // Quantity2 2. For a non-main unit, the second unit is the product's own unit and
                // the rate is the chosen unit's: rate 12, quantity 2 gives 24.
                if (unitDto.IsMainUnit)
                {
                    unit2Dto = unitService.FindListWithLevel("ID,Code,Name,changeRate,IsMainUnit,ChangeType1.Id", "idunitgroup='" + inventoryDto.IdunitGroup.ToString().Replace("'", "''") + "' and ID<>'" + unitDto.ID.ToString().Replace("'", "''") + "'", 2)[0] as UnitDTO;
                    selPresentDto.Unit2 = unit2Dto;
                    selPresentDto.Idunit2 = unit2Dto.ID;
                    foreach (InvUnitPriceDTO invUnitPriceDto in inventoryDto.InvUnitPriceDTOs)
                    {
                        if (IdCompare(invUnitPriceDto.Idunit, unit2Dto.ID))
                        {
                            selPresentDto.UnitExchangeRate = invUnitPriceDto.RateOfExchange;
                            break;
                        }
                    }
                    selPresentDto.Quantity2 = SCMFormat.FormatQuantity(selPresentDto.Quantity / selPresentDto.UnitExchangeRate);//交替计算时要按不进位的逻辑
                }
                else
                {
                    unit2Dto = inventoryDto.Unit;
                    selPresentDto.Unit2 = unit2Dto;
                    selPresentDto.Idunit2 = unit2Dto.ID;
                    foreach (InvUnitPriceDTO invUnitPriceDto in inventoryDto.InvUnitPriceDTOs)
                    {
                        if (IdCompare(invUnitPriceDto.Idunit, unitDto.ID))
                        {
                            selPresentDto.UnitExchangeRate = invUnitPriceDto.RateOfExchange;
                            break;
                        }
                    }
                    selPresentDto.Quantity2 = SCMFormat.FormatQuantity(selPresentDto.Quantity * selPresentDto.UnitExchangeRate);//交替计算时要按不进位的逻辑
                }
                // The composition text depends on the chosen unit's change type and is built from
                // both units and quantities.
                selPresentDto.CompositionQuantity = GetCompositionQuantity(unitDto, unit2Dto, selPresentDto.Quantity, selPresentDto.Quantity2);
            }
            else
            {
                // Single-unit products get no second unit. Their composition is just quantity plus
                // unit name, so 3 with "Box" gives "3Box".
                selPresentDto.Unit2 = null;
                selPresentDto.Idunit2 = null;
                selPresentDto.Quantity2 = null;
                selPresentDto.UnitExchangeRate = null;
                selPresentDto.CompositionQuantity = selPresentDto.Quantity.ToString() + unitDto.Name;
            }
            // Cost figures are computed after the quantities, since SetCostAmount uses both
            // quantities.
            SetCostAmount(selPresentDto);
            //每次去赠品或修改赠品时，设置副件数量
            SalePromotionHelper.SetInventoryDynamicValues(selPresentDto.Inventory);
        }

        private bool IdCompare(object a, object b)
        {
            // Two IDs are equal when both are null or blank, or when their text matches ignoring
            // case ("ab" and "AB"). A null ID is never equal to a non-blank one.
            if ((a == null || string.IsNullOrWhiteSpace(a.ToString())) && (b == null || string.IsNullOrWhiteSpace(b.ToString())))
            {
                return true;
            }
            else if ((a != null && b == null) || (a == null && b != null))
            {
                return false;
            }
            else if (string.Compare(a.ToString(), b.ToString(), true) == 0)
            {
                return true;
            }
            return false;
        }

        private string GetCompositionQuantity(UnitDTO unitDto, UnitDTO unit2Dto, decimal? quantity, decimal? quantity2)
        {
            string compositionQuantity = string.Empty;
            // A fixed change type shows only the chosen quantity and unit. A float type adds the
            // second quantity, main unit first: 5 Box with 60 Piece as main gives "60Piece/5Box".
            // Any other type gives an empty string.
            if (IdCompare(unitDto.ChangeType1.Id, UnitChangeType.Fixable.Id))
            {
                compositionQuantity = quantity.ToString() + unitDto.Name;
            }
            else if (IdCompare(unitDto.ChangeType1.Id, UnitChangeType.Float.Id))
            {
                compositionQuantity = quantity.ToString() + unitDto.Name;
                if (quantity2.HasValue)
                {
                    if (unit2Dto.IsMainUnit)
                    {
                        compositionQuantity = quantity2.ToString() + unit2Dto.Name + "/" + compositionQuantity;
                    }
                    else
                    {
                        compositionQuantity = compositionQuantity + "/" + quantity2.ToString() + unit2Dto.Name;
                    }
                }
            }
            return compositionQuantity;
        }        

        private DTO ReBuildDTO(DTO dto, List<string> inventorys)
        {
            // Each supported sale or stock document is rebuilt as a copy of its header. It keeps
            // clones of only those detail rows whose "inventory_unit" pair is in the list, and
            // each clone keeps its original Status. For example, list ["A_1"] with details A/1 and
            // B/2 keeps only A/1. Any other document type gives null.
            if (dto is SaleDeliveryDTO)
            {
                SaleDeliveryDTO saleDeliveryDTO = dto as SaleDeliveryDTO;
                SaleDeliveryDTO newSaleDeliveryDTO = saleDeliveryDTO.CloneHead();
                newSaleDeliveryDTO.Status = saleDeliveryDTO.Status;
                foreach (SaleDeliveryDetailDTO oldDTO in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    SaleDeliveryDetailDTO newDTO = oldDTO.Clone() as SaleDeliveryDetailDTO;
                    newDTO.Status = oldDTO.Status;
                    if (inventorys.Contains(newDTO.Idinventory.ToString() + "_" + newDTO.Idunit.ToString()))
                    {
                        newSaleDeliveryDTO.SaleDeliveryDetails.Add(newDTO);
                    }
                }
                return newSaleDeliveryDTO;
            }
            else if (dto is SaleOrderDTO)
            {
                SaleOrderDTO saleOrderDTO = dto as SaleOrderDTO;
                SaleOrderDTO newSaleOrderDTO = saleOrderDTO.CloneHead() as SaleOrderDTO;
                newSaleOrderDTO.Status = saleOrderDTO.Status;
                foreach (SaleOrderDetailDTO oldDTO in saleOrderDTO.SaleOrderDetails)
                {
                    SaleOrderDetailDTO newDTO = oldDTO.Clone() as SaleOrderDetailDTO;
                    newDTO.Status = oldDTO.Status;
                    if (inventorys.Contains(newDTO.Idinventory.ToString() + "_" + newDTO.Idunit.ToString()))
                    {
                        newSaleOrderDTO.SaleOrderDetails.Add(newDTO);
                    }
                }
                return newSaleOrderDTO;
            }
            else if (dto is SaleInvoiceDTO)
            {
                SaleInvoiceDTO saleInvoiceDTO = dto as SaleInvoiceDTO;
                SaleInvoiceDTO newSaleInvoiceDTO = saleInvoiceDTO.CloneHead();
                newSaleInvoiceDTO.Status = saleInvoiceDTO.Status;
                foreach (SaleInvoiceDetailDTO oldDTO in saleInvoiceDTO.SaleInvoiceDetails)
                {
                    SaleInvoiceDetailDTO newDTO = oldDTO.Clone() as SaleInvoiceDetailDTO;
                    newDTO.Status = oldDTO.Status;
                    if (inventorys.Contains(newDTO.Idinventory.ToString() + "_" + newDTO.Idunit.ToString()))
                    {
                        newSaleInvoiceDTO.SaleInvoiceDetails.Add(newDTO);
                    }
                }
                return newSaleInvoiceDTO;
            }
            else if (dto is SaleQuotationDTO)
            {
                SaleQuotationDTO saleQuotationDTO = dto as SaleQuotationDTO;
                SaleQuotationDTO newSaleQuotationDTO = saleQuotationDTO.CloneHead() as SaleQuotationDTO;
                newSaleQuotationDTO.Status = saleQuotationDTO.Status;
                foreach (SaleQuotationDetailDTO oldDTO in saleQuotationDTO.SaleQuotationDetails)
                {
                    SaleQuotationDetailDTO newDTO = oldDTO.Clone() as SaleQuotationDetailDTO;
                    newDTO.Status = oldDTO.Status;
                    if (inventorys.Contains(newDTO.Idinventory.ToString() + "_" + newDTO.Idunit.ToString()))
                    {
                        newSaleQuotationDTO.SaleQuotationDetails.Add(newDTO);
                    }
                }
                return newSaleQuotationDTO;
            }
            else if (dto is RDRecordDTO)
            {
                RDRecordDTO rdRecordDTO = dto as RDRecordDTO;
                RDRecordDTO newRDRecordDTO = rdRecordDTO.CloneHead() as RDRecordDTO;
                newRDRecordDTO.Status = rdRecordDTO.Status;
                foreach (RDRecordDetailDTO oldDTO in rdRecordDTO.RDRecordDetails)
                {
                    RDRecordDetailDTO newDTO = oldDTO.Clone() as RDRecordDetailDTO;
                    newDTO.Status = oldDTO.Status;
                    // Here the null-conditional operator turns a missing inventory or unit ID into
                    // an empty part of the key instead of calling ToString on null.
                    if (inventorys.Contains(newDTO.Idinventory?.ToString() + "_" + newDTO.Idunit?.ToString()))
                    {
                        newRDRecordDTO.RDRecordDetails.Add(newDTO);
                    }
                }
                return newRDRecordDTO;
            }

            return null;
        }
        #endregion
    }
}
