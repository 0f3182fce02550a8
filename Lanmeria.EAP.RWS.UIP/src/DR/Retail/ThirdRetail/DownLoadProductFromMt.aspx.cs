/*
 * Lets a user pick a store and then download that store's converted product list in the
 * background, saving it in bulk as product-inventory relation records. The store picker lists only
 * stores whose business-open record has a non-empty appAuthToken, narrowed further by the user's
 * row permissions. A memory cache keyed "mtdownloadingcachekey_" plus the data source acts as a
 * busy flag shared by the click handler, the worker and the callback. The click handler starts
 * DownloadProduct asynchronously only when that cache is empty. DownloadProduct fills the cache
 * while it runs, and DownloadProductCallback empties it when the run ends, whether it succeeded or
 * failed.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.AA.DTO;
using System.Web;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.MessageBus;
using Ufida.T.EAP.MessageConst;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WebControls;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Web.DataError;
using Ufida.T.EAP.Lock.Interface;
using System.Collections.Generic;
using Ufida.T.SCM.Interface;
using Ufida.T.SA.DTO;
using Ufida.T.BAP.Web.DataException;
using Ufida.T.Job.Interface;
using Ufida.T.Job.DTO;
using Lanmeria.T.DST.Interface;
using Ufida.T.EAP.Interface;
using Ufida.T.RE.Interface;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.VCache;
using System.Runtime.Remoting.Messaging;
using AjaxPro;

namespace Lanmeria.EAP.RWS.UIP.DR.Retail.ThirdRetail
{
    [AjaxNamespace("DownLoadProductFromMt")]
    public class DownLoadProductFromMt : PageAspx
    {
        /// <summary>
        /// Only the head area is shown, which holds the Store field that the download later reads.
        /// </summary>
        private readonly WebVoucher WebVoucher1 = new WebVoucher() { ID = "WebVoucher1", ShowPopToolBar = false, LabelAlignment = WebVoucher.EnumAlignment.Right, ShowTable = false, ShowTitle = false, ShowFoot = false, ShowHead = true };
        /// <summary>
        /// The client-side Check() runs first, and the click goes on only if it returns true.
        /// </summary>
        private readonly Button DownLoadTempButton = new Button() { ID = "DownLoadTempButton", OnClientClick = "return Check()", Width = new Unit("70px"), CssClass = "btn_normal" };
        private readonly Button CancelButton = new Button() { ID = "CancelButton", OnClientClick = "javascript:return ClickCancel();", Width = new Unit("70px"), CssClass = "btn_normal" };

        private IAliProductInventoryRelationService iAliProductInventoryRelationService = ServiceFactory.getService() as IAliProductInventoryRelationService;
        private IEnumService enumService = ServiceFactory.getService() as IEnumService;
        VoucherHelper vh;
        PrivilegeManager privilegeManager = new PrivilegeManager();

        /// <summary>
        /// Controls are added in this order, so the voucher renders above the two buttons.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(WebVoucher1);
            DownLoadTempButton.AddStyle("margin-bottom: 10px; margin-left: 160px; margin-top:25px;");
            this.AddControls(DownLoadTempButton);
            CancelButton.AddStyle("margin-bottom: 10px; margin-left: 8px");
            this.AddControls(CancelButton);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            string name = Request.QueryString["VoucherName"];
            // Together these headers expire the page in the past and forbid storing it, so the
            // browser always asks for a fresh copy.
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
            // Registering the page type makes the [AjaxMethod] members callable from client
            // script.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());
            // The voucher layout must be loaded before FindControl can locate the Store field
            // below.
            vh = new VoucherHelper(WebVoucher1, typeof(InventoryDTO));
            VoucherHelper.Refresh();
            vh.LoadVoucher("DownLoadProductFromMt");

            RefComboBox refCombo = this.WebVoucher1.FindControl("Store") as RefComboBox;
            if (refCombo != null)
            {
                refCombo.RefAddPageWidth = "510px";
                refCombo.RefAddPageHeight = "465px";
                refCombo.AllowAdd = false;
                vh.Voucher.FindLabelControl("Store").SetFieldValue("AllowEditColumn", false);
                refCombo.AllowColumnSet = false;
                refCombo.AllowFilterSet = false;
                // This keeps only stores that have a non-null, non-empty appAuthToken.
                string storeSql = string.Format("StoreDTO.ID in ({0})", "select idstoreDTO from AA_DR_Store_BusinessOpen where appAuthToken is not null and appAuthToken<>''");
                string rowsql = (ServiceFactory.getService() as IHoldRowAuthService).GetRowAuthSqlByName(((UserInfo)TPContext.Current.User).UserID, "StoreDTO");
                // An empty rule or "1=1" means no restriction, so nothing is appended; a rule such
                // as "select id from X" yields "StoreDTO.ID in (...) and StoreDTO.ID in (select id
                // from X)".
                if (!(string.IsNullOrEmpty(rowsql) || rowsql.Trim() == "1=1"))
                {
                    storeSql += string.Format(" and StoreDTO.ID in ({0})", rowsql);
                }
                refCombo.DropDownWhere = storeSql;
            }
            DownLoadTempButton.Text = "后台下载";
            CancelButton.Text = this.GetGlobalResourceObject("AA", "AA_ReplacePartner_Cancel").ToString();
        }

        /// <summary>
        /// Called from client script; the scripts registered inside the delegate are returned as
        /// ctx.Data for the client to run.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext DownLoadTempButton_Click()
        {
            return ProcessPostData(new Action<PageLoadContext>(ctx =>
            {
                string dataSource = TPContext.Current.User.DataSource;
                UserInfo userInfo = (UserInfo)TPContext.Current.User;
                // Any key in the per-data-source cache means a download is already running, so a
                // second one is refused for every user of that data source.
                if (CacheManager.getMemoryCache("mtdownloadingcachekey_" + userInfo.DataSource).Keys.Count == 0)
                {
                    DownLoadProductFromMt.DownloadProductHandler d = DownloadProduct;
                    // BeginInvoke returns at once and runs DownloadProduct on a pool thread;
                    // DownloadProductCallback is invoked when it finishes.
                    d.BeginInvoke(userInfo, DownloadProductCallback, null);
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "", "window.close()", true);

                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "eee", "MessageBox.Alert('d','用户" + userInfo.UserName + "正在下载中，请稍后再下载！');", true);
                }
                ctx.Data = Page.ClientScript.Scripts;
            }));
        }

        delegate void DownloadProductHandler(UserInfo info);

        /// <summary>
        /// This runs on a worker thread, so the call context and session are filled in with the
        /// caller's user and data source before any service is called.
        /// </summary>
        private void DownloadProduct(UserInfo info)
        {
            Guid differenceid = Guid.NewGuid();
            CallContext.SetData("c_u_i_d", differenceid.ToString());
            UserSession ss = SessionManager.getSession();
            ss.setAttribute("UserInfo", info);
            ss.setAttribute("dsName", info.DataSource);
            string cachekey = "mtdownloadingcachekey_" + info.DataSource;
            ICache cache = CacheManager.getMemoryCache(cachekey);
            try
            {
                var owner = ServiceFactory.getService() as IAliProductInventoryRelationService;
                // The Store value is read from this page's voucher; if it is null, ToString throws
                // and the catch below runs.
                string storeId = WebVoucher1.getLabelControlByID("Store").Value.ToString();
                int hasdone = 0;
                // Adding the "0" count makes the cache non-empty, which marks this data source as
                // busy for the click handler.
                cache.Add("mthasDownLoadedCount", hasdone.ToString());
                CacheManager.SetMemoryCache(cachekey, cache);
                List<AliProductInventoryRelationDTO> reulst = (ServiceFactory.getService() as INewRetail
                    ).GetConvertedMTProductList(storeId, null);
                owner.BulkBatchCreateAliProductInventoryRelationDTO(reulst);
                // The stored count becomes the number of rows saved; for example, a list of 120
                // gives "120".
                hasdone += reulst.Count;
                int count = reulst.Count;

                cache = CacheManager.getMemoryCache(cachekey);
                cache["mthasDownLoadedCount"] = hasdone.ToString();
            }
            catch (Exception ex)
            {
                // The count is dropped, and the exception is rethrown so that EndInvoke in the
                // callback sees the failure.
                cache.Remove("mthasDownLoadedCount");
                throw ex;
            }


        }

        /// <summary>
        /// Runs after DownloadProduct ends, whether it returned or threw.
        /// </summary>
        private void DownloadProductCallback(IAsyncResult callBack)
        {
            // EndInvoke rethrows any exception from DownloadProduct, and that is what picks the
            // failure message.
            try
            {
                ((DownloadProductHandler)((AsyncResult)callBack).AsyncDelegate).EndInvoke(callBack);
                Page.ClientScript.RegisterStartupScript(this.GetType(), "eee", "MessageBox.Alert('d','下载完毕');", true);
            }
            catch (Exception)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "eee", "MessageBox.Alert('d','下载失败');", true);
            }

            // The cache is cleared in both cases, which frees the busy flag so a new download can
            // start.
            string dataSource = TPContext.Current.User.DataSource;
            UserInfo userInfo = (UserInfo)TPContext.Current.User;
            CacheManager.getMemoryCache("mtdownloadingcachekey_" + userInfo.DataSource).Clear();

        }
    }
}
