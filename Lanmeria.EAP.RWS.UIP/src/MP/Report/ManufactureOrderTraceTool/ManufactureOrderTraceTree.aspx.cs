/*
 * Server side of a manufacture-order trace tree. The page load turns off browser caching,
 * registers the page with AjaxPro, checks the login session and emits a script of localized texts;
 * the client then calls GetTreeNodesData to expand nodes level by level. Each expansion rebuilds
 * the filter from the user's current search plan for the trace report and may exclude orders by
 * finish state. The root level lists distinct orders, deduplicated by ID and with dates turned
 * into text by GetManuOderDataTable, and an order node lists that order's inventory lines; any
 * other node type gets an empty table.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.MP.Interface;
using Ufida.T.QP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.Login.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.Serializer;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.Resource;
using System.Data;
using System.Text;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.Lock.Interface;
using Ufida.T.FI.Web;
using Ufida.T.SM.DTO;
using Ufida.T.BAP.Web.Config;
using Ufida.T.BAP.Web.Tag;
using Ufida.T.ST.Interface;

namespace Lanmeria.EAP.RWS.UIP.MP.Report.ManufactureOrderTraceTool
{
    [AjaxPro.AjaxNamespace("ManufactureOrderTraceTree")]
    public partial class ManufactureOrderTraceTree : PageAspx
    {
        #region 属性
        /// <summary>
        /// 登录用户UserInfo
        /// </summary>
        private UserInfo userInfo;

        /// <summary>
        /// 当前用户名
        /// </summary>
        public string UserName
        {
            get
            {
                // Reads the field set in Page_Load, so it cannot be used before the page has
                // loaded.
                return this.userInfo.UserName;
            }
        }


        /// <summary>
        /// 当前用户UserID
        /// </summary>
        private string UserID
        {
            get
            {
                return this.userInfo.UserID;
            }
        }

        /// <summary>
        /// 查询服务接口
        /// </summary>
        private ISearchService searchService = ServiceFactory.getService() as ISearchService;
        
        /// <summary>
        /// 查询语句
        /// </summary>
        private string searchOql = string.Empty;

        /// <summary>
        /// 树节点类型
        /// </summary>
        public class TreeNodeType
        {
            /// <summary>
            /// Node type strings the client passes back as nodeType; GetTreeNodesData handles only
            /// Root and ManufactureOrder.
            /// </summary>
            public const string Root = "Root";
            public const string Customer = "Customer";
            public const string ManufactureOrder = "ManufactureOrder";
            public const string ManufactureOrderDetailDTO = "ManufactureOrderDetailDTO";
        }
        #endregion

        /// <summary>
        /// 页面初始化
        /// </summary>
        protected override void Page_PreLoad()
        {
        }
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender">参数</param>
        /// <param name="e">参数</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //重新设置页面响应信息(解决谷歌内核浏览器链接字符串后没有问号重新实现页面会弹出东西保存的错误提示)
            //谷歌浏览器:按后退按钮时，不执行Load事件，重新从缓存中加载页面（需要设置浏览器不缓存）
            Response.Buffer = true;
            // Dates the response one day in the past and forbids caching and storing it, so the
            // browser fetches the page again instead of using a cached copy.
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1d);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1d));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();

            // Registers this page type with AjaxPro so its AjaxMethod members can be called from
            // the client.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());

            #region 检查会话信息
            // A missing user, or one who is not logged in, raises SessionException, which is
            // passed to HandleException.
            this.userInfo = BusinessContext.Current.UserInfo;
            try
            {
                if (this.userInfo == null || !this.userInfo.IsLogin)
                {
                    throw new SessionException();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            #endregion

            #region 注册事件
            RegisterEvent();
            #endregion

            #region 响应注入脚本
            ResponseScripts();
            #endregion

            //重新设置页面响应信息(解决谷歌内核浏览器链接字符串后没有问号重新实现页面会弹出东西保存的错误提示)
            //谷歌浏览器:按后退按钮时，不执行Load事件，重新从缓存中加载页面（需要设置浏览器不缓存）
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1d);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1d));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();

            AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());

            #region 检查会话信息
            this.userInfo = BusinessContext.Current.UserInfo;
            try
            {
                if (this.userInfo == null || !this.userInfo.IsLogin)
                {
                    throw new SessionException();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            #endregion

            #region 注册事件
            RegisterEvent();
            #endregion

            #region 响应注入脚本
            ResponseScripts();
            #endregion
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 注册页面内控件事件
        /// </summary>
        private void RegisterEvent()
        {
        }

        /// <summary>
        /// 页面脚本响应
        /// </summary>
        private  void ResponseScripts()
        {
            StringBuilder sb = new StringBuilder();
            // The three texts become global script variables; the first two are wrapped in single
            // quotes and the tree name in double quotes.
            sb.Append("var UASessionException='" + this.GetGlobalResourceObject("UA", "UASessionException").ToString() + "';");
            sb.Append("var InformationTitle='" + this.GetGlobalResourceObject("SA", "ClientTip_Common_Information").ToString() + "';");
            sb.Append("var TreeName=\"" + this.GetGlobalResourceObject("MP", "MP_Report_ManufactureOrderTrace_TreeName").ToString() + "\";");
            // Registered as a script block under the key ExceptionScript for this page type.
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ExceptionScript", "<script type='text/javascript'>" + sb.ToString() + "</script>");
        }

        #region AjaxPro接口方法

        /// <summary>
        /// 根据树TreeView层次结构获取树形浏览界面的下层节点
        /// </summary>
        /// <param name="nodeType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod()]
        public DataTable GetTreeNodesData(string nodeType, string id)
        {
            #region 检查会话信息
            // The AJAX call reads the session itself instead of using the userInfo field.
            UserInfo userInfo = BusinessContext.Current.UserInfo;
            string userID = string.Empty;
            try
            {
                if (userInfo == null || !userInfo.IsLogin)
                {
                    throw new SessionException();
                }
                userID = userInfo.UserID;
            }
            catch (Exception ex)
            {
                // Any failure in the check, including a missing or logged-out user, makes the call
                // return null instead of a table.
                return null;
            }
            #endregion

            IManufactureOrder manufactureOrderService = ServiceFactory.getService() as IManufactureOrder;
            // This local filter starts from the where clause of the current search plan for the
            // trace report and hides the searchOql field.
            string searchOql = searchService.GetCurrentSearchPlanSQLWhere("MP_ManufactureOrderTraceRpt", SearchStyle.ExecSearch);
             SearchPlanInfo SearchPlanInfo = searchService.GetCurrentSearchPlan("MP_ManufactureOrderTraceRpt", SearchStyle.ExecSearch, userID);
            SearchPlanItem Item = SearchPlanInfo.SearchPlanItems["ContainFinishState"];
            bool Flag = true;
            if (Item != null)
            {
                // The item's begin value, or its default when that value is empty, counts as true
                // only when it equals 1; e.g. an empty BeginValue with BeginDefault 0 gives false.
                // With no item the flag stays true.
                Flag = Convert.ToBoolean(((Item.BeginValue == "") ? Item.SearchItem.BeginDefault : Item.BeginValue) == "1" ? 1 : 0);
            }
            if (!Flag)
            {
                // When the flag is false, orders in this finish state are left out by the filter.
                searchOql += " and ManufactureOrder.FinishState<>'557'";
            }
            //凭证状态
            SearchPlanItem voucherstatevalue = SearchPlanInfo.SearchPlanItems["ContainUnAuditVoucherState"];
            if (nodeType == TreeNodeType.Root)
            {
                // Root level: one row per order with code, voucher date and ID, in that column
                // order, which GetManuOderDataTable depends on.
                string findOql = " distinct ManufactureOrder.code,ManufactureOrder.VoucherDate,ManufactureOrder.ID";
                UFTable table = manufactureOrderService.FindDetailTable(findOql, searchOql, true);
                return GetManuOderDataTable(table.DataTable);
            }
            else if (nodeType == TreeNodeType.ManufactureOrder)
            {
                string findOql = " distinct Inventory.ID as InventoryID,Inventory.Code,Inventory.Name,Inventory.Specification,ID";
                // Single quotes in id are doubled before it goes into the literal, e.g. a'b
                // becomes 'a''b'; a null id matches the empty string.
                searchOql = searchOql + " and idManufactureOrderDTO='" + (id ?? string.Empty).Replace("'", "''") + "'";
                UFTable table = manufactureOrderService.FindDetailTable(findOql, searchOql, true);
                return table.DataTable;
            }

            // Any other node type, including Customer and ManufactureOrderDetailDTO, returns an
            // empty table.
            return new DataTable();
        }

        private DataTable GetManuOderDataTable(DataTable dt)
        {
            DataTable newDt = new DataTable();
            // Clone copies only the schema, so the date column's type can still be changed to
            // string before any rows are added.
            newDt = dt.Clone();
            newDt.Columns[1].DataType = "".GetType();
            // Column 2, the order ID, becomes the key that the Contains check below looks up.
            newDt.PrimaryKey = new DataColumn[] { newDt.Columns[2] };
            DataRow row;

            foreach (DataRow da in dt.Rows)
            {
                row = newDt.NewRow();
                row[0] = da[0];
                // The date is converted and written as text in the TPDateTime DefaultV2_0 style.
                row[1] = Ufida.T.EAP.DataStruct.TPDateTime.ToString(Convert.ToDateTime(da[1]), Ufida.T.EAP.DataStruct.TPDateTime.ToStringStyle.DefaultV2_0);
                row[2] = da[2];
                // A fourth column is copied only when the source table has one.
                if (dt.Columns.Count > 3)
                {
                    row[3] = da[3];
                }
                // Rows whose ID is already present are skipped, so the first row for each ID is
                // kept.
                if (!newDt.Rows.Contains(da[2]))
                {
                    newDt.Rows.Add(row);
                }
            }
            return newDt;
        }

        #endregion
        protected void HandleException(Exception e)
        {
            
        }
    }
}
