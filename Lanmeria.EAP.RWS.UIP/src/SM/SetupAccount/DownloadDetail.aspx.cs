/*
 * Shows the accounts chosen for download as an HTML table and serves the ajax calls and file
 * responses around a prepared download. On first load, dataBind splits the fileName query value on
 * underscores, looks up each account, and fills list; Page_LoadComplete then renders list as
 * HTML-encoded table rows. dataBind also reads per-account feature flags, which pick the text of
 * the hidden Button3. Per-user cache entries, whose keys start from GenerateCacheKey, hold the
 * download URL, an error file name, the prepared file name and a backup-id map, and GetFileName
 * and GetBackupIdstr read them. The remaining private methods write bytes to the response: a file
 * read from the Templates folder, a zip of generated XML files, or the body fetched from a URL.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.UIP.SM.Common;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.LoggingSample;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.VCache;
using Ufida.T.Framework.CommonDAO;
using Ufida.T.SM.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    [AjaxNamespace("SetupAccount_DownloadDetail")]
    public class DownloadDetail :BasePage
    {
        /// <summary>
        /// Each flag is raised in dataBind when at least one listed account reports that feature
        /// open, and nothing in this class resets it, so together they act as an OR across the
        /// accounts.
        /// </summary>
        protected bool isBCRetail = false;
        protected bool isXCBX = false;
        protected bool isTransportDistribution = false;

        /// <summary>
        /// Added to the page hidden in Page_PreLoad; its caption is replaced in dataBind when any
        /// account has a retail, expense or transport feature open.
        /// </summary>
        private readonly Button Button3=new Button()
                  {
                      CssClass = "btn_normal big", ID = "Button3", Text = "零售数据", UseSubmitBehavior = false
                  };
        /// <summary>
        /// Filled by dataBind and rendered by Page_LoadComplete; it stays empty on postbacks
        /// because dataBind runs only when IsPostBack is false.
        /// </summary>
        IList<temp> list = new List<temp> { };
        /// <summary>
        /// Prefix of the per-user cache key built by GenerateCacheKey; suffixes such as "_url" and
        /// the GetCache names select individual entries.
        /// </summary>
        private const string baseCachekey = "downloadaccount";
        private ILog log =LogManager.GetLogger("downloaddetail.log", "SM_SetupAccount_DownloadDetail");
        protected override void Page_PreLoad()
        {
            Button3.AddStyle("display:none;width:160px");
            AddControls(new Control[] { Button3 });
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            var strbud = new StringBuilder();
            foreach (var item in list)
            {
                // Every cell is HTML-encoded so account data shows as text, e.g. a name "A&B" is
                // emitted as "A&amp;B".
                strbud.AppendLine("<tr><td>" + HttpUtility.HtmlEncode(item.AccountNum) + "</td><td>" + HttpUtility.HtmlEncode(item.AccountName)
                    + "</td><td>" + HttpUtility.HtmlEncode(item.DbVersion) + "</td></tr>");
            }
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "RepeaterTD1", Text = strbud.ToString() }, });
            // The ISBCRetail placeholder is always set to "none", whatever the feature flags are.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "ISBCRetail", Text = "none" }, });

            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration lets the client script call the AjaxMethod members of this page.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(DownloadDetail));
            if (!IsPostBack)
            {
                dataBind();
            }
        }

        /// <summary>
        /// 页面初始化绑定
        /// </summary>
        private void dataBind()
        {
            string cachekey = GenerateCacheKey();
            // The null-conditional call gives null when the cache has no URL entry; here the value
            // is only logged.
            string url = (ServiceFactory.getService() as ICacheService).Get(cachekey + "_url", DataType.String, CacheLevel.Default)?.ToString();
            string accountstr = Request.QueryString["fileName"];
            log.Warn("url:" + url);
            log.Warn("fileName:" + accountstr);
            IAccount acc = ServiceFactory.getService() as IAccount;
            ISMRetailService srs = ServiceFactory.getService() as ISMRetailService;
            // Account numbers arrive joined by underscores, e.g. "1_12" gives two lookups, "1" and
            // "12".
            string[] acclist = accountstr.Split('_');
            foreach (string ss in acclist)//账套别名
            {
                AccountStruct accountStruct = acc.GetAccountByAccNum(ss);
                string accnum = accountStruct.AccountNum.ToString();

                // Accounts in state 0 or 7 get a suffix appended to the display name only; the
                // number and data source are unchanged.
                if (accountStruct.State == 0 || accountStruct.State == 7) accountStruct.AccountName += "-查询账套";

                string sqlServerVersion = "SQL Server " + acc.GetDBServerVersion(accnum);//数据库版本
                // Pads the displayed number to three digits, e.g. "1" becomes "001" and "12"
                // becomes "012"; longer numbers stay as they are.
                accnum = accnum.PadLeft(3, '0');

                //获取零售数据
                bool isOpenBCRetail = srs.IsOpenBCRetailByDsName(accountStruct.DsName);
                bool isOpenXCBX = srs.IsOpenXCBX(accountStruct.DsName);
                bool isOpenTD = srs.IsOpenTransportDistribution(accountStruct.DsName);
                if (isOpenBCRetail) isBCRetail = true;
                if (isOpenXCBX) isXCBX = true;
                if (isOpenTD) isTransportDistribution = true;
                var temp = new temp() { AccountNum = accnum, AccountName = accountStruct.AccountName, DbVersion = sqlServerVersion };
                list.Add(temp);
            }
            // Caption choice: retail and expense both open gives the combined caption; retail only
            // gives the retail caption; any other case (expense only, transport only, or expense
            // with transport) gives the expense caption and also sets isBCRetail to true.
            if (isBCRetail || isXCBX || isTransportDistribution)
            {
                if (isBCRetail && isXCBX) Button3.Text = "零售/报销/配送数据";
                else if (isBCRetail) Button3.Text = "零售数据";
                else { Button3.Text = "小畅报销数据"; isBCRetail = true; }
            }
        }

        /// <summary>
        /// 生成缓存Key
        /// </summary>
        /// <returns></returns>
        private string GenerateCacheKey()
        {
            UserInfo user = TPContext.Current.User as UserInfo;
            // Joins the user's name, cloud id and card number, e.g. user "admin", cloud id "c1",
            // card "9" gives "downloadaccount:admin_c1_9", so each user reads only their own
            // entries.
            return baseCachekey + ":" + user.UserName + "_" + user.CloudUserId + "_" + user.CardNo;
        }

        /// <summary>
        /// 删除9.7版本文件2.0 下载异常文件
        /// </summary>
        [AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void DeleteTempFile()
        {
            try
            {
                string path, filename;
                // GetFileName prefers a cached error file name and removes that entry, so a second
                // call can resolve to a different file.
                filename = GetFileName();
                path = Server.MapPath("~") + @"\Templates\" + filename;
                log.Warn("DeleteTempFile.path:" + path);
                // The request blocks for five seconds before the delete is attempted.
                System.Threading.Thread.Sleep(5000);
                File.Delete(path);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the ajax caller gets no error back.
                log.Error("DeleteTempFile" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the URL cached for the current user: null when the entry is missing, and an
        /// empty string when the cache lookup throws.
        /// </summary>
        [AjaxMethod]
        public string SMDownloadDetailData()
        {
            string url = string.Empty;
            try
            {
                string cachekey = GenerateCacheKey();
                url = (ServiceFactory.getService() as ICacheService).Get(cachekey + "_url", DataType.String, CacheLevel.Default)?.ToString();
            }
            catch (Exception ex)
            {
                log.Error("SMDownloadDetailData." + ex.Message);
            }
            return url;
        }
        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <returns></returns>
        public string GetFileName()
        {
            // Lookup order: a cached "error" name wins and is removed after reading, so it is
            // returned once; otherwise "bcFileName" is returned and kept in the cache; with
            // neither entry the result is empty.
            string filename = string.Empty;//源文件名
            string cachekey = GenerateCacheKey();
            if (GetCache(cachekey, "error", true) != null)
            {
                filename = GetCache(cachekey, "error", true).ToString();
                RemoveCache(cachekey, "error", true);
            }
            else if (GetCache(cachekey, "bcFileName", true) != null)
            {
                filename = GetCache(cachekey, "bcFileName", true).ToString();
            }
            log.Warn("bcfilename:" + filename);
            return filename;
        }

        /// <summary>
        /// Returns a map from data-source name to backup id, keyed by the user's cache key. If an
        /// "error" entry exists, it is removed and an empty map is returned. Otherwise the
        /// "backupIdstr" entry is taken and removed, and `as` yields null when the cached value is
        /// not a string-to-string dictionary.
        /// </summary>
        public Dictionary<string, string> GetBackupIdstr()
        {
            Dictionary<string, string> backupidstr = new Dictionary<string, string>();
            string cachekey = GenerateCacheKey();
            if (GetCache(cachekey, "error", true) != null)
            {
                var cachedError = GetCache(cachekey, "error", true).ToString();
                RemoveCache(cachekey, "error", true);
            }
            else if (GetCache(cachekey, "backupIdstr", true) != null)
            {
                backupidstr = GetCache(cachekey, "backupIdstr", true) as Dictionary<string, string>;
                RemoveCache(cachekey, "backupIdstr", true);
            }
            return backupidstr;
        }
        /// <summary>
        /// 2021V1版载附加信息
        /// </summary>
        private void ButtDownXml_Click()
        {
            

            string url = Request.QueryString["url"];
            // Lazy match from "hins" to the first following dot, e.g. ".../hins42_demo.bak"
            // matches "hins42_demo.", which TrimEnd turns into "hins42_demo"; with no match the
            // value is empty.
            System.Text.RegularExpressions.Regex reg2 = new System.Text.RegularExpressions.Regex(@"hins[\s\S]*?\.");
            System.Text.RegularExpressions.Match mc2 = reg2.Match(url);
            log.Warn("url文件名:" + mc2.Value.TrimEnd('.'));

            IBack backService = ServiceFactory.getService() as IBack;
            IAccount accService = ServiceFactory.getService() as IAccount;

            var user = TPContext.Current.User;

            List<string> files = new List<string>();
            string accountstr = Request.QueryString["fileName"];
            log.Warn("fileName:" + accountstr);
            string[] acclist = accountstr.Split('_');

            // The XML files are written to the Templates folder under the application root, and
            // the folder is created first when absent.
            string hostUrl = Request.MapPath("~") + @"\Templates\";

            if (!Directory.Exists(hostUrl))
            {
                Directory.CreateDirectory(hostUrl);
            }

            Dictionary<string, string> backupidstr = GetBackupIdstr();
            foreach (string ss in acclist)//账套别名
            {
                AccountStruct accountStruct = accService.GetAccountByAccNum(ss);
                var additionalinfo = backService.GetAdditionalInfo(accountStruct.DsName);
                // OpenCloudAppState is forced to 0 in every exported file, whatever the account
                // reports.
                additionalinfo.OpenCloudAppState = 0;
                if (backupidstr != null && backupidstr.Count > 0)
                {
                    // The indexer throws KeyNotFoundException when a non-empty map has no entry
                    // for this account's data source.
                    additionalinfo.CCBackupId = backupidstr[accountStruct.DsName];
                }
                // One file per data source, named after it; a later export for the same data
                // source overwrites it.
                var path = hostUrl + accountStruct.DsName + ".xml";
                XmlDocument xml = new XmlDocument();
                string xmlstr = additionalinfo.ToString();
                // Round-tripping through XmlDocument requires ToString to produce well-formed XML;
                // otherwise LoadXml throws.
                xml.LoadXml(xmlstr);
                xml.Save(path);

                files.Add(path);
            }
            ZipFileDownload(files, mc2.Value.TrimEnd('.') + "_账套附加信息");
        }

        /// <summary>
        /// 零售数据
        /// </summary>
        private void ButtDownBcData_Click()
        {
            try
            {
                string url = Request.QueryString["url"];
                System.Text.RegularExpressions.Regex reg2 = new System.Text.RegularExpressions.Regex(@"hins[\s\S]*?\.");
                System.Text.RegularExpressions.Match mc2 = reg2.Match(url);
                string filename = GetFileName();
                // With an empty file name the path is the Templates folder itself, so opening it
                // throws; the exception is caught and logged below.
                string hostUrl = Request.MapPath("~") + @"\Templates\" + filename;
                string path = hostUrl;
                byte[] fileBuffer = null;
                log.Warn("ButtDownBcData_Click.filepath" + path);
                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    fileBuffer = new byte[(int)fileStream.Length];
                    fileStream.Read(fileBuffer, 0, fileBuffer.Length);
                    fileStream.Seek(0, SeekOrigin.Begin);
                }
                //清除缓冲区流中的所有内容输出
                Response.Clear();
                Response.Buffer = true;
                Response.ContentType = "application/x-zip-compressed";
                Response.AddHeader("content-disposition", "attachment;filename=" + HttpUtility.UrlEncode(mc2.Value.TrimEnd('.') + "_零售数据.zip", System.Text.Encoding.UTF8));
                Response.BinaryWrite(fileBuffer);
                Response.Flush();
            }
            catch (Exception ex)
            {
                log.Error("ButtDownBcData_Click." + ex.Message);
            }
            finally
            {
                // Response.End runs in finally, so the request ends on both the success path and
                // the logged-failure path.
                Response.End();
            }
        }

        private void ZipFileDownload(List<string> files, string zipFileName)
        {
            MemoryStream ms = new MemoryStream();
            byte[] fileBuffer = null;
            // The archive is built in memory; CommitUpdate writes it into ms, which is then copied
            // into fileBuffer from position 0.
            using (ZipFile file = ZipFile.Create(ms))
            {
                file.BeginUpdate();
                // Entries are stored under their bare file names, e.g. "D:\site\Templates\ds1.xml"
                // becomes "ds1.xml" inside the zip.
                file.NameTransform = new MyNameTransfom();

                foreach (var f in files)
                {
                    file.Add(f);
                }

                file.CommitUpdate();
                fileBuffer = new byte[ms.Length];
                // The stream is positioned at its end after the commit and must be rewound,
                // otherwise Read copies nothing.
                ms.Position = 0;
                ms.Read(fileBuffer, 0, fileBuffer.Length);
                ms.Flush();
                ms.Close();
            }
            //清除缓冲区流中的所有内容输出
            Response.Clear();
            Response.Buffer = true;
            Response.ContentType = "application/x-zip-compressed";
            Response.AddHeader("content-disposition", "attachment;filename=" + HttpUtility.UrlEncode(zipFileName + ".zip", System.Text.Encoding.UTF8));
            Response.BinaryWrite(fileBuffer);
            Response.Flush();
            Response.End();

        }

        /// <summary>
        /// Fetches the URL into a buffer sized by the response's Content-Length and writes it to
        /// the client as a .zip attachment.
        /// </summary>
        private void DownFile(string url, string fileName)
        {
            var request = WebRequest.Create(url);
            var response = (HttpWebResponse)request.GetResponse();
            var stream = response.GetResponseStream();
            int size = (int)response.ContentLength;
            var buffer = new byte[size];
            int offset = 0;
            while (true)
            {
                // Each pass reads at most the bytes still missing and advances offset, until the
                // stream returns 0 at its end.
                int readSize = stream.Read(buffer, offset, size);
                if (readSize == 0) break;
                offset += readSize;
                size -= readSize;
            }

            stream.Close();

            //输出设置  
            Response.ContentType = "application/octet-stream";  //通过application/octet-stream这种MIME内容类型说明返回的是字节流
            //设置内容类型Header，指明存储结构和文件名
            Response.AddHeader("Content-Disposition", string.Format("attachment;filename={0}", HttpUtility.UrlEncode(fileName + ".zip", Encoding.UTF8)));
            //写出二进制数据
            MemoryStream ms = new MemoryStream(buffer);
            ms.WriteTo(Response.OutputStream);
            ms.Dispose();
            ms.Close();
        }
        /// <summary>
        /// Downloads the whole body with WebClient, using the process's default network credentials
        /// and a fixed user-agent header, then writes it to the client as a .zip attachment;
        /// download errors are only logged.
        /// </summary>
        private void DownFileClient(string url, string fileName)
        {
            log.Error("开始下载账套:url:" + url);
            string filePath = string.Empty;
            byte[] buffer = null;
            using (WebClient ws = new WebClient())
            {
                try
                {
                    ws.Credentials = CredentialCache.DefaultNetworkCredentials;
                    ws.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
                    buffer = ws.DownloadData(url);
                }
                catch (Exception ex)
                {
                    log.Error("下载错误:" + ex.Message + ":" + ex.StackTrace);
                }
            }
            //输出设置  
            Response.ContentType = "application/octet-stream";  //通过application/octet-stream这种MIME内容类型说明返回的是字节流
            //设置内容类型Header，指明存储结构和文件名
            Response.AddHeader("Content-Disposition", string.Format("attachment;filename={0}", HttpUtility.UrlEncode(fileName + ".zip", Encoding.UTF8)));
            //写出二进制数据
            MemoryStream ms = new MemoryStream(buffer);
            ms.WriteTo(Response.OutputStream);
            ms.Dispose();
            ms.Close();
        }

    }
    /// <summary>
    /// One table row: the account number (padded to three digits), the display name and the
    /// database version text.
    /// </summary>
    public class temp
    {
        public string AccountNum { get; set; }
        /// <summary>
        /// 账套名称
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 数据库版本
        /// </summary>
        public string DbVersion { get; set; }
    }

    //压缩下载类
    public class MyNameTransfom : INameTransform
    {
        public string TransformDirectory(string name)
        {
            return null;
        }

        /// <summary>
        /// Drops directory parts so that zip entry names are plain file names.
        /// </summary>
        public string TransformFile(string name)
        {
            //返回文件名
            return System.IO.Path.GetFileName(name);
        }
    }
}
