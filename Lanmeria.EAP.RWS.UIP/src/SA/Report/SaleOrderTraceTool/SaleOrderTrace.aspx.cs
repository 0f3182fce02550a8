/*
 * Runs the sale order trace tool page and keeps its state in the per-user session cache. On each
 * load the response is made uncacheable and the opening is classed as coming from the search view
 * or not. The session then gets either the entry URL, source name and customer from the query
 * string or, for a finished search with a voucher id, the sale order to bind. Page_Load adds the
 * toolbar on the first request, writes client variables and registers the AjaxPro types, so client
 * script can reset session keys or turn a grid held in the session into print data.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Util;
using AjaxPro;
using Ufida.T.UAP.UIP;
using Ufida.T.UIP.Print.Web;
using Ufida.T.SA.Itf.UIP.UAW;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS;
using System.Data.Common;
using Ufida.T.EAP.DataStruct;
using Lanmeria.EAP.TSystem.Configuration;
using System.Data.SqlClient;
using Ufida.T.SA.Itf.UIP;
using Ufida.T.EAP.Cache;
using Ufida.T.EAP.AOP;
using Ufida.T.UIP.Data.Pub.Contract;
using Ufida.T.UIP.Data.BO;
using Ufida.T.EAP.ErrorInfo.UIP;
using Ufida.T.DI.UIP;
using Ufida.T.BAP.Web.Base.Script;
using Ufida.T.UAP.Auth;
using Ufida.T.UIP.Print;
using Ufida.T.EAP.Access;
using Ufida.T.EAP.Print;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.VCache;
using Lanmeria.EAP.RWS.Objects;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.WebControls.Grid;
using Ufida.T.TUFO.FormReport.DTO;
using Smart.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool
{
    /// <summary>
    /// AjaxPro exposes the [AjaxMethod] members of this class to client script under the namespace
    /// SA_SaleOrderTraceTool.
    /// </summary>
    [AjaxNamespace("SA_SaleOrderTraceTool")]
    public class SaleOrderTrace : PageAspx
    {
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);

        }


        /// <summary>
        /// The function code that loads the toolbar functions; the session keys prefixed SA8016_
        /// use the same code.
        /// </summary>
        protected string BusinessCode
        {
            get { return "SA8016"; }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public SaleOrderTrace()
        {
            // Load is wired in the constructor, so this handler runs on every request, postbacks
            // included.
            this.Load += new EventHandler(SA_Report_SaleOrderTraceTool_SaleOrderTrace_Load);
        }

        /// <summary>
        /// Every session read and write in this page goes through this property; if the user cache
        /// is not a SessionCacheBase it returns null.
        /// </summary>
        public SessionCacheBase contexSession
        {
            get { return SessionCacheHelper.UserCache as SessionCacheBase; }
        }
        private string searchOql = string.Empty;
        /// <summary>
        /// Supplies the toolbar function definitions that InitToolbar loads and turns into script.
        /// </summary>
        private IUiFunction uiFunction = new TToolbarUiFunction();
        /// <summary>
        /// 页面初始化加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SA_Report_SaleOrderTraceTool_SaleOrderTrace_Load(object sender, EventArgs e)
        {
            try
            {
                Payload rp = this.ReturnPayload;
                // The response is set to expire a day in the past and is marked no-store, so the
                // browser fetches the page again on each opening and the session values below
                // follow the current request.
                Response.Buffer = true;
                Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
                Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
                Response.Expires = 0;
                Response.CacheControl = "no-cache";
                Response.Cache.SetNoStore();

                new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);

                string refUrl = Request.Headers["X-Referer"];

                // IndexOf must be greater than zero, so the search path has to come after some
                // prefix in the header; a header that starts with it, or has no header, counts as
                // not opened from search.
                if (!string.IsNullOrEmpty(refUrl) && refUrl.IndexOf("BAPView/Search.aspx?") > 0) //说明是在界面点击打开跟踪工具
                {
                    this.contexSession["IsPostBack"] = true;
                }
                else //不是点的就初始化
                {
                    this.contexSession["IsPostBack"] = false;
                }

                // FinishSearch is compared case-insensitively, so "True" and "TRUE" both take the
                // else branch; a missing or other value starts a fresh opening from the query
                // string.
                if (string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["FinishSearch"])
             || HttpContext.Current.Request.QueryString["FinishSearch"].ToLower() != "true")//根据完成查询标记来判断是否从完成进入，若不是则进入if
                {
                    string checkStr = "/tplus/ajaxpro/Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool.SaleOrderTrace,Lanmeria.EAP.RWS.UIP.ashx"; ;
                    // A raw URL that lacks this path (the page opened at its own path) keeps the
                    // path with no query: an opening with no source.
                    int rawURLStart = Request.RawUrl.IndexOf(checkStr);
                    // For example, a raw URL of
                    // "/app/tplus/ajaxpro/...SaleOrderTrace,Lanmeria.EAP.RWS.UIP.ashx?partnerID=5"
                    // is stored from "/tplus/ajaxpro/" onwards, keeping its query.
                    this.contexSession["SA8016_LastUrl"] = rawURLStart < 0 ? checkStr + "?" : Request.RawUrl.Substring(rawURLStart);
                    // A missing query parameter stores null here.
                    this.contexSession["FromSourceName"] = HttpContext.Current.Request.QueryString["FromSourceName"] as string;
                    this.contexSession["CustomerId"] = HttpContext.Current.Request.QueryString["partnerID"] as string;
                }
                else if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["FinishSearch"])
                    && HttpContext.Current.Request.QueryString["FinishSearch"].ToLower() == "true")
                {
                    // A finished search always clears the source, the customer and the bind flag
                    // first, so without a voucher id nothing is bound.
                    this.contexSession["FromSourceName"] = "";
                    this.contexSession["CustomerId"] = "";
                    this.contexSession["BingData"] = null;
                    if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["voucherID"]))
                    {
                        string checkStr = "/tplus/ajaxpro/Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool.SaleOrderTrace,Lanmeria.EAP.RWS.UIP.ashx"; ;
                        int rawURLStart = Request.RawUrl.IndexOf(checkStr);
                        this.contexSession["SA8016_LastUrl"] = rawURLStart < 0 ? checkStr + "?" : Request.RawUrl.Substring(rawURLStart);
                        // The node type, the voucher id and BingData = true together mark the sale
                        // order to bind.
                        this.contexSession["TreeNodeType"] = "SaleOrder";
                        this.contexSession["ID"] = HttpContext.Current.Request.QueryString["voucherID"];
                        this.contexSession["BingData"] = true;

                        // Query parameters left in the session from an earlier search are dropped,
                        // leaving only the voucher to bind.
                        if (this.contexSession["queryParameters"] != null)
                        {
                            this.contexSession["queryParameters"] = null;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The page still renders, with the failure shown to the user.
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Called from client script to reset the trace tool's session state: the current URL,
        /// query parameters, the four selection entries and the Ajax request flag.
        /// </summary>
        [AjaxMethod]
        public void ClearMutex()
        {
            if (this.contexSession["SA8016_CurrentUrl"] != null)
            {
                string curUrl = this.contexSession["SA8016_CurrentUrl"].ToString();
                this.contexSession["SA8016_CurrentUrl"] = null;
            }

            if (this.contexSession["queryParameters"] != null)
            {
                this.contexSession["queryParameters"] = null;
            }

            // Each selection entry is replaced with null through SetSessionValue rather than
            // having its dictionary edited.
            SetSessionValue("tabStockMpSelected", null);
            SetSessionValue("voucherTypeSelectValue", null);
            SetSessionValue("saleOrderAndPurchaseVoucherTypeValue", null);
            SetSessionValue("tabs", null);
            this.contexSession["IsAjaxRquest"] = false;
        }
        public void SetSessionValue(string key, Dictionary<string, string> value)
        {
            //往session中放参数, 每个页面实例是共享的, 因此不能去通过更改Session中的字典对象来更改session值(必须通过Add/Set方法)
            this.contexSession[key] = value;
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The toolbar script is registered only on the first GET; the client variables and
            // Ajax type registration are written on every request, postbacks included.
            if (!Page.IsPostBack)
            {
                this.InitToolbar();
            }
            this.ResponseScripts();
            this.RegisterEvent();

        }

        private void InitToolbar()
        {
            // Loads the toolbar functions for the SA8016 function code; GetScript below serialises
            // them as the third argument to the client toolbar constructor.
            uiFunction.LoadFunction(BusinessCode, 4);

            string functionScript = uiFunction.GetScript();
            string script = @"debugger;$T.Bap.UI.Toolbar.Create('toolbarContainer','SAToolbarClick',{0});";
            script = string.Format(script, functionScript);
            // Script keys are unique per type, so a second registration under "__toolbar" in the
            // same request is ignored.
            Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "__toolbar", script, true);
            Ufida.T.BAP.Web.Util.HelpControl.PutContainer(Form, System.Web.HttpContext.Current.Request.Url.ToString());

        }

        private void RegisterEvent()
        {
            //树里面如客户、商品等名称变长，点击查询跳转页面时，查询失败，主要原因是生成执行打印模板方法中没有注册这个类型代码片段导致
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(Ufida.T.UIP.Util.ListPrintHelper)); 
            // Registers this page's own [AjaxMethod] members (ClearMutex, GetPrintData) for client
            // calls.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(this.GetType());
            // Needed because ResponseScripts embeds PagePreConditionManager's tab template, which
            // calls into that type.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(Ufida.T.UIP.Util.PagePreConditionManager));
        }

        //内存查询条件参数清空
        private void ClearTreeSearchCondition()
        {
            // Uses ViewState, not the session cache, so it does not touch the session
            // "queryParameters" entry that the load handler and ClearMutex clear.
            this.ViewState["queryParameters"] = null;
        }
        //内存查询条件参数集合
        private Dictionary<string, object> GetQueryParameters()
        {
            // Returns an empty dictionary when nothing is stored; a stored value of another type
            // makes the as-cast return null.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (this.ViewState["queryParameters"] != null)
            {
                parameters = this.ViewState["queryParameters"] as Dictionary<string, object>;
            }
            return parameters;
        }



        #region 公有内部方法
        /// <summary>
        /// 处理并显示异常
        /// </summary>
        /// <param name="e"></param>
        protected void HandleException(Exception e)
        {
            // The factory picks a handler by exception type, and that handler reports the error on
            // this page.
            Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
        }

        private void ResponseScripts()
        {
            string initSearchtabName = this.GetGlobalResourceObject("AA", "AA_PriceStrategy_001").ToString();

            string treeName = this.GetGlobalResourceObject("SA", "ClientTip_Common_SaleOrderTrace_TreeName").ToString();
            // Writes two global client variables, the search tab name and the print page title,
            // from the AA and SA resource strings, after the tab template script.
            base.ClientScript.RegisterClientScriptBlock(base.GetType(), "", "<script>" + PagePreConditionManager.OnbeforcreatetabTemplate + "var searchtabName='" + initSearchtabName + "'; var printPageTitle='" + treeName + "';</script>");
        }

        [AjaxMethod]
        public string GetPrintData(string action, Dictionary<string, object> data)
        {
            string m_ResultScript = "";
            // The "columnName" key must be present, since the Dictionary indexer throws when it is
            // missing; the result stays an empty string when the column is null or no grid is
            // stored under the given name.
            if (data["columnName"] != null)
            {
                string columnName = data["columnName"].ToString();

                string gridName = data["gridName"].ToString();

                if (this.contexSession[gridName] != null)
                {
                    // The grid is taken from the session under the name the client sends, so it
                    // must have been stored there by an earlier request.
                    TongGrid grid = (TongGrid)this.contexSession[gridName];

                    DataTable dtModelstruct = (DataTable)grid.DataSource;
                    // The print helper gets a copy of the grid's table, not the bound DataSource
                    // itself.
                    DataTable dtData = CopyData(dtModelstruct);

                    m_ResultScript = new Ufida.T.UIP.UA.SCMListPrintHelper().GetListPrintDataByColumnName(columnName, action, dtData);
                }
            }

            return m_ResultScript;
        }
        /// <summary>
        /// 按照dataStruct的结构拷贝dataStruct里的数据
        /// </summary>
        /// <param name="dataStruct"></param>
        public DataTable CopyData(DataTable dataStruct)
        {
            DataTable dtModelstruct = new DataTable();

            //构建gridData的结构描述
            DataColumn dtcol;
            foreach (DataColumn c in dataStruct.Columns)
            {
                dtcol = new DataColumn();
                dtcol.ColumnName = c.ColumnName;
                dtcol.DataType = c.DataType;
                dtModelstruct.Columns.Add(dtcol);
            }
            //构建gridData的数据
            foreach (DataRow r in dataStruct.Rows)
            {
                DataRow row = dtModelstruct.NewRow();

                foreach (DataColumn c in dataStruct.Columns)
                {
                    // A cell that cannot be assigned is skipped and keeps DBNull, so one bad value
                    // does not stop the row; for example, 3 source rows always give 3 copied rows.
                    try
                    {
                        row[c.ColumnName] = r[c.ColumnName];
                    }
                    catch
                    {
                    }
                }

                dtModelstruct.Rows.Add(row);
            }
            return dtModelstruct;
        }

        #endregion
    }
}
