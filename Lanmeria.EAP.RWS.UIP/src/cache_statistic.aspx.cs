/*
 * Serves a diagnostics page for the server's caches and logging. Its controls are built in code
 * and added to the page before load, while the buttons' work runs in AjaxPro methods. These
 * methods set the server log level, force a garbage collection, list cache statistics, dump one
 * cache as JSON, or clear caches. The clearing methods also publish a MsgBody through the message
 * service when the deployment type is Cloud, so other nodes drop the same entries. Every
 * PageEventContext result carries Code "0" on success or "999" with the exception message.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Text;
using Ufida.T.EAP.RedisMessage.Interface;

using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Lanmeria.TP.Web;
using Newtonsoft.Json;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Aop.Util;
namespace Lanmeria.EAP.RWS.UIP
{
    [AjaxNamespace("cache")]
    public class cache_statistic : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        private static ILog log = LogManager.GetLogger("cache_statistic.aspx");

        /// <summary>
        /// Computed once per page instance when it is constructed; it decides whether clear
        /// operations are published to the cluster.
        /// </summary>
        bool IsCloud = Ufida.T.EAP.Aop.Server.ServerConstants.GetDeploymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.Cloud;
        /// <summary>
        /// The as-cast leaves svc null if the factory returns another type, and SyncCache would
        /// then fail only in a Cloud deployment.
        /// </summary>
        IRedisMessageManager svc = ServiceFactory.getService() as IRedisMessageManager;  

        private readonly HtmlForm form1 = new HtmlForm() { ID = "form1" };
        private readonly TextBox OutPutInfo = new TextBox() { ID = "OutPutInfo", Text = "输出信息", TextMode = TextBoxMode.MultiLine, Width = new Unit("100%"), Height = new Unit("500") };
        private readonly Button Button4 = new Button() { ID = "Button4", Text = "回收GC" };
        private readonly Button Button5 = new Button() { ID = "Button5", Text = "设置日志等级" };
        private readonly TextBox LogLevel = new TextBox() { ID = "LogLevel" };
        private readonly Button Button2 = new Button() { ID = "Button2", Text = "统计缓存" };
        private readonly Button Button3 = new Button() { ID = "Button3", Text = "查询缓存内容" };
        private readonly TextBox SearchKey = new TextBox() { ID = "SearchKey" };
        private readonly Button Button1 = new Button() { ID = "Button1", Text = "清除所有缓存（慎用）" };
        private readonly Button ClearCertainCacheBtn = new Button() { ID = "ClearCertainCacheBtn", Text = "清除指定缓存" };
        private readonly TextBox CacheKey = new TextBox() { ID = "CacheKey" };
        private readonly Button ClearByProfix = new Button() { ID = "ClearByProfix", Text = "清除特定前缀缓存" };
        private readonly TextBox Profix = new TextBox() { ID = "Profix" };

        /// <summary>
        /// All code-built controls must be added here, before Page_Load writes the current log
        /// level into OutPutInfo.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(form1);
            this.AddControls(OutPutInfo);
            this.AddControls(Button4);
            this.AddControls(Button5);
            this.AddControls(LogLevel);
            this.AddControls(Button2);
            this.AddControls(Button3);
            this.AddControls(SearchKey);
            this.AddControls(Button1);
            this.AddControls(ClearCertainCacheBtn);
            this.AddControls(CacheKey);
            this.AddControls(ClearByProfix);
            this.AddControls(Profix);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());
            // The text box starts with the level in effect, so it can be checked after
            // SetDailyLevel.
            OutPutInfo.Text = "当前日志等级：" + Ufida.T.EAP.Aop.Server.ServerConstants.LogLevel.ToString();
        }

        /// <summary>
        /// Changes the process-wide log level and returns status instead of throwing. For example,
        /// "3" sets level 3, "abc" fails the parse, and "7" fails the range check; both failures
        /// return Code "999" with the reason as Message.
        /// </summary>
        [AjaxMethod]
        public PageEventContext SetDailyLevel(string logLevel)
        {
            PageEventContext context = new PageEventContext();
            context.Code = "0";
            try
            {
                int levelInt = -1;
                if (!int.TryParse(logLevel, out levelInt))
                {
                    throw new Exception("请输入数字");
                }
                if (levelInt < 0 || levelInt > 5)
                {
                    throw new Exception("请输入0-5之间的数字！");
                }
                // The value is written to a static setting, so it applies to the whole server
                // process, not just this page or user.
                Ufida.T.EAP.Aop.Server.ServerConstants.LogLevel = levelInt;
                context.Data = "日志等级设置为" + levelInt;
            }
            catch (Exception e)
            {
                context.Code = "999";
                context.Message = e.Message;
            }
            return context;
        }

        [AjaxMethod]
        public string GCCollect()
        {
            // Forces a full collection on the server process, which pauses the running requests.
            System.GC.Collect();
            return "回收完毕！";
        }

        [AjaxMethod]
        public PageEventContext CacheStatistic()
        {
            PageEventContext context = new PageEventContext();
            context.Code = "0";
            try
            {
                IDTODataService dataservice = (IDTODataService)Ufida.T.EAP.Aop.ServiceFactory.getService();
                // Each statistics line is joined with a newline into a single text block for the
                // output box.
                IList<string> colStatisicInfo = dataservice.GetCacheStatistic();
                StringBuilder buff = new StringBuilder();
                foreach (string objStatisicInfo in colStatisicInfo)
                {
                    buff.Append(objStatisicInfo).Append("\n");
                }
                context.Data = buff.ToString();
            }
            catch (Exception e)
            {
                context.Code = "999";
                context.Message = e.Message;
            }
            return context;
        }

        /// <summary>
        /// Dumps every entry of one named memory cache as lines of key, runtime type and JSON. The
        /// name is trimmed first, and an unknown name returns Code "999".
        /// </summary>
        [AjaxMethod]
        public PageEventContext GetICache(string searchKey)
        {
            PageEventContext context = new PageEventContext();
            context.Code = "0";
            try
            {
                string cacheKey = searchKey == null ? null : searchKey.Trim();
                if (!CacheManager.HasCache(cacheKey))
                {
                    throw new Exception("不存在的缓存名！");
                }
                ICache cacheMemory = CacheManager.getMemoryCache(cacheKey);
                StringBuilder context2 = new StringBuilder();

                context2.AppendLine("value:{");
                foreach (string cacheItemKey in cacheMemory.Keys)
                {
                    context2.AppendFormat("{0}\t | ", cacheItemKey);
                    // Entries that do not implement ICloneable are shown as "null" even when a
                    // value is stored.
                    ICloneable cacheData = cacheMemory[cacheItemKey] as ICloneable;
                    if (cacheData == null)
                    {
                        context2.AppendLine("null");
                    }
                    else
                    {
                        context2.AppendFormat("{0}\t | ", cacheData.GetType());
                        try
                        {
                            // Preserving object references and serializing loops lets graphs with
                            // cycles serialize instead of failing. A per-entry failure adds an
                            // error line and the dump continues.
                            var jsonSettings = new JsonSerializerSettings
                            {
                                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                                ReferenceLoopHandling = ReferenceLoopHandling.Serialize
                            };
                            // Raw json
                            var rawJson = JsonConvert.SerializeObject(cacheData, jsonSettings);

                            context2.AppendLine(rawJson);
                        }
                        catch (Exception e)
                        {
                            context2.AppendFormat("序列化失败:{0}", e.Message).AppendLine();
                        }
                    }
                    context2.AppendLine("}");
                    // Data is reassigned after each entry, so the last assignment holds the full
                    // dump. A cache with no keys leaves Data unset even though Code is "0".
                    context.Data = context2.ToString();
                }
            }
            catch (Exception e)
            {
                context.Code = "999";
                context.Message = e.Message;
            }
            return context;
        }


        [AjaxMethod]
        public PageEventContext CacheClear()
        {
            PageEventContext context = new PageEventContext();
            context.Code = "0";
            try
            {

                // The local caches are cleared first; in a Cloud deployment, the broadcast then
                // asks the other nodes to do the same.
                CacheManager.ClearAll();

                if (IsCloud)
                {
                    MsgBody msg = new MsgBody(SyncType.Clear, new string[] { }, new string[] { }, string.Empty, string.Empty, string.Empty);
                    // Publish failures throw into the outer catch, so the local clear has already
                    // happened even when Code "999" comes back.
                    string res = SyncCache(msg);
                    log.Warn(string.Format("CacheClear:{0}", res));
                }


                context.Data = string.Format("所有缓存清除完成！{0}", IsCloud ? "集群同步" : string.Empty);
            }
            catch (Exception e)
            {
                context.Code = "999";
                context.Message = e.Message;
            }
            return context;
        }

        [AjaxMethod]
        public PageEventContext RemoveCacheByKey(string cacheKey)
        {
            PageEventContext context = new PageEventContext();
            context.Code = "0";
            try
            {
                // A null key stays null and is passed on unchanged; other keys lose surrounding
                // spaces so they match the stored names.
                string key = cacheKey == null ? null : cacheKey.Trim();

                CacheManager.RemoveCache(key);
                if (IsCloud)
                {
                    // The trimmed key is the only entry in the message's key array, so other nodes
                    // remove the same single cache.
                    MsgBody msg = new MsgBody(SyncType.RemoveCacheByKey, new string[] { }, new string[] { key }, string.Empty, "PrivilegeCacheManager", "privilegecachemanager");
                    string res = SyncCache(msg);
                    log.Warn(string.Format("RemoveCacheByKey:{0}",res));
                }

                context.Data = string.Format("指定缓存清除成功！{0}", IsCloud ? "集群同步" : string.Empty);
            }
            catch (Exception e)
            {
                context.Code = "999";
                context.Message = e.Message;
            }
            return context;
        }
        [AjaxMethod]
        public PageEventContext RemoveCacheByProfix(string profix)
        {
            PageEventContext context = new PageEventContext();
            context.Code = "0";
            try
            {
                // RemoveRegionCache treats the trimmed text as a prefix, and the broadcast uses
                // the prefix sync type with the same value.
                string cacheKey = profix == null ? null : profix.Trim();

                CacheManager.RemoveRegionCache(cacheKey);
                if (IsCloud)
                {
                    MsgBody msg = new MsgBody(SyncType.RemovePrefixCache, new string[] { }, new string[] { cacheKey }, string.Empty, "eap_accinformation_dsname", "eap_accinformation_dsname");
                    string res = SyncCache(msg);
                    // The log label repeats the by-key method's name, so prefix removals appear
                    // under "RemoveCacheByKey" in the warnings.
                    log.Warn(string.Format("RemoveCacheByKey:{0}", res));
                }

                context.Data = string.Format("指定前缀缓存清除成功！{0}", IsCloud ? "集群同步" : string.Empty);
            }
            catch (Exception e)
            {
                context.Code = "999";
                context.Message = e.Message;
            }
            return context;
        }

        /// <summary>
        /// Wraps the message in a one-item list for PubRefreshMsg. It returns a summary of the
        /// message's fields, built before publishing, for the caller's warning log; it does not
        /// return a result from the publish call.
        /// </summary>
        private string SyncCache(MsgBody msg )
        {
            List<MsgBody> list = new List<MsgBody>() { msg };
            string msgInfo = string.Format("RuleID={0},ID={1},CreateTime={2},KeyType={3},Template={4},MsgType={5},Name={6},Keys={7}",
                msg.RuleID, msg.ID, msg.Createtime, msg.KeyType, string.Join(",", msg.TemplateParamValues),
                msg.MsgType, msg.Name,string.Join(",", msg.Keys)
                );
            svc.PubRefreshMsg(list);

            return msgInfo;
        }

    }
}
