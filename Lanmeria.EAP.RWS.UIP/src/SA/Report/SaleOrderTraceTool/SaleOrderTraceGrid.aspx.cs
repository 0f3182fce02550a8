using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lanmeria.EAP.TSystem.Core.Utilities;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.Domains;
using System.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Web.UIControl;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.Report.Interface;
using Ufida.T.SA.Interface;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SM.UIP.Base;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct;
using Ufida.T.SCM.Base;
using Ufida.T.SCMHelper;
using Ufida.T.SA.UIP.CommonTask;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.CU.UIP.Base;
using Ufida.T.SCMHelper.Widgets;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.Lock.Interface;
using Ufida.T.EAP.ErrorInfo;

namespace Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool
{
	/// <summary>
	/// 销售订单跟踪表格页面
	/// </summary>
	[AjaxPro.AjaxNamespace("AJaxChanged")]
	public class SaleOrderTraceGrid : PageAspx
	{
        //销售、采购
        private readonly Ufida.T.EAP.WebControls.DropDownComboList dropPanel = new Ufida.T.EAP.WebControls.DropDownComboList { ID = "dropPanel" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblSaleTipTitle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lblSaleTipTitle" };
        /// <summary>
        /// The voucher-type combos allow neither typing nor adding, so a value can only be one of
        /// the items added by InitComBox or setInitStockVoucherType, or one restored from the
        /// session. Every combo names dropPanel as its drop-down panel, so that panel's ID and
        /// these DropDownPanelID strings must change together.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.RefComboBox combSaleVoucherType = new Ufida.T.EAP.WebControls.RefComboBox { ID = "combSaleVoucherType", Width = new Unit("110px"), AllowInput = false, AllowAdd = false, DropDownPanelID = "dropPanel" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblPurchaseTipTitle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lblPurchaseTipTitle" };
        private readonly Ufida.T.EAP.WebControls.RefComboBox combPurchaseVoucherType = new Ufida.T.EAP.WebControls.RefComboBox { ID = "combPurchaseVoucherType", AllowInput = false, AllowAdd = false, Width = new Unit("110px"), DropDownPanelID = "dropPanel" };
        /// <summary>
        /// MultiPageID ties this strip to mpSale by ID, and each tab's PageViewID names the page
        /// view it shows. Renaming a tab, a page view or the multipage therefore means changing the
        /// matching string here as well.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.TabStrip salePurchaseRadTabStrip = new Ufida.T.EAP.WebControls.TabStrip { ID = "salePurchaseRadTabStrip", MultiPageID = "mpSale", MustRenderHtml = true };
        private readonly Ufida.T.EAP.WebControls.MultiPage mpSale = new Ufida.T.EAP.WebControls.MultiPage { ID = "mpSale" };
        private Ufida.T.EAP.WebControls.Tab tabSaleInfo = new Ufida.T.EAP.WebControls.Tab { ID = "tabSaleInfo", PageViewID = "pvSaleInfor" };
        private readonly Ufida.T.EAP.WebControls.Tab tabSaleVoucher = new Ufida.T.EAP.WebControls.Tab { ID = "tabSaleVoucher", PageViewID = "pvSaleVoucher" };
        private readonly Ufida.T.EAP.WebControls.Tab tabPurchaseInfo = new Ufida.T.EAP.WebControls.Tab { ID = "tabPurchaseInfo", PageViewID = "pvPurchaseInfor" };
        private readonly Ufida.T.EAP.WebControls.Tab tabPurchaseVoucher = new Ufida.T.EAP.WebControls.Tab { ID = "tabPurchaseVoucher", PageViewID = "pvPurchaseVoucher" };
        private readonly Ufida.T.EAP.WebControls.PageView pvSaleInfor = new Ufida.T.EAP.WebControls.PageView { ID = "pvSaleInfor" };
        private readonly Ufida.T.EAP.WebControls.PageView pvSaleVoucher = new Ufida.T.EAP.WebControls.PageView { ID = "pvSaleVoucher" };
        private readonly Ufida.T.EAP.WebControls.PageView pvPurchaseInfor = new Ufida.T.EAP.WebControls.PageView { ID = "pvPurchaseInfor" };
        private readonly Ufida.T.EAP.WebControls.PageView pvPurchaseVoucher = new Ufida.T.EAP.WebControls.PageView { ID = "pvPurchaseVoucher" };
        /// <summary>
        /// The sale and purchase grids are 200px high and the stock grids below are 185px. All of
        /// them stretch to full width, allow column resizing and show a total row, which matches
        /// the totalrowvisible attribute that Page_PreLoad puts on the sale and purchase tabs.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridSaleInfo = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridSaleInfo", Height = new Unit("200px"), Width = new Unit("100%"), ColumnSizeable = true, TotalRowVisible = true };
        /// <summary>
        /// Every pager starts at ten rows a page. CanSetPageSize lets the user pick another size,
        /// and PageIndexChanged copies that size onto the grid so that GetGridPageSize returns it
        /// on the next bind.
        /// </summary>
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridSaleInfoPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridSaleInfoPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridSaleVoucher = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridSaleVoucher", Height = new Unit("200px"), Width = new Unit("100%"), ColumnSizeable = true, TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridSaleVoucherPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridSaleVoucherPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridPurchaseInfo = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridPurchaseInfo", Height = new Unit("200px"), Width = new Unit("100%"), ColumnSizeable = true, TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridPurchaseInfoPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridPurchaseInfoPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridPurchaseVoucher = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridPurchaseVoucher", Height = new Unit("200px"), Width = new Unit("100%"), ColumnSizeable = true, TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridPurchaseVoucherPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridPurchaseVoucherPager", CanSetPageSize = true, PageSize = 10 };

        //库存
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblStockTipTitle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lblStockTipTitle" };
        /// <summary>
        /// The five stock combos are placed on the page by Page_PreLoad, but the stock logic works
        /// through the separate consignVoucherType, supplyVoucherType, productVoucherType,
        /// otherStockVoucherType and consignIssuanceVoucherType fields. SetAllValue points those
        /// fields at the objects stored in the session under these control IDs.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.RefComboBox combProductVoucherType = new Ufida.T.EAP.WebControls.RefComboBox { ID = "combProductVoucherType", AllowInput = false, AllowAdd = false, Width = new Unit("110px"), DropDownPanelID = "dropPanel" };
        private readonly Ufida.T.EAP.WebControls.RefComboBox combSupplyVoucherType = new Ufida.T.EAP.WebControls.RefComboBox { ID = "combSupplyVoucherType", AllowInput = false, AllowAdd = false, Width = new Unit("110px"), DropDownPanelID = "dropPanel" };
        private readonly Ufida.T.EAP.WebControls.RefComboBox combConsignVoucherType = new Ufida.T.EAP.WebControls.RefComboBox { ID = "combConsignVoucherType", AllowInput = false, AllowAdd = false, Width = new Unit("110px"), DropDownPanelID = "dropPanel" };
        private readonly Ufida.T.EAP.WebControls.RefComboBox combOtherStockVoucherType = new Ufida.T.EAP.WebControls.RefComboBox { ID = "combOtherStockVoucherType", AllowInput = false, AllowAdd = false, Width = new Unit("110px"), DropDownPanelID = "dropPanel" };
        private readonly Ufida.T.EAP.WebControls.RefComboBox combConsignIssuanceVoucherType = new Ufida.T.EAP.WebControls.RefComboBox { ID = "combConsignIssuanceVoucherType", AllowInput = false, AllowAdd = false, Width = new Unit("110px"), DropDownPanelID = "dropPanel" };
        /// <summary>
        /// The stock strip is tied to mpStock in the same way. Its ten tabs cover product, supply,
        /// consign, consign issuance and other stock, and each area has an info tab and a voucher
        /// tab.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.TabStrip stockMpRadTabStrip = new Ufida.T.EAP.WebControls.TabStrip { ID = "stockMpRadTabStrip", MultiPageID = "mpStock", MustRenderHtml = true };
        private readonly Ufida.T.EAP.WebControls.MultiPage mpStock = new Ufida.T.EAP.WebControls.MultiPage { ID = "mpStock" };
        private readonly Ufida.T.EAP.WebControls.Tab tabProductInfo = new Ufida.T.EAP.WebControls.Tab { ID = "tabProductInfo", PageViewID = "pvProductInfor" };
        private readonly Ufida.T.EAP.WebControls.Tab tabProductVoucher = new Ufida.T.EAP.WebControls.Tab { ID = "tabProductVoucher", PageViewID = "pvProductVoucher" };
        private readonly Ufida.T.EAP.WebControls.Tab tabSupplyInfo = new Ufida.T.EAP.WebControls.Tab { ID = "tabSupplyInfo", PageViewID = "pvSupplyInfor" };
        private readonly Ufida.T.EAP.WebControls.Tab tabSupplyVoucher = new Ufida.T.EAP.WebControls.Tab { ID = "tabSupplyVoucher", PageViewID = "pvSupplyVoucher" };
        private readonly Ufida.T.EAP.WebControls.Tab tabConsignInfo = new Ufida.T.EAP.WebControls.Tab { ID = "tabConsignInfo", PageViewID = "pvConsignInfor" };
        private readonly Ufida.T.EAP.WebControls.Tab tabConsignVoucher = new Ufida.T.EAP.WebControls.Tab { ID = "tabConsignVoucher", PageViewID = "pvConsignVoucher" };
        private readonly Ufida.T.EAP.WebControls.Tab tabConsignIssuanceInfo = new Ufida.T.EAP.WebControls.Tab { ID = "tabConsignIssuanceInfo", PageViewID = "pvConsignIssuanceInfor" };
        private readonly Ufida.T.EAP.WebControls.Tab tabConsignIssuanceVoucher = new Ufida.T.EAP.WebControls.Tab { ID = "tabConsignIssuanceVoucher", PageViewID = "pvConsignIssuanceVoucher" };
        private readonly Ufida.T.EAP.WebControls.Tab tabOtherStockInfo = new Ufida.T.EAP.WebControls.Tab { ID = "tabOtherStockInfo", PageViewID = "pvOtherStockInfor" };
        private readonly Ufida.T.EAP.WebControls.Tab tabOtherStockVoucher = new Ufida.T.EAP.WebControls.Tab { ID = "tabOtherStockVoucher", PageViewID = "pvOtherStockVoucher" };
        private readonly Ufida.T.EAP.WebControls.PageView pvProductInfor = new Ufida.T.EAP.WebControls.PageView { ID = "pvProductInfor" };
        private readonly Ufida.T.EAP.WebControls.PageView pvProductVoucher = new Ufida.T.EAP.WebControls.PageView { ID = "pvProductVoucher" };
        private readonly Ufida.T.EAP.WebControls.PageView pvSupplyInfor = new Ufida.T.EAP.WebControls.PageView { ID = "pvSupplyInfor" };
        private readonly Ufida.T.EAP.WebControls.PageView pvSupplyVoucher = new Ufida.T.EAP.WebControls.PageView { ID = "pvSupplyVoucher" };
        private readonly Ufida.T.EAP.WebControls.PageView pvOtherStockInfor = new Ufida.T.EAP.WebControls.PageView { ID = "pvOtherStockInfor" };
        private readonly Ufida.T.EAP.WebControls.PageView pvOtherStockVoucher = new Ufida.T.EAP.WebControls.PageView { ID = "pvOtherStockVoucher" };
        private readonly Ufida.T.EAP.WebControls.PageView pvConsignInfor = new Ufida.T.EAP.WebControls.PageView { ID = "pvConsignInfor" };
        private readonly Ufida.T.EAP.WebControls.PageView pvConsignVoucher = new Ufida.T.EAP.WebControls.PageView { ID = "pvConsignVoucher" };
        private readonly Ufida.T.EAP.WebControls.PageView pvConsignIssuanceInfor = new Ufida.T.EAP.WebControls.PageView { ID = "pvConsignIssuanceInfor" };
        private readonly Ufida.T.EAP.WebControls.PageView pvConsignIssuanceVoucher = new Ufida.T.EAP.WebControls.PageView { ID = "pvConsignIssuanceVoucher" };
        /// <summary>
        /// Each grid and pager follows the ID pattern grid&lt;Area&gt;Info or
        /// grid&lt;Area&gt;Voucher, with Pager appended for the pager. SetGridByPage, LoadLazyGrid
        /// and GetOrderFields rebuild method and column-set names from these IDs, so the IDs must
        /// keep this form.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridProductInfo = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridProductInfo", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridProductInfoPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridProductInfoPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridProductVoucher = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridProductVoucher", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridProductVoucherPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridProductVoucherPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridSupplyInfo = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridSupplyInfo", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridSupplyInfoPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridSupplyInfoPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridSupplyVoucher = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridSupplyVoucher", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridSupplyVoucherPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridSupplyVoucherPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridOtherStockInfo = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridOtherStockInfo", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridOtherStockInfoPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridOtherStockInfoPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridOtherStockVoucher = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridOtherStockVoucher", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridOtherStockVoucherPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridOtherStockVoucherPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridConsignInfo = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridConsignInfo", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridConsignInfoPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridConsignInfoPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridConsignVoucher = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridConsignVoucher", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridConsignVoucherPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridConsignVoucherPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridConsignIssuanceInfo = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridConsignIssuanceInfo", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridConsignIssuanceInfoPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridConsignIssuanceInfoPager", CanSetPageSize = true, PageSize = 10 };
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridConsignIssuanceVoucher = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = "gridConsignIssuanceVoucher", ColumnSizeable = true, Height = new Unit("185px"), Width = new Unit("100%"), TotalRowVisible = true };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager gridConsignIssuanceVoucherPager = new Ufida.T.BAP.Web.UIControl.GridPager { ID = "gridConsignIssuanceVoucherPager", CanSetPageSize = true, PageSize = 10 };

		VoucherType voucherType = new VoucherType();
        /// <summary>
        /// Its value is written to the client as the isIndustryAccount script variable in
        /// Page_Load.
        /// </summary>
        bool isIndustryAccount;
        /// <summary>
        /// isManufacture and OutSource start as true and are replaced in Page_Load by the SM
        /// account options Manufacture and OutSource, where only the value "1" counts as on.
        /// Together they decide which stock tabs are shown and which stock tab is the default.
        /// </summary>
        bool isManufacture = true;
        bool OutSource = true;
        //当前操作人
        UserInfo userInfo;
        /// <summary>
        /// After Page_Load, userInfo and user both hold the current UserInfo. GetOrderFields reads
        /// user and fills it from the current context itself when it is still null.
        /// </summary>
        UserInfo user;

        /// <summary>
        /// 查询AOP服务
        /// </summary>
        ISearchService searchService = Ufida.T.EAP.Aop.ServiceFactory.getService() as ISearchService;

		/// <summary>
		/// 销售订单服务
		/// </summary>
		ISaleOrderService saleOrderService = Ufida.T.EAP.Aop.ServiceFactory.getService() as ISaleOrderService;

		/// <summary>
		/// The grid data, the workflow checks in InitComBox and the marketing-organ condition all
		/// come from this trace-tool service, which is fetched from the service factory when the
		/// page object is created.
		/// </summary>
		ISaleOrderTraceToolService saleOrderTraceToolService = Ufida.T.EAP.Aop.ServiceFactory.getService() as ISaleOrderTraceToolService;

        /// <summary>
        /// Builds the control tree before the load phase. Each tab joins its strip and each page
        /// view joins its multipage before the strip or multipage is added, and each pager is added
        /// directly after its grid.
        /// </summary>
        protected override void Page_PreLoad()
		{
            // dropPanel is the shared drop-down panel that every voucher-type combo names in
            // DropDownPanelID.
            AddControls(dropPanel);
            AddControls(lblSaleTipTitle);
            AddControls(combSaleVoucherType);
            AddControls(lblPurchaseTipTitle);
            AddControls(combPurchaseVoucherType);
            salePurchaseRadTabStrip.Tabs.Add(tabSaleInfo);
			salePurchaseRadTabStrip.Tabs.Add(tabSaleVoucher);
			salePurchaseRadTabStrip.Tabs.Add(tabPurchaseInfo);
			salePurchaseRadTabStrip.Tabs.Add(tabPurchaseVoucher);
			AddControls(salePurchaseRadTabStrip);
			mpSale.PageViews.Add(pvSaleInfor);
			mpSale.PageViews.Add(pvSaleVoucher);
			mpSale.PageViews.Add(pvPurchaseInfor);
			mpSale.PageViews.Add(pvPurchaseVoucher);
			AddControls(mpSale);


            // This marks each tab so that its grid shows the total row.
            tabSaleInfo.Attributes["totalrowvisible"] = "true";
            tabSaleVoucher.Attributes["totalrowvisible"] = "true";
            tabPurchaseInfo.Attributes["totalrowvisible"] = "true";
            tabPurchaseVoucher.Attributes["totalrowvisible"] = "true";
			AddControls(gridSaleInfo);
			// Each pager's GridIndex follows the order in which the grids are added: 0 to 3 for
			// sale and purchase, then 4 to 13 for the stock grids.
			gridSaleInfoPager.GridIndex = 0;
			AddControls(gridSaleInfoPager);
			AddControls(gridSaleVoucher);
            gridSaleVoucherPager.GridIndex = 1;
			AddControls(gridSaleVoucherPager);
			AddControls(gridPurchaseInfo);
            gridPurchaseInfoPager.GridIndex = 2;
			AddControls(gridPurchaseInfoPager);
			AddControls(gridPurchaseVoucher);
            gridPurchaseVoucherPager.GridIndex = 3;
			AddControls(gridPurchaseVoucherPager);
            
            // The stock part follows the sale and purchase pattern: the label, the five stock
            // combos, the tab strip with its ten tabs, the multipage with its ten page views, and
            // then the grid and pager pairs.
            AddControls(lblStockTipTitle);
            AddControls(combProductVoucherType);
            AddControls(combSupplyVoucherType);
            AddControls(combConsignVoucherType);
            AddControls(combOtherStockVoucherType);
            AddControls(combConsignIssuanceVoucherType);
            // Tabs appear in this order in the stock strip. Page_Load later hides the four consign
            // and consign-issuance tabs, which leaves product, supply and other stock on screen.
            stockMpRadTabStrip.Tabs.Add(tabProductInfo);
			stockMpRadTabStrip.Tabs.Add(tabProductVoucher);
			stockMpRadTabStrip.Tabs.Add(tabSupplyInfo);
			stockMpRadTabStrip.Tabs.Add(tabSupplyVoucher);
            stockMpRadTabStrip.Tabs.Add(tabConsignInfo);
            stockMpRadTabStrip.Tabs.Add(tabConsignVoucher);
            stockMpRadTabStrip.Tabs.Add(tabConsignIssuanceInfo);
            stockMpRadTabStrip.Tabs.Add(tabConsignIssuanceVoucher);
			stockMpRadTabStrip.Tabs.Add(tabOtherStockInfo);
			stockMpRadTabStrip.Tabs.Add(tabOtherStockVoucher);
			AddControls(stockMpRadTabStrip);
			// The stock page views are added in a different order from the tabs, with other stock
			// before consign. Each tab still finds its own view through PageViewID, so the order
			// here does not change which pane a tab shows.
			mpStock.PageViews.Add(pvProductInfor);
			mpStock.PageViews.Add(pvProductVoucher);
			mpStock.PageViews.Add(pvSupplyInfor);
			mpStock.PageViews.Add(pvSupplyVoucher);
			mpStock.PageViews.Add(pvOtherStockInfor);
			mpStock.PageViews.Add(pvOtherStockVoucher);
            mpStock.PageViews.Add(pvConsignInfor);
            mpStock.PageViews.Add(pvConsignVoucher);
            mpStock.PageViews.Add(pvConsignIssuanceInfor);
            mpStock.PageViews.Add(pvConsignIssuanceVoucher);
			AddControls(mpStock);
			AddControls(gridProductInfo);
            gridProductInfoPager.GridIndex = 4;
			AddControls(gridProductInfoPager);
			AddControls(gridProductVoucher);
            gridProductVoucherPager.GridIndex = 5;
			AddControls(gridProductVoucherPager);
			AddControls(gridSupplyInfo);
            gridSupplyInfoPager.GridIndex = 6;
			AddControls(gridSupplyInfoPager);
			AddControls(gridSupplyVoucher);
            gridSupplyVoucherPager.GridIndex = 7;
			AddControls(gridSupplyVoucherPager);
			AddControls(gridOtherStockInfo);
            gridOtherStockInfoPager.GridIndex = 8;
			AddControls(gridOtherStockInfoPager);
			AddControls(gridOtherStockVoucher);
            gridOtherStockVoucherPager.GridIndex = 9;
			AddControls(gridOtherStockVoucherPager);
            AddControls(gridConsignInfo);
            gridConsignInfoPager.GridIndex = 10;
            AddControls(gridConsignInfoPager);
            AddControls(gridConsignVoucher);
            gridConsignVoucherPager.GridIndex = 11;
            AddControls(gridConsignVoucherPager);
            AddControls(gridConsignIssuanceInfo);
            gridConsignIssuanceInfoPager.GridIndex = 12;
            AddControls(gridConsignIssuanceInfoPager);
            AddControls(gridConsignIssuanceVoucher);
            gridConsignIssuanceVoucherPager.GridIndex = 13;
            AddControls(gridConsignIssuanceVoucherPager);


		}

		/// <summary>
		/// This only defers to the base page's load-complete handling. The page adds nothing of its
		/// own at this stage.
		/// </summary>
		protected override void Page_LoadComplete(PageLoadContext context)
		{
			
			base.Page_LoadComplete(context);
		}

        /// <summary>
        /// 查询条件Oql
        /// </summary>
        public string SearchOql
        {
            // The value is kept only on this page object and is never written to the session.
            // InitSearchFilter sets it, while TreeViewNodeClick builds its own where-clause from
            // the search service.
            get
            {
                return searchOql;
            }
            set
            {
                searchOql = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string UserName
        {
            // This reads userInfo, which Page_Load assigns from the current context. Reading it
            // before that assignment throws a NullReferenceException. InitColumnSet runs after the
            // assignment.
            get
            {
                return userInfo.UserName;
            }
        }

        private string UserID
        {
            get
            {
                // InitSearchFilter uses this to fetch the current user's search plan. Like
                // UserName, it needs userInfo to be set.
                return userInfo.UserID;
            }
        }

        /// <summary>
        /// 获取session
        /// </summary>
        public Ufida.T.EAP.VCache.SessionCacheBase contexSession
        {
            get
            {
                // Every session read and write on this page goes through this property, which
                // casts the per-user cache with as. If the cache is of another type, the result is
                // null and the first index throws.
                return Ufida.T.EAP.VCache.SessionCacheHelper.UserCache as Ufida.T.EAP.VCache.SessionCacheBase;
            }
        }

        /// <summary>
        /// This feeds the IsLaborCost entry of the query parameters built in TreeViewNodeClick.
        /// InitSearchFilter stores either the search plan item's BeginValue or the fixed default
        /// here.
        /// </summary>
        protected string IsLaborCost
        {
            get
            {
                // When nothing is stored, "01" is the default.
                return Convert.ToString((contexSession["IsLaborCost"] == null) ? "01" : contexSession["IsLaborCost"]);
            }
        }

        protected bool ContainUnAuditVoucherState
        {
            get
            {
                // A missing entry reads as false. InitSearchFilter stores a bool here from the
                // ContainUnAuditVoucherState search plan item, and TreeViewNodeClick adds
                // ContainsUnAudit when the value is true.
                return Convert.ToBoolean(contexSession["ContainUnAuditVoucherState"] == null ? false : contexSession["ContainUnAuditVoucherState"]);
            }
        }

        protected bool ContainCloseVoucherState
        {
            get
            {
                // When this reads false, InitSearchFilter adds the VoucherState condition and
                // TreeViewNodeClick leaves out ContainsClose. Customer-centre entry sets it to
                // true.
                return Convert.ToBoolean(contexSession["ContainCloseVoucherState"] == null ? false : contexSession["ContainCloseVoucherState"]);
            }
        }

        /// <summary>
        /// Runs each request in a fixed order. The steps are the login check, the no-cache headers,
        /// the account options, AjaxPro registration, the event type from the query string or the
        /// session, first-load or refresh setup, storing and reloading the controls through the
        /// session, tab and script setup, and finally the binding chosen by the event. Any
        /// exception ends up in HandleException.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing login raises SessionException, which the catch at the end hands to
                // HandleException like any other failure.
                if (!TPContext.Current.User.IsLogin)
                {
                    throw new SessionException();
                }
                // These headers stop the browser and proxies from caching the report, so every
                // request rebuilds it from the current session state.
                Response.Buffer = true;
                Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
                Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
                Response.Expires = 0;
                Response.CacheControl = "no-cache";
                Response.Cache.SetNoStore();

                // A separate BasePage is created only to register the control styles on this page.
                Ufida.T.SM.UIP.Base.BasePage test = new Ufida.T.SM.UIP.Base.BasePage();
                test.RegCtlCss(this);


                // Both options are read on every request. A value of "1" turns the feature on and
                // any other value turns it off. The casts to AccInformationDTO below expect the
                // service to return that type.
                AccountInfo accountInfo = Ufida.T.EAP.Aop.ServiceFactory.getService() as AccountInfo;
                var resultData1 = accountInfo.GetAccountInfo("SM", "Manufacture");
                var resultData2 = accountInfo.GetAccountInfo("SM", "OutSource");
                
                // Manufacturing and outsourcing are tracked separately. The client flag below
                // merges them, while BindGrid, InitSessions and InitComStockViewState test
                // isManufacture alone.
                if (((Ufida.T.SM.AccountInfo.DTO.AccInformationDTO)resultData1).Value == "1")
                {
                    isManufacture = true;
                    
                }
                else
                {
                    isManufacture = false;
                }
                if (((Ufida.T.SM.AccountInfo.DTO.AccInformationDTO)resultData2).Value == "1")
                {
                    OutSource = true;
                }
                else
                {
                    OutSource = false;
                }
                // Registering this type with AjaxPro makes the methods marked AjaxMethod callable
                // from the client. These are TypeChanged, LoadLazyData, SetGridByColumnSet,
                // TabTypeChanged and GetTable.
                AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(this.GetType());
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(SaleOrderTraceGrid));
                
                // ToString().ToLower() turns the bool into true or false, so the inline script
                // gets a valid literal.
                ClientScript.RegisterClientScriptBlock(this.GetType(), "IsIndustory", "<script>isIndustryAccount=" + isIndustryAccount.ToString().ToLower() + "</script>");
                // The client treats the account as manufacturing when either manufacturing or
                // outsourcing is enabled.
                ClientScript.RegisterClientScriptBlock(this.GetType(), "IsManufacture", "<script>isManufactureAccount=" + (isManufacture || OutSource).ToString().ToLower() + "</script>");

                // The user must be read before the first-load setup, because InitColumnSet passes
                // UserName to the column-set helper.
                userInfo = TPContext.Current.User as UserInfo;
                user = userInfo;

                // Both stay empty unless the query string supplies them. This is the case, for
                // example, on a plain post-back with no event.
                string refreshType = "";
				string eVal = "";
                //储存refType到session中。(不是列设置触发的ajax)
                contexSession["IsAjaxRquest"] = contexSession["IsAjaxRquest"] == null ? false : contexSession["IsAjaxRquest"];
                // When the flag is false, the event type and value come from the EventType and
                // EventValue query string entries, each read as empty when absent. When the flag
                // is true, both stay empty and the event stored earlier is replayed further down.
                if (contexSession["IsAjaxRquest"] != null && !(bool)contexSession["IsAjaxRquest"])
                {
                    // For example, EventType=TreeNodeClick with EventValue=SaleOrder|123 is stored
                    // in the session as ajaxEventType and ajaxNodeValue, so a later column-set
                    // reload can replay that node.
                    refreshType = (Request.QueryString["EventType"] == null ? string.Empty : Request.QueryString["EventType"].ToString());
                    eVal = (Request.QueryString["EventValue"] == null ? string.Empty : Request.QueryString["EventValue"].ToString());
                    // Only a real node event with a value is remembered. A plain report refresh
                    // does not overwrite the stored node.
                    if (refreshType != "ReportRefresh"&&!string.IsNullOrEmpty(refreshType)&&!string.IsNullOrEmpty(eVal))
                    {
                        contexSession["ajaxEventType"] = refreshType;
                        contexSession["ajaxNodeValue"] = eVal;
                    }

                }
                 

                if (!this.Page.IsPostBack)//首次加载页面
                {
					
                    //加载列名
                    InitColumnSet();
                    // On first load the combos are built with flag true. The stock combos
                    // therefore start at All, unless setPageVoucherTypeValue finds a stored value
                    // and name pair for them.
                    InitComBox(true);
					 
					// InitTab sets the captions and the default tab selections. It runs only on
					// first load.
					InitTab();
                    // A first load from ReportRefresh keeps the query parameters already in the
                    // session. Any other first load clears them in InitSearchFilter before the
                    // search where-clause is built.
                    if (refreshType != "ReportRefresh")
                        InitSearchFilter(); //初始化过滤条件 
                    // InitComStockViewState makes sure that tabs holds a last stock tab under the
                    // key tab. SetVoucherTypeByTabGroup and the lazy loading paths read that key
                    // without a fallback.
                    InitComStockViewState();   
                }
                else
                {
                    // A node click or refresh clears the stored tab and voucher-type selections,
                    // so the next render starts from the defaults.
                    if (refreshType == "TreeNodeClick" || refreshType == "ReportRefresh")
                    {
                        SetSessionValue("tabStockMpSelected", null);
                        SetSessionValue("voucherTypeSelectValue", null);
                        SetSessionValue("saleOrderAndPurchaseVoucherTypeValue", null);
                        SetSessionValue("tabs", null);
                        // The AJAX flag is cleared before InitSessions, which casts it to bool and
                        // uses it to decide whether to restore the stored selections.
                        contexSession["IsAjaxRquest"] = false;
                        InitSessions();
						
                        InitComStockViewState();
                    }

                }


                // This order matters. The controls are stored in the session first, SetAllValue
                // then reads them back into the working fields, and only after that do the tab,
                // grid and script setup run against those fields.
                SetGridAndGridPagerToSession();
                SetVoucherTypeToSession();
                SetAllValue();
                // SetTab re-selects the tabs stored under SaAndPu and ST. InitGrid then fills in
                // any missing stock combo keys, before the binding below reads them.
                SetTab();
                InitGrid();
                // The client texts and event hookups are registered on every request, whether or
                // not it is a post-back.
                ResponseScript();
                RegisterEvent();

                // The consign and consign-issuance tabs are always hidden, although their grids
                // and pagers are still registered.
                tabConsignInfo.Visible = false;
                tabConsignVoucher.Visible = false;
                tabConsignIssuanceInfo.Visible = false;
                tabConsignIssuanceVoucher.Visible = false;
                // On a post-back with no event type, the combos are rebuilt with flag false. The
                // sale and purchase combos still return to All, and the stock combos keep a
                // non-empty value, except consign issuance, which is set to "1" in every case.
                if (string.IsNullOrEmpty(refreshType))
                {
                    InitComBox(false);
                }
                // After a column-set AJAX call, the node stored earlier in the session is replayed
                // so that the grids rebind with their new columns. The flag is then cleared so
                // that the next load reads the query string again.
                if (contexSession["IsAjaxRquest"] != null && (bool)contexSession["IsAjaxRquest"])
                {
                    //如何是ajax事件。设置发出ajax事件下的refType和comboxtype
                    if (contexSession["ajaxEventType"] != null && contexSession["ajaxEventType"].ToString() == "TreeNodeClick")
                    {
                        InitComBox(true);
                        TreeViewNodeClick(contexSession["ajaxNodeValue"].ToString());
                    }

                    contexSession["IsAjaxRquest"] = false;
                }
                else if(refreshType == "TreeNodeClick")
                {
					// A direct node click rebuilds the combos with flag true and then binds the
					// clicked node.
					InitComBox(true);
					// EventValue is read again here. It has the form Type|Id, which
					// TreeViewNodeClick splits.
					eVal = (Request.QueryString["EventValue"] == null ? string.Empty : Request.QueryString["EventValue"].ToString());
					TreeViewNodeClick(eVal); //树节点点击   
                }
                   
                // queryParameters stays null until a node click stores it, and the refresh branch
                // below tests for that.
                Dictionary<string, object> queryParameters = GetQuaryParameters("queryParameters"); //查询参数
                //刷新(会重置列设置)
                if (refreshType == "ReportRefresh")
                {
                    // ReportRefresh rebinds with the parameters saved by the last node click
                    // rather than running a new search.
                    InitComBox(true);
                    // With no query stored yet, the page returns early and skips the combo event
                    // wiring below.
                    if (queryParameters == null || queryParameters.Count == 0)
                        return;
                    BindGrid(queryParameters);
                }

                //单据组件绘制单据制单标签页。
                if (contexSession["BingData"] != null && (bool)contexSession["BingData"] && !(bool)contexSession["IsPostBack"])
                {
                    // When a voucher component opens the page with BingData true and IsPostBack
                    // false in the session, the sale order whose ID is stored under ID is loaded
                    // as a SaleOrder node. IsPostBack is cast directly, so it must be present
                    // whenever BingData is true.
                    InitComBox(true);
                    TreeViewNodeClick("SaleOrder|" + contexSession["ID"]);
                    
                    // TreeViewNodeClick has just stored the parameters, so they are read back
                    // here. Count is read without a null check.
                    queryParameters = GetQuaryParameters("queryParameters"); //查询参数
                    if (queryParameters.Count == 0)
                        return;
                    BindGrid(queryParameters);
                    
                }




                // All seven combos share one client handler, OnVoucherTypeChanged. The five stock
                // handlers are set on the working fields that SetAllValue loaded from the session.
                combSaleVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                combPurchaseVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                consignIssuanceVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                consignVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                productVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                otherStockVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                supplyVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                 
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

		/// <summary>
		/// Sets the localized tab and label captions and the first-load tab selections. The sale
		/// strip gets the sale-info tab. The stock strip gets the product or other-stock tab, or
		/// after a column-set AJAX call, the tab stored in the session. The default stock choice is
		/// recorded in tabStockMpSelected and stored back.
		/// </summary>
		private void InitTab()
		{
			// Only the sale, purchase, product, supply and other-stock tabs get captions here. The
			// consign and consign-issuance tabs get none, and Page_Load hides them.
			this.tabSaleInfo.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabSaleInformation_Tab")).ToString();
			this.tabSaleVoucher.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabSaleVoucher_Tab")).ToString();
			this.tabPurchaseInfo.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabPurchaseInformation_Tab")).ToString();
			this.tabPurchaseVoucher.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabPurchaseVoucher_Tab")).ToString();
			this.tabProductInfo.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabProductInformation_Tab")).ToString();
			this.tabProductVoucher.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabProductVoucher_Tab")).ToString();
			this.tabSupplyInfo.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabSupplyInformation_Tab")).ToString();
			this.tabSupplyVoucher.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabSupplyVoucher_Tab")).ToString();
			this.tabOtherStockInfo.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabOtherStockInformation_Tab")).ToString();
			this.tabOtherStockVoucher.Text = (this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabOtherStockVoucher_Tab")).ToString();


            this.lblSaleTipTitle.Text = this.GetGlobalResourceObject("SA", "ClientTip_Common_SaleVoucherType").ToString() + ":";
            this.lblPurchaseTipTitle.Text = this.GetGlobalResourceObject("SA", "ClientTip_Common_PurchaseVoucherType").ToString() + ": ";
            this.lblStockTipTitle.Text = this.GetGlobalResourceObject("SA", "ClientTip_Common_VoucherType").ToString() + ":";
            // This branch needs tabs in the session with SaAndPu and either tab or ST. tabs["tab"]
            // is used on manufacturing accounts and tabs["ST"] on the others.
            if (contexSession["IsAjaxRquest"] != null && (bool)contexSession["IsAjaxRquest"])
			{
				tabs = GetQuaryParameters("tabs");
				this.tabSaleInfo = GetTabByTabId(tabs["SaAndPu"].ToString());
                Tab tabS = new Tab();
                if (isManufacture)
                {
                    tabS = GetTabByTabId(tabs["tab"].ToString());
                }
                else
                {
                    tabS = GetTabByTabId(tabs["ST"].ToString());
                }
                // Selecting both the tab and its page view keeps the strip and the multipage on
                // the same pane.
                tabS.Selected = true;
                tabS.PageView.Selected = true;
			}
            else
            {
                tabProductInfo.Selected = true;
                tabProductInfo.PageView.Selected = true;
            }
            tabSaleInfo.Selected = true;
            tabSaleInfo.PageView.Selected = true;

            // The stored stock choice is read back first, so a value kept in the session is not
            // overwritten by the defaults that follow.
            this.tabStockMpSelected = GetSessionValue("tabStockMpSelected");
            if (tabStockMpSelected == null)
                tabStockMpSelected = new Dictionary<string, string>();

			// With neither manufacturing nor outsourcing, the stock area defaults to other stock.
			// Otherwise it defaults to product. A stored choice is kept.
			if (!isManufacture && !OutSource)
			{
				//初始化为其它收发
                if (!tabStockMpSelected.ContainsKey("tabStockMpSelected"))
                    tabStockMpSelected.Add("tabStockMpSelected", "tabOtherStockInfo");

                // An empty Display style shows the other-stock combo. getRefVoucherType later
                // treats the combo with an empty Display as the one in use.
                this.otherStockVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";
				tabOtherStockInfo.PageView.Selected = true;
			}
			else
			{
                if (!tabStockMpSelected.ContainsKey("tabStockMpSelected"))
                    tabStockMpSelected.Add("tabStockMpSelected", "tabProductInfo");
				tabProductInfo.Selected = true;
				tabProductInfo.PageView.Selected = true;

				// The product combo is shown in the same way for accounts with manufacturing or
				// outsourcing.
				this.productVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";
			}
            
			// The choice is written back so that later AJAX calls and InitSessions see the same
			// default.
			SetSessionValue("tabStockMpSelected", tabStockMpSelected);
        }

		/// <summary>
		/// Re-selects the tab in each strip named by the session's tabs dictionary under SaAndPu
		/// and ST, and writes the dictionary back. If tabs is missing or lacks a key, the exception
		/// is swallowed and the selection made earlier in the request stays.
		/// </summary>
		private void SetTab()
		{
            try
            {
                // GetQuaryParameters returns null when tabs is missing, and the first index then
                // throws into the empty catch.
                tabs = GetQuaryParameters("tabs");
                GetTabByTabId(tabs["SaAndPu"].ToString()).Selected = true;
                GetTabByTabId(tabs["SaAndPu"].ToString()).PageView.Selected = true;
                GetTabByTabId(tabs["ST"].ToString()).Selected = true;
                GetTabByTabId(tabs["ST"].ToString()).PageView.Selected = true;
                contexSession["tabs"] = tabs;
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// This runs on every load after SetTab and binds nothing. A value already stored for a
		/// combo is kept.
		/// </summary>
		private void InitGrid()
		{
			// If the dictionary is missing from the session, it starts empty and is filled below.
			voucherTypeSelectValue = GetSessionValue("voucherTypeSelectValue");
			if (voucherTypeSelectValue == null)
				voucherTypeSelectValue = new Dictionary<string, string>();
			// Every stock combo key is given an empty default, so BindGrid can index the
			// dictionary without a missing-key error.
			if(!voucherTypeSelectValue.ContainsKey("combProductVoucherType"))
				voucherTypeSelectValue.Add("combProductVoucherType", "");
			if (!voucherTypeSelectValue.ContainsKey("combSupplyVoucherType"))
				voucherTypeSelectValue.Add("combSupplyVoucherType", "");
            if (!voucherTypeSelectValue.ContainsKey("combConsignVoucherType"))
                voucherTypeSelectValue.Add("combConsignVoucherType", "");
            if (!voucherTypeSelectValue.ContainsKey("combOtherStockVoucherType"))
				voucherTypeSelectValue.Add("combOtherStockVoucherType", "");
            if (!voucherTypeSelectValue.ContainsKey("combConsignIssuanceVoucherType"))
                voucherTypeSelectValue.Add("combConsignIssuanceVoucherType", "");
            // The dictionary is stored back even when nothing was added, so the session holds it
            // after every call.
            SetSessionValue("voucherTypeSelectValue", voucherTypeSelectValue);
        }


        /// <summary>
        /// Loads each grid's saved column layout for the current user. It runs only on first load,
        /// and the four consign and consign-issuance grids get no column set here.
        /// </summary>
        private void InitColumnSet()
        {
            // The column-set name passed here is SaleOrderTraceRpt- followed by the grid's area
            // and Infor or Voucher. GetOrderFields rebuilds this same name from the grid ID to
            // read the sort order, so the two must stay in step.
            ColumnSetHelp.SetGridColumns(this.gridSaleInfo, this.UserName,  "SaleOrderTraceRpt-SaleInfor", "SaleOrderTraceRpt-SaleInfor", "", "", "SA8016");
            ColumnSetHelp.SetGridColumns(this.gridSaleVoucher, this.UserName, "SaleOrderTraceRpt-SaleVoucher", "SaleOrderTraceRpt-SaleVoucher", "", "", "SA8016");
            ColumnSetHelp.SetGridColumns(this.gridPurchaseInfo, this.UserName, "SaleOrderTraceRpt-PurchaseInfor", "SaleOrderTraceRpt-PurchaseInfor", "", "", "SA8016");
            ColumnSetHelp.SetGridColumns(this.gridPurchaseVoucher, this.UserName, "SaleOrderTraceRpt-PurchaseVoucher", "SaleOrderTraceRpt-PurchaseVoucher", "", "", "SA8016");

            //stock
            ColumnSetHelp.SetGridColumns(this.gridProductInfo, this.UserName, "SaleOrderTraceRpt-ProductInfor", "SaleOrderTraceRpt-ProductInfor", "", "", "SA8016");
            ColumnSetHelp.SetGridColumns(this.gridProductVoucher, this.UserName, "SaleOrderTraceRpt-ProductVoucher", "SaleOrderTraceRpt-ProductVoucher", "", "", "SA8016");
            ColumnSetHelp.SetGridColumns(this.gridSupplyInfo, this.UserName, "SaleOrderTraceRpt-SupplyInfor", "SaleOrderTraceRpt-SupplyInfor", "", "", "SA8016");
            ColumnSetHelp.SetGridColumns(this.gridSupplyVoucher, this.UserName, "SaleOrderTraceRpt-SupplyVoucher", "SaleOrderTraceRpt-SupplyVoucher", "", "", "SA8016");
            ColumnSetHelp.SetGridColumns(this.gridOtherStockInfo, this.UserName, "SaleOrderTraceRpt-OtherStockInfor", "SaleOrderTraceRpt-OtherStockInfor", "", "", "SA8016");
            ColumnSetHelp.SetGridColumns(this.gridOtherStockVoucher, this.UserName, "SaleOrderTraceRpt-OtherStockVoucher", "SaleOrderTraceRpt-OtherStockVoucher", "", "", "SA8016");

            // Link columns are set up after the columns are loaded, because the conversion finds
            // columns by name.
            this.SetLinkField(); //设置链接列
        }

        /// <summary>
        /// 匹配存货档案、客户档案的字段并设置OnClientClick
        /// </summary>
        private void SetLinkField()
        {
            // Columns are converted only when IsLinkInventoryCentre is true. In that case this
            // covers the same ten grids that RegisterEvent later wires to the link handlers.
            if (IsLinkInventoryCentre)
            {
                SetLinkField(this.gridSaleInfo);
                SetLinkField(this.gridSaleVoucher);
                SetLinkField(this.gridPurchaseInfo);
                SetLinkField(this.gridPurchaseVoucher);
                SetLinkField(this.gridProductInfo);
                SetLinkField(this.gridProductVoucher);
                SetLinkField(this.gridSupplyInfo);
                SetLinkField(this.gridSupplyVoucher);
                SetLinkField(this.gridOtherStockInfo);
                SetLinkField(this.gridOtherStockVoucher);
            }
        }

        /// <summary>
        /// Converts the inventory columns and then the customer columns of one grid. A grid with an
        /// empty customer list still goes through the static SetLinkField with an empty name, which
        /// matches no column.
        /// </summary>
        private void SetLinkField(TongGrid grid)
        {
            // Inventory links get the client function LinkInventoryCentre, and customer links get
            // LinkCustomerCentre.
            SetLinkField(grid, GetLinkFields(grid.ID, "InventoryCentre"), "LinkInventoryCentre");
            SetLinkField(grid, GetLinkFields(grid.ID, "CustomerCentre"), "LinkCustomerCentre");
        }

        /// <summary>
        /// 获取链接字段
        /// </summary>
        /// <returns></returns>
        private string GetLinkFields(string gridName, string key)
        {
            // The lookup is keyed by grid ID and then by "InventoryCentre" or "CustomerCentre". If
            // either key is missing, the result is empty.
            if (CustomerCentreInventoryCentreFields.ContainsKey(gridName) && CustomerCentreInventoryCentreFields[gridName].ContainsKey(key))
                return CustomerCentreInventoryCentreFields[gridName][key];
            else
                return "";
        }

        /// <summary>
        /// These five working combos drive the stock logic. SetAllValue replaces each one with the
        /// object the session holds under the matching comb* control ID, so the Style, Value and
        /// OnRefChanged settings made later act on that object.
        /// </summary>
        Ufida.T.EAP.WebControls.RefComboBox consignVoucherType = new Ufida.T.EAP.WebControls.RefComboBox();
        Ufida.T.EAP.WebControls.RefComboBox supplyVoucherType = new Ufida.T.EAP.WebControls.RefComboBox();
        Ufida.T.EAP.WebControls.RefComboBox consignIssuanceVoucherType = new Ufida.T.EAP.WebControls.RefComboBox();
        Ufida.T.EAP.WebControls.RefComboBox productVoucherType = new Ufida.T.EAP.WebControls.RefComboBox();
        Ufida.T.EAP.WebControls.RefComboBox otherStockVoucherType = new Ufida.T.EAP.WebControls.RefComboBox();
        /// <summary>
        /// Rebuilds the stock combo items, then tries to re-apply the selections stored in
        /// voucherTypeSelectValue on top of them.
        /// </summary>
        private void SetComBox(bool flag)
		{
			// The flag is passed through. When it is true, the stock combos are reset to All
			// before the stored selections are applied again.
			setInitStockVoucherType(flag);

			//对应表所选择的票据类型

			try
			{
				// If restoring the stored selections throws, the combos are rebuilt from their
				// defaults.
				setPageVoucherTypeValue();
			}
			catch (Exception ex)
			{
				setInitStockVoucherType(flag);
			}
		}

		/// <summary>
		/// 设置界面票据类型值。
		/// </summary>
		public void setPageVoucherTypeValue()
		{
			// This runs after setInitStockVoucherType, so a stored value and name pair wins even
			// when the flag asked for All. With no stored dictionary, the combos keep what
			// setInitStockVoucherType gave them.
			voucherTypeSelectValue = GetSessionValue("voucherTypeSelectValue");
			if (voucherTypeSelectValue != null)
			{
				// Any error inside this block is ignored, so combos restored before the error keep
				// their stored values.
				try
				{
					// A stored value is applied only if its display name is stored too, so value
					// and text stay paired.
					if (voucherTypeSelectValue.ContainsKey("combConsignVoucherType") && voucherTypeSelectValue.ContainsKey("combConsignVoucherTypeName"))
					{
						this.consignVoucherType.Value = voucherTypeSelectValue["combConsignVoucherType"];
						this.consignVoucherType.Text = voucherTypeSelectValue["combConsignVoucherTypeName"];
					}
					if (voucherTypeSelectValue.ContainsKey("combSupplyVoucherType") && voucherTypeSelectValue.ContainsKey("combSupplyVoucherTypeName"))
					{
						this.supplyVoucherType.Value = voucherTypeSelectValue["combSupplyVoucherType"];
						this.supplyVoucherType.Text = voucherTypeSelectValue["combSupplyVoucherTypeName"];
					}
					if (voucherTypeSelectValue.ContainsKey("combProductVoucherType") && voucherTypeSelectValue.ContainsKey("combProductVoucherTypeName"))
					{
						this.productVoucherType.Value = voucherTypeSelectValue["combProductVoucherType"];
						this.productVoucherType.Text = voucherTypeSelectValue["combProductVoucherTypeName"];
					}
					if (voucherTypeSelectValue.ContainsKey("combOtherStockVoucherType") && voucherTypeSelectValue.ContainsKey("combOtherStockVoucherTypeName"))
					{
						this.otherStockVoucherType.Value = voucherTypeSelectValue["combOtherStockVoucherType"];
						this.otherStockVoucherType.Text = voucherTypeSelectValue["combOtherStockVoucherTypeName"];
					}
                    if (voucherTypeSelectValue.ContainsKey("combConsignIssuanceVoucherType") && voucherTypeSelectValue.ContainsKey("combConsignIssuanceVoucherTypeName"))
                    {
                        this.consignIssuanceVoucherType.Value = voucherTypeSelectValue["combConsignIssuanceVoucherType"];
                        this.consignIssuanceVoucherType.Text = voucherTypeSelectValue["combConsignIssuanceVoucherTypeName"];
                    }

                }
                catch (Exception ex)
				{

				}

			}
		}


		/// <summary>
		/// 设置界面库存类型控件初始化状态。(设置页面状态)
		/// </summary>
		/// <param name="flag"></param>
		public void setInitStockVoucherType(bool flag)
		{
            //默认委外转移单
            this.consignVoucherType.EnumItems = new List<EnumItem>();
            // Each stock combo gets a new empty item list before its items are added. Where a
            // combo's value is empty or the flag is true, it is set to "1" with the All text, and
            // where items are added, All with value "1" comes first.
            this.consignVoucherType.EnumName = "con";
            // The non-short-circuit | still behaves as OR here. When flag is true, the combo is
            // always reset to "All".
            if (string.IsNullOrEmpty(this.consignVoucherType.Value) | flag)
            {
                this.consignVoucherType.Value = "1";
                this.consignVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
            }
            // The account options are read again here. Manufacture adds material dispatch to the
            // supply list, and product receive and manufacture order to the product list.
            // OutSource adds delegate dispatch to supply, and outsource order and delegate receive
            // to product.
            AccountInfo accountInfo = Ufida.T.EAP.Aop.ServiceFactory.getService() as AccountInfo;
            var resultData1 = accountInfo.GetAccountInfo("SM", "OutSource");
            var resultData2 = (Ufida.T.SM.AccountInfo.DTO.AccInformationDTO)accountInfo.GetAccountInfo("SM", "Manufacture");
            this.supplyVoucherType.EnumItems = new List<EnumItem>();
            this.supplyVoucherType.EnumName = "sup";
            if (string.IsNullOrEmpty(this.supplyVoucherType.Value) | flag)
            {
                this.supplyVoucherType.Value = "1";
                this.supplyVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
            }
            // Item values are voucher type IDs as strings, and that string is what is sent back
            // when the user picks an item. "1" stays reserved for All.
            this.supplyVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            //判断下账套是否 开启制造
            if (resultData2.Value == "1") {
                this.supplyVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_Common_MaterialDispatchVoucherEdit_title").ToString(), VoucherType.MaterialDispatch.ID.ToString());
            }
            if (((Ufida.T.SM.AccountInfo.DTO.AccInformationDTO)resultData1).Value=="1") {
                this.supplyVoucherType.AddItem(VoucherType.DelegateDispatchVoucher.Name, VoucherType.DelegateDispatchVoucher.ID.ToString());
            }
            //默认产品入库单
            this.productVoucherType.EnumItems = new List<EnumItem>();
            this.productVoucherType.EnumName = "pro";
            // A product selection kept in ViewState is applied first. When flag is true, it is
            // then overridden by "All".
            if (this.ViewState["selectedValue"] != null)
            {
                this.productVoucherType.Value = this.ViewState["selectedValue"].ToString();
                this.productVoucherType.Text = this.ViewState["selectedName"].ToString();
            }
            if (string.IsNullOrEmpty(this.productVoucherType.Value) | flag)
            {
                this.productVoucherType.Value = "1";
                this.productVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();

            }
            // With neither option on, the product list holds only All. This matches the hidden
            // product tabs on such accounts.
            productVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            if (resultData2.Value == "1")
            {
                this.productVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_Common_ProductReceiveVoucherEdit_title").ToString(), VoucherType.ProductReceive.ID.ToString());
            }        
            if (resultData2.Value == "1")
            {
                this.productVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_Common_ProductManufacture_title").ToString(), VoucherType.ManufactureOrder.ID.ToString());
            }
            if (((Ufida.T.SM.AccountInfo.DTO.AccInformationDTO)resultData1).Value=="1") {
                this.productVoucherType.AddItem(VoucherType.OutSourceOrder.Name, VoucherType.OutSourceOrder.ID.ToString());
                this.productVoucherType.AddItem(VoucherType.DelegateReceiveVoucher.Name, VoucherType.DelegateReceiveVoucher.ID.ToString());
            }
            //默认其他入库单
            this.otherStockVoucherType.EnumItems = new List<EnumItem>();
            this.otherStockVoucherType.EnumName = "oth";
            if (string.IsNullOrEmpty(this.otherStockVoucherType.Value) | flag)
            {
                this.otherStockVoucherType.Value = "1";
                this.otherStockVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
            }
            // Other stock has a fixed list that does not depend on the account options.
            this.otherStockVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            this.otherStockVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_ReportUrlHelper_008").ToString(), VoucherType.OtherReceive.ID.ToString());
            this.otherStockVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_ReportUrlHelper_011").ToString(),  VoucherType.OtherDispatchVoucher.ID.ToString());
            this.otherStockVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_Common_TransVoucher_title").ToString(), "33");

            //默认委货调整单
            this.consignIssuanceVoucherType.EnumItems = new List<EnumItem>();
            this.consignIssuanceVoucherType.EnumName = "cons";
            // The value is set to "1" before the check, so the check can only be true because of
            // flag.
            this.consignIssuanceVoucherType.Value = "1";
            if (string.IsNullOrEmpty(this.consignIssuanceVoucherType.Value) | flag)
            {
                this.consignIssuanceVoucherType.Value = "1";
                this.consignIssuanceVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
            }
            // Consign issuance offers only the All item.
            consignIssuanceVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            // All stock combos start hidden, and callers then show the one for the active stock
            // tab.
            setAllComBoxVisableFalse();

        }
        
        /// <summary>
        /// Hides the five stock combos through the Display style rather than Visible, so they are
        /// still rendered. Callers then clear Display on the one combo that should show.
        /// </summary>
        private void setAllComBoxVisableFalse()
        {
            //隐藏非显示的票据类型控件
            this.consignVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "none";
            this.supplyVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "none";
            this.productVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "none";
            this.otherStockVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "none";
            this.consignIssuanceVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "none";
        }

        /// <summary>
        /// 初期动态加载票据类型
        /// </summary>
        private void InitComBox(bool flag)
        {
            //默认销售订单
            this.combSaleVoucherType.EnumItems = new List<EnumItem>();
            // Builds the sale and purchase lists from scratch, then the stock combos through
            // SetComBox. It then fills the tabs and tabStockMpSelected working dictionaries with
            // defaults and sets the product tabs' visibility from the account options.
            this.combSaleVoucherType.EnumName = "sale";

            // Each build resets the sale combo to "All", which has the value "1". A stored
            // selection is restored later by SetSaAndPuVoucherType.
            this.combSaleVoucherType.Value = "1";
            this.combSaleVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();

            // All is added first, so it heads the list. Its value "1" is what SetGridByVoucherType
            // and LoadLazyGrid turn into an empty filter.
            this.combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            // Each item's value is a voucher type ID as a string, and that string reaches the
            // voucher binders as the voucher type.
            this.combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_SaleOrderEdit_EditTitle").ToString(), VoucherType.SaleOrder.ID.ToString());
            this.combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_SaleDeliveryEdit_EditTitle").ToString(), VoucherType.SaleDelivery.ID.ToString());
            this.combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_SaleInvoiceEdit_EditTitle").ToString(), VoucherType.SaleInvoice.ID.ToString());

            // The sale-out item is offered only when the sales workflow is off.
            if (!this.saleOrderTraceToolService.IsSAWorkFlow()) {
                this.combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_Common_SaleDispatchVoucherEdit").ToString(), VoucherType.SaleOut.ID.ToString());
            }
            // The receive, income and expense items are offered whatever the workflow setting.
            this.combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_ReceiveVoucherEdit_EditTitle").ToString(), VoucherType.ArapReceive.ID.ToString());
            this.combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_IncomeVoucherEdit_EditTitle").ToString(), VoucherType.IncomeVoucher.ID.ToString());
            this.combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_ExpenseVoucherEdit_EditTitle").ToString(), VoucherType.ExpenseVoucher.ID.ToString());
            // One item covers three strike-balance voucher types. Its value is the comma-joined
            // list of their IDs.
            this.combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_StrikeBalance_EditTitle").ToString(), VoucherType.ArapPreReciveToRecive.ID.ToString() + "," + VoucherType.ArapReciveToPayment.ID.ToString() + "," + VoucherType.ArapReciveToRecive.ID.ToString());
            //默认采购订单
            this.combPurchaseVoucherType.EnumItems = new List<EnumItem>();
            // The purchase combo is reset to All in the same way as the sale combo.
            this.combPurchaseVoucherType.EnumName = "pu";

            this.combPurchaseVoucherType.Value = "1";
            this.combPurchaseVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();

            this.combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            this.combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("PU", "ClientTip_PurchaseOrderEdit_EditTitle").ToString(), VoucherType.PurchaseOrder.ID.ToString());
            this.combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("PU", "ClientTip_Common_PurchaseArrival").ToString(), VoucherType.PurchaseArrival.ID.ToString());
            this.combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("PU", "ClientTip_PurchaseInvoiceEdit_EditTitle").ToString(), VoucherType.PurchaseInvoice.ID.ToString());
            // The purchase requisition item is left out when SCMOption.StdIERP() returns true.
            if (!SCMOption.StdIERP()) {
                this.combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_Common_PurchaseRequisitionEdit").ToString(), VoucherType.PurchaseRequisition.ID.ToString());
            }
            // The purchase-receive item is offered only when the purchase workflow is off.
            if (!this.saleOrderTraceToolService.IsPUWorkFlow()) {
                this.combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_Common_PurchaseReceiveVoucherEdit_title").ToString(), VoucherType.PurchaseReceive.ID.ToString()); 
            }
            // The expense voucher item appears in both the sale and the purchase lists, with the
            // same type ID.
            this.combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_PaymentVoucherList_EditTitle").ToString(), VoucherType.ArapPayment.ID.ToString());
            this.combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_ExpenseVoucherEdit_EditTitle").ToString(), VoucherType.ExpenseVoucher.ID.ToString());
            // Like the sale combo, this item's value is a comma-joined list of three voucher type
            // IDs.
            this.combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_StrikeBalance_EditTitle").ToString(), VoucherType.ArapPrePaymentToPayment.ID.ToString() + "," + VoucherType.ArapReciveToPayment.ID.ToString() + "," + VoucherType.ArapPaymentToPayment.ID.ToString());

            //加载动态类型
            SetComBox(flag);
			// Only missing keys are filled, so tabs stored by an earlier request keep their
			// values.
			tabs = GetQuaryParameters("tabs");
            tabStockMpSelected = GetSessionValue("tabStockMpSelected");

			//当鼠标悬浮时，初始化缓存
			if (tabStockMpSelected == null)
				tabStockMpSelected = new Dictionary<string, string>();
			if (tabs == null)
				tabs = new Dictionary<string, object>();
			if (!tabs.ContainsKey("SaAndPu"))
				tabs.Add("SaAndPu", "tabSaleInfo");
			if (!tabs.ContainsKey("ST"))
				tabs.Add("ST", "tabProductInfo");
            AccountInfo accountInfo = Ufida.T.EAP.Aop.ServiceFactory.getService() as AccountInfo;
            var resultData1 = accountInfo.GetAccountInfo("SM", "Manufacture");
            // With neither manufacturing nor outsourcing, the product tabs are hidden and other
            // stock becomes the default stock area. Otherwise the product tabs show and product is
            // the default.
            if (!isManufacture && !this.OutSource)
            {
                tabProductInfo.Visible = false;
            	tabProductVoucher.Visible = false;

				if(!tabStockMpSelected.ContainsKey("tabStockMpSelected"))
					tabStockMpSelected["tabStockMpSelected"] = "tabOtherStockInfo";
				this.otherStockVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";
			}
            else
            {
                tabProductInfo.Visible = true;
            	tabProductVoucher.Visible = true;

				// The product combo is shown whenever the product tabs are visible.
				this.productVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";
				if(!tabStockMpSelected.ContainsKey("tabStockMpSelected"))
					tabStockMpSelected["tabStockMpSelected"] = "tabProductInfo";
			}




			Dictionary<string, string> initComboxValue = new Dictionary<string, string>();
			initComboxValue.Add(tabSaleVoucher.ID, "");
			initComboxValue.Add(tabPurchaseVoucher.ID, "");
			initComboxValue.Add(tabProductVoucher.ID, "");
			initComboxValue.Add(tabSupplyVoucher.ID, "");
			initComboxValue.Add(tabOtherStockVoucher.ID, "");


            // The stored sale, purchase and stock selections are restored only when this request
            // follows a column-set AJAX call.
            if (contexSession["IsAjaxRquest"] != null && (bool)contexSession["IsAjaxRquest"])
			{
				SetSaAndPuVoucherType();
            }
        }

        /// <summary>
        /// 初始化基本资料缓存
        /// </summary>
        private void InitComStockViewState()
        {
            // Only isManufacture decides this default. An account with outsourcing but no
            // manufacturing therefore starts on the other-stock voucher tab here.
            tabs = GetQuaryParameters("tabs");
			if (tabs == null)
				tabs = new Dictionary<string, object>();
            // The default last stock tab is the other-stock voucher tab when manufacturing is off,
            // and the product voucher tab otherwise. An existing choice is kept.
            if (!isManufacture )
            {
				if(!tabs.ContainsKey("tab"))
                	tabs.Add("tab", "tabOtherStockVoucher");
			}
            else
            {
            	if(!tabs.ContainsKey("tab"))
        		    tabs["tab"] = "tabProductVoucher";
            }
            // Stored back so that SetVoucherTypeByTabGroup and LoadLazyGrid can read tabs["tab"].
            contexSession["tabs"] = tabs;
        }

		/// <summary>
		/// Defines one global script variable per relation caption, named after its resource key,
		/// and then registers the before-create-tab script.
		/// </summary>
		private void ResponseScript()
		{
			StringBuilder script = new StringBuilder();
			script.Append("var SaleOrderTrace_SaleOrder_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_SaleOrder_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_SaleDelivery_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_SaleDelivery_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_SaleInvoice_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_SaleInvoice_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_SaleOut_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_SaleOut_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_OtherDispatch_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OtherDispatch_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_ArapReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapReceive_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_ArapPreReceiveToReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapPreReceiveToReceive_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_ArapReceiveToPayment_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapReceiveToPayment_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_PurchaseOrder_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseOrder_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_PurchaseArrival_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseArrival_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_PurchaseInvoice_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseInvoice_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_PurchaseReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseReceive_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_OtherReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OtherReceive_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_ArapPaymment_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapPaymment_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_ArapPrePaymentToPayment_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapPrePaymentToPayment_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_ProductReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ProductReceive_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_MaterialDispatch_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_MaterialDispatch_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_OrigPurchaseArrival_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OrigPurchaseArrival_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_OrigPurchaseReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OrigPurchaseReceive_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_OrigSaleDelivery_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OrigSaleDelivery_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_OrigSaleOut_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OrigSaleOut_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_PurchaseRequest_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseRequest_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_Expense_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_Expense_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_Income_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_Income_Relation").ToString() + "';");
			script.Append("var SaleOrderTrace_ProductManufacture_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ProductManufacture_Relation").ToString() + "';");//产品完工单
			// The block is registered under the key TabTitleScript for this page type.
			ClientScript.RegisterClientScriptBlock(this.GetType(), "TabTitleScript", "<script type='text/javascript'>" + script.ToString() + "</script>");

            //tab切换前
			ClientScript.RegisterClientScriptBlock(typeof(Lanmeria.EAP.TSystem.Web.UI.Page), "onBeforeCreateTab", Ufida.T.UIP.Util.PagePreConditionManager.OnbeforcreatetabTemplate, true);
        }

        /// <summary>
        /// Hooks up the client handlers and pager events. Both strips share OnTabClicked, each
        /// voucher grid has its own double-click handler, and every pager, including the consign
        /// ones, feeds PageIndexChanged. The link handlers are added only when
        /// IsLinkInventoryCentre is true.
        /// </summary>
        private void RegisterEvent()
        {
			this.salePurchaseRadTabStrip.OnClientTabSelected = "OnTabClicked";
            this.stockMpRadTabStrip.OnClientTabSelected = "OnTabClicked";

            //行双击事件
            this.gridSaleVoucher.OnRowDblClicked = "OnSaleVoucherGridDblClick";
            // Info grids get no double-click handler.
            this.gridPurchaseVoucher.OnRowDblClicked = "OnPurchaseVoucherGridDblClick";
            this.gridProductVoucher.OnRowDblClicked = "OnProductVoucherGridDblClick";
            this.gridSupplyVoucher.OnRowDblClicked = "OnSupplyVoucherGridDblClick";
            this.gridConsignVoucher.OnRowDblClicked = "OnConsignVoucherGridDblClick";
            this.gridConsignIssuanceVoucher.OnRowDblClicked = "OnConsignIssuanceVoucherGridDblClick";
            this.gridOtherStockVoucher.OnRowDblClicked = "OnOtherStockVoucherGridDblClick";

            //翻页事件
            this.gridSaleInfoPager.PageIndexChanged += PageIndexChanged;
            this.gridSaleVoucherPager.PageIndexChanged += PageIndexChanged;
            this.gridPurchaseVoucherPager.PageIndexChanged += PageIndexChanged;
            this.gridPurchaseInfoPager.PageIndexChanged += PageIndexChanged;
            this.gridProductInfoPager.PageIndexChanged += PageIndexChanged;
            this.gridProductVoucherPager.PageIndexChanged += PageIndexChanged;
            this.gridSupplyInfoPager.PageIndexChanged += PageIndexChanged;
            this.gridSupplyVoucherPager.PageIndexChanged += PageIndexChanged;
            this.gridConsignInfoPager.PageIndexChanged += PageIndexChanged;
            this.gridConsignVoucherPager.PageIndexChanged += PageIndexChanged;
            this.gridConsignIssuanceInfoPager.PageIndexChanged += PageIndexChanged;
            this.gridConsignIssuanceVoucherPager.PageIndexChanged += PageIndexChanged;
            this.gridOtherStockInfoPager.PageIndexChanged += PageIndexChanged;
            this.gridOtherStockVoucherPager.PageIndexChanged += PageIndexChanged;

            // Link events go to the same ten grids that SetLinkField converts. The customer link
            // is added only to the sale voucher grid, which is the only grid with customer fields
            // in CustomerCentreInventoryCentreFields.
            if (IsLinkInventoryCentre)
            {
                this.RegisterLinkInventoryCentreEvent(this.gridSaleInfo);
                this.RegisterLinkInventoryCentreEvent(this.gridSaleVoucher);
                this.RegisterLinkInventoryCentreEvent(this.gridPurchaseInfo);
                this.RegisterLinkInventoryCentreEvent(this.gridPurchaseVoucher);
                this.RegisterLinkInventoryCentreEvent(this.gridProductInfo);
                this.RegisterLinkInventoryCentreEvent(this.gridProductVoucher);
                this.RegisterLinkInventoryCentreEvent(this.gridSupplyInfo);
                this.RegisterLinkInventoryCentreEvent(this.gridSupplyVoucher);
                this.RegisterLinkInventoryCentreEvent(this.gridOtherStockInfo);
                this.RegisterLinkInventoryCentreEvent(this.gridOtherStockVoucher);
                RegisterLinkCustomerCentreEvent(gridSaleVoucher);
            }
        }

        /// <summary>
        /// 注册联查存货档案事件
        /// 点击 列设置中 定义的 比如【存货编码】 , 联查 存货档案
        /// </summary>
        /// <param name="grid"></param>
        private void RegisterLinkInventoryCentreEvent(TongGrid grid)
        {
            // GetLinkFields returns an empty string for unknown grids or keys. Splitting that
            // gives one empty name, which matches no column, so nothing changes.
            foreach (var fieldName in GetLinkFields(grid.ID, "InventoryCentre").Split(','))
            {
                // Only columns that SetLinkField has already turned into LinkColumn pass this type
                // test and get the handler. For example, when links are on, InventoryCode on
                // gridProductInfo gets LinkInventoryCentre.
                if (grid.Columns.FromColumnName(fieldName) is LinkColumn link)
                    link.OnClientClick = "LinkInventoryCentre";
            }
        }

        /// <summary>
        /// 注册联查客户档案事件
        /// 点击 单据编号 , 联查 客户档案 
        /// </summary>
        /// <param name="grid"></param>
        private void RegisterLinkCustomerCentreEvent(TongGrid grid)
        {
            // This follows the same pattern with the CustomerCentre list, and only the sale
            // voucher grid lists customer fields.
            foreach (var fieldName in GetLinkFields(grid.ID, "CustomerCentre").Split(','))
            {
                if (grid.Columns.FromColumnName(fieldName) is LinkColumn link)
                    link.OnClientClick = "LinkCustomerCentre";
            }
        }

        /// <summary>
        /// 页码改变事件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void PageIndexChanged(object source, PageIndexChangedEventArgs e)
        {
            // The pager's parent is taken to hold its grid at child index 1, as AddControls places
            // each grid directly before its pager. The pager reports a one-based page, so 1 is
            // subtracted before binding.
            SetGridByPage((((Lanmeria.EAP.TSystem.Web.UI.Control)source).Parent.Controls[1] as TongGrid), e.PageSize, e.CurrentPageIndex - 1);

            // Storing the grid under its ID with the new page size means that GetGridPageSize
            // returns that size the next time this grid is bound.
            TongGrid currectGrid = (((Lanmeria.EAP.TSystem.Web.UI.Control)source).Parent.Controls[1] as TongGrid);
            currectGrid.PageSize = e.PageSize;
            SetObjectToSession(currectGrid.ID, currectGrid);

            // The stored sale, purchase and stock combo selections are then put back on the
            // combos.
            SetSaAndPuVoucherType();
            
        }

        /// <summary>
        /// Binds page one of the selected tab in each strip, each with its stored page size. Sale
        /// and purchase types come from saleOrderAndPurchaseVoucherTypeValue and stock types come
        /// from voucherTypeSelectValue. The other tabs are left unbound.
        /// </summary>
        private void BindGrid(Dictionary<string, object> queryParameters)
        {
            try
            {
                // A lost login, like any other failure in this method, ends in HandleException
                // through the catch below.
                if (!TPContext.Current.User.IsLogin)
                {
                    throw new SessionException();
                }
                // Both dictionaries are indexed directly, so their keys must already be in the
                // session. SetVoucherTypeToSession and InitGrid put them there earlier in
                // Page_Load.
                this.saleOrderAndPurchaseVoucherTypeValue = this.GetSessionValue("saleOrderAndPurchaseVoucherTypeValue");
                // The value "1" means "All" and becomes an empty filter.
                string saleVoucherType = this.saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectValue"] == "1" ? "" : this.saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectValue"];
                string purchaseVoucherType = this.saleOrderAndPurchaseVoucherTypeValue["purchaseSelectValue"] == "1" ? "" : this.saleOrderAndPurchaseVoucherTypeValue["purchaseSelectValue"];

                GetSessionValue("tabStockMpSelected");
                this.voucherTypeSelectValue = this.GetSessionValue("voucherTypeSelectValue");


                string productVoucherType = this.voucherTypeSelectValue["combProductVoucherType"];
                string supplyVoucherType = this.voucherTypeSelectValue["combSupplyVoucherType"];
                string otherStockVoucherType = this.voucherTypeSelectValue["combOtherStockVoucherType"];

                // Only the selected tab in each strip is bound. The other grids are filled on
                // demand through the AJAX calls.
                string tabName = salePurchaseRadTabStrip.SelectedTab.ID;
                // SelectedTab is read directly, so each strip needs a selected tab at this point.
                // InitTab, SetTab and InitSessions make those selections.
                string stockName = stockMpRadTabStrip.SelectedTab.ID;

                // Only the four sale and purchase tab IDs lead to a bind. Any other selected ID
                // binds nothing in this strip.
                switch (tabName)
                {
                    case "tabSaleInfo":
                        // For example, with an empty saleVoucherType and a stored PageSize of -1,
                        // GetGridPageSize sets 10, and the first ten rows are requested at index
                        // 0.
                        BindSaleInfoGrid(saleVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(saleInfoID) as TongGrid), 0, false);
                        break;
                    case "tabSaleVoucher":
                        BindSaleVoucherGrid(saleVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(saleVoucherID) as TongGrid), 0, false);
                        break;
                    case "tabPurchaseInfo":
                        BindPurchaseInfoGrid(purchaseVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(purchaseInfoID) as TongGrid), 0, false);
                        break;
                    case "tabPurchaseVoucher":
                        BindPurchaseVoucherGrid(purchaseVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(purchaseVoucherID) as TongGrid), 0, false);
                        break;
                }

                AccountInfo accountInfo = Ufida.T.EAP.Aop.ServiceFactory.getService() as AccountInfo;
                var resultData1 = accountInfo.GetAccountInfo("SM", "Manufacture");
                // The product and supply grids are bound only on manufacturing accounts. The
                // other-stock grids are bound in every case.
                if (isManufacture)
                {
                    // On manufacturing accounts the product and supply tabs are bound here. The
                    // consign and consign-issuance tabs have no case and are not bound.
                    switch (stockName)
                    {
                        case "tabProductInfo":
                            BindProductInfoGrid(productVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(productInfoID) as TongGrid), 0, false);
                            break;
                        case "tabProductVoucher":
                            BindProductVoucherGrid(productVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(productVoucherID) as TongGrid), 0, false);
                            break;
                        case "tabSupplyInfo":
                            BindSupplyInfoGrid(supplyVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(supplyInfoID) as TongGrid), 0, false);
                            break;
                        case "tabSupplyVoucher":
                            BindSupplyVoucherGrid(supplyVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(supplyVoucherID) as TongGrid), 0, false);
                            break;
                    }
                }

                switch (stockName)
                {
                    case "tabOtherStockInfo":
                        BindOtherStockInfoGrid(otherStockVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(otherInfoID) as TongGrid), 0, false);
                        break;
                    case "tabOtherStockVoucher":
                        BindOtherStockVoucherGrid(otherStockVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(otherVoucherID) as TongGrid), 0, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// All Bind*Grid methods must stay public and keep this exact signature, because
        /// SetGridByPage, SetGridByVoucherType and LoadLazyGrid invoke them by reflection.
        /// </summary>
        public object[] BindSaleInfoGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            // The grid and pager come from the session under saleInfoID and saleInfoPagerID, not
            // from the page's control fields, so this method works on whatever the last load or
            // binder stored. A missing grid makes GetOrderFields throw when it reads the ID.
            thisGridSaleInfo = GetObjectFromSession(saleInfoID) as TongGrid;
            thisGridSaleInfoPager = GetObjectFromSession(saleInfoPagerID) as GridPager;

            int totalPage;
            int totalCount;
            // The sort clause comes from the user's column set through GetOrderFields. totalPage
            // and totalCount come back through out parameters, and pageSize and the zero-based
            // pageIndex pass straight through to the service.
            DataTable dataTable = saleOrderTraceToolService.FindSaleInfor(queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridSaleInfo));
            thisGridSaleInfoPager.TotalPage = totalPage;
            thisGridSaleInfoPager.TotalCount = totalCount;
            thisGridSaleInfoPager.PageSize = pageSize;
            // When there is only one page, the pager index is forced to 1, whatever page was asked
            // for. Otherwise the zero-based index is shown as one-based.
            if (totalPage == 1)
                thisGridSaleInfoPager.PageIndex = 1;
            else
                thisGridSaleInfoPager.PageIndex = pageIndex + 1;

            // Binding on the server fills the grid for a full page render, and AJAX callers get
            // the same table in the returned array.
            thisGridSaleInfo.DataSource = dataTable;
            thisGridSaleInfo.DataBind();
            // The result for the client is [0] the data table, [1] the total page count, [2] the
            // total row count and [3] the one-based current page.
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            // For example, pageIndex 2 with 5 total pages gives 3, and any pageIndex with 1 total
            // page gives 1.
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);

            // The bound grid and pager are written back to the session so that later AJAX calls
            // and paging see the current totals.
            SetObjectToSession(saleInfoID, thisGridSaleInfo);
            SetObjectToSession(saleInfoPagerID, thisGridSaleInfoPager);
            return objs;
        }

        /// <summary>
        /// Unlike the info binders, this passes the voucher type to FindSaleVoucher. The
        /// strike-balance item arrives as its comma-joined list of three type IDs and is passed
        /// through unchanged.
        /// </summary>
        public object[] BindSaleVoucherGrid(string saleVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridSaleVoucher = GetObjectFromSession(saleVoucherID) as TongGrid;
            thisGridSaleVoucherPager = GetObjectFromSession(saleVoucherPagerID) as GridPager;

            int totalPage;
            int totalCount;
            // Here the result array is filled before the pager, which is the reverse of
            // BindSaleInfoGrid. Neither step reads the other, so the order has no effect on the
            // result.
            object[] objs = new object[4];
            DataTable dataTable = saleOrderTraceToolService.FindSaleVoucher(saleVoucherType, queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridSaleVoucher));
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);

            thisGridSaleVoucherPager.TotalPage = totalPage;
            thisGridSaleVoucherPager.TotalCount = totalCount;
            thisGridSaleVoucherPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridSaleVoucherPager.PageIndex = 1;
            else
                thisGridSaleVoucherPager.PageIndex = pageIndex + 1;
            thisGridSaleVoucher.DataSource = dataTable;
            thisGridSaleVoucher.DataBind();
            SetObjectToSession(saleVoucherID, thisGridSaleVoucher);
            SetObjectToSession(saleVoucherPagerID, thisGridSaleVoucherPager);
            return objs;
        }

        /// <summary>
        /// FindPurchaseInfor receives only the query parameters, the paging values and the sort
        /// order. The voucher-type argument is there to match the signature that the reflection
        /// callers use.
        /// </summary>
        public object[] BindPurchaseInfoGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridPurchaseInfo = GetObjectFromSession(purchaseInfoID) as TongGrid;
            thisGridPurchaseInfoPager = GetObjectFromSession(purchaseInfoPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindPurchaseInfor(queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridPurchaseInfo));
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);

            thisGridPurchaseInfoPager.TotalPage = totalPage;
            thisGridPurchaseInfoPager.TotalCount = totalCount;
            thisGridPurchaseInfoPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridPurchaseInfoPager.PageIndex = 1;
            else
                thisGridPurchaseInfoPager.PageIndex = pageIndex + 1;
            thisGridPurchaseInfo.DataSource = dataTable;
            thisGridPurchaseInfo.DataBind();
            SetObjectToSession(purchaseInfoID, thisGridPurchaseInfo);
            SetObjectToSession(purchaseInfoPagerID, thisGridPurchaseInfoPager);
            return objs;
        }

		/// <summary>
		/// The purchase type comes from the purchase combo's stored selection. Its strike-balance
		/// item sends three IDs joined by commas, as built in InitComBox.
		/// </summary>
		public object[] BindPurchaseVoucherGrid(string purchaseVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridPurchaseVoucher = GetObjectFromSession(purchaseVoucherID) as TongGrid;
            thisGridPurchaseVoucherPager = GetObjectFromSession(purchaseVoucherPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindPurchaseVoucher(purchaseVoucherType, queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridPurchaseVoucher));
            thisGridPurchaseVoucherPager.TotalPage = totalPage;
            thisGridPurchaseVoucherPager.TotalCount = totalCount;
            thisGridPurchaseVoucherPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridPurchaseVoucherPager.PageIndex = 1;
            else
                thisGridPurchaseVoucherPager.PageIndex = pageIndex + 1;
            thisGridPurchaseVoucher.DataSource = dataTable;
            thisGridPurchaseVoucher.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);
            SetObjectToSession(purchaseVoucherID, thisGridPurchaseVoucher);
            SetObjectToSession(purchaseVoucherPagerID, thisGridPurchaseVoucherPager);
            return objs;
        }

		/// <summary>
		/// BindGrid calls this only when isManufacture is true, but paging and lazy loading can
		/// still reach it by name.
		/// </summary>
		public object[] BindProductInfoGrid(string productVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridProductInfo = GetObjectFromSession(productInfoID) as TongGrid;
            thisGridProductInfoPager = GetObjectFromSession(productInfoPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindProductInfor(queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridProductInfo));
            thisGridProductInfoPager.TotalPage = totalPage;
            thisGridProductInfoPager.TotalCount = totalCount;
            thisGridProductInfoPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridProductInfoPager.PageIndex = 1;
            else
                thisGridProductInfoPager.PageIndex = pageIndex + 1;
            thisGridProductInfo.DataSource = dataTable;
            thisGridProductInfo.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);
            SetObjectToSession(productInfoID, thisGridProductInfo);
            SetObjectToSession(productInfoPagerID, thisGridProductInfoPager);
            return objs;
        }

		/// <summary>
		/// The product type is the product combo's selection, and that combo's items depend on the
		/// Manufacture and OutSource options.
		/// </summary>
		public object[] BindProductVoucherGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridProductVoucher = GetObjectFromSession(productVoucherID) as TongGrid;
            thisGridProductVoucherPager = GetObjectFromSession(productVoucherPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindProductVoucher(stockVoucherType, queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridProductVoucher));
            thisGridProductVoucherPager.TotalPage = totalPage;
            thisGridProductVoucherPager.TotalCount = totalCount;
            thisGridProductVoucherPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridProductVoucherPager.PageIndex = 1;
            else
                thisGridProductVoucherPager.PageIndex = pageIndex + 1;
            thisGridProductVoucher.DataSource = dataTable;
            thisGridProductVoucher.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);
            SetObjectToSession(productVoucherID, thisGridProductVoucher);
            SetObjectToSession(productVoucherPagerID, thisGridProductVoucherPager);
            return objs;
        }

		/// <summary>
		/// This follows the same pattern for the supply info grid, which is bound through
		/// FindSupplyInfor without a voucher type.
		/// </summary>
		public object[] BindSupplyInfoGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridSupplyInfo = GetObjectFromSession(supplyInfoID) as TongGrid;
            thisGridSupplyInfoPager = GetObjectFromSession(supplyInfoPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindSupplyInfor(queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridSupplyInfo));
            thisGridSupplyInfoPager.TotalPage = totalPage;
            thisGridSupplyInfoPager.TotalCount = totalCount;
            thisGridSupplyInfoPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridSupplyInfoPager.PageIndex = 1;
            else
                thisGridSupplyInfoPager.PageIndex = pageIndex + 1;
            thisGridSupplyInfo.DataSource = dataTable;
            thisGridSupplyInfo.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);
            SetObjectToSession(supplyInfoID, thisGridSupplyInfo);
            SetObjectToSession(supplyInfoPagerID, thisGridSupplyInfoPager);
            return objs;
        }

		/// <summary>
		/// The supply type comes from the supply combo, which lists material dispatch on
		/// manufacturing accounts and delegate dispatch when outsourcing is on.
		/// </summary>
		public object[] BindSupplyVoucherGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridSupplyVoucher = GetObjectFromSession(supplyVoucherID) as TongGrid;
            thisGridSupplyVoucherPager = GetObjectFromSession(supplyVoucherPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindSupplyVoucher(stockVoucherType, queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridSupplyVoucher));
            thisGridSupplyVoucherPager.TotalPage = totalPage;
            thisGridSupplyVoucherPager.TotalCount = totalCount;
            thisGridSupplyVoucherPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridSupplyVoucherPager.PageIndex = 1;
            else
                thisGridSupplyVoucherPager.PageIndex = pageIndex + 1;
            thisGridSupplyVoucher.DataSource = dataTable;
            thisGridSupplyVoucher.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);


            SetObjectToSession(supplyVoucherID, thisGridSupplyVoucher);
            SetObjectToSession(supplyVoucherPagerID, thisGridSupplyVoucherPager);
            return objs;
        }

        /// <summary>
        /// BindGrid has no consign case, so the consign binders run only through the reflection
        /// paths, for example when a consign pager changes page.
        /// </summary>
        public object[] BindConsignInfoGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridConsignInfo = GetObjectFromSession(consignInfoID) as TongGrid;
            thisGridConsignInfoPager = GetObjectFromSession(consignInfoPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindConsignInfor(queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridConsignInfo));
            thisGridConsignInfoPager.TotalPage = totalPage;
            thisGridConsignInfoPager.TotalCount = totalCount;
            thisGridConsignInfoPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridConsignInfoPager.PageIndex = 1;
            else
                thisGridConsignInfoPager.PageIndex = pageIndex + 1;
            thisGridConsignInfo.DataSource = dataTable;
            thisGridConsignInfo.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);
            SetObjectToSession(consignInfoID, thisGridConsignInfo);
            SetObjectToSession(consignInfoPagerID, thisGridConsignInfoPager);
            return objs;
        }

        /// <summary>
        /// This passes the consign type to FindConsignVoucher and stores the grid and pager under
        /// the IDs held in consignVoucherID and consignVoucherPagerID.
        /// </summary>
        public object[] BindConsignVoucherGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridConsignVoucher = GetObjectFromSession(consignVoucherID) as TongGrid;
            thisGridConsignVoucherPager = GetObjectFromSession(consignVoucherPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindConsignVoucher(stockVoucherType, queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridConsignVoucher));
            thisGridConsignVoucherPager.TotalPage = totalPage;
            thisGridConsignVoucherPager.TotalCount = totalCount;
            thisGridConsignVoucherPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridConsignVoucherPager.PageIndex = 1;
            else
                thisGridConsignVoucherPager.PageIndex = pageIndex + 1;
            thisGridConsignVoucher.DataSource = dataTable;
            thisGridConsignVoucher.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);


            SetObjectToSession(consignVoucherID, thisGridConsignVoucher);
            SetObjectToSession(consignVoucherPagerID, thisGridConsignVoucherPager);
            return objs;
        }

        /// <summary>
        /// The session keys are the strings held in consignIssUanceInfoID and
        /// consignIssuanceInfoPagerID, which are gridConsignIssuanceInfo and
        /// gridConsignIssuanceInfoPager. SetGridAndGridPagerToSession stores under these same IDs.
        /// </summary>
        public object[] BindConsignIssuanceInfoGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridConsignIssuanceInfo = GetObjectFromSession(consignIssUanceInfoID) as TongGrid;
            thisGridConsignIssuanceInfoPager = GetObjectFromSession(consignIssuanceInfoPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindConsignIssuanceInfor(queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridConsignIssuanceInfo));
            thisGridConsignIssuanceInfoPager.TotalPage = totalPage;
            thisGridConsignIssuanceInfoPager.TotalCount = totalCount;
            thisGridConsignIssuanceInfoPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridConsignIssuanceInfoPager.PageIndex = 1;
            else
                thisGridConsignIssuanceInfoPager.PageIndex = pageIndex + 1;
            thisGridConsignIssuanceInfo.DataSource = dataTable;
            thisGridConsignIssuanceInfo.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);
            SetObjectToSession(consignIssUanceInfoID, thisGridConsignIssuanceInfo);
            SetObjectToSession(consignIssuanceInfoPagerID, thisGridConsignIssuanceInfoPager);
            return objs;
        }

        /// <summary>
        /// The pager key is held in consignissuanceVoucherPagerID, whose value
        /// gridConsignIssuanceVoucherPager matches the pager control's ID.
        /// </summary>
        public object[] BindConsignIssuanceVoucherGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridConsignIssuanceVoucher = GetObjectFromSession(consignIssuanceVoucherID) as TongGrid;
            thisGridConsignIssuanceVoucherPager = GetObjectFromSession(consignissuanceVoucherPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindConsignIssuanceVoucher(stockVoucherType, queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridConsignIssuanceVoucher));
            thisGridConsignIssuanceVoucherPager.TotalPage = totalPage;
            thisGridConsignIssuanceVoucherPager.TotalCount = totalCount;
            thisGridConsignIssuanceVoucherPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridConsignIssuanceVoucherPager.PageIndex = 1;
            else
                thisGridConsignIssuanceVoucherPager.PageIndex = pageIndex + 1;
            thisGridConsignIssuanceVoucher.DataSource = dataTable;
            thisGridConsignIssuanceVoucher.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);


            SetObjectToSession(consignIssuanceVoucherID, thisGridConsignIssuanceVoucher);
            SetObjectToSession(consignissuanceVoucherPagerID, thisGridConsignIssuanceVoucherPager);
            return objs;
        }

        /// <summary>
        /// BindGrid binds the other-stock grids on every account, not only on manufacturing ones.
        /// </summary>
        public object[] BindOtherStockInfoGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridOtherStockInfo = GetObjectFromSession(otherInfoID) as TongGrid;
            thisGridOtherStockInfoPager = GetObjectFromSession(otherInfoPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindOtherStockInfor(queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridOtherStockInfo));
            thisGridOtherStockInfoPager.TotalPage = totalPage;
            thisGridOtherStockInfoPager.TotalCount = totalCount;
            thisGridOtherStockInfoPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridOtherStockInfoPager.PageIndex = 1;
            else
                thisGridOtherStockInfoPager.PageIndex = pageIndex + 1;
            thisGridOtherStockInfo.DataSource = dataTable;
            thisGridOtherStockInfo.DataBind();
            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);
            SetObjectToSession(otherInfoID, thisGridOtherStockInfo);
            SetObjectToSession(otherInfoPagerID, thisGridOtherStockInfoPager);
            return objs;
        }

        /// <summary>
        /// The type comes from the other-stock combo, whose fixed items are All, other receive,
        /// other dispatch and the trans voucher item.
        /// </summary>
        public object[] BindOtherStockVoucherGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridOtherStockVoucher = GetObjectFromSession(otherVoucherID) as TongGrid;
            thisGridOtherStockVoucherPager = GetObjectFromSession(otherVoucherPagerID) as GridPager;

            int totalPage;
            int totalCount;
            DataTable dataTable = saleOrderTraceToolService.FindOtherStockVoucher(stockVoucherType, queryParameters, pageSize, pageIndex, out totalPage, out totalCount, GetOrderFields(thisGridOtherStockVoucher));
            thisGridOtherStockVoucherPager.TotalPage = totalPage;
            thisGridOtherStockVoucherPager.TotalCount = totalCount;
            thisGridOtherStockVoucherPager.PageSize = pageSize;
            if (totalPage == 1)
                thisGridOtherStockVoucherPager.PageIndex = 1;
            else
                thisGridOtherStockVoucherPager.PageIndex = pageIndex + 1;
            thisGridOtherStockVoucher.DataSource = dataTable;
            thisGridOtherStockVoucher.DataBind();

            object[] objs = new object[4];
            objs.SetValue(dataTable, 0);
            objs.SetValue(totalPage, 1);
            objs.SetValue(totalCount, 2);
            if (totalPage == 1)
                objs.SetValue(1, 3);
            else
                objs.SetValue(pageIndex + 1, 3);
            SetObjectToSession(otherVoucherID, thisGridOtherStockVoucher);
            SetObjectToSession(otherVoucherPagerID, thisGridOtherStockVoucherPager);
            return objs;
        }

		/// <summary>
		/// 获取grid的页大小
		/// </summary>
		/// <param name="grid"></param>
		/// <returns></returns>
		private int GetGridPageSize(TongGrid grid)
		{
			// A page size of -1 means not set. It defaults to 10, and the default is written back
			// to the grid.
			if (grid.PageSize == -1)
				grid.PageSize = 10;
			return grid.PageSize;
		}

		/// <summary>
		/// 获取排序字段
		/// </summary>
		/// <param name="grid"></param>
		/// <returns></returns>
		private string GetOrderFields(TongGrid grid)
		{
			// This maps a grid ID to its column-set name. "gridSaleInfo" becomes
			// "SaleOrderTraceRpt-SaleInfo" and gets a trailing "r" to match the name used in
			// InitColumnSet. "gridSaleVoucher" already ends in "r" and is kept as it is.
			string columnSetName = grid.ID.Replace("grid", "SaleOrderTraceRpt-");
			if (columnSetName.Substring(columnSetName.Length - 1) != "r")
				columnSetName += "r";
			// When user is still null, it is filled from the current context, so this method also
			// works when Page_Load has not assigned it on this page object.
			if (user == null)
				user = TPContext.Current.User as UserInfo;
			string sortFields = "";
			try
			{
				// For example, gridOtherStockVoucher gives SaleOrderTraceRpt-OtherStockVoucher,
				// which already ends in r and is looked up as it is.
				sortFields = ColumnSetHelp.GetSortClauseFromColumnSet(user.UserName, columnSetName);
			}
			catch (Exception)
			{
				// If the first lookup throws, it is retried once with one more "r" appended. An
				// exception from this second lookup is not caught here.
				columnSetName = columnSetName + "r";
				sortFields = ColumnSetHelp.GetSortClauseFromColumnSet(user.UserName, columnSetName);
			}

			return sortFields;
		}

		/// <summary>
		/// 通过翻页按钮-实现按着何种排序方式绑定到后台数据
		/// </summary>
		/// <param name="grid">翻页的grid</param>
		private void SetGridByPage(TongGrid grid, int pageSize, int pageIndex)
		{
			// Rebinds one grid for a pager change, using the stored query. With no stored query,
			// paging does nothing.
			Dictionary<string, object> queryParameters = GetQuaryParameters("queryParameters");
			// The bind method is found by name. For example, "gridSaleVoucher" gives
			// "BindSaleVoucherGrid". Every grid ID therefore needs a public method of the matching
			// name, because GetMethod without binding flags sees only public members.
			string bindFunctionName = "Bind" + grid.ID.Replace("grid", string.Empty) + "Grid";
            if (queryParameters == null || queryParameters.Count == 0)
            {
				return;
			}
            string refValue = string.Empty;
            // Sale grids take their type from the stored sale selection and purchase grids from
            // the stored purchase selection. Grids that name neither use the shown stock combo.
            if (grid.ID.IndexOf("Sale") != -1)
            {
                try
                {
                    refValue = saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectValue"].ToString();
                }catch(Exception ex)
                {
                    // When the stored dictionary is null or lacks the key, the exception is caught
                    // and the combo's current value is used instead, which may be "1" for All.
                    refValue = combSaleVoucherType.Value;
                }
            }else if (grid.ID.IndexOf("Purchase") != -1)
            {
                try
                {
                    refValue = saleOrderAndPurchaseVoucherTypeValue["purchaseSelectValue"].ToString();
                }catch(Exception ex)
                {
                    refValue = combPurchaseVoucherType.Value;
                }
            }
            else
            {
                // For stock grids, the combo with an empty Display style supplies the value. If
                // none is shown, the value of the new unnamed combo is used.
                refValue = this.getRefVoucherType().Value;
            }

			// Voucher grids are filtered by the chosen voucher type. Info grids are always bound
			// with an empty type.
			if (grid.ID.IndexOf("Voucher") != -1)
			{
				// pageIndex is already zero-based here, because PageIndexChanged subtracted one.
				// isUseCache is passed as true on this path.
				this.GetType().GetMethod(bindFunctionName).Invoke(this, new object[] { refValue, queryParameters, pageSize, pageIndex, true });
			}
			else
			{
                this.GetType().GetMethod(bindFunctionName).Invoke(this, new object[] { "", queryParameters, pageSize, pageIndex, true });
            }
		}


		private RefComboBox getRefVoucherType()
		{
			// Only the combo whose Display style is empty counts as shown. If several are shown,
			// the last match in this order wins: consign, supply, product, other stock, consign
			// issuance. If none is shown, a new unnamed combo is returned.
			RefComboBox refComBox = new RefComboBox();
			if (this.consignVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] == "")
			{
				refComBox = this.consignVoucherType;
			}
			if (this.supplyVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] == "")
			{
				refComBox = this.supplyVoucherType;
			}
			if (this.productVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] == "")
			{
				refComBox = this.productVoucherType;
			}
			if (this.otherStockVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] == "")
			{
				refComBox = this.otherStockVoucherType;
			}
			if (this.consignIssuanceVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] == "")
			{
				refComBox = this.consignIssuanceVoucherType;
			}
			return refComBox;

		}

		/// <summary>
		/// 根据tab标签页状态，设置界面票据类型值。
		/// </summary>
		/// <param name="tabName"></param>
		/// <returns></returns>
		private List<object> SetVoucherTypeByTabGroup(string tabName)
		{
			// tabs is read without a null check and tabs["tab"] is indexed directly, so both must
			// exist in the session. The null test only covers a key whose stored value is null.
			tabs = GetQuaryParameters("tabs");
			string lastSelectedTab = tabs["tab"]==null?"":tabs["tab"].ToString();
			List<object> result = new List<object>();
			RefComboBox refComBox = this.getRefVoucherType();

			// A stock tab is saved as the "ST" selection. A sale or purchase tab is saved as
			// "SaAndPu", and the method then continues with the last stock tab so that the stock
			// combo state stays in step.
			if (!tabName.Contains("Sale") && !tabName.Contains("Purchase"))
			{
				// For example, tabOtherStockVoucher is saved as ST and is then used as it is for
				// the combo lookup.
				tabs["ST"] = tabName;
			}
			else
			{
				tabs["SaAndPu"] = tabName;
				tabName = lastSelectedTab;
			}

			string comboBoxName = "";
			// For example, clicking tabSaleVoucher after last choosing tabSupplyVoucher saves
			// SaAndPu as tabSaleVoucher, keeps tab as tabSupplyVoucher and returns
			// combSupplyVoucherType.
			switch (tabName)
			{
				case "tabSupplyInfo":
				case "tabSupplyVoucher":
					comboBoxName = "combSupplyVoucherType";
					break;
				case "tabOtherStockVoucher":
				case "tabOtherStockInfo":
					comboBoxName = "combOtherStockVoucherType";
					break;
				case "tabProductVoucher":
				case "tabProductInfo":
					comboBoxName = "combProductVoucherType";
					break;
                case "tabConsignInfo":
                case "tabConsignVoucher":
                    comboBoxName = "combConsignVoucherType";
                    break;
                case "tabConsignIssuanceVoucher":
                case "tabConsignIssuanceInfo":
                    comboBoxName = "combConsignIssuanceVoucherType";
                    break;
            }

            // tabStockMpSelected is read from the session without a null check, so a missing entry
            // makes the write below throw.
            this.tabStockMpSelected = GetSessionValue("tabStockMpSelected");

            // An unknown tab leaves the session untouched and returns an empty list.
            if (comboBoxName != "")
            {
                // From here on, the key holds a combo ID rather than a tab ID. getRefComBox
                // accepts either form.
                this.tabStockMpSelected["tabStockMpSelected"] = comboBoxName;
            }
            else
                return result;//不是刷新界面的操作。直接返回默认值
            //操作切换、业务节点切换时，将当前选中的目标tab页反选。
            tabs["tab"] = tabName;
            // The returned list holds the combo ID that the client should show for the stock area.
            result.Add(this.tabStockMpSelected["tabStockMpSelected"]);

            // Both dictionaries are stored only when a known tab was given.
            contexSession["tabs"] = tabs;
            SetSessionValue("tabStockMpSelected", tabStockMpSelected);

            return result;
        }

		/// <summary>
		/// 设置表格数据
		/// </summary>
		/// <param name="selectedValue"></param>
		/// <param name="selectedName"></param>
		/// <param name="pageSize">一页显示几行的单据</param>
		/// <param name="pageIndex">页码</param>
		private object[] SetGridByVoucherType(string comboBoxName, string selectedValue, string selectedName, int pageSize, int pageIndex)
		{
			// The value "1" is the "All" item in every voucher-type combo. It is sent to the
			// service as an empty string, meaning no type filter.
			selectedValue = selectedValue == "1" ? "" : selectedValue;
			this.tabStockMpSelected = GetSessionValue("tabStockMpSelected");
			// The session dictionary is indexed directly, so a missing tabStockMpSelected entry or
			// key throws before anything is bound.
			string tabName = this.tabStockMpSelected["tabStockMpSelected"];
			
			//更新票据类型下拉框选中状态
			RefComboBox refComboxBox = this.getRefVoucherType();
			// The stored sale and purchase dictionary must exist, because the sale and purchase
			// cases write into it without a null check.
			saleOrderAndPurchaseVoucherTypeValue = GetSessionValue("saleOrderAndPurchaseVoucherTypeValue");


			string comboBoxPreFlag = "";
			// For example, combPurchaseVoucherType with a chosen type gives the prefix Purchase,
			// records the value and name under purchaseSelectValue and purchaseSelectName, and
			// then invokes BindPurchaseVoucherGrid.
			switch (comboBoxName)
			{
				case "combSaleVoucherType":
					comboBoxPreFlag = "Sale";
					saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectName"] = selectedName;
					saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectValue"] = selectedValue;
					break;
				case "combPurchaseVoucherType":
					comboBoxPreFlag = "Purchase";
					saleOrderAndPurchaseVoucherTypeValue["purchaseSelectValue"] = selectedValue;
					saleOrderAndPurchaseVoucherTypeValue["purchaseSelectName"] = selectedName;
					break;
				default:
					tabs = GetQuaryParameters("tabs");
					// The grid prefix comes from the last stock tab. For example,
					// "tabProductVoucher" gives "Product" and "tabOtherStockInfo" gives
					// "OtherStock". "Infor" is stripped before "Info" so that no stray "r" is left
					// behind.
					comboBoxPreFlag = tabs["tab"].ToString().Replace("tab", "").Replace("Voucher", "").Replace("Infor", "").Replace("Info", "");
					if (comboBoxName.Equals("combProductVoucherType"))
					{
						if (tabStockMpSelected.ContainsKey("selectedName"))
						{
							this.tabStockMpSelected["selectedName"] = selectedName;
						}
						else
						{
							this.tabStockMpSelected.Add("selectedName", selectedName);
						}
						if (tabStockMpSelected.ContainsKey("selectedValue"))
						{
							this.tabStockMpSelected["selectedValue"] = selectedValue;
						}
						else
						{
							this.tabStockMpSelected.Add("selectedValue", selectedValue);
						}

					}

					// setVoucherTypeValue stores the choice under the combo ID and under the ID
					// with Name appended. setPageVoucherTypeValue and SetSaAndPuVoucherType read
					// this pair back.
					setVoucherTypeValue(comboBoxName, selectedName, selectedValue);
					break;
			}
			// The prefix selects the voucher-grid binder. For example, "Purchase" gives
			// BindPurchaseVoucherGrid.
			string bindFunctionName = "Bind" + comboBoxPreFlag + "VoucherGrid";
			string gridName = "grid" + comboBoxPreFlag + "Voucher";

			Dictionary<string, object> queryParameters = GetQuaryParameters("queryParameters");
			// If no node has been queried yet, nothing is bound and null goes back to the client.
			// In that case the session state is also not saved.
			if (queryParameters == null || queryParameters.Count == 0)
			{
				return null;
			}

			SetSessionValue("tabStockMpSelected", tabStockMpSelected);
			SetSessionValue("saleOrderAndPurchaseVoucherTypeValue", saleOrderAndPurchaseVoucherTypeValue);

			// The client sends a one-based page index, but the binders expect it zero-based.
			return this.GetType().GetMethod(bindFunctionName).Invoke(this, new object[] { selectedValue, queryParameters, pageSize, pageIndex - 1, false }) as object[];
		}

		/// <summary>
		/// 加载懒加载表格数据
		/// </summary>
		/// <param name="comboBoxName"></param>
		/// <param name="selectedValue"></param>
		/// <param name="selectedName"></param>
		/// <param name="pageSize"></param>
		/// <param name="pageIndex"></param>
		/// <returns></returns>
		private object[] LoadLazyGrid(string gridName, string comboBoxName, string selectedValue, string selectedName, int pageSize, int pageIndex)
		{
			// The value "1" means "All" and is turned into an empty type filter.
			selectedValue = selectedValue == "1" ? "" : selectedValue;
			// Unlike in SetGridByVoucherType, a missing session entry falls back to the field here
			// instead of throwing.
			this.tabStockMpSelected = GetSessionValue("tabStockMpSelected") ?? this.tabStockMpSelected;

			//更新票据类型下拉框选中状态
			RefComboBox refComboxBox = this.getRefVoucherType();
			saleOrderAndPurchaseVoucherTypeValue = GetSessionValue("saleOrderAndPurchaseVoucherTypeValue");


			// The combo name only decides which stored selection is updated. The grid to bind
			// comes from gridName.
			switch (comboBoxName)
			{
				case "combSaleVoucherType":
					saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectName"] = selectedName;
					saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectValue"] = selectedValue;
					break;
				case "combPurchaseVoucherType":
					saleOrderAndPurchaseVoucherTypeValue["purchaseSelectValue"] = selectedValue;
					saleOrderAndPurchaseVoucherTypeValue["purchaseSelectName"] = selectedName;
					break;
				default:
					tabs = GetQuaryParameters("tabs");
					string comboBoxPreFlag = tabs["tab"].ToString().Replace("tab", "").Replace("Voucher", "").Replace("Infor", "").Replace("Info", "");
					if (comboBoxName.Equals("combProductVoucherType"))
					{
						if (tabStockMpSelected.ContainsKey("selectedName"))
						{
							this.tabStockMpSelected["selectedName"] = selectedName;
						}
						else
						{
							this.tabStockMpSelected.Add("selectedName", selectedName);
						}
						if (tabStockMpSelected.ContainsKey("selectedValue"))
						{
							this.tabStockMpSelected["selectedValue"] = selectedValue;
						}
						else
						{
							this.tabStockMpSelected.Add("selectedValue", selectedValue);
						}

					}

					setVoucherTypeValue(comboBoxName, selectedName, selectedValue);

					break;
			}
			// The grid name picks the binder directly. For example, "gridSupplyInfo" gives
			// BindSupplyInfoGrid.
			string bindFunctionName = "Bind" + gridName.Replace("grid", "") + "Grid";
			Dictionary<string, object> queryParameters = GetQuaryParameters("queryParameters");
			// Returning here skips saving tabStockMpSelected and the sale and purchase dictionary.
			// A stock choice, however, has already been stored by setVoucherTypeValue.
			if (queryParameters == null || queryParameters.Count == 0)
			{
				return null;
			}

			SetSessionValue("tabStockMpSelected", tabStockMpSelected);
			SetSessionValue("saleOrderAndPurchaseVoucherTypeValue", saleOrderAndPurchaseVoucherTypeValue);
			// A gridName with no matching public binder, for example gridFoo giving BindFooGrid,
			// makes GetMethod return null, and the call then throws a NullReferenceException.
			return this.GetType().GetMethod(bindFunctionName).Invoke(this, new object[] { selectedValue, queryParameters, pageSize, pageIndex - 1, false }) as object[];
		}

		/// <summary>
		/// Keeps a stock combo and the session dictionary in step: the value goes under the combo
		/// ID and the display text under the ID with Name appended. An unknown combo name changes
		/// nothing, but the dictionary is still written back.
		/// </summary>
		public void setVoucherTypeValue(string comboBoxName, string selectedName, string selectedValue)
		{
			this.voucherTypeSelectValue = GetSessionValue("voucherTypeSelectValue");
			if (this.voucherTypeSelectValue == null)
			{
				this.voucherTypeSelectValue = new Dictionary<string, string>();
			}
			switch (comboBoxName)
			{
				case "combSupplyVoucherType":
					this.voucherTypeSelectValue["combSupplyVoucherType"] = selectedValue;
					this.voucherTypeSelectValue["combSupplyVoucherTypeName"] = selectedName;
					this.supplyVoucherType.Text = selectedName;
					this.supplyVoucherType.Value = selectedValue;
					break;
				case "combOtherStockVoucherType":
					this.voucherTypeSelectValue["combOtherStockVoucherType"] = selectedValue;
					this.voucherTypeSelectValue["combOtherStockVoucherTypeName"] = selectedName;
					this.otherStockVoucherType.Text = selectedName;
					this.otherStockVoucherType.Value = selectedValue;
					break;
				case "combProductVoucherType":
					this.voucherTypeSelectValue["combProductVoucherType"] = selectedValue;
					this.voucherTypeSelectValue["combProductVoucherTypeName"] = selectedName;
					this.productVoucherType.Text = selectedName;
					this.productVoucherType.Value = selectedValue;
					break;
                case "combConsignVoucherType":
                    this.voucherTypeSelectValue["combConsignVoucherTypeName"] = selectedName;
                    this.voucherTypeSelectValue["combConsignVoucherType"] = selectedValue;
                    this.consignVoucherType.Text = selectedName;
                    this.consignVoucherType.Value = selectedValue;
                    break;
                case "combConsignIssuanceVoucherType":
                    this.voucherTypeSelectValue["combConsignIssuanceVoucherType"] = selectedValue;
                    this.voucherTypeSelectValue["combConsignIssuanceVoucherTypeName"] = selectedName;
                    this.consignIssuanceVoucherType.Text = selectedName;
                    this.consignIssuanceVoucherType.Value = selectedValue;
                    break;
            }
            SetSessionValue("voucherTypeSelectValue", this.voucherTypeSelectValue);
		}

        /// <summary>
        /// 设置界面查询选项
        /// </summary>
        private void InitSearchFilter()
        {
            // Clearing the stored query means nothing is bound until a node click stores new
            // parameters.
            contexSession["queryParameters"] = null;
            // The search plan is read before branching because the extended branch takes its
            // option flags from it.
            SearchPlanInfo searchPlanInfo = searchService.GetCurrentSearchPlan("SA_SaleOrderTraceRpt", SearchStyle.ExtendedSearchStyle, this.UserID);
            string fromSourceName = contexSession["FromSourceName"] == null ? "" : contexSession["FromSourceName"].ToString();
            string customerId = contexSession["CustomerId"] == null ? "" : contexSession["CustomerId"].ToString();

            // When the page is opened from the customer centre, the quick search is limited to
            // this month's orders for that customer, and closed vouchers are included.
            if (fromSourceName.Length > 0 && fromSourceName == "CustomerCentre")
            {
                // Customer-centre entry uses the quick-search plan. Other entry uses the extended
                // plan and reads its option flags.
                this.SearchOql = searchService.GetCurrentSearchPlanSQLWhere("SA_SaleOrderTraceRpt", SearchStyle.QuickSearchStyle);
                // These are the first and last day of the current month. On the 15th of March,
                // beginMonth is 1 March and endMonth is 31 March. AddMonths(1) followed by
                // subtracting that date's day number gives the last day of this month.
                string beginMonth = TPDateTime.ToString(DateTime.Now.AddDays(-DateTime.Now.Day + 1), TPDateTime.ToStringStyle.Date);
                string endMonth = TPDateTime.ToString(DateTime.Now.AddMonths(1).AddDays(-DateTime.Now.AddMonths(1).Day), TPDateTime.ToStringStyle.Date);
                // Both date bounds here are strict comparisons.
                this.SearchOql += " and SaleOrder.VoucherDate > '" + beginMonth + "' and SaleOrder.VoucherDate < '" + endMonth + "'";
                // An empty CustomerId leaves out the customer condition, so the month filter then
                // applies to all customers.
                if (!string.IsNullOrEmpty(customerId))
                {
                    // Single quotes are doubled because the customer ID is concatenated into the
                    // OQL text.
                    this.SearchOql += " and SaleOrder.idcustomer='" + customerId.Replace("'", "''") + "' ";
                }
                // Customer-centre entry always includes closed vouchers, so the VoucherState
                // condition at the end is skipped.
                contexSession["ContainCloseVoucherState"] = true;
                contexSession["IsLaborCost"] = "01";
            }
            else
            {
                this.SearchOql = searchService.GetCurrentSearchPlanSQLWhere("SA_SaleOrderTraceRpt", SearchStyle.ExtendedSearchStyle);

                // Each flag takes BeginValue, or BeginText when BeginValue is empty, and is true
                // only when that text is "1". A null plan item leaves the stored session value
                // unchanged.
                SearchPlanItem containUnAuditVoucherState = searchPlanInfo.SearchPlanItems["ContainUnAuditVoucherState"];
                if (containUnAuditVoucherState != null)
                    contexSession["ContainUnAuditVoucherState"] = Convert.ToBoolean((containUnAuditVoucherState.BeginValue == "" ? containUnAuditVoucherState.BeginText : containUnAuditVoucherState.BeginValue) == "1" ? true : false);
                SearchPlanItem containCloseVoucherState = searchPlanInfo.SearchPlanItems["ContainCloseVoucherState"];
                if (containCloseVoucherState != null)
                    contexSession["ContainCloseVoucherState"] = Convert.ToBoolean((containCloseVoucherState.BeginValue == "" ? containCloseVoucherState.BeginText : containCloseVoucherState.BeginValue) == "1" ? true : false);

                SearchPlanItem isLaborCost = searchPlanInfo.SearchPlanItems["IsLaborCost"];
                if (isLaborCost != null)
                    contexSession["IsLaborCost"] = Convert.ToString(isLaborCost.BeginValue);
                else
                    contexSession["IsLaborCost"] = "01";
            }

            // When closed vouchers are not requested, sale orders with VoucherState 231 are
            // filtered out.
            if (!ContainCloseVoucherState)
            {
                this.SearchOql += " and SaleOrder.VoucherState<>'231'";
            }
        }


		/// <summary>
		/// 出现异常的处理
		/// </summary>
		/// <param name="e"></param>
		protected void HandleException(Exception e)
		{
			// The factory picks a handler for the exception, and that handler then acts on this
			// page.
			Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
		}

        /// <summary>
        /// Builds the query parameters for one tree node, stores them in the session and binds the
        /// selected tabs with them. Later paging and AJAX calls reuse these parameters until the
        /// next node click.
        /// </summary>
        private void  TreeViewNodeClick(string nodeValue) {
            // The node value has the form "Type|Id", for example "SaleOrder|123". A value without
            // '|' throws when index 1 is read.
            string nodeType = nodeValue.Split('|')[0];
            string nodeId = nodeValue.Split('|')[1];
			
			// A new dictionary is built for each click, so options from an earlier node do not
			// carry over.
			Dictionary<string, object> queryParameters = new Dictionary<string, object>();


			string treeWhereOql = string.Empty;
            // FromSourceName and CustomerId are read from the session on each click. They are the
            // same entries that InitSearchFilter uses.
            string fromSourceName = contexSession["FromSourceName"] == null ? "" : contexSession["FromSourceName"].ToString();
            string customerId = contexSession["CustomerId"] == null ? "" : contexSession["CustomerId"].ToString();
            //获取当前查询的OQL语句 
            if (fromSourceName.Length > 0 && fromSourceName == "CustomerCentre")
            {
                // Customer-centre entry limits the quick-search plan to this month and, when one
                // is stored, to the customer. Other entry uses the extended plan, with the
                // marketing-organ condition added below.
                treeWhereOql = searchService.GetCurrentSearchPlanSQLWhere("SA_SaleOrderTraceRpt", SearchStyle.QuickSearchStyle);
                string beginMonth = TPDateTime.ToString(DateTime.Now.AddDays(-DateTime.Now.Day + 1), TPDateTime.ToStringStyle.Date);
                string endMonth = TPDateTime.ToString(DateTime.Now.AddMonths(1).AddDays(-DateTime.Now.AddMonths(1).Day), TPDateTime.ToStringStyle.Date);
                // Here the end bound includes the whole last day by adding 23:59:59 and using <=.
                treeWhereOql += " and SaleOrder.VoucherDate >= '" + beginMonth + "' and SaleOrder.VoucherDate <= '" + endMonth + " 23:59:59' ";
                if (!string.IsNullOrEmpty(customerId))
                {
                    treeWhereOql += " and SaleOrder.idcustomer='" + customerId.Replace("'", "''") + "' ";
                }
            }
            else
            {
                treeWhereOql = searchService.GetCurrentSearchPlanSQLWhere("SA_SaleOrderTraceRpt", SearchStyle.ExtendedSearchStyle);
            }

            // The marketing-organ condition uses user.UserID, so user must already be set.
            // Page_Load sets it before calling this method.
            if (fromSourceName.Length <= 0 || fromSourceName != "CustomerCentre")
            {
                //Where条件后，附加营销机构条件。
                treeWhereOql = GetChildMarketingOrganSql("SaleOrder.IdmarketingOrgan", treeWhereOql, searchService.GetCurrentSearchPlan("SA_SaleOrderTraceRpt", SearchStyle.ExtendedSearchStyle, user.UserID));
            }
            //单据组件点击制单标签下单据。
            if (contexSession["BingData"] != null && (bool)contexSession["BingData"] && !(bool)contexSession["IsPostBack"])
            {
                // For a voucher-component request, the whole where-clause is replaced by 1=1, so
                // none of the search plan conditions are sent.
                treeWhereOql = "1=1"; 
            }

            queryParameters.Add("TreeNodeType", nodeType);
            queryParameters.Add("ID", nodeId);
            queryParameters.Add("TreeWhereOql", treeWhereOql);
            // IsLaborCost is added in every case, using the default from the IsLaborCost property
            // when nothing is stored.
            queryParameters.Add("IsLaborCost", IsLaborCost);
            // ContainsUnAudit and ContainsClose are added only when their option is on, and are
            // left out otherwise.
            if(ContainUnAuditVoucherState)
                queryParameters.Add("ContainsUnAudit", "true");
            if (ContainCloseVoucherState)
            {
                queryParameters.Add("ContainsClose", "true");
            }

            // The parameters are stored so that later paging and AJAX calls rebind with the same
            // node and filters.
            contexSession["queryParameters"] = queryParameters;//查询参数

            // BindGrid runs with the new parameters right after they are stored.
            BindGrid(queryParameters);
        }
        /// <summary>
        /// 在查询条件后附加营销机构条件。
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="where"></param>
        /// <param name="searchPlanInfo"></param>
        /// <returns></returns>
        public static string GetChildMarketingOrganSql(string fieldName, string where, SearchPlanInfo searchPlanInfo)
        {
            // A new service is fetched from the factory here, because a static method cannot use
            // the page's saleOrderTraceToolService field.
            return (ServiceFactory.getService() as ISaleOrderTraceToolService).GetChildMarketingOrganSql(fieldName, where, searchPlanInfo);

        }

        #region aop方法 票据类型改变

        /// <summary>
        /// 票据类型改变异步操作
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public object[] TypeChanged(object e)
        {
            string[] columns = new string[] { };
            if (e != null)
                columns = e.ToString().Split(':');
            string[] newColumns = new string[] { };
            // A null argument leaves the array empty, so the method returns null.
            if (columns.Length == 0) return null;
            // The expected payload is
            // "VoucherTypeChanged:comboName#value#name#pageSize#pageIndex". Any other prefix
            // returns null. A missing part, or a size or index that is not numeric, throws.
            if (columns[0] == "VoucherTypeChanged")
            {
                // For example, VoucherTypeChanged:combSaleVoucherType#1#All#10#1 stores the name
                // All with an empty value as the sale choice, and then binds the first ten sale
                // vouchers at index 0.
                newColumns = columns[1].Split('#');
                return SetGridByVoucherType(newColumns[0], newColumns[1], newColumns[2], Int32.Parse(newColumns[3]), Int32.Parse(newColumns[4]));
            }

            // Any prefix other than VoucherTypeChanged returns null without touching the session.
            return null;
        }
        #endregion

        #region 懒加载

        /// <summary>
        /// 异步加载表格数据
        /// </summary>
        /// <param name="gridName"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public object[] LoadLazyData(string gridName, object e)
        {
            // The session is opened read-write because LoadLazyGrid stores the updated selections.
            string[] columns = new string[] { };
            if (e != null)
                columns = e.ToString().Split(':');
            string[] newColumns = new string[] { };
            if (columns.Length == 0) return null;
            // This uses the same payload format as TypeChanged:
            // "VoucherTypeChanged:comboName#value#name#pageSize#pageIndex".
            if (columns[0] == "VoucherTypeChanged")
            {
                // For example, gridName gridSupplyInfo with
                // VoucherTypeChanged:combSupplyVoucherType#1#All#20#2 stores the name All with an
                // empty value for supply. It then binds BindSupplyInfoGrid with 20 rows at
                // zero-based page 1.
                newColumns = columns[1].Split('#');
                return LoadLazyGrid(gridName, newColumns[0], newColumns[1], newColumns[2], Int32.Parse(newColumns[3]), Int32.Parse(newColumns[4]));
            }

            return null;
        }

        #endregion

        #region Aop封装
		/// <summary>
		/// 设置相应的表A
		/// </summary>
		/// <param name="columnSetName"></param>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public string SetGridByColumnSet(string columnSetName)
		{
            // This flag tells the next Page_Load that the request came from the column-set AJAX
            // call. That load then reuses the event type and node value stored earlier instead of
            // the query string.
            contexSession["IsAjaxRquest"] = true;
            // tabs must be in the session. The result is the stored tab ID for the strip that owns
            // the named grid.
            tabs = GetQuaryParameters("tabs");
			// The column-set name is expected in the form "SaleOrderTraceRpt-<Grid>". A name
			// without '-' throws here.
			string tabName = columnSetName.Split('-')[1];
            // For example, SaleOrderTraceRpt-SupplyVoucher gives SupplyVoucher, which names
            // neither Sale nor Purchase, so tabs["ST"] is returned.
            if (tabName.Contains("Sale") || tabName.Contains("Purchase"))
            {
				return tabs["SaAndPu"].ToString();
            }
            return tabs["ST"].ToString(); ;
         }

        /// <summary>
        /// tab切换
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
		public List<object> TabTypeChanged(object e)
		{

			// e is the tab ID sent by the client, such as tabSupplyInfo. A null argument throws on
			// ToString.
			return SetVoucherTypeByTabGroup(e.ToString());
		}
		#endregion

		#region 销售信息表格数据

		/// <summary>
		/// 获取销售信息表格数据
		/// </summary>
		[AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
		public DataTable GetTable()
		{
			// This page uses the sale-info grid's sort order, but takes its page size from the
			// sale-voucher grid.
			Dictionary<string, object> queryParameters = (contexSession["queryParameters"] as Dictionary<string, object>);
			// Returns the raw table for the first page. No grid or pager is bound or stored here.
			thisGridSaleInfo = GetObjectFromSession(saleInfoID) as TongGrid;
			thisGridSaleInfoPager = GetObjectFromSession(saleInfoPagerID) as GridPager;

			int totalPage;
			int totalCount;
			
			return saleOrderTraceToolService.FindSaleInfor(queryParameters, GetGridPageSize(GetObjectFromSession(saleVoucherID) as TongGrid), 0, out totalPage, out totalCount, GetOrderFields(thisGridSaleInfo)); 

		}
		#endregion

		#region

		/// <summary>
		/// Maps a grid ID to its thisGrid* field, which SetAllValue or a binder filled from the
		/// session. An unknown ID gives a new empty grid.
		/// </summary>
		public TongGrid GetGridByGridName(string gridName)
		{
			TongGrid thisGrid = new TongGrid();
			switch (gridName)
			{
				case "gridSaleInfo":
					thisGrid = thisGridSaleInfo;
					break;
				case "gridSaleVoucher":
					thisGrid = thisGridSaleVoucher;
					break;
				case "gridPurchaseInfo":
					thisGrid = thisGridPurchaseInfo;
					break;
				case "gridPurchaseVoucher":
					thisGrid = thisGridPurchaseVoucher;
					break;
				case "gridProductInfo":
					thisGrid = thisGridProductInfo;
					break;
				case "gridProductVoucher":
					thisGrid = thisGridProductVoucher;
					break;
				case "gridSupplyInfo":
					thisGrid = thisGridSupplyInfo;
					break;
				case "gridSupplyVoucher":
					thisGrid = thisGridSupplyVoucher;
					break;
				case "gridOtherStockInfo":
					thisGrid = thisGridOtherStockInfo;
					break;
				case "gridOtherStockVoucher":
					thisGrid = thisGridOtherStockVoucher;
					break;
                case "gridConsignInfo":
                    thisGrid = thisGridConsignInfo;
                    break;
                case "gridConsignVoucher":
                    thisGrid = thisGridConsignVoucher;
                    break;
                case "gridConsignIssuanceInfo":
                    thisGrid = thisGridConsignIssuanceInfo;
                    break;
                case "gridConsignIssuanceVoucher":
                    thisGrid = thisGridConsignIssuanceVoucher;
                    break;

            }
			return thisGrid;
		}

		/// <summary>
		/// Maps a tab ID to its tab field. An unknown ID gives a new Tab that belongs to neither
		/// strip.
		/// </summary>
		public Tab GetTabByTabId(String tabId)
		{
			Tab thisTab = new Tab();
			switch (tabId)
			{
				case "tabSaleInfo":
					thisTab = tabSaleInfo;
					break;
				case "tabSaleVoucher":
					thisTab = tabSaleVoucher;
					break;
				case "tabPurchaseInfo":
					thisTab = tabPurchaseInfo;
					break;
				case "tabPurchaseVoucher":
					thisTab = tabPurchaseVoucher;
					break;
				case "tabProductInfo":
					thisTab = tabProductInfo;
					break;
				case "tabProductVoucher":
					thisTab = tabProductVoucher;
					break;
				case "tabSupplyInfo":
					thisTab = tabSupplyInfo;
					break;
				case "tabSupplyVoucher":
					thisTab = tabSupplyVoucher;
					break;
				case "tabOtherStockInfo":
					thisTab = tabOtherStockInfo;
					break;
				case "tabOtherStockVoucher":
					thisTab = tabOtherStockVoucher;
					break;
                case "tabConsignInfo":
                    thisTab = tabConsignInfo;
                    break;
                case "tabConsignVoucher":
                    thisTab = tabConsignVoucher;
                    break;
                case "tabConsignIssuanceInfo":
                    thisTab = tabConsignIssuanceInfo;
                    break;
                case "tabConsignIssuanceVoucher":
                    thisTab = tabConsignIssuanceVoucher;
                    break;
            }
			return thisTab;
		}



		/// <summary>
		/// Maps a combo ID, or a tab ID through the default branch, to a working combo. The new
		/// combo returned for an unmatched name has a null ID, which callers test before restoring
		/// a stored selection.
		/// </summary>
		public RefComboBox getRefComBox(string name)
		{
			RefComboBox refComBox = new RefComboBox();
			switch (name)
			{
				case "combSupplyVoucherType":
					refComBox = this.supplyVoucherType;
					break;
				case "combOtherStockVoucherType":
					refComBox = this.otherStockVoucherType;
					break;
				case "combProductVoucherType":
					refComBox = this.productVoucherType;
					break;
                case "combConsignVoucherType":
                    refComBox = this.consignVoucherType;
                    break;
                case "combConsignIssuanceVoucherType":
                    refComBox = this.combConsignIssuanceVoucherType;
                    break;

                // Names outside the known combo IDs, such as tab IDs, are matched by substring.
                // For example, "tabOtherStockInfo" gives the other-stock combo and
                // "tabProductInfo" gives the product combo. Anything else gets a new combo with a
                // null ID.
                default:
					// Lower-casing makes the match case-insensitive, and "other" is tested before
					// "product".
					if (name.ToLower().Contains("other"))
					{
						refComBox = this.otherStockVoucherType;
					}
					else if (name.ToLower().Contains("product"))
					{
						refComBox = this.productVoucherType;
					}
					break;
			}
			return refComBox;
		}

		/// <summary>
		/// Serves any object-valued dictionary kept in the session, such as queryParameters and
		/// tabs.
		/// </summary>
		public Dictionary<string, object> GetQuaryParameters(string key)
		{
			Dictionary<string, object> queryParameters = new Dictionary<string, object>();
			// This returns null, not an empty dictionary, when the key is absent or holds another
			// type.
			queryParameters = contexSession[key] as Dictionary<string, object>;
			return queryParameters;
		}

		/// <summary>
		/// Serves the string dictionaries tabStockMpSelected, voucherTypeSelectValue and
		/// saleOrderAndPurchaseVoucherTypeValue.
		/// </summary>
		public Dictionary<string, string> GetSessionValue(string key)
		{
            Dictionary<string, string> value = new Dictionary<string, string>();
			// This returns null when the key is absent or does not hold a string dictionary.
			value = this.contexSession[key] as Dictionary<string, string>;
			return value;
		}
		/// <summary>
		/// A null value makes later GetSessionValue calls return null. Page_Load relies on this to
		/// reset the stored selections on a node click or refresh.
		/// </summary>
		public void SetSessionValue(string key, Dictionary<string, string> value)
		{
			this.contexSession[key] = value;
		}

		/// <summary>
		/// Rebuilds the session defaults after a node click or report refresh: All for sale and
		/// purchase, the default tabs, and All for the default stock combo. After a column-set AJAX
		/// call, it also restores the stored selections and tabs.
		/// </summary>
		public void InitSessions()
		{
			this.saleOrderAndPurchaseVoucherTypeValue = GetSessionValue("saleOrderAndPurchaseVoucherTypeValue");
			if (this.saleOrderAndPurchaseVoucherTypeValue == null)
			{
				saleOrderAndPurchaseVoucherTypeValue = new Dictionary<string, string>();
			}
			if (!saleOrderAndPurchaseVoucherTypeValue.ContainsKey("purchaseSelectValue"))
			{
				// The value and name are added as a pair, so later reads of either key succeed.
				saleOrderAndPurchaseVoucherTypeValue.Add("purchaseSelectValue", "1");
				saleOrderAndPurchaseVoucherTypeValue.Add("purchaseSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
			}
			if (!saleOrderAndPurchaseVoucherTypeValue.ContainsKey("saleOrderSelectValue"))
			{
				saleOrderAndPurchaseVoucherTypeValue.Add("saleOrderSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
				saleOrderAndPurchaseVoucherTypeValue.Add("saleOrderSelectValue", "1");
			}
			SetSessionValue("saleOrderAndPurchaseVoucherTypeValue", saleOrderAndPurchaseVoucherTypeValue);

			// The working tabs and tabStockMpSelected dictionaries are read and given defaults in
			// the same way as in InitComBox.
			tabs = GetQuaryParameters("tabs");
			this.tabStockMpSelected = GetSessionValue("tabStockMpSelected");
			//当鼠标悬浮时，初始化缓存
			if (tabStockMpSelected == null)
				tabStockMpSelected = new Dictionary<string, string>();
			if (tabs == null)
				tabs = new Dictionary<string, object>();
			if (!tabs.ContainsKey("SaAndPu"))
				tabs.Add("SaAndPu", "tabSaleInfo");
			if (!tabs.ContainsKey("ST"))
				tabs.Add("ST", "tabProductInfo");

			AccountInfo accountInfo = Ufida.T.EAP.Aop.ServiceFactory.getService() as AccountInfo;
			var resultData1 = accountInfo.GetAccountInfo("SM", "Manufacture");
			// Without manufacturing, the stock area switches to the other-stock tab, and its combo
			// is reset to "All".
			if (!this.isManufacture)
			{
				tabProductInfo.Visible = false;
				tabProductVoucher.Visible = false;
				if (!tabStockMpSelected.ContainsKey("tabStockMpSelected"))
					tabStockMpSelected["tabStockMpSelected"] = "tabOtherStockInfo";

                this.otherStockVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";
				tabs["ST"] = "tabOtherStockInfo";
				// All is stored here as "1". The AJAX paths store it as an empty string, and the
				// restore code below shows an empty value as "1".
				setVoucherTypeValue("combOtherStockVoucherType", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
			}
			else
			{
				// Manufacturing accounts show the product combo and reset its stored choice to
				// All.
				this.productVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";
				if (!tabStockMpSelected.ContainsKey("tabStockMpSelected"))
					tabStockMpSelected["tabStockMpSelected"] = "tabProductInfo";
				setVoucherTypeValue("combProductVoucherType", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
			}

            // This cast assumes that Page_Load has already stored the flag as a bool.
            if ((bool)contexSession["IsAjaxRquest"])
			{
                //与ajax 事件中中保持相同
                this.saleOrderAndPurchaseVoucherTypeValue = GetSessionValue("saleOrderAndPurchaseVoucherTypeValue");
                if (this.saleOrderAndPurchaseVoucherTypeValue == null)
                {
                    saleOrderAndPurchaseVoucherTypeValue = new Dictionary<string, string>();
                }
                 
                // The stock combo is found from the stored tab or combo key, and its saved name
                // and value are put back. An empty saved value is shown as "All".
                RefComboBox refComBox = this.getRefComBox(this.tabStockMpSelected["tabStockMpSelected"]);
                // The four sale and purchase keys are indexed directly. They are present because
                // this method added them above.
                this.combSaleVoucherType.Text = saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectName"];
                this.combSaleVoucherType.Value = (saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectValue"] == "" ? "1" : saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectValue"]);

                this.combPurchaseVoucherType.Text = saleOrderAndPurchaseVoucherTypeValue["purchaseSelectName"];
                this.combPurchaseVoucherType.Value = (saleOrderAndPurchaseVoucherTypeValue["purchaseSelectValue"] == "" ? "1" : saleOrderAndPurchaseVoucherTypeValue["purchaseSelectValue"]);

                // A null ID means no combo matched the key. In that case the stored selection is
                // not restored.
                if (refComBox.ID != null)
                {
                    try
                    {
                        voucherTypeSelectValue = GetSessionValue("voucherTypeSelectValue");
                        // A missing Name or value key throws into the catch, which falls back to
                        // All.
                        refComBox.Text = voucherTypeSelectValue[refComBox.ID + "Name"];
                        refComBox.Value = (voucherTypeSelectValue[refComBox.ID] == "" ? "1" : voucherTypeSelectValue[refComBox.ID]);
                    }
                    catch (Exception ex)
                    {
                        refComBox.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
                        refComBox.Value = "1";
                    }
                }
                // All stock combos are hidden, and then the one for the stored tab or combo key is
                // shown again by clearing its Display style.
                setAllComBoxVisableFalse();
                refComBox.Visible = true;
                this.getRefComBox(this.tabStockMpSelected["tabStockMpSelected"]).Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";

                
			}

            //选中对应的tab标签
            if ((bool)contexSession["IsAjaxRquest"])
            {
                tabs = GetQuaryParameters("tabs");
                this.tabSaleInfo = GetTabByTabId(tabs["SaAndPu"].ToString());
                Tab tabS = new Tab();
                // Here a non-manufacturing account takes the stock tab from tabs["tab"], and a
                // manufacturing one takes it from tabs["ST"].
                if (!isManufacture)
                {
                    tabS = GetTabByTabId(tabs["tab"].ToString());
                }
                else
                {
                    tabS = GetTabByTabId(tabs["ST"].ToString());
                }
                tabS.Selected = true;
                tabS.PageView.Selected = true;
            }
            else
            {
                tabProductInfo.Selected = true;
                tabProductInfo.PageView.Selected = true;
            }
            tabSaleInfo.Selected = true;
            tabSaleInfo.PageView.Selected = true;

            #region 8.0
			// The working dictionary is replaced by the session copy before the final store. A
			// default of tabOtherStockInfo is added at this point only when manufacturing is off.
			this.tabStockMpSelected = GetSessionValue("tabStockMpSelected");
			//当鼠标悬浮时，初始化缓存
			if (tabStockMpSelected == null)
				this.tabStockMpSelected = new Dictionary<string, string>();

			if (!isManufacture )
			{
				if (!tabStockMpSelected.ContainsKey("tabStockMpSelected"))
					tabStockMpSelected.Add("tabStockMpSelected", "tabOtherStockInfo");


                this.otherStockVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";
			}
			else
			{
				this.productVoucherType.Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";

			}
            #endregion

			

            contexSession["tabs"] = tabs;

            //当鼠标悬浮时，初始化缓存
            SetSessionValue("tabStockMpSelected", tabStockMpSelected);
		}


		/// <summary>
		/// Stores the grids and pagers, and then the combos with the default sale and purchase
		/// selections. These are the same two steps that Page_Load runs before SetAllValue.
		/// </summary>
		private void InitTypeAndGridAndGridPager()
		{
			this.SetGridAndGridPagerToSession();
			this.SetVoucherTypeToSession();
		}

		private void SetGridAndGridPagerToSession()
		{
			// Every grid and pager is stored under its own control ID, which is the key that
			// SetAllValue, the binders and PageIndexChanged read back. Each load overwrites the
			// stored objects with this request's controls.
			SetObjectToSession(this.gridPurchaseInfo.ID, this.gridPurchaseInfo);
			SetObjectToSession(this.gridPurchaseVoucher.ID, this.gridPurchaseVoucher);
			SetObjectToSession(this.gridPurchaseInfoPager.ID, this.gridPurchaseInfoPager);
			SetObjectToSession(this.gridPurchaseVoucherPager.ID, this.gridPurchaseVoucherPager);
			SetObjectToSession(this.gridSaleInfo.ID, this.gridSaleInfo);
			SetObjectToSession(this.gridSaleVoucher.ID, this.gridSaleVoucher);
			SetObjectToSession(this.gridSaleInfoPager.ID, this.gridSaleInfoPager);
			SetObjectToSession(this.gridSaleVoucherPager.ID, this.gridSaleVoucherPager);
			SetObjectToSession(this.gridOtherStockInfo.ID, this.gridOtherStockInfo);
			SetObjectToSession(this.gridOtherStockVoucher.ID, this.gridOtherStockVoucher);
			SetObjectToSession(this.gridOtherStockInfoPager.ID, this.gridOtherStockInfoPager);
			SetObjectToSession(this.gridOtherStockVoucherPager.ID, this.gridOtherStockVoucherPager);
			SetObjectToSession(this.gridProductInfo.ID, this.gridProductInfo);
			SetObjectToSession(this.gridProductVoucher.ID, this.gridProductVoucher);
			SetObjectToSession(this.gridProductInfoPager.ID, this.gridProductInfoPager);
			SetObjectToSession(this.gridProductVoucherPager.ID, this.gridProductVoucherPager);
			SetObjectToSession(this.gridSupplyInfo.ID, this.gridSupplyInfo);
			SetObjectToSession(this.gridSupplyVoucher.ID, this.gridSupplyVoucher);
			SetObjectToSession(this.gridSupplyInfoPager.ID, this.gridSupplyInfoPager);
			SetObjectToSession(this.gridSupplyVoucherPager.ID, this.gridSupplyVoucherPager);
            SetObjectToSession(this.gridConsignInfo.ID, this.gridConsignInfo);
            SetObjectToSession(this.gridConsignVoucher.ID, this.gridConsignVoucher);
            SetObjectToSession(this.gridConsignInfoPager.ID, this.gridConsignInfoPager);
            SetObjectToSession(this.gridConsignVoucherPager.ID, this.gridConsignVoucherPager);
            SetObjectToSession(this.gridConsignIssuanceInfo.ID, this.gridConsignIssuanceInfo);
            SetObjectToSession(this.gridConsignIssuanceVoucher.ID, this.gridConsignIssuanceVoucher);
            SetObjectToSession(this.gridConsignIssuanceInfoPager.ID, this.gridConsignIssuanceInfoPager);
            SetObjectToSession(this.gridConsignIssuanceVoucherPager.ID, this.gridConsignIssuanceVoucherPager);

        }

		private void SetVoucherTypeToSession()
		{
			// The five stock combo controls are stored under their IDs, where SetAllValue picks
			// them up as the working combo fields.
			SetObjectToSession(this.combOtherStockVoucherType.ID, this.combOtherStockVoucherType);
			SetObjectToSession(this.combProductVoucherType.ID, this.combProductVoucherType);
			SetObjectToSession(this.combSupplyVoucherType.ID, this.combSupplyVoucherType);
            SetObjectToSession(this.combConsignVoucherType.ID, this.combConsignVoucherType);
            SetObjectToSession(this.combConsignIssuanceVoucherType.ID, this.combConsignIssuanceVoucherType);

            // Missing sale or purchase selections default to All, stored as the value "1" together
            // with the All text.
            this.saleOrderAndPurchaseVoucherTypeValue = GetSessionValue("saleOrderAndPurchaseVoucherTypeValue");
			if (this.saleOrderAndPurchaseVoucherTypeValue == null)
			{
				saleOrderAndPurchaseVoucherTypeValue = new Dictionary<string, string>();
			}
			if (!saleOrderAndPurchaseVoucherTypeValue.ContainsKey("purchaseSelectValue"))
			{
				saleOrderAndPurchaseVoucherTypeValue.Add("purchaseSelectValue", "1");
				saleOrderAndPurchaseVoucherTypeValue.Add("purchaseSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
			}
			if (!saleOrderAndPurchaseVoucherTypeValue.ContainsKey("saleOrderSelectValue"))
			{
				saleOrderAndPurchaseVoucherTypeValue.Add("saleOrderSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
				saleOrderAndPurchaseVoucherTypeValue.Add("saleOrderSelectValue", "1");
			}
			// The dictionary is stored back even when nothing was added.
			SetSessionValue("saleOrderAndPurchaseVoucherTypeValue", saleOrderAndPurchaseVoucherTypeValue);
		}

		private void SetAllValue()
		{
			//采购、销售
			thisGridPurchaseInfo = GetObjectFromSession(this.gridPurchaseInfo.ID) as TongGrid;
			thisGridPurchaseVoucher = GetObjectFromSession(this.gridPurchaseVoucher.ID) as TongGrid;
			thisGridPurchaseInfoPager = GetObjectFromSession(this.gridPurchaseInfoPager.ID) as GridPager;
			thisGridPurchaseVoucherPager = GetObjectFromSession(this.gridPurchaseVoucherPager.ID) as GridPager;
			thisGridSaleInfo = GetObjectFromSession(this.gridSaleInfo.ID) as TongGrid;
			thisGridSaleVoucher = GetObjectFromSession(this.gridSaleVoucher.ID) as TongGrid;
			thisGridSaleInfoPager = GetObjectFromSession(this.gridSaleInfoPager.ID) as GridPager;
			thisGridSaleVoucherPager = GetObjectFromSession(this.gridSaleVoucherPager.ID) as GridPager;
			//库存
			thisGridOtherStockInfo = GetObjectFromSession(this.gridOtherStockInfo.ID) as TongGrid;
			thisGridOtherStockVoucher = GetObjectFromSession(this.gridOtherStockVoucher.ID) as TongGrid;
			thisGridOtherStockInfoPager = GetObjectFromSession(this.gridOtherStockInfoPager.ID) as GridPager;
			thisGridOtherStockVoucherPager = GetObjectFromSession(this.gridOtherStockVoucherPager.ID) as GridPager;
			thisGridProductInfo = GetObjectFromSession(this.gridProductInfo.ID) as TongGrid;
			thisGridProductVoucher = GetObjectFromSession(this.gridProductVoucher.ID) as TongGrid;
			thisGridProductInfoPager = GetObjectFromSession(this.gridProductInfoPager.ID) as GridPager;
			thisGridProductVoucherPager = GetObjectFromSession(this.gridProductVoucherPager.ID) as GridPager;
			thisGridSupplyInfo = GetObjectFromSession(this.gridSupplyInfo.ID) as TongGrid;
			thisGridSupplyVoucher = GetObjectFromSession(this.gridSupplyVoucher.ID) as TongGrid;
			thisGridSupplyInfoPager = GetObjectFromSession(this.gridSupplyInfoPager.ID) as GridPager;
			thisGridSupplyVoucherPager = GetObjectFromSession(this.gridSupplyVoucherPager.ID) as GridPager;
            thisGridConsignInfo = GetObjectFromSession(this.gridConsignInfo.ID) as TongGrid;
            thisGridConsignVoucher = GetObjectFromSession(this.gridConsignVoucher.ID) as TongGrid;
            thisGridConsignInfoPager = GetObjectFromSession(this.gridConsignInfoPager.ID) as GridPager;
            thisGridConsignVoucherPager = GetObjectFromSession(this.gridConsignVoucherPager.ID) as GridPager;
            thisGridConsignIssuanceInfo = GetObjectFromSession(this.gridConsignIssuanceInfo.ID) as TongGrid;
            thisGridConsignIssuanceVoucher = GetObjectFromSession(this.gridConsignIssuanceVoucher.ID) as TongGrid;
            thisGridConsignIssuanceInfoPager = GetObjectFromSession(this.gridConsignIssuanceInfoPager.ID) as GridPager;
            thisGridConsignIssuanceVoucherPager = GetObjectFromSession(this.gridConsignIssuanceVoucherPager.ID) as GridPager;
            //票据类型
            otherStockVoucherType = GetObjectFromSession(this.combOtherStockVoucherType.ID) as RefComboBox;
			productVoucherType = GetObjectFromSession(this.combProductVoucherType.ID) as RefComboBox;
			supplyVoucherType = GetObjectFromSession(this.combSupplyVoucherType.ID) as RefComboBox;
            consignIssuanceVoucherType = GetObjectFromSession(this.combConsignIssuanceVoucherType.ID) as RefComboBox;
            consignVoucherType = GetObjectFromSession(this.combConsignVoucherType.ID) as RefComboBox;
        }

		private void SetObjectToSession(string key, object value)
		{
			// This and the method below are thin wrappers over the session cache, keyed by control
			// ID for grids, pagers and combos.
			contexSession[key] = value;
		}
		private object GetObjectFromSession(string key)
		{
			return contexSession[key];
		}


		/// <summary>
		/// 根据缓存设置销售订单和采购订单票据状态。
		/// </summary>
		private void SetSaAndPuVoucherType()
		{
            // Puts the stored sale and purchase selections back on their combos, and then restores
            // and shows the stock combo named by tabStockMpSelected.
            saleOrderAndPurchaseVoucherTypeValue = GetSessionValue("saleOrderAndPurchaseVoucherTypeValue");
            if (saleOrderAndPurchaseVoucherTypeValue == null)
            {
                saleOrderAndPurchaseVoucherTypeValue = new Dictionary<string, string>();
            }

            //设置当前所处页面显示的票据类型控件
            RefComboBox refComBox = this.getRefComBox(tabStockMpSelected["tabStockMpSelected"]);

            // The four sale and purchase keys are indexed directly. An empty stored value is shown
            // as "1", the All item.
            this.combSaleVoucherType.Text = saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectName"];
            this.combSaleVoucherType.Value = (saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectValue"] == "" ? "1" : saleOrderAndPurchaseVoucherTypeValue["saleOrderSelectValue"]);

            this.combPurchaseVoucherType.Text = saleOrderAndPurchaseVoucherTypeValue["purchaseSelectName"];
            this.combPurchaseVoucherType.Value = (saleOrderAndPurchaseVoucherTypeValue["purchaseSelectValue"] == "" ? "1" : saleOrderAndPurchaseVoucherTypeValue["purchaseSelectValue"]);

            // A null ID means no stored stock combo matched. Only the sale and purchase combos are
            // restored in that case.
            if (refComBox.ID != null)
            {
                try
                {
					voucherTypeSelectValue = GetSessionValue("voucherTypeSelectValue");
                    // For example, for combProductVoucherType the text comes from
                    // combProductVoucherTypeName and the value comes from combProductVoucherType.
                    refComBox.Text = voucherTypeSelectValue[refComBox.ID + "Name"];
                    refComBox.Value = (voucherTypeSelectValue[refComBox.ID] == "" ? "1" : voucherTypeSelectValue[refComBox.ID]);
                }
                catch (Exception ex)
                {
                    // A missing stored pair, or a missing voucherTypeSelectValue, shows the combo
                    // as All.
                    refComBox.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
                    refComBox.Value = "1";
                }
            }
            setAllComBoxVisableFalse();
            refComBox.Visible = true;
            // The combo is looked up again with the same key, so that its Display style can be
            // cleared after all the combos were hidden.
            this.getRefComBox(this.tabStockMpSelected["tabStockMpSelected"]).Style[Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle.Display] = "";
        }

        /// <summary>
        /// 设置表格列链接
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="fieldNames"></param>
        /// <param name="jsFunctionName"></param>
        public static void SetLinkField(SmartGrid grid, string fieldNames, string jsFunctionName)
        {
            try
            {
                // Each name in the comma list is converted in turn, so
                // InventoryCode,InventoryName,InventorySpecification gives three conversions. Any
                // failure is rethrown as the generic exception below.
                foreach (var fieldName in fieldNames.Split(','))
                {
                    SmartGridColumnConvertToLinkColumn(grid, fieldName, jsFunctionName);
                }
            }
            catch
            {
                // Any failure during conversion is reported as this single generic exception, and
                // the original error is dropped.
                throw new Exception("SCMHelper->SetLinkField(SmartGrid grid, string fieldNames, string jsFunctionName)方法出现异常!");
            }
        }


        /// <summary>
        /// 根据字段名修改smart列为link
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="fieldName"></param>
        /// <param name="jsFunctionName"></param>
        private static void SmartGridColumnConvertToLinkColumn(SmartGrid grid, string fieldName, string jsFunctionName)
        {
            int colIndex;
            // A field that is not found leaves the grid unchanged.
            var smartColumn = GetColumn(grid, fieldName, out colIndex);
            if (smartColumn == null)
                return;

            // The new column is built from the old column's properties before the old column is
            // removed.
            LinkColumn linkColumn = SmartGridColumnConvertToLinkColumn(smartColumn, jsFunctionName);
            // If the column was found, its index is below Count, so it is replaced in place and
            // keeps its position.
            if (grid.Columns.Count < colIndex)
            {
                grid.Columns.Add(linkColumn);
            }
            else
            {
                grid.Columns.RemoveAt(colIndex);
                grid.Columns.AddAt(colIndex, linkColumn);
            }
        }


        /// <summary>
        /// 将SmartGridColumn转为LinkColumn
        /// </summary>
        /// <param name="smartColumn"></param>
        /// <param name="jsFunctionName"></param>
        /// <returns></returns>
        private static LinkColumn SmartGridColumnConvertToLinkColumn(SmartGridColumn smartColumn, string jsFunctionName)
        {
            // A new LinkColumn is filled from the source column, and the source column itself is
            // not changed.
            var newLinkColumn = new LinkColumn();

            // Every public property with the same name is copied, so the link column keeps the
            // caption, width, binding and similar settings of the column it replaces.
            var properties = smartColumn.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);

            // Both property lists are read once, and each source property is compared by name with
            // every target property.
            var linkColumnProperties = newLinkColumn.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
            foreach (var property in properties)
            {
                foreach (var linkColumnProperty in linkColumnProperties)
                {
                    if (linkColumnProperty.Name == property.Name)
                    {
                        // Names are compared exactly, so only properties with identical names are
                        // copied. A target property without a setter makes SetValue throw, and
                        // SetLinkField turns that into its generic exception.
                        linkColumnProperty.SetValue(newLinkColumn, property.GetValue(smartColumn, null), null);
                    }
                }
            }

            // EditMode and ColumnType are set after the copy, so they override the copied values.
            newLinkColumn.EditMode = EditMode.Unlock;
            newLinkColumn.ColumnType = "LinkColumn";
            // A blank function name leaves any copied OnClientClick in place.
            if (!string.IsNullOrWhiteSpace(jsFunctionName))
                newLinkColumn.OnClientClick = jsFunctionName;

            return newLinkColumn;
        }


        /// <summary>
        /// 按字段名称确定列
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="fieldName"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        private static SmartGridColumn GetColumn(SmartGrid grid, string fieldName, out int colIndex)
        {
            int colNum = 0;
            colNum = 0;
            // The loop stops at the first match or after the last column.
            while (colNum < grid.Columns.Count)
            {
                // Matching is by exact, case-sensitive ColumnName, and the first match wins.
                if (grid.Columns[colNum].ColumnName == fieldName)
                    break;
                colNum++;
            }
            // When the field is not found, colIndex ends up equal to the column count and null is
            // returned.
            colIndex = colNum;
            if (colNum >= grid.Columns.Count)
                return null;

            return grid.Columns[colNum];
        }
        #endregion

        /// <summary>
        /// These are working references to the grids and pagers, set by SetAllValue and by each
        /// binder from the session. The binders and GetGridByGridName use these references instead
        /// of the control fields at the top.
        /// </summary>
        Ufida.T.BAP.Web.UIControl.GridPager thisGridPurchaseInfoPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridPurchaseVoucherPager;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridPurchaseInfo;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridPurchaseVoucher;
        //销售

        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridSaleInfo;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridSaleVoucher;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridSaleInfoPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridSaleVoucherPager;

        //仓库

        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridOtherStockInfo;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridOtherStockVoucher;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridProductInfo;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridProductVoucher;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridSupplyInfo;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridSupplyVoucher;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridConsignInfo;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridConsignVoucher;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridConsignIssuanceInfo;
        Ufida.T.EAP.WebControls.Grid.TongGrid thisGridConsignIssuanceVoucher;

        /// <summary>
        /// The stock pager references are set in the same way as the grid references above.
        /// </summary>
        Ufida.T.BAP.Web.UIControl.GridPager thisGridOtherStockInfoPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridOtherStockVoucherPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridProductInfoPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridProductVoucherPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridSupplyInfoPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridSupplyVoucherPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridConsignInfoPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridConsignVoucherPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridConsignIssuanceInfoPager;
        Ufida.T.BAP.Web.UIControl.GridPager thisGridConsignIssuanceVoucherPager;


        /// <summary>
        /// 用来存储和界面tabStripMapStand的缓存态，实现界面控件（包括pager和grid，维护一份缓存里面，页面加载的时候，取出缓存中的key值，动态加载控件
        /// </summary>
        Dictionary<string,string> tabStockMpSelected = new Dictionary<string, string>();

		/// <summary>
		/// 用来存储界面隐藏票据类型的缓存态，初始为对应表默认值。
		/// </summary>
		Dictionary<string, string> voucherTypeSelectValue = new Dictionary<string, string>();

		/// <summary>
		/// 存储销售订单和采购订单界面票据类型选择的值
		/// </summary>
		Dictionary<string, string> saleOrderAndPurchaseVoucherTypeValue = new Dictionary<string, string>();

		/// <summary>
		/// Tab对应地tabpage状态标识。销售、采购；其它收发、调拨单、产品出入库单、产品完工单、委外出入库单、委托加工
		/// </summary>
		Dictionary<string, object> tabs = new Dictionary<string, object>();

        /// <summary>
        /// 
        /// </summary>
        string saleVoucherID = "gridSaleVoucher";

        /// <summary>
        /// 
        /// </summary>
        string saleInfoID = "gridSaleInfo";

        /// <summary>
        /// 
        /// </summary>
        string saleVoucherPagerID = "gridSaleVoucherPager";

        /// <summary>
        /// 
        /// </summary>
        string saleInfoPagerID = "gridSaleInfoPager";

        /// <summary>
        /// 
        /// </summary>
        string purchaseInfoID = "gridPurchaseInfo";

        /// <summary>
        /// 
        /// </summary>
        string purchaseInfoPagerID = "gridPurchaseInfoPager";

       /// <summary>
       /// 
       /// </summary>
        string purchaseVoucherID = "gridPurchaseVoucher";

        /// <summary>
        /// 
        /// </summary>
        string purchaseVoucherPagerID = "gridPurchaseVoucherPager";

        /// <summary>
        /// 
        /// </summary>
        string productInfoID = "gridProductInfo";

        /// <summary>
        /// 
        /// </summary>
        string productInfoPagerID = "gridProductInfoPager";

        /// <summary>
        /// 
        /// </summary>
        string productVoucherID = "gridProductVoucher";

        /// <summary>
        /// 
        /// </summary>
        string productVoucherPagerID = "gridProductVoucherPager";


        /// <summary>
        /// 
        /// </summary>
        string supplyInfoID = "gridSupplyInfo";

        /// <summary>
        /// 
        /// </summary>
        string supplyInfoPagerID = "gridSupplyInfoPager";

        /// <summary>
        /// 
        /// </summary>
        string supplyVoucherID = "gridSupplyVoucher";

        /// <summary>
        /// 
        /// </summary>
        string supplyVoucherPagerID = "gridSupplyVoucherPager";


        /// <summary>
        /// 
        /// </summary>
        string otherInfoID = "gridOtherStockInfo";

        /// <summary>
        /// 
        /// </summary>
        string otherInfoPagerID = "gridOtherStockInfoPager";

        /// <summary>
        /// 
        /// </summary>
        string otherVoucherID = "gridOtherStockVoucher";

        /// <summary>
        /// 
        /// </summary>
        string otherVoucherPagerID = "gridOtherStockVoucherPager";

        /// <summary>
        /// 
        /// </summary>
        string consignInfoID = "gridConsignInfo";

        /// <summary>
        /// 
        /// </summary>
        string consignInfoPagerID = "gridConsignInfoPager";

        /// <summary>
        /// 
        /// </summary>
        string consignVoucherID = "gridConsignVoucher";

        /// <summary>
        /// 
        /// </summary>
        string consignVoucherPagerID = "gridConsignVoucherPager";

        /// <summary>
        /// 
        /// </summary>
        string consignIssUanceInfoID = "gridConsignIssuanceInfo";

        /// <summary>
        /// 
        /// </summary>
        string consignIssuanceInfoPagerID = "gridConsignIssuanceInfoPager";

        /// <summary>
        /// 
        /// </summary>
        string consignIssuanceVoucherID = "gridConsignIssuanceVoucher";

        /// <summary>
        /// 
        /// </summary>
        string consignissuanceVoucherPagerID = "gridConsignIssuanceVoucherPager";

        /// <summary>
        /// 设置界面查询条件
        /// </summary>
        string searchOql;

        /// <summary>
        /// 是否启用联查存货档案及客户档案，默认为false
        /// </summary>
        bool IsLinkInventoryCentre = false;

        /// <summary>
        /// key为gridName,存储各个模块中的存货档案、客户档案关联的字段
        /// </summary>
        Dictionary<string, Dictionary<string, string>> CustomerCentreInventoryCentreFields = new Dictionary<string, Dictionary<string, string>>()
        {
            { "gridSaleInfo",  new Dictionary<string, string> { { "CustomerCentre", "" }, { "InventoryCentre", "InventoryName" } }},
            { "gridSaleVoucher", new Dictionary<string, string> { { "CustomerCentre", "CustomerCode,CustomerName" }, {"InventoryCentre","InventoryCode,InventoryName,InventorySpecification" } } },
            { "gridPurchaseInfo", new Dictionary<string, string> { { "CustomerCentre", "" }, {"InventoryCentre","InventoryCode,InventoryName,InventorySpecification" } } },
            { "gridPurchaseVoucher", new Dictionary<string, string> { { "CustomerCentre","" }, {"InventoryCentre","InventoryCode,InventoryName,InventorySpecification" } } },
            { "gridProductInfo", new Dictionary<string, string> { { "CustomerCentre","" }, {"InventoryCentre","InventoryCode,InventoryName,InventorySpecification" } } },
            { "gridProductVoucher", new Dictionary<string, string> { { "CustomerCentre","" }, {"InventoryCentre","InventoryCode,InventoryName,InventorySpecification" } } },
            { "gridSupplyInfo", new Dictionary<string, string> { { "CustomerCentre","" }, {"InventoryCentre","InventoryCode,InventoryName,InventorySpecification" } } },
            { "gridSupplyVoucher", new Dictionary<string, string> { { "CustomerCentre","" }, {"InventoryCentre", "InventoryCode,InventoryName,InventorySpecification" } } },
            { "gridOtherStockInfo", new Dictionary<string, string> { { "CustomerCentre","" }, {"InventoryCentre", "InventoryCode,InventoryName,InventorySpecification" } } },
            { "gridOtherStockVoucher", new Dictionary<string, string> { { "CustomerCentre","" }, {"InventoryCentre","InventoryCode,InventoryName,InventorySpecification" } } }
        };

    }

}
