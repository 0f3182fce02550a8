/*
 * Sets up a head-only voucher form for picking an authorized shop and a publish-time range, then
 * starts a background download of that shop's product lists into inventory relation records. The
 * AJAX click handler checks a memory cache entry for the user's data source. When that entry holds
 * no keys, the handler launches DownloadProduct through an asynchronous delegate and closes the
 * window; otherwise it alerts that a download is already running. DownloadProduct puts two
 * progress counters into that same cache entry and pages through two product lists, 20 items at a
 * time. It removes the counters when it finishes or fails, which is what lets the next click start
 * a new run.
 */
using System;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.WebComponents;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls.DataVisualization.Charting;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Enums;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Security;
using Lanmeria.EAP.RWS.UIP._Common;
using System.Collections.Generic;
using System.Web;
using Ufida.T.EAP.Interface;
using Ufida.T.UAP.Fundation;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WebControls;
using Ufida.T.UIP.Base.ExceptionHandler;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using System.Runtime.Remoting.Messaging;
using Ufida.T.EAP.VCache;
using Ufida.T.BD.DB.DataAccess;
using Ufida.T.AA.DTO;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo
{
    /// <summary>
    /// 商城库存导入
    /// </summary>
    [AjaxPro.AjaxNamespace("DownLoadProductFromAlibaba")]
    public class DownLoadProductFromAlibaba : PageAspx
    {
        private VoucherHelper vh;
        PrivilegeManager privilegeManager = new PrivilegeManager();
        private SearchControlManager scm;
        /// <summary>
        /// Each service is resolved from ServiceFactory.getService() with an as-cast, so a field is
        /// null when the returned object does not implement its interface.
        /// </summary>
        IEnumService enumService = ServiceFactory.getService() as IEnumService;
        IAliProductInventoryRelationService iAliProductInventoryRelationService = ServiceFactory.getService() as IAliProductInventoryRelationService;
        IVoucherService voucherInfoService = ServiceFactory.getService() as IVoucherService;
        #region 控件集合




        /// <summary>
        /// Only the header area is shown; the EShop, startPublishTime and endPublishTime fields
        /// that later code reads are looked up in it by ID.
        /// </summary>
        private readonly WebVoucher WebVoucher1 = new WebVoucher
        {
            ID = "WebVoucher1",
            ShowPopToolBar = false,
            LabelAlignment = WebVoucher.EnumAlignment.right, //表头中参照的对齐方式
            ShowTable = false,
            ShowTitle = false,
            ShowFoot = false,
            ShowHead = true,

        };

        private readonly Button DownLoadTempButton = new Button
        {
            ID = "DownLoadTempButton",
            OnClientClick = "return Check()",
            Text = "后台下载",
            Width = Unit.Parse("70px"),
            CssClass = "btn_normal",
        };
        private readonly Button CancelButton = new Button
        {
            ID = "CancelButton",
            OnClientClick = "javascript:return ClickCancel();",
            Width = Unit.Parse("70px"),
            CssClass = "btn_normal",
        };

        #endregion 控件集合

        #region 页面事件

        /// <summary>
        /// Registers the voucher and both buttons with the page before Page_Load configures them;
        /// the inline margins place the buttons.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(WebVoucher1);
            DownLoadTempButton.AddStyle("margin-bottom: 10px; margin-left: 160px; margin-top:25px;");
            AddControls(DownLoadTempButton);
            CancelButton.AddStyle("margin-bottom: 10px; margin-left: 8px");
            AddControls(CancelButton);


        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            var vname = Request.QueryString["VoucherName"];

            // Expiring the response a day in the past, together with the no-cache and no-store
            // headers, keeps the browser from reusing a stale copy of this page.
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
            AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());

            // Loads the voucher layout before the EShop lookup below; if the layout has no such
            // control, FindControl gives null and the setup is skipped.
            vh = new VoucherHelper(WebVoucher1, typeof(InventoryDTO));
            VoucherHelper.Refresh();
            vh.LoadVoucher("DownLoadProductFromAlibaba");

            //设置只允许选择已关联的店铺
            var refeShop = WebVoucher1.FindControl("EShop") as RefComboBox;
            if (refeShop != null)
            {
                // Limits the drop-down to authorized shops and turns off adding shops, column
                // setup and filter setup from the reference; AllowEditColumn is switched off on
                // the matching label control.
                refeShop.DropDownWhere = "EShopDTO.IsAuthorized = 1 ";
                refeShop.RefAddPageWidth = "510px";
                refeShop.RefAddPageHeight = "465px";
                refeShop.AllowAdd = false;
                var reftest = vh.Voucher.FindLabelControl("EShop");
                reftest.SetFieldValue("AllowEditColumn", false);
                refeShop.AllowColumnSet = false;
                refeShop.AllowFilterSet = false;
            }


            CancelButton.Text = this.GetGlobalResourceObject("AA", "AA_ReplacePartner_Cancel").ToString();
        }

        #endregion 页面事件

        #region 按钮点击

        [AjaxPro.AjaxMethod]
        public PageLoadContext DownLoadTempButton_Click()
        {
            // AjaxPro entry point: ProcessPostData hands the page context to the overload below,
            // which fills in Code, Data and Message.
            return ProcessPostData(ctx => { DownLoadTempButton_Click(ctx); });
        }


        public PageLoadContext DownLoadTempButton_Click(PageLoadContext context)
        {
            // Code "0" marks a handled request and "999" a BusinessException; Data is set to the
            // page's client script collection.
            context.Code = "0";
            context.Data = Page.ClientScript.Scripts;
            try
            {
                var db = TPContext.Current.User.DataSource;
                var info = TPContext.Current.User as UserInfo;
                // The key uses only the data source, so one running download blocks every user of
                // the same data source, not just the one who started it.
                var cache = CacheManager.getMemoryCache("downloadingcachekey_" + info.DataSource);//指名是否用户正下载商城商品
                // An empty entry means no DownloadProduct run currently holds its counters for
                // this data source.
                if (cache.Keys.Count == 0)//允许用户下载
                {
                    DownloadProductHandler handler = new DownloadProductHandler(DownloadProduct);
                    // BeginInvoke runs DownloadProduct on a thread-pool thread and returns at
                    // once, and the callback runs after it ends; the window is closed without
                    // waiting for the result.
                    handler.BeginInvoke(info, new AsyncCallback(DownloadProductCallback), null);
                    ClientScript.RegisterStartupScript(GetType(), "", "window.close()", true);
                }
                else   //提示当前用户正下载中，请等待
                {
                    ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','用户" + info.UserName + "正在下载中，请稍后再下载！');", true);
                }


            }
            catch (Ufida.T.EAP.ErrorInfo.BusinessException be)
            {

                // The error code is looked up in the AA resources to get the alert text, and the
                // exception is also passed to the page's exception handler.
                var msg = GetGlobalResourceObject("AA", be.ErrorCode).ToString();
                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + msg + "');", true);
                ExceptionHandlerFactory.GetExceptionHandler(be).Handle(this);
                context.Code = "999";
                context.Message = be.Message;
            }
            return context;
        }



        /// <summary>
        /// 下载商城商品
        /// </summary>
        /// <param name="info"></param>
        private void DownloadProduct(UserInfo info)
        {
            // Because this runs on a worker thread, it stores a new call id in the call context,
            // and the user and data source in the session, before any service call.
            var id = Guid.NewGuid().ToString();
            CallContext.SetData("c_u_i_d", id);
            var s = SessionManager.getSession();
            s.setAttribute("UserInfo", info);
            s.setAttribute("dsName", info.DataSource);

            var key = "downloadingcachekey_" + info.DataSource;
            var cache = CacheManager.getMemoryCache(key);
            try
            {

                IAliProductInventoryRelationService ser = ServiceFactory.getService() as IAliProductInventoryRelationService;
                // The same shop ID drives both product lists.
                var shopID = WebVoucher1.getLabelControlByID("EShop").Value.ToString();
                int lsthasdownLoad = 0;
                int alibabaHasdownLoad = 0;

                // Adding these two counters makes the cache entry non-empty, which is what the
                // click handler checks to refuse a second download for the same data source.
                cache.Add("lsthasDownLoadedCount", lsthasdownLoad.ToString());
                cache.Add("alibabaHasDownLoadedCount", alibabaHasdownLoad.ToString());
                CacheManager.SetMemoryCache(key, cache);

                var pageIndex = 1;
                var pageSize = 20;
                var list = ser.GetConvertedLSTProductList(shopID, pageIndex, pageSize);
                ser.BulkBatchCreateAliProductInventoryRelationDTO(list);
                lsthasdownLoad = lsthasdownLoad + list.Count;
                var listCount = list.Count;
                // Paging stops only when a page comes back empty, and every page, including the
                // final empty one, goes to the bulk create. Example: 45 products give pages of 20,
                // 20, 5 and 0, a total of 45 after four calls.
                while (listCount > 0)
                {
                    pageIndex++;
                    list = ser.GetConvertedLSTProductList(shopID, pageIndex, pageSize);
                    ser.BulkBatchCreateAliProductInventoryRelationDTO(list);
                    listCount = list.Count;
                    lsthasdownLoad = lsthasdownLoad + listCount;
                    // The entry is fetched again on every page before the running total is written
                    // into it, so the stored count changes only from the second page on.
                    cache = CacheManager.getMemoryCache(key);//重新获取下，可能不在set中会改变这个值
                    cache["lsthasDownLoadedCount"] = lsthasdownLoad.ToString();
                }
                var pageIndex1 = 1;
                var pageSize1 = 20;
                // The second list is filtered by the publish-time range read from the form.
                var condtions = this.GetDownLoadCondtions();
                var list1 = ser.GetConvertedProductList(shopID, pageIndex1, pageSize1, condtions);
                ser.BulkBatchCreateAliProductInventoryRelationDTO(list1);
                var listCount1 = list1.Count;
                alibabaHasdownLoad = alibabaHasdownLoad + listCount1;
                while (listCount1 > 0)
                {
                    pageIndex1++;
                    list1 = ser.GetConvertedProductList(shopID, pageIndex1, pageSize1, condtions);
                    ser.BulkBatchCreateAliProductInventoryRelationDTO(list1);
                    listCount1 = list1.Count;
                    alibabaHasdownLoad = alibabaHasdownLoad + listCount1;
                    cache = CacheManager.getMemoryCache(key);//重新获取下，可能不在set中会改变这个值
                    cache["alibabaHasDownLoadedCount"] = alibabaHasdownLoad.ToString();
                }
                // Removing both counters leaves the cache entry empty, which lets the click
                // handler start the next download.
                cache.Remove("lsthasDownLoadedCount");
                cache.Remove("alibabaHasDownLoadedCount");
            }
            catch (Exception ex)
            {
                // The counters are removed on failure too, so an error does not block later
                // downloads; the exception is then rethrown on the worker thread.
                cache.Remove("lsthasDownLoadedCount");
                cache.Remove("alibabaHasDownLoadedCount");
                throw ex;
            }


        }

        /// <summary>
        /// Runs on the worker thread after DownloadProduct ends and registers a completion alert on
        /// this page's ClientScript.
        /// </summary>
        private void DownloadProductCallback(IAsyncResult callBack)
        {

            ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','下载完毕');", true);

        }

        /// <summary>
        /// 取得下载筛选条件
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDownLoadCondtions()
        {
            // Values are passed exactly as the voucher fields hold them, with no conversion; the
            // dictionary keys repeat the field IDs.
            var startPublishTime = WebVoucher1.getLabelControlByID("startPublishTime").Value;
            var endPublishTime = WebVoucher1.getLabelControlByID("endPublishTime").Value;
            var dic = new Dictionary<string, object>
            {
                //添加开始时间
                { "startPublishTime", startPublishTime}, 
                //添加结束时间
                { "endPublishTime", endPublishTime}, 
            };
            return dic;
        }

        /// <summary>
        /// Signature used to run DownloadProduct asynchronously with the current user's info.
        /// </summary>
        private delegate void DownloadProductHandler(UserInfo info);
        #endregion 按钮点击
    }
}
