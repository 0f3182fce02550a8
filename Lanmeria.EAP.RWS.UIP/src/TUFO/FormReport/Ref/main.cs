/*
 * Prepares the main pane of a report reference window that drives a cell control in the page.
 * Page_Load picks one of two paths by IsTplusBrowser. Both paths set script paths and toggle
 * fields, register the class for Ajax, and read InfoId and formulaName. When InfoId is a valid
 * GUID, they build clientScript for a template or a report, depending on CurrentOperatorType. The
 * generated script calls Download back through the Refmain Ajax namespace to fetch the stored
 * format as Base64 and opens it in the control. The non-browser path emits awaited calls wrapped
 * in an async function. Page_LoadComplete then writes the fields and several resource texts into
 * the page.
 */
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.TUFO.FormReport.UIP;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using System;
using System.Web;
using AjaxPro;
using Ufida.T.EAP.Print.Utils;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using System.Text;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.Ref
{
    [AjaxNamespace("Refmain")]
    public class main : FormReportControlerBase
    {
        /// <summary>
        /// Set when the instance is created. The same PageCommon.GetCellName value is also placed
        /// into the generated getElementById call.
        /// </summary>
        protected string cellName = PageCommon.GetCellName();
        protected string InfoId = string.Empty;
        protected string Code = string.Empty;
        protected string clientScript = string.Empty;
        protected string formulaName = string.Empty;

        //路径
        protected string refWindowbaseJsPath = string.Empty;
        protected string mainJsPath = string.Empty;
        protected string billOneJsPath = string.Empty;
        protected string billOneHelperJsPath = string.Empty;
        protected string onload = string.Empty;

        /// <summary>
        /// Both services are resolved once per page instance with 'as' casts, which yield null if
        /// the returned object lacks the interface.
        /// </summary>
        IReportInterface reportService = ServiceFactory.getService() as IReportInterface;
        ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;

        /// <summary>
        /// style sizes the control's container. The close pairs are set to JavaScript comment
        /// delimiters in one branch of InitRelyJs, and the other pair stays empty.
        /// </summary>
        protected string style = string.Empty;
        protected string close_left = string.Empty;
        protected string close_right = string.Empty;
        protected string close_left_old = string.Empty;
        protected string close_right_old = string.Empty;
        
        protected override void Page_PreLoad()
        {
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Resource texts are looked up at this point and replace Ids that spell out the lookup
            // expressions literally.
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8012\")", Text = GetGlobalResourceObject("Voucher", "Voucher8012") });
            context.AddResults(new ReplaceTextResult() { Id = "GetResourceName(\"FPTitle051\")", Text = GetResourceName("FPTitle051") });
            context.AddResults(new ReplaceTextResult() { Id = "GetResourceName(\"FP0095\")", Text = GetResourceName("FP0095") });

            context.AddResults(new ReplaceTextResult() { Id = "cellName", Text = cellName });
            context.AddResults(new ReplaceTextResult() { Id = "billOneJsPath", Text = billOneJsPath });
            context.AddResults(new ReplaceTextResult() { Id = "billOneHelperJsPath", Text = billOneHelperJsPath });
            context.AddResults(new ReplaceTextResult() { Id = "onload", Text = onload });
            context.AddResults(new ReplaceTextResult() { Id = "OperateTypeParaName", Text = OperateTypeParaName });

            context.AddResults(new ReplaceTextResult() { Id = "base.CurrentOperatorType.ToString()", Text = base.CurrentOperatorType.ToString() });

            context.AddResults(new ReplaceTextResult() { Id = "base.CurrentSubSys.ToString()", Text = base.CurrentSubSys.ToString() });
            context.AddResults(new ReplaceTextResult() { Id = "refWindowbaseJsPath", Text = refWindowbaseJsPath });
            // clientScript is empty unless LoadData or LoadData_New accepted InfoId as a GUID.
            context.AddResults(new ReplaceTextResult() { Id = "clientScript", Text = clientScript });
            // InfoId comes from the query string and is escaped before it goes into script, as is
            // Code. clientScript is written as it is.
            context.AddResults(new ReplaceTextResult() { Id = "InfoId", Text = HttpUtility.JavaScriptStringEncode(InfoId) });
            context.AddResults(new ReplaceTextResult() { Id = "Code", Text = HttpUtility.JavaScriptStringEncode(Code) });
            context.AddResults(new ReplaceTextResult() { Id = "formulaName", Text = HttpUtility.JavaScriptStringEncode(formulaName) });
            context.AddResults(new ReplaceTextResult() { Id = "style", Text = style });
            context.AddResults(new ReplaceTextResult() { Id = "close_left", Text = close_left });
            context.AddResults(new ReplaceTextResult() { Id = "close_right", Text = close_right });
            context.AddResults(new ReplaceTextResult() { Id = "close_left_old", Text = close_left_old });
            context.AddResults(new ReplaceTextResult() { Id = "close_right_old", Text = close_right_old });
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// The branch decides which generated script style is used: inside the T+ browser the
        /// synchronous form, elsewhere the awaited form.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //如果是浏览器打印
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                Page_Load_Old(sender, e);
            }
            else{
                Page_Load_New(sender, e);
            }
        }
        /// <summary>
        /// Runs inside the T+ browser. It differs from Page_Load_New only in calling LoadData,
        /// which emits synchronous FD calls.
        /// </summary>
        protected void Page_Load_Old(object sender, EventArgs e)
        {
            if (CurrentUser == null)
            {
                HandleException();
            }
            InitRelyJs();
            InitAjax();
            InitForm();
            LoadData();
        }

        /// <summary>
        /// Runs outside the T+ browser, where LoadData_New emits awaited FDMore calls.
        /// </summary>
        protected void Page_Load_New(object sender, EventArgs e)
        {
            if (CurrentUser == null)
            {
                HandleException();
            }
            InitRelyJs();
            InitAjax();
            InitForm();
            LoadData_New();
        }

        /// <summary>
        /// 如果是浏览器打印的则路径为新url
        /// </summary>
        private void InitRelyJs()
        {
            // In the T+ browser, the billOne and onload paths are left empty and the container is
            // sized to zero. close_left and close_right become comment delimiters, while the _old
            // pair stays empty. The other branch reverses that pairing.
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                this.refWindowbaseJsPath = "../js/RefWindowbase.js";
                this.mainJsPath = "../js/migrateJs/main/main_New.js";
                //浏览器不需要用到TUFO报表打印控件
                this.style = @"width: 0%; height: 0%";
                this.close_left = "/*";
                this.close_right = "*/";
            }
            else
            {
                this.refWindowbaseJsPath = "../FormReport_New/RefWindowbase.js";
                this.mainJsPath = "../FormReport_New/migrateJs/main/main_New.js";
                this.billOneJsPath = "../js/BillOneHelper/BillOne.js";
                this.billOneHelperJsPath = "../js/BillOneHelper/BillOneHelper.js";
                this.onload = "../FormReport_New/onloadJs/mainonload.js";
                this.style = @"width: 100%; height: 100%";
                this.close_left_old = "/*";
                this.close_right_old = "*/";
            }
        }

        /// <summary>
        /// 初始状态
        /// </summary>
        protected override void InitForm()
        {
            
            // InfoId selects the template or report to open, and formulaName is passed through to
            // the page encoded.
            InfoId = HttpGetter.GetString("InfoId");
            formulaName = HttpGetter.GetString("formulaName");
        }

        private void InitAjax()
        {
            try
            {
                // On failure the exception handler is given the page, and loading continues with
                // InitForm.
                Utility_RWS.RegisterTypeForAjax(typeof(main));
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page);
            }
        }

        protected void LoadData()
        {
            // An id that fails the GUID check leaves clientScript and Code empty. That check is
            // also what lets the id be pasted into a quoted script literal later.
            if (PageCommon.IsGuidValidate(InfoId))
            {
                if (CurrentOperatorType == OperatorType.Template)
                {
                    LoadTemplate(InfoId);
                }
                else
                {
                    LoadReport(InfoId);
                }
            }
        }

        protected void LoadData_New()
        {
            // Same dispatch as LoadData, but to the methods that emit awaited script.
            if (PageCommon.IsGuidValidate(InfoId))
            {
                if (CurrentOperatorType == OperatorType.Template)
                {
                    LoadTemplate_New(InfoId);
                }
                else
                {
                    LoadReport_New(InfoId);
                }
            }
        }

        /// <summary>
        /// Builds a synchronous script in this order: find the control element, create
        /// cellTOBillOne if it is missing, download and open the template format, apply per-sheet
        /// rows and columns, then clear and mark the content unmodified.
        /// </summary>
        private void LoadTemplate(string templateId)
        {
            string strRows = string.Empty;
            string strCols = string.Empty;
            string strSpan = string.Empty;

            // This local shadows the style field; it holds script text, not the container style.
            string style = @"var obj = document.getElementById(""" + PageCommon.GetCellName() + @""");";

            // 创建cell方法申的方法实例
            CellScriptCreator creator = new CellScriptCreator("cellTOBillOne");

            // Code stays empty when the template has no basic record.
            ReportTemplateBasicDTO reportBasicDTO = templateService.GetTemplateBasicByID(templateId);
            if (reportBasicDTO != null)
            {
                this.Code = reportBasicDTO.Code;
            }

            // 遍历Sheet，读取每一个Sheet
            foreach (ReportTemplateModelDTO dto in templateService.GetTemplateModelByID(templateId))
            {
                // Null sheet entries are skipped. Each remaining sheet appends its own row and
                // column script, so a template with two sheets adds two row blocks and two column
                // blocks.
                if (dto != null)
                {
                    //行
                    strRows += creator.SetRows(dto.Rows, dto.Sheet);

                    //列
                    strCols += creator.SetCols(dto.Cols, dto.Sheet);
                }
            }
            // GBill is taken from obj only if it is not already set, so an existing GBill is kept.
            string script = " if (cellTOBillOne == null)\r\n {cellTOBillOne = new Ufida.T.cellTOBillOne(); if(!GBill) GBill= obj;}\r\n";

      
            string parseScript = string.Empty;

            //标识新增态
            parseScript = " cellTOBillOne.Clear(2); \r\n  GBill.FD('SetModified', '0');\r\n";

            // The Ajax call is synchronous, and .value holds the Base64 string that Download
            // returns. The template id was checked as a GUID before it was inlined here.
            string cmd = "var Base64String = Refmain.Download('" + templateId + "', '" + OperatorType.Template.ToString() + "').value;\r\n ";
            cmd += " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";
            
            // The rows and columns come after cmd in the script, so they run against the content
            // that Open2Base64 has just loaded.
            clientScript = style + script + cmd + strRows + strCols + parseScript;
        }

        

        private void LoadTemplate_New(string templateId)
        {
            string strRows = string.Empty;
            string strCols = string.Empty;
            string strSpan = string.Empty;

            //模板加载异步执行结果才可用。
            string style = @"var obj = await BillOneHelper.GetPackedBillOne();";

            // 创建cell方法申的方法实例
            CellScriptCreator creator = new CellScriptCreator("cellTOBillOne");

            // Builds the same steps as LoadTemplate, but each control call is awaited, and FDMore
            // results are read through .value.
            ReportTemplateBasicDTO reportBasicDTO = templateService.GetTemplateBasicByID(templateId);
            if (reportBasicDTO != null)
            {
                this.Code = reportBasicDTO.Code;
            }

            // 遍历Sheet，读取每一个Sheet
            foreach (ReportTemplateModelDTO dto in templateService.GetTemplateModelByID(templateId))
            {
                if (dto != null)
                {
                    //行
                    strRows += creator.SetRows(dto.Rows, dto.Sheet);

                    //列
                    strCols += creator.SetCols(dto.Cols, dto.Sheet);
                }
            }
            // Here cellTOBillOne is obtained from the same awaited helper that supplied obj.
            string script = " if (cellTOBillOne == null)\r\n {cellTOBillOne = await BillOneHelper.GetPackedBillOne(); if(!GBill) GBill= obj;}\r\n";

      
            string parseScript = string.Empty;

            //标识新增态
            parseScript = " await cellTOBillOne.Clear(2); \r\n  await GBill.FDMore('SetModified', '0');\r\n";

           
            // The Download call itself stays synchronous; only the control calls are awaited.
            string cmd = "var Base64String = Refmain.Download('" + templateId + "', '" + OperatorType.Template.ToString() + "').value;\r\n ";
            cmd += " var k = (await GBill.FDMore(\"Open2Base64\", Base64String)).value;\r\n ";
            
            // The assembled body contains await, which JavaScript only allows inside an async
            // function, hence the wrapper below.
            clientScript = style + script + cmd + strRows + strCols + parseScript;

            //异步封装函数。
            StringBuilder strScript = new StringBuilder();
            // The wrapper is declared and called at once, so the script starts as soon as it runs
            // and does not wait for the caller.
            strScript.Append("async function LoadTemplateMainClientJs(){");
            strScript.Append(clientScript);
            strScript.Append("}; LoadTemplateMainClientJs();");
            clientScript = strScript.ToString();
        }

        /// <summary>
        /// Unlike LoadTemplate, no row or column script is generated here; strRows and strCols stay
        /// empty, and only the report format is opened.
        /// </summary>
        private void LoadReport(string reportId)
        {
            reportService.GetReportDataByID(reportId);
            string strRows = string.Empty;
            string strCols = string.Empty;
            string strSpan = string.Empty;

            string style = @"var obj = document.getElementById(""" + PageCommon.GetCellName() + @""");";
            StringBuilder clientBuilder = new StringBuilder();
            string script = string.Empty;

            // Code comes from ReportCode and stays empty if the report has no basic record.
            ReportBasicDTO reportBasicDTO = reportService.GetReportBasicByID(reportId);
            if (reportBasicDTO != null)
            {
                Code = reportBasicDTO.ReportCode;
            }

            //脚本创建器
            CellScriptCreator creator = new CellScriptCreator("cellTOBillOne");
            script += " if (cellTOBillOne == null)\r\n {cellTOBillOne = new Ufida.T.cellTOBillOne(); if(!GBill) GBill= obj;}\r\n";

            //标识新增态
            string parseScript = string.Empty;
            parseScript = " cellTOBillOne.Clear(2); \r\n  GBill.FD('SetModified', '0');\r\n";

            //解析模版数据
            string cmd = "var Base64String = Refmain.Download('" + reportId + "', '" + OperatorType.Report.ToString() + "').value;\r\n ";
            cmd += " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";
           

            // The order matches the template script: find the control, create if missing, download
            // and open, then clear and mark unmodified.
            clientScript = style + script + cmd + strRows + strCols + parseScript;
        }

        /// <summary>
        /// Awaited form of LoadReport, wrapped in its own async function for the same reason as
        /// LoadTemplate_New.
        /// </summary>
        private void LoadReport_New(string reportId)
        {
            reportService.GetReportDataByID(reportId);
            string strRows = string.Empty;
            string strCols = string.Empty;
            string strSpan = string.Empty;
            string style = @"var obj = await BillOneHelper.GetPackedBillOne();";

            StringBuilder clientBuilder = new StringBuilder();
            string script = string.Empty;

            ReportBasicDTO reportBasicDTO = reportService.GetReportBasicByID(reportId);
            if (reportBasicDTO != null)
            {
                Code = reportBasicDTO.ReportCode;
            }

            //脚本创建器
            CellScriptCreator creator = new CellScriptCreator("cellTOBillOne");
            script += " if (cellTOBillOne == null)\r\n {cellTOBillOne = await BillOneHelper.GetPackedBillOne(); if(!GBill) GBill= obj;}\r\n";

            //标识新增态
            string parseScript = string.Empty;
            parseScript = " await cellTOBillOne.Clear(2); \r\n  await GBill.FDMore('SetModified', '0');\r\n";

            //解析模版数据
            string cmd = "var Base64String = Refmain.Download('" + reportId + "', '" + OperatorType.Report.ToString() + "').value;\r\n ";
            cmd += " var k = (await GBill.FDMore(\"Open2Base64\", Base64String)).value;\r\n ";


            // Rows and columns are empty here as well, so the script is only the open, clear and
            // mark-unmodified steps.
            clientScript = style + script + cmd + strRows + strCols + parseScript;
            //异步封装函数。
            StringBuilder strScript = new StringBuilder();
            strScript.Append("async function LoadReportMainClientJs(){");
            strScript.Append(clientScript);
            strScript.Append("}; LoadReportMainClientJs();");
            // The function name differs from the template wrapper, and only one of the two is
            // produced per request.
            clientScript = strScript.ToString();
        }



        /// <summary>
        /// 下载报表模板 ，报表类型，报表格式数据
        /// </summary>
        /// <param name="ID">模板,类型，报表ID</param>
        /// <returns>格式数据</returns>
        [AjaxMethod]
        public string Download(string ID, string OperatorType)
        {
            // A one-byte array is the default result, returned when the id is empty, nothing is
            // found or a lookup throws.
            byte[] arr = new byte[1];

            // 下载报表格式
            if (string.Compare(OperatorType, "ReportData", System.StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(OperatorType, "Report", System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                // An empty ID skips the lookup and returns the default.
                if (ID.Length > 0)
                {
                    try
                    {
                        // 根据ID取得报表格式。 
                        IReportInterface service = ServiceFactory.getService() as IReportInterface;
                        // A null from the service falls back to a format held in the session, if
                        // one is present.
                        ReportFormatDTO dto = service.GetReportFormatByID(ID);
                        if (dto == null && TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] != null)
                        {//固化中保存的数据
                           dto= TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] as ReportFormatDTO;
                           // The session format is used only when its ReportID equals the
                           // requested ID, ignoring case; otherwise the result stays null.
                           if (dto != null && !string.Equals(dto.ReportID, ID, StringComparison.CurrentCultureIgnoreCase))
                           {
                                dto = null;
                           }
                           // The session entry is removed after this first fallback read, whether
                           // or not it matched, so it can serve at most one request.
                           TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFormatDTO_ForCllFile");
                        }
                        // Any exception in the lookup is swallowed, leaving the default array.
                        if (dto != null)
                        {
                            arr = dto.FormatData;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // 下载报表模板
            else
            {
                // Every OperatorType other than "ReportData" or "Report", compared ignoring case,
                // is treated as a template id.
                if (ID.Length > 0)
                {
                    try
                    {
                        ITemplateInterface serviceTemplate = ServiceFactory.getService() as ITemplateInterface;
                        // 根据ID取得报表格式。 
                        ReportTemplateFormatDTO formatTemplate = serviceTemplate.GetTemplateFormatByID(ID) as ReportTemplateFormatDTO;

                        if (formatTemplate != null)
                        {
                            // A null or one-byte TemplateBilloneData counts as absent, and
                            // TemplateData is used instead. Any longer TemplateBilloneData wins.
                            if (formatTemplate.TemplateBilloneData == null || formatTemplate.TemplateBilloneData.Length == 1)
                            {
                                arr = formatTemplate.TemplateData;
                            }
                            else
                            {
                                arr = formatTemplate.TemplateBilloneData;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // The bytes are returned as Base64 because the generated script passes this string
            // straight to Open2Base64.
            return Convert.ToBase64String(arr);
        }
    }
}
