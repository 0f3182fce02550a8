/*
 * Shows a popup of a customer's past sale prices for one inventory item and unit, so the user can
 * pick a price by double-clicking a row or pressing OK. Page_Load checks the login and chooses the
 * delivery or invoice source through IsAmountBySaleDelivery. It sets up both grids from saved
 * column settings and hides price columns the user may not see. It then builds a filter from the
 * query string, fetches two tables and binds them. SetFootValue fills the highest, lowest, average
 * and most-used price labels. GridColumnResized is called through AjaxPro to save column widths
 * under the same column-set keys that Page_Load reads.
 */
using System;
using System.Data;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.DataStruct;
using AjaxPro;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WebControls.Grid;
using System.Collections.Generic;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Base.Util;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Aop;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.EAP.Privilege.Interface;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Contexts;



namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    //为本页面创建的异步执行类（必须要有）
    [AjaxNamespace("SAPriceQuery")]
    public class SAPriceQuery : PageAspx
    {
        #region 页面装载规则
        /// <summary>
        /// Adds every server control to the page's control list, so each must be registered here to
        /// be rendered. It also gives the highest, lowest and most-used price labels their own text
        /// colours.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(GridDoc1);
            this.AddControls(GridDoc2);
            this.AddControls(hdnIsMergeByTaxPrice);
            this.AddControls(hdnCanLookPrice);
            lblHighestPrice.AddStyle("color:#FF00FF;");
            this.AddControls(lblHighestPrice);
            lblLowestPrice.AddStyle("color:blue;");
            this.AddControls(lblLowestPrice);
            this.AddControls(lblAvgPrice);
            lblMostPrice.AddStyle("color:red;");
            this.AddControls(lblMostPrice);
            this.AddControls(TipMessage);
            this.AddControls(Cancel);
            this.AddControls(OK);
        }

        /// <summary>
        /// ASP.NET runs Page_Load before LoadComplete, so helpImgUrl already holds the skin path
        /// when it is used here.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // The Id is the literal text of the resource call, so that exact text in the page
            // markup is replaced by the resolved resource string.
            context.AddResults(new ReplaceTextResult() { Id = "GetGlobalResourceObject(\"SA\", \"SA_PriceQuery_000\")", Text = this.GetGlobalResourceObject("SA", "SA_PriceQuery_000") });
            context.AddResults(new ReplaceTextResult() { Id = "helpImgUrl", Text = helpImgUrl });
            base.Page_LoadComplete(context);
        }
        #endregion

        /// <summary>
        /// Double-clicking a history row calls the client function BtnOkClick, which is also the OK
        /// button's handler. Double-clicking a row in the smaller grid calls PriceClick.
        /// </summary>
        private readonly TongGrid GridDoc1 = new TongGrid { ID = "GridDoc1", RowHeaderVisible = true, ColumnSizeable = true, Height = new Unit("200"), OnRowDblClicked = "BtnOkClick" };
        private readonly TongGrid GridDoc2 = new TongGrid { ID = "GridDoc2", RowHeaderVisible = true, ColumnSizeable = true, Height = new Unit("80"), OnRowDblClicked = "PriceClick" };
        /// <summary>
        /// hdnIsMergeByTaxPrice holds "True" or "False" from bool.ToString(), and hdnCanLookPrice
        /// holds the read-rights result. Both are written in SetFootValue for client script to
        /// read.
        /// </summary>
        private readonly HiddenField hdnIsMergeByTaxPrice = new HiddenField { ID = "hdnIsMergeByTaxPrice" };
        private readonly HiddenField hdnCanLookPrice = new HiddenField { ID = "hdnCanLookPrice" };

        private readonly Label lblHighestPrice = new Label { ID = "lblHighestPrice" };
        private readonly Label lblLowestPrice = new Label { ID = "lblLowestPrice" };
        private readonly Label lblAvgPrice = new Label { ID = "lblAvgPrice" };
        private readonly Label lblMostPrice = new Label { ID = "lblMostPrice" };
        private readonly Label TipMessage = new Label { ID = "TipMessage" };

        /// <summary>
        /// The button text and tooltips start empty and are filled by SetLocalResourceObject. OK
        /// returns the result of BtnOkClick, so the client function can cancel the postback by
        /// returning false.
        /// </summary>
        private readonly Button Cancel = new Button {ID="Cancel",Text="",OnClientClick="BtnCancelClick()",ToolTip="",TabIndex=303 };
        private readonly Button OK = new Button { ID = "OK", Text = "", OnClientClick = "return BtnOkClick()", ToolTip = "", TabIndex = 302 };


        /// <summary>
        /// The services are fetched when the page object is built. An "as" cast gives null if the
        /// returned object is of another type, while the direct cast on fas throws instead.
        /// </summary>
        ISaleDeliveryService saleDeliveryService = ServiceFactory.getService() as ISaleDeliveryService;
        ISaleInvoiceService saleInvoiceService = ServiceFactory.getService() as ISaleInvoiceService;
        ISaleOptionService saleOptionService = ServiceFactory.getService() as ISaleOptionService;

        IAccountOptionService accountOptionService = ServiceFactory.getService() as IAccountOptionService;
        IFieldAuthService fas = (IFieldAuthService)ServiceFactory.getService();

        public string currSkin = "Ufida";
        public string helpImgUrl = "";
        //页面加载
        protected void Page_Load(object sender, EventArgs e)
        {

            // userId stays empty for account admins because they skip the field-rights filtering
            // further down.
            string userId = string.Empty;
            bool isAdmin = false;
            IUser user = TPContext.Current.User;
            // A page request without a logged-in user ends in SessionException, before any grid or
            // query work is done.
            if (user.IsLogin)
            {
                UserInfo userInfo = user as UserInfo;
                if (userInfo != null)
                    if (userInfo.IsAccountAdmin)
                    {
                        isAdmin = true;
                    }
                    else
                    {
                        userId = userInfo.UserID;
                    }
            }
            else
            {
                throw new SessionException();
            }
            Utility_RWS.RegisterTypeForAjax(typeof(SAPriceQuery));
            // The expiry dates in the past, no-cache and no-store make the browser fetch the page
            // again each time, so old prices are not shown from cache.
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
            new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
            helpImgUrl = Request.ApplicationPath + "/App_Themes/" + currSkin + "/images/Top/help.png";
            // The sale option picks the data source. histPriceType is both the prefix of the
            // column-set keys and the table prefix in the filter, for example
            // "SaleInvoiceHistoryPrice" and "SaleInvoice.Idcustomer".
            bool isSaleDelivery = IsAmountBySaleDelivery();
            string histPriceType = "";
            if (isSaleDelivery)
            {
                histPriceType = "SaleDelivery";
            }
            else
            {
                histPriceType = "SaleInvoice";
            }

            // When this account option is on, the second grid's column set is loaded with the
            // extra "AA4001" argument. Otherwise that argument is empty.
            bool isTenTimesSalePriceControl = Convert.ToBoolean(accountOptionService.GetAccValue(typeof(bool), "TenTimesSalePriceControl"));

            ColumnSetHelp.SetGridColumns(GridDoc1, "admin", "", histPriceType + "HistoryPrice", "", "", "");
            if (isTenTimesSalePriceControl)
            {
                ColumnSetHelp.SetGridColumns(GridDoc2, "admin", "", histPriceType + "HistoryPrice_1", "", "", "AA4001");
            }
            else
            {
                ColumnSetHelp.SetGridColumns(GridDoc2, "admin", "", histPriceType + "HistoryPrice_1", "", "", "");
            }

            // For non-admin users under the custom price-control option, the two comma-separated
            // lists of forbidden fields are lowercased and joined. If only one list has content,
            // that one is used alone.
            if (Convert.ToBoolean(accountOptionService.GetAccValue(typeof(bool), "TenTimesSalePriceControlForCustom")) && !isAdmin)
            {
                string notAuthFieldStringLess = fas.GetNotAuthFieldStringForCustom(userId, "AA4001", 2).ToLower();
                string notAuthFieldStringNone = fas.GetNotAuthFieldString(userId, "AA4001").ToLower();
                string hiddenFields = string.Empty;
                if (!string.IsNullOrEmpty(notAuthFieldStringLess) && !string.IsNullOrEmpty(notAuthFieldStringNone))
                {
                    hiddenFields = notAuthFieldStringLess + "," + notAuthFieldStringNone;
                }
                else
                {
                    if (!string.IsNullOrEmpty(notAuthFieldStringLess))
                    {
                        hiddenFields = notAuthFieldStringLess;
                    }
                    if (!string.IsNullOrEmpty(notAuthFieldStringNone))
                    {
                        hiddenFields = notAuthFieldStringNone;
                    }
                }

                // Grid column names are compared with the field names after "formula" is added,
                // except for "id" and the retail or member price columns. For example, a column
                // "OrigTaxPrice" becomes "origtaxpriceformula" and is hidden if that exact name is
                // in the list.
                if (hiddenFields != string.Empty)
                {
                    string[] notauthFieldsArr = hiddenFields.Split(',');
                    for (int i = 0; i < GridDoc2.Columns.Count; i++)
                    {
                        string columnName = GridDoc2.Columns[i].ColumnName.ToLower();

                        if (columnName != "id")
                        {
                            if (!columnName.Contains("retailpricenew") && !columnName.Contains("memberprice"))
                                columnName += "formula";

                            if (Array.IndexOf(notauthFieldsArr, columnName) != -1)
                            {
                                GridDoc2.Columns[i].Visible = false;
                            }
                        }
                    }
                }
            }

            GridDoc1.OnColumnResize = "OnGridColumnResize";
            GridDoc2.OnColumnResize = "OnGridColumnResize";

            string custId = Request.QueryString["customer"];
            string inventoryId = Request.QueryString["inventory"];
            string marketingOrganId = Request.QueryString["marketingOrgan"];
            string unitId = Request.QueryString["unit"];
            // Single quotes are doubled so that each value fits inside the quoted literals of the
            // filter text built below.
            if (custId != null)
            {
                custId = custId.Replace("'", "''");
            }
            if (inventoryId != null)
            {
                inventoryId = inventoryId.Replace("'", "''");
            }
            if (marketingOrganId != null)
            {
                marketingOrganId = marketingOrganId.Replace("'", "''");
            }
            if (unitId != null)
            {
                unitId = unitId.Replace("'", "''");
            }

            bool isWithTax = false;
            // Only the exact value "withTax" switches to tax-inclusive prices. Any other value, or
            // no value, means prices without tax.
            if (Request.QueryString["TaxType"] != null && Request.QueryString["TaxType"] == "withTax")
            {
                isWithTax = true;
            }
            List<string> conditionSb = new List<string>();
            List<string> conditionSb1 = new List<string>();

            // A missing customer adds no customer condition. A missing inventory or unit is
            // replaced by '0' instead, so both lists always hold those two conditions.
            if (!string.IsNullOrEmpty(custId))
            {
                conditionSb.Add(histPriceType + ".Idcustomer = '" + custId + "'");
            }
            if (!string.IsNullOrEmpty(inventoryId))
            {
                conditionSb.Add(histPriceType + "DetailDTO.Idinventory = '" + inventoryId + "'");
                conditionSb1.Add("InventoryPriceDTO.Idinventory = '" + inventoryId + "'");
            }
            else
            {
                conditionSb.Add(histPriceType + "DetailDTO.Idinventory = '0'");
                conditionSb1.Add("InventoryPriceDTO.Idinventory = '0'");
            }
            if (!string.IsNullOrEmpty(unitId))
            {
                conditionSb.Add(histPriceType + "DetailDTO.Idunit = '" + unitId + "'");
                conditionSb1.Add("InventoryPriceDTO.Idunit = '" + unitId + "'");
            }
            else
            {
                conditionSb.Add(histPriceType + "DetailDTO.Idunit = '0'");
                conditionSb1.Add("InventoryPriceDTO.Idunit = '0'");
            }
            // A marketingOrgan value of "1" also adds the IsPriceTrace = 1 condition. Any value
            // that is present adds the organ condition itself.
            if (marketingOrganId != null)
            {
                if (marketingOrganId.ToUpper() == "1")
                {
                    conditionSb.Add(histPriceType + ".IsPriceTrace = 1");
                }
                conditionSb.Add(histPriceType + ".IdmarketingOrgan ='" + marketingOrganId + "'");
            }

            UFTable[] data = null;
            if (isSaleDelivery)
            {
                // The two condition lists are joined with " And ", then put together with "+". For
                // example, customer 7, inventory 5 and unit 2 on delivery give
                // "SaleDelivery.Idcustomer = '7' And SaleDeliveryDetailDTO.Idinventory = '5' And
                // SaleDeliveryDetailDTO.Idunit = '2'+InventoryPriceDTO.Idinventory = '5' And
                // InventoryPriceDTO.Idunit = '2'".
                data = saleDeliveryService.FindHistoryPrice(string.Join(" And ", conditionSb.ToArray()) + "+" + string.Join(" And ", conditionSb1.ToArray()), isWithTax);
            }
            else
            {
                data = saleInvoiceService.FindHistoryPrice(string.Join(" And ", conditionSb.ToArray()) + "+" + string.Join(" And ", conditionSb1.ToArray()), isWithTax);
            }
            GridDoc1.ReadOnly = false;
            GridDoc1.DataSource = data[0].DataTable;
            GridDoc1.DataBind();
            GridDoc1.AllowPaging = false;
            SetFootValue(data[0].DataTable, isWithTax, isSaleDelivery);

            // The second table may have no DataTable. In that case an empty table is bound, so the
            // grid still renders with its columns.
            if (data[1].DataTable != null)
                GridDoc2.DataSource = data[1].DataTable;
            else
                GridDoc2.DataSource = new DataTable();
            GridDoc2.DataBind();
            GridDoc2.AllowPaging = false;
            SetLocalResourceObject();
        }

        /// <summary>
        /// 设置页面资源文件变量
        /// </summary>
        private void SetLocalResourceObject()
        {
            // Resource text is set after binding. It replaces the empty Text and ToolTip values
            // set in the field initialisers.
            OK.Text = this.GetGlobalResourceObject("AA", "ClientTip_Common_Affirmance").ToString();
            OK.ToolTip = this.GetGlobalResourceObject("AA", "ClientTip_Common_016").ToString();
            OK.CssClass = "btn_normal";
            Cancel.Text = this.GetGlobalResourceObject("AA", "ClientTip_Common_Cancel").ToString();
            Cancel.ToolTip = this.GetGlobalResourceObject("AA", "ClientTip_Common_017").ToString();
            Cancel.CssClass = "btn_normal";
        }

        /// <summary>
        /// isMergeByTaxPrice chooses OrigTaxPrice or OrigDiscountPrice as the price column.
        /// isSaleDelivery chooses FormatPrice or FormatInvoicePrice for the labels.
        /// </summary>
        private void SetFootValue(DataTable data, bool isMergeByTaxPrice, bool isSaleDelivery)
        {
            // With no rows, every figure stays 0 and the labels show the formatted zeros.
            decimal? maxPrice = 0, minPrice = 0, avgPrice = 0, mostPrice = 0;
            int maxTrace = 0;
            string priceColumn = "OrigDiscountPrice";
            if (isMergeByTaxPrice)
            {
                priceColumn = "OrigTaxPrice";
            }
            decimal? summary = 0;
            int tracecount = 0;
            if (data.Rows.Count > 0)
            {
                // The first row seeds max, min, average and most-used, so the loop only needs to
                // widen them.
                maxPrice = data.Rows[0][priceColumn] as decimal?;
                minPrice = data.Rows[0][priceColumn] as decimal?;
                avgPrice = data.Rows[0][priceColumn] as decimal?;
                mostPrice = data.Rows[0][priceColumn] as decimal?;
            }
            foreach (DataRow row in data.Rows)
            {
                // A null price counts as 0 in the comparisons, in the sum and in the count, so it
                // lowers the average.
                decimal? curr = (row[priceColumn] as decimal?).GetValueOrDefault();

                if (curr > maxPrice)
                {
                    maxPrice = curr;
                }
                if (curr < minPrice)
                {
                    minPrice = curr;
                }
                int dsTrace = 0;
                if (row["Tracenumber"] != DBNull.Value)
                {
                    dsTrace = int.Parse(row["Tracenumber"].ToString());
                }
                // Most-used is the price of the row with the highest Tracenumber. Because of >=,
                // ties go to the later row. For counts 3, 5, 5 the third row wins, and a row with
                // null Tracenumber counts as 0.
                if (dsTrace >= maxTrace)
                {
                    maxTrace = dsTrace;
                    mostPrice = curr;
                }
                summary = summary + curr;
                tracecount++;
            }
            // The average is the sum divided by the row count, then formatted the same way as the
            // other labels. For example, 10, 12 and 14 give 12.
            if (tracecount != 0)
            {
                if (isSaleDelivery)
                {
                    avgPrice = SCMFormat.FormatPrice(summary / tracecount);
                }
                else
                {
                    avgPrice = SCMFormat.FormatInvoicePrice(summary / tracecount);
                }
            }
            if (isSaleDelivery)
            {
                lblHighestPrice.Text = SCMFormat.FormatPrice(maxPrice).ToString();
                lblLowestPrice.Text = SCMFormat.FormatPrice(minPrice).ToString();
                lblMostPrice.Text = SCMFormat.FormatPrice(mostPrice).ToString();
            }
            else
            {
                lblHighestPrice.Text = SCMFormat.FormatInvoicePrice(maxPrice).ToString();
                lblLowestPrice.Text = SCMFormat.FormatInvoicePrice(minPrice).ToString();
                lblMostPrice.Text = SCMFormat.FormatInvoicePrice(mostPrice).ToString();
            }
            lblAvgPrice.Text = avgPrice.ToString();
            // The tip text tells the user whether the figures include tax, using the same flag as
            // the hidden field.
            hdnIsMergeByTaxPrice.Value = isMergeByTaxPrice.ToString();

            if (isMergeByTaxPrice)
            {
                TipMessage.Text = this.GetGlobalResourceObject("SA", "HistoryPriceTipTax").ToString();
            }
            else
            {
                TipMessage.Text = this.GetGlobalResourceObject("SA", "HistoryPriceTipNoTax").ToString();
            }

            string userId = SessionStateManager.GetSession<UserInfo>("UserInfo").UserID.ToString();
            IHoldFunctionAuthService hfs = ServiceFactory.getService() as IHoldFunctionAuthService;
            // The user id here comes from the session UserInfo, not from TPContext as in
            // Page_Load. The value is "True" or "False" from the read-rights check on "AA4001".
            hdnCanLookPrice.Value = hfs.IsHasAuth(userId, "AA4001", "Read").ToString();
        }



        /// <summary>
        /// Called from the client OnGridColumnResize handler through AjaxPro. It repeats the
        /// delivery or invoice choice because an Ajax call does not run Page_Load.
        /// </summary>
        [AjaxMethod]
        public void GridColumnResized(string gridName, string strColName, int strColWidth)
        {
            bool isSaleDelivery = IsAmountBySaleDelivery();
            string histPriceType = "";
            if (isSaleDelivery)
            {
                histPriceType = "SaleDelivery";
            }
            else
            {
                histPriceType = "SaleInvoice";
            }
            // Only "GridDoc1" maps to the main history column set. Any other grid name is saved to
            // the "_1" set used by the second grid.
            if(gridName == "GridDoc1")
            {
                gridName = histPriceType + "HistoryPrice";
            }
            else
            {
                gridName = histPriceType + "HistoryPrice_1";

            }
            // Widths are stored under "admin", the same key Page_Load passes to SetGridColumns, so
            // a resize shows up for every later viewer of this page.
            ColumnSetHelp.ChangeGridColumnWidth("admin", gridName, strColName, strColWidth);
        }
        /// <summary>
        /// 选项配置: 售价参照方式（以开票金额为准 / 以发货金额为准）
        /// </summary>
        /// <returns>是否以发货金额为准来参照销售历史价格</returns>
        private bool IsAmountBySaleDelivery()
        {
            // True means history prices are read from sale deliveries, false means from sale
            // invoices. Both Page_Load and GridColumnResized depend on this choice.
            return saleOptionService.IsSAPriceQueryFromSaleDelivery();
        }
    }
}
