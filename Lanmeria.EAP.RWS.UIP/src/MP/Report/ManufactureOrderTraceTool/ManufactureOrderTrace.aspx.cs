/*
 * Serves a manufacture order trace report page: on first load it builds the toolbar, and on every
 * load it emits client globals and Ajax proxies. The print path runs GetPrintData →
 * GetObjectFromSession → GetData, which reads a grid from a per-user memory cache entry, copies
 * the grid's DataTable with CopyData and passes the copy to the list print helper. ClearMutex is
 * called from the client as the page closes and clears the session entries the report uses. Query
 * parameters are kept in ViewState under "queryParameters", and GetQueryParameters falls back to
 * an empty dictionary when none are stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.UIP.Common;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.MP.Interface;
using Ufida.T.UIP.UA;
using Ufida.T.Util;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Base.Enum;
using Ufida.T.SCM.Base.Model;
using Ufida.T.UFML;
using Ufida.T.UIP.Util;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.VCache;
using PagePreConditionManager = Ufida.T.UIP.Util.PagePreConditionManager;

  
namespace Lanmeria.EAP.RWS.UIP.MP.Report.ManufactureOrderTraceTool
{
    /// <summary>
    /// Client scripts call the Ajax methods under this namespace, and the proxies exist only
    /// because RegisterEvent registers this type on each request.
    /// </summary>
    [AjaxNamespace("MP_ManufactureOrderTraceTool")]
    public class ManufactureOrderTrace : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        /// <summary>
        /// 单据号
        /// </summary>
        protected string BusinessCode
        {
            get
            {
                // The same literal is passed to the toolbar loader in InitToolbar and prefixes the
                // session key cleared in ClearMutex.
                return "MP5055";
            }
        }

        protected override void Page_PreLoad()
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The toolbar startup script is registered only on the first GET, while
            // ResponseScripts and RegisterEvent run on postbacks too.
            if (!Page.IsPostBack)
            {
                InitToolbar();
            }

            // The client globals searchtabName, printPageTitle and the empty onLoad must be
            // present on every render, so this call runs on every request.
            ResponseScripts();


            // Each request must register the Ajax types again, or the client proxies for the print
            // helper, this page and PagePreConditionManager are not emitted.
            RegisterEvent();
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 页面关闭前清除Session中的资源（AJAX方式）
        /// </summary>
        [AjaxMethod]
        public void ClearMutex()
        {
            // A null value stored under a key counts as cleared, so each entry is only reset when
            // it is present.
            if (SCMSession.GetSession("MP5055_CurrentUrl") != null)
            {
                string currentUrl = SCMSession.GetSession("MP5055_CurrentUrl").ToString();
                SCMSession.SetSession("MP5055_CurrentUrl", null);
            }

            if (SCMSession.GetSession("queryParameters") != null)
            {
                SCMSession.SetSession("queryParameters", null);
            }
            //清除各个SESSION
            this.SetSessionValue("tabMpCurrentSelectedTab", null);
            
            // Passing null through SetSessionValue overwrites the stored dictionary, which clears
            // these tab and voucher-type selections.
            this.SetSessionValue("voucherTypeSelectValue", null);
            this.SetSessionValue("ManufactureOrderAndPurchaseVoucherTypeValue", null);
            this.SetSessionValue("tabs", null);
            /**
       * 设置所有搜索受ajax请求的状态,方便清空缓存
       * */
            SCMSession.SetSession("IsAjaxRquest", false);
        }

        /// <summary>
        /// 设置Session
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetSessionValue(string key, Dictionary<string, string> value)
        {
            // Stores the dictionary under the key as given, and a null value clears the entry,
            // which is how ClearMutex uses it.
            SCMSession.SetSession(key, value);
        }

        /// <summary>
        /// 初始化工具栏
        /// </summary>
        private void InitToolbar()
        {
            // LoadFunction must run before GetScript because GetScript serializes what was loaded
            // into uiFunction.
            uiFunction.LoadFunction("MP5055", 4);
            String script = uiFunction.GetScript();
            string command = "$T.Bap.UI.Toolbar.Create('toolbarContainer','MPToolbarClick',{0});";
            // The serialized toolbar definition becomes the third argument of the client Create
            // call, and button clicks go to the client function MPToolbarClick.
            command = string.Format(command, script);
            // Under the fixed key "__toolbar" the script is registered once per page, and the true
            // argument wraps it in script tags.
            Page.ClientScript.RegisterStartupScript(Page.GetType(), "__toolbar", command, true);
            //将当前页面地址传给帮助控件
            HelpControl.PutContainer(Form, HttpContext.Current.Request.Url.ToString());

        }

        /// <summary>
        /// 注册事件和ajax请求
        /// </summary>
        private void RegisterEvent()
        {
            // A proxy is created for each of the three types so that client code can call its
            // AjaxMethod members.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(ListPrintHelper));
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(GetType());
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(PagePreConditionManager));
        }

        /// <summary>
        /// 清空条件
        /// </summary>
        private void ClearTreeSearchCondition()
        {
            // 清除状态值
            this.ViewState["queryParameters"] = null;
        }

        /// <summary>
        /// 获取状态值
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetQueryParameters()
        {
            // Returns an empty dictionary when nothing is stored; a stored value of another type
            // makes the as-cast yield null.
            Dictionary<string, object> queryParameters = new Dictionary<string, object>();
            if (this.ViewState["queryParameters"] != null)
            {
                queryParameters = this.ViewState["queryParameters"] as Dictionary<string, object>;
            }
            return queryParameters;
        }

        /// <summary>
        /// 错误处理
        /// </summary>
        /// <param name="e"></param>
        protected void HandleException(Exception e)
        {
        }

        /// <summary>
        /// 保留脚本
        /// </summary>
        private void ResponseScripts()
        {
            String searchtabName = this.GetGlobalResourceObject("AA", "AA_PriceStrategy_001").ToString();
            // The print title is fixed. Both values are written into the script block with
            // PagePreConditionManager.OnbeforcreatetabTemplate placed in front of them.
            String PrintPageTitle = "MP";
            //查找tab的名称  printPageTitle 页面打印页签的大标题
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>" + PagePreConditionManager.OnbeforcreatetabTemplate + "function onLoad(){ };var searchtabName='" + searchtabName + "'; var printPageTitle='" + PrintPageTitle + "';</script>");
        }
        /// <summary>
        /// 获取打印窗口数据 
        /// </summary>
        /// <param name="action">打印按钮的Enable属性</param>
        /// <param name="data">点击按钮的时候传入的参数集</param>
        /// <returns></returns>
        [AjaxMethod]
        public string GetPrintData(string action, Dictionary<string, object> data)
        {
            // Returns an empty string when columnName is null or when the named grid is not in the
            // cache.
            string ret = "";
            // Both "columnName" and "gridName" must be keys in data, because the Dictionary
            // indexer throws KeyNotFoundException on a missing key.
            if (data["columnName"] != null)
            {
                string columnName = data["columnName"].ToString();
                string gridName = data["gridName"].ToString();
                // Each GetObjectFromSession call goes through GetData again and clones the cached
                // entry again.
                if (GetObjectFromSession(gridName) != null)
                {
                     // The cached object must be a TongGrid whose DataSource is a DataTable;
                     // otherwise the casts throw InvalidCastException.
                     DataTable dtSource = (System.Data.DataTable)((TongGrid)GetObjectFromSession(gridName)).DataSource;
                     // The print helper gets a copy, so it works on a separate table and not on
                     // the grid's own data source.
                     DataTable dt = CopyData(dtSource);
                     ret = new SCMListPrintHelper().GetListPrintDataByColumnName(columnName, action, dt);
                }

            }
            return ret;
        }

        /// <summary>
        /// Returns null both when the key is absent and when no cache exists, because GetData then
        /// returns an empty Hashtable.
        /// </summary>
        private object GetObjectFromSession(string key)
        {
            Hashtable sessionSearchValue = GetData();
            if (sessionSearchValue.ContainsKey(key))
            {
                return sessionSearchValue[key];
            }
            return null;
        }

 
        /// <summary>
        /// 得到缓存内容
        /// </summary>
        /// <returns></returns>
        private Hashtable GetData()
        {
            // The lookup has two levels, the cache must exist and must also contain the key, and a
            // miss at either level gives a new empty Hashtable.
            string search = GenerateKey();
            //如果有缓存
            if (CacheManager.HasCache(search))
            {
                ICache memoryCache = CacheManager.getMemoryCache(search);
                if (memoryCache.Contains(search))
                {
                    return memoryCache[search].Clone() as Hashtable;
                }
                else
                { return new Hashtable(); }
            }
            return new Hashtable();
        }



        /// <summary>
        /// 生成缓存Key
        /// </summary>
        /// <returns></returns>
        private String GenerateKey()
        {
            // The key combines the user session and the data source, so users and data sources do
            // not share entries; for example, session "abc" and data source "db1" give
            // "abc_db1_ManufactureOrderTraceReport".
            return TPContext.Current.User.SessionID + "_" + TPContext.Current.User.DataSource + "_ManufactureOrderTraceReport";
        }
        /// <summary>
        /// Copies only column names and types, not keys, constraints or expressions. A value that
        /// fails to assign is left as DBNull and its row is still added.
        /// </summary>
        public DataTable CopyData(DataTable dataStruct)
        {
            DataTable dt = new DataTable();

            foreach (DataColumn column in dataStruct.Columns)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = column.ColumnName;
                dataColumn.DataType = column.DataType;
                dt.Columns.Add(dataColumn);
            }
            foreach (DataRow dataRow in dataStruct.Rows)
            {
                DataRow newRow = dt.NewRow();
                foreach (DataColumn column in dataStruct.Columns)
                {
                    try
                    {
                        newRow[column.ColumnName] = dataRow[column.ColumnName];
                    }
                    catch { }
                }
                dt.Rows.Add(newRow);
            }

            return dt;
        }

        private string searchOql = string.Empty;
        /// <summary>
        /// A new instance is made for each page object, and InitToolbar loads the toolbar function
        /// into it before reading its script.
        /// </summary>
        IUiFunction uiFunction = new TToolbarUiFunction();
    }
}
