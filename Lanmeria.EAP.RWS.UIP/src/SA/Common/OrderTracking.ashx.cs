/*
 * Shows sales-order detail lines in a grid for order tracking, filtered through a saved search
 * plan and row-authorization conditions. Page_PreLoad puts the controls on the page. Page_Load
 * sets up the search plan and grid columns, builds a fixed condition from query-string values and
 * authorization fragments, saves it to ViewState["SearchSql"] on the first request, and binds the
 * grid. The btnFilter_Click Ajax call merges the user's search-plan condition with that fixed
 * condition, saves the result back to ViewState, rebinds the grid and sends its new HTML to the
 * client. BindGrid reads two checkbox filters and the user's saved sort order, then passes them
 * with the condition to the sale-order service.
 */
using System;
using System.Text;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI;
using Smart.Web.UI.WebControls;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.Pager;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.UIP.Base;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SA.Interface;

using Button = Lanmeria.EAP.TSystem.Web.UI.WebControls.Button;
using Page = Lanmeria.EAP.TSystem.Web.UI.Page;
using Unit = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit;
using Util = Ufida.T.BAP.Base.Util;
using WebControl = Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl;
using CheckBox = Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox;
using TextBox = Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.MessageCenter.Common;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.EAP.Excel;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.Print.DTO;
using Ufida.T.EAP.Print.Web;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.UIP.Control;
using Ufida.T.SCM.Base;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;
using ExceptionHandlerFactory = Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory;
using Lanmeria.EAP.RWS.Base;
using DateDropChooser = Ufida.T.EAP.WebControls.DateDropDown;

namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    /// <summary>
    /// The AjaxNamespace attribute sets "OrderTracking" as the client-side name under which the
    /// [AjaxMethod] members below are called.
    /// </summary>
    [AjaxNamespace("OrderTracking")]
    public class OrderTracking : BasePage
    {
        /// <summary>  
        /// 查询
        /// </summary>
        readonly SimpleSearchControl SimpleSearchControl1 = new SimpleSearchControl
                                                                {
                                                                    IsFilterSetByGET = true,
                                                                    ID = "SimpleSearchControl1",
                                                                    SearchStyle = SearchStyle.DetailGrid,
                                                                    IsAutoValidation = true,
                                                                    LayoutColumns = 2,
                                                                    LayoutStyle = ItemLayoutStyle.LeftRight,
                                                                    ControlWidth = new Unit("260px"),
                                                                    TitleWidth = new Unit("75px"),
                                                                    Width = new Unit("850px"),
                                                                    Height = new Unit("100px")
                                                                };

        /// <summary>  
        /// 过滤
        /// </summary>
        readonly Button btnFilter = new Button { ID = "btnFilter" };

        /// <summary>  
        /// 列过滤
        /// </summary>
        readonly Button btnSetFilter = new Button
                                           {
                                               ID = "btnSetFilter",
                                               OnClientClick = "return filterSet();"
                                           };

        /// <summary>
        /// 单据列表
        /// </summary>
        readonly TongGrid GridDoc1 = new TongGrid
        {
            ID = "GridDoc1",
            RowHeaderVisible = true,
            Height = new Unit("200"),
            ColumnMovable = true,
            ColumnSizeable = true
        };

        /// <summary>  
        /// 列设置
        /// </summary>
        readonly Button btnColumnSet = new Button
        {
            ID = "btnColumnSet",
            OnClientClick = "return ColumnSet();"
        };

        /// <summary>
        /// 列设置确定
        /// </summary>
        readonly Button btnOK = new Button { ID = "btnOK", OnClientClick = "return BtnOkClick();" };

        /// <summary>
        /// 列设置取消
        /// </summary>
        readonly Button btnCancel = new Button { ID = "btnCancel", OnClientClick = "return btnCancel_Click();" };

        readonly DropDownComboList DropDownComboList1 = new DropDownComboList { ID = "DropDownComboList1" };

        readonly DropDownGrid DropDownGrid1 = new DropDownGrid { ID = "DropDownGrid1" };
 
        
        readonly DropDownGrid DropDownGrid2 = new DropDownGrid { ID = "DropDownGrid2" };



        /// <summary>
        /// Fetched once when the page object is built; the as-cast leaves it null if the factory
        /// returns some other service type.
        /// </summary>
        private readonly ISaleOrderService saleOrderService = ServiceFactory.getService() as ISaleOrderService;
        private int totalCount;
        private int totalPage;

        /// <summary>   
        /// 显示的字段列表
        /// </summary>
        string selectFields = String.Empty;

        /// <summary>
        /// 默认whereOql条件 [根据参照SQL及默认参数]
        /// </summary>
        string defaultWhereOql = String.Empty;
        /// <summary>
        /// Holds the condition most recently passed to BindGrid, taken from ViewState or from the
        /// filter click.
        /// </summary>
        string whereOql = String.Empty;

        /// <summary>   
        /// 按往来单位参照得到的实体
        /// </summary>
        private PartnerDTO dtoPartner;
      
        /// <summary>
        /// Controls must be added here, before Page_Load, because Page_Load and the filter handlers
        /// look up the search control's filter controls and the grid, and expect them to exist
        /// already.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(new[] { SimpleSearchControl1 });
            AddControls(new[] { btnFilter });
            AddControls(new[] { btnSetFilter });
            AddControls(new Control[] { GridDoc1 });
            AddControls(new[] { btnColumnSet });
            AddControls(new[] { btnOK });
            AddControls(new[] { btnCancel });
            AddControls(new Control[] {  DropDownComboList1 });

            // Both drop-down grids get the same fixed offset inside their container.
            DropDownGrid1.AddStyle("top: 6px; left: 9px;");
            AddControls(new Control[] { DropDownGrid1 });

            DropDownGrid2.AddStyle("top: 6px; left: 9px;");
            AddControls(new Control[] { DropDownGrid2 });

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Replaces the "GridDoc1.ClientID" placeholder with the grid's real client ID, so
            // client script can find the grid even though its ID is generated at run time.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "GridDoc1.ClientID", Text = GridDoc1.ClientID } });
            base.Page_LoadComplete(context);
        }

        protected void Page_LoadComplete(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 销售选项 SO03 SaleOptionService.GetLoginDate() 
        /// </summary>
        private ISaleOptionService SaleOptionService
        {
            get
            {
                // Resolved from the factory on every access; it supplies the user ID and the login
                // date used for the date defaults.
                return ServiceFactory.getService() as ISaleOptionService;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            
            try
            {
                // Dates the response in the past and marks it no-cache and no-store, so the
                // browser fetches fresh tracking data on every request.
                Response.Buffer = true;
                Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
                Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
                Response.Expires = 0;
                Response.CacheControl = "no-cache";
                Response.Cache.SetNoStore();

                new BasePage().RegCtlCss(this); //注册从原组件upListDoc.ashx拷贝过来的css类。

                // Registers this type so its [AjaxMethod] members can be called from the page's
                // client script.
                AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(OrderTracking));

				// Throwing here sends control to the catch block below, where the factory-chosen
				// handler deals with the expired session.
				if (!TPContext.Current.User.IsLogin)
				{
					throw new SessionException();
				}

				// The search plan builds the FilterControls collection. SetRefWhereSql,
				// SetFilterDefaultValue and BindGrid look up entries in it by key and skip any
				// entry that is missing, so the plan must load before they run.
				SimpleSearchControl1.LoadSearchPlan("SA_SaleOrderTracking", SearchStyle.DetailGrid);
                //列设定的字段
                selectFields = ColumnSetHelp.GetSelectFieldsByColumnSet("SaleOrderDetailDTO", "SaleOrderTrack", "");

                btnSetFilter.Click += btnSetFilter_Click;
                // Paging is off, so the whole result set from the service is bound in one go.
                GridDoc1.AllowPaging = false;
                GridDoc1.OnColumnResize = "OnGridColumnResize";

                //注：SaleOrder.IdmarketingOrgan 不能为空
                string defaultWhere = " [SaleOrder.Customer].disabled=0 and [Inventory].disabled=0";
                // When the query string has no marketing organ, "1" is used, so the condition
                // below always restricts SaleOrder.IdmarketingOrgan to a value.
                string idMarketOrgan = (Request.QueryString["IdmarketingOrgan"] != null) ? Request.QueryString["IdmarketingOrgan"].ToString() : "1";
                string IdPartner = (Request.QueryString["IdPartner"] != null) ? Request.QueryString["IdPartner"].ToString() : null;

                defaultWhereOql = (Request.QueryString["WhereOql"] != null) ? Request.QueryString["WhereOql"].ToString() : "";
                // The raw WhereOql value is passed through SCMSystem.GetSqlByRefCode before it is
                // checked and used as a condition.
                defaultWhereOql = SCMSystem.GetSqlByRefCode(defaultWhereOql);

                // A passed condition is kept only when IsEnclosedCondition accepts it; it is then
                // wrapped in parentheses so its own or-terms cannot escape the and-chain.
                // Otherwise only the disabled-flag condition is used.
                if (defaultWhereOql != String.Empty && SM.Privilege.RefPage.GridRefPage.IsEnclosedCondition(defaultWhereOql))
                {
                    defaultWhereOql = "(" + defaultWhereOql + ") and ";
                    defaultWhereOql += defaultWhere;
                }
                else
                {
                    // Every authorization fragment added next begins with " and ", so this base
                    // condition must never be empty.
                    defaultWhereOql = defaultWhere;
                }

                //库存权限 
                defaultWhereOql += GetInventoryRowAuth();

                //客户权限 
                defaultWhereOql += GetCustomerRowAuth();
                
                //营销人员权限
                defaultWhereOql += GetPersonRowAuth();

                // Single quotes are doubled so the value stays inside its quoted literal, e.g.
                // O'Neil becomes O''Neil. With no other input the condition ends as "...
                // disabled=0 and 1=1 ... and SaleOrder.IdmarketingOrgan='1' ".
                idMarketOrgan = idMarketOrgan.Replace("'", "''");
                defaultWhereOql = defaultWhereOql + " and " + "SaleOrder.IdmarketingOrgan='" + idMarketOrgan + "' ";

                // The order-code and partner conditions are added only on the first request. Later
                // requests get their condition from ViewState, so the defaultWhereOql rebuilt on a
                // postback holds only the fixed and authorization parts.
                if (!IsPostBack)
                {
                    String defaultCode = (Request.QueryString["SaleOrderCode"] != null) ? Request.QueryString["SaleOrderCode"].ToString() : "";
                    if (defaultCode != String.Empty)
                    {
                        const string whereColumn = " and SaleOrder.Code ";
                        // The code is URL-decoded and its quotes doubled, e.g. SO-1 adds " and
                        // SaleOrder.Code ='SO-1'".
                        string whereSql = whereColumn + "='" + Server.UrlDecode(defaultCode).Replace("'", "''") + "'";
                        defaultWhereOql += whereSql;
                    }
                    else
                    {
                        // With no order code, the always-false " and 1=2 " makes the first display
                        // empty until the user runs a filter.
                        defaultWhereOql += " and 1=2 ";
                    }

                    //根据往来单位参照查询
                    if (!String.IsNullOrEmpty(IdPartner))
                    {
                        IPartnerService partnerService = ServiceFactory.getService() as IPartnerService;
                        // The partner is looked up only when IdPartner is given. dtoPartner then
                        // drives both the customer-code condition and, in SetFilterDefaultValue,
                        // the customer filter's default text and value.
                        dtoPartner = partnerService.FindById(IdPartner);
                    }
                    if (dtoPartner != null)
                    {
                        // A null partner code becomes an empty string and quotes are doubled, so
                        // the condition always has a quoted value.
                        defaultWhereOql = defaultWhereOql + " and [SaleOrder.Customer].Code" + "=" + "'" + (dtoPartner.Code ?? String.Empty).Replace("'", "''") +
                                          "'";
                    }
                    // Seeds the stored condition used by this and later loads and by
                    // btnSetFilter_Click until btnFilter_Click replaces it.
                    ViewState["SearchSql"] = defaultWhereOql;
                }
                string employeeId = ((UserInfo)TPContext.Current.User).UserName;
               
                //设置当前列数据
                ColumnSetHelp.SetGridColumns(GridDoc1, employeeId, "SaleOrderTrack", "SaleOrderTrack", "", "", "SA03");
               
                SetLocalResourceObject();

                SetRefWhereSql();

                // No stored condition falls back to " 1=1 ", which selects all rows the service
                // allows.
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
                // Any failure during load, including the session exception above, goes to the
                // handler the factory picks for that exception type.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }

        }
        /// <summary>
        /// 设置客户和存货参照的过滤条件
        /// </summary>
        private void SetRefWhereSql()
        {
            // Each lookup yields null when the search plan has no such filter or its first
            // searcher is not a RefComboBox; that reference is then left unchanged.
            RefComboBox rcb_Customer = SimpleSearchControl1.FilterControls["SaleOrder.Customer.Code"] == null ? null : SimpleSearchControl1.FilterControls["SaleOrder.Customer.Code"].SearcherControl1 as RefComboBox;
            RefComboBox rcb_Inventory = SimpleSearchControl1.FilterControls["SaleOrderDetailDTO.Inventory.Code"] == null ? null : SimpleSearchControl1.FilterControls["SaleOrderDetailDTO.Inventory.Code"].SearcherControl1 as RefComboBox;
            if (rcb_Customer != null)
            {
                    // The customer reference only offers partners whose address is the default one
                    // or who have no address row. The row-authorization fragment then has
                    // "[saleOrder.Customer]" renamed to "PartnerDTO", so the same ID list applies
                    // to the reference's own entity. The string match is case-sensitive and
                    // matches the spelling GetCustomerRowAuth produces.
                    rcb_Customer.RefWhere += " and (PartnerAddresDTOs.IsDefaultAddress=1 or PartnerAddresDTOs.IsDefaultAddress is null )  ";
                    rcb_Customer.RefWhere += GetCustomerRowAuth().Replace("[saleOrder.Customer]", "PartnerDTO");
                    rcb_Customer.DropDownWhere = rcb_Customer.DropDownWhere + " and (PartnerAddresDTOs.IsDefaultAddress=1 or PartnerAddresDTOs.IsDefaultAddress is null )  " + GetCustomerRowAuth().Replace("[saleOrder.Customer]", "PartnerDTO");
            }
            if (rcb_Inventory != null)
            {
                
                    // The same condition is added to both RefWhere and DropDownWhere, so the popup
                    // reference and the inline drop-down list the same inventory. The
                    // authorization column "Inventory.ID" is renamed to "InventoryDTO.ID".
                    rcb_Inventory.RefWhere += " and ((InvUnitPriceDTOs.Unit.isMainUnit=1) or (InventoryDTO.UnitType='595')) ";
                    rcb_Inventory.RefWhere += GetInventoryRowAuth().Replace("Inventory.ID", "InventoryDTO.ID");
                    rcb_Inventory.DropDownWhere = rcb_Inventory.DropDownWhere + " and ((InvUnitPriceDTOs.Unit.isMainUnit=1) or (InventoryDTO.UnitType='595')) " + GetInventoryRowAuth().Replace("Inventory.ID", "InventoryDTO.ID");
            }
        }
        #region for authorustion 

        /// <summary>
        /// 库存权限 Inventory ID
        /// </summary>
        /// <returns></returns>
        private string GetInventoryRowAuth()
        {
            // Starting with " and 1=1 " means the result is always a well-formed and-term to
            // append, even when no authorization list applies.
            StringBuilder sbwhere = new StringBuilder();
            sbwhere.Append(" and 1=1 ");
            string instatus = "";
            string empID = SaleOptionService.GetUserID().ToString();
            // SCMAuth.GetRowAuth returns the permitted ID list for "241". An empty result adds no
            // restriction, and a non-empty one becomes " and Inventory.ID in (list ) ".
            instatus = SCMAuth.GetRowAuth("241");
            if (!string.IsNullOrEmpty(instatus))
            {
                sbwhere.Append(" and Inventory");
                sbwhere.Append(".ID in (").Append(instatus).Append(" ) ");
            }
            return sbwhere.ToString();
        }
        /// <summary>
        /// 客户权限 saleOrder.Customer ID
        /// </summary>
        /// <returns></returns>
        private string GetCustomerRowAuth()
        {
            StringBuilder sbwhere = new StringBuilder();
            sbwhere.Append(" and 1=1 ");
            string instatus = "";
            string empID = SaleOptionService.GetUserID().ToString();
            // Same pattern as the inventory fragment, using the list for "75" against the order's
            // customer ID; the lowercase "[saleOrder.Customer]" text is what SetRefWhereSql
            // replaces.
            instatus = SCMAuth.GetRowAuth("75");
            if (!string.IsNullOrEmpty(instatus))
            {
                sbwhere.Append(" and [saleOrder.Customer]");
                sbwhere.Append(".ID in ( ").Append(instatus).Append(" ) ");
            }
            return sbwhere.ToString();
        }
        /// <summary>
        /// 人员权限 saleOrder.Clerk ID
        /// </summary>
        /// <returns></returns>
        private string GetPersonRowAuth()
        {
            StringBuilder sbwhere = new StringBuilder();
            sbwhere.Append(" and 1=1 ");
            string instatus = "";
            string empID = SaleOptionService.GetUserID().ToString();
            instatus = SCMAuth.GetRowAuth("96");
            if (!string.IsNullOrEmpty(instatus))
            {
                // Orders with no clerk still pass; only orders whose clerk is outside the list for
                // "96" are excluded.
                sbwhere.Append(" and (saleOrder.idclerk is null or ");
                sbwhere.Append("[saleOrder.Clerk].ID in ( ").Append(instatus).Append(" )) ");
            }
            return sbwhere.ToString();
        }
        #endregion
        /// <summary>
        /// 过滤的设置。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [AjaxMethod]
        public void btnSetFilter_Click(object sender, EventArgs e)
        {
            // Rebinds from the stored condition without reading the search plan, so the grid shows
            // the last saved filter again.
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

        /// <summary>
        ///  设置过滤的默认值
        /// </summary>
        protected void SetFilterDefaultValue()
        {
            //单据日期
            SetDateDefaultValue("SaleOrder.VoucherDate");

            // The order-code default is applied only on the first request, so a user's later edits
            // to that filter are kept.
            String defaultCode = (Request.QueryString["SaleOrderCode"] != null) ? Request.QueryString["SaleOrderCode"].ToString() : "";
            if (defaultCode != String.Empty && !IsPostBack)
            {
                SetDefaultValue("SaleOrder.Code", defaultCode);
            }

            if (dtoPartner != null && !IsPostBack)
            {
                //往来单位的默认值
                SetCustomerDefaultValue();
            }
        }

        /// <summary>
        /// 客户的默认值
        /// </summary>
        protected void SetCustomerDefaultValue()
        {
            RefComboBox rcb = SimpleSearchControl1.FilterControls["SaleOrder.Customer.Code"] == null ? null : SimpleSearchControl1.FilterControls["SaleOrder.Customer.Code"].SearcherControl1 as RefComboBox;
            if (rcb != null && dtoPartner != null)
            {
                rcb.Text = dtoPartner.Name;
                rcb.Value = dtoPartner.Code;
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        protected void SetDefaultValue(string field, string fieldValue)
        {
            // The filter is a from/to pair; both ends get the same value, and nothing is set
            // unless both searchers are TextBoxes.
            TextBox txt = SimpleSearchControl1.FilterControls[field] == null ? null : SimpleSearchControl1.FilterControls[field].SearcherControl1 as TextBox;
            TextBox txt2 = SimpleSearchControl1.FilterControls[field] == null ? null : SimpleSearchControl1.FilterControls[field].SearcherControl2 as TextBox;
            if (txt != null && txt2 != null)
            {
                txt.Text = fieldValue;
                txt2.Text = fieldValue;
            }
        }

        /// <summary>
        /// 日期的默认控制
        /// </summary>
        /// <param name="field">字段名</param>
        protected void SetDateDefaultValue(string field)
        {
            // Control IDs come from the field name, e.g. "SaleOrder.VoucherDate" gives
            // "B_SaleOrder_VoucherDate" and "E_SaleOrder_VoucherDate". Setting both to the login
            // date makes the date range default to that single day, and this runs on every load.
            string bFieldName = "B_" + field.Replace(".", "_");
            string eFieldName = "E_" + field.Replace(".", "_");

            DateDropChooser ddc_StartDate = SimpleSearchControl1.FindControl(bFieldName) as DateDropChooser;
            DateDropChooser ddc_EndDate = SimpleSearchControl1.FindControl(eFieldName) as DateDropChooser;
            if (ddc_StartDate != null)
            {
                ddc_StartDate.Value = SaleOptionService.GetLoginDate();
            }
            if (ddc_EndDate != null)
            {
                ddc_EndDate.Value = SaleOptionService.GetLoginDate();
            }
        }

        /// <summary>
        ///查询事件
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnFilter_Click()
        {
            // Setting IsPostBack makes code that checks it treat this Ajax call as a postback, so
            // the first-request-only branches are skipped.
            IsPostBack = true;
            return ProcessPostData((ctx) => { this.btnFilter_Click(ctx); });
        }

        [AjaxMethod]
        public PageLoadContext btnFilter_Click(PageLoadContext context)
        {
            // "0" tells the client the filter succeeded; the catch block switches it to "999" and
            // adds the exception message.
            context.Code = "0";
            try
            {
                // The user's search-plan condition comes first and the fixed condition is joined
                // with " and ", e.g. "A" and "B" give "A and B"; an empty plan condition leaves
                // just "B".
                whereOql = SimpleSearchControl1.SearchPlanSQLWhere;

                if (defaultWhereOql != String.Empty)
                {
                    if (!String.IsNullOrEmpty(whereOql))
                        whereOql += " and ";
                    whereOql += defaultWhereOql;
                }

                // The condition is stored before the empty-to-" 1=1 " step, so later loads rebind
                // exactly what was stored.
                ViewState["SearchSql"] = whereOql;

                if (whereOql == String.Empty)
                {
                    whereOql = " 1=1 ";
                }

                BindGrid(whereOql);

                var replaceResult1 = new ReplaceHtmlResult();
                // The grid's new HTML is copied into a replace result so the client can swap the
                // rendered grid in place.
                replaceResult1.InjectFrom(this.GridDoc1);
                context.Results.Add(replaceResult1);
                // Scripts registered while handling the call go back to the client with the
                // result.
                context.Data = this.Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                String strMessage = ExceptionHandlerEngine.GetMessage(ex);
                // The message is JavaScript-encoded so quotes or line breaks in it cannot break
                // the alert's string literal.
                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + System.Web.HttpUtility.JavaScriptStringEncode(strMessage) + "');", true);
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);

                context.Code = "999";
                context.Message = ex.Message;
                return context;
            }
            return context;
        }

        /// <summary>
        /// 自定义数据绑定
        /// </summary>
        /// <returns></returns>
        protected void BindGrid(string whereOql)
        {
            // Both checkbox flags stay false when the search plan has no matching filter. When the
            // filter exists, its first searcher is cast to CheckBox and its Checked state is read.
            string isExecuteComplete = "IsIncludeExecuteComplete";
            bool isIncludeExecuteComplete = false;
            var checkBoxIsExecuteComplete = (SimpleSearchControl1.FilterControls[isExecuteComplete] as FilterCheckBox);
            if (checkBoxIsExecuteComplete != null)
                isIncludeExecuteComplete =
                    (checkBoxIsExecuteComplete.SearcherControl1 as CheckBox).Checked;

            //没有货品
            string isNotShowVoucherDetail = "IsNotShowVoucherDetail";
            var checkBoxIsNotShowVoucherDetail = (SimpleSearchControl1.FilterControls[isNotShowVoucherDetail] as FilterCheckBox);
            var isIncludeNotVoucherDetail = false;
            if (checkBoxIsNotShowVoucherDetail != null && ((CheckBox)checkBoxIsNotShowVoucherDetail.SearcherControl1).Checked)
                isIncludeNotVoucherDetail = true;

            // The service receives the column-set field list, the condition, the sort clause and
            // both flags, and the grid binds the DataTable of its result.
            GridDoc1.DataSource =
                saleOrderService.FindDetailTableForSaleOrderTrack(selectFields, whereOql,
                    OrderSqlWithCreateTime, isIncludeExecuteComplete, isIncludeNotVoucherDetail).DataTable;
            GridDoc1.DataBind();
        }

        /// <summary>
        /// 排序后台处理
        /// </summary>
        /// <returns></returns>
        protected string OrderSqlWithCreateTime
        {
            get
            {
                //从xml中读取排序的字段
                String clause = ColumnSetHelp.GetSortClauseFromColumnSet(UserName, "SaleOrderTrack");
                // With no saved sort, a single space is returned so the service gets a blank
                // clause rather than an empty one; otherwise a saved clause such as
                // "SaleOrder.Code desc" becomes " order by SaleOrder.Code desc".
                if (String.IsNullOrEmpty(clause))
                {
                    return " ";
                }

                return " order by " + clause;
            }
        }

        /// <summary>
        /// 当前用户名
        /// </summary>
        private string UserName
        {
            get
            {
                // The current user is cast to UserInfo with as, so any other user type leaves
                // nothing to read UserName from.
                return (TPContext.Current.User as UserInfo).UserName;
            }
        }

        /// <summary>
        /// Client-called endpoint that saves a new column width to the current session user's
        /// column set, so the width survives later loads.
        /// </summary>
        [AjaxMethod]
        public void GridColumnResized(string strColumnSetKey, string strColName, int strColWidth)
        {
            ColumnSetHelp.ChangeGridColumnWidth(Util.SessionStateManager.GetSession<UserInfo>("UserInfo").UserName, strColumnSetKey, strColName, strColWidth);
        }

        protected void SetLocalResourceObject()
        {
            // Each button's caption is read from the "UA" resource set, keyed by the button's ID,
            // so renaming an ID requires a matching resource key.
            btnFilter.Text = GetGlobalResourceObject("UA", btnFilter.ID).ToString();
            btnSetFilter.Text = GetGlobalResourceObject("UA", btnSetFilter.ID).ToString();
            btnColumnSet.Text = GetGlobalResourceObject("UA", btnColumnSet.ID).ToString();
            btnOK.Text = GetGlobalResourceObject("UA", btnOK.ID).ToString();
            btnCancel.Text = GetGlobalResourceObject("UA", btnCancel.ID).ToString();

            btnCancel.CssClass = "btn_normal";
            btnOK.CssClass = "btn_normal";
            btnColumnSet.CssClass = "btn_normal";
            btnFilter.CssClass = "btn_normal";
            btnSetFilter.CssClass = "btn_normal";
        }
    }
}
