/*
 * Imports an uploaded Excel workbook into a user-defined article, or into its parent class
 * article, and reports the result through client scripts that the page registers. Page_PreLoad
 * places the alert div, the upload control and both buttons. The AJAX entry btnImport_Click runs
 * BtnImport_Click inside ProcessPostData. BtnImport_Click resolves the article from the query
 * string, saves the first posted file under Templates, converts it to DTOs and deletes the file,
 * then imports while a mutex keyed on the raw URL and menu code is held. It caches the operation
 * log under "importlogs" and registers a script that opens the ImportOperateLog dialog, while
 * HandleException covers conversion failures with a one-entry failure log.
 */
using System;
using System.Web;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using AjaxPro;
using Ufida.T.EAP.Domains.Vouchers;
using Ufida.T.EAP.DTS.DTO;
using Lanmeria.EAP.RWS.UIP.Common;
using Ufida.T.UIP;
using Ufida.T.UIP.Privilege;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.UIP.Base;
using Ufida.T.EAP.DTS;
using Ufida.T.AA.UIP.UserDefineArticle;
using Ufida.T.AA.DTO.UserDefineArticle;
using Ufida.T.DTS.UIP.Common;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.EAP.Interface;
using Ufida.T.SM.UIP.Helper;
using Ufida.T.EAP.MessageCenter;
using Ufida.T.AA.Interface.UserDefineArticle;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.Logging;
using Ufida.T.UIP.MessageCenter;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.RWS.Base.Common;


namespace Lanmeria.EAP.RWS.UIP.BaseInfo.UserDefineArticle
{
    public class UDAImportData : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        /// <summary>
        /// Resolved once when the type is initialized and shared by every request that this page
        /// class serves.
        /// </summary>
        private static IDTODictService DTODictService = ServiceFactory.getService() as IDTODictService; 

        public UDAImportData()
        {
        }
        /// <summary>
        /// Filled by HandleException with the prompt script, which it then embeds twice in its
        /// ready-state wrapper.
        /// </summary>
        protected string js = string.Empty;
        /// <summary>
        /// BtnImport_Click writes the voucher name and title to this logger as warnings when the
        /// import log has failure rows.
        /// </summary>
        private ILog logSrv = LogManager.GetLogger("SYSImportData");
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl alert = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("div")
        {
            ID = "alert"
        };

        /// <summary>
        /// Acts only as a holder: BtnImport_Click overwrites FileName, PostedFile and HasFile from
        /// the first posted file and then calls SaveAs on it.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.FileUpload UpLoadControl = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FileUpload()
        {
            ID = "UpLoadControl",
            Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(330)
        };

        /// <summary>
        /// The client check checkFileInfo() runs first, and its return value decides whether the
        /// click goes on to the server.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnImport = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
        {
            ID = "btnImport",
            OnClientClick = "return checkFileInfo();",
            Text = "导入",
            CssClass = "btn_normal"
        };

        /// <summary>
        /// Created disabled, but Page_PreLoad still gives it visibility: visible, so it shows as an
        /// inactive button.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button hiddenbtn = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
        {
            ID = "hiddenbtn",
            Text = "确定",
            CssClass = "btn_normal",
            Enabled = false
        };

        protected override void Page_PreLoad()
        {
            // Controls are added in this order, so the alert div comes first, then the upload box,
            // the import button and the hidden button.
            AddControls(this.alert);
            AddControls(this.UpLoadControl);
            AddControls(this.btnImport);
            this.hiddenbtn.AddStyle("visibility: visible;");
            AddControls(this.hiddenbtn);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // A negative expiry marks the response as already expired, so the browser fetches the
            // page again instead of reusing a cached copy.
            Response.Expires = -1;
        }
        StringBuilder scriptInitCard = new StringBuilder();
        public StringBuilder ScriptInitCard
        {
            get
            {
                return scriptInitCard;
            }
            set
            {
                scriptInitCard = value;
            }
        }

        /// <summary>
        /// The lambda drops BtnImport_Click's return value, because that method writes its outcome
        /// into the same ctx that ProcessPostData hands over.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnImport_Click()
        {
            return this.ProcessPostData((PageLoadContext ctx) =>
            {
                this.BtnImport_Click(ctx);
            });
        }


        public PageLoadContext BtnImport_Click(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Code starts as "0" and becomes "999" only in the two catch blocks, which also copy
            // the exception text into Message.
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            try
            {
                // closeUrl holds the articleName value. If either query key is missing, ToString
                // throws on null, and the outer catch answers with code "999".
                string closeUrl = Request.QueryString["articleName"].ToString();
                string importType = Request.QueryString["importType"].ToString();
                IUserDefineArticleDictService service = ServiceFactory.getService() as IUserDefineArticleDictService;
                IUserDefineArticleIOService ioService = ServiceFactory.getService() as IUserDefineArticleIOService;
                // The dictionary entry is looked up by article name; a null result fails at
                // udaDict.Name below and also ends in the outer catch.
                UserDefineArticleDictDTO udaDict = service.GetInstanceByName(closeUrl) as UserDefineArticleDictDTO;
                DTODictService.getDtoByName(udaDict.Name);
                ServiceFactory.getService();
                #region 导入
                HttpFileCollection files = HttpContext.Current.Request.Files;
                // With no posted file, the method returns code "0" and registers no script at all.
                if (files.Count == 0)
                {
                    return context;
                }
                this.UpLoadControl.FileName = files[0].FileName;
                // Only files[0] is used; the stream is wrapped under its original file name so
                // that SaveAs can write it to disk.
                this.UpLoadControl.PostedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(files[0].FileName, "multiple/form-data", files[0].InputStream);
                this.UpLoadControl.HasFile = !string.IsNullOrEmpty(this.UpLoadControl.FileName);
                if (this.UpLoadControl.HasFile)
                {
                    // An empty articleName skips the whole import and returns code "0" silently.
                    if (!string.IsNullOrEmpty(closeUrl))
                    {
                        string filePhyPath = this.UpLoadControl.FileName;
                        filePhyPath = RequestChecker.GetCleanFileName(filePhyPath);

                        // The tick prefix keeps uploads with the same name apart, e.g. items.xlsx
                        // saved at tick 123 becomes ...\Templates\123_items.xlsx under the
                        // application root.
                        string path = Request.MapPath("~") + "\\Templates\\" + DateTime.Now.Ticks.ToString() + "_" + filePhyPath;
                        this.UpLoadControl.SaveAs(path);
                        ImportExportService importsvc = new ImportExportService();
                        // The same VoucherType.Emp is passed again to TransferExcelToDTOS and
                        // GenerateFailLog.
                        ImportAndExport importAndExport = ImportExportFactory.GetImportExportService(VoucherType.Emp, "");
                        
                        IList importResult = null;
                        string dtoName = string.Empty;
                        TableInfo tableInfo = null;
                        // The parent's table layout and name are used only when importType names
                        // ArticleType.ClassArticle and the article has a ClassArticleId; every
                        // other case uses the article itself.
                        if (ArticleType.ClassArticle.ToString() == importType && null != udaDict.ClassArticleId)
                        {
                            UserDefineArticleDictDTO father = service.FindById(udaDict.ClassArticleId) as UserDefineArticleDictDTO;
                            tableInfo = ioService.GetArticleTableInfo(father.Name);
                            dtoName = father.Name;
                        }
                        else
                        {
                            tableInfo = ioService.GetArticleTableInfo(udaDict.Name);
                            dtoName = udaDict.Name;
                        }
                        try
                        {
                            importResult = importAndExport.TransferExcelToDTOS(tableInfo, path, true, VoucherType.Emp);
                        }
                        catch (Exception ex)
                        {
                            // On a conversion failure the saved file is removed first.
                            // HandleException then caches a failure log and registers its prompt,
                            // an alert follows, and the method returns "999" without importing.
                            if (System.IO.File.Exists(path))
                            {
                                System.IO.File.Delete(path);
                            }
                            HandleException(ex.Message);
                            string errMsg = ExceptionHandlerEngine.GetMessage(ex);
                            this.ClientScript.RegisterStartupScript(this.GetType(), "eee", "MessageBox.Alert('d','" + System.Web.HttpUtility.JavaScriptStringEncode(errMsg) + "',ClickCancel);", true);
                            ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                            context.Code = "999";
                            context.Message = ex.Message;
                            return context;
                        }
                        // On success the file is deleted before the import, which works only on
                        // the in-memory importResult.
                        if (System.IO.File.Exists(path))
                        {
                            System.IO.File.Delete(path);
                        }
                        OperateLogs log = null;
                        try
                        {
                            string menuCode = udaDict.MenuCode;
                            // RegisterMutex sits outside the inner try, so if it throws,
                            // CancelMutex is not reached and the catch below takes over. Once it
                            // succeeds, the finally releases the mutex even when ImportData fails.
                            MutextManager.RegisterMutex(Request.RawUrl, menuCode);
                            try
                            {
                                log = importsvc.ImportData(tableInfo, dtoName, importResult, true);
                            }
                            finally
                            {
                                MutextManager.CancelMutex(Request.RawUrl, menuCode);
                            }
                        }
                        catch (Exception)
                        {
                            // Any import failure only queues checkFormat(); log stays null,
                            // nothing is cached, and the code stays "0".
                            this.ClientScript.RegisterClientScriptBlock(this.GetType(), null, "checkFormat();", true);
                        }
                        string portraitUrl = string.Empty;
                        if (log != null)
                        {
                            // A log with rows means some records failed: a fail-log file is
                            // generated and its name cached so the dialog can offer it.
                            if (log.Count > 0)//如果有记录有问题 显示 导出入框
                            {
                                try
                                {
                                    logSrv.Warn(log.VoucherName.ToString());
                                    // Logs for ProjectDTO get the title 项目, and all three branches
                                    // below repeat this.
                                    if(log.VoucherName=="ProjectDTO")
                                    {
                                        log.Title = "项目";
                                    }
                                    string path3 = importAndExport.GenerateFailLog(log, VoucherType.Emp, tableInfo);
                                    // Only the file name after the last backslash is kept, e.g.
                                    // C:\t\fail_1.xls gives fail_1.xls; with no backslash,
                                    // LastIndexOf returns -1 and the whole string is kept.
                                    portraitUrl = path3.Substring(path3.LastIndexOf('\\') + 1);
                                    SetCache("importlogs", "FileName", portraitUrl, false);
                                    List<OperateLogs> logs = new List<OperateLogs>();
                                    logs.Add(log);
                                    logSrv.Warn(log.Title.ToString());
                                    SetCache("importlogs", "OperateLogs", logs, false);
                                    string script = "try{window.showModalDialog('" + "SM/DTS/ImportOperateLog.aspx?needlog=false" + "',this,'dialogWidth:" + "540" + "px; dialogHeight:400px;status:no;help:no;center:yes " + "');}catch(e){MessageBoxAlert('" + this.GetGlobalResourceObject("UA", "ClientTip_Common_Information") + "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null,null);}";
                                    this.Page.ClientScript.RegisterClientScriptBlock(GetType(), "Prompt", script, true);
                                }
                                catch (Exception)
                                {
                                    // If generating or caching the fail log throws, the log is
                                    // still cached with whatever portraitUrl had reached (empty if
                                    // GenerateFailLog failed), and the same dialog script is
                                    // registered.
                                    if (log.VoucherName == "ProjectDTO")
                                    {
                                        log.Title = "项目";
                                    }
                                    SetCache("importlogs", "FileName", portraitUrl, false);
                                    List<OperateLogs> logs = new List<OperateLogs>();
                                    logs.Add(log);
                                    SetCache("importlogs", "OperateLogs", logs, false);
                                    string script = "try{window.showModalDialog('" + "SM/DTS/ImportOperateLog.aspx?needlog=false" + "',this,'dialogWidth:" + "540" + "px; dialogHeight:400px;status:no;help:no;center:yes " + "');}catch(e){MessageBoxAlert('" + this.GetGlobalResourceObject("UA", "ClientTip_Common_Information") + "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null,null);}";
                                    this.Page.ClientScript.RegisterClientScriptBlock(GetType(), "Prompt", script, true);
                                }
                                // The failure rows are already shown through the dialog, so the
                                // context still returns code "0".
                                return context;
                            }
                            // With no failure rows portraitUrl is still empty, so an empty
                            // FileName is cached and the dialog opens to show the successful
                            // result.
                            if (log.VoucherName == "ProjectDTO")
                            {
                                log.Title = "项目";
                            }
                            SetCache("importlogs", "FileName", portraitUrl, false);
                            List<OperateLogs> listlog = new List<OperateLogs>();
                            listlog.Add(log);
                            SetCache("importlogs", "OperateLogs", listlog, false);
                            string closescript = "try{window.showModalDialog('" + "SM/DTS/ImportOperateLog.aspx?needlog=false" + "',this,'dialogWidth:" + "540" + "px; dialogHeight:400px;status:no;help:no;center:yes " + "');}catch(e){MessageBoxAlert('" + this.GetGlobalResourceObject("UA", "ClientTip_Common_Information") + "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null,null);}";
                            this.Page.ClientScript.RegisterClientScriptBlock(GetType(), "Prompt", closescript, true);

                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // This catches everything the inner handlers leave out, such as missing query
                // keys, a missing article, a failed save, or an exception thrown inside
                // HandleException itself.
                string errorMsg = ExceptionHandlerEngine.GetMessage(ex);
                this.ClientScript.RegisterStartupScript(this.GetType(), "eee", "MessageBox.Alert('d','" + System.Web.HttpUtility.JavaScriptStringEncode(errorMsg) + "',ClickCancel);", true);
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }
        
        /// <summary>
        /// 处理异常
        /// </summary>
        /// <param name="str"></param>
        protected void HandleException(string str)
        {
            // Builds a log holding a single FailLogDTO with the message and caches it under the
            // same "importlogs"/"OperateLogs" key that BtnImport_Click uses.
            List<OperateLogs> listlog = new List<OperateLogs>();
            OperateLogs log = new OperateLogs();
            FailLogDTO faillog = new FailLogDTO();
            faillog.FailMsg = str;
            log.Add(faillog);
            // A missing Skin session entry makes ToString throw here, before anything is cached,
            // and the exception leaves the method.
            string skin = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"].ToString();
            listlog.Add(log);
            SetCache("importlogs", "OperateLogs", listlog, false);
            // A non-empty message is shown through Talert with the encoded message, the number 5
            // and the skin; an empty one opens the operation-log dialog instead.
            if (str.Length > 0)
            {
                js = "try{Talert('" + System.Web.HttpUtility.JavaScriptStringEncode(str) + "',5,\"" + System.Web.HttpUtility.JavaScriptStringEncode(skin) + "\");}catch(e){MessageBoxAlert('" + this.GetGlobalResourceObject("UA", "ClientTip_Common_Information") + "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null,null);}";
            }
            else
            {
                js = "try{window.showModalDialog('SM/DTS/ImportOperateLog.aspx?needlog=false',this,'dialogWidth:540px; dialogHeight:400px;status:no;help:no;center:yes ');}catch(e){MessageBoxAlert('" + this.GetGlobalResourceObject("UA", "ClientTip_Common_Information") + "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null,null);}";
            }
            // Runs js at once if the document has finished loading; otherwise it assigns
            // onreadystatechange, replacing any earlier handler, and runs js when readyState
            // reaches complete.
            string closescript = "if (document.readyState==\"complete\"){  " + js + "}else{    document.onreadystatechange = function(){if (document.readyState == \"complete\"){" + js + "}}}";
            this.Page.ClientScript.RegisterClientScriptBlock(GetType(), "Prompt", closescript, true);
        }  
    }
}
