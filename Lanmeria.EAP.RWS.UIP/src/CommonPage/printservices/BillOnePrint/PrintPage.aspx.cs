/*
 * Builds and serves the page that drives one print job for vouchers, reports, labels and related
 * print classes. Page_Load reads query parameters, fills missing voucher and template values from
 * each other or from the print service, and writes the results into client script variables. It
 * then picks a PrintTaskType from the print class, stores the matching PrintTaskMeta in PrintCache
 * and includes any script files registered for the voucher name. Page_LoadComplete pushes the
 * Base64 config text that Page_Load read into the "_configinf" element, so Load must run first.
 * The Ajax methods mostly pass through to one PrintCoreApi; GetBillOneTask can also build a task
 * in the background and let the client poll for it by task id.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.Remoting.Messaging;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Web;
using System.Dynamic;

using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WPS.Interface;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Report.Interface;
using Ufida.T.EAP.Report.Utils;
using Ufida.T.EAP.Print.Utils;
using Ufida.T.EAP.Print.Print4NetPages;
using Ufida.T.EAP.Print.Controller;
using Ufida.T.EAP.Print.Controller.Core;
using Ufida.T.EAP.Utils;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.AppBase;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct;

using Aggrid4NetControls;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using Ufida.T.EAP.Report.DTO;
using AjaxPro;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.Voucher4Net.VoucherWebComponent;
using Ufida.T.EAP.Voucher4Net.Interface;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices.BillOnePrint
{
    /// <summary>
    /// Exposes every [AjaxMethod] below to client script under the "PrintPage" namespace; the type
    /// is registered for AjaxPro at the start of Page_Load.
    /// </summary>
    [AjaxNamespace("PrintPage")]
    public class PrintPage : PageAspx
    {
        /// <summary>
        /// Each service is resolved once, when a page instance is constructed, and kept for the
        /// life of that instance.
        /// </summary>
        private IPrintService printService = ServiceFactory.getService() as IPrintService;
        private IVoucherService vouService = ServiceFactory.getService() as IVoucherService;
        private IReportPrint reportprintService = ServiceFactory.getService() as IReportPrint;
        private IReportService reportservice = ServiceFactory.getService() as IReportService;
        private IInventoryService inventoryService = ServiceFactory.getService() as IInventoryService;
        private IFieldAuthService fieldAuthService = (IFieldAuthService)ServiceFactory.getService();
        private IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();
        private IBack back = (IBack)ServiceFactory.getService();
        /// <summary>
        /// One static logger is shared by all page instances, including the background task build
        /// in GetBillOneTask.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("PrintSession");

        /// <summary>
        /// Empty override: this page adds no controls before Load.
        /// </summary>
        protected override void Page_PreLoad()
        {
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // _configinf is filled in Page_Load, which ASP.NET runs before LoadComplete; the
            // Base64 text replaces the content of the element with id "_configinf".
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "_configinf",
                    Text = this._configinf,
                }
            );
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Most Ajax methods delegate to coreApi, one instance per page object.
        /// </summary>
        private BillOnePrintTask _billOneTask = new BillOnePrintTask();
        PrintCoreApi coreApi = new PrintCoreApi();
        /// <summary>
        /// Holds config.inf as Base64 between Page_Load and Page_LoadComplete; it stays empty until
        /// Page_Load runs.
        /// </summary>
        public string _configinf = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            string templateid = string.Empty;
            // This default is overwritten by the parameter read below, which gives an empty string
            // when "barcodetypeisqr" is absent.
            string barCodeTypeIsQR = "0";
            string vouchername = string.Empty;
            string printDirName = string.Empty;
            string printclass = string.Empty;
            string controllerName = string.Empty;
            PrintTaskType printTaskType = PrintTaskType.BillTask;
            string actionType = string.Empty;
            PrintTaskMeta printTaskMeta = null;

            string async = "0";
            string from_by = string.Empty;
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(PrintPage));
            var user = TPContext.Current.User as UserInfo;
            // Each query value is normalised so that a missing or empty parameter becomes
            // string.Empty rather than null, which the IsNullOrEmpty tests below rely on.
            actionType = string.IsNullOrEmpty(HttpGetter.GetString("action")) ? string.Empty : HttpGetter.GetString("action");
            printclass = string.IsNullOrEmpty(HttpGetter.GetString("printclass")) ? string.Empty : HttpGetter.GetString("printclass");
            templateid = string.IsNullOrEmpty(HttpGetter.GetString("templateid")) ? string.Empty : HttpGetter.GetString("templateid");
            vouchername = string.IsNullOrEmpty(HttpGetter.GetString("vouchername")) ? string.Empty : HttpGetter.GetString("vouchername");
            barCodeTypeIsQR = string.IsNullOrEmpty(HttpGetter.GetString("barcodetypeisqr")) ? string.Empty : HttpGetter.GetString("barcodetypeisqr");
            string taskSessionID = string.IsNullOrEmpty(HttpGetter.GetString("tasksessionid")) ? string.Empty : HttpGetter.GetString("tasksessionid");
            printDirName = string.IsNullOrEmpty(HttpGetter.GetString("printDirName")) ? string.Empty : HttpGetter.GetString("printDirName");
            controllerName = string.IsNullOrEmpty(HttpGetter.GetString("controllerName")) ? string.Empty : HttpGetter.GetString("controllerName");//通过外部传参获取打印类名，比如：Ext_AA_InvTransAction_ControllerSub
            from_by = string.IsNullOrEmpty(HttpGetter.GetString("FromBy")) ? string.Empty : HttpGetter.GetString("FromBy");
 
            // Reads the file as raw bytes and Base64-encodes it so that the content can be placed
            // into the page text unchanged; a missing file throws and stops the load.
            byte[] inputbytes =System.IO.File.ReadAllBytes(System.Web.HttpContext.Current.Server.MapPath("~/") + "download\\thirdparty\\config.inf");
            this._configinf = System.Convert.ToBase64String(inputbytes);
            // The session id is written into script without HTML encoding, unlike the query values
            // further down.
            AddJs2Head("<script language='javascript'>var p_aspsessionid='" + this.Session.SessionID + "';</script>");
            // A value of "1" forces printclass to "BarCode". That lowercases to "barcode", which
            // no case in the switch below names, so without "pagefromtemplate" printTaskMeta stays
            // null.
            if (!string.IsNullOrEmpty(barCodeTypeIsQR) && barCodeTypeIsQR == "1")
            {
                printclass = "BarCode";
            }
            // Each of vouchername and printDirName fills in for the other when only one is given;
            // if both are empty, both stay empty.
            if (string.IsNullOrEmpty(vouchername))
            {
                vouchername = printDirName;
            }
            else if (string.IsNullOrEmpty(printDirName))
            {
                printDirName = vouchername;
            }
            // Stored even when empty, so a request without "tasksessionid" clears any id left in
            // session by an earlier request.
            TPContext.Current.Session["req_tasksessionid"] = taskSessionID;
            // A default template is looked up only for a signed-in user with a voucher name and no
            // explicit template. Calls from the print center pass an extra SQL condition that
            // restricts the lookup to rows whose islocked is null.
            if (user != null && !string.IsNullOrEmpty(vouchername) && string.IsNullOrEmpty(templateid))
            {
                if (this.IsFromPrintCenter())
                {
                    templateid = this.printService.GetDefaultTemplateId(user.UserID, vouchername, printclass, " and islocked is  null ");
                }
                else
                {
                    templateid = this.printService.GetDefaultTemplateId(user.UserID, vouchername, printclass);
                }

            }
            if (string.IsNullOrEmpty(vouchername) && !string.IsNullOrEmpty(templateid))
            {
                // A template id may carry extra parts after '|'; only the part before the first
                // '|' is used for the lookup, e.g. "12|A" looks up "12".
                vouchername = this.printService.GetVoucherNameByTemplateID(templateid.Split('|')[0]);
            }
            string ts = string.Empty;
            if (!string.IsNullOrEmpty(templateid))
            {
                // The template timestamp goes to the client as p_templatets.
                ts = this.printService.GetTemplateTs(templateid);
            }
            if (!string.IsNullOrEmpty(taskSessionID))
            {
                AddJs2Head("<script language='javascript'>var p_tasksessionid='" + HttpInterceptor.HtmlEncode(taskSessionID) + "';</script>");
            }
            // A non-empty "templateidlist" in session overrides the print class from the query
            // string, so the page prints a list of report templates whatever printclass said.
            if (TPContext.Current.Session["templateidlist"] != null && System.Convert.ToString(TPContext.Current.Session["templateidlist"]) != string.Empty)
            {
                printclass = "reporttemplatelist";
                printTaskType = PrintTaskType.ReportTemplateListTask;
                string templateidlist = System.Convert.ToString(TPContext.Current.Session["templateidlist"]);
                TReportPrintCtrl ctrl = new TReportPrintCtrl(vouchername);
                // The list is passed through RemoveNullData4GLZhangBu and written back to session,
                // so later requests see the filtered list; user is dereferenced here, so this
                // branch needs a signed-in user.
                templateidlist = ctrl.RemoveNullData4GLZhangBu(templateidlist, user.UserID, taskSessionID);
                TPContext.Current.Session["templateidlist"] = templateidlist;
                // p_templateidandcode is the first comma-separated entry, e.g. "a,b,c" gives "a".
                AddJs2Head("<script language='javascript'>var p_templateids='" + HttpInterceptor.HtmlEncode(templateidlist) + "';var p_templateidandcode='" + HttpInterceptor.HtmlEncode(templateidlist.Split(',')[0]) + "';</script>");
            }
            // The main set of client variables; every value from the request is HTML-encoded
            // before being placed in the quoted script strings. user.UserID is read without a null
            // check, so the page needs a signed-in user.
            AddJs2Head("<script language='javascript'>var p_vouchername='" + HttpInterceptor.HtmlEncode(vouchername) + "'; var p_printdirname='" + HttpInterceptor.HtmlEncode(printDirName) + "'; var p_userid='" + user.UserID + "';"
                    + "var p_templateid='" + HttpInterceptor.HtmlEncode(templateid) + "'; var p_templatets='" + HttpInterceptor.HtmlEncode(ts) + "';"
                    + "var p_action='" + HttpInterceptor.HtmlEncode(actionType) + "';var p_barcodetypeisqr='" + HttpInterceptor.HtmlEncode(barCodeTypeIsQR) + "';var p_printclass='" + HttpInterceptor.HtmlEncode(printclass) + "';var p_from_by='" + HttpInterceptor.HtmlEncode(from_by) + "';</script>");
            // When "pagefromtemplate" is present, the print class switch is skipped: the cached
            // "printDataDtoList" is cleared and a SetPrintTemplateTask is prepared, and no
            // operation log entry is written.
            if (!string.IsNullOrEmpty(HttpGetter.GetString("pagefromtemplate")))
            {
                TPrintCtrl.SetByCache("printDataDtoList", null);
                printTaskType = PrintTaskType.SetPrintTemplateTask;
                printTaskMeta = new PrintTaskMeta(printclass, actionType, printDirName, vouchername, templateid, taskSessionID, printTaskType);
            }
            else
            {
                // The comparison is case-insensitive through ToLower; each branch sets the task
                // type, and every branch except "barcodeprint", "archiveslist" and the default
                // also builds a PrintTaskMeta.
                switch (printclass.ToLower())
                {
                    case "voucher":
                    case "voucherlist":
                        // Only print directories listed in AsyncVoucher switch the client to
                        // asynchronous task building through p_async.
                        if (AsyncVoucher.Contains(printDirName.ToLower()))
                        {
                            async = "1";
                            AddJs2Head("<script language='javascript'>var p_async='" + HttpInterceptor.HtmlEncode(async) + "';</script>");
                        }
                        printTaskType = PrintTaskType.BillTask;
                        printTaskMeta = new PrintTaskMeta(printclass, actionType, printDirName, vouchername, templateid, taskSessionID, printTaskType);
                        break;
                    case "reporttemplate":
                        // Contains tests a substring of the comma-joined text, so a printDirName
                        // that is any part of a listed name also matches, e.g. "GL_GLSumRpt" or
                        // just "GLSumRpt".
                        if ("GL_GLDetailRpt,GL_AuxGLDetailRpt,ARAP_PartnersAccountRpt,GL_GLSumRpt".Contains(printDirName))
                        {
                            async = "1";
                            AddJs2Head("<script language='javascript'>var p_async='" + HttpInterceptor.HtmlEncode(async) + "';</script>");
                        }
                        printTaskType = PrintTaskType.ReportTemplateTask;
                        printTaskMeta = new PrintTaskMeta(printclass, actionType, printDirName, vouchername, templateid, taskSessionID, printTaskType);
                        break;
                    case "reporttemplatelist":
                        printTaskType = PrintTaskType.ReportTemplateListTask;
                        printTaskMeta = new PrintTaskMeta(printclass, actionType, printDirName, vouchername, templateid, taskSessionID, printTaskType);
                        break;
                    case "busreportdis":
                        printTaskType = PrintTaskType.BusReportDisTask;
                        printTaskMeta = new PrintTaskMeta(printclass, actionType, printDirName, vouchername, templateid, taskSessionID, printTaskType);
                        break;
                    case "voucherlabelprint":
                        printTaskType = PrintTaskType.VoucherLabelTask;
                        printTaskMeta = new PrintTaskMeta(printclass, actionType, printDirName, vouchername, templateid, taskSessionID, printTaskType);
                        break;
                    case "labelprint":
                        printTaskType = PrintTaskType.LabelTask;
                        printTaskMeta = new PrintTaskMeta(printclass, actionType, printDirName, vouchername, templateid, taskSessionID, printTaskType);
                        break;
                    case "barcodeprint":
                        printTaskType = PrintTaskType.BarCodeTask;
                        // No PrintTaskMeta is built here, so null is stored in PrintCache for this
                        // class.
                        break;
                    case "archiveslist":
                        printTaskType = PrintTaskType.ArchivesListTask;
                        break;
                    case "reportlabelprint":
                        printTaskType = PrintTaskType.ReportLabelTask;
                        printTaskMeta = new PrintTaskMeta(printclass, actionType, printDirName, vouchername, templateid, taskSessionID, printTaskType);
                        break;
                    default:
                        break;

                }

                // Operation log entries are written only for voucher and voucher list printing;
                // each action maps to one of three fixed operation labels, and unknown actions log
                // nothing.
                if (printclass.ToLower() == "voucher" || printclass.ToLower() == "voucherlist")
                {
                    switch (actionType.ToLower())
                    {
                        case "print":
                            coreApi.WriteOptLog("打印查看", vouchername);
                            break;
                        case "printpreview":
                        case "preview":
                        case "voucherprint":
                            coreApi.WriteOptLog("预览", vouchername);
                            break;
                        case "export":
                            coreApi.WriteOptLog("导出", vouchername);
                            break;
                    }
                }
            }
            // Stored even when null, replacing any task meta cached earlier in this print session.
            PrintCache.PrintSessionCache["printtask"] = printTaskMeta;
            string name = (vouchername ?? printDirName);
            if (!string.IsNullOrEmpty(name))
            {
                // Looks up script files registered under the name and includes each one as a
                // client script, with its Src taken relative to three directory levels up; the key
                // "myjs" plus the path keeps the same file from being included twice.
                AppManager.Web["Ufida.T.EAP.Print.Web.ScriptFile/" + name].Invoke(es =>
                {
                    foreach (var n in es.Children)
                    {
                        string src = "../../../" + n.Src;
                        this.Page.ClientScript.RegisterClientScriptInclude(GetType(), "myjs" + src, src);

                    }
                });
            }

        }

        /// <summary>
        /// Returns the template list for the voucher and print class, as built by coreApi.
        /// </summary>
        [AjaxMethod]
        public string GetPrintTemplateList(string vouchername, string PrintClass)
        {
            return coreApi.GetPrintTemplateList(vouchername, PrintClass);
        }

        [AjaxMethod]
        public TransParam GetDefaultTransParam()
        {
            return coreApi.GetDefaultTransParam();
        }

        /// <summary>
        /// Replaces every "&amp;T" with a full-width ampersand followed by T, e.g. "A&amp;T"
        /// becomes "A＆T"; null or empty input gives string.Empty.
        /// </summary>
        private static string HandleSpecialCharacter(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }
            else
            {
                source = source.Replace("&T", "＆T");
                return source;
            }
        }

        /// <summary>
        /// 将形如"\\u0633\\u0648\\u0645"的转换成unicode字符串
        /// </summary>
        private static string HexUnicode2String(string source)
        {
            //首先替换字符串中的"\"自表达字符
            string srcStep1 = new Regex(@"\\\\u005c", RegexOptions.IgnoreCase | RegexOptions.Compiled).Replace(source, x => string.Empty + @"\\");
            //再替换Unicode
            string srcStep2 = new Regex(@"\\\\u([0-9A-F]{4})", RegexOptions.IgnoreCase | RegexOptions.Compiled).Replace(srcStep1, x => string.Empty + Convert.ToChar(Convert.ToUInt16(x.Result("$1"), 16)));
            return srcStep2;
        }
        /// <summary>
        /// 将形如"&#32791"的转换成unicode字符串
        /// </summary>
        private static string DecUnicode2String(string source)
        {
            // Matches "&#" followed by exactly five decimal digits and no semicolon, e.g.
            // "&#32791" becomes the character with code 32791; a following ';' stays in the text,
            // four-digit forms are not matched, and a value above 65535 (e.g. "&#99999") makes
            // ToUInt16 throw OverflowException.
            return new Regex(@"&#([0-9]{5})", RegexOptions.IgnoreCase | RegexOptions.Compiled).Replace(source, x => string.Empty + Convert.ToChar(Convert.ToUInt16(x.Result("$1"))));
        }

        /// <summary>
        /// With Async other than "1" the task string is built inline. Otherwise the first call (no
        /// TaskID) starts a background build and returns "PEDDING:" plus a new GUID, and later
        /// calls with that TaskID poll the result file. The reply is the built task, "PEDDING:"
        /// while no file exists yet, or a string starting with "ERR:". Except for the pending and
        /// error replies, the result is passed through HexUnicode2String unless
        /// coreApi.IsTransUnicode() is true.
        /// </summary>
        [AjaxMethod]
        public string GetBillOneTask(TransParam tparam)
        {
            // The application path and physical root are saved in session before any task is
            // built, on both the inline and the background route.
            TPContext.Current.Session["ApplicationPath"] = System.Web.HttpContext.Current.Request.ApplicationPath;
            TPContext.Current.Session["RootPath"] = System.Web.HttpContext.Current.Server.MapPath("~");
            // Tasks built through this page are always marked as not cloud printing.
            tparam.IsCloudPrint = false;
            string taskstring = string.Empty;
            if (tparam.Async == "1")
            {
                string taskid = tparam.TaskID;
                // Distributed storage through ReportFileService is used only for the
                // ReportTemplate and BusReportDis classes, compared case-sensitively, and only
                // when ReportUtility.Distrubuted() is true; every other task is written to a local
                // file.
                var distributed = (tparam.PrintClass.Equals("ReportTemplate") || tparam.PrintClass.Equals("BusReportDis"))
                                    && ReportUtility.Distrubuted();
                if (string.IsNullOrEmpty(tparam.TaskID))
                {
                    var sessiontaskid = Guid.NewGuid();
                    taskid = sessiontaskid.ToString();
                    tparam.TaskID = taskid;

                    var sessionKeyName = string.Format("PrintTaskData.{0}", taskid);
                    // The local directory is created even when distributed storage will be used.
                    var taskDataDirectory = System.Web.HttpContext.Current.Server.MapPath("~/") + "printtaskdata\\";
                    if (!Directory.Exists(taskDataDirectory))
                    {
                        Directory.CreateDirectory(taskDataDirectory);
                    }
                    // The distributed path is a relative key under the "Report/Print" area; the
                    // local path is absolute.
                    var taskFilePath = distributed
                                       ? string.Format("printtaskdata/{0}.json", taskid)
                                       : string.Format("{0}\\{1}.json", taskDataDirectory, taskid);

                    // The session maps the task id to its file path; polling finds the task only
                    // through this entry, so a poll from another session is answered with the "no
                    // such task" error.
                    TPContext.Current.Session[sessionKeyName] = taskFilePath;

                    var user = (UserInfo)TPContext.Current.User;
                    // The session-id value and the user are captured on the request thread and set
                    // again inside the background delegate, which rebuilds the session with
                    // "UserInfo" and "dsName" so that coreApi works under the same user and data
                    // source.
                    var sessionid = CallContext.GetData("c_u_i_d") as string;

                    Ufida.T.EAP.Aop.ServiceFactory.Async(() =>
                    {
                        try
                        {
                            CallContext.SetData("c_u_i_d", sessionid);
                            var session = Ufida.T.EAP.Aop.Session.SessionManager.getSession();
                            session.setAttribute("UserInfo", user);
                            session.setAttribute("dsName", user.DataSource);

                            // The written file is what marks the task as finished; the poll branch
                            // below reads it.
                            string result = coreApi.GetBillOneTask(tparam, null);
                            if (distributed)
                            {
                                ReportFileService.Write(taskFilePath, result, "Report/Print");
                            }
                            else
                            {
                                File.WriteAllText(taskFilePath, result);
                            }
                        }
                        catch (Exception ex)
                        {
                            // On failure an "ERR:" marker is written to the same file, so the next
                            // poll returns an error instead of staying pending.
                            log.Error("GetBillOneTaskAsync error." + ex.Message);
                            try
                            {
                                if (distributed)
                                {
                                    ReportFileService.Write(taskFilePath, "ERR:Build task error.", "Report/Print");
                                }
                                else
                                {
                                    File.WriteAllText(taskFilePath, "ERR:Build task error.");
                                }
                            }
                            catch (Exception writeEx)
                            {
                                log.Error("GetBillOneTaskAsync write error file failed." + writeEx.Message);
                            }
                        }
                    });
                    // The caller must call again with this TaskID set and Async "1" to collect the
                    // result.
                    return "PEDDING:" + taskid;
                }
                else
                {
                    var sessionKeyName = string.Format("PrintTaskData.{0}", taskid);
                    // The id is unknown to this session, either because it was never issued here
                    // or because the session was replaced.
                    if (TPContext.Current.Session[sessionKeyName] == null)
                    {
                        return "ERR:不存在的任务";
                    }

                    var taskFilePath = TPContext.Current.Session[sessionKeyName].ToString();
                    if (distributed)
                    {
                        // The file exists only once the background build has finished, or failed
                        // and written its "ERR:" marker.
                        if (ReportFileService.Exists(taskFilePath, "Report/Print"))
                        {
                            try
                            {
                                using (var stream = ReportFileService.Read(taskFilePath, "Report/Print"))
                                {
                                    using (var reader = new StreamReader(stream))
                                    {
                                        taskstring = reader.ReadToEnd();
                                    }
                                    // The file is deleted after reading, so each result is handed
                                    // out once; a later poll with the same id finds no file and
                                    // gets the pending reply again.
                                    ReportFileService.Delete(taskFilePath, "Report/Print");
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error(
                                    string.Format("GetBillOneTask Async : read task file error. file:{0}, err:{1}",
                                                  taskFilePath, ex.Message));
                                return "ERR:Read task file error.";
                            }
                        }
                        else
                        {
                            // Not finished yet; the client keeps polling with the same id.
                            return "PEDDING:" + taskid;
                        }
                    }
                    else
                    {
                        if (File.Exists(taskFilePath))
                        {
                            try
                            {
                                taskstring = File.ReadAllText(taskFilePath);
                                // As on the distributed route, the file is removed after one
                                // successful read.
                                File.Delete(taskFilePath);
                            }
                            catch (Exception ex)
                            {
                                log.Error(string.Format("GetBillOneTask Async : read task file error. file:{0}, err:{1}",
                                                        taskFilePath, ex.Message));
                                return "ERR:Read task file error.";
                            }
                        }
                        else
                        {
                            return "PEDDING:" + taskid;
                        }
                    }
                }
            }
            else
            {
                taskstring = coreApi.GetBillOneTask(tparam, null);
            }

            // When the core API does not handle Unicode itself, escaped sequences in the task
            // string are turned back into characters here.
            if (!coreApi.IsTransUnicode())
            {
                taskstring = HexUnicode2String(taskstring);
            }
            return taskstring;
        }

        /// <summary>
        /// Also called directly from Page_Load to choose the default-template lookup.
        /// </summary>
        [AjaxMethod]
        public bool IsFromPrintCenter()
        {
            return coreApi.IsFromPrintCenter();
        }

        /// <summary>
        /// The printer name arrives Base64-encoded from the client and is decoded before it is
        /// stored.
        /// </summary>
        [AjaxMethod]
        public void SetSystemDefPrinter(string defprinter)
        {
            string printer_Decode = RequestInterceptor.Base64Decode(defprinter);
            coreApi.SetSystemDefPrinter(printer_Decode);
        }

        /// <summary>
        /// The printer list is Base64-decoded before being passed on, in the same way as the
        /// default printer.
        /// </summary>
        [AjaxMethod]
        public void SetSystemPrinterList(string printerlist)
        {
            string printerlist_Decode = RequestInterceptor.Base64Decode(printerlist);
            coreApi.SetSystemPrinterList(printerlist_Decode);
        }

        /// <summary>
        /// 获取当前用户所在账套的名称
        /// </summary>
        /// <returns>账套名称</returns>        
        [AjaxMethod]
        public string GetDsName()
        {
            return coreApi.GetDsName();
        }

        #region ajax
        [AjaxMethod]
        public string GetTs(string TemplateID)
        {
            return coreApi.GetTs(TemplateID);
        }
        [AjaxMethod]
        public bool GetDisplayMoreOper(string VoucherName)
        {
            return coreApi.GetDisplayMoreOper(VoucherName);
        }
        [AjaxMethod]
        public string GetInvoiceListXMLStyle()
        {
            return coreApi.GetInvoiceListXMLStyle();
        }
        [AjaxMethod]
        public string GetInvoiceListXMLData()
        {
            return coreApi.GetInvoiceListXMLData();
        }
        [AjaxMethod]
        public string GetReportAutonum()
        {
            return coreApi.GetReportAutonum();
        }

        [AjaxMethod]
        public object GetPrintBusSetting(string vouchername)
        {
            return coreApi.GetPrintBusSetting(vouchername);
        }

        [AjaxMethod]
        public object GetPrintSettingWithPrinter(string vouchername, string templateid, string printclass, string printer)
        {
            return coreApi.GetPrintSettingWithPrinter(vouchername, templateid, printclass, printer);
        }

        [AjaxMethod]
        public void SetPrintBussetting(string voucherName, string setingstr)
        {
            coreApi.SetPrintBussetting(voucherName, setingstr);
        }

        [AjaxMethod]
        public object GetPrintSetting(string vouchername, string templateid, string printclass)
        {
            return coreApi.GetPrintSetting(vouchername, templateid, printclass);
        }

        [AjaxMethod]
        public object GetPrintparameter()
        {
            return coreApi.GetPrintparameter();
        }

        [AjaxMethod]
        public void ClearPrintSetSession(string templateid, string voucherName, string printclass)
        {
            coreApi.ClearPrintSetSession(templateid, voucherName, printclass);
        }

        [AjaxMethod]
        public void SaveprintsettingDB(string templateid, string voucherName, string printsetstr, string jsonstr, string printclass)
        {

            coreApi.SaveprintsettingDB(templateid, voucherName, printsetstr, jsonstr, printclass);
        }

        /// <summary>
        /// 获取打印偏移量
        /// </summary>
        /// <param name="templateid">模板ID</param>
        /// <returns>xml格式的偏移量</returns>
        [AjaxMethod]
        public string GetPrintOffset(string templateid)
        {
            // The offsets are returned as XML text for the template.
            return coreApi.GetPrintOffset(templateid);
        }

        /// <summary>
        /// 设置打印偏移量
        /// </summary>
        /// <param name="templateid">模板ID</param>
        /// <param name="hooffset">水平偏移量</param>
        /// <param name="veoffset">垂直偏移量</param>        
        [AjaxMethod]
        public void SetPrintOffset(string templateid, string hooffset, string veoffset)
        {
            coreApi.SetPrintOffset(templateid, hooffset, veoffset);
        }

        [AjaxMethod]
        public void LoadReportDisplayCurrnetData(string templateid, string ReportName, string printclass, string taskSessionID)
        {
            coreApi.LoadReportDisplayCurrnetData(templateid, ReportName, printclass, taskSessionID);
        }

		[AjaxMethod]
		public string GetReportTemplateJS(string reportName)
		{
			return coreApi.GetReportTemplateJS(reportName);
		}

        [AjaxMethod]
        public void SetReportColWidth(string val)
        {
            coreApi.SetReportColWidth(val);
        }
        [AjaxMethod]
        public bool GetIsPrintCurrFilter(string dirname)
        {
            return this.coreApi.GetIsPrintCurrFilter(dirname);
        }

        [AjaxMethod]
        public String GetDirDynProByName(String dirName)
        {
            return coreApi.GetDirDynProByName(dirName);
        }

        [AjaxMethod]
        public void SetDirDynProByName(String dirName, string dynPro)
        {
            this.coreApi.SetDirDynProByName(dirName, dynPro);
        }
        #region  打印次数相关

        /// <summary>
        /// 获取单据的最大打印次数
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <returns>单据的最大打印次数</returns>
        [AjaxMethod]
        public string GetMaxPrintCount(string voucherName)
        {
            return this.coreApi.GetMaxPrintCount(voucherName);
        }

        /// <summary>
        /// 获取指定单据某张单子的打印次数
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <param name="dtoId">单据id</param>
        /// <returns>已打印次数 | 剩余打印次数</returns>
        [AjaxMethod]
        public string GetPrintCount(string voucherName, string dtoId)
        {
            return this.coreApi.GetPrintCount(voucherName, dtoId);
        }

        /// <summary>
        /// 更新指定的打印次数
        /// </summary> 
        /// <param name="voucherName">单据名称</param>
        /// <param name="dtoId">单据ID</param>
        /// <param name="nCount">需要更新的打印次数</param>
        [AjaxMethod]
        public void UpdatePrintCount(string voucherName, string dtoId, int nCount)
        {
            this.coreApi.UpdatePrintCount(voucherName, dtoId, nCount);
        }

        /// <summary>
        /// 批量更新打印次数
        /// </summary>
        /// <param name="printinfo">传入的打印信息（依次为单据名称;单据ID;更新的打印次数||...）</param>
        /// <returns>"0成功 | printstring 可打印的打印信息"</returns>
        [AjaxMethod]
        public string BatchUpdatePrintCount(string printinfo)
        {
            return this.coreApi.BatchUpdatePrintCount(printinfo);
        }

        /// <summary>
        /// 批量检查打印次数
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <param name="printInfo">传入的打印信息（依次为单据ID;更新的打印次数||...）</param>
        /// <returns>true 成功 | printstring 可打印的打印信息</returns>
        [AjaxMethod]
        public object CheckPrintCount(string voucherName, string printInfo)
        {
            return this.coreApi.CheckPrintCount(voucherName, printInfo);
        }

        /// <summary>
        /// 检查打印次数缓存
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <param name="printInfo">需要更新次数的打印信息（依次为单据ID;更新的打印次数||...）</param>
        [AjaxMethod]
        public bool CheckPrintCache(string voucherName, string printInfo)
        {
            return this.coreApi.CheckPrintCache(voucherName, printInfo);
        }

        /// <summary>
        /// 异步更新打印次数
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <param name="printInfo">打印信息（依次为单据ID;更新的打印次数||...）</param>
        [AjaxMethod]
        public void UpdatePrintCountAsync(string voucherName, string printInfo)
        {
            this.coreApi.UpdatePrintCountAsync(voucherName, printInfo);
        }
        #endregion
        #endregion

        /// <summary>
        /// The print service is resolved fresh for each call instead of using the printService
        /// field.
        /// </summary>
        [AjaxMethod]
        public bool CheckLocalPrint()
        {
            IPrintService service = ServiceFactory.getService<IPrintService>();
            return service.CheckLocalPrint();
        }

        [AjaxMethod]
        public bool HasBusSetUpForVoucherLabel(string voucherName)
        {
            IPrintService service = ServiceFactory.getService<IPrintService>();
            return service.HasBusSetUpForVoucherLabel(voucherName);
        }
        /// <summary>
        /// Registers the block as a startup script; the key includes the script text, so an
        /// identical block is emitted only once per page, while different blocks are all emitted.
        /// </summary>
        private void AddJs2Head(string js)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PrintPage" + js, js);
        }

        /// <summary>
        /// Entries are stored in lower case because Page_Load compares them with
        /// printDirName.ToLower().
        /// </summary>
        static List<string> AsyncVoucher = new List<string>
        {
            "CheckVoucher".ToLower(),
        };

    }
}
