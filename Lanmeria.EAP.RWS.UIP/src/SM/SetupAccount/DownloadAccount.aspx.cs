/*
 * Lists the cloud accounts tied to the signed-in user's card number and, over AJAX, starts a
 * database backup of selected accounts through HTTP calls to a configured backend. DownLoadAccount
 * checks the selection and requires every account to share one database instance. It returns
 * "true" at once, while a background task creates the backup, polls its task status and then the
 * backup list. The task then writes either an error text or the result into a per-user cache
 * entry. The client polls GetResult, which reports and clears the error first, and otherwise the
 * "url" marker. Both methods build that entry's key with GenerateCacheKey, and DownLoadAccount
 * clears old entries before each run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Resources;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Common.Configuration.Charsets;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smart.Web.UI.WebControls;
using Ufida.T.Bridge.EAP.Aop;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.NetJoin.Utility;
using Ufida.T.EAP.OSS.Interface;
using Ufida.T.EAP.SDK.Resources.AOP;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.DBServerOperator.Util;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Interface.Account;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    /// <summary>
    /// 系统管理 -设置账套-备份设置-------下载账套列表
    /// </summary>
    /// 
    [AjaxPro.AjaxNamespace("DownloadAccount")]
    public class DownloadAccount : App_Code.BasePage
    {
        #region 变量定义
        /// <summary>
        /// These controls are created in the constructor and added to the page in Page_PreLoad.
        /// </summary>
        private readonly Label Label1;
        private readonly DropDownComboList DropDownComboList1;
        private readonly TongGrid AccountGrid;
        private readonly HtmlInputButton btnExit;
        private ILog log;
        private IAccount account;
        private ISMRetailAccountService _sMRetailAccountService;
        public static string CheckBoxID;
        /// <summary>
        /// Static and resolved once for the type, so every request shares this service; it supplies
        /// the base address of the backup endpoints.
        /// </summary>
        public static ISystemOptionService aoService = ServiceFactory.getService() as ISystemOptionService;
        /// <summary>
        /// Prefix of the per-user cache key that GenerateCacheKey builds.
        /// </summary>
        private const string baseCachekey = "downloadaccount";
       
        #endregion 变量定义

        #region 构造函数
        public DownloadAccount()
        {
            Label1 = new Label { ID = "Label1" };

            DropDownComboList1 = new DropDownComboList { ID = "DropDownComboList1", ShowAddButton = false };

            AccountGrid = new TongGrid { ID = "AccountGrid", Height = new Unit("360px"), Width = new Unit("407px"), ReadOnly = false, EnableViewState = true };

            btnExit = new HtmlInputButton { ID = "btnExit" };

            log = LogManager.GetLogger("downloadaccount.log", "CommonPage_SetupAccount_DownloadAccount");
            account = ServiceFactory.getService() as IAccount;
            _sMRetailAccountService = ServiceFactory.getService() as ISMRetailAccountService;
        }

        #endregion
        protected override void Page_PreLoad()
        {
            this.AddControls(Label1);
            this.AddControls(DropDownComboList1);
            // Column names here must match the DataTable columns that BindGrid supplies: IsHide,
            // cAcc_Num2, cAcc_Name and db_Version.
            CheckBoxColumn cBoxIsHide = new CheckBoxColumn { ColumnName = "IsHide", Width = new Unit("50px") };
            cBoxIsHide.HeaderText = this.GetGlobalResourceObject("Common", "CommonSelect");
            AccountGrid.Columns.Add(cBoxIsHide);
            TextBoxColumn txtAccounCode = new TextBoxColumn { ColumnName = "cAcc_Num2", ReadOnly = true, Width = new Unit("70px") };
            txtAccounCode.HeaderText = this.GetGlobalResourceObject("Account", "Account1258");
            AccountGrid.Columns.Add(txtAccounCode);
            TextBoxColumn txtAccountName = new TextBoxColumn { ColumnName = "cAcc_Name", ReadOnly = true, Width = new Unit("167px") };
            txtAccountName.HeaderText = this.GetGlobalResourceObject("Account", "Account1259");
            AccountGrid.Columns.Add(txtAccountName);
            TextBoxColumn dbserverVersion = new TextBoxColumn { ColumnName = "db_Version", ReadOnly = true, Width = new Unit("117px") };
            dbserverVersion.HeaderText = "数据库版本";

            AccountGrid.Columns.Add(dbserverVersion);
            this.AddControls(AccountGrid);

            btnExit.Attributes["class"] = "btn_normal big";
            btnExit.Value = this.GetGlobalResourceObject("Common", "CommonExit");
            this.AddControls(btnExit);
          
        }
        protected override void Page_LoadComplete(PageLoadContext context)//当页面加载完毕之后干一些事情
        {
            //客户端显示资源替换
            context.AddResults(new ReplaceTextResult[]{

                        new ReplaceTextResult{ Id = "Resources:Common,CommonExit", Text = GetGlobalResourceObject("Common","CommonExit")},

                });
            context.AddResults(new ReplaceTextResult[]{

                        new ReplaceTextResult{ Id = "Resources.Common.CommonSaveSuccess", Text = GetGlobalResourceObject("Common","CommonSaveSuccess")},

            });

            context.AddResults(new ReplaceTextResult[]{

                        new ReplaceTextResult{ Id = "Resources.Account.Account1451", Text = GetGlobalResourceObject("Account","Account1451")},

                });
            
           
            base.Page_LoadComplete(context);//继续页面的page_loadcomplete
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Expires=-1;
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(DownloadAccount));
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            if (!userInfo.IsAdmin)
            {
                Response.End();
            }
            if (!userInfo.IsLogin)
            {
                ExceptionHandlerFactory.GetExceptionHandler(new SessionException()).Handle(this.Page);
            }

            // The grid is filled only on the first load; postbacks do not rebind it.
            if (!this.Page.IsPostBack)
            {
                this.BindGrid();
            }
            // The label is cleared on every request, postbacks included.
            this.Label1.Text = string.Empty;
        }
        private void BindGrid()
        {
            // Null outside cloud deployments or when there is no card number; in that case the
            // grid gets no data source.
            DataTable grid = this.GridSource;
            if (grid != null)
            {
                // The display columns are added only if the service table lacks them, so a
                // duplicate column is never added.
                if (!grid.Columns.Contains("cAcc_Num2"))
                {
                    grid.Columns.Add(new DataColumn("cAcc_Num2", typeof(string)));
                }
                if (!grid.Columns.Contains("db_Version"))
                {
                    grid.Columns.Add(new DataColumn("db_Version", typeof(string)));
                }
                for (int i = 0; i < grid.Rows.Count; i++)
                {
                    string code = grid.Rows[i]["cAcc_Num"].ToString();
                    // Pads the account number to three digits for display: "7" becomes "007", and
                    // "1234" stays as it is. The raw cAcc_Num is left unchanged.
                    grid.Rows[i]["cAcc_Num2"] = code.PadLeft(3,'0');

                    // One version query per row, keyed by the unpadded account number.
                    grid.Rows[i]["db_Version"] = "SQL Server " + account.GetDBServerVersion(code);

                    //账套状态0：初始化状态；2：启用状态；3：备份中；7：查询账套
                    int state = int.Parse(grid.Rows[i]["cstate"].ToString());
                    // cstate must hold an integer, or int.Parse throws; only states 0 and 7 get
                    // the suffix on the displayed name.
                    if (state == 0 || state == 7)
                    {
                        var DataRow = grid.Rows[i];
                        DataRow["cAcc_Name"] = DataRow["cAcc_Name"]?.ToString() + "-查询账套";   
                    }
                }
                this.AccountGrid.DataSource = grid.DefaultView;
            }
        }

        private string ConvertAccountsFromList(List<Dictionary<string, object>> accountList)
        {
            var accounts = string.Empty;
            foreach (var account in accountList)
            {
                // Each number is appended as ",'n'", which leaves a leading comma: ["001","002"]
                // gives ",'001','002'", trimmed below to "'001','002'". An empty list returns an
                // empty string.
                accounts = string.Format("{0},'{1}'", accounts, account["cacc_num"].ToString());
            }
            if (!string.IsNullOrEmpty(accounts))
            {
                accounts = accounts.Remove(0, 1);
            }
            return accounts;
        }
        /// <summary>
        /// 此方法的作用暂时是为了 获取已登录账套
        /// </summary>
        private DataTable GridSource
        {
            get
            {
                // Only a cloud deployment with a card number gets a table, which the account
                // service looks up by that card number.
                TPDeployment.DeploymentType dep = ServerConstants.GetDeploymentType();
                var userInfo = TPContext.Current.User as UserInfo;
                ServiceFactory.getService();
                if (dep == TPDeployment.DeploymentType.Cloud && !string.IsNullOrEmpty(userInfo.CardNo))
                {
                    return this.account.GetAccountsByCardNo(userInfo.CardNo);
                }
                return null;
            }
        }

        private string GenerateCacheKey()
        {
            var userInfo =TPContext.Current.User as UserInfo;
            // Example: user a, cloud id 5 and card C1 give "downloadaccount:a_5_C1". The
            // background task and GetResult use the same key, so each user has one result slot and
            // a new run clears the previous one.
            return baseCachekey + ":" + userInfo.UserName + "_" + userInfo.CloudUserId + "_" + userInfo.CardNo;
        }
        [AjaxPro.AjaxMethod]
        public string DownLoadAccount(string accounts)
        {
            var userinfo = TPContext.Current.User as UserInfo;
            string cachekey = this.GenerateCacheKey();
            #region 开始前，清除之前的数据
            // Old url, bcFileName and error entries are cleared first so that GetResult cannot
            // report the outcome of an earlier run.
            if (this.GetCache(cachekey, "url", true) != null)
            {
                this.RemoveCache(cachekey, "url", true);
            }
            if (this.GetCache(cachekey, "bcFileName", true) != null)
            {
                this.RemoveCache(cachekey, "bcFileName", true);
            }
            if (this.GetCache(cachekey, "error", true) != null)
            {
                this.RemoveCache(cachekey, "error", true);
            }
            #endregion
            string DoInstanceID = string.Empty;
            List<string> dbinstances = new List<string>();
            string dBNames = string.Empty;
            string blackUpGuids = string.Empty;
            string accountNums = string.Empty;
            string accountNames = string.Empty;

            // IsNullOrWhiteSpace alone covers both checks; an empty selection returns a localized
            // message and starts nothing.
            if (string.IsNullOrEmpty(accounts) || string.IsNullOrWhiteSpace(accounts))
            {
                log.Warn("未选中备份账套！");
                return ResourceHelper.GetResourceValue("Account", "AtleastChoiceAnAccount");
            }
            // The admin check comes after the empty-selection check, so a non-admin with no
            // selection gets the message instead of the exception.
            if (!userinfo.IsAdmin)
            {
                throw new SessionException();
            }
            //得到选中的 账套编号
            string[] _selectedAccount = accounts.Split('_');
            try
            {
                //根据选中的账套编号 得到选中的账套DTO----得到账套guid 实例guid  数据库名
                foreach (string _sAccountNum in _selectedAccount)
                {
                    log.Warn("备份账套：" + _sAccountNum);
                    AccountStruct sAccount = account.GetAccountByAccNum(_sAccountNum);
                    // Each instance id is recorded once, so two accounts on the same instance add
                    // it to DoInstanceID a single time.
                    if (!dbinstances.Contains(sAccount.IDDBInstance))
                    {
                        dbinstances.Add(sAccount.IDDBInstance);
                        DoInstanceID += sAccount.IDDBInstance + ",";
                    }
                    blackUpGuids += sAccount.AccountNum.ToString() + "_";
                    // Database names are joined with commas and sent as both DBName and DsName to
                    // the backend.
                    dBNames += sAccount.DsName + ",";
                    accountNums += sAccount.AccountNum.ToString() + ",";
                    accountNames += sAccount.AccountName + ",";
                    //更新账套企业的卡号
                    (ServiceFactory.getService() as IAccountService).UpdateEnterpriseUniqId(sAccount.DsName, userinfo.CardNo);
                }
                // Accounts on different instances are refused with a message, but only after the
                // loop has already updated each account's card number; the backend calls take a
                // single instance id.
                if (dbinstances.Count > 1)
                {
                    return "选择的账套不在同一个实例里，请选择同一个实例里的账套";
                }

                blackUpGuids = blackUpGuids.TrimEnd('_');
                DoInstanceID = DoInstanceID.TrimEnd(',');
                dBNames = dBNames.TrimEnd(',');
                accountNums = accountNums.TrimEnd(',');
                accountNames = accountNames.TrimEnd(',');
                // After trimming, DoInstanceID holds exactly one instance id, which the service
                // maps to the code used as DBInstanceId in every backend call.
                string code = account.GetDBInstance(DoInstanceID);
                //创建数据库备份
                DateTime now = DateTime.Now.ToUniversalTime();
                // The backup listing is queried from one day before the current UTC time, so a
                // backup made during this run falls within the window.
                now = now.AddDays(-1);
                string startTime = now.ToString("yyyy-MM-dd'T'hh:mmZ");
                THttp tHttp = new THttp();
                Dictionary<string, string> header = new Dictionary<string, string>();
                // The backend token is the user name and password joined by a semicolon, sent as a
                // request header.
                header.Add("token", userinfo.UserName + ";" + userinfo.Password);
                string baseUrl = aoService.GetValue("tctool");
                // Captured on the request thread, because the task below runs on a worker thread;
                // there it goes into the call context under "c_u_i_d", the slot Dialog.Close reads
                // when no session exists.
                var sessionid = TPContext.Current.User.SessionID;
                // The task is not awaited; its outcome reaches the client only through the cache
                // entries that GetResult reads.
                Task.Run(() =>
                {
                    string url = string.Empty;
                    CallContext.SetData("c_u_i_d", sessionid);
                    try
                    {
                        url = baseUrl + "CloudApp/CreateBackup?DBInstanceId=" + code + "&DBName=" + dBNames;
                        // Each call has a 5000 ms timeout; a "type" property in the reply marks a
                        // failed call.
                        JObject jobj = JsonConvert.DeserializeObject<JObject>(tHttp.Get(url, header, 5000));
                        if (jobj["type"] != null)
                        {
                            // The regex takes the part of the message from Message": to the last
                            // closing brace; the replacements strip that prefix and the braces,
                            // leaving the text for the cached error.
                            Regex regex = new Regex(@"Message(\"":\"")[\s\S]*}");
                            string _message = regex.Match(jobj["message"].ToString()).ToString();
                            _message = _message.Replace("Message\":", "").Replace("}", "");
                            this.SetCache(cachekey, "error", "数据库创建备份失败:" + _message, true);
                            log.Error("数据库创建备份:" + jobj["message"].ToString());
                            return;
                        }
                        // The job id from the create reply identifies the task whose status is
                        // polled.
                        url = baseUrl + "CloudApp/DescribeBackupTasks?DBInstanceId=" + code + "&BackupJobId=" + jobj["BackupJobId"].ToString();
                        JObject jobjResult = JsonConvert.DeserializeObject<JObject>(tHttp.Get(url, header, 5000));
                        if (jobjResult["type"] != null)
                        {
                            this.SetCache(cachekey, "error", "获取备份任务列表状态失败:", true);
                            log.Error("获取备份任务列表状态:" + jobjResult["message"].ToString());
                            return;
                        }
                        var status = jobjResult["BackupStatus"].ToString();
                        log.Warn("status:" + status);
                        // Polls every 10 seconds until the status reads Finished in any letter
                        // case; Failed stops the task with an error, and any other status keeps it
                        // waiting.
                        while (!status.Equals("Finished", StringComparison.OrdinalIgnoreCase))
                        {
                            if (status.Equals("Failed", StringComparison.OrdinalIgnoreCase))
                            {
                                this.SetCache(cachekey, "error", "账套备份失败", true);
                                return;
                            }
                            Thread.Sleep(10000);
                            JObject _jobjResult = JsonConvert.DeserializeObject<JObject>(tHttp.Get(url, header, 5000));
                            status = _jobjResult["BackupStatus"].ToString();
                            log.Warn("status:" + status);
                        }

                        // The list query is repeated every 5 seconds, with a 10000 ms timeout,
                        // until a non-empty reply arrives.
                        url = baseUrl + "CloudApp/DescribeBackups?DBInstanceId=" + code + "&StartTime=" + startTime + "&DsName=" + dBNames;
                        var result = tHttp.Get(url, header, 10000);
                        while (string.IsNullOrEmpty(result))
                        {
                            Thread.Sleep(5000);
                            result = tHttp.Get(url, header, 10000);
                        }
                        // The reply is stored twice: in the page cache, where GetResult sees it,
                        // and in the session-level cache service under the key plus "_url".
                        this.SetCache(cachekey, "url", result, true);
                        (ServiceFactory.getService() as ICacheService).Set(cachekey + "_url", result, DataType.DataTable, CacheLevel.Session);

                        (ServiceFactory.getService() as IOperationLogService).AddLogInf(
                            Ufida.T.EAP.CommonDTO.BringType.CARDCHARGE
                            , "SYS"
                            , "SYS100020"
                            , "备份账套"
                            , Ufida.T.EAP.CommonDTO.Status.SUCCESS
                            , ""
                            , string.Format("备份账套  账套编码:{0}，账套名称:{1}:", accountNums, accountNames));
                    }
                    catch (Exception exInner)
                    {
                        // Any failure inside the task, including timeouts or missing JSON fields,
                        // is logged with the last URL called and reported as a generic backup
                        // failure.
                        log.Error(string.Format("调用接口链接：{0},错误信息:{1}，堆栈信息：{2}", url, exInner.Message, exInner.StackTrace));
                        this.SetCache(cachekey, "error", "账套备份失败", true);
                    }
                });
                // Returned as soon as the task is queued, not when the backup ends.
                return "true";
            }
            catch (Exception ex)
            {
                log.Error(string.Format("错误信息:{0}，堆栈信息：{1}", ex.Message, ex.StackTrace));
                // Failures before the task starts, such as an account lookup, return the exception
                // message as the result string.
                return ex.Message;
            }
        }
        [AjaxPro.AjaxMethod]
        public string GetResult()
        {
            string result = string.Empty;
            string cachekey = this.GenerateCacheKey();
            // An error takes precedence over a url entry, and whichever entry is found is removed,
            // so each outcome is reported only once.
            if (this.GetCache(cachekey, "error", true) != null)
            {
                result = this.GetCache(cachekey, "error", true).ToString();
                this.RemoveCache(cachekey, "error", true);
            }
            else if (this.GetCache(cachekey, "url", true) != null)
            {
                // Only the marker "url" is returned, not the stored reply; the reply stays in the
                // session-level cache service under the key plus "_url".
                result = "url";
                this.RemoveCache(cachekey, "url", true);
            }
            log.Warn("result:" + result);
            // An empty string means neither entry exists yet, so the backup is still running or
            // none was started.
            return result;
        }
        #region 删除文件
        /// <summary>
        /// 删除对应路径的文件
        /// </summary>
        /// <param name="fullPhysicalPath">路径</param>
        private void DeleteFile(string fullPhysicalPath)
        {
            // A missing file is ignored instead of raising an error.
            if (File.Exists(fullPhysicalPath))
            {
                File.Delete(fullPhysicalPath);
            }
        }
        #endregion
        private bool Compression(ArrayList filePathList, string compressedPath)
        {
            ZipUtility zu = new ZipUtility();
            try
            {
                zu.FileNamesToZIP = filePathList;
                zu.FileNameZipped = compressedPath;
                // On failure, a partly written archive is deleted before the original exception is
                // rethrown; an error during that deletion is only logged.
                zu.ZipFiles("");
                return true;
            }
            catch (Exception e)
            {
                log.Error("压缩生成compressedPath 出错:" + e.Message + e.StackTrace);
                try
                {
                    if (File.Exists(compressedPath))
                    {
                        File.Delete(compressedPath);
                    }
                }
                catch (Exception es)
                {
                    log.Error("压缩出错,删除压缩生成文件出错:" + es.Message + es.StackTrace);
                }
                throw;
            }
        }
    }
}
