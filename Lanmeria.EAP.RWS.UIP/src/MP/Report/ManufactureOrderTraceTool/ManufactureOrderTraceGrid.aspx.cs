/*
 * Builds a report page with two tab strips of paired information and voucher grids that trace a
 * manufacture order, and fills them from trace services when a tree node is chosen. Page_PreLoad
 * adds every control. Page_Load restores tab, filter and query state from SCMSession, stores the
 * page's grids, pagers and combos in a per-session memory cache, and reads them back into working
 * fields before any bind. Each Bind method queries one page, updates its grid and pager, and
 * writes both back to the cache. Client calls through AjaxPro change tabs, filters and pages, and
 * reach the Bind methods by reflection on names built from grid IDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Ufida.T.BAP.Web.UIControl;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebControls;
using Ufida.T.SA.Report.Interface;
using Ufida.T.TUFO.FormReport.DTO;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Core;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.MP.Interface.Report;

namespace Lanmeria.EAP.RWS.UIP.MP.Report.ManufactureOrderTraceTool
{
    /// <summary>
    /// ManufactureOrderTraceGrid 的摘要说明。
    /// </summary>
    [AjaxPro.AjaxNamespaceAttribute("AJaxChanged")]
    public class ManufactureOrderTraceGrid : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        #region 私有属性

        //控件与SESSION对应ID
        private string saleVoucherID = "gridSaleVoucher";
        /// <summary>
        /// Cache keys for the sale grids and pagers. Each string must equal the ID of the control
        /// it names, because SetGridAndGridPagerToSession stores every control under its own ID and
        /// the Bind methods read it back under these strings. For example, BindSaleInfoGrid looks
        /// up "gridSaleInfo", which is where gridSaleInfo was stored.
        /// </summary>
        private string saleInfoID = "gridSaleInfo";
        private string saleVoucherPagerID = "gridSaleVoucherPager";
        private string saleInfoPagerID = "gridSaleInfoPager";

        /// <summary>
        /// Purchase keys used by BindPurchaseInfoGrid and BindPurchaseVoucherGrid. If a control ID
        /// changes and the matching string here does not, the lookup returns null and the next
        /// property access on the grid or pager throws.
        /// </summary>
        private string purchaseInfoID = "gridPurchaseInfo";
        private string purchaseInfoPagerID = "gridPurchaseInfoPager";
        private string purchaseVoucherID = "gridPurchaseVoucher";
        private string purchaseVoucherPagerID = "gridPurchaseVoucherPager";

        /// <summary>
        /// Product keys. BindGrid also uses the info and voucher keys to fetch the cached grids
        /// whose PageSize it reads through GetGridPageSize before the first bind.
        /// </summary>
        private string productInfoID = "gridProductInfo";
        private string productInfoPagerID = "gridProductInfoPager";
        private string productVoucherID = "gridProductVoucher";
        private string productVoucherPagerID = "gridProductVoucherPager";

        /// <summary>
        /// Supply keys, read by BindSupplyInfoGrid and BindSupplyVoucherGrid and by BindGrid for
        /// the page sizes of the two supply grids.
        /// </summary>
        private string supplyInfoID = "gridSupplyInfo";
        private string supplyInfoPagerID = "gridSupplyInfoPager";
        private string supplyVoucherID = "gridSupplyVoucher";
        private string supplyVoucherPagerID = "gridSupplyVoucherPager";

        /// <summary>
        /// The other-stock keys hold the full control IDs such as "gridOtherStockInfo", even though
        /// the field names are shorter. Only the string has to match the control ID.
        /// </summary>
        private string otherInfoID = "gridOtherStockInfo";
        private string otherInfoPagerID = "gridOtherStockInfoPager";
        private string otherVoucherID = "gridOtherStockVoucher";
        private string otherVoucherPagerID = "gridOtherStockVoucherPager";

        /// <summary>
        /// Consign keys, used only by BindConsignInfoGrid and BindConsignVoucherGrid.
        /// </summary>
        private string consignInfoID = "gridConsignInfo";
        private string consignInfoPagerID = "gridConsignInfoPager";
        private string consignVoucherID = "gridConsignVoucher";
        private string consignVoucherPagerID = "gridConsignVoucherPager";

        /// <summary>
        /// The field name has a capital U, but its value is the control ID
        /// "gridConsignIssuanceInfo", and only the value is compared by the cache lookup.
        /// </summary>
        private string consignIssUanceInfoID = "gridConsignIssuanceInfo";
        private string consignIssuanceInfoPagerID = "gridConsignIssuanceInfoPager";
        private string consignIssuanceVoucherID = "gridConsignIssuanceVoucher";
        /// <summary>
        /// Pager key for the consign issuance voucher grid, read and written by
        /// BindConsignIssuanceVoucherGrid under this lower-case field name.
        /// </summary>
        private string consignissuanceVoucherPagerID = "gridConsignIssuanceVoucherPager";

        #region UserControl

        /// <summary>
        /// Label for the supply voucher type. It is created hidden, added in Page_PreLoad and given
        /// its caption in InitTab.
        /// </summary>
        private readonly Label lblSupplyVoucherTipTitle = new Label { ID = "lblSupplyVoucherTipTitle",Visible=false };

        /// <summary>
        /// Sale voucher type combo, created hidden. InitComBox rebuilds its items and resets it to
        /// "All" ("1") on every call. When no stored sale value is found, SetGridByPage uses this
        /// combo's Value as the sale filter.
        /// </summary>
        private readonly RefComboBox combSaleVoucherType = new RefComboBox
        {
            ID = "combSaleVoucherType",
            Width = Unit.Pixel(110),
            AllowInput = false,
            AllowAdd = false,
            DropDownPanelID = "dropPanel",
            Visible=false,
            OnRefChanged = "OnVoucherTypeChanged",
        };

        /// <summary>
        /// Label before the product voucher type combo. InitTab sets its caption from the MP
        /// resources with a trailing colon.
        /// </summary>
        private readonly Label lblMPOrderTipTitle = new Label { ID = "lblMPOrderTipTitle" };

        /// <summary>
        /// Product voucher type filter that renders on the page. SetVoucherTypeToSession caches it
        /// under its ID and SetAllValue loads that cached object into productVoucherType, so after
        /// both steps a write through either field reaches this control.
        /// </summary>
        private readonly RefComboBox combProductVoucherType = new RefComboBox
        {
            ID = "combProductVoucherType",
            Width = Unit.Pixel(110),
            AllowInput = false,
            AllowAdd = false,
            DropDownPanelID = "dropPanel",
        };


        /// <summary>
        /// Product-side tab strip. MultiPageID ties it to mpSale, and each tab picks its page view
        /// in that container through its own PageViewID.
        /// </summary>
        private readonly TabStrip MPProductInfoRadTabStrip = new TabStrip
        {
            ID = "MPProductInfoRadTabStrip",
            MultiPageID = "mpSale",
            MustRenderHtml = true,
        };
        /// <summary>
        /// Not readonly, because InitTab and InitSessions reassign this field to whatever tab the
        /// session remembers for the product strip.
        /// </summary>
        private  Tab tabProductInfo = new Tab
        {
            ID = "tabProductInfo",
            PageViewID = "pvProductInfor",
        };

        /// <summary>
        /// Product voucher tab. Its ID is the default value that InitComStockViewState writes under
        /// tabs["tab"].
        /// </summary>
        private readonly Tab tabProductVoucher = new Tab
        {
            ID = "tabProductVoucher",
            PageViewID = "pvProductVoucher",
        };
        /// <summary>
        /// Sale info tab, created hidden. GetTabByTabId sets Visible to false again whenever it
        /// hands this tab out.
        /// </summary>
        private readonly Tab tabSaleInfo = new Tab
        {
            ID = "tabSaleInfo",
            PageViewID = "pvSaleInfor",
            Visible=false,
        };

        /// <summary>
        /// Sale voucher tab, also created hidden and hidden again by GetTabByTabId.
        /// </summary>
        private readonly Tab tabSaleVoucher = new Tab
        {
            ID = "tabSaleVoucher",
            PageViewID = "pvSaleVoucher",
            Visible=false,
        };

        /// <summary>
        /// Page container for the product strip. Page_PreLoad adds its four page views in the same
        /// order as the strip's tabs.
        /// </summary>
        private readonly MultiPage mpSale = new MultiPage
        {
            ID = "mpSale"
        };

        /// <summary>
        /// Page view selected by the product info tab. InitTab and SetTab select it through
        /// tab.PageView.
        /// </summary>
        private readonly PageView pvProductInfor = new PageView { ID = "pvProductInfor" };

        /// <summary>
        /// Product information grid. InitColumnSet loads its columns from the
        /// "ManufactureOrderTraceRpt-ProductInfor" column set, and BindProductInfoGrid fills it
        /// through sos.
        /// </summary>
        private readonly TongGrid gridProductInfo = new TongGrid
        {
            ID = "gridProductInfo",
            ColumnSizeable = true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
            
        };

        /// <summary>
        /// Pager for the product info grid. On a page change, PageIndexChanged takes the grid from
        /// child index 1 of this pager's parent, so the pager and its grid must share a parent with
        /// the grid in that position. PageSize 10 is the starting size.
        /// </summary>
        private readonly GridPager gridProductInfoPager = new GridPager
        {
            ID = "gridProductInfoPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=4,
        };

        /// <summary>
        /// Page view selected by the product voucher tab.
        /// </summary>
        private readonly PageView pvProductVoucher = new PageView { ID = "pvProductVoucher" };

        /// <summary>
        /// Product voucher grid. RegisterEvent gives it the client double-click handler
        /// "OnProductVoucherGridDblClick", and BindProductVoucherGrid fills it with the chosen
        /// product voucher type.
        /// </summary>
        private readonly TongGrid gridProductVoucher = new TongGrid
        {
            ID = "gridProductVoucher",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Each of the fourteen pagers has its own GridIndex, from 0 to 13. This one is 5.
        /// </summary>
        private readonly GridPager gridProductVoucherPager = new GridPager
        {
            ID = "gridProductVoucherPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=5,
        };

        /// <summary>
        /// Page view for the hidden sale info tab.
        /// </summary>
        private readonly PageView pvSaleInfor = new PageView { ID = "pvSaleInfor" };

        /// <summary>
        /// Sale information grid. It is bound only through BindSaleInfoGrid, which BindGrid does
        /// not call.
        /// </summary>
        private readonly TongGrid gridSaleInfo = new TongGrid
        {
            ID = "gridSaleInfo",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the sale info grid. It shares the PageIndexChanged handler with every other
        /// pager.
        /// </summary>
        private readonly GridPager gridSaleInfoPager = new GridPager
        {
            ID = "gridSaleInfoPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=0,
        };

        /// <summary>
        /// Page view for the hidden sale voucher tab.
        /// </summary>
        private readonly PageView pvSaleVoucher = new PageView { ID = "pvSaleVoucher" };

        /// <summary>
        /// Sale voucher grid, bound by BindSaleVoucherGrid with the sale voucher type passed in.
        /// </summary>
        private readonly TongGrid gridSaleVoucher = new TongGrid
        {
            ID = "gridSaleVoucher",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the sale voucher grid. Page changes reach BindSaleVoucherGrid through
        /// SetGridByPage.
        /// </summary>
        private readonly GridPager gridSaleVoucherPager = new GridPager
        {
            ID = "gridSaleVoucherPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=1,
        };

        /// <summary>
        /// Label before the purchase voucher type combo. InitTab sets its caption.
        /// </summary>
        private readonly Label lblPurchaseTipTitle = new Label { ID = "lblPurchaseTipTitle" };
        /// <summary>
        /// Supply voucher type filter. It gets no client handler name here. Page_Load assigns
        /// "OnVoucherTypeChanged" through supplyVoucherType after SetAllValue has pointed that
        /// field at this control.
        /// </summary>
        private readonly RefComboBox combSupplyVoucherType = new RefComboBox
        {
            ID = "combSupplyVoucherType",
            Width = Unit.Pixel(110),
            AllowInput = false,
            AllowAdd = false,
            DropDownPanelID = "dropPanel",
        };

        /// <summary>
        /// Purchase voucher type filter. InitComBox resets its items and value on each call, then
        /// restores the remembered purchase selection from ManuOrderTraceVoucherTypeValue, so the
        /// remembered choice overrides the reset.
        /// </summary>
        private readonly RefComboBox combPurchaseVoucherType = new RefComboBox
        {
            ID = "combPurchaseVoucherType",
            Width = Unit.Pixel(110),
            AllowInput = false,
            AllowAdd = false,
            DropDownPanelID = "dropPanel",
            OnRefChanged = "OnVoucherTypeChanged",
        };

        /// <summary>
        /// Consign voucher type combo, created hidden. setAllComBoxVisableFalse also sets its
        /// display to none through consignVoucherType.
        /// </summary>
        private readonly RefComboBox combConsignVoucherType = new RefComboBox
        {
            ID = "combConsignVoucherType",
            Width = Unit.Pixel(110),
            AllowInput = false,
            AllowAdd = false,
            DropDownPanelID = "dropPanel",
            Visible=false,
        };

        /// <summary>
        /// Other stock voucher type combo, created hidden. getRefComBox returns it for any name
        /// containing "other".
        /// </summary>
        private readonly RefComboBox combOtherStockVoucherType = new RefComboBox
        {
            ID = "combOtherStockVoucherType",
            Width = Unit.Pixel(110),
            AllowInput = false,
            AllowAdd = false,
            DropDownPanelID = "dropPanel",
            Visible=false,
        };
        /// <summary>
        /// Consign issuance voucher type combo, created hidden. setInitStockVoucherType gives it
        /// only the "All" item.
        /// </summary>
        private readonly RefComboBox combConsignIssuanceVoucherType = new RefComboBox
        {
            ID = "combConsignIssuanceVoucherType",
            Width = Unit.Pixel(110),
            AllowInput = false,
            AllowAdd = false,
            DropDownPanelID = "dropPanel",
            Visible=false
        };

        /// <summary>
        /// Supply and purchase tab strip, tied by MultiPageID to mpStock.
        /// </summary>
        private readonly TabStrip MPSupplyRadTabStrip = new TabStrip
        {
            ID = "MPSupplyRadTabStrip",
            MultiPageID = "mpStock",
            MustRenderHtml = true,
        };

        /// <summary>
        /// Supply info tab. Its ID is the default that InitComBox and InitSessions store under
        /// tabs["PurchaseAndSupplyInfo"].
        /// </summary>
        private readonly Tab tabSupplyInfo = new Tab
        {
            ID = "tabSupplyInfo",
            PageViewID = "pvSupplyInfor",
        };

        /// <summary>
        /// Supply voucher tab. Selecting it maps to the supply combo in SetVoucherTypeByTabGroup.
        /// </summary>
        private readonly Tab tabSupplyVoucher = new Tab
        {
            ID = "tabSupplyVoucher",
            PageViewID = "pvSupplyVoucher",
        };

        /// <summary>
        /// Purchase info tab. Selecting it maps to the purchase combo in SetVoucherTypeByTabGroup.
        /// </summary>
        private readonly Tab tabPurchaseInfo = new Tab
        {
            ID = "tabPurchaseInfo",
            PageViewID = "pvPurchaseInfor",
        };

        /// <summary>
        /// Purchase voucher tab, mapped like the purchase info tab.
        /// </summary>
        private readonly Tab tabPurchaseVoucher = new Tab
        {
            ID = "tabPurchaseVoucher",
            PageViewID = "pvPurchaseVoucher",
        };

        /// <summary>
        /// Consign info tab, created hidden. SetVoucherTypeByTabGroup maps it to the consign combo.
        /// </summary>
        private readonly Tab tabConsignInfo = new Tab
        {
            ID = "tabConsignInfo",
            PageViewID = "pvConsignInfor",
            Visible=false,
        };
        /// <summary>
        /// Consign voucher tab, created hidden.
        /// </summary>
        private readonly Tab tabConsignVoucher = new Tab
        {
            ID = "tabConsignVoucher",
            PageViewID = "pvConsignVoucher",
            Visible=false,
        };

        /// <summary>
        /// Consign issuance info tab, created hidden. SetVoucherTypeByTabGroup has no case for it,
        /// so a click on it returns an empty list.
        /// </summary>
        private readonly Tab tabConsignIssuanceInfo = new Tab
        {
            ID = "tabConsignIssuanceInfo",
            PageViewID = "pvConsignIssuanceInfor",
            Visible=false,
        };
        /// <summary>
        /// Consign issuance voucher tab, created hidden.
        /// </summary>
        private readonly Tab tabConsignIssuanceVoucher = new Tab
        {
            ID = "tabConsignIssuanceVoucher",
            PageViewID = "pvConsignIssuanceVoucher",
            Visible=false,
        };

        /// <summary>
        /// Other stock info tab, created hidden. Its page view is selected only in the InitTab
        /// branch for a non-industry account.
        /// </summary>
        private readonly Tab tabOtherStockInfo = new Tab
        {
            ID = "tabOtherStockInfo",
            PageViewID = "pvOtherStockInfor",
            Visible=false,
        };
        /// <summary>
        /// Other stock voucher tab, created hidden.
        /// </summary>
        private readonly Tab tabOtherStockVoucher = new Tab
        {
            ID = "tabOtherStockVoucher",
            PageViewID = "pvOtherStockVoucher",
            Visible=false,
        };


        /// <summary>
        /// Page container for the supply strip. It holds ten page views.
        /// </summary>
        private readonly MultiPage mpStock = new MultiPage
        {
            ID = "mpStock"
        };
        //物料需求信息列表
        private readonly PageView pvSupplyInfor = new PageView { ID = "pvSupplyInfor" };

        /// <summary>
        /// Supply information grid. Its columns come from the
        /// "ManufactureOrderTraceRpt-SupplyInfor" column set.
        /// </summary>
        private readonly TongGrid gridSupplyInfo = new TongGrid
        {
            ID = "gridSupplyInfo",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the supply info grid (GridIndex 6).
        /// </summary>
        private readonly GridPager gridSupplyInfoPager = new GridPager
        {
            ID = "gridSupplyInfoPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=6,
        };

        //物料需求单据列表
        private readonly PageView pvSupplyVoucher = new PageView { ID = "pvSupplyVoucher" };

        /// <summary>
        /// Supply voucher grid. RegisterEvent gives it the client double-click handler
        /// "OnSupplyVoucherGridDblClick".
        /// </summary>
        private readonly TongGrid gridSupplyVoucher = new TongGrid
        {
            ID = "gridSupplyVoucher",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the supply voucher grid. Paging rebinds it with the value of whichever stock
        /// combo getRefVoucherType picks.
        /// </summary>
        private readonly GridPager gridSupplyVoucherPager = new GridPager
        {
            ID = "gridSupplyVoucherPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=7,
        };

        /// <summary>
        /// Page view selected by the purchase info tab.
        /// </summary>
        private readonly PageView pvPurchaseInfor = new PageView { ID = "pvPurchaseInfor" };

        /// <summary>
        /// Purchase information grid. Its columns come from
        /// "ManufactureOrderTraceRpt-PurchaseInfor", and BindPurchaseInfoGrid fills it through sos.
        /// </summary>
        private readonly TongGrid gridPurchaseInfo = new TongGrid
        {
            ID = "gridPurchaseInfo",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the purchase info grid (GridIndex 2).
        /// </summary>
        private readonly GridPager gridPurchaseInfoPager = new GridPager
        {
            ID = "gridPurchaseInfoPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=2,
        };

        /// <summary>
        /// Page view selected by the purchase voucher tab.
        /// </summary>
        private readonly PageView pvPurchaseVoucher = new PageView { ID = "pvPurchaseVoucher" };

        /// <summary>
        /// Purchase voucher grid. Paging rebinds it with the stored purchase selection, or with the
        /// purchase combo's value when none is stored.
        /// </summary>
        private readonly TongGrid gridPurchaseVoucher = new TongGrid
        {
            ID = "gridPurchaseVoucher",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the purchase voucher grid (GridIndex 3).
        /// </summary>
        private readonly GridPager gridPurchaseVoucherPager = new GridPager
        {
            ID = "gridPurchaseVoucherPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=3,
        };

        /// <summary>
        /// Page view for the hidden other stock info tab.
        /// </summary>
        private readonly PageView pvOtherStockInfor = new PageView { ID = "pvOtherStockInfor" };

        /// <summary>
        /// Other stock information grid. InitColumnSet sets no column set for it, so GetOrderFields
        /// first asks for "ManufactureOrderTraceRpt-OtherStockInfo" and retries with a trailing "r"
        /// if that call throws.
        /// </summary>
        private readonly TongGrid gridOtherStockInfo = new TongGrid
        {
            ID = "gridOtherStockInfo",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the other stock info grid (GridIndex 8).
        /// </summary>
        private readonly GridPager gridOtherStockInfoPager = new GridPager
        {
            ID = "gridOtherStockInfoPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=8,
        };

        //其他出入库单据列表
        private readonly PageView pvOtherStockVoucher = new PageView { ID = "pvOtherStockVoucher" };

        /// <summary>
        /// Other stock voucher grid, filled by BindOtherStockVoucherGrid through
        /// saleOrderTraceToolService.
        /// </summary>
        private readonly TongGrid gridOtherStockVoucher = new TongGrid
        {
            ID = "gridOtherStockVoucher",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the other stock voucher grid (GridIndex 9).
        /// </summary>
        private readonly GridPager gridOtherStockVoucherPager = new GridPager
        {
            ID = "gridOtherStockVoucherPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=9,
        };

        //委外加工信息
        private readonly PageView pvConsignInfor = new PageView { ID = "pvConsignInfor" };

        /// <summary>
        /// Consign information grid, filled by BindConsignInfoGrid through
        /// saleOrderTraceToolService.
        /// </summary>
        private readonly TongGrid gridConsignInfo = new TongGrid
        {
            ID = "gridConsignInfo",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the consign info grid (GridIndex 10).
        /// </summary>
        private readonly GridPager gridConsignInfoPager = new GridPager
        {
            ID = "gridConsignInfoPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=10,
        };

        //委外加工单据列表
        private readonly PageView pvConsignVoucher = new PageView { ID = "pvConsignVoucher" };

        /// <summary>
        /// Consign voucher grid. SetGridByVoucherType reaches its Bind method when tabs["tab"]
        /// names a consign tab.
        /// </summary>
        private readonly TongGrid gridConsignVoucher = new TongGrid
        {
            ID = "gridConsignVoucher",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the consign voucher grid (GridIndex 11).
        /// </summary>
        private readonly GridPager gridConsignVoucherPager = new GridPager
        {
            ID = "gridConsignVoucherPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=11,
        };

        //委外出库信息
        private readonly PageView pvConsignIssuanceInfor = new PageView { ID = "pvConsignIssuanceInfor" };

        /// <summary>
        /// Consign issuance information grid, filled by BindConsignIssuanceInfoGrid.
        /// </summary>
        private readonly TongGrid gridConsignIssuanceInfo = new TongGrid
        {
            ID = "gridConsignIssuanceInfo",
            ColumnSizeable = true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the consign issuance info grid (GridIndex 12).
        /// </summary>
        private readonly GridPager gridConsignIssuanceInfoPager = new GridPager
        {
            ID = "gridConsignIssuanceInfoPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex=12,
        };

        //委外出库单据列表
        private readonly PageView pvConsignIssuanceVoucher = new PageView { ID = "pvConsignIssuanceVoucher" };

        /// <summary>
        /// Consign issuance voucher grid. RegisterEvent gives it the client double-click handler
        /// "OnConsignIssuanceVoucherGridDblClick".
        /// </summary>
        private readonly TongGrid gridConsignIssuanceVoucher = new TongGrid
        {
            ID = "gridConsignIssuanceVoucher",
            ColumnSizeable= true,
            Height = Unit.Pixel(200),
            Width = Unit.Percentage(100),
            TotalRowVisible = true,
        };

        /// <summary>
        /// Pager for the consign issuance voucher grid (GridIndex 13).
        /// </summary>
        private readonly GridPager gridConsignIssuanceVoucherPager = new GridPager
        {
            ID = "gridConsignIssuanceVoucherPager",
            CanSetPageSize = true,
            PageSize = 10,
            GridIndex = 13,
        };

        /// <summary>
        /// Shared drop-down panel. Every RefComboBox here names it through DropDownPanelID
        /// "dropPanel".
        /// </summary>
        private readonly DropDownComboList dropPanel = new DropDownComboList() { ID = "dropPanel" };

        #endregion
        #endregion 私有属性
        #region 页面初始化
        /// <summary>
        /// Page_Load sets this to true before any method reads it. InitTab and InitSessions branch
        /// on it, and its value is written into the client script as a JavaScript boolean.
        /// </summary>
        private bool isIndustryAccount = false;

        /// <summary>
        /// 页面创建前需要预处理的方法，添加扩展属性及添加动态控件
        /// </summary>
		protected override void Page_PreLoad()
        {
            // Each tab gets a TotalRowVisible attribute before the tabs are placed in their
            // strips, matching the TotalRowVisible setting on every grid.
            tabProductInfo.Attributes.Add("TotalRowVisible", "true");
            tabProductVoucher.Attributes.Add("TotalRowVisible", "true");
            tabSaleInfo.Attributes.Add("TotalRowVisible", "true");
            tabSaleVoucher.Attributes.Add("TotalRowVisible", "true");
            tabSupplyInfo.Attributes.Add("TotalRowVisible", "true");
            tabSupplyVoucher.Attributes.Add("TotalRowVisible", "true");
            tabPurchaseInfo.Attributes.Add("TotalRowVisible", "true");
            tabPurchaseVoucher.Attributes.Add("TotalRowVisible", "true");
            tabConsignInfo.Attributes.Add("TotalRowVisible", "true");
            tabConsignVoucher.Attributes.Add("TotalRowVisible", "true");
            tabConsignIssuanceInfo.Attributes.Add("TotalRowVisible", "true");
            tabConsignIssuanceVoucher.Attributes.Add("TotalRowVisible", "true");
            tabOtherStockInfo.Attributes.Add("TotalRowVisible", "true");
            tabOtherStockVoucher.Attributes.Add("TotalRowVisible", "true");



             // The controls are added in the pre-load step, so they all exist before Page_Load
             // sets their text, items, data and handlers.
             AddControls(lblSupplyVoucherTipTitle);
             AddControls(combSaleVoucherType);

            AddControls(lblMPOrderTipTitle);

            AddControls(combProductVoucherType);

            AddControls(MPProductInfoRadTabStrip);
            // Tabs are added in the order product info, product voucher, sale info, sale voucher.
            MPProductInfoRadTabStrip.Tabs.Add(tabProductInfo);
            MPProductInfoRadTabStrip.Tabs.Add(tabProductVoucher);
            MPProductInfoRadTabStrip.Tabs.Add(tabSaleInfo);
            MPProductInfoRadTabStrip.Tabs.Add(tabSaleVoucher);

            // The product page container is added before its page views are attached.
            AddControls(mpSale);
            mpSale.PageViews.Add(pvProductInfor);
            mpSale.PageViews.Add(pvProductVoucher);
            mpSale.PageViews.Add(pvSaleInfor);
            mpSale.PageViews.Add(pvSaleVoucher);

            // Product and sale grids are each added just before their pager.
            AddControls(gridProductInfo);
            AddControls(gridProductInfoPager);
            AddControls(gridProductVoucher);
            AddControls(gridProductVoucherPager);
            AddControls(gridSaleInfo);
            AddControls(gridSaleInfoPager);
            AddControls(gridSaleVoucher);
            AddControls(gridSaleVoucherPager);

            AddControls(lblPurchaseTipTitle);

            // All five stock combos are added, including the three created with Visible set to
            // false.
            AddControls(combSupplyVoucherType);
            AddControls(combPurchaseVoucherType);
            AddControls(combConsignVoucherType);
            AddControls(combOtherStockVoucherType);
            AddControls(combConsignIssuanceVoucherType);

            // Supply and purchase tabs come first, then consign, consign issuance and other stock.
            AddControls(MPSupplyRadTabStrip);
            MPSupplyRadTabStrip.Tabs.Add(tabSupplyInfo);
            MPSupplyRadTabStrip.Tabs.Add(tabSupplyVoucher);
            MPSupplyRadTabStrip.Tabs.Add(tabPurchaseInfo);
            MPSupplyRadTabStrip.Tabs.Add(tabPurchaseVoucher);
            MPSupplyRadTabStrip.Tabs.Add(tabConsignInfo);
            MPSupplyRadTabStrip.Tabs.Add(tabConsignVoucher);
            MPSupplyRadTabStrip.Tabs.Add(tabConsignIssuanceInfo);
            MPSupplyRadTabStrip.Tabs.Add(tabConsignIssuanceVoucher);
             MPSupplyRadTabStrip.Tabs.Add(tabOtherStockInfo);
            MPSupplyRadTabStrip.Tabs.Add(tabOtherStockVoucher);

            // Each tab names its page view through PageViewID. The page views here are added in a
            // different order from the tabs, with other stock before consign.
            AddControls(mpStock);
            mpStock.PageViews.Add(pvSupplyInfor);
            mpStock.PageViews.Add(pvSupplyVoucher);
            mpStock.PageViews.Add(pvPurchaseInfor);
            mpStock.PageViews.Add(pvPurchaseVoucher);
            mpStock.PageViews.Add(pvOtherStockInfor);
            mpStock.PageViews.Add(pvOtherStockVoucher);
            mpStock.PageViews.Add(pvConsignInfor);
            mpStock.PageViews.Add(pvConsignVoucher);
            mpStock.PageViews.Add(pvConsignIssuanceInfor);
            mpStock.PageViews.Add(pvConsignIssuanceVoucher);

            // The supply-side grids and pagers are added in info/voucher pairs, each grid before
            // its pager.
            AddControls(gridSupplyInfo);
            AddControls(gridSupplyInfoPager);
            AddControls(gridSupplyVoucher);
            AddControls(gridSupplyVoucherPager);
            AddControls(gridPurchaseInfo);
            AddControls(gridPurchaseInfoPager);
            AddControls(gridPurchaseVoucher);
            AddControls(gridPurchaseVoucherPager);
            AddControls(gridOtherStockInfo);
            AddControls(gridOtherStockInfoPager);
            AddControls(gridOtherStockVoucher);
            AddControls(gridOtherStockVoucherPager);
            AddControls(gridConsignInfo);
            AddControls(gridConsignInfoPager);
            AddControls(gridConsignVoucher);
            AddControls(gridConsignVoucherPager);
            AddControls(gridConsignIssuanceInfo);
            AddControls(gridConsignIssuanceInfoPager);
            AddControls(gridConsignIssuanceVoucher);
            AddControls(gridConsignIssuanceVoucherPager);
            // The drop-down panel goes in last. Every combo refers to it by ID.
            AddControls(dropPanel);
        }

        /// <summary>
        /// Where-clause of the current report search plan. InitSearchFilter sets it, adding the
        /// closed-state exclusion when closed documents are not included.
        /// </summary>
        public string SearchOql
        {
            get { return searchOql; }
            set { searchOql = value; }
        }

        /// <summary>
        /// Stays empty on tree-click and refresh loads, because InitSearchFilter only runs on other
        /// loads.
        /// </summary>
        private string searchOql = string.Empty;
        

        /// <summary>
        /// Reads userInfo, which Page_Load assigns before InitColumnSet, the first caller. Reading
        /// it before that assignment throws NullReferenceException.
        /// </summary>
        public string UserName
        {
            get
            {
                return userInfo.UserName;
            }
        }
        /// <summary>
        /// Current user's ID, passed by InitSearchFilter when it fetches the user's current search
        /// plan.
        /// </summary>
        private string UserID
        {
            get
            {
                return userInfo.UserID;
            }
        }

        protected bool ContainUnAuditVoucherState
        {
            get
            {
                // A missing session value counts as false. Any stored value must be something
                // Convert.ToBoolean accepts, such as a bool or "True"/"False".
                return Convert.ToBoolean(SCMSession.GetSession("ContainUnAuditVoucherState") == null ? false : SCMSession.GetSession("ContainUnAuditVoucherState"));
            }
        }

        /// <summary>
        /// Converted the same way as the unaudited flag. InitSearchFilter stores it from the plan
        /// item "ContainFinishState".
        /// </summary>
        protected bool ContainCloseVoucherState
        {
            get
            {
                return Convert.ToBoolean(SCMSession.GetSession("ContainCloseVoucherState") == null ? false : SCMSession.GetSession("ContainCloseVoucherState"));
            }
        }
        /// <summary>
        /// User of the current request. Page_Load sets it from BusinessContext, and UserName and
        /// UserID read through it.
        /// </summary>
        private Ufida.T.EAP.DataStruct.Context.UserInfo userInfo;

        static Ufida.T.EAP.DataStruct.Context.UserInfo user;
        //查询方案接口
        ISearchService searchService = ServiceFactory.getService() as ISearchService;
        //销售订单数据model接口
        ISaleOrderService saleOrderService = ServiceFactory.getService() as ISaleOrderService;
        //销售订单追踪工具模型接口
        ISaleOrderTraceToolService saleOrderTraceToolService = ServiceFactory.getService() as ISaleOrderTraceToolService;

        /// <summary>
        /// sos serves the six product, supply and purchase Bind methods. The sale, consign and
        /// other-stock Bind methods use saleOrderTraceToolService. Each service field is resolved
        /// with an "as" cast, so an object of another type leaves the field null.
        /// </summary>
        IManufactureOrderTraceToolService sos = ServiceFactory.getService() as IManufactureOrderTraceToolService;

        /// <summary>
        /// Working combo fields. They start as fresh, unplaced combos, and SetAllValue later
        /// replaces them with the cached page combos. The first InitComBox call in Page_Load runs
        /// before that, so its stock combo settings land on these fresh instances.
        /// </summary>
        RefComboBox consignVoucherType = new RefComboBox();
        RefComboBox supplyVoucherType = new RefComboBox();
        RefComboBox consignIssuanceVoucherType = new RefComboBox();
        RefComboBox productVoucherType = new RefComboBox();
        RefComboBox otherStockVoucherType = new RefComboBox();
        RefComboBox PurchaseVoucherType = new RefComboBox();



        /// <summary>
        /// Working grid fields. SetAllValue points them at the cached page grids, and each Bind
        /// method reloads its own field from the cache before binding.
        /// </summary>
        TongGrid thisGridSaleInfo = new TongGrid();
        TongGrid thisGridSaleVoucher = new TongGrid();
        TongGrid thisGridProductInfo = new TongGrid();
        TongGrid thisGridProductVoucher = new TongGrid();
        TongGrid thisGridSupplyInfo = new TongGrid();
        TongGrid thisGridSupplyVoucher = new TongGrid();
        TongGrid thisGridPurchaseInfo = new TongGrid();
        TongGrid thisGridPurchaseVoucher = new TongGrid();
        TongGrid thisGridConsignInfo = new TongGrid();
        TongGrid thisGridConsignVoucher = new TongGrid();
        TongGrid thisGridConsignIssuanceInfo = new TongGrid();
        TongGrid thisGridConsignIssuanceVoucher = new TongGrid();
        TongGrid thisGridOtherStockInfo = new TongGrid();
        TongGrid thisGridOtherStockVoucher = new TongGrid();

        /// <summary>
        /// Working pager fields, loaded the same way as the grid fields and updated with totals and
        /// page index by each Bind method.
        /// </summary>
        GridPager thisGridSaleInfoPager = new GridPager();
        GridPager thisGridSaleVoucherPager = new GridPager();
        GridPager thisGridProductInfoPager = new GridPager();
        GridPager thisGridProductVoucherPager = new GridPager();
        GridPager thisGridSupplyInfoPager = new GridPager();
        GridPager thisGridSupplyVoucherPager = new GridPager();
        GridPager thisGridPurchaseInfoPager = new GridPager();
        GridPager thisGridPurchaseVoucherPager = new GridPager();
        GridPager thisGridConsignInfoPager = new GridPager();
        GridPager thisGridConsignVoucherPager = new GridPager();
        GridPager thisGridConsignIssuanceInfoPager = new GridPager();
        GridPager thisGridConsignIssuanceVoucherPager = new GridPager();
        GridPager thisGridOtherStockInfoPager = new GridPager();
        GridPager thisGridOtherStockVoucherPager = new GridPager();

        /// <summary>
        /// Holds one key, "tabMpCurrentSelectedTab". Its value is a tab ID such as the default
        /// "tabProductInfo", or a combo ID once SetVoucherTypeByTabGroup has run. getRefComBox
        /// accepts either. For example, "tabProductInfo" falls to its default branch and, because
        /// it contains "product", gives combProductVoucherType.
        /// </summary>
        private Dictionary<string, string> tabMpCurrentSelectedTab = new Dictionary<string, string>();
        /// <summary>
        /// Stock combo selections, keyed by combo ID for the value and by combo ID + "Name" for the
        /// text, as written by setVoucherTypeValue.
        /// </summary>
        private Dictionary<string, string> voucherTypeSelectValue = new Dictionary<string, string>();
        /// <summary>
        /// Product, supply and purchase selections under paired keys such as "productSelectValue"
        /// and "productSelectName". BindGrid reads the three value keys directly.
        /// </summary>
        private Dictionary<string, string> ManuOrderTraceVoucherTypeValue = new Dictionary<string, string>();
        /// <summary>
        /// Remembered tabs: "MPProductInfo" for the product strip, "PurchaseAndSupplyInfo" for the
        /// supply strip, and "tab" for the tab that decides the stock combo.
        /// </summary>
        private Dictionary<string, string> tabs = new Dictionary<string, string>();

        /// <summary>
        /// 页面Page_Load事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The whole load is wrapped. HandleException rethrows, so any failure here ends the
            // request with the error instead of rendering a partly initialised page.
            try
            {
                // Caching is turned off in every form the response allows: past expiry, no-cache
                // and no-store. The grids depend on per-session server state, so a cached copy
                // would show stale data.
                Response.Buffer = true;
                Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
                Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
                Response.Expires = 0;
                Response.CacheControl = "no-cache";
                Response.Cache.SetNoStore();
                // A separate BasePage instance is created only to register the control style
                // sheets on this page.
                BasePage basePage = new BasePage();
                basePage.RegCtlCss(this);

                // Always set to true before the script is written, so the client always sees true.
                // The false branches elsewhere in this class never run.
                isIndustryAccount = true;
                // Registers the page type with AjaxPro, so the members marked AjaxMethod
                // (TypeChanged, SetGridByColumnSet, TabTypeChanged) can be called from client
                // script.
                AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(this.GetType());
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(ManufactureOrderTraceGrid));

                // Emits "isIndustryAccount=true" for the client script. Lower-casing is needed
                // because bool.ToString gives "True", which JavaScript would read as an undefined
                // identifier.
                ClientScript.RegisterClientScriptBlock(this.GetType(), "IsIndustory", "<script>isIndustryAccount=" + isIndustryAccount.ToString().ToLower() + "</script>");

                //设置上下文，提取User对象
                userInfo = BusinessContext.Current.UserInfo;
                // Copied to a static field shared by the whole app domain. GetOrderFields reads
                // the current request's user from the context instead.
                user = userInfo;
                //判断是否为ajax请求
                var isAjaxRquest = SCMSession.GetSession("IsAjaxRquest");
                // The first request of a session has no flag, so it starts as a normal request.
                // The flag is stored as a bool, which the (bool) casts below rely on.
                if (isAjaxRquest == null)
                {
                    // A plain bool is stored, not a string, so the later (bool) casts on this
                    // session value succeed.
                    isAjaxRquest = false;
                }
                

                // Written back so the key always exists. InitTab, InitComBox and InitSessions cast
                // it to bool without their own default.
                SCMSession.SetSession("IsAjaxRquest", isAjaxRquest);
                //判断是否为ajax请求
                var temp = Convert.ToBoolean(SCMSession.GetSession("IsAjaxRquest"));
                // Both start empty. On an Ajax-flagged load they stay empty, so neither the reset
                // branch nor the query-string tree click below runs.
                string eventType = "";
                string nodeValue = "";
                // On non-Ajax requests, the tree event from the query string is remembered in the
                // session, except for ReportRefresh and empty values. A later Ajax-flagged load
                // can then replay it.
                if (!temp)
                {
                    // A missing query string value becomes an empty string, so eventType is never
                    // null after this.
                    eventType = Request.QueryString["EventType"] == null ? string.Empty : Request.QueryString["EventType"].ToString();
                    nodeValue = Request.QueryString["EventValue"] == null ? string.Empty : Request.QueryString["EventValue"].ToString();
                    // ReportRefresh is excluded, so a refresh does not overwrite the remembered
                    // tree event with an event that has no node.
                    if (eventType !=null && eventType != "ReportRefresh" && !string.IsNullOrEmpty(eventType) && !string.IsNullOrEmpty(nodeValue))
                    {
                        // The event type and node value are always stored together, so whenever
                        // ajaxEventType is "TreeNodeClick" a node value is stored too.
                        SCMSession.SetSession("ajaxEventType", eventType);
                        SCMSession.SetSession("ajaxNodeValue", nodeValue);
                    }
                }
                // Order matters here. The column sets and combos are set up before tabs and
                // session state, and the session is reset or re-read before the grids are stored
                // and reloaded.
                InitColumnSet();
                // InitComBox(true) resets the sale and purchase combos to "All", then restores the
                // remembered product, supply and purchase choices onto the rendered combos. It
                // also makes sure the tab dictionaries hold their default keys.
                InitComBox(true);

                //初始化Tab
                InitTab();

                // Runs before anything that reads tabs["tab"], such as SetVoucherTypeByTabGroup.
                InitComStockViewState();
                // A new node or a refresh drops all remembered tab, filter and voucher type
                // choices and clears the Ajax flag, so InitSessions rebuilds every default from
                // scratch.
                if (eventType == "TreeNodeClick" || eventType == "ReportRefresh")
                {
                    // Storing null clears each entry, so the GetSessionValue calls that follow
                    // return null and rebuild from defaults.
                    SetSessionValue("tabMpCurrentSelectedTab", null);
                    SetSessionValue("voucherTypeSelectValue", null);
                    SetSessionValue("ManuOrderTraceVoucherTypeValue", null);
                    SetSessionValue("tabs", null);
                    SCMSession.SetSession("IsAjaxRquest", false);
                    // The Ajax flag is false at this point, so InitSessions skips its Ajax-only
                    // blocks and selects the product info tab.
                    InitSessions();
                }
                else
                {
                    // InitSearchFilter clears queryParameters. On an Ajax-flagged replay, the
                    // TreeViewNodeClick call below stores them again.
                    InitSearchFilter();
                }

                // The freshly built page controls are stored first, so SetAllValue then loads
                // these same instances into the thisGrid fields and the Bind methods update the
                // controls that render.
                SetGridAndGridPagerToSession();
                // Caches the six voucher type combos and fills any missing product, supply and
                // purchase defaults, which BindGrid needs.
                SetVoucherTypeToSession();
                // SetAllValue must follow both store calls, so the working fields point at the
                // controls that render.
                SetAllValue();
                // Re-selects the remembered tab in each strip. A failure there is swallowed.
                SetTab();
                // Fills missing stock combo keys with empty values before any Ajax call reads
                // them.
                InitGrid();

                ResponseScript();
                // Pager handlers are attached on every load, because these controls are created
                // anew for each request.
                RegisterEvent();
                // A request without an event rebuilds the combos with flag false, so values
                // already set are not forced back to "All" by setInitStockVoucherType.
                if (string.IsNullOrEmpty(eventType))
                {
                    // Runs after SetAllValue, so this rebuild now works on the real page combos.
                    InitComBox(false);
                }



                // Read again because the reset branch may have set the flag to false.
                var isAjaxRquest1 = SCMSession.GetSession("IsAjaxRquest");
                // An Ajax-flagged load replays the remembered tree click, then clears the flag so
                // the next plain load does not replay it again.
                if (isAjaxRquest1 != null && (bool)isAjaxRquest1)
                {
                    // The replay runs only for a remembered tree click. Any other remembered event
                    // only clears the flag.
                    var ajaxEventType = SCMSession.GetSession("ajaxEventType");
                    if (ajaxEventType != null && ajaxEventType.ToString() == "TreeNodeClick")
                    {
                        // Resets the combos to "All" before the replayed node binds, then
                        // reapplies the remembered selections.
                        InitComBox(true);
                        // The replayed node goes through the same path as a fresh click, storing
                        // the query parameters and binding all six manufacture grids.
                        TreeViewNodeClick(SCMSession.GetSession("ajaxNodeValue").ToString());
                    }
                    // Cleared after the replay, so the next plain load is not treated as Ajax.
                    SCMSession.SetSession("IsAjaxRquest", false);
                }
                else
                {
                    // The node value is read from the query string again because the value read
                    // earlier was only kept when the event was not a refresh.
                    if (eventType == "TreeNodeClick")
                    {
                        // A fresh tree click resets the combos before binding, so any selection
                        // left over from an earlier node is replaced by the stored defaults.
                        InitComBox(true);
                        nodeValue = Request.QueryString["EventValue"] == null ? string.Empty : Request.QueryString["EventValue"].ToString();
                        TreeViewNodeClick(nodeValue);
                    }
                }
                // Read after any TreeViewNodeClick, so it sees the parameters that call just
                // stored.
                var queryParameters = GetQuaryParameters("queryParameters");
                // A refresh rebinds from the stored parameters. With no node selected yet, it
                // returns before the handlers below are assigned.
                if (eventType == "ReportRefresh")
                {
                    // A refresh resets the combos before it rebinds.
                    InitComBox(true);

                    // Null or empty parameters mean no node has been chosen since the last filter
                    // reset.
                    if (queryParameters == null || queryParameters.Count == 0)
                    {
                        return;
                    }
                    // Rebinds the first page of the six manufacture grids from the stored query.
                    BindGrid(queryParameters);
                }
                // These client handler names are set after binding because SetAllValue replaced
                // several combo fields with cached instances. The cache returns null for a key
                // never stored, and a null combo here throws into the catch.
                combSaleVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                // All seven handler assignments point at the same client function.
                combPurchaseVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                consignIssuanceVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                consignVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                productVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                otherStockVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                supplyVoucherType.OnRefChanged = "OnVoucherTypeChanged";
                // The explicit return is the normal end of the try block.
                return;
            }
            catch (Exception exp)
            {
                // HandleException rethrows, so the exception still leaves Page_Load.
                this.HandleException(exp);
            }
        }

        /// <summary>
        /// Only passes through to the base class.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// Sets tab captions and labels, then selects the remembered tabs when the load is
        /// Ajax-flagged. The product info tab is then re-selected unconditionally.
        /// </summary>
        private void InitTab()
        {
            // GetGlobalResourceObject gives null for a missing key, and ToString on it throws.
            // Every caption here depends on its resource key existing. Only the six tabs shown by
            // this report get captions.
            tabPurchaseInfo.Text = this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabPurchaseInformation_Tab").ToString(); //"采购订单信息";
            tabPurchaseVoucher.Text = this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabPurchaseVoucher_Tab").ToString();          //"采购单据列表";
            tabProductInfo.Text = this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabProductInformation_Tab").ToString();
            tabProductVoucher.Text = this.GetGlobalResourceObject("SA", "SaleOrderTrace_tabProductVoucher_Tab").ToString();
            tabSupplyInfo.Text = this.GetGlobalResourceObject("MP", "ManufactureOrderTrace_tabSupplyInformation_Tab").ToString(); //"物料需求信息";
            tabSupplyVoucher.Text = this.GetGlobalResourceObject("MP", "ManufactureOrderTrace_tabSupplyVoucher_Tab").ToString();          //"物料需求单据列表";

            // Label captions get a trailing colon, and the supply label also gets a space.
            lblMPOrderTipTitle.Text = this.GetGlobalResourceObject("MP", "MP_Report_ManufactureOrderTrace_ProductType").ToString()+":";
            lblSupplyVoucherTipTitle.Text = this.GetGlobalResourceObject("MP", "MP_Report_ManufactureOrderTrace_SupplyVoucherType").ToString() + ": ";
            lblPurchaseTipTitle.Text = this.GetGlobalResourceObject("MP", "MP_Report_ManufactureOrderTrace_VoucherType").ToString() + ":";

            //如果是Ajax
            var isAjaxRquest = SCMSession.GetSession("IsAjaxRquest");
            // The flag is stored as a bool, so the cast holds. The "tabs" entry must already
            // contain "MPProductInfo" and "PurchaseAndSupplyInfo", which InitComBox adds earlier
            // in Page_Load.
            if (isAjaxRquest != null && (bool)isAjaxRquest)
            {
                // Read as a fresh copy. If the key is missing, the indexer below throws out of
                // InitTab.
                tabs = GetSessionValue("tabs");
                // This reassigns the tabProductInfo field to whichever tab is remembered. Later
                // code that sets tabProductInfo.Selected then selects that tab, not necessarily
                // the product info tab.
                tabProductInfo = GetTabByTabId(tabs["MPProductInfo"].ToString());
                // The new Tab is only a placeholder. Either branch replaces it with a tab returned
                // by GetTabByTabId.
                var tab = new Tab();
                if (!isIndustryAccount)
                {
                    // Reads tabs["tab"], which InitComStockViewState sets only after InitTab has
                    // run in Page_Load.
                    tab = GetTabByTabId(tabs["tab"].ToString());
                }
                else
                {
                    tab = GetTabByTabId(tabs["PurchaseAndSupplyInfo"].ToString());
                }
                // Selecting the tab and its page view together keeps the strip and the page
                // container in step.
                tab.Selected = true;
                tab.PageView.Selected = true;
            }
            else
            {
                tabProductInfo.Selected = true;
                tabProductInfo.PageView.Selected = true;
            }

            tabProductInfo.Selected = true;
            tabProductInfo.PageView.Selected = true;

            // Read again because InitComBox may have just stored a default.
            tabMpCurrentSelectedTab = GetSessionValue("tabMpCurrentSelectedTab");
            if (tabMpCurrentSelectedTab == null)
            {
                tabMpCurrentSelectedTab = new Dictionary<string, string>();
            }

            if (!isIndustryAccount)
            {
                if (!tabMpCurrentSelectedTab
                        .ContainsKey("tabMpCurrentSelectedTab"))
                {
                    tabMpCurrentSelectedTab.Add("tabMpCurrentSelectedTab",
                                                 "tabProductInfo");
                }
                // Hides the other stock combo through the working field.
                otherStockVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
                // Not reached while isIndustryAccount is true.
                tabOtherStockInfo.PageView.Selected = true;

            }
            else
            {
                // Product combo shown. getRefVoucherType checks the product combo after the
                // consign and supply combos, so it wins over them when several are inline-block.
                productVoucherType.Style[HtmlTextWriterStyle.Display] = "inline-block";
            }


            // Written back so InitComBox and InitSessions find the key on later calls.
            SetSessionValue("tabMpCurrentSelectedTab", tabMpCurrentSelectedTab);

        }

        /// <summary>
        /// Re-selects the remembered tab in each strip. Missing keys or a null dictionary raise an
        /// exception that is swallowed, so the selection from InitTab stands.
        /// </summary>
        private void SetTab()
        {
            try
            {
                // The read and all four lookups sit inside the try, so a missing "tabs" entry or
                // key ends this method quietly.
                tabs = GetSessionValue("tabs");
                GetTabByTabId(tabs["MPProductInfo"].ToString()).Selected = true;
                GetTabByTabId(tabs["MPProductInfo"].ToString()).PageView.Selected = true;
                GetTabByTabId(tabs["PurchaseAndSupplyInfo"].ToString()).Selected = true;
                GetTabByTabId(tabs["PurchaseAndSupplyInfo"].ToString()).PageView.Selected = true;
                // Written back directly through SCMSession, with the same effect as
                // SetSessionValue.
                SCMSession.SetSession("tabs", tabs);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Makes sure each stock combo has a stored value key, so later lookups by combo ID do not
        /// throw. Empty strings are later read as "All" ("1").
        /// </summary>
        private void InitGrid()
        {

            // A null session value becomes a new dictionary, so keys from an earlier load survive
            // and only missing ones are added.
            voucherTypeSelectValue = GetSessionValue("voucherTypeSelectValue");
            if (voucherTypeSelectValue == null)
            {
                voucherTypeSelectValue = new Dictionary<string, string>();
            }

            // Each key is checked on its own. A stored choice such as a product value of "3" is
            // left as it is.
            if (!voucherTypeSelectValue.ContainsKey("combProductVoucherType"))
            {
                voucherTypeSelectValue.Add("combProductVoucherType", "");
            }
            if (!voucherTypeSelectValue.ContainsKey("combSupplyVoucherType"))
            {
                voucherTypeSelectValue.Add("combSupplyVoucherType", "");
            }
            if (!voucherTypeSelectValue.ContainsKey("combConsignVoucherType"))
            {
                voucherTypeSelectValue.Add("combConsignVoucherType", "");
            }
            if (!voucherTypeSelectValue.ContainsKey("combOtherStockVoucherType"))
            {
                voucherTypeSelectValue.Add("combOtherStockVoucherType", "");
            }
            if (!voucherTypeSelectValue.ContainsKey("combConsignIssuanceVoucherType"))
            {
                voucherTypeSelectValue.Add("combConsignIssuanceVoucherType", "");
            }
            
            // Saved even when nothing changed, so the entry always exists after InitGrid.
            SetSessionValue("voucherTypeSelectValue", voucherTypeSelectValue);
        }

        /// <summary>
        /// 初始化数据列集
        /// </summary>
        private void InitColumnSet()
        {
            // The last argument is the same report code for all six grids. The display name and
            // column set name must match what GetOrderFields derives from each grid ID, including
            // the trailing "r" on the Info sets.
            ColumnSetHelp.SetGridColumns(gridProductInfo, UserName, "ManufactureOrderTraceRpt-ProductInfor", "ManufactureOrderTraceRpt-ProductInfor", "", "", "MP5055");//产品信息
            // Product voucher columns use "ManufactureOrderTraceRpt-ProductVoucher", which
            // GetOrderFields derives from "gridProductVoucher" with no suffix.
            ColumnSetHelp.SetGridColumns(gridProductVoucher, UserName, "ManufactureOrderTraceRpt-ProductVoucher", "ManufactureOrderTraceRpt-ProductVoucher", "", "", "MP5055");//产品单据
            ColumnSetHelp.SetGridColumns(gridSupplyInfo, UserName, "ManufactureOrderTraceRpt-SupplyInfor", "ManufactureOrderTraceRpt-SupplyInfor", "", "", "MP5055");//物料需求信息
            ColumnSetHelp.SetGridColumns(gridSupplyVoucher, UserName, "ManufactureOrderTraceRpt-SupplyVoucher", "ManufactureOrderTraceRpt-SupplyVoucher", "", "", "MP5055");//物料需求单据
            // Purchase info also uses the "Infor" spelling, which is why GetOrderFields adds an
            // "r" to the purchase info name.
            ColumnSetHelp.SetGridColumns(gridPurchaseInfo, UserName, "ManufactureOrderTraceRpt-PurchaseInfor", "ManufactureOrderTraceRpt-PurchaseInfor", "", "", "MP5055");//采购订单信息
            ColumnSetHelp.SetGridColumns(gridPurchaseVoucher, UserName, "ManufactureOrderTraceRpt-PurchaseVoucher", "ManufactureOrderTraceRpt-PurchaseVoucher", "", "", "MP5055");//采购单据    
        }
        /// <summary>
        /// Rebuilds the stock combos with their default items, then applies stored selections. If
        /// applying fails, the combos are rebuilt again so they are never left half-filled.
        /// </summary>
        private void SetComBox(bool flag)
        {
            // The defaults are written first, so a throw while applying stored values still leaves
            // the combos with items and a value.
            setInitStockVoucherType(flag);
            try
            {
                // Applies the stored value and name pairs from voucherTypeSelectValue over the
                // defaults.
                setPageVoucherTypeValue();
            }
            catch (Exception)
            {
                // The fallback rebuilds with the same flag. Any values applied before the throw
                // are replaced by defaults.
                setInitStockVoucherType(flag);
            }
        }
        /// <summary>
        /// 添加单据类型及默认值
        /// </summary>
        public void setPageVoucherTypeValue()
        {
            // No stored dictionary means nothing is applied, and each combo keeps what
            // setInitStockVoucherType gave it.
            voucherTypeSelectValue = this.GetSessionValue("voucherTypeSelectValue");
            if (voucherTypeSelectValue != null)
            {
                try
                {
                    // A value is applied only when its "Name" partner also exists. InitGrid writes
                    // value keys alone, so a combo that setVoucherTypeValue never touched keeps
                    // its default.
                    if (voucherTypeSelectValue.ContainsKey("combConsignVoucherType") &&
                            voucherTypeSelectValue.ContainsKey("combConsignVoucherTypeName"))
                    {
                        // Writes to the working field. Before SetAllValue this is a fresh combo,
                        // and after it this is the cached page combo.
                        consignVoucherType.Value = voucherTypeSelectValue["combConsignVoucherType"];
                        consignVoucherType.Text =
                            voucherTypeSelectValue["combConsignVoucherTypeName"];
                    }

                    if (voucherTypeSelectValue.ContainsKey("combSupplyVoucherType") &&
                            voucherTypeSelectValue.ContainsKey("combSupplyVoucherTypeName"))
                    {
                        supplyVoucherType.Value = voucherTypeSelectValue["combSupplyVoucherType"];
                        supplyVoucherType.Text =
                            voucherTypeSelectValue["combSupplyVoucherTypeName"];
                    }

                    if (voucherTypeSelectValue.ContainsKey("combProductVoucherType") &&
                            voucherTypeSelectValue.ContainsKey("combProductVoucherTypeName"))
                    {
                        productVoucherType.Value = voucherTypeSelectValue["combProductVoucherType"];
                        productVoucherType.Text =
                            voucherTypeSelectValue["combProductVoucherTypeName"];
                    }

                    if (voucherTypeSelectValue.ContainsKey("combOtherStockVoucherType") &&
                            voucherTypeSelectValue.ContainsKey("combOtherStockVoucherTypeName"))
                    {
                        otherStockVoucherType.Value = voucherTypeSelectValue["combOtherStockVoucherType"];
                        otherStockVoucherType.Text =
                            voucherTypeSelectValue["combOtherStockVoucherTypeName"];
                    }

                    if (voucherTypeSelectValue.ContainsKey("combConsignIssuanceVoucherType") &&
                            voucherTypeSelectValue.ContainsKey("combConsignIssuanceVoucherTypeName"))
                    {
                        consignIssuanceVoucherType.Value = voucherTypeSelectValue["combConsignIssuanceVoucherType"];
                        consignIssuanceVoucherType.Text =
                            voucherTypeSelectValue["combConsignIssuanceVoucherTypeName"];
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// 初始化单据类型
        /// </summary>
        public void setInitStockVoucherType(bool flag)
        {
            #region 委外加工单据类型
            // Assigning a new list before AddItem keeps the items from piling up across repeated
            // calls in one request. InitComBox can run up to three times per load.
            consignVoucherType.EnumItems = new List<EnumItem>();
            // Each stock combo gets its own EnumName before its items are added.
            consignVoucherType.EnumName = "con";

            // flag true always resets to "All" ("1"). flag false resets only when the combo has no
            // value yet.
            if (string.IsNullOrEmpty(consignVoucherType.Value) || flag)
            {
                // Default is the "All" item, whose value "1" BindGrid turns into an empty filter.
                consignVoucherType.Value = "1";
                consignVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();// "全部";
            }
            #endregion

            #region 供应单据类型
            supplyVoucherType.EnumItems = new List<EnumItem>();
            supplyVoucherType.EnumName = "sup";

            if (string.IsNullOrEmpty(supplyVoucherType.Value) || flag)
            {
                supplyVoucherType.Value = "1";
                supplyVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();// "全部";
            }
            // The "All" item is added first, so it heads the drop-down list.
            supplyVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            // Item values are the voucher type DTO IDs as strings, and this is what the services
            // receive as the filter. The same manufacture order item appears in the product combo.
            supplyVoucherType.AddItem(this.GetGlobalResourceObject("MP", "ManufactureOrderTrace_ManuOrder_Relation").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.ManufactureOrder).ID.ToString());
            supplyVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_Common_MaterialDispatchVoucherEdit_title").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.MaterialDispatch).ID.ToString());
            #endregion

            #region 产品单据类型
            productVoucherType.EnumItems = new List<EnumItem>();
            productVoucherType.EnumName = "pro";

            // A remembered selection from view state is applied first. With flag true it is then
            // overwritten by "All" below.
            if (ViewState["selectedValue"] != null)
            {
                // If "selectedValue" is present in view state, "selectedName" must be too, or
                // ToString on null throws.
                productVoucherType.Value = ViewState["selectedValue"].ToString();
                productVoucherType.Text = ViewState["selectedName"].ToString();

            }
            if (string.IsNullOrEmpty(productVoucherType.Value) || flag)
            {
                productVoucherType.Value = "1";
                productVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
            }
            // Items are added after Value and Text, so the chosen value does not depend on the
            // list being filled.
            productVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            productVoucherType.AddItem(this.GetGlobalResourceObject("MP", "ManufactureOrderTrace_ManuOrder_Relation").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.ManufactureOrder).ID.ToString());
            productVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_Common_ProductReceiveVoucherEdit_title").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.ProductReceive).ID.ToString());
            #endregion 

            #region 其他出入库单据类型
            otherStockVoucherType.EnumItems = new List<EnumItem>();
            otherStockVoucherType.EnumName = "oth";

            if (string.IsNullOrEmpty(otherStockVoucherType.Value) || flag)
            {
                otherStockVoucherType.Value = "1";
                otherStockVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
            }
            otherStockVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            // The other stock combo offers other receive and other dispatch, besides "All".
            otherStockVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_ReportUrlHelper_008").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.OtherReceive).ID.ToString());
            otherStockVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_ReportUrlHelper_011").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.OtherDispatchVoucher).ID.ToString());
            #endregion

            #region 委外出库单据
            consignIssuanceVoucherType.EnumItems = new List<EnumItem>();
            consignIssuanceVoucherType.EnumName = "cons";

            // Value is set to "1" before the test, so the test passes only when flag is true. With
            // flag false the value is "1" and the text is left unchanged.
            consignIssuanceVoucherType.Value = "1";
            if (string.IsNullOrEmpty(consignIssuanceVoucherType.Value) || flag)
            {
                consignIssuanceVoucherType.Value = "1";
                consignIssuanceVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
            }
            // The consign issuance combo offers only "All".
            consignIssuanceVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
            #endregion

            // All stock combos start hidden. The caller then shows the combo that belongs to the
            // current tab.
            setAllComBoxVisableFalse();

        }

        /// <summary>
        /// Hides the combos by CSS display rather than Visible, so they still render and
        /// getRefVoucherType can test the display style to find the active one.
        /// </summary>
        private void setAllComBoxVisableFalse()
        {
            // Hides the consign and other stock working fields and the rendered consign issuance
            // and purchase combos. The supply and product combos are not hidden here.
            consignVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
            otherStockVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
            combConsignIssuanceVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
            combPurchaseVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
        }
        /// <summary>
        /// 销售、采购类型
        /// </summary>
        private void InitComBox(bool flag)
        {
            //销售单据类型
            combSaleVoucherType.EnumItems = new List<EnumItem>();
            // The sale combo's item list is replaced on every call, so repeated calls do not
            // duplicate items.
            combSaleVoucherType.EnumName = "sale";

                // The sale value is forced to "All" regardless of flag.
                combSaleVoucherType.Value = "1";
                combSaleVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();// "全部";
                combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
                // Each item value is the string form of a voucher type DTO ID.
                combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_SaleOrderEdit_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.SaleOrder).ID.ToString());
                combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_SaleDeliveryEdit_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.SaleDelivery).ID.ToString());
                combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_SaleInvoiceEdit_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.SaleInvoice).ID.ToString());
                combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_ReceiveVoucherEdit_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.ArapReceive).ID.ToString());
                combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_IncomeVoucherEdit_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.IncomeVoucher).ID.ToString());
                combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_ExpenseVoucherEdit_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.ExpenseVoucher).ID.ToString());
                // The strike-balance item carries two voucher type IDs joined by a comma. Whatever
                // consumes the value must split on ',' to filter by both.
                combSaleVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_StrikeBalance_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.ArapPreReciveToRecive).ID.ToString() + "," + ((Ufida.T.EAP.Domains.DTO)VoucherType.ArapReciveToPayment).ID.ToString());



            //采购类型
            combPurchaseVoucherType.EnumItems = new List<EnumItem>();
            // The purchase combo is rebuilt the same way and also starts at "All".
            combPurchaseVoucherType.EnumName = "pu";

                // The purchase value is forced to "1" here. The restore near the end of this
                // method puts back a remembered purchase choice.
                combPurchaseVoucherType.Value = "1";
                combPurchaseVoucherType.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();// "全部";
                combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");
                combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("PU", "ClientTip_PurchaseOrderEdit_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.PurchaseOrder).ID.ToString());
                combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("PU", "ClientTip_Common_PurchaseArrival").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.PurchaseArrival).ID.ToString());
                combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("PU", "ClientTip_PurchaseInvoiceEdit_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.PurchaseInvoice).ID.ToString());
                // A missing option or "0" is treated as the standard account, and only then is the
                // requisition type offered. The service is cast with "as", so a service that is
                // not IMPOption gives null and the call throws.
                AccInformationDTO stdIERP = (ServiceFactory.getService()
                                                          as IMPOption).
                        GetProperty("SM", "StdIERP");
                //如果是普通账套
                if (stdIERP == null || stdIERP.Value == "0")
                {
                    combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_Common_PurchaseRequisitionEdit").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.PurchaseRequisition).ID.ToString());
                }
                // Purchase receive is offered only when purchasing does not run through the
                // workflow.
                if (!saleOrderTraceToolService.IsPUWorkFlow())
                {
                    combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("ST", "ClientTip_Common_PurchaseReceiveVoucherEdit_title").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.PurchaseReceive).ID.ToString());
                }
                combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_PaymentVoucherList_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.ArapPayment).ID.ToString());
                combPurchaseVoucherType.AddItem(this.GetGlobalResourceObject("SA", "ClientTip_StrikeBalance_EditTitle").ToString(), ((Ufida.T.EAP.Domains.DTO)VoucherType.ArapPrePaymentToPayment).ID.ToString() + "," + ((Ufida.T.EAP.Domains.DTO)VoucherType.ArapReciveToPayment).ID.ToString());
           
            // Runs after the purchase combo is filled, so only the stock combos are touched by
            // SetComBox.
            SetComBox(flag);
            #region 初始化三级单据切换
            // Read here and checked for null below, before any key is added.
            tabs = GetSessionValue("tabs");

            tabMpCurrentSelectedTab = GetSessionValue("tabMpCurrentSelectedTab");
            if (tabMpCurrentSelectedTab == null)
            {
                tabMpCurrentSelectedTab = new Dictionary<string, string>();
            }

            if (tabs == null)
            {
                tabs = new Dictionary<string, string>();
            }
            // Default tabs: product info in the product strip and supply info in the supply strip.
            // Existing choices are kept.
            if (!tabs.ContainsKey("MPProductInfo"))
            {
                // Product strip default.
                tabs.Add("MPProductInfo",
                         "tabProductInfo");
            }
            if (!tabs.ContainsKey("PurchaseAndSupplyInfo"))
            {
                tabs.Add("PurchaseAndSupplyInfo",
                         "tabSupplyInfo");
            }
            // Saved before InitTab reads tabs["MPProductInfo"] through the indexer.
            SetSessionValue("tabs", tabs);


            ((WebControl)productVoucherType).Style[HtmlTextWriterStyle.Display] = "inline-block";
            // Only a missing key is filled. A combo ID stored by SetVoucherTypeByTabGroup is kept.
            if (!tabMpCurrentSelectedTab
                    .ContainsKey("tabMpCurrentSelectedTab"))
            {
                // The indexer set adds the key or replaces its value, so it cannot throw on a
                // duplicate.
                tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"] = "tabProductInfo";
            }


            // Saved so SetSaAndPuVoucherType and later loads find the key.
            SetSessionValue("tabMpCurrentSelectedTab", tabMpCurrentSelectedTab);

            #endregion

            // This dictionary is built but never read.
            Dictionary<string, string> allNames = new Dictionary<string, string>
            {
                {tabSaleVoucher.ID , ""},
                {tabPurchaseVoucher.ID,""},
                {tabProductVoucher.ID,""},
                {tabSupplyVoucher.ID,""},
                {tabOtherStockVoucher.ID,""}
            };
            // Applies the remembered product, supply and purchase selections to the visible
            // combos. A missing key leaves that combo at its default.
            ManuOrderTraceVoucherTypeValue = GetSessionValue("ManuOrderTraceVoucherTypeValue");
            // A null dictionary leaves the three rendered combos at the values set above, that is
            // "All" for purchase.
            if (ManuOrderTraceVoucherTypeValue != null)
            {
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("productSelectName"))
                {
                    combProductVoucherType.Text = ManuOrderTraceVoucherTypeValue["productSelectName"];
                }
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("productSelectValue"))
                {
                    combProductVoucherType.Value = ManuOrderTraceVoucherTypeValue["productSelectValue"];
                }
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("SupplyOrderSelectName"))
                {
                    combSupplyVoucherType.Text = ManuOrderTraceVoucherTypeValue["SupplyOrderSelectName"];
                }
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("SupplyOrderSelectValue"))
                {
                    combSupplyVoucherType.Value = ManuOrderTraceVoucherTypeValue["SupplyOrderSelectValue"];
                }

                if (ManuOrderTraceVoucherTypeValue.ContainsKey("PurchaseOrderSelectName"))
                {
                    combPurchaseVoucherType.Text = ManuOrderTraceVoucherTypeValue["PurchaseOrderSelectName"];
                }
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("PurchaseOrderSelectValue"))
                {
                    combPurchaseVoucherType.Value = ManuOrderTraceVoucherTypeValue["PurchaseOrderSelectValue"];
                }
            }
            // On Ajax-flagged loads the restore is repeated through SetSaAndPuVoucherType, which
            // also sets which combo is displayed.
            var isAjaxRquest = SCMSession.GetSession("IsAjaxRquest");
            if (isAjaxRquest != null && (bool)isAjaxRquest)
            {
                SetSaAndPuVoucherType();
            }
        }

        /// <summary>
        /// Guarantees the "tab" key exists. SetVoucherTypeByTabGroup reads tabs["tab"] with the
        /// indexer and would throw KeyNotFoundException without it.
        /// </summary>
        private void InitComStockViewState()
        {
            // Stored as a new dictionary when missing, so the later indexer reads on "tab"
            // succeed.
            tabs = GetSessionValue("tabs");
            if (tabs == null)
            {
                tabs = new Dictionary<string, string>();
            }
            if (!tabs.ContainsKey("tab"))
            {
                // The product voucher tab is the default, so an unmapped first click resolves to
                // the product combo in SetVoucherTypeByTabGroup.
                tabs["tab"] = "tabProductVoucher";
            }

            // Written back directly through SCMSession.
            SCMSession.SetSession("tabs", tabs);
        }

        /// <summary>
        /// Writes the resource texts into client-side variables that the tab script uses for
        /// titles. The texts go between single quotes unescaped, so a resource text containing an
        /// apostrophe would end the string early.
        /// </summary>
        private void ResponseScript()
        {
            // One script block declares a JavaScript variable per relation title.
            StringBuilder sb = new StringBuilder();

            //往页面添加保持title的javascript
            sb.Append("var SaleOrderTrace_SaleOrder_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_SaleOrder_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_SaleDelivery_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_SaleDelivery_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_SaleInvoice_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_SaleInvoice_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_SaleOut_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_SaleOut_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_OtherDispatch_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OtherDispatch_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_ArapReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapReceive_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_ArapPreReceiveToReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapPreReceiveToReceive_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_ArapReceiveToPayment_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapReceiveToPayment_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_PurchaseOrder_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseOrder_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_PurchaseArrival_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseArrival_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_PurchaseInvoice_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseInvoice_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_PurchaseReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseReceive_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_OtherReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OtherReceive_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_ArapPaymment_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapPaymment_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_ArapPrePaymentToPayment_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ArapPrePaymentToPayment_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_ProductReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_ProductReceive_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_MaterialDispatch_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_MaterialDispatch_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_OrigPurchaseArrival_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OrigPurchaseArrival_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_OrigPurchaseReceive_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OrigPurchaseReceive_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_OrigSaleDelivery_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OrigSaleDelivery_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_OrigSaleOut_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_OrigSaleOut_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_PurchaseRequest_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_PurchaseRequest_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_Expense_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_Expense_Relation").ToString() + "';");
            sb.Append("var SaleOrderTrace_Income_Relation='" + this.GetGlobalResourceObject("SA", "SaleOrderTrace_Income_Relation").ToString() + "';");
            sb.Append("var ManufactureOrderTrace_ManuOrder_Relation='" + this.GetGlobalResourceObject("MP", "ManufactureOrderTrace_ManuOrder_Relation").ToString() + "';");
            sb.Append("var ManufactureOrderTrace_ARAP0304_Relation='" + this.GetGlobalResourceObject("MP", "ManufactureOrderTrace_ARAP0304_Relation").ToString() + "';");

            // The last argument is false, so the script tags are written here by hand.
            ClientScript.RegisterClientScriptBlock(GetType(), "TabTitleScript", "<script type='text/javascript'>" + sb.ToString() + "</script>", false);

            // The template comes from PagePreConditionManager and is registered with script tags
            // added by ClientScript.
            string OnBeforeCreateTab = Ufida.T.BAP.Web.Util.PagePreConditionManager.OnbeforcreatetabTemplate;
            // Registered under the page base type and a fixed key. ASP.NET emits a block once per
            // type and key pair.
            ClientScript.RegisterClientScriptBlock(typeof(Lanmeria.EAP.TSystem.Web.UI.Page), "onBeforeCreateTab", OnBeforeCreateTab, true);
        }
        /// <summary>
        /// 为表格回车添加事件
        /// </summary>
        private void RegisterEvent()
        {
            // Both strips call the same client function when a tab is selected.
            MPProductInfoRadTabStrip.OnClientTabSelected = "OnTabClicked";
            MPSupplyRadTabStrip.OnClientTabSelected = "OnTabClicked";

            //双击事件
            gridSaleVoucher.OnRowDblClicked = "OnSaleVoucherGridDblClick";
            // Each voucher grid has its own client double-click handler. The info grids get none.
            gridPurchaseVoucher.OnRowDblClicked = "OnPurchaseVoucherGridDblClick";
            gridProductVoucher.OnRowDblClicked = "OnProductVoucherGridDblClick";
            gridSupplyVoucher.OnRowDblClicked = "OnSupplyVoucherGridDblClick";
            gridConsignVoucher.OnRowDblClicked = "OnConsignVoucherGridDblClick";
            gridConsignIssuanceVoucher.OnRowDblClicked = "OnConsignIssuanceVoucherGridDblClick";
            gridOtherStockVoucher.OnRowDblClicked = "OnOtherStockVoucherGridDblClick";


            // Every pager shares one handler, which finds its grid through the pager's parent.
            gridSaleInfoPager.PageIndexChanged += PageIndexChanged;
            gridSaleVoucherPager.PageIndexChanged += PageIndexChanged;

            
            // The purchase voucher pager is attached before the purchase info pager, and the order
            // has no effect.
            gridPurchaseVoucherPager.PageIndexChanged += PageIndexChanged;
            
            gridPurchaseInfoPager.PageIndexChanged += PageIndexChanged;
            gridProductInfoPager.PageIndexChanged += PageIndexChanged;
            gridProductVoucherPager.PageIndexChanged += PageIndexChanged;
            gridSupplyInfoPager.PageIndexChanged += PageIndexChanged;
            gridSupplyVoucherPager.PageIndexChanged += PageIndexChanged;
            gridConsignInfoPager.PageIndexChanged += PageIndexChanged;
            gridConsignVoucherPager.PageIndexChanged += PageIndexChanged;
            gridConsignIssuanceInfoPager.PageIndexChanged += PageIndexChanged;
            gridConsignIssuanceVoucherPager.PageIndexChanged += PageIndexChanged;
            gridOtherStockInfoPager.PageIndexChanged += PageIndexChanged;
            gridOtherStockVoucherPager.PageIndexChanged += PageIndexChanged;

        }
        #endregion
        /// <summary>
        /// 底部分页发生改变
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void PageIndexChanged(object source, PageIndexChangedEventArgs e)
        {
            //重写TongGrid里面相关方法，从0开始PID;
            SetGridByPage(((Control)source).Parent.Controls[1] as TongGrid, e.PageSize, e.CurrentPageIndex - 1);
            // The page size the user picked is written onto the grid and stored, so a later full
            // bind can read it back through GetGridPageSize.
            var grid = ((Control)source).Parent.Controls[1] as TongGrid;
            // Throws NullReferenceException if child index 1 of the pager's parent is not a
            // TongGrid. For example, the pager reports page 3, SetGridByPage gets index 2, and the
            // pager is then set to show 3.
            grid.PageSize = e.PageSize;
            SetObjectToSession(grid.ID, grid);
            // Rebinding can reset combo text and visibility, so the saved product, supply and
            // purchase selections are applied again afterwards.
            SetSaAndPuVoucherType();
        }
        #region 报表行绑定

        /// <summary>
        /// Runs the first-page bind of all six manufacture grids in a fixed order. Sale, consign
        /// and other-stock grids are not bound here.
        /// </summary>
        private void BindGrid(Dictionary<string, object> queryParameters)
        {
            // Errors are passed to HandleException, which rethrows, so a failed bind still reaches
            // the caller.
            try
            {
                // A missing or logged-out user raises a session exception before any service call.
                // HandleException rethrows it to the caller.
                if (BusinessContext.Current.UserInfo == null || !BusinessContext.Current.UserInfo.IsLogin)
                {
                    // Thrown inside the try, so it also goes through HandleException.
                    throw new Ufida.T.EAP.ErrorInfo.SessionException();
                }
                //产品信息
                BindProductInfoGrid(queryParameters, GetGridPageSize(GetObjectFromSession(productInfoID) as TongGrid), 0, false);
                //产品单据列表
                ManuOrderTraceVoucherTypeValue = GetSessionValue("ManuOrderTraceVoucherTypeValue");
                // "1" is the value of the "All" item, and the service expects an empty string to
                // mean no type filter. For example, "1" becomes "" and any other ID passes
                // through.
                var productVoucherType = ManuOrderTraceVoucherTypeValue["productSelectValue"] == "1" ? "" : ManuOrderTraceVoucherTypeValue["productSelectValue"];

                // GetGridPageSize replaces an unset size of -1 with 10 on the cached grid before
                // this bind uses it.
                BindProductVoucherGrid(productVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(productVoucherID) as TongGrid), 0, false); 
                //物料需求信息
                BindSupplyInfoGrid(queryParameters, GetGridPageSize(GetObjectFromSession(supplyInfoID) as TongGrid), 0, false);
                //物料需求单据
                var supplyOrderType = ManuOrderTraceVoucherTypeValue["SupplyOrderSelectValue"] == "1" ? "" : ManuOrderTraceVoucherTypeValue["SupplyOrderSelectValue"];

                // Supply vouchers use the stored supply selection with the same "1"-to-empty
                // mapping.
                BindSupplyVoucherGrid(supplyOrderType, queryParameters, GetGridPageSize(GetObjectFromSession(supplyVoucherID) as TongGrid), 0, false);
                //采购订单信息
                BindPurchaseInfoGrid(queryParameters, GetGridPageSize(GetObjectFromSession(purchaseInfoID) as TongGrid), 0, false);
                //采购单据列表
                var purchaseVoucherType = ManuOrderTraceVoucherTypeValue["PurchaseOrderSelectValue"] == "1" ? "" : ManuOrderTraceVoucherTypeValue["PurchaseOrderSelectValue"];
                // Purchase vouchers are bound last with the mapped purchase selection.
                BindPurchaseVoucherGrid(purchaseVoucherType, queryParameters, GetGridPageSize(GetObjectFromSession(purchaseVoucherID) as TongGrid), 0, false);
                // The explicit return ends the try block without reaching the handler.
                return;
            }
            catch (Exception exp)
            {
                this.HandleException(exp);
            }
        }

        //销售订单信息
        public object[] BindSaleInfoGrid(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            // Both objects come from the cache and are used without a null check. If
            // SetGridAndGridPagerToSession has not run in this session, this throws
            // NullReferenceException.
            thisGridSaleInfo = GetObjectFromSession(saleInfoID) as TongGrid;
            thisGridSaleInfoPager = GetObjectFromSession(saleInfoPagerID) as GridPager;
            int pTotalPage, pTotalCount;
            // The service returns one page of rows and sets the total page and row counts through
            // out parameters. The sort clause comes from the grid's column set.
            DataTable saleinfotable = saleOrderTraceToolService.FindSaleInfor(queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridSaleInfo));

            //设置Pager属性
            thisGridSaleInfoPager.TotalPage = pTotalPage;
            // Totals are copied to the pager before the grid binds.
            thisGridSaleInfoPager.TotalCount = pTotalCount;
            // The pager counts pages from 1 while the service counts from 0. For example,
            // pageIndex 0 is shown as page 1.
            thisGridSaleInfoPager.PageIndex = pageIndex + 1;
            //绑定GRID
            thisGridSaleInfo.DataSource = saleinfotable;
            thisGridSaleInfo.DataBind();

            // Result layout shared by all Bind methods: [0] data table, [1] total pages, [2] total
            // rows, [3] page index counted from 1. The client script reads these positions, so the
            // order must not change.
            object[] result = new object[4];
            result.SetValue(saleinfotable, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            //把Grid和Pager扔回Session里
            SetObjectToSession(saleInfoID, thisGridSaleInfo);
            SetObjectToSession(saleInfoPagerID, thisGridSaleInfoPager);
            return result;
        }

        //销售单据列表
        public object[] BindSaleVoucherGrid(string saleVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            // Grid and pager are taken from the cache, not from the page fields. The
            // saleVoucherType string goes to the service as given.
            thisGridSaleVoucher = GetObjectFromSession(saleVoucherID) as TongGrid;
            thisGridSaleVoucherPager = GetObjectFromSession(saleVoucherPagerID) as GridPager;
            object[] result = new object[4];
            int pTotalPage, pTotalCount;
            // Uses saleOrderTraceToolService, not sos.
            DataTable dt = saleOrderTraceToolService.FindSaleVoucher(saleVoucherType, queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridSaleVoucher));
            result.SetValue(dt, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            thisGridSaleVoucherPager.TotalPage = pTotalPage;
            thisGridSaleVoucherPager.TotalCount = pTotalCount;
            thisGridSaleVoucherPager.PageIndex = pageIndex + 1;
            thisGridSaleVoucher.DataSource = dt;
            thisGridSaleVoucher.DataBind();
            // The updated grid and pager are written back, so a later paging call sees the new
            // totals.
            SetObjectToSession(saleVoucherID, thisGridSaleVoucher);
            SetObjectToSession(saleVoucherPagerID, thisGridSaleVoucherPager);
            return result;
        }
        //委外加工信息
        public object[] BindConsignInfoGrid(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            // Consign info follows the same pattern as sale info: read from cache, query, update
            // pager and grid, write back.
            thisGridConsignInfo = GetObjectFromSession(consignInfoID) as TongGrid;
            thisGridConsignInfoPager = GetObjectFromSession(consignInfoPagerID) as GridPager;
            int pTotalPage, pTotalCount;
            DataTable table = saleOrderTraceToolService.FindConsignInfor(queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridConsignInfo));

            //设置Pager属性
            thisGridConsignInfoPager.TotalPage = pTotalPage;
            thisGridConsignInfoPager.TotalCount = pTotalCount;
            thisGridConsignInfoPager.PageIndex = pageIndex + 1;
            //绑定GRID
            thisGridConsignInfo.DataSource = table;
            thisGridConsignInfo.DataBind();

            object[] result = new object[4];
            result.SetValue(table, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            //把Grid和Pager扔回Session里
            SetObjectToSession(consignInfoID, thisGridConsignInfo);
            SetObjectToSession(consignInfoPagerID, thisGridConsignInfoPager);
            return result;
        }

        //委外加工单据列表
        public object[] BindConsignVoucherGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridConsignVoucher = GetObjectFromSession(consignVoucherID) as TongGrid;
            thisGridConsignVoucherPager = GetObjectFromSession(consignVoucherPagerID) as GridPager;
            int pTotalPage, pTotalCount;
            // The consign voucher type is passed unchanged. SetGridByPage and SetGridByVoucherType
            // do not turn "1" into an empty filter.
            DataTable dt = saleOrderTraceToolService.FindConsignVoucher(stockVoucherType, queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridConsignVoucher));
            thisGridConsignVoucherPager.TotalPage = pTotalPage;
            thisGridConsignVoucherPager.TotalCount = pTotalCount;
            thisGridConsignVoucherPager.PageIndex = pageIndex + 1;
            thisGridConsignVoucher.DataSource = dt;
            thisGridConsignVoucher.DataBind();
            object[] result = new object[4];
            result.SetValue(dt, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            SetObjectToSession(consignVoucherID, thisGridConsignVoucher);
            SetObjectToSession(consignVoucherPagerID, thisGridConsignVoucherPager);
            return result;
        }
        //委外出库信息
        public object[] BindConsignIssuanceInfoGrid(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            // Reads under consignIssUanceInfoID, whose value is "gridConsignIssuanceInfo".
            thisGridConsignIssuanceInfo = GetObjectFromSession(consignIssUanceInfoID) as TongGrid;
            thisGridConsignIssuanceInfoPager = GetObjectFromSession(consignIssuanceInfoPagerID) as GridPager;
            int pTotalPage, pTotalCount;
            DataTable table = saleOrderTraceToolService.FindConsignIssuanceInfor(queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridConsignIssuanceInfo));

            //设置Pager属性
            thisGridConsignIssuanceInfoPager.TotalPage = pTotalPage;
            thisGridConsignIssuanceInfoPager.TotalCount = pTotalCount;
            thisGridConsignIssuanceInfoPager.PageIndex = pageIndex + 1;
            //绑定GRID
            thisGridConsignIssuanceInfo.DataSource = table;
            thisGridConsignIssuanceInfo.DataBind();

            object[] result = new object[4];
            result.SetValue(table, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            //把Grid和Pager扔回Session里
            SetObjectToSession(consignIssUanceInfoID, thisGridConsignIssuanceInfo);
            SetObjectToSession(consignIssuanceInfoPagerID, thisGridConsignIssuanceInfoPager);
            return result;
        }

        //委外出库单据列表
        public object[] BindConsignIssuanceVoucherGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridConsignIssuanceVoucher = GetObjectFromSession(consignIssuanceVoucherID) as TongGrid;
            // The pager key is consignissuanceVoucherPagerID, whose value is
            // "gridConsignIssuanceVoucherPager".
            thisGridConsignIssuanceVoucherPager = GetObjectFromSession(consignissuanceVoucherPagerID) as GridPager;
            int pTotalPage, pTotalCount;
            DataTable dt = saleOrderTraceToolService.FindConsignIssuanceVoucher(stockVoucherType, queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridConsignIssuanceVoucher));
            thisGridConsignIssuanceVoucherPager.TotalPage = pTotalPage;
            thisGridConsignIssuanceVoucherPager.TotalCount = pTotalCount;
            thisGridConsignIssuanceVoucherPager.PageIndex = pageIndex + 1;
            thisGridConsignIssuanceVoucher.DataSource = dt;
            thisGridConsignIssuanceVoucher.DataBind();
            object[] result = new object[4];
            result.SetValue(dt, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            SetObjectToSession(consignIssuanceVoucherID, thisGridConsignIssuanceVoucher);
            SetObjectToSession(consignissuanceVoucherPagerID, thisGridConsignIssuanceVoucherPager);
            return result;
        }

        //出入库信息
        public object[] BindOtherStockInfoGrid(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            // Other stock info uses saleOrderTraceToolService and the keys "gridOtherStockInfo"
            // and "gridOtherStockInfoPager".
            thisGridOtherStockInfo = GetObjectFromSession(otherInfoID) as TongGrid;
            thisGridOtherStockInfoPager = GetObjectFromSession(otherInfoPagerID) as GridPager;
            int pTotalPage, pTotalCount;
            DataTable table = saleOrderTraceToolService.FindOtherStockInfor(queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridOtherStockInfo));

            //设置Pager属性
            thisGridOtherStockInfoPager.TotalPage = pTotalPage;
            thisGridOtherStockInfoPager.TotalCount = pTotalCount;
            thisGridOtherStockInfoPager.PageIndex = pageIndex + 1;
            //绑定GRID
            thisGridOtherStockInfo.DataSource = table;
            thisGridOtherStockInfo.DataBind();

            object[] result = new object[4];
            result.SetValue(table, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            //把Grid和Pager扔回Session里
            SetObjectToSession(otherInfoID, thisGridOtherStockInfo);
            SetObjectToSession(otherInfoPagerID, thisGridOtherStockInfoPager);
            return result;
        }

        //出入库单据列表
        public object[] BindOtherStockVoucherGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            thisGridOtherStockVoucher = GetObjectFromSession(otherVoucherID) as TongGrid;
            thisGridOtherStockVoucherPager = GetObjectFromSession(otherVoucherPagerID) as GridPager;
            int pTotalPage, pTotalCount;
            // The other stock type comes from the caller: the selected value or the active stock
            // combo's value.
            DataTable dt = saleOrderTraceToolService.FindOtherStockVoucher(stockVoucherType, queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridOtherStockVoucher));
            thisGridOtherStockVoucherPager.TotalPage = pTotalPage;
            thisGridOtherStockVoucherPager.TotalCount = pTotalCount;
            thisGridOtherStockVoucherPager.PageIndex = pageIndex + 1;
            thisGridOtherStockVoucher.DataSource = dt;
            thisGridOtherStockVoucher.DataBind();
            object[] result = new object[4];
            result.SetValue(dt, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            SetObjectToSession(otherVoucherID, thisGridOtherStockVoucher);
            SetObjectToSession(otherVoucherPagerID, thisGridOtherStockVoucherPager);
            return result;
        }

        //采购订单信息
        public object[] BindPurchaseInfoGrid(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            // These defaults are what the pager shows when the service is skipped for the root
            // node.
            int pTotalPage = 1;
            int pTotalCount = 0;
            // queryParameters must contain "TreeNodeType", or the indexer below throws
            // KeyNotFoundException.
            thisGridPurchaseInfo = GetObjectFromSession(purchaseInfoID) as TongGrid;
            thisGridPurchaseInfoPager = GetObjectFromSession(purchaseInfoPagerID) as GridPager;
            DataTable dt = new DataTable();
            // The root node carries no order, so no service call is made. The grid binds an empty
            // table and the pager shows 1 page with 0 rows.
            if (queryParameters["TreeNodeType"].ToString() != "Root")
            {
                // sos is called only for non-root nodes.
                dt = sos.FindPurchaseInfor(queryParameters,
                                                               pageSize,
                                                               pageIndex,
                                                               out pTotalPage,
                                                               out pTotalCount,
                                                               GetOrderFields(thisGridPurchaseInfo));
            }
            object[] result = new object[4];
            result.SetValue(dt, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            thisGridPurchaseInfoPager.TotalPage = pTotalPage;
            thisGridPurchaseInfoPager.TotalCount = pTotalCount;
            thisGridPurchaseInfoPager.PageIndex = pageIndex + 1;
            thisGridPurchaseInfo.DataSource = dt;
            thisGridPurchaseInfo.DataBind();

            // Written back even for the root node, so the cache holds the empty bind.
            SetObjectToSession(purchaseInfoID, thisGridPurchaseInfo);
            SetObjectToSession(purchaseInfoPagerID, thisGridPurchaseInfoPager);
            return result;
        }
        /// <summary>
        /// 采购订单单据
        /// </summary>
        /// <param name="purchaseVoucherType"></param>
        /// <param name="queryParameters"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="isUseCache"></param>
        /// <returns></returns>

        public object[] BindPurchaseVoucherGrid(string purchaseVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            // Same root-node defaults as the purchase info grid: one page, zero rows.
            int pTotalPage = 1;
            int pTotalCount = 0;
            thisGridPurchaseVoucher = GetObjectFromSession(purchaseVoucherID) as TongGrid;
            thisGridPurchaseVoucherPager = GetObjectFromSession(purchaseVoucherPagerID) as GridPager;
            DataTable dt = new DataTable();
            // The root test needs "TreeNodeType", which TreeViewNodeClick always adds.
            if (queryParameters["TreeNodeType"].ToString() != "Root")
            {
                // The purchase voucher type comes from BindGrid (mapped) or from the Ajax paths
                // (raw).
                dt = sos.FindPurchaseVoucher(purchaseVoucherType, queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridPurchaseVoucher));
            }
            thisGridPurchaseVoucherPager.TotalPage = pTotalPage;
            thisGridPurchaseVoucherPager.TotalCount = pTotalCount;
            thisGridPurchaseVoucherPager.PageIndex = pageIndex + 1;
            thisGridPurchaseVoucher.DataSource = dt;
            thisGridPurchaseVoucher.DataBind();
            object[] result = new object[4];
            result.SetValue(dt, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            SetObjectToSession(purchaseVoucherID, thisGridPurchaseVoucher);
            SetObjectToSession(purchaseVoucherPagerID, thisGridPurchaseVoucherPager);
            return result;
        }

        //产品信息
        public object[] BindProductInfoGrid(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            int pTotalPage = 1;
            int pTotalCount = 0;


            // Product info reads its grid and pager from the cache like the other Bind methods.
            thisGridProductInfo = GetObjectFromSession(productInfoID) as TongGrid;
            thisGridProductInfoPager = GetObjectFromSession(productInfoPagerID) as GridPager;
            // The sort clause is read before the root test, so the column set lookup runs even
            // when the service is skipped.
            var str = GetOrderFields(thisGridProductInfo);
            DataTable productdtresult = new DataTable();
            //数据接口随机应变
            if (queryParameters["TreeNodeType"].ToString() != "Root")
            {
                // The service fills pTotalPage and pTotalCount only for non-root nodes. Otherwise
                // the defaults of 1 and 0 stay.
                productdtresult = sos.FindProductInfor(queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     str);
            }
            // The pager shows the page index plus one, so index 0 displays as page 1.
            thisGridProductInfoPager.TotalPage = pTotalPage;
            thisGridProductInfoPager.TotalCount = pTotalCount;
            thisGridProductInfoPager.PageIndex = pageIndex + 1;
            thisGridProductInfo.DataSource = productdtresult;
            thisGridProductInfo.DataBind();
            object[] result = new object[4];
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            //把Grid和Pager扔回Session里
            SetObjectToSession(productInfoID, thisGridProductInfo);
            SetObjectToSession(productInfoPagerID, thisGridProductInfoPager);
            return result;
        }

        //产品单据列表
        public object[] BindProductVoucherGrid(string MPVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            // Product vouchers use MPVoucherType as the filter. BindGrid passes an empty string
            // for "All".
            int pTotalPage = 1;
            int pTotalCount = 0;
            thisGridProductVoucher = GetObjectFromSession(productVoucherID) as TongGrid;
            thisGridProductVoucherPager = GetObjectFromSession(productVoucherPagerID) as GridPager;
            DataTable dt = new DataTable();

            if (queryParameters["TreeNodeType"].ToString() != "Root")
            {
                // sos filters product vouchers by MPVoucherType.
                dt = sos.FindProductVoucher(MPVoucherType, queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridProductVoucher));
            }

            thisGridProductVoucherPager.TotalPage = pTotalPage;
            thisGridProductVoucherPager.TotalCount = pTotalCount;
            thisGridProductVoucherPager.PageIndex = pageIndex + 1;
            thisGridProductVoucher.DataSource = dt;
            thisGridProductVoucher.DataBind();
            object[] result = new object[4];
            result.SetValue(dt, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            // Grid and pager go back into the cache under the product voucher keys.
            SetObjectToSession(productVoucherID, thisGridProductVoucher);
            SetObjectToSession(productVoucherPagerID, thisGridProductVoucherPager);
            return result;
        }
        /// <summary>
        /// 设置物料需求分页数据源
        /// </summary>
        /// <param name="queryParameters"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="isUseCache"></param>
        /// <returns></returns>
        public object[] BindSupplyInfoGrid(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            int pTotalPage = 1;
            int pTotalCount = 0;
            // Supply info fetches its grid and pager under "gridSupplyInfo" and
            // "gridSupplyInfoPager".
            thisGridSupplyInfo = GetObjectFromSession(supplyInfoID) as TongGrid;
            thisGridSupplyInfoPager = GetObjectFromSession(supplyInfoPagerID) as GridPager;
            DataTable dt = new DataTable();
            //数据接口随机应变
            if (queryParameters["TreeNodeType"].ToString() != "Root")
            {
                // The service is skipped for the root node, and the empty table is bound instead.
                dt = sos.FindSupplyInfor(queryParameters,
                                                               pageSize,
                                                               pageIndex,
                                                               out pTotalPage,
                                                               out pTotalCount,
                                                               GetOrderFields(thisGridSupplyInfo));
            }

            //设置Pager属性
            thisGridSupplyInfoPager.TotalPage = pTotalPage;
            thisGridSupplyInfoPager.TotalCount = pTotalCount;
            thisGridSupplyInfoPager.PageIndex = pageIndex + 1;
            //绑定GRID
            thisGridSupplyInfo.DataSource = dt;
            thisGridSupplyInfo.DataBind();

            object[] result = new object[4];
            result.SetValue(dt, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            //把Grid和Pager扔回Session里
            SetObjectToSession(supplyInfoID, thisGridSupplyInfo);
            SetObjectToSession(supplyInfoPagerID, thisGridSupplyInfoPager);
            return result;
        }

        /// <summary>
        /// 设置物料需求单据数据源
        /// </summary>
        /// <param name="stockVoucherType"></param>
        /// <param name="queryParameters"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="isUseCache"></param>
        /// <returns></returns>
        public object[] BindSupplyVoucherGrid(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, bool isUseCache)
        {
            int pTotalPage = 1;
            int pTotalCount = 0;
            // Supply vouchers use stockVoucherType, which comes from the supply selection in
            // BindGrid or from the Ajax paths.
            thisGridSupplyVoucher = GetObjectFromSession(supplyVoucherID) as TongGrid;
            thisGridSupplyVoucherPager = GetObjectFromSession(supplyVoucherPagerID) as GridPager;
            DataTable dt = new DataTable();
            if (queryParameters["TreeNodeType"].ToString() != "Root")
            {

                // sos filters supply vouchers by the type passed in.
                dt = sos.FindSupplyVoucher(stockVoucherType, queryParameters,
                                                                     pageSize,
                                                                     pageIndex,
                                                                     out pTotalPage,
                                                                     out pTotalCount,
                                                                     GetOrderFields(thisGridSupplyVoucher));
            }

            thisGridSupplyVoucherPager.TotalPage = pTotalPage;
            thisGridSupplyVoucherPager.TotalCount = pTotalCount;
            thisGridSupplyVoucherPager.PageIndex = pageIndex + 1;
            thisGridSupplyVoucher.DataSource = dt;
            thisGridSupplyVoucher.DataBind();
            object[] result = new object[4];
            result.SetValue(dt, 0);
            result.SetValue(pTotalPage, 1);
            result.SetValue(pTotalCount, 2);
            result.SetValue(pageIndex + 1, 3);
            // Written back like the other grids.
            SetObjectToSession(supplyVoucherID, thisGridSupplyVoucher);
            SetObjectToSession(supplyVoucherPagerID, thisGridSupplyVoucherPager);
            return result;
        }

        /// <summary>
        /// -1 is treated as "not set" and replaced by the default of 10. The stored grid is updated
        /// in place, and because the cache holds the same object this default sticks.
        /// </summary>
        private int GetGridPageSize(TongGrid grid)
        {
            // A null grid throws NullReferenceException. For example, PageSize -1 becomes 10, and
            // the method returns 10.
            if (grid.PageSize == -1)
            {
                grid.PageSize = 10;
            }
            return grid.PageSize;
        }

        /// <summary>
        /// Column set names are derived from grid IDs: "gridProductInfo" becomes
        /// "ManufactureOrderTraceRpt-ProductInfo". InitColumnSet registers the Info sets with a
        /// trailing "r" ("ProductInfor"), so the three manufacture Info grids get the "r" appended.
        /// </summary>
        private string GetOrderFields(TongGrid grid)
        {
            // Replace changes every "grid" in the ID. For example, "gridSupplyVoucher" becomes
            // "ManufactureOrderTraceRpt-SupplyVoucher".
            var columnsetname = grid.ID.Replace("grid", "ManufactureOrderTraceRpt-");
            var str = "";
            try
            {
                // Only the three manufacture info names get the "r" before the first lookup.
                if ((columnsetname == "ManufactureOrderTraceRpt-ProductInfo") || (columnsetname == "ManufactureOrderTraceRpt-PurchaseInfo") || (columnsetname == "ManufactureOrderTraceRpt-SupplyInfo"))
                {
                    columnsetname += "r";
                }
                // This uses the user of the current request, taken from the business context.
                str = ColumnSetHelp.GetSortClauseFromColumnSet(BusinessContext.Current.UserInfo.UserName, columnsetname);
            }
            catch (Exception)
            {
                // The retry appends "r" to whatever name failed. For example,
                // "ManufactureOrderTraceRpt-SaleInfo" is retried as
                // "ManufactureOrderTraceRpt-SaleInfor". A second failure is not caught.
                columnsetname += "r";
                str = ColumnSetHelp.GetSortClauseFromColumnSet(BusinessContext.Current.UserInfo.UserName, columnsetname);
            }
            return str;
        }
        /// <summary>
        /// 重新设置Grid分页
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        private void SetGridByPage(TongGrid grid, int pageSize, int pageIndex)
        {
            // The bind method is found by name: "gridSupplyVoucher" becomes
            // "BindSupplyVoucherGrid". Every grid ID must therefore be "grid" + X with a matching
            // public method "BindXGrid". GetMethod without binding flags finds public instance
            // methods only, so making a Bind method private makes this lookup return null and the
            // Invoke throws.
            var queryParameters = GetQuaryParameters("queryParameters");
            // For example, "gridConsignIssuanceInfo" becomes "BindConsignIssuanceInfoGrid".
            var methodName = "Bind" + grid.ID.Replace("grid",
                                                      String.Empty) + "Grid";

            // Without stored query parameters no tree node has been picked yet, so paging does
            // nothing.
            if (queryParameters == null || queryParameters.Count == 0)
            {
                return;
            }
            // Stays empty only if every branch below fails to assign it.
            string combName = string.Empty;

            // Sale grids read a "saleOrderSelectValue" key that this page never writes to
            // ManuOrderTraceVoucherTypeValue. The lookup throws, and the catch falls back to the
            // sale combo's value.
            if (grid.ID.IndexOf("Sale") != -1)
            {
                try
                {
                    combName = ManuOrderTraceVoucherTypeValue["saleOrderSelectValue"].ToString();
                }
                catch (Exception)
                {
                    // The fallback reads the sale combo, which InitComBox keeps at "1".
                    combName = combSaleVoucherType.Value;
                }
            }
            else if (grid.ID.IndexOf("Purchase") != -1)
            {
                // The purchase filter comes from the stored selection. If the key or the
                // dictionary is missing, it falls back to the purchase combo's current value.
                try
                {
                    combName = ManuOrderTraceVoucherTypeValue["PurchaseOrderSelectValue"].ToString();
                }
                catch (Exception)
                {
                    // The fallback reads the rendered purchase combo, which InitComBox set from
                    // the remembered purchase choice.
                    combName = combPurchaseVoucherType.Value;
                }

            }
            else
            {
                // Every other grid takes its filter from whichever stock combo is shown as
                // inline-block, as chosen by getRefVoucherType.
                combName = getRefVoucherType().Value;
            }
            // Voucher bind methods take the voucher type as their first argument and Info bind
            // methods do not. The split relies on the ID containing "Voucher", so the two argument
            // lists must stay in step with the signatures.
            if (grid.ID.IndexOf("Voucher") != -1)
            {
                // The value "1" is passed through unchanged here. Only BindGrid turns "1" (all)
                // into an empty filter, so each service receives whatever the combo holds.
                this.GetType().GetMethod(methodName).Invoke(this,
                                                        new object[]
                                                        { combName, queryParameters, pageSize, pageIndex, true });
            }
            else
            {
                //信息表格的代码
                this.GetType().GetMethod(methodName).Invoke(this,
                                                        new object[]
                                                        { queryParameters, pageSize, pageIndex, true });

            }
        }

        private RefComboBox getRefVoucherType()
        {
            // Starts as an unconfigured combo. If no working combo is inline-block, this one is
            // returned.
            RefComboBox tempcomboBox = new RefComboBox();

            // Checks run in a fixed order and a later match replaces an earlier one. For example,
            // if product and purchase are both inline-block, PurchaseVoucherType is returned.
            if (consignVoucherType.Style[HtmlTextWriterStyle.Display] == "inline-block")
            {
                tempcomboBox = consignVoucherType;
            }
            if (supplyVoucherType.Style[HtmlTextWriterStyle.Display] == "inline-block")
            {
                tempcomboBox = supplyVoucherType;
            }
            if (productVoucherType.Style[HtmlTextWriterStyle.Display] == "inline-block")
            {
                tempcomboBox = productVoucherType;
            }
            if (otherStockVoucherType.Style[HtmlTextWriterStyle.Display] == "inline-block")
            {
                tempcomboBox = otherStockVoucherType;
            }
            if (consignIssuanceVoucherType.Style[HtmlTextWriterStyle.Display] == "inline-block")
            {
                tempcomboBox = consignIssuanceVoucherType;
            }
            // PurchaseVoucherType is checked last, so it wins whenever it is displayed.
            if (PurchaseVoucherType.Style[HtmlTextWriterStyle.Display] == "inline-block")
            {
                tempcomboBox = PurchaseVoucherType;
            }

            return tempcomboBox;
        }

        /// <summary>
        /// Stores value and name as a pair, keyed by combo ID and by combo ID + "Name".
        /// InitSessions and setPageVoucherTypeValue read the pair back using that naming.
        /// </summary>
        public void setVoucherTypeValue(string comboBoxName, string selectedName, string selectedValue)
        {

            // A missing dictionary becomes a new one, so the first selection creates the entry.
            voucherTypeSelectValue = GetSessionValue("voucherTypeSelectValue");
            if (voucherTypeSelectValue == null)
            {
                voucherTypeSelectValue = new Dictionary<string, string>();
            }

            // A name that matches no case saves the dictionary unchanged.
            switch (comboBoxName)
            {
                case "combSupplyVoucherType":
                    voucherTypeSelectValue["combSupplyVoucherType"] = selectedValue;
                    voucherTypeSelectValue["combSupplyVoucherTypeName"] = selectedName;
                    supplyVoucherType.Text = selectedName; supplyVoucherType.Value = selectedValue;
                    break;
                case "combOtherStockVoucherType":
                    voucherTypeSelectValue["combOtherStockVoucherType"] = selectedValue;
                    voucherTypeSelectValue["combOtherStockVoucherTypeName"] = selectedName;
                    otherStockVoucherType.Text = selectedName; otherStockVoucherType.Value = selectedValue;
                    break;
                case "combProductVoucherType":
                    voucherTypeSelectValue["combProductVoucherType"] = selectedValue;
                    voucherTypeSelectValue["combProductVoucherTypeName"] = selectedName;
                    productVoucherType.Text = selectedName; productVoucherType.Value = selectedValue;
                    break;

                case "combConsignVoucherType":
                    // For consign the name is stored before the value. The order makes no
                    // difference to the dictionary.
                    voucherTypeSelectValue["combConsignVoucherTypeName"] = selectedName;
                    voucherTypeSelectValue["combConsignVoucherType"] = selectedValue;
                    consignVoucherType.Text = selectedName; consignVoucherType.Value = selectedValue;
                    break;
                case "combConsignIssuanceVoucherType":
                    voucherTypeSelectValue["combConsignIssuanceVoucherType"] = selectedValue;
                    voucherTypeSelectValue["combConsignIssuanceVoucherTypeName"] = selectedName;
                    consignIssuanceVoucherType.Text = selectedName; consignIssuanceVoucherType.Value = selectedValue;
                    break;

                case "combPurchaseVoucherType":
                    voucherTypeSelectValue["combPurchaseVoucherType"] = selectedValue;
                    voucherTypeSelectValue["combPurchaseVoucherTypeName"] = selectedName;
                    // This updates the cached PurchaseVoucherType combo, not
                    // combPurchaseVoucherType, which renders on the page.
                    PurchaseVoucherType.Text = selectedName; PurchaseVoucherType.Value = selectedValue;
                    break;

            }
            SetSessionValue("voucherTypeSelectValue", voucherTypeSelectValue);
        }
        #endregion
        #region 初始化SESSION
        /// <summary>
        /// Runs for requests that are neither a tree click nor a refresh. It clears the stored
        /// query parameters, so paging after this does nothing until a node is clicked again.
        /// </summary>
        private void InitSearchFilter()
        {
            // Clears the stored query, so paging and type changes return early until a node is
            // clicked again.
            SCMSession.SetSession("queryParameters", null);
            // Stores the current plan's where-clause for this page.
            SearchOql = searchService.GetCurrentSearchPlanSQLWhere("MP_ManufactureOrderTraceRpt", SearchStyle.ReportSearch);
            // Uses the current user's plan for the same report key as the where-clause above.
            var item = searchService.GetCurrentSearchPlan("MP_ManufactureOrderTraceRpt",
                                                          SearchStyle.ReportSearch, UserID);
            // The search plan item is read by its key. The indexer may return null, and that case
            // is handled by leaving the session flag unchanged.
            var containUnAudit = item.SearchPlanItems["ContainUnAuditVoucherState"];
            if (containUnAudit != null)
            {
                // An empty BeginValue falls back to BeginText, and only "1" counts as true. For
                // example, BeginValue "" with BeginText "1" gives true, and BeginValue "0" gives
                // false.
                SCMSession.SetSession("ContainUnAuditVoucherState", Convert.ToBoolean(((containUnAudit.BeginValue == "") ? containUnAudit.BeginText : containUnAudit.BeginValue) == "1" ? 1 : 0));
            }
            var containClose = item.SearchPlanItems["ContainFinishState"];
            if (containClose != null)
            {
                SCMSession.SetSession("ContainCloseVoucherState", Convert.ToBoolean(((containClose.BeginValue == "") ? containClose.BeginText : containClose.BeginValue) == "1" ? 1 : 0));
            }
            //不包含关闭状态时排除该状态的生产单据
            if (!ContainCloseVoucherState)
            {
                // SearchOql is used only on this page. TreeViewNodeClick builds its own clause.
                SearchOql += " and ManufactureOrder.VoucherState<>'231'";
            }
        }

        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="e">The e.</param>
        protected void HandleException(Exception e)
        {
            // The same exception object is rethrown, and its stack trace then starts from this
            // method.
            throw e;
        }
        #endregion
        #region 左侧点击触发
        /// <summary>
        /// Handles a tree node click by storing the query for later paging, then binding all grids.
        /// </summary>
        private void TreeViewNodeClick(string nodeValue)
        {
            // The node value must look like "type|id". Without a '|', index 1 throws
            // IndexOutOfRangeException. Only the first two parts are used, so any later parts are
            // ignored.
            string nodeType = nodeValue.Split('|')[0];
            // The value is split a second time to get the ID. For example, "Order|42" gives type
            // "Order" and ID "42".
            string nodeId = nodeValue.Split('|')[1];

            // A new dictionary per click, so no key from an earlier node is carried over.
            var queryParameters = new Dictionary<string, object>();
            // The tree query re-reads the current search plan condition, so it does not include
            // the closed-state exclusion that InitSearchFilter appends to SearchOql. Closed and
            // unaudited documents are passed instead as the ContainsClose and ContainsUnAudit
            // flags.
            string searchSql = searchService.GetCurrentSearchPlanSQLWhere("MP_ManufactureOrderTraceRpt", SearchStyle.ReportSearch);

            // Bind methods test this key against "Root" to skip the service call.
            queryParameters.Add("TreeNodeType", nodeType);
            // The node ID is stored under "ID" as a string.
            queryParameters.Add("ID", nodeId);
            // The current search plan clause goes to the services unchanged.
            queryParameters.Add("TreeWhereOql", searchSql);//保存当前查询条件
            // These keys are added only when the option is on. Consumers must treat a missing key
            // as false.
            if (ContainUnAuditVoucherState)
            {
                queryParameters.Add("ContainsUnAudit", "true");
            }
            if (ContainCloseVoucherState)
            {
                queryParameters.Add("ContainsClose", "true");
            }
            // The parameters are stored before binding, so paging and type-change calls in later
            // requests can rebuild the same query.
            SCMSession.SetSession("queryParameters", queryParameters);

            // Binds straight away. BindGrid reads the page sizes from the cached grids.
            BindGrid(queryParameters);
        }
        #endregion
        #region GetGridByGridName
        /// <summary>
        /// 通过GridName得到Grid
        /// </summary>
        /// <param name="gridName"></param>
        /// <returns></returns>
        public TongGrid GetGridByGridName(string gridName)
        {
            // An unknown name returns a new empty grid, not null.
            TongGrid grid = new TongGrid();
            switch (gridName)
            {
                case "gridSaleInfo":
                    // Returns the current working field, which is null if the cache had no entry
                    // when SetAllValue or a Bind ran.
                    grid = thisGridSaleInfo;
                    break;
                case "gridSaleVoucher":
                    grid = thisGridSaleVoucher;
                    break;

                case "gridPurchaseInfo":
                    grid = thisGridPurchaseInfo;
                    break;
                case "gridPurchaseVoucher":
                    grid = thisGridPurchaseVoucher;
                    break;

                case "gridProductInfo":
                    grid = thisGridProductInfo;
                    break;
                case "gridProductVoucher":
                    grid = thisGridProductVoucher;
                    break;

                case "gridSupplyInfo":
                    grid = thisGridSupplyInfo;
                    break;
                case "gridSupplyVoucher":
                    grid = thisGridSupplyVoucher;
                    break;
                case "gridOtherStockInfo":
                    grid = thisGridOtherStockInfo;
                    break;
                case "gridOtherStockVoucher":
                    grid = thisGridOtherStockVoucher;
                    break;
                case "gridConsignInfo":
                    grid = thisGridConsignInfo;
                    break;
                case "gridConsignVoucher":
                    grid = thisGridConsignVoucher;
                    break;
                case "gridConsignIssuanceInfo":
                    grid = thisGridConsignIssuanceInfo;
                    break;

                case "gridConsignIssuanceVoucher":
                    grid = thisGridConsignIssuanceVoucher;
                    break;
            }
            return grid;
        }
        #endregion

        #region GetTabByTabId
        /// <summary>
        /// 通过tabId得到tab
        /// </summary>
        /// <param name="tabId"></param>
        /// <returns></returns>
        public Tab GetTabByTabId(string tabId)
        {
            // An unknown ID returns a new Tab that is in no strip.
            Tab tab = new Tab();
            switch (tabId)
            {
                // Sale tabs are always hidden when fetched here, even if something else set them
                // visible.
                case "tabSaleInfo":
                    // The sale tab is also hidden as a side effect of the lookup.
                    tab = tabSaleInfo;
                    tab.Visible = false;
                    break;
                case "tabSaleVoucher":
                    tab = tabSaleVoucher;
                    tab.Visible = false;
                    break;
                case "tabPurchaseInfo":
                    tab = tabPurchaseInfo;
                    break;
                case "tabPurchaseVoucher":
                    tab = tabPurchaseVoucher;
                    break;
                case "tabProductInfo":
                    tab = tabProductInfo;
                    break;
                case "tabProductVoucher":
                    tab = tabProductVoucher;
                    break;
                case "tabSupplyInfo":
                    tab = tabSupplyInfo;
                    break;
                case "tabSupplyVoucher":
                    tab = tabSupplyVoucher;
                    break;
                case "tabConsignInfo":
                    tab = tabConsignInfo;
                    break;
                case "tabConsignVoucher":
                    tab = tabConsignVoucher;
                    break;
                case "tabConsignIssuanceInfo":
                    tab = tabConsignIssuanceInfo;
                    break;
                case "tabConsignIssuanceVoucher":
                    tab = tabConsignIssuanceVoucher;
                    break;
                case "tabOtherStockInfo":
                    tab = tabOtherStockInfo;
                    break;
                case "tabOtherStockVoucher":
                    tab = tabOtherStockVoucher;
                    break;
            }
            return tab;
        }
        #endregion

        #region GetRefComBox
        /// <summary>
        /// 通过名字获取RefComBox
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public RefComboBox getRefComBox(string name)
        {
            // An unknown name with no "other" or "product" in it returns a new combo whose ID is
            // null. InitSessions tests that ID.
            RefComboBox refComboBox = new RefComboBox();
            switch (name)
            {
                case "combSupplyVoucherType":
                    // Most cases return the rendered comb* controls. The other-stock and consign
                    // cases return working fields.
                    refComboBox = combSupplyVoucherType;
                    break;
                case "combOtherStockVoucherType":
                    refComboBox = otherStockVoucherType;
                    break;
                case "combProductVoucherType":
                    refComboBox = combProductVoucherType;
                    break;
                case "combConsignVoucherType":
                    refComboBox = consignVoucherType;
                    break;
                case "combConsignIssuanceVoucherType":
                    refComboBox = combConsignIssuanceVoucherType;
                    break;
                case "combPurchaseVoucherType":
                    refComboBox = combPurchaseVoucherType;
                    break;
                default:
                    // Tab IDs land here. For example, "tabOtherStockInfo" gives
                    // otherStockVoucherType and "tabProductVoucher" gives combProductVoucherType.
                    // The test is case-insensitive.
                    if (name.ToLower().Contains("other"))
                    {
                        refComboBox = otherStockVoucherType;
                    }
                    else if (name.ToLower().Contains("product"))
                    {
                        refComboBox = combProductVoucherType;
                    }
                    break;
            }
            return refComboBox;
        }
        #endregion

        #region GetQuaryParameters
        /// <summary>
        /// 通过key得到值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetQuaryParameters(string key)
        {
            // The returned dictionary is the session object itself, so changing it changes the
            // stored query.
            var queryParameters = new Dictionary<string, object>();
            // Returns null when nothing is stored or the stored value is not this dictionary type.
            // Callers must check for null.
            return SCMSession.GetSession(key) as Dictionary<string, object>;
        }
        #endregion

        #region GetSessionValue
        public Dictionary<string, string> GetSessionValue(string key)
        {
            var value = new Dictionary<string, string>();
            // Returns null when the key is missing or holds another type.
            return SCMSession.GetSession(key) as Dictionary<string, string>;
        }
        #endregion

        #region SetSessionValue
        public void SetSessionValue(string key, Dictionary<string, string> value)
        {

            // Storing null clears the key for later reads.
            SCMSession.SetSession(key, value);
        }
        #endregion

        #region 初始化SESSION
        /// <summary>
        /// 初始化session
        /// </summary>
        public void InitSessions()
        {
            // Missing selections are filled with "All" defaults while existing ones are kept.
            ManuOrderTraceVoucherTypeValue = GetSessionValue("ManuOrderTraceVoucherTypeValue");
            if (ManuOrderTraceVoucherTypeValue == null)
            {
                ManuOrderTraceVoucherTypeValue = new Dictionary<string, string>();
            }
            if (!ManuOrderTraceVoucherTypeValue.ContainsKey("productSelectValue"))
            {
                // The value and name keys are added as a pair. A dictionary holding only one of
                // them would make the second Add throw ArgumentException.
                ManuOrderTraceVoucherTypeValue.Add("productSelectValue", "1");
                // The "All" text comes from the SA resources, the same text the combos show.
                ManuOrderTraceVoucherTypeValue.Add("productSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
            }
            if (!ManuOrderTraceVoucherTypeValue.ContainsKey("SupplyOrderSelectValue"))
            {
                // For supply and purchase the name is added before the value. Either order gives
                // the same dictionary.
                ManuOrderTraceVoucherTypeValue.Add("SupplyOrderSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
                ManuOrderTraceVoucherTypeValue.Add("SupplyOrderSelectValue", "1");
            }
            if (!ManuOrderTraceVoucherTypeValue.ContainsKey("PurchaseOrderSelectValue"))
            {
                ManuOrderTraceVoucherTypeValue.Add("PurchaseOrderSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
                ManuOrderTraceVoucherTypeValue.Add("PurchaseOrderSelectValue", "1");
            }
            // Saved before the combo and tab work below.
            SetSessionValue("ManuOrderTraceVoucherTypeValue", ManuOrderTraceVoucherTypeValue);

            #region new
            // Re-read so the defaults filled by InitComBox earlier in this load are kept.
            tabs = GetSessionValue("tabs");
            tabMpCurrentSelectedTab = GetSessionValue("tabMpCurrentSelectedTab");
            if (tabMpCurrentSelectedTab == null)
            {
                tabMpCurrentSelectedTab = new Dictionary<string, string>();
            }
            if (tabs == null)
            {
                tabs = new Dictionary<string, string>();
            }
            // Same defaults as InitComBox: product info and supply info.
            if (!tabs.ContainsKey("MPProductInfo"))
            {
                tabs.Add("MPProductInfo",
                         "tabProductInfo");
            }
            if (!tabs.ContainsKey("PurchaseAndSupplyInfo"))
            {
                tabs.Add("PurchaseAndSupplyInfo",
                         "tabSupplyInfo");
            }

            ((WebControl)productVoucherType).Style[HtmlTextWriterStyle.Display] = "inline-block";
            if (!tabMpCurrentSelectedTab
                    .ContainsKey("tabMpCurrentSelectedTab"))
            {
                tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"] = "tabProductInfo";
            }

            // The product type is reset to "All" in voucherTypeSelectValue as well, so both stores
            // agree after a reset.
            setVoucherTypeValue("combProductVoucherType", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString(), "1");

            //initial AjaxComboBox Text and Value
            if ((bool)SCMSession.GetSession("IsAjaxRquest"))
            {
                ManuOrderTraceVoucherTypeValue = GetSessionValue("ManuOrderTraceVoucherTypeValue");
                if (ManuOrderTraceVoucherTypeValue == null)
                {
                    ManuOrderTraceVoucherTypeValue = new Dictionary<string, string>();
                }

                // The indexer needs the "tabMpCurrentSelectedTab" key, which was filled just
                // above.
                RefComboBox tempcomboBox = getRefComBox(tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"]);
                // These keys were all added earlier in this method, so the indexer reads succeed.
                combSupplyVoucherType.Text = ManuOrderTraceVoucherTypeValue["SupplyOrderSelectName"];
                // An empty stored value is shown as "1".
                combSupplyVoucherType.Value = (ManuOrderTraceVoucherTypeValue["SupplyOrderSelectValue"] == "" ? "1" : ManuOrderTraceVoucherTypeValue["SupplyOrderSelectValue"]);
                combProductVoucherType.Text = ManuOrderTraceVoucherTypeValue["productSelectName"];
                combProductVoucherType.Value = (ManuOrderTraceVoucherTypeValue["productSelectValue"] == "" ? "1" : ManuOrderTraceVoucherTypeValue["productSelectValue"]);
                // A null ID means the remembered name matched no combo, so nothing is restored.
                // The fallback in the catch covers a missing name or value key.
                if (tempcomboBox.ID != null)
                {
                    try
                    {
                        voucherTypeSelectValue = GetSessionValue("voucherTypeSelectValue");
                        tempcomboBox.Text = voucherTypeSelectValue[tempcomboBox.ID + "Name"];
                        tempcomboBox.Value = (voucherTypeSelectValue[tempcomboBox.ID] == "" ? "1" : voucherTypeSelectValue[tempcomboBox.ID]);
                    }
                    catch (Exception)
                    {
                        tempcomboBox.Text = this.GetGlobalResourceObject("SA", "ClientTip_All").ToString();
                        tempcomboBox.Value = "1";
                    }
                }

                // All stock combos are hidden first, so only the one for the remembered tab is
                // shown.
                setAllComBoxVisableFalse();
                // Visible is set on the object returned by getRefComBox. The next line makes the
                // same lookup and sets its display.
                tempcomboBox.Visible = true;
                getRefComBox(tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"]).Style[HtmlTextWriterStyle.Display] = "inline-block";

            }
            // The Ajax flag is read again. Page_Load sets it false before calling InitSessions.
            if ((bool)SCMSession.GetSession("IsAjaxRquest"))
            {
                tabs = GetSessionValue("tabs");
                // Reassigns the tabProductInfo field to the remembered product-strip tab.
                tabProductInfo = GetTabByTabId(tabs["MPProductInfo"].ToString());
                var tab = new Tab();

                tab = GetTabByTabId(tabs["PurchaseAndSupplyInfo"].ToString());
                tab.Selected = true;
                tab.PageView.Selected = true;
            }
            else
            {
                tabProductInfo.Selected = true;
                tabProductInfo.PageView.Selected = true;
            }

            // The product info field is selected after both branches.
            tabProductInfo.Selected = true;
            tabProductInfo.PageView.Selected = true;

            tabMpCurrentSelectedTab = GetSessionValue("tabMpCurrentSelectedTab");
            if (tabMpCurrentSelectedTab == null)
            {
                tabMpCurrentSelectedTab = new Dictionary<string, string>();
            }

            // Not reached while isIndustryAccount is true. If it were reached, the default tab
            // would be other stock instead of product info.
            if (!isIndustryAccount)
            {
                if (!tabMpCurrentSelectedTab
                        .ContainsKey("tabMpCurrentSelectedTab"))
                {
                    tabMpCurrentSelectedTab.Add("tabMpCurrentSelectedTab",
                                                 "tabOtherStockInfo");
                }
                otherStockVoucherType.Style[HtmlTextWriterStyle.Display] = "none";

            }
            else
            {
                productVoucherType.Style[HtmlTextWriterStyle.Display] = "inline-block";
            }

            // Both tab stores are written back.
            SCMSession.SetSession("tabs", tabs);
            SetSessionValue("tabMpCurrentSelectedTab", tabMpCurrentSelectedTab);
            #endregion
        }

        /// <summary>
        /// 初始化单据类型、数据集、数据源
        /// </summary>
        private void InitTypeAndGridAndGridPager()
        {
            // Same order as in Page_Load: grids and pagers first, then combos and their defaults.
            SetGridAndGridPagerToSession();
            SetVoucherTypeToSession();
        }
        /// <summary>
        /// Stores this request's page controls under their IDs on every load, replacing any cached
        /// ones. Paging state kept between requests therefore lives in the pager the Bind methods
        /// update during the request, not in these fresh controls.
        /// </summary>
        private void SetGridAndGridPagerToSession()
        {
            //Grid
            #region 后4组Grid的Session
            SetObjectToSession(gridPurchaseInfo.ID, gridPurchaseInfo);
            // Each SetObjectToSession call reads, clones and saves the whole table, so this method
            // makes 28 round trips.
            SetObjectToSession(gridPurchaseVoucher.ID, gridPurchaseVoucher);
            #endregion
            #region 前2组Grid的Session
            // Sale controls are cached even though BindGrid never binds them.
            SetObjectToSession(gridSaleInfo.ID, gridSaleInfo);
            SetObjectToSession(gridSaleVoucher.ID, gridSaleVoucher);
            #endregion
            #region 开发新增Grid的Session
            // The other-stock controls are cached under their full control IDs.
            SetObjectToSession(gridOtherStockInfo.ID, gridOtherStockInfo);
            SetObjectToSession(gridOtherStockVoucher.ID, gridOtherStockVoucher);
            #endregion
            #region 生产工单Grid的Session
            // Product, supply, consign and consign issuance grids share one block.
            SetObjectToSession(gridProductInfo.ID, gridProductInfo);
            SetObjectToSession(gridProductVoucher.ID, gridProductVoucher);
            SetObjectToSession(gridSupplyInfo.ID, gridSupplyInfo);
            SetObjectToSession(gridSupplyVoucher.ID, gridSupplyVoucher);
            SetObjectToSession(gridConsignInfo.ID, gridConsignInfo);
            SetObjectToSession(gridConsignVoucher.ID, gridConsignVoucher);
            SetObjectToSession(gridConsignIssuanceInfo.ID, gridConsignIssuanceInfo);
            SetObjectToSession(gridConsignIssuanceVoucher.ID, gridConsignIssuanceVoucher);
            #endregion
            //PageGrid
            #region 后4组PageGrid的Session
            SetObjectToSession(gridPurchaseInfoPager.ID, gridPurchaseInfoPager);
            // Pagers are cached in the same group order as the grids.
            SetObjectToSession(gridPurchaseVoucherPager.ID, gridPurchaseVoucherPager);
            #endregion
            #region 前2组PageGrid的Session
            SetObjectToSession(gridSaleInfoPager.ID, gridSaleInfoPager);
            SetObjectToSession(gridSaleVoucherPager.ID, gridSaleVoucherPager);
            #endregion
            #region 开发新增PageGrid的Session
            SetObjectToSession(gridOtherStockInfoPager.ID, gridOtherStockInfoPager);
            SetObjectToSession(gridOtherStockVoucherPager.ID, gridOtherStockVoucherPager);
            #endregion
            #region 生产工单PageGrid的Session
            // The pagers for the manufacture grids come last.
            SetObjectToSession(gridProductInfoPager.ID, gridProductInfoPager);
            SetObjectToSession(gridProductVoucherPager.ID, gridProductVoucherPager);
            SetObjectToSession(gridSupplyInfoPager.ID, gridSupplyInfoPager);
            SetObjectToSession(gridSupplyVoucherPager.ID, gridSupplyVoucherPager);
            SetObjectToSession(gridConsignInfoPager.ID, gridConsignInfoPager);
            SetObjectToSession(gridConsignVoucherPager.ID, gridConsignVoucherPager);
            SetObjectToSession(gridConsignIssuanceInfoPager.ID, gridConsignIssuanceInfoPager);
            SetObjectToSession(gridConsignIssuanceVoucherPager.ID, gridConsignIssuanceVoucherPager);
            #endregion
        }

        #region 单据类型
        /// <summary>
        /// 单据类型
        /// </summary>
        private void SetVoucherTypeToSession()
        {
            // Six combos are cached under their own IDs, which SetAllValue and getRefComBox rely
            // on.
            SetObjectToSession(combOtherStockVoucherType.ID, combOtherStockVoucherType);
            SetObjectToSession(combProductVoucherType.ID, combProductVoucherType);
            SetObjectToSession(combSupplyVoucherType.ID, combSupplyVoucherType);
            SetObjectToSession(combConsignVoucherType.ID, combConsignVoucherType);
            SetObjectToSession(combConsignIssuanceVoucherType.ID, combConsignIssuanceVoucherType);
            SetObjectToSession(combPurchaseVoucherType.ID, combPurchaseVoucherType);

            // Fills any missing product, supply and purchase default, so BindGrid's indexer reads
            // succeed.
            ManuOrderTraceVoucherTypeValue = GetSessionValue("ManuOrderTraceVoucherTypeValue");
            if (ManuOrderTraceVoucherTypeValue == null)
            {
                ManuOrderTraceVoucherTypeValue = new Dictionary<string, string>();
            }

            if (!ManuOrderTraceVoucherTypeValue.ContainsKey("productSelectValue"))
            {
                ManuOrderTraceVoucherTypeValue.Add("productSelectValue", "1");
                ManuOrderTraceVoucherTypeValue.Add("productSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
            }
            if (!ManuOrderTraceVoucherTypeValue.ContainsKey("SupplyOrderSelectValue"))
            {
                ManuOrderTraceVoucherTypeValue.Add("SupplyOrderSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
                ManuOrderTraceVoucherTypeValue.Add("SupplyOrderSelectValue", "1");
            }
            if (!ManuOrderTraceVoucherTypeValue.ContainsKey("PurchaseOrderSelectValue"))
            {
                ManuOrderTraceVoucherTypeValue.Add("PurchaseOrderSelectName", this.GetGlobalResourceObject("SA", "ClientTip_All").ToString());
                ManuOrderTraceVoucherTypeValue.Add("PurchaseOrderSelectValue", "1");
            }
            // Saved even when nothing changed.
            SetSessionValue("ManuOrderTraceVoucherTypeValue", ManuOrderTraceVoucherTypeValue);
        }
        #endregion
        #region 更新数据源至全部Control
        /// <summary>
        /// Points every working field at the cached instance. These are the same controls stored
        /// just before, so a Bind in this request updates what renders. A key that was never stored
        /// yields null.
        /// </summary>
        private void SetAllValue()
        {
            // Each working field is loaded with an "as" cast, so an entry of another type also
            // gives null.
            thisGridPurchaseInfo = GetObjectFromSession(gridPurchaseInfo.ID) as TongGrid;
            thisGridPurchaseVoucher = GetObjectFromSession(gridPurchaseVoucher.ID) as TongGrid;
            thisGridPurchaseInfoPager = GetObjectFromSession(gridPurchaseInfoPager.ID) as GridPager;
            thisGridPurchaseVoucherPager = GetObjectFromSession(gridPurchaseVoucherPager.ID) as GridPager;

            thisGridSaleInfo = GetObjectFromSession(gridSaleInfo.ID) as TongGrid;
            thisGridSaleVoucher = GetObjectFromSession(gridSaleVoucher.ID) as TongGrid;
            thisGridSaleInfoPager = GetObjectFromSession(gridSaleInfoPager.ID) as GridPager;
            thisGridSaleVoucherPager = GetObjectFromSession(gridSaleVoucherPager.ID) as GridPager;

            thisGridOtherStockInfo = GetObjectFromSession(gridOtherStockInfo.ID) as TongGrid;
            thisGridOtherStockVoucher = GetObjectFromSession(gridOtherStockVoucher.ID) as TongGrid;
            thisGridOtherStockInfoPager = GetObjectFromSession(gridOtherStockInfoPager.ID) as GridPager;
            thisGridOtherStockVoucherPager = GetObjectFromSession(gridOtherStockVoucherPager.ID) as GridPager;

            thisGridProductInfo = GetObjectFromSession(gridProductInfo.ID) as TongGrid;
            thisGridProductVoucher = GetObjectFromSession(gridProductVoucher.ID) as TongGrid;
            thisGridProductInfoPager = GetObjectFromSession(gridProductInfoPager.ID) as GridPager;
            thisGridProductVoucherPager = GetObjectFromSession(gridProductVoucherPager.ID) as GridPager;
            thisGridSupplyInfo = GetObjectFromSession(gridSupplyInfo.ID) as TongGrid;
            thisGridSupplyVoucher = GetObjectFromSession(gridSupplyVoucher.ID) as TongGrid;
            thisGridSupplyInfoPager = GetObjectFromSession(gridSupplyInfoPager.ID) as GridPager;
            thisGridSupplyVoucherPager = GetObjectFromSession(gridSupplyVoucherPager.ID) as GridPager;
            thisGridConsignInfo = GetObjectFromSession(gridConsignInfo.ID) as TongGrid;
            thisGridConsignVoucher = GetObjectFromSession(gridConsignVoucher.ID) as TongGrid;
            thisGridConsignInfoPager = GetObjectFromSession(gridConsignInfoPager.ID) as GridPager;
            thisGridConsignVoucherPager = GetObjectFromSession(gridConsignVoucherPager.ID) as GridPager;
            thisGridConsignIssuanceInfo = GetObjectFromSession(gridConsignIssuanceInfo.ID) as TongGrid;
            thisGridConsignIssuanceVoucher = GetObjectFromSession(gridConsignIssuanceVoucher.ID) as TongGrid;
            thisGridConsignIssuanceInfoPager = GetObjectFromSession(gridConsignIssuanceInfoPager.ID) as GridPager;
            thisGridConsignIssuanceVoucherPager = GetObjectFromSession(gridConsignIssuanceVoucherPager.ID) as GridPager;

            // After this step the working combo fields and the comb* fields refer to the same
            // cached controls.
            otherStockVoucherType = GetObjectFromSession(combOtherStockVoucherType.ID) as RefComboBox;
            productVoucherType = GetObjectFromSession(combProductVoucherType.ID) as RefComboBox;
            supplyVoucherType = GetObjectFromSession(combSupplyVoucherType.ID) as RefComboBox;
            consignIssuanceVoucherType = GetObjectFromSession(combConsignIssuanceVoucherType.ID) as RefComboBox;
            consignVoucherType = GetObjectFromSession(combConsignVoucherType.ID) as RefComboBox;
            PurchaseVoucherType = GetObjectFromSession(combPurchaseVoucherType.ID) as RefComboBox;


        }
        #endregion
        #region 设置与获取Session
       

        /// <summary>
        /// Static, so this one lock is shared by every page instance and every user in the app
        /// domain. It only serializes the write-back to the cache.
        /// </summary>
        private static object saveLock=new object();
        /// <summary>
        /// 保存对象到Session里
        /// </summary>
        /// <param name="key">对象的健</param>
        /// <param name="value">对象值</param>
        private void SetObjectToSession(string key, object value)
        {
            // The cached table is read before the lock is taken. Two requests from the same
            // session can each read a copy, change it and save it, and the later save replaces the
            // earlier one's change.
            var data = GetData();
            lock(saveLock)
            {
            // The key is replaced or added on the private clone, and the clone is then saved as a
            // whole.
            if (data.ContainsKey(key))
                data[key] = value;
            else
                data.Add(key, value);
                // Saved inside the lock. Reads in GetObjectFromSession take no lock.
                SaveToCache(data);
            }
        }

        /// <summary>
        /// 从Session里获取对象
        /// </summary>
        /// <param name="key">对象的健</param>
        /// <returns>对象值</returns>
        private object GetObjectFromSession(string key)
        {
            // Each call reads and clones the whole table, so a method that reads many keys pays
            // for one clone per key.
            var data = GetData();
            // A missing key gives null, and the Bind methods do not check for it.
            if (data.ContainsKey(key))
                return data[key];

            return null;
        }

        /// <summary>
        /// The cache key combines the session ID, the user's data source and a fixed report suffix,
        /// so each login session and account has its own copy of the report state. Changing the
        /// suffix would orphan existing entries and start every user from empty state.
        /// </summary>
        private string GenerateKey()
        {
            UserInfo userInfo = BusinessContext.Current.UserInfo;
            // The key is the session ID, an underscore, the data source, and
            // "_ManufactureOrderTraceReport".
            return TPContext.Current.User.SessionID + "_" + userInfo.DataSource + "_ManufactureOrderTraceReport";
        }

        /// <summary>
        /// The cache entry under the key is rebuilt as a new cache holding a clone of the table.
        /// Callers can keep editing their own table without touching the cached one, but the clone
        /// is shallow, so the grids and pagers inside are the same objects. Any exception here is
        /// swallowed, so a failed save leaves the previous state in place without notice.
        /// </summary>
        private void SaveToCache(System.Collections.Hashtable _Hashtable)
        {
            var key = GenerateKey();
            try
            {
                // When a cache exists it is fetched, removed, given the new table under the same
                // key, and set again.
                if (Ufida.T.EAP.VCache.CacheManager.HasCache(key))
                {
                    Ufida.T.EAP.VCache.ICache data = Ufida.T.EAP.VCache.CacheManager.getMemoryCache(key);
                    Ufida.T.EAP.VCache.CacheManager.RemoveCache(key);
                    // A clone is stored, so the caller's table stays separate from the cached one.
                    data.Add(key, (Hashtable)_Hashtable.Clone());
                    Ufida.T.EAP.VCache.CacheManager.SetMemoryCache(key, data);
                }
                else
                {
                    // For a new key, getMemoryCache is asked for the cache and SetMemoryCache
                    // registers it.
                    Ufida.T.EAP.VCache.ICache data = Ufida.T.EAP.VCache.CacheManager.getMemoryCache(key);
                    data.Add(key, (Hashtable)_Hashtable.Clone());
                    Ufida.T.EAP.VCache.CacheManager.SetMemoryCache(key, data);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        private System.Collections.Hashtable GetData()
        {

            // This returns a shallow clone. Adding or replacing keys on the result changes nothing
            // until SetObjectToSession saves it again. Changing a property on a stored grid or
            // pager does change the cached object, because the objects themselves are shared. With
            // no cache entry, or no table under the key, an empty table comes back and every
            // lookup returns null.
            var key = GenerateKey();
            // Checks for the cache before reading, so a session with nothing saved gets an empty
            // table.
            if (Ufida.T.EAP.VCache.CacheManager.HasCache(key))
            {
                Ufida.T.EAP.VCache.ICache data = Ufida.T.EAP.VCache.CacheManager.getMemoryCache(key);
                // The cache entry may exist without the table under the same key. That case also
                // returns an empty table.
                if (data.Contains(key))
                    return data[key].Clone() as Hashtable;
                return new Hashtable();
            }
            else
            {
                return new Hashtable();
            }
        }
        #endregion
        #endregion 初始化SESSION
        #region 单据类型赋值
        /// <summary>
        /// 设置出发的单据类型的值
        /// </summary>
        private void SetSaAndPuVoucherType()
        {
            // Uses the indexer, so tabMpCurrentSelectedTab must already hold
            // "tabMpCurrentSelectedTab". InitComBox makes sure it does on every load.
            RefComboBox tempcomboBox = getRefComBox(tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"]);

            // A missing dictionary leaves the three rendered combos unchanged.
            ManuOrderTraceVoucherTypeValue = GetSessionValue("ManuOrderTraceVoucherTypeValue");
            if (ManuOrderTraceVoucherTypeValue != null)
            {
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("productSelectName"))
                {
                    combProductVoucherType.Text = ManuOrderTraceVoucherTypeValue["productSelectName"];
                }
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("productSelectValue"))
                {
                    combProductVoucherType.Value = ManuOrderTraceVoucherTypeValue["productSelectValue"];
                }
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("SupplyOrderSelectName"))
                {
                    combSupplyVoucherType.Text = ManuOrderTraceVoucherTypeValue["SupplyOrderSelectName"];
                }
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("SupplyOrderSelectValue"))
                {
                    combSupplyVoucherType.Value = ManuOrderTraceVoucherTypeValue["SupplyOrderSelectValue"];
                }

                if (ManuOrderTraceVoucherTypeValue.ContainsKey("PurchaseOrderSelectName"))
                {
                    combPurchaseVoucherType.Text = ManuOrderTraceVoucherTypeValue["PurchaseOrderSelectName"];
                }
                if (ManuOrderTraceVoucherTypeValue.ContainsKey("PurchaseOrderSelectValue"))
                {
                    combPurchaseVoucherType.Value = ManuOrderTraceVoucherTypeValue["PurchaseOrderSelectValue"];
                }
            }

            // Starts from all stock combos hidden.
            setAllComBoxVisableFalse();

            // Sets Visible on the remembered combo, even when its display stays none.
            tempcomboBox.Visible = true;
            // Only the purchase and supply combos swap their display here. Any other remembered
            // combo keeps the hidden style from setAllComBoxVisableFalse.
            if (tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"] == "combPurchaseVoucherType")
            {
                // For the purchase combo, the purchase display is shown and the supply display is
                // hidden.
                getRefComBox(tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"]).Style[HtmlTextWriterStyle.Display] = "inline-block";
                combSupplyVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
            }
            else if (tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"] == "combSupplyVoucherType")
            {
                getRefComBox(tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"]).Style[HtmlTextWriterStyle.Display] = "inline-block";
                combPurchaseVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
            }
        }

        #endregion


        #region Ajax方法专区
        /// <summary>
        /// Called from the client through AjaxPro. The argument is the string
        /// "VoucherTypeChanged:comboName#selectedValue#selectedName#pageSize#pageIndex". For
        /// example, "VoucherTypeChanged:combSupplyVoucherType#1#All#10#1" rebinds supply vouchers
        /// with all types, page size 10, first page.
        /// </summary>
        [AjaxPro.AjaxMethod()]

        public object[] TypeChanged(object e)
        {
            // An empty array stays when e is null.
            var eventValue = new string[] { };

                if (e != null)
                {
                    // Only ':' splits the prefix from the payload. A payload that itself contains
                    // ':' would be cut short at that point.
                    eventValue = e.ToString().Split(new[] { ':' });
                }
                // Filled only for the "VoucherTypeChanged" prefix.
                var eventArg = new string[] { };
                // Split always returns at least one element, so this check never returns early.
                // Null input reaches the prefix test and then returns null at the end.
                if (eventValue.Length == 0)
                {
                    return null;
                }

                // Any other prefix returns null without touching session state.
                if (eventValue[0] == "VoucherTypeChanged")
                {
                    // The payload must hold at least five '#'-separated parts, and the last two
                    // must parse as integers. Anything shorter raises IndexOutOfRange and anything
                    // non-numeric raises FormatException back to the client. A name containing '#'
                    // shifts every field after it.
                    eventArg = eventValue[1].Split(new[] { '#' });
                    // The client's page index counts from 1, and SetGridByVoucherType subtracts
                    // one.
                    return SetGridByVoucherType(eventArg[0], eventArg[1], eventArg[2], Int32.Parse(eventArg[3]), Int32.Parse(eventArg[4]));
                }
            
            return null;
        }

        /// <summary>
        /// Marks the next load as an Ajax request so the remembered tabs are restored. The name
        /// must contain '-' and have a part after it, or index 1 throws. For example,
        /// "ManufactureOrderTraceRpt-ProductInfor" returns the product strip's tab.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public string SetGridByColumnSet(string columnSetName)
        {
            // Sets the flag, so the next page load restores the remembered tabs.
            SCMSession.SetSession("IsAjaxRquest", true);
            // A missing "tabs" entry makes the indexer below throw NullReferenceException.
            tabs = GetSessionValue("tabs");
            // For example, "ManufactureOrderTraceRpt-SupplyVoucher" has no "Product" after the
            // dash, so the supply strip's tab is returned.
            if (columnSetName.Split('-')[1].Contains("Product"))
            {
                return tabs["MPProductInfo"].ToString();
            }
            return tabs["PurchaseAndSupplyInfo"].ToString();
        }

        /// <summary>
        /// Called when a tab is clicked. The returned list names the combos the client should show.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public List<Object> TabTypeChanged(object e)
        {

            // A null argument throws NullReferenceException.
            return SetVoucherTypeByTabGroup(e.ToString());
        }

        #endregion Ajax方法专区

        /// <summary>
        /// 改变TAB类型，改变采购和销售类型
        /// </summary>
        /// <param name="tabName"></param>
        private List<Object> SetVoucherTypeByTabGroup(string tabName)
        {
            // Read fresh. The dictionary is changed and saved at the end.
            tabs = GetSessionValue("tabs");
            // The indexer throws if "tab" is missing, so the null check never applies.
            // InitComStockViewState guarantees the key.
            var tabMpConsignPageView = tabs["tab"] == null ? "" : tabs["tab"].ToString();
            var tempList1 = new List<object>();
            // The result is not used further in this method.
            var tempcomboBox = getRefVoucherType();

            // Purchase and supply tabs are remembered for the supply strip. Any other tab is
            // remembered for the product strip, and the stock tab in tabs["tab"] then decides the
            // combo. For example, clicking "tabProductVoucher" while tabs["tab"] is
            // "tabSupplyInfo" returns ["combSupplyVoucherType", "combSupplyVoucherType",
            // "combPurchaseVoucherType"].
            if (tabName.Contains("Purchase") || tabName.Contains("Supply"))
            {
                tabs["PurchaseAndSupplyInfo"] = tabName;
            }
            else
            {
                tabs["MPProductInfo"] = tabName;
                tabName = tabMpConsignPageView;
            }

            var refName = "";
            switch (tabName)
            {
                case "tabSupplyInfo":
                case "tabSupplyVoucher":
                    refName = "combSupplyVoucherType";
                    // Supply and product tabs hide the purchase working combo and show the supply
                    // one.
                    PurchaseVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
                    supplyVoucherType.Style[HtmlTextWriterStyle.Display] = "inline-block";
                    break;
                case "tabOtherStockVoucher":
                case "tabOtherStockInfo":
                    refName = "combOtherStockVoucherType";
                    break;
                case "tabProductVoucher":
                case "tabProductInfo":
                    refName = "combProductVoucherType";
                    PurchaseVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
                    supplyVoucherType.Style[HtmlTextWriterStyle.Display] = "inline-block";
                    break;

                case "tabConsignInfo":
                case "tabConsignVoucher":
                    refName = "combConsignVoucherType";
                    break;
                case "tabPurchaseVoucher":
                case "tabPurchaseInfo":
                    refName = "combPurchaseVoucherType";
                    // Purchase tabs reverse that: purchase shown, supply hidden.
                    PurchaseVoucherType.Style[HtmlTextWriterStyle.Display] = "inline-block";
                    supplyVoucherType.Style[HtmlTextWriterStyle.Display] = "none";
                    break;
            }

            //设置当前访问的Grid所属Tab和当前Tab的选择的值
            productVoucherType.Style[HtmlTextWriterStyle.Display] = "inline-block";
            // A missing entry makes the indexer set below throw NullReferenceException.
            tabMpCurrentSelectedTab = GetSessionValue("tabMpCurrentSelectedTab");
            // A tab with no combo mapping leaves the session unchanged and returns an empty list,
            // so the client shows no combo.
            if (refName != "")
            {
                tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"] = refName;
            }
            else
            {
                return tempList1;
            }
            // Stores the tab that chose the combo. For a product tab this is the earlier stock tab
            // again.
            tabs["tab"] = tabName;
            tempList1.Add(tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"]);
            // Only the supply and purchase tabs get both combo names back, so the client can
            // toggle between them.
            if (!"tabProductVoucher".Equals(tabName) && !"tabProductInfo".Equals(tabName) && !"tabConsignInfo".Equals(tabName) && !"tabConsignVoucher".Equals(tabName) && !"tabOtherStockVoucher".Equals(tabName) && !"tabOtherStockInfo".Equals(tabName))
            {
                tempList1.Add("combSupplyVoucherType");
                tempList1.Add("combPurchaseVoucherType");
            }
            // Both tab stores are saved only when a combo was found.
            SCMSession.SetSession("tabs", tabs);
            SetSessionValue("tabMpCurrentSelectedTab", tabMpCurrentSelectedTab);
            return tempList1;
        }


        /// <summary>
        /// 根据单据类型重新绑定数据
        /// </summary>
        /// <param name="comboBoxName"></param>
        /// <param name="selectedValue"></param>
        /// <param name="selectedName"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        private object[] SetGridByVoucherType(string comboBoxName, string selectedValue, string selectedName,
                                              int pageSize, int pageIndex)
        {
            // The key must exist, or the indexer read below throws.
            tabMpCurrentSelectedTab = GetSessionValue("tabMpCurrentSelectedTab");
            var tempTabName = tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"];
            var tempcomboBox = getRefVoucherType();
            // The product, supply and purchase cases write into this dictionary, so it must exist
            // in the session.
            ManuOrderTraceVoucherTypeValue = GetSessionValue("ManuOrderTraceVoucherTypeValue");
            var methodName = "";
            // The product, supply and purchase combos each have their own case. Every other combo
            // goes to the default branch.
            switch (comboBoxName)
            {

                case "combProductVoucherType":
                    methodName = "Product";
                    // The client's name and value replace the remembered product selection.
                    ManuOrderTraceVoucherTypeValue["productSelectName"] = selectedName;
                    ManuOrderTraceVoucherTypeValue["productSelectValue"] = selectedValue;
                    break;
                case "combSupplyVoucherType":
                    methodName = "Supply";
                    ManuOrderTraceVoucherTypeValue["SupplyOrderSelectValue"] = selectedValue;
                    ManuOrderTraceVoucherTypeValue["SupplyOrderSelectName"] = selectedName;
                    break;
                case "combPurchaseVoucherType":
                    methodName = "Purchase";
                    ManuOrderTraceVoucherTypeValue["PurchaseOrderSelectValue"] = selectedValue;
                    ManuOrderTraceVoucherTypeValue["PurchaseOrderSelectName"] = selectedName;
                    break;
                // Combos other than product, supply and purchase derive the bind method from the
                // remembered tab. For example, tab "tabConsignVoucher" becomes "Consign", which
                // calls BindConsignVoucherGrid.
                default:
                    tempTabName = tabMpCurrentSelectedTab["tabMpCurrentSelectedTab"];
                    tabs = GetSessionValue("tabs");
                    // "Infor" is removed before "Info", so no stray "r" is left. For example,
                    // "tabOtherStockInfo" becomes "OtherStock", which calls
                    // BindOtherStockVoucherGrid.
                    methodName = tabs["tab"].ToString().Replace("tab", "").Replace("Voucher", "").Replace("Infor", "")
                                          .Replace("Info",
                                                   "");
                    // comboBoxName is never "combProductVoucherType" inside the default branch,
                    // because that name has its own case above.
                    if (comboBoxName.Equals("combProductVoucherType"))
                    {
                        if (tabMpCurrentSelectedTab.ContainsKey("selectedName"))
                        {
                            tabMpCurrentSelectedTab["selectedName"] = selectedName;
                        }
                        else
                        {
                            tabMpCurrentSelectedTab.Add("selectedName", selectedName);
                        }
                        if (tabMpCurrentSelectedTab.ContainsKey("selectedValue"))
                        {
                            tabMpCurrentSelectedTab["selectedValue"] = selectedValue;
                        }
                        else
                        {
                            tabMpCurrentSelectedTab.Add("selectedValue", selectedValue);
                        }

                    }
                    // Stock combos remember their choice in voucherTypeSelectValue, not in
                    // ManuOrderTraceVoucherTypeValue.
                    setVoucherTypeValue(comboBoxName, selectedName, selectedValue);
                    break;
            }

            // This relies on the same naming rule as SetGridByPage. For example, methodName
            // "Supply" becomes BindSupplyVoucherGrid and grid "gridSupplyVoucher". A tab name that
            // yields no matching public method makes GetMethod return null.
            var methodNameToAccess = "Bind" + methodName + "VoucherGrid";
            // The grid name is built but not passed on. The Bind method fetches its own grid from
            // the cache.
            var gridName = "grid" + methodName + "Voucher";
            var getQuaryParameters = GetQuaryParameters("queryParameters");
            // Without a selected tree node there is nothing to query, so null goes back to the
            // client before any selection is saved.
            if (getQuaryParameters == null || getQuaryParameters.Count == 0)
            {
                // Returns before the selection is saved, so a choice made before a node is picked
                // is not remembered.
                return null;
            }
            //参数改为Ajax方式赋值
            SetSessionValue("tabMpCurrentSelectedTab", tabMpCurrentSelectedTab);
            SetSessionValue("ManuOrderTraceVoucherTypeValue", ManuOrderTraceVoucherTypeValue);
            // The selected value goes to the Bind method as given. For example, client page 1
            // becomes index 0, and the returned object array goes back to the client.
            return
                this.GetType().GetMethod(methodNameToAccess).Invoke(this,
                                                        new object[]
                                                            {
                                                                selectedValue,
                                                                getQuaryParameters,
                                                                pageSize, pageIndex - 1,
                                                                false
                                                            }) as object
                                                                            [];
        }
    }
}
