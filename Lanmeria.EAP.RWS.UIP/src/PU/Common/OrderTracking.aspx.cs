/*
 * Shows a purchase order tracking grid for the logged-in user, filtered by a search panel,
 * optional query-string values and per-user data permissions. Page_Load builds a fixed condition
 * in defaultWhereOql; on the first request it adds the order code, the partner and the login-day
 * date range, and stores the result in ViewState["SearchSql"]. Every later bind reads that stored
 * condition back. The Ajax filter action joins the search panel's condition with defaultWhereOql,
 * stores the result, and returns the re-rendered grid to the client. BindGrid is the single place
 * that queries the purchase order service and binds the grid.
 */
namespace Lanmeria.EAP.RWS.UIP.PU.Common
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System;
    using System.Text;
    using Ufida.T.AA.DTO;
    using Ufida.T.AA.Interface;
    using Ufida.T.BAP.Base.Util;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.EAP.QueryExt.DTO;
    using Ufida.T.EAP.SearchControl;
    using Ufida.T.EAP.UIInterface;
    using Ufida.T.EAP.UIP;
    using Ufida.T.EAP.UIP.Base;
    using Ufida.T.UIP.Base.ExceptionHandler;
    using Ufida.T.EAP.WebControls;
    using Ufida.T.EAP.WebControls.Grid;
    using Ufida.T.EAP.WebControls.Grid.DataBind;
    using Ufida.T.ImportExport.DTO;
    using Ufida.T.PU.Interface;
    using Ufida.T.SCM.Base;

    [AjaxNamespace("OrderTracking")]
    public class OrderTracking : BasePage
    {
        /// <summary>
        /// Created in the constructor and added to the page in Page_PreLoad; readonly, so these
        /// fields always refer to the same instances for the whole request.
        /// </summary>
        private readonly SimpleSearchControl SimpleSearchControl1;
        private readonly Button btnFilter;
        private readonly Button btnSetFilter;
        private readonly TongGrid GridDoc1;
        private readonly Button btnColumnSet;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        private readonly DropDownComboList DropDownComboList1;
        private readonly DropDownGrid DropDownGrid1;
        private readonly DropDownGrid DropDownGrid2;
        private IPurchaseOrder purchaseOrderService;
        private int totalCount;
        private int totalPage;
        /// <summary>
        /// Field list taken from the user's column setup in Page_Load and passed to the query in
        /// BindGrid; it stays empty until Page_Load runs.
        /// </summary>
        private string selectFields;
        /// <summary>
        /// Rebuilt on every request in Page_Load; the filter handlers append it to the search
        /// panel's condition with " and ".
        /// </summary>
        private string defaultWhereOql;
        private string whereOql;
        /// <summary>
        /// Loaded only on the first request when IdPartner is given, so on postbacks it stays null
        /// and the partner condition and display default are not applied again.
        /// </summary>
        private PartnerDTO dtoPartner;

        /// <summary>
        /// The OnClientClick strings call client script functions by name, so renaming either side
        /// breaks those buttons; btnSetFilter's handler ends with "return false;", which cancels
        /// the browser's own submit.
        /// </summary>
        public OrderTracking()
        {
            var searchControl = new SimpleSearchControl
            {
                IsFilterSetByGET = true,
                ID = "SimpleSearchControl1",
                SearchStyle = SearchStyle.Configable
            };
            searchControl.IsAutoValidation = true;
            searchControl.LayoutColumns = 2;
            searchControl.LayoutStyle = ItemLayoutStyle.Vertical;
            searchControl.ControlWidth = new Unit("260px");
            searchControl.TitleWidth = new Unit("75px");
            searchControl.Width = new Unit("850px");
            searchControl.Height = new Unit("100px");
            SimpleSearchControl1 = searchControl;
            btnFilter = new Button {ID = "btnFilter"};
            btnSetFilter = new Button {ID = "btnSetFilter", OnClientClick = "filterSet();return false;"};
            var gridDoc1 = new TongGrid {ID = "GridDoc1"};
            gridDoc1.RowHeaderVisible = true;
            gridDoc1.Height = new Unit("200");
            gridDoc1.ColumnMovable = true;
            gridDoc1.ColumnSizeable = true;
            GridDoc1 = gridDoc1;
            btnColumnSet = new Button
                               {ID = "btnColumnSet", OnClientClick = "return ColumnSet();"};
            btnOK = new Button {ID = "btnOK", OnClientClick = "return BtnOkClick();"};
            btnCancel = new Button
                            {ID = "btnCancel", OnClientClick = "return btnCancel_Click();"};
            DropDownComboList1 = new DropDownComboList {ID = "DropDownComboList1"};
            DropDownGrid1 = new DropDownGrid {ID = "DropDownGrid1"};
            DropDownGrid2 = new DropDownGrid {ID = "DropDownGrid2"};
            purchaseOrderService = ServiceFactory.getService() as IPurchaseOrder;
            // Starting from empty strings keeps the string.Empty comparisons in the filter
            // handlers valid even before Page_Load assigns real values.
            selectFields = string.Empty;
            defaultWhereOql = string.Empty;
            whereOql = string.Empty;
        }

        #region IPCPage 成员

        /// <summary>
        /// Adds the controls before Page_Load, so LoadSearchPlan and the FilterControls lookups
        /// there can find them.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(SimpleSearchControl1);
            AddControls(btnFilter);
            AddControls(btnSetFilter);
            AddControls(GridDoc1);
            AddControls(btnColumnSet);
            AddControls(btnOK);
            AddControls(btnCancel);
            AddControls(DropDownComboList1);
            DropDownGrid1.AddStyle("top: 6px; left: 9px;");
            AddControls(DropDownGrid1);
            DropDownGrid2.AddStyle("top: 6px; left: 9px;");
            AddControls(DropDownGrid2);
        }

        /// <summary>
        /// Client markup holds the literal placeholder text "GridDoc1.ClientID" and a resource
        /// expression; these results swap them for the real client ID and the resource text before
        /// the base method runs.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult {Id = "GridDoc1.ClientID", Text = GridDoc1.ClientID});

            //for resx  (C#中无法直接引用本地资源文本的值, 但不影响)
            context.AddResults(new ReplaceTextResult
                                   {
                                       Id = "GetGlobalResourceObject(\"PU\", \"PU_OrderTracking_000\")",
                                       Text =
                                           GetGlobalResourceObject("PU",
                                                                   "PU_OrderTracking_000")
                                   });
            base.Page_LoadComplete(context);
        }

        #endregion

        #region private IPurchaseOption PurchaseOption

        /// <summary>
        /// Resolves the service again on each access, so every GetLoginDate call goes through a
        /// fresh lookup.
        /// </summary>
        private IPurchaseOption purchaseOptionService
        {
            get { return ServiceFactory.getService() as IPurchaseOption; }
        }

        #endregion

        /// <summary>
        /// Order matters here: the search plan must load before SetRefWhereSql and BindGrid read
        /// its filter controls, and the default values are set after binding. Any exception,
        /// including SessionException for a user who is not logged in, goes to the exception
        /// handler instead of propagating.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                var baspage = new BasePage();
                baspage.RegCtlCss(this); //无法获取的样式控制，需主动添加
                // Registers the page type for AjaxPro so that the [AjaxMethod] members can be
                // called from the client.
                Utility_RWS.RegisterTypeForAjax(typeof (OrderTracking));
                if (!TPContext.Current.User.IsLogin)
                {
                    throw new SessionException();
                }

                //初始化查询模式控件
                SimpleSearchControl1.LoadSearchPlan("PU_PurchaseOrderTracking", SearchStyle.Configable);

                // These three settings stop the browser and proxies from serving a cached copy of
                // the result grid.
                Response.Expires = 0;
                Response.Cache.SetNoStore();
                Response.AppendHeader("Pragma", "no-cache");

                //只取列头已选择的项
                selectFields = ColumnSetHelp.GetSelectFieldsByColumnSet("PurchaseOrderDetailDTO",
                                                                        "PurchaseOrderTrack", string.Empty);

                // Event subscriptions are not kept between requests, so the handler is attached
                // again on each load.
                btnSetFilter.Click += btnSetFilter_Click;

                GridDoc1.AllowPaging = false;
                GridDoc1.OnColumnResize = "OnGridColumnResize";

                //默认过滤条件
                string defaultWhereOql = " [PurchaseOrder.Partner].disabled=0 and [Inventory].disabled=0";
                // Falls back to "1" when the query string has no IdmarketingOrgan.
                string idmarketingOrgan = Request.QueryString["IdmarketingOrgan"] != null
                                              ? Request.QueryString["IdmarketingOrgan"].ToString()
                                              : "1";
                string idPartner = Request.QueryString["IdPartner"] != null
                                       ? Request.QueryString["IdPartner"].ToString()
                                       : null;
                // A WhereOql from the query string is kept only if IsEnclosedCondition accepts it.
                // It is then wrapped and put first, giving "(a=1) and
                // [PurchaseOrder.Partner].disabled=0 ..." for WhereOql=a=1; otherwise only the
                // local base condition is used.
                this.defaultWhereOql = Request.QueryString["WhereOql"] != null
                                           ? Request.QueryString["WhereOql"].ToString()
                                           : string.Empty;
                if (this.defaultWhereOql != string.Empty && SM.Privilege.RefPage.GridRefPage.IsEnclosedCondition(this.defaultWhereOql))
                {
                    this.defaultWhereOql = "(" + this.defaultWhereOql + ") and ";
                    this.defaultWhereOql += defaultWhereOql;
                }
                else
                {
                    this.defaultWhereOql = defaultWhereOql;
                }
                //增加基础数据的权限控制
                this.defaultWhereOql += GetInventoryRowAuth();
                this.defaultWhereOql += GetPartnerRowAuth();
                //采购组织权限
                this.defaultWhereOql = this.defaultWhereOql +
                                       " and PurchaseOrder.IdmarketingOrgan='" + idmarketingOrgan.Replace("'", "''") + "' ";

                //初始化时加入的默认条件
                if (!IsPostBack)
                {
                    string purchaseOrderCode = Request.QueryString["PurchaseOrderCode"] != null
                                                   ? Request.QueryString["PurchaseOrderCode"].ToString()
                                                   : string.Empty;
                    if (purchaseOrderCode != string.Empty)
                    {
                        // The code is URL-decoded before its quotes are doubled, so an encoded
                        // quote is also escaped.
                        string strPurchaseOrderCode = " and PurchaseOrder.Code ='" +
                                                       Server.UrlDecode(purchaseOrderCode).Replace("'", "''") + "'";
                        this.defaultWhereOql += strPurchaseOrderCode;
                    }

                    if (idPartner != null && !string.IsNullOrEmpty(idPartner))
                    {
                        var partnerService = ServiceFactory.getService() as IPartnerService;
                        dtoPartner = partnerService.FindById(idPartner);
                    }

                    // FindById can leave dtoPartner null, in which case no partner condition is
                    // added.
                    if (dtoPartner != null)
                    {
                        this.defaultWhereOql = this.defaultWhereOql + " and [PurchaseOrder.Partner].code='" +
                                               (dtoPartner.Code ?? string.Empty).Replace("'", "''") + "'";
                    }

                    // Both bounds come from the login date, covering that whole day from 00:00:00
                    // to 23:59:59 in yyyy-MM-dd format.
                    string strStartTime = purchaseOptionService.GetLoginDate().ToString("yyyy-MM-dd 00:00:00");
                    string strEndTime = purchaseOptionService.GetLoginDate().ToString("yyyy-MM-dd 23:59:59");

                    string voucherDateWhereOql = " and (PurchaseOrder.VoucherDate>='" + strStartTime +
                                                 "' and [PurchaseOrder].VoucherDate<='" +
                                                 strEndTime + "')";

                    this.defaultWhereOql += voucherDateWhereOql;

                    ViewState["SearchSql"] = this.defaultWhereOql;
                }

                string userName = (TPContext.Current.User as UserInfo).UserName;

                //设置列头
                GridDoc1.TotalRowVisible = true;
                ColumnSetHelp.SetGridColumns(GridDoc1, userName, "PurchaseOrderTrack", "PurchaseOrderTrack",
                                             string.Empty, string.Empty, "PU02");

                SetLocalResourceObject();
                SetRefWhereSql();

                // Falls back to " 1=1 ", which matches all rows, when no condition has been
                // stored.
                if (ViewState["SearchSql"] == null)
                {
                    whereOql = " 1=1 ";
                }
                else
                {
                    whereOql = ViewState["SearchSql"].ToString();
                }

                BindGrid(whereOql);
                SetFilterDefaultValue();
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }

        /// <summary>
        /// Narrows the partner and inventory lookups inside the search panel with the same
        /// permission rules the grid uses, both in the popup (RefWhere) and in the drop-down
        /// (DropDownWhere). The fragments are renamed because the lookups query PartnerDTO and
        /// InventoryDTO directly, so "[PurchaseOrder.Partner]" becomes "PartnerDTO" and
        /// "Inventory.ID" becomes "InventoryDTO.ID".
        /// </summary>
        private void SetRefWhereSql()
        {
            var refCtlBPartner =
                SimpleSearchControl1.FilterControls["PurchaseOrder.Partner.Code"] == null
                    ? null
                    : SimpleSearchControl1.FilterControls["PurchaseOrder.Partner.Code"].SearcherControl1
                        as RefComboBox;
            var refCtlInv =
                SimpleSearchControl1.FilterControls["PurchaseOrderDetailDTO.Inventory.Code"] == null
                    ? null
                    : SimpleSearchControl1.FilterControls["PurchaseOrderDetailDTO.Inventory.Code"].SearcherControl1
                        as RefComboBox;
            if (refCtlBPartner != null)
            {
                //只过滤业务伙伴
                refCtlBPartner.RefWhere += " and (PartnerAddresDTOs.IsDefaultAddress=1 or PartnerAddresDTOs.IsDefaultAddress is null )  ";
                //增加基础数据的权限控制
                refCtlBPartner.RefWhere += GetPartnerRowAuth().Replace("[PurchaseOrder.Partner]", "PartnerDTO");

                refCtlBPartner.DropDownWhere = refCtlBPartner.DropDownWhere +
                                               " and (PartnerAddresDTOs.IsDefaultAddress=1 or PartnerAddresDTOs.IsDefaultAddress is null )  " +
                                               GetPartnerRowAuth().Replace("[PurchaseOrder.Partner]", "PartnerDTO");
            }

            if (refCtlInv != null)
            {
                //采购主计量单位
                refCtlInv.RefWhere += " and ((InvUnitPriceDTOs.Unit.isMainUnit=1) or (InventoryDTO.UnitType='595')) ";
                //增加基础数据的权限控制
                refCtlInv.RefWhere += GetInventoryRowAuth().Replace("Inventory.ID", "InventoryDTO.ID");

                refCtlInv.DropDownWhere = refCtlInv.DropDownWhere +
                                          " and ((InvUnitPriceDTOs.Unit.isMainUnit=1) or (InventoryDTO.UnitType='595')) " +
                                          GetInventoryRowAuth().Replace("Inventory.ID", "InventoryDTO.ID");
            }
        }

        //货品基础数据权限
        private string GetInventoryRowAuth()
        {
            var sbWhereOql = new StringBuilder();

            sbWhereOql.Append(" and 1=1 ");
            string invAuthResult = string.Empty;
            invAuthResult = SCMAuth.GetRowAuthString("InventoryDTO");
            if (!string.IsNullOrEmpty(invAuthResult))
            {
                sbWhereOql.Append(" and Inventory");
                sbWhereOql.Append(".ID in (").Append(invAuthResult).Append(" ) ");
            }
            return sbWhereOql.ToString();
        }

        //往来单位基础数据权限
        private string GetPartnerRowAuth()
        {
            var sbWhereOql = new StringBuilder();

            sbWhereOql.Append(" and 1=1 ");
            string invAuthResult = string.Empty;
            string userId = this.purchaseOptionService.GetUserID().ToString();

            invAuthResult = SCMAuth.GetRowAuthString("PartnerDTO");
            if (!string.IsNullOrEmpty(invAuthResult))
            {
                sbWhereOql.Append(" and [PurchaseOrder.Partner]");
                sbWhereOql.Append(".ID in ( ").Append(invAuthResult).Append(" ) ");
            }
            return sbWhereOql.ToString();
        }

        /// <summary>
        /// Rebinds from the stored condition without reading the search panel, then resets the
        /// filter defaults.
        /// </summary>
        private void btnSetFilter_Click(object sender, EventArgs e)
        {
            if (ViewState["SearchSql"] == null)
            {
                whereOql = " 1=1 ";
            }
            else
            {
                whereOql = ViewState["SearchSql"].ToString();
            }
            BindGrid(whereOql);

            SetFilterDefaultValue();
        }

        //设置默认日期
        protected void SetFilterDefaultValue()
        {
            SetDateDefaultValue("PurchaseOrder.VoucherDate");

            string purchaseOrderCode = Request.QueryString["PurchaseOrderCode"] != null
                                           ? Request.QueryString["PurchaseOrderCode"].ToString()
                                           : string.Empty;
            if (purchaseOrderCode != string.Empty && !IsPostBack)
            {
                SetDefaultValue("PurchaseOrder.Code", purchaseOrderCode);
            }
            //将业务伙伴显示为带code的名称
            if (dtoPartner != null && !IsPostBack)
            {
                SetPartnerDefaultValue();
            }
        }

        /// <summary>
        /// The combo box shows the partner name but carries the code as its value, which matches
        /// the "PurchaseOrder.Partner.Code" filter field.
        /// </summary>
        protected void SetPartnerDefaultValue()
        {
            var refCtlBPartner =
                SimpleSearchControl1.FilterControls["PurchaseOrder.Partner.Code"] == null
                    ? null
                    : SimpleSearchControl1.FilterControls["PurchaseOrder.Partner.Code"].SearcherControl1
                        as RefComboBox;
            if ((refCtlBPartner != null) && (dtoPartner != null))
            {
      
                refCtlBPartner.Text = dtoPartner.Name;
                refCtlBPartner.Value = dtoPartner.Code;
            }
        }
        /// <summary>
        /// Puts the same value in both the lower and upper boxes, so the range filter matches
        /// exactly; it does nothing unless both searcher controls are TextBox instances.
        /// </summary>
        protected void SetDefaultValue(string field, string fieldValue)
        {
            var txtMinValue =
                SimpleSearchControl1.FilterControls[field] == null
                    ? null
                    : SimpleSearchControl1.FilterControls[field].SearcherControl1 as TextBox;
            var txtMaxValue =
                SimpleSearchControl1.FilterControls[field] == null
                    ? null
                    : SimpleSearchControl1.FilterControls[field].SearcherControl2 as TextBox;
            if ((txtMinValue != null) && (txtMaxValue != null))
            {
                txtMinValue.Text = fieldValue;
                txtMaxValue.Text = fieldValue;
            }
        }

        protected void SetDateDefaultValue(string field)
        {
            // Control IDs are derived from the field name: "PurchaseOrder.VoucherDate" gives
            // "B_PurchaseOrder_VoucherDate" and "E_PurchaseOrder_VoucherDate".
            string minDateCtrlName = "B_" + field.Replace(".", "_");
            string maxFateCtrlName = "E_" + field.Replace(".", "_");
            var txtBeginTime = SimpleSearchControl1.FindControl(minDateCtrlName) as DateDropDown;
            var txtEndTime = SimpleSearchControl1.FindControl(maxFateCtrlName) as DateDropDown;
            if (txtBeginTime != null)
            {
                txtBeginTime.Value = purchaseOptionService.GetLoginDate();
            }
            if (txtEndTime != null)
            {
                txtEndTime.Value = purchaseOptionService.GetLoginDate();
            }
        }

        /// <summary>
        /// Works the same way as btnSetFilter_Click: it rebinds from ViewState["SearchSql"] and
        /// then resets the filter defaults.
        /// </summary>
        protected void Page_LoadComplete(object sender, EventArgs e)
        {
            if (ViewState["SearchSql"] == null)
            {
                whereOql = " 1=1 ";
            }
            else
            {
                whereOql = ViewState["SearchSql"].ToString();
            }
            BindGrid(whereOql);

            SetFilterDefaultValue();
        }

        #region AjaxMethod

        /// <summary>
        /// Sets IsPostBack before ProcessPostData, so code that checks IsPostBack treats the Ajax
        /// call as a postback.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnFilter_Click()
        {
            //防止idfilter（for回车提交form refpage!!）
            IsPostBack = true;
            return ProcessPostData(ctx => btnFilter_Click(ctx));
        }

        [AjaxMethod]
        public PageLoadContext btnFilter_Click(PageLoadContext context)
        {
            // "0" is returned on success; on failure the catch block sets "999" and copies the
            // exception message.
            context.Code = "0";
            try
            {
                // The search panel's condition comes first and defaultWhereOql is joined with "
                // and ". For panel condition A and default B, the result is "A and B"; with an
                // empty panel condition, it is B alone.
                whereOql = SimpleSearchControl1.SearchPlanSQLWhere;

                if (defaultWhereOql != string.Empty)
                {
                    if (!string.IsNullOrEmpty(whereOql))
                        whereOql += " and ";
                    whereOql += defaultWhereOql;
                }

                // Stored before the " 1=1 " fallback, so a later page load reads back exactly what
                // was built here.
                ViewState["SearchSql"] = whereOql;

                if (whereOql == string.Empty)
                {
                    whereOql = " 1=1 ";
                }
                BindGrid(whereOql);

                // Captures the freshly bound grid's markup so the client can replace the old grid
                // in place.
                var refresh = new ReplaceHtmlResult();
                refresh.InjectFrom(GridDoc1);
                context.Results.Add(refresh);

                //解决DataBind重置Script脚本列表
                context.Data = Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                // On failure the message is shown through a startup MessageBox.Alert script and
                // the exception handler also runs; the client then receives code "999".
                string message = Ufida.T.BAP.Web.ExceptionHandler.ExceptionHandlerEngine.GetMessage(ex);
                ClientScript.RegisterStartupScript(GetType(), "eee",
                                                   "MessageBox.Alert('d','" + message + "');", true);
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
                return context;
            }
            return context;
        }

        /// <summary>
        /// Same condition building as the Ajax btnFilter_Click, but it only stores the condition
        /// and rebinds, without returning a context.
        /// </summary>
        private void searchButton_Click(object sender, EventArgs e)
        {
            whereOql = SimpleSearchControl1.SearchPlanSQLWhere;
            if (defaultWhereOql != string.Empty)
            {
                if (!string.IsNullOrEmpty(whereOql))
                    whereOql += " and ";
                whereOql += defaultWhereOql;
            }

            ViewState["SearchSql"] = whereOql;

            if (whereOql == string.Empty)
            {
                whereOql = " 1=1 ";
            }
            BindGrid(whereOql);
        }

        #endregion

        /// <summary>
        /// Reads the two option checkboxes from the search panel; a missing control or an unchecked
        /// box counts as false. The query uses selectFields, the given condition and the user's
        /// sort clause, and the returned DataTable becomes the grid source.
        /// </summary>
        protected void BindGrid(string whereOql)
        {
            //只显示执行过的
            string key = "bExecuted";
            bool bExecuted = false;
            var bsExecuted = SimpleSearchControl1.FilterControls[key] as FilterCheckBox;
            if (bsExecuted != null)
            {
                if (((CheckBox) bsExecuted.SearcherControl1).Checked)
                {
                    bExecuted = true;
                }
            }
            //不显示单据明细
            string nKey = "IsNotShowVoucherDetail";
            var chbIsNotShow = SimpleSearchControl1.FilterControls[nKey] as FilterCheckBox;
            bool nIsNotShowVoucherDetail = false;
            if (chbIsNotShow != null)
            {
                if (((CheckBox) chbIsNotShow.SearcherControl1).Checked)
                {
                    nIsNotShowVoucherDetail = true;
                }
            }
            GridDoc1.DataSource =
                purchaseOrderService.FindDetailTableForPurchaseOrderTrack(selectFields, whereOql,
                                                                          OrderSqlWithCreateTime, bExecuted,
                                                                          nIsNotShowVoucherDetail).DataTable;
            GridDoc1.DataBind();
        }

        #region 以下为特殊处理功能

        /// <summary>
        /// Saves the new width under the session user's name, so the column setup loaded in
        /// Page_Load shows it on the next load.
        /// </summary>
        [AjaxMethod]
        public void GridColumnResized(string strColumnSetKey, string strColName, int strColWidth)
        {
            ColumnSetHelp.ChangeGridColumnWidth(
                SessionStateManager.GetSession<UserInfo>("UserInfo").
                    UserName, strColumnSetKey, strColName, strColWidth);
        }

        /// <summary>
        /// Tooltips are built from Text plus the shortcut hint, so the caption must be set before
        /// each tooltip line.
        /// </summary>
        protected void SetLocalResourceObject()
        {
            btnFilter.Text = GetGlobalResourceObject("UA", btnFilter.ID).ToString();
            btnCancel.Text = GetGlobalResourceObject("UA", "btnCancel").ToString();
            btnCancel.ToolTip = btnCancel.Text + "(Alt+C)";
            btnOK.Text = GetGlobalResourceObject("UA", "btnOK").ToString();
            btnSetFilter.Text = GetGlobalResourceObject("UA", btnSetFilter.ID).ToString();
            btnOK.ToolTip = btnOK.Text + "(Alt+O)";
            btnColumnSet.Text = GetGlobalResourceObject("UA", "btnColumnSet").ToString();

            btnCancel.CssClass = "btn_normal";
            btnOK.CssClass = "btn_normal";
            btnColumnSet.CssClass = "btn_normal";
            btnFilter.CssClass = "btn_normal";
            btnSetFilter.CssClass = "btn_normal";
        }

        /// <summary>
        /// Returns " order by " plus the saved clause, for example " order by Code desc", or a
        /// single space when the user has no sort set.
        /// </summary>
        protected string OrderSqlWithCreateTime
        {
            get
            {
                string sortClause = ColumnSetHelp.GetSortClauseFromColumnSet(UserName, "PurchaseOrderTrack");
                if (string.IsNullOrEmpty(sortClause))
                {
                    return " ";
                }
                return " order by " + sortClause;
            }
        }

        /// <summary>
        /// Assumes the current user is a UserInfo; it is used by OrderSqlWithCreateTime to find
        /// that user's sort setup.
        /// </summary>
        private string UserName
        {
            get { return (TPContext.Current.User as UserInfo).UserName; }
        }

        #endregion
    }
}
