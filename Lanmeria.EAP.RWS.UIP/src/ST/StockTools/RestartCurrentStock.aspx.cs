/*
 * Runs a stock-balance rebuild, either through an async service or as a split job, and reports
 * progress to the client through a shared memory cache. Page_Load and Page_LoadComplete compute
 * the async-task option and a request id from the user's data source, and send both to the client.
 * ExecRestartCurrentStock and RestartTaskCurrentStock first call ClearCache, then start the
 * rebuild. ExecRestartCurrentStock passes this page to the async service factory as the listener.
 * notify writes either an error text or a success flag into the cache. CheckIsFinished polls that
 * cache entry, so both methods must build the same cache name and key.
 */
using System;
using System.Web;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.VCache;
using Ufida.T.SCM.Base;
using Ufida.T.ST.Interface;
using Ufida.T.UIP.Base;
using Ufida.T.EAP.Mutex.Interface;

namespace Lanmeria.EAP.RWS.UIP.ST.StockTools
{
    public class RestartCurrentStock : DialogPageBase, AyncListener
    {
        /// <summary>
        /// Set from the rebuild option in Page_Load.
        /// </summary>
        public bool isAsyncTask;

        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            var user = TPContext.Current.User as UserInfo;

            // The same option value and request id are also placed into the client markup, so
            // client script can choose the start method.
            context.AddResults(new ReplaceTextResult { Id = "isAsyncTask", Text = SCMOption.GetUseTaskRebuildCurrentStock() });
            // For example, data source "DS1" gives "DS1_ST3012_RestartCurrentStock".
            context.AddResults(new ReplaceTextResult { Id = "restartCurrentStockTaskRequestId", Text = string.Concat(user.DataSource, "_", "ST3012_RestartCurrentStock") });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            isAsyncTask = SCMOption.GetUseTaskRebuildCurrentStock();
            var user = TPContext.Current.User as UserInfo;
            restartCurrentStockTaskRequestId = string.Concat(user.DataSource, "_", "ST3012_RestartCurrentStock");
        }

        /// <summary>
        /// 执行异步任务返回数据
        /// </summary>
        /// <param name="success"></param>
        /// <param name="returnObj"></param>
        /// <param name="method"></param>
        public void notify(bool success, object returnObj, string method)
        {
            var user = TPContext.Current.User as UserInfo;
            // There is one cache per data source and one entry per user in it. For example, user 7
            // gets key "7_RestartCurrentStock", and that entry's hashtable holds
            // "7_RestartCurrentStock_Error" or "7_RestartCurrentStock_Flag_Ajax".
            ICache cache = CacheManager.getMemoryCache(user.DataSource + "_" + "RestartCurrentStock".ToString());
            string key_str = user.UserID + "_" + "RestartCurrentStock".ToString();
            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            if (returnObj is BusinessException)
            {
                // The error text is a global "ST" resource looked up by error code. If there is no
                // resource for the code, the message becomes the empty string before
                // OperatingValue is formatted into it.
                var errorMsg = GetGlobalResourceObject("ST", ((BusinessException)returnObj).ErrorCode) == null ? String.Empty : GetGlobalResourceObject("ST", ((BusinessException)returnObj).ErrorCode).ToString();
                ht.Add(key_str + "_Error", string.Format(errorMsg, ((BusinessException)returnObj).OperatingValue));
            }
            else if (returnObj is Exception)
            {
                // Exceptions other than BusinessException store their raw message.
                ht.Add(key_str + "_Error", ((Exception)returnObj).Message);
            }
            else
            {
                // Any returnObj that is not an exception counts as success.
                ht.Add(key_str + "_Flag_Ajax", "true");
            }

            // ClearCache removes this key before each start, so Add here normally finds no earlier
            // entry.
            cache.Add(key_str, ht);
            // The cache is written back under the per-data-source name so that CheckIsFinished can
            // read it.
            CacheManager.SetMemoryCache(user.DataSource + "_" + "RestartCurrentStock".ToString(), cache);
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            // Registering the type makes the methods marked AjaxMethod callable from client
            // script.
            Utility_RWS.RegisterTypeForAjax(typeof(RestartCurrentStock));
        }

        /// <summary>
        /// Returns the stored error text if there is one, "true" on success, or "" while no result
        /// is stored yet. Returns "IIS Restart!" when there is no user context left to read the
        /// cache with.
        /// </summary>
        [AjaxMethod]
        public string CheckIsFinished()
        {
            if (TPContext.Current.User == null)
                return "IIS Restart!";
            var user = TPContext.Current.User as UserInfo;
            ICache cache = CacheManager.getMemoryCache(user.DataSource + "_" + "RestartCurrentStock".ToString());
            string key_str = user.UserID + "_" + "RestartCurrentStock".ToString();
            if (cache.Contains(key_str))
            {
                var hs = cache[key_str] as System.Collections.Hashtable;
                // The error key is checked before the success flag, so an error always wins over
                // success.
                if (hs.Contains(key_str + "_Error"))
                {
                    return hs[key_str + "_Error"].ToString();
                }
                if (hs.Contains(key_str + "_Flag_Ajax"))
                {
                    return "true";
                }
            }
            return "";
        }

        [AjaxMethod]
        public void ExecRestartCurrentStock()
        {
            ClearCache();

            // The page itself goes to the async service factory as the listener for the call's
            // result.
            var server = ServiceFactory.getAyncService(this);

            (server as ICurrentStock).RebuildCurrentStock(whereSql);
        }

        //非异步调用拆分任务进行库存底稿重建
        [AjaxMethod]
        public void RestartTaskCurrentStock(string taskID)
        {
            ClearCache();
            // The task id arrives URL-encoded from the client and is decoded before use.
            taskID = Server.UrlDecode(taskID);
            (ServiceFactory.getService() as ICurrentStock).AddJobRebuildCurrentStock(taskID,whereSql);
        }
        //费异步调用拆分任务进行库存底稿重建时，清除互斥信息
        [AjaxMethod]
        public void ClearMutex(string taskID)
        {
            // Any failure in decoding, clearing the cache or clearing the mutex is discarded, so
            // the call returns normally either way.
            try
            {
                taskID = Server.UrlDecode(taskID);
                ClearCache();
                (ServiceFactory.getService() as IMutex).ClearMutex(taskID);
            }
            catch (Exception)
            { }
        }

        private void ClearCache()
        {
            var user = TPContext.Current.User as UserInfo;
            ICache cache = CacheManager.getMemoryCache(user.DataSource + "_" + "RestartCurrentStock".ToString());
            string key_str = user.UserID + "_" + "RestartCurrentStock".ToString();
            // Removing the entry resets CheckIsFinished to "" until a new result is stored.
            if (cache != null && cache.Contains(key_str))
            {
                cache.Remove(key_str);
            }
            // The cache is stored back under the data source key that notify and CheckIsFinished
            // use.
            CacheManager.SetMemoryCache(user.DataSource + "_" + "RestartCurrentStock".ToString(), cache);
        }

        private string whereSql = string.Empty;

        public string restartCurrentStockTaskRequestId = string.Empty;
    }
}
