/*
 * Shows whose authorities are being listed and exports that user's or group's authority table as
 * an Excel download. Page_Load reads ID and text from the request on every call, and Page_PreLoad
 * places a title label, a field-authority checkbox, an export button and a return button.
 * ExportDataMethod, called through Ajax, and ButtDownFile_Click follow the same path: GetGroupID
 * may swap the user for its group, and GetActorAllAuth loads the table with or without field rows.
 * The exporter then writes a file, and DownFile streams it to the response and deletes it.
 * BuildFileName renames and zips a list of files under a shared lock.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using System.Web;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Web;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.SM.Interface;
using Ufida.T.EAP.RWS;
using Ufida.T.SM.Login.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    /// <summary>
    /// 授权列表中间层
    /// </summary>
    [AjaxNamespace("UserAuthList")]
    public class UserAuthList : PrivilegePageBase
    {
        /// <summary>
        /// Controls added to the page in Page_PreLoad; the checkbox state decides whether
        /// ButtDownFile_Click exports field authorities.
        /// </summary>
        private readonly Label lblTitle = new Label { ID = "lblTitle" };
        private readonly CheckBox chkIsShowFieldAuth = new CheckBox { ID = "chkIsShowFieldAuth", Text = "查看字段权限" };
        private readonly Button ButtDownFile = new Button() { ID = "ButtDownFile", Width = new Unit("80"), CssClass = "btn_normal big", Text = "导出" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton Button2 =
            new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton() { ID = "Button2" };
        /// <summary>
        /// Set from the request in Page_Load on every request, including postbacks, so
        /// ButtDownFile_Click reads current values; the click handler may overwrite actorId with a
        /// group id.
        /// </summary>
        private string actorId = string.Empty;
        private string actorName = string.Empty;

        #region Page_PreLoad
        /// <summary>
        /// Page_PreLoad 汇总界面。
        /// </summary>
        protected override void Page_PreLoad()
        {
            lblTitle.Text = this.GetGlobalResourceObject("Privilege", "CurrentAuthedUser");
            this.AddControls(lblTitle);
            this.AddControls(chkIsShowFieldAuth);
            this.AddControls(ButtDownFile);

            //改变样式
            Button2.Attributes["class"] = "btn_normal big";
            Button2.Value = this.GetGlobalResourceObject("Common", "CommonReturn").ToString();
            this.AddControls(Button2);
        }
        #endregion

        #region Page_LoadComplete
        /// <summary>
        /// Page_LoadComplete 汇总界面。
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion

        /// <summary>
        /// Page_Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(UserAuthList));
            actorId = Request.Params["ID"];
            actorName = Request.Params["text"];

            if (!Page.IsPostBack)
            {
                // On the first request this replaces the resource title set in Page_PreLoad; the
                // name from the query string is HTML-encoded before being shown.
                lblTitle.Text = "当前授权用户（用户组）：" + HttpUtility.HtmlEncode(actorName);
            }
        }

        /// <summary>
        /// 导出授权列表
        /// </summary>
        [AjaxMethod]
        public string ExportDataMethod(string actorId, string actorName, bool isField)
        {
            // Returns "true" after the download is written, or else the exception message with
            // single and double quotes, carriage returns and line feeds removed, e.g. It's "bad"
            // followed by a line break becomes Its bad.
            var fileNames = new ArrayList();
            try
            {
                string strGroupId = GetGroupID(actorId);

                #region 业务代码
                // When the user belongs to a group whose id is neither 11 nor 5, authorities are
                // read for that group instead of the user; an empty id (no group row) keeps the
                // user id.
                if (!string.IsNullOrEmpty(strGroupId) && (strGroupId != "11" && strGroupId != "5"))
                {
                    actorId = strGroupId;
                }
                IUserService iUserService = ServiceFactory.getService<IUserService>();
                DataTable actorAllAuth = new DataTable();
                if (isField)
                {
                    actorAllAuth = iUserService.GetActorAllAuth(actorId, true);
                }
                else
                {
                    actorAllAuth = iUserService.GetActorAllAuth(actorId, false);
                }
                // isField goes to both the query and the exporter, along with actorName; the
                // exporter returns the file path that DownFile streams.
                var fileName = ImportExportFactory.GetImportExportService(VoucherType.Voucher, "").ExportExcelWithAspose(actorAllAuth, actorName, isField);
                fileNames.Add(fileName);
                #endregion

                string path = string.Empty;
                if (string.IsNullOrEmpty(path))
                {
                    // Ensures a Templates folder exists under the site root; the exported file's
                    // location comes from the exporter, not from this path.
                    path = Server.MapPath("~") + @"\Templates";
                }
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (fileNames.Count > 0)
                {
                    DownFile(fileName);
                }
                return "true";
            }
            catch (Exception ex)
            {
                // Errors reach the Ajax caller as the returned string rather than as an exception.
                return ex.Message.Replace("'", "").Replace("\"", "").Replace("\r", "").Replace("\n", "");
            }
        }


        /// <summary>
        /// 在压 缩文件前先将文件名重命名
        /// </summary>
        /// <param name="files"></param>
        private void BuildFileName(ArrayList files, string path, string fName)
        {
            // Renames each listed file by dropping its prefix up to the first underscore and moves
            // it into path. The set is then zipped there as fName and the loose files are deleted,
            // all while the ExportReName lock is held.
            IGranuleLockService gls = ServiceFactory.getService<IGranuleLockService>();
            bool hasCheckLock = true;
            while (hasCheckLock)
            {
                string permitCode = "ExportReName";
                string lockholder = null;
                // Polls every 10 ms until no one holds the ExportReName lock, then takes it; the
                // holder reported by IsLocked is reused when adding the lock.
                if (gls.IsLocked(permitCode, out lockholder))
                {
                    Thread.Sleep(10);
                }
                else
                {
                    hasCheckLock = false;
                    gls.AddLock(permitCode, lockholder);
                    try
                    {
                        for (int i = 0; i < files.Count; i++)
                        {
                            string file = files[i].ToString();
                            if (File.Exists(file))
                            {
                                FileInfo fi = new FileInfo(file);
                                // E.g. C:\tmp\123_Auth.xls moves to path\Auth.xls; a name without
                                // an underscore keeps its full name since IndexOf returns -1. An
                                // existing file at the target is deleted first so Move does not
                                // fail.
                                string fileTempPath = path + @"\" + fi.Name.Substring(fi.Name.IndexOf("_") + 1);
                                if (File.Exists(fileTempPath))
                                {
                                    File.Delete(fileTempPath);
                                }
                                File.Move(file, fileTempPath);
                                // The list entry is updated so the zipper and the deletion below
                                // see the new path.
                                files[i] = fileTempPath;
                            }
                        }

                        Zip.Utility.ZIPPER zipper = new Zip.Utility.ZIPPER();
                        zipper.FolderToZIP = path;
                        zipper.FileNamesToZIP = files;
                        zipper.FileNameZipped = fName;
                        zipper.ZipFiles();
                        foreach (string file in files)
                        {
                            File.Delete(file);
                        }
                        zipper.Dispose();
                    }
                    finally
                    {
                        // Released even if renaming or zipping throws, so later callers do not
                        // wait forever.
                        gls.ReleaseLock(permitCode);
                    }
                }
            }
        }


        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="fileName"></param>
        private void DownFile(string fileName)
        {
            if (fileName != null && File.Exists(fileName))
            {
                // The download name is the part after the last backslash, and, if that has an
                // underscore past its first character, the part after the last underscore, e.g.
                // ...\Templates\42_Auth.xls is sent as Auth.xls.
                string name = fileName.Substring(fileName.LastIndexOf(@"\") + 1); //文件名称 
                if (name.LastIndexOf("_") > 0)
                {
                    name = fileName.Substring(fileName.LastIndexOf("_") + 1);
                }
                HttpResponse resp = HttpContext.Current.Response;
                try
                {
                    resp.Buffer = true;
                    resp.Clear();
                    resp.ContentType = "application/octet-stream";
                    resp.AddHeader("Content-Disposition", "attachment;filename=" + Server.UrlPathEncode(name));
                    resp.WriteFile(fileName, true);
                    // WriteFile with true reads the file into memory, so it can be deleted before
                    // End flushes the buffered output.
                    File.Delete(fileName);
                    resp.End();//发送所有缓冲输出，否则可能会弹出现打不开页面的提示信息
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Server-side counterpart of ExportDataMethod: the same group lookup, query, export and
        /// download, but it takes the flag from the checkbox and the actor from fields set in
        /// Page_Load, and returns nothing.
        /// </summary>
        protected void ButtDownFile_Click(object sender, EventArgs e)
        {
            bool isField = chkIsShowFieldAuth.Checked;
            ArrayList fileNames = new ArrayList();
            try
            {
                string strGroupId = GetGroupID(actorId);

                #region 业务代码
                if (!string.IsNullOrEmpty(strGroupId) && (strGroupId != "11" && strGroupId != "5"))
                {
                    actorId = strGroupId;
                }
                IUserService iUserService = ServiceFactory.getService<IUserService>();
                DataTable actorAllAuth = new DataTable();
                if (isField)
                {
                    actorAllAuth = iUserService.GetActorAllAuth(actorId, true);
                }
                else
                {
                    actorAllAuth = iUserService.GetActorAllAuth(actorId, false);
                }
                var fileName = ImportExportFactory.GetImportExportService(VoucherType.Voucher, "").ExportExcelWithAspose(actorAllAuth, actorName, isField);
                fileNames.Add(fileName);
                #endregion

                string path = string.Empty;
                if (string.IsNullOrEmpty(path))
                {
                    path = Server.MapPath("~") + @"\Templates";
                }
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (fileNames.Count > 0)
                {
                    DownFile(fileName);
                }

            }
            catch (Exception ex)
            {
                ex.Message.Replace("'", "").Replace("\"", "").Replace("\r", "").Replace("\n", "");
            }
        }

        [AjaxMethod]
        public string GetGroupID(string userId)
        {
            string strGroupID = string.Empty;
            IUserService iUserService = ServiceFactory.getService<IUserService>() as IUserService;

            UFTable groupIdIUF = iUserService.FindUserGroup(userId);
            if (groupIdIUF != null && groupIdIUF.DataTable != null && groupIdIUF.DataTable.Rows.Count > 0)
            {
                // Only the first row's groupid is used; with no result table or no rows the empty
                // string is returned.
                strGroupID = groupIdIUF.DataTable.Rows[0]["groupid"].ToString();
            }
            return strGroupID;
        }
    }
}
