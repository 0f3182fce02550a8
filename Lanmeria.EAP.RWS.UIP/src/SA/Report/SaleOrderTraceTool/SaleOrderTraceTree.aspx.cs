/*
 * Runs the sale order trace tree page and the AjaxPro method that fills the tree. Page_Load turns
 * off browser caching, registers the page for Ajax and checks the login. It then writes localized
 * strings into the page as script variables. GetTreeNodesData builds a where clause from several
 * sources: the query string of the last URL held in the session, other session flags and the
 * current search plan. It adds row-level permission filters and marketing-organization filters to
 * that clause. It returns customers for the root level, a customer's orders, or an order's
 * inventory lines as a DataTable from the sale order service.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using System;
using System.Web.UI;
using System.Linq;
using System.Text;
using System.Data;
using Ufida.T.EAP.QueryExt.DTO;
using System.Collections.Generic;
using Ufida.T.EAP.DataStruct;
using System.Collections.Specialized;
using System.Web;

namespace Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool
{
    [AjaxNamespace("SaleOrderTraceTree")]
    public class SaleOrderTraceTree : PageAspx
    {

        /// <summary>
        /// 联动查询服务
        /// </summary>
        private Ufida.T.EAP.QueryExt.Interface.ISearchService searchService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.QueryExt.Interface.ISearchService;

        private string searchOql = string.Empty;
        /// <summary>
        /// 用户信息
        /// </summary>
        private Ufida.T.EAP.DataStruct.Context.UserInfo userInfo;

        /// <summary>
        /// 树节点类型
        /// </summary>
        public class TreeNodeType
        {
            /// <summary>
            /// GetTreeNodesData compares its nodeType argument with these values. A
            /// SaleOrderDetailDTO node, or any unmatched type, gets an empty table.
            /// </summary>
            public const string Root = "Root";
            public const string Customer = "Customer";
            public const string SaleOrder = "SaleOrder";
            public const string SaleOrderDetailDTO = "SaleOrderDetailDTO";
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        public string UserName
        {
            get
            {
                // Reads the userInfo field, which Page_Load assigns from the current context, so
                // this only has a value after Page_Load has run.
                return this.userInfo.UserName;
            }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        private string UserID
        {
            get
            {
                return this.userInfo.UserID;
            }
        }

        /// <summary>
        /// 取得Session的值
        /// </summary>
        public Ufida.T.EAP.VCache.SessionCacheBase contexSession
        {
            get
            {
                // Current user's session cache. GetTreeNodesData reads SA8016_LastUrl,
                // FromSourceName, CustomerId, IsPostBack and IsLaborCost from it.
                return Ufida.T.EAP.VCache.SessionCacheHelper.UserCache as Ufida.T.EAP.VCache.SessionCacheBase;
            }
        }

        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Dates the page a day in the past and sets no-cache and no-store, so the browser
            // fetches a fresh copy instead of reusing one from its cache.
            this.Response.Buffer = true;
            this.Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            this.Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            this.Response.Expires = 0;
            this.Response.CacheControl = "no-cache";
            this.Response.Cache.SetNoStore();

            // Lets client script call the AjaxMethod members of this page under the
            // SaleOrderTraceTree namespace declared on the class.
            Utility_RWS.RegisterTypeForAjax(this.GetType());

            //新增：登录超时异常
            this.userInfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;

            // A user who is not logged in raises a SessionException, which is passed to the
            // handler picked for it. The script block is still written afterwards.
            try
            {
                // 判断是否登录
                if (!this.userInfo.IsLogin)
                {
                    throw new Ufida.T.EAP.ErrorInfo.SessionException();
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }

            this.ResponseScripts();
        }

        /// <summary>
        /// 向页面输出脚本
        /// </summary>
        private void ResponseScripts()
        {
            // Defines three global script strings from the UA and SA resource files: the session
            // exception message, the information title and the tree name.
            StringBuilder sb = new StringBuilder();

            sb.Append("var UASessionException='" + GetGlobalResourceObject("UA", "UASessionException").ToString() + "';");

            sb.Append("var InformationTitle='" + this.GetGlobalResourceObject("SA", "ClientTip_Common_Information").ToString() + "';");

            sb.Append("var TreeName=\"" + this.GetGlobalResourceObject("SA", "ClientTip_Common_SaleOrderTrace_TreeName").ToString() + "\";");
            // Registered under the key ExceptionScript for this page type, so repeat registrations
            // with the same key add no second block.
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "ExceptionScript", "<script type='text/javascript'>" + sb.ToString() + "</script>");
        }

        /// <summary>
        /// 获取数的明细数据
        /// </summary>
        /// <param name="nodeType">节点类型</param>
        /// <param name="id">节点</param>
        /// <returns>数的明细数据</returns>
        [AjaxMethod]
        public DataTable GetTreeNodesData(string nodeType, string id)
        {
            // Runs as a separate Ajax request, so the user is read again from the current context
            // rather than from the field set in Page_Load.
            Ufida.T.EAP.DataStruct.Context.UserInfo userInfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;

            // The length of this prefix is cut from the front of SA8016_LastUrl so that only the
            // query string is left. For example, the prefix followed by voucherID=5&partnerID=7
            // parses to voucherID 5 and partnerID 7.
            string lastUrl = "/tplus/ajaxpro/Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool.SaleOrderTrace,Lanmeria.EAP.RWS.UIP.ashx?";

            NameValueCollection queryStrings = HttpUtility.ParseQueryString((this.contexSession["SA8016_LastUrl"] as string).Remove(0, lastUrl.Length));
            //来自于客户中心
            string partnerID = null;
            //来源的单据ID
            string fromSourceID = string.Empty;
            // The partner ID is used only when the query string names a FromSourceName and the
            // session also holds a FromSourceName.
            if (!string.IsNullOrEmpty(queryStrings["FromSourceName"]) && this.contexSession["FromSourceName"] != null && this.contexSession["FromSourceName"] != (object)"")
            {
                partnerID = queryStrings["partnerID"];
            }
            if (!string.IsNullOrEmpty(queryStrings["voucherID"]))
            {
                fromSourceID = queryStrings["voucherID"];
            }


            string userID = string.Empty;
            // If the user is not logged in, the exception is caught here and the method returns
            // null instead of a table.
            try
            {
                //判断是否登录
                if (!userInfo.IsLogin)
                {
                    throw new Ufida.T.EAP.ErrorInfo.SessionException();
                }

                userID = userInfo.UserID;
            }
            catch (Exception)
            {
                return null;
            }
            Ufida.T.SA.Interface.ISaleOrderService saleOrderService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SA.Interface.ISaleOrderService;

            string where = string.Empty;
            var FromSourceName = this.contexSession["FromSourceName"] == null ? "" : this.contexSession["FromSourceName"].ToString();
            var customerID = this.contexSession["CustomerId"] == null ? "" : this.contexSession["CustomerId"].ToString();
            // Coming from CustomerCentre on a first load, the quick-search plan where clause
            // (style 0) is narrowed to the current month and, when the session holds one, to that
            // customer. Any other case uses the Normal plan clause.
            if (FromSourceName.Length > 0 && FromSourceName == "CustomerCentre" && !(bool)this.contexSession["IsPostBack"])
            {
                where = this.searchService.GetCurrentSearchPlanSQLWhere("SA_SaleOrderTraceRpt", 0);
                //条件默认为本月1号至本月最末一天的记录
                var fromDateTime = Ufida.T.EAP.DataStruct.TPDateTime.ToString(DateTime.Now.AddDays(-DateTime.Now.Day + 1), 0);
                // Last day of the current month. On 31 January, AddMonths(1) gives 28 February in
                // a non-leap year, and subtracting 28 days gives 31 January. fromDateTime is the
                // first of the month: on 15 March, AddDays(-15 + 1) gives 1 March.
                var toDateTime = Ufida.T.EAP.DataStruct.TPDateTime.ToString(DateTime.Now.AddMonths(1).AddDays(-DateTime.Now.AddMonths(1).Day), 0);
                where = where + " and SaleOrder.VoucherDate >= '" + fromDateTime + "' and SaleOrder.VoucherDate <= '" + toDateTime + " 23:59:59' ";
                if (!string.IsNullOrEmpty(customerID))
                {
                    where = where + " and SaleOrder.idcustomer='" + EscapeSqlValue(customerID) + "' ";
                }
            }
            else
            {
                where = this.searchService.GetCurrentSearchPlanSQLWhere("SA_SaleOrderTraceRpt", Ufida.T.EAP.QueryExt.DTO.SearchStyle.Normal);
            }

            // On a first load, a source voucher ID replaces everything built so far with that one
            // order, which drops the search-plan and date filters. All levels then exclude voucher
            // state 181. Session option 02 keeps only inventory with IsLaborCost 0, and option 03
            // keeps only IsLaborCost 1.
            if (!string.IsNullOrEmpty(fromSourceID) && !(bool)this.contexSession["IsPostBack"])
            {
                where = " SaleOrder.ID='" + EscapeSqlValue(fromSourceID) + "' ";
            }
            where += " and SaleOrder.VoucherState <> '181'";
            //是否含运输费
            if (Convert.ToString(this.contexSession["IsLaborCost"]) == "02")
            {
                where += " and Inventory.IsLaborCost=0 ";
            }
            else if (Convert.ToString(this.contexSession["IsLaborCost"]) == "03")
            {
                where += " and Inventory.IsLaborCost=1 ";
            }

            // 如果是提取根节点
            if (nodeType == TreeNodeType.Root)
            {
                // Root level: one row per distinct customer of the matching orders, sorted by
                // customer code further down.
                string colums = " distinct SaleOrder.idCustomer,SaleOrder.Customer.Code,SaleOrder.Customer.Name";

                // 客户权限
                string rowAuth = GetRowAuth("75");
                // When customer permissions (archive 75) apply, the partner ID narrows the results
                // to itself only if it appears in the permitted list. Otherwise the whole
                // permitted list is used. The strings "undefined" and "null" count as having no
                // partner.
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    if (!string.IsNullOrEmpty(partnerID) && partnerID != "undefined" && partnerID != "null")
                    {
                        // Quotes are stripped from the permitted ID list so it can be compared
                        // with the bare partner ID. If the partner is not permitted, the
                        // permitted customer list is applied instead.
                        if (new List<string>(rowAuth.Replace("'", "").Split(',')).Contains(partnerID))
                        {
                            where += " and SaleOrder.idcustomer='" + EscapeSqlValue(partnerID) + "'";
                        }
                        else
                        {
                            where += "and SaleOrder.idcustomer in (" + rowAuth + " )";
                        }
                    }
                    else
                    {
                        where += "and SaleOrder.idcustomer in (" + rowAuth + " )";
                    }
                }
                else
                {
                    // With no customer permission list, the partner ID alone limits the customers,
                    // if one was given.
                    if (!string.IsNullOrEmpty(partnerID) && partnerID != "undefined" && partnerID != "null")
                    {
                        where += " and SaleOrder.idcustomer='" + EscapeSqlValue(partnerID) + "'";
                    }
                }
                // Next come department (240), clerk (96), maker (551) and inventory (241)
                // permissions. For department and clerk, orders with an empty value in that field
                // also pass.
                rowAuth = GetRowAuth("240");
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    where += "and ( SaleOrder.idDepartment is null or SaleOrder.idDepartment in (" + rowAuth + " ))";
                }

                rowAuth = GetRowAuth("96");
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    where += "and (SaleOrder.idClerk is Null OR SaleOrder.idClerk in (" + rowAuth + " ))";
                }
                rowAuth = GetRowAuth("551");
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    where += "and SaleOrder.makerId in (" + rowAuth + " )";
                }
                rowAuth = GetRowAuth("241");
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    where += "and SaleOrderDetailDTO.idinventory IN (" + rowAuth + ")";
                }

                //// 来源名称不为空且来自于客户中心不过滤营销组织
                if (!(FromSourceName.Length > 0 && FromSourceName == "CustomerCentre"))
                {
                    where = GetChildMarketingOrganSql("SaleOrder.IdmarketingOrgan", where, this.searchService.GetCurrentSearchPlan("SA_SaleOrderTraceRpt", Ufida.T.EAP.QueryExt.DTO.SearchStyle.Normal, userInfo.UserID));
                }

                //增加排序过滤（根据订购客户）
                where += " order by [SaleOrder.Customer].Code asc ";

                // Sends the columns and the where text, including its order by, to the sale order
                // service and returns the table it produces.
                return saleOrderService.FindDetailTableNoID(colums, where).DataTable;
            }
            else if (nodeType == TreeNodeType.Customer)
            {
                // Customer level: distinct orders of the customer whose ID was passed, with their
                // department and clerk names, ordered by voucher date.
                string colums = " distinct SaleOrder.ID,SaleOrder.Code,SaleOrder.VoucherDate,SaleOrder.Department.Name,SaleOrder.Clerk.Name";

                // The customer condition becomes the whole clause when nothing was built before;
                // otherwise it is appended with "and".
                if (where == string.Empty)
                {
                    where = "SaleOrder.idCustomer='" + EscapeSqlValue(id) + "'";
                }
                else
                {
                    where += " and SaleOrder.idCustomer='" + EscapeSqlValue(id) + "'";
                }

                string rowAuth = GetRowAuth("240");
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    where += "and ( SaleOrder.idDepartment is null or SaleOrder.idDepartment in (" + rowAuth + " ))";
                }

                rowAuth = GetRowAuth("96");
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    where += "and (SaleOrder.idClerk is Null OR SaleOrder.idClerk in (" + rowAuth + " ))";
                }
                rowAuth = GetRowAuth("551");
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    where += "and SaleOrder.makerId in (" + rowAuth + " )";
                }

                rowAuth = GetRowAuth("241");
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    where += "and SaleOrderDetailDTO.idinventory IN (" + rowAuth + ")";
                }

                // Plan items are read for the user ID found by the login check above.
                var queryPlanItems = this.searchService.GetCurrentSearchPlan("SA_SaleOrderTraceRpt", Ufida.T.EAP.QueryExt.DTO.SearchStyle.Normal, userID);
                //含作废单据
                SearchPlanItem containClosed = queryPlanItems.SearchPlanItems["ContainCloseVoucherState"];
                bool ContainClosed = true;
                if (containClosed != null)
                {
                    // Uses the item's entered BeginValue, or the item's default when nothing was
                    // entered. Only "1" keeps orders in state 231. When the item is missing,
                    // ContainClosed stays true and those orders are kept.
                    ContainClosed = Convert.ToBoolean((containClosed.BeginValue == "" ? containClosed.SearchItem.BeginDefault : containClosed.BeginValue) == "1" ? 1 : 0);
                }
                if (!ContainClosed)
                {
                    where += " and SaleOrder.VoucherState<>'231'";
                }

                //来源名称不为空且来自于客户中心不过滤营销组织
                if (!(FromSourceName.Length > 0 && FromSourceName == "CustomerCentre"))
                {
                    where = GetChildMarketingOrganSql("SaleOrder.IdmarketingOrgan", where, this.searchService.GetCurrentSearchPlan("SA_SaleOrderTraceRpt", Ufida.T.EAP.QueryExt.DTO.SearchStyle.Normal, userInfo.UserID));
                }

                //增加排序过滤
                where += "order by SaleOrder.VoucherDate";

                return saleOrderService.FindDetailTableNoID(colums, where).DataTable;
            }
            else if (nodeType == TreeNodeType.SaleOrder)
            {
                // Order level: the inventory lines of the order whose ID was passed. Only the
                // inventory permission (241) is added here.
                string colums = " distinct Inventory.ID,Inventory.Code,Inventory.Name,Inventory.Specification,SaleOrderDetailDTO.ID";

                string rowAuth = GetRowAuth("241");
                if (!string.IsNullOrEmpty(rowAuth))
                {
                    where += "and SaleOrderDetailDTO.idinventory IN (" + rowAuth + ")";
                }

                // Appends the order ID after the inventory permission, or uses it alone when the
                // clause is still empty.
                if (where == string.Empty)
                {
                    where = "SaleOrder.id='" + EscapeSqlValue(id) + "'";
                }
                else
                {
                    where += " and SaleOrder.id='" + EscapeSqlValue(id) + "'";
                }
                //来源名称不为空且来自于客户中心不过滤营销组织
                if (!(FromSourceName.Length > 0 && FromSourceName == "CustomerCentre"))
                {
                    where = GetChildMarketingOrganSql("SaleOrder.IdmarketingOrgan", where, this.searchService.GetCurrentSearchPlan("SA_SaleOrderTraceRpt", Ufida.T.EAP.QueryExt.DTO.SearchStyle.Normal, userInfo.UserID));
                }

                return saleOrderService.FindDetailTableNoID(colums, where).DataTable;
            }
            // Any other node type, SaleOrderDetailDTO included, gets an empty table with no
            // columns.
            return new DataTable();
        }

        /// <summary>
        /// 转义条件中的字符串值
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal: O'Brien
            // becomes O''Brien. A null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取行级权限
        /// </summary>
        /// <param name="archivesId">业务档案id</param>
        /// <returns>行级权限</returns>
        public string GetRowAuth(string archivesId)
        {
            // Takes the user ID from the "UserInfo" session entry, not from TPContext as the other
            // methods do.
            string userID = Ufida.T.BAP.Util.SessionStateManager.GetSession<Ufida.T.EAP.DataStruct.Context.UserInfo>("UserInfo").UserID.ToString();

            // When IsControlArchivesAuth returns true for this user and archive, null is returned
            // and callers add no filter. Otherwise the returned text is placed directly inside an
            // SQL IN list.
            if ((Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IDataAuthControl).IsControlArchivesAuth(userID, archivesId))
            {
                return null;
            }

            return (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService).GetRowAuth(userID, archivesId);
        }

        /// <summary>
        /// 发生异常处理
        /// </summary>
        /// <param name="e">异常</param>
        protected void HandleException(Exception e)
        {
            // The factory picks a handler for the given exception, and that handler acts on this
            // page.
            Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
        }

        /// <summary>
        /// 取得子营销组织SQL
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <param name="where">条件</param>
        /// <param name="searchPlanInfo">条件列表</param>
        public static string GetChildMarketingOrganSql(string fieldName, string where, SearchPlanInfo searchPlanInfo)
        {
            // Passes the field name, the where text and the search plan to the trace tool service
            // and returns the where text it hands back, which callers then use as the whole
            // clause.
            return (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SA.Report.Interface.ISaleOrderTraceToolService).GetChildMarketingOrganSql(fieldName, where, searchPlanInfo);
        }
    }
}
