/*
 * Streams a backup archive to the browser in non-cloud deployments; cloud deployments get an empty
 * response. Page_Load treats the "f" query value as a cache key, resolves it to a stored file
 * name, decodes that name, and roots it at the backup directory from GetPath. GetPath depends on
 * the local/remote setting that Init loads into shared state. The file is sent directly when
 * IsDechRds is true, and otherwise only when exactly one backup record has the same base name.
 * DownFile first obtains a transmittable copy of remote files, then sends the archive and ends the
 * response in every case.
 */
using System;
using System.Data;
using System.IO;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.EAP.SDK.Resources.AOP;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.SM.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Cache.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
public  class download : BasePage
    {
        /// <summary>
        /// Defaults to local storage; only Init changes it, from the first config row.
        /// </summary>
        private bool isLocation = true;
        IAccount accService = ServiceFactory.getService() as IAccount;
        /// <summary>
        /// Static, so one table is shared by every request to this page; each request's Init
        /// replaces it before GetPath or DownFile reads row 0.
        /// </summary>
        private static DataTable configTable = new DataTable();
        private ILog log = LogManager.GetLogger("CommonPage_SetupAccount_download");
        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)//当页面加载完毕之后干一些事情
        {
            base.Page_LoadComplete(context);//继续页面的page_loadcomplete

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // A negative expiry keeps browsers from caching the download response.
            Response.Expires=-1;
            if(IsCloud()){
                return;
            }
            IBack back = ServiceFactory.getService() as IBack;

            // Must run before GetPath and DownFile, which read isLocation and configTable.
            Init();
            // The query value is not a path but a cache key; a cache miss leaves realFileName null
            // and nothing is sent.
            string fileName = HttpGetter.GetString("f");
            
            log.Warn("下载地址字符串：" + fileName);
            object cachedFileName = (ServiceFactory.getService() as ICacheService).Get(fileName, DataType.DataTable);
            string realFileName = cachedFileName == null ? null : cachedFileName.ToString();
            log.Warn("获取下载地址：" + realFileName);
            if (realFileName != null && realFileName.Length > 0)
            {
                // Spaces and plus signs are escaped first because UrlDecode turns '+' into a
                // space: "a+b c.zip" becomes "a%2Bb%20c.zip" and decodes back to "a+b c.zip".
                // Angle brackets are then removed.
                realFileName = Server.UrlDecode(realFileName.Replace(" ", "%20").Replace("+", "%2B")).Replace("<", "").Replace(">", "");
                realFileName = Path.Combine(GetPath(), realFileName);

                log.Warn("" + realFileName);
                if (IsDechRds())
                {
                    // Each doubled backslash pair is collapsed to a single backslash; in this mode
                    // the backup-record check below is skipped.
                    DownFile(realFileName.Replace("\\\\", "\\")); ;
                    return;
                }

                // The backup service is called with an empty argument; the returned table's
                // BackName column is matched below.
                UFTable table = back.GetBackupFile(string.Empty);

                if (table != null && table.DataTable != null)
                {
                    log.Warn("客户端下载：utable is not null ：" + realFileName);
                    DataTable dt = table.DataTable;
                    if (dt.Rows.Count > 0)
                    {
                        log.Warn("客户端下载：dt.Rows.Count > 0");
                        // BackName is compared to the file name without its extension, with single
                        // quotes doubled for the filter syntax: "it's.zip" gives the filter
                        // BackName ='it''s'.
                        DataRow[] drs = dt.Select("BackName ='" + Path.GetFileNameWithoutExtension(realFileName).Replace("'", "''") + "'");
                        log.Warn("客户端下载：drs.Length : " + drs.Length.ToString());
                        // Zero matching records, or more than one, leave the response empty.
                        if (drs.Length == 1)
                        {
                            log.Warn("开始下载地址：" + realFileName);
                            DownFile(realFileName.Replace("\\\\", "\\"));
                        }

                    }
                }

            }
        }
        /// <summary>
        /// 是否批量登录
        /// </summary>
        /// <returns></returns>
        private bool IsDechRds()
        {
            IAccountService ser = ServiceFactory.getService() as IAccountService;
            return ser.IsDechRds();
        }
        private bool IsCloud()
        {
            if (ServerConstants.GetDeploymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.Cloud)
            {
                //如果是云版本则终止下载
                return true;
            }
            return false;
        }

        private void Init()
        {
            configTable = (ServiceFactory.getService() as IBack).GetConfigTable();


            // With no config rows, isLocation keeps its current value, which is true for a new
            // page.
            if (configTable.Rows.Count > 0)
            {
                isLocation = Convert.ToBoolean(configTable.Rows[0]["IsLocal"]);
            }
        }

        private string GetPath()
        {
            // The remote branch reads DatabaseServer from config row 0; isLocation only becomes
            // false when Init found a row, so that row exists here.
            if (!isLocation)
            {
                string dataBaseServer = Convert.ToString(configTable.Rows[0]["DatabaseServer"]);
                accService = ServiceFactory.getService() as IAccount;

                return accService.GetRemoteDBDataPath(dataBaseServer);
            }
            else
            {
                return AccountManager.GPath;
            }
        }

        private void DownFile(string fileName)
        {
            if (fileName != null)
            {
                string downLoadFileName = fileName;
                try
                {
                    // For remote storage, the service returns the path of a copy to transmit; the
                    // finally block later passes that same path to File.Decrypt.
                    if (!isLocation)
                    {
                        string dataBaseServer = Convert.ToString(configTable.Rows[0]["DatabaseServer"]);
                        downLoadFileName = accService.GetRemoteDownLoadFile(downLoadFileName, dataBaseServer);

                    }
                    string realFileName = Path.GetFileName(downLoadFileName);



                    Response.ContentType = "application/x-zip-compressed";
                    // Only the bare file name, URL-path-encoded, is offered to the browser as the
                    // attachment name.
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + Server.UrlPathEncode(realFileName));
                    // TransmitFile writes the file to the response without buffering it in memory.
                    Response.TransmitFile(downLoadFileName);
                }
                catch (Exception ex)
                {
                    //捕获异常提示信息
                    UIPLogManager.Log(ex.Message);
                    // Failures are only logged; the finally block still ends the response.
                    UIPLogManager.Log(ex.StackTrace);

                }
                finally
                {
                    //清除响应内容
                    Response.End();
                    Response.Close();
                    // Remote copies go through File.Decrypt after the response ends; errors there
                    // are logged and not rethrown.
                    if (!isLocation)
                    {
                        try
                        {
                            File.Decrypt(downLoadFileName);
                        }
                        catch (Exception eex)
                        {
                            UIPLogManager.Log(eex.Message);
                        }
                    }
                }
            }
        }

    }

}
