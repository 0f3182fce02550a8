/*
 * Imports one uploaded file into a report template or into a report's data, and emits the client
 * script that loads the stored file into the cell control and saves it back. Page_Load picks one
 * of two paths using TUFOPrintHelper.IsTplusBrowser: a synchronous script path, or an async path
 * that uses BillOneHelper and awaits each cell call. Both paths run InitForm, InitRelyJs, a script
 * builder, an XML replayer, GetAccountYear and InitSystemInfo in that order, and Page_LoadComplete
 * pushes the resulting fields into the page as text replacements. The upload button posts to
 * Button1_Click, which dispatches by operator type and extension; the import methods stage DTOs in
 * session under _saveTUFOData_ keys and return script that calls back through the AjaxPro methods
 * Download, UpdateAll, Upload and UpdateReportData. UpdateReportData consumes and clears most of
 * those session entries, so it only succeeds after an import or an Upload call in the same
 * session.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.PeriodSetting.DTO;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.Data;
using Ufida.T.TUFO.FormReport.UIP;
using Ufida.T.TUFO.FormReport.Interface;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.EAP.Utils.FileHelper;
using Ufida.T.SM.DBServerOperator.Util;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.Print.Utils;
using Ufida.T.EAP.CommonDTO;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    [AjaxNamespace("ReportPage")]
    public partial class ImportSingleDataFile : Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase
    {
        /// <summary>
        /// Server controls held as fields so that Page_PreLoad can register them and the upload
        /// handlers can read the posted file from them.
        /// </summary>
        private readonly Label Label1 = new Label() { ID = "Label1", Text = "" };
        /// <summary>
        /// Nothing binds this control from the browser post. ToUpload and ToUpload_New copy
        /// FileName and PostedFile from Request.Files into it before any import method reads
        /// FileBytes or InputStream.
        /// </summary>
        private readonly FileUpload UploadTemplate = new FileUpload() { ID = "UploadTemplate", AccessKey = "U", Height = new Unit("22px"), Width = new Unit("280px") };
        /// <summary>
        /// Its client click runs checkForm first and only posts when that returns true.
        /// Page_PreLoad adds the button with display:none, and InitForm replaces its text with the
        /// FPCommon11 resource.
        /// </summary>
        private readonly Button Button1 = new Button() { ID = "Button1", OnClientClick = "return checkForm()", CssClass = "btn_normal", Text = "导入" };
        protected string templateTypeId = string.Empty;
        protected string pageTitle = string.Empty;
        protected string opFlag = string.Empty;
        /// <summary>
        /// Set once by the initializer and again in InitForm. The value reaches the page through
        /// the cellName placeholder and is read again through PageCommon.GetCellName when the
        /// import scripts are built.
        /// </summary>
        protected string cellName = PageCommon.GetCellName();
        /// <summary>
        /// Stays "0" everywhere in this class. It is written into every generated UpdateReportData
        /// call as that call's last argument.
        /// </summary>
        protected string UpdateId = "0";
        protected string IsShowCll = string.Empty;
        /// <summary>
        /// Each holds either an empty string or the attribute text style="display:none". InitForm
        /// sets them from opFlag, and the page uses them to show only the matching upload section.
        /// </summary>
        protected string IsShowExcel = string.Empty;
        protected string IsShowXml = string.Empty;
        protected string companyName = string.Empty;
        /// <summary>
        /// Period data that InitSystemInfo fills and then turns into the year and month select
        /// markup.
        /// </summary>
        protected DataTable YearTable = new DataTable();
        protected DataTable MonthTable = new DataTable();
        protected StringBuilder yearSelectHtml = new StringBuilder();
        protected StringBuilder monthSelectHtml = new StringBuilder();
        protected List<PeriodDTO> MonthDtoList = new List<PeriodDTO>();
        /// <summary>
        /// A CSS display value for the period selectors. InitForm sets it to display:block only for
        /// report-data imports.
        /// </summary>
        protected string showPeriod = "display:none";
        /// <summary>
        /// Service handles resolved once per page instance and cast with as, so each is null when
        /// the factory returns something else. Several Ajax methods resolve _IReportInterface,
        /// reportService or periodService again when they find them null. _IReportInterface and
        /// reportService are two separate handles of the same interface.
        /// </summary>
        private IReportInterface _IReportInterface = ServiceFactory.getService() as IReportInterface;
        private ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
        protected IPeriodService periodService = ServiceFactory.getService() as IPeriodService;
        private IKeyWords keyWordsService = ServiceFactory.getService() as IKeyWords;
        private IAccount _IAccount = ServiceFactory.getService() as IAccount;
        private IReportInterface reportService = ServiceFactory.getService() as IReportInterface;
        /// <summary>
        /// The earliest selectable year and period. Both stay -1 until InitSystemInfo reads the
        /// enabled year and period; GetPeriodList uses locals of the same names rather than these
        /// fields.
        /// </summary>
        protected int enableYear = -1;
        protected int enableMonth = -1;
        protected IFunctionEnable functionEnableService = ServiceFactory.getService() as IFunctionEnable;
        protected IAccountOptionService accountOptionService = ServiceFactory.getService() as IAccountOptionService;
        /// <summary>
        /// Replaced by GetAccountYear before InitSystemInfo runs. Its CurrentYear and CurrentPeriod
        /// clamp the enabled year and month.
        /// </summary>
        protected Ufida.T.SM.PeriodSetting.DTO.PeriodDTO startPeriod = new Ufida.T.SM.PeriodSetting.DTO.PeriodDTO();
        protected string infoId = string.Empty;
        /// <summary>
        /// A Guid created by SetXml when a zip is imported. It keys the memory-cache entry that
        /// holds the archive's keywords and is passed to Upload as sessionId, so Upload can find
        /// that entry.
        /// </summary>
        protected string importID = string.Empty;
        /// <summary>
        /// Sheet shape used by ProcessTemplate, CreateReport and UpdateReport. Upload fills Rows,
        /// Cols and curSheet from the request. totalSheet is never changed here, so each of those
        /// methods builds exactly one sheet entry.
        /// </summary>
        private int Rows = 1;
        private int Cols = 1;
        private int totalSheet = 1;
        private int curSheet;
        /// <summary>
        /// Text of the imported XML. SetXml lower-cases it before parsing.
        /// </summary>
        protected string xml = string.Empty;
        /// <summary>
        /// Generated JavaScript published by Page_LoadComplete. clientScript prepares the cell
        /// control. resultJS replays the imported XML cell values and defines the upload-and-save
        /// function. importScript carries the outcome of a file import posted through Button1.
        /// </summary>
        protected string clientScript = string.Empty;
        protected string resultJS = string.Empty;
        protected string importScript = string.Empty;
        protected string curMonth = string.Empty;
        protected string curYear = string.Empty;
        /// <summary>
        /// Script include paths and snippets chosen by InitRelyJs. The BillOne paths, onload and
        /// onBillOneLoadOk stay empty on the older browser path.
        /// </summary>
        protected string importJsPath = string.Empty;
        protected string pageCommonJsPath = string.Empty;
        protected string windowbaseJsPath = string.Empty;
        protected string billOneJsPath = string.Empty;
        protected string billOneHelperJsPath = string.Empty;
        protected string onBillOneLoadOk = string.Empty;
        protected string onload = string.Empty;
        /// <summary>
        /// Copy of Upload's ImportFlag argument. CreateReport reads it to choose between the Saved
        /// and DataChanged flags and to decide whether reportName may be kept.
        /// </summary>
        protected string importFlag = string.Empty;

        /// <summary>
        /// Registers the three controls before the load events run. Button1 is added with
        /// display:none styling, so the page shows no visible import button of its own.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(Label1);
            AddControls(UploadTemplate);
            Button1.AddStyle("display:none;");
            AddControls(Button1);
        }

        /// <summary>
        /// Publishes every field filled during Page_Load as a text replacement. Each replacement is
        /// keyed by the placeholder text the page markup contains, and the base class finishes
        /// afterwards. The values are read at this moment, so this must run after Page_Load; a
        /// field changed later in the request would not reach the page.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult()
            {
                Id = "pageTitle",
                Text = pageTitle
            });

            context.AddResults(new ReplaceTextResult()
            {
                Id = "showPeriod",
                Text = showPeriod
            });
            // For resource placeholders, the id is the literal call text found in the markup and
            // the value is the looked-up resource string.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetResourceName(\"FPTitle065\")",
                Text = GetResourceName("FPTitle065")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetResourceName(\"FPTitle066\")",
                Text = GetResourceName("FPTitle066")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetResourceName(\"FPTitle067\")",
                Text = GetResourceName("FPTitle067")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "companyName",
                Text = companyName
            });
            // The id spells the key in lower case without quotes, while the lookup uses FP0197.
            // The two strings are independent, and each must match its own side exactly.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetResourceName(fp0197)",
                Text = GetResourceName("FP0197")
            });

            context.AddResults(new ReplaceTextResult()
            {
                Id = "isshowexcel",
                Text = IsShowExcel
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetResourceName(fpcommon04)",
                Text = GetResourceName("FPCommon04")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "isshowxml",
                Text = IsShowXml
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetResourceName(fp0160)",
                Text = GetResourceName("FP0160")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "cellName",
                Text = cellName
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "onload",
                Text = onload
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "billOneJsPath",
                Text = billOneJsPath
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "billOneHelperJsPath",
                Text = billOneHelperJsPath
            });
            // OperateTypeParaName, the operator type and the subsystem are published so that
            // client script can build URLs and Ajax calls with the same values the server used.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "OperateTypeParaName",
                Text = OperateTypeParaName
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "base.CurrentOperatorType.ToString()",
                Text = CurrentOperatorType.ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "base.CurrentSubSys.ToString()",
                Text = CurrentSubSys.ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "windowbaseJsPath",
                Text = windowbaseJsPath
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "pageCommonJsPath",
                Text = pageCommonJsPath
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "importJsPath",
                Text = importJsPath
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "opFlag",
                Text = opFlag
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "templateTypeId",
                Text = templateTypeId
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "UpdateId",
                Text = UpdateId
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "clientScript",
                Text = clientScript
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "resultJS",
                Text = resultJS
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "onBillOneLoadOk",
                Text = onBillOneLoadOk
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "importScript",
                Text = importScript
            });
            // InitSystemInfo appends to these builders rather than replacing them, so it should
            // run only once per page instance for the selects to hold each option once.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "yearSelectHtml",
                Text = yearSelectHtml.ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "monthSelectHtml",
                Text = monthSelectHtml.ToString()
            });
            base.Page_LoadComplete(context);

        }

        /// <summary>
        /// The browser test chooses the path. Both paths call the same steps in the same order and
        /// differ only in which script builders run.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                Page_Load_Old(sender, e);
                return;
            }
            Page_Load_New(sender, e);
        }

        protected void Page_Load_Old(object sender, System.EventArgs e)
        {
            // InitForm must run first because it reads templateTypeId and opFlag, which the script
            // builders embed or test. InitRelyJs comes next so the include paths match the chosen
            // path.
            InitForm();
            InitRelyJs();
            CreateScript();
            SetXml();
            // Setting Response.Expires to 0 makes the response expire at once, so the browser does
            // not show a cached copy of the page.
            Response.Expires = 0;
            // GetAccountYear fills startPeriod, which InitSystemInfo compares against, so the two
            // calls must keep this order.
            GetAccountYear();
            InitSystemInfo();
        }

        protected void Page_Load_New(object sender, System.EventArgs e)
        {
            InitForm();
            InitRelyJs();
            CreateScript_New();
            SetXml_New();
            Response.Expires = 0;
            GetAccountYear();
            InitSystemInfo();
        }

        /// <summary>
        /// Sets the include paths for each browser path. The older path uses the js/ files. The
        /// other path uses the FormReport_New copies plus the BillOne helper scripts, an onload
        /// script and an async billOneLoadOk function.
        /// </summary>
        private void InitRelyJs()
        {
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                importJsPath = "js/Import.js";
                pageCommonJsPath = "js/PageCommon.js";
                windowbaseJsPath = "js/windowbase.js";
            }
            else
            {
                importJsPath = "FormReport_New/Import.js";
                pageCommonJsPath = "FormReport_New/PageCommon.js";
                windowbaseJsPath = "FormReport_New/windowbase.js";
                billOneJsPath = "js/BillOneHelper/BillOne.js";
                billOneHelperJsPath = "js/BillOneHelper/BillOneHelper.js";
                onload = "FormReport_New/onloadJs/onload.js";
                // billOneLoadOk runs the generated async functions one after another:
                // ImportSingleDataFileClientJs from CreateScript_New, then Importing from
                // ImportTemplate_New, then Importing2. Each runs only if it is defined.
                // window.tufoCanUpload is false while they run and becomes true after the last one
                // finishes.
                onBillOneLoadOk =
                    " async function billOneLoadOk() {" +
                              "debugger;" +
                              "window.tufoCanUpload = false;" +
    	                          "if (typeof ImportSingleDataFileClientJs != 'undefined') {" +
    		                          "await ImportSingleDataFileClientJs();" +
    	                          "}" +
    	                          "if (typeof Importing != 'undefined') {" +
    		                          "await Importing();" +
    	                          "}" +
                                      "if (typeof Importing2 != 'undefined') {" +
    		                          "await Importing2();" +
    	                          "}" +
                                      "window.tufoCanUpload = true;" +
                                  "}  ";
            }
        }

        protected override void InitForm()
        {
            // Refreshed here as well, so the published cellName matches what the import scripts
            // look up.
            cellName = PageCommon.GetCellName();
            // A page without a logged-in user is handed to HandleException before any request
            // value is read. Several later steps read CurrentUser.LoginDate and PersonName.
            if (CurrentUser == null)
            {
                HandleException();
            }
            // TypeId names the template the upload belongs to. It is embedded in the
            // InvokeData.ashx URL, in the keyword lookups and in the generated Upload calls.
            templateTypeId = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("TypeId");
            opFlag = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("opFlag");
            Label1.ForeColor = Color.Red;
            Button1.Text = GetResourceName("FPCommon11");
            // Template imports hide the period selectors. Report-data imports show them because
            // ImportReportData and SetXml read the posted year, month and deptname fields.
            if (this.CurrentOperatorType == OperatorType.ReportTemplate)
            {
                showPeriod = "display:none";
                pageTitle = GetResourceName("FPTitle023");
            }
            else
            {
                pageTitle = GetResourceName("FPTitle036");
                showPeriod = "display:block";
            }
            try
            {
                // Registers this class with AjaxPro so client script can call its AjaxMethod
                // members under the ReportPage namespace. A failure here is passed to the
                // framework exception handler instead of being thrown.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(ImportSingleDataFile));
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }

            // opFlag chooses which section stays visible. importexcel hides the XML section,
            // importxml hides the Excel section, and any other value hides both.
            if (opFlag.ToLower() == "importexcel")
            {
                IsShowXml = "style=\"display:none\"";
            }
            else if (opFlag.ToLower() == "importxml")
            {
                IsShowExcel = "style=\"display:none\"";
            }
            else
            {
                IsShowXml = "style=\"display:none\"";
                IsShowExcel = "style=\"display:none\"";
            }
            // Cleared on every load. It is filled only by an import inside the Button1_Click
            // postback.
            importScript = string.Empty;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        /// <summary>
        /// Upload handler for the older path. It copies the first posted file into UploadTemplate,
        /// cleans the name, and dispatches by operator type and extension. Only the first entry of
        /// Request.Files is used.
        /// </summary>
        private void ToUpload(PageLoadContext context)
        {
            string fileName = string.Empty;
            try
            {
                // No file at all yields an alert script in context.Data, and nothing is imported.
                System.Web.HttpFileCollection hfc = Request.Files;
                if (hfc.Count == 0)
                {
                    context.Data = "<script>top.window.Talert('至少上传一个文件！',5);</script>";
                    return;
                }

                // The posted file is wrapped in the framework's HttpPostedFile so the import
                // methods can read FileBytes and InputStream from UploadTemplate.
                UploadTemplate.FileName = hfc[0].FileName;
                UploadTemplate.PostedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(hfc[0].FileName, "multiple/form-data", hfc[0].InputStream);
                // Any exception while reading the posted file, or from GetCleanFileName, ends in
                // the generic wrong-type alert.
                fileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(UploadTemplate.FileName);
            }
            catch (Exception)
            {
                context.Data = "<script>top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);</script>";
                return;
            }
            // Report data accepts .xml, .xls, .cll and .zip; templates accept .cll and .zip. The
            // test uses the cleaned name lower-cased, so "DATA.XML" matches. Any other extension
            // leaves context.Data untouched, so the client receives no script at all.
            if (this.CurrentOperatorType == OperatorType.ReportData)
            {
                if (fileName.ToLower().EndsWith(".xml") ||
                    fileName.ToLower().EndsWith(".xls") ||
                    fileName.ToLower().EndsWith(".cll") ||
                    fileName.ToLower().EndsWith(".zip"))
                {
                    ImportReportData(context);
                }
            }

            // The two checks are independent, but the operator type can match only one of them.
            if (this.CurrentOperatorType == OperatorType.ReportTemplate)
            {
                if (fileName.ToLower().EndsWith(".cll") || fileName.ToLower().EndsWith(".zip"))
                {
                    ImportTemplate(context);
                }
            }
        }

        /// <summary>
        /// Async-path counterpart of ToUpload. The name is not passed through GetCleanFileName, and
        /// reading Request.Files is not wrapped in a try block, so exceptions from that step reach
        /// the caller.
        /// </summary>
        private void ToUpload_New(PageLoadContext context)
        {
            // An empty file collection gives the same alert as the older path.
            System.Web.HttpFileCollection hfc = Request.Files;
            if (hfc.Count == 0)
            {
                context.Data = "<script>top.window.Talert('至少上传一个文件！',5);</script>";
                return;
            }
            UploadTemplate.FileName = hfc[0].FileName;
            UploadTemplate.PostedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(hfc[0].FileName, "multiple/form-data", hfc[0].InputStream);
            // Extension tests run on the raw posted name, lower-cased, with the same extension
            // lists as ToUpload.
            if (this.CurrentOperatorType == OperatorType.ReportData)
            {
                if (UploadTemplate.FileName.ToLower().EndsWith(".xml") ||
                    UploadTemplate.FileName.ToLower().EndsWith(".xls") ||
                    UploadTemplate.FileName.ToLower().EndsWith(".cll") ||
                    UploadTemplate.FileName.ToLower().EndsWith(".zip"))
                {
                    ImportReportData_New(context);
                }
            }

            if (this.CurrentOperatorType == OperatorType.ReportTemplate)
            {
                if (UploadTemplate.FileName.ToLower().EndsWith(".cll") || UploadTemplate.FileName.ToLower().EndsWith(".zip"))
                {
                    ImportTemplate_New(context);
                }
            }
        }

        /// <summary>
        /// Stores an uploaded .cll file as a new template. It fills the basic, model, formula and
        /// format DTOs, asks the template service to import them, and only after a successful
        /// import creates the formula rows. The result is the import's outcome, or the formula
        /// step's outcome when the import succeeded. The sheets argument is overwritten with 1, so
        /// one model and one formula row are written.
        /// </summary>
        private bool ImportCellData(string templateId, string fileName, string templateTypeId, int sheets, byte[] bt)
        {
            List<ReportTemplateModelDTO> modelList = new List<ReportTemplateModelDTO>();
            List<ReportTemplateFormulasDTO> formulaList = new List<ReportTemplateFormulasDTO>();
            ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;

            // The template is named after the file without its extension: "Balance.cll" becomes
            // "Balance". A name whose only dot is its first character, such as ".cll", is kept
            // whole because indStart is 0.
            int indStart = fileName.LastIndexOf('.');
            if (indStart > 0)
            {
                fileName = fileName.Substring(0, indStart);
            }

            sheets = 1;
            ReportTemplateBasicDTO templateBasicDTO = new ReportTemplateBasicDTO();
            ReportTemplateModelDTO model = new ReportTemplateModelDTO();
            ReportTemplateFormulasDTO formula = new ReportTemplateFormulasDTO();
            ReportTemplateFormatDTO format = new ReportTemplateFormatDTO();

            string templateStyle = string.Empty;
            string formulaText = string.Empty;

            templateBasicDTO.CopyFrom = string.Empty;
            templateBasicDTO.CreateTime = CurrentUser.LoginDate;
            templateBasicDTO.Creator = CurrentUser.PersonName;
            templateBasicDTO.InSubSys = 1;

            // The template is marked ExceldataedLocked both in the DTO and as the flag passed to
            // ImportTemplate. The template id also serves as UpdateID for every DTO written here.
            templateBasicDTO.TemplateFlag = TemplateFlagDTO.ExceldataedLocked;
            templateBasicDTO.TemplateID = templateId;
            templateBasicDTO.Name = fileName;
            templateBasicDTO.TypeID = templateTypeId;
            templateBasicDTO.UpdateDate = System.DateTime.MaxValue;
            templateBasicDTO.Updater = string.Empty;
            templateBasicDTO.UpdateID = templateId;
            templateBasicDTO.SubSysId = CurrentSubSys.ToString();

            for (int i = 0; i < sheets; i++)
            {
                model = new ReportTemplateModelDTO();

                model.TemplateID = templateId;
                // The model gets fixed dimensions of 50 rows by 30 columns. The real size is sent
                // later by the client as Cols and Rows through UpdateAll.
                model.Rows = 50;
                model.Cols = 30;
                model.Sheet = i;
                model.TemplateStyle = templateStyle;
                model.UpdateID = templateId;
                model.SheetName = string.Empty;
                modelList.Add(model);
                formula.Sheet = i;
                formula.SheetName = string.Empty;
                formula.TemplateID = templateId;
                formula.UpdateID = templateId;
                formula.FormulaText = formulaText;
                formulaList.Add(formula);
            }

            format.TemplateID = templateId;
            // The raw uploaded bytes become the template's TemplateData. Download later returns
            // them as Base64 for the generated script to open.
            format.TemplateData = bt;
            format.UpdateID = templateId;
            // Formulas are created only when ImportTemplate reports success.
            bool result = templateService.ImportTemplate(templateBasicDTO, modelList, format, TemplateFlagDTO.ExceldataedLocked);
            if (result)
            {
                result = templateService.CreateTemplateFormulas(formulaList);
            }
            return result;
        }

        /// <summary>
        /// Imports a template packed as a zip that holds KeyWords.xml and the data file it names.
        /// The archive is stored through TPlusFileHelper and unpacked into templeFileRoot.
        /// KeyWords.xml gives the data file name and the keyword list. The data file bytes then
        /// become the template format as in ImportCellData, and keywords are stored after the
        /// template and formulas. It returns false on an IOException while unpacking, a data file
        /// resolving outside the folder, an XmlException, or a false result from the services.
        /// </summary>
        private bool ImportZipData(string templateId, string fileName, string templateTypeId, int sheets)
        {
            // filePath is replaced a few lines below by the path TPlusFileHelper returns. Only
            // filePathDir, taken from templeFileRoot, decides where files are extracted and read.
            string filePath = templeFileRoot + @"\" + fileName;
            int indStart = filePath.LastIndexOf('.');
            string filePathDir = templeFileRoot + @"\";
            string realFileName = string.Empty;
            // The upload is stored under the FR position with a GUID-based unique path, and the
            // returned path is the archive that gets decompressed and later deleted.
            filePath = TPlusFileHelper.Upload(UploadParam.BuildUploadParam(fileName, UploadTemplate.PostedFile.InputStream, UploadPosition.FR, UniquePathType.GUID));
            bool result = false;
            FileStream stream = null;
            XmlDocument xd = new XmlDocument();
            // With no XmlResolver, loading KeyWords.xml resolves no external entities or DTDs.
            xd.XmlResolver = null;
            try
            {
                // DecompressionWithoutDel extracts into filePathDir and keeps the archive, which
                // is deleted explicitly further down.
                result = new DataFileHelper().DecompressionWithoutDel(filePath, filePathDir, "");

                // Finding KeyWords.xml sets result to true, whatever the decompression call
                // returned.
                if (File.Exists(filePathDir + "KeyWords.xml"))
                {
                    stream = new FileStream(filePathDir + "KeyWords.xml", FileMode.Open);
                    result = true;
                }
            }
            catch (IOException)
            {
                // On an I/O error the stream is closed and the stored archive is deleted before
                // returning false.
                if (stream != null)
                    stream.Close();
                if (File.Exists(filePath))
                    File.Delete(filePath);
                result = false;
            }

            if (result)
            {
                try
                {
                    xd.Load(stream);
                    XmlElement xe = xd.DocumentElement;

                    // KeyWords.xml is expected to have a DataFile child whose FileName attribute
                    // names the data file inside the archive.
                    realFileName = xe.SelectSingleNode("DataFile").Attributes["FileName"].Value;

                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                    // The stream is closed before the delete because an open FileStream keeps the
                    // file in use.
                    File.Delete(filePathDir + "KeyWords.xml");

                    string dataFilePath = filePathDir + realFileName;
                    // The data file name comes from inside the archive, so its resolved path must
                    // stay under filePathDir. A name such as ..\x.cll resolves outside the folder,
                    // and the import returns false after deleting the archive.
                    if (!IsInsideFolder(filePathDir, dataFilePath))
                    {
                        File.Delete(filePath);
                        return false;
                    }

                    // Each KeyItem node becomes one template keyword in GetKeyWords.
                    XmlNodeList xl = xe.SelectNodes("KeyItem");

                    List<ReportKeyWordsDataDTO> keyWordList = GetKeyWords(xl, templateId);

                    // The bytes are read into memory first, and then both the archive and the
                    // extracted data file are deleted, so only the byte array remains.
                    byte[] bt = File.ReadAllBytes(dataFilePath);

                    File.Delete(filePath);

                    File.Delete(dataFilePath);

                    List<ReportTemplateModelDTO> modelList = new List<ReportTemplateModelDTO>();
                    List<ReportTemplateFormulasDTO> formulaList = new List<ReportTemplateFormulasDTO>();
                    ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;

                    indStart = realFileName.LastIndexOf('.');
                    if (indStart > 0)
                    {
                        realFileName = realFileName.Substring(0, indStart);
                    }

                    // From here the DTOs are built exactly as in ImportCellData, except that the
                    // template is named after the data file inside the archive rather than after
                    // the archive.
                    sheets = 1;
                    ReportTemplateBasicDTO templateBasicDTO = new ReportTemplateBasicDTO();
                    ReportTemplateModelDTO model = new ReportTemplateModelDTO();
                    ReportTemplateFormulasDTO formula = new ReportTemplateFormulasDTO();
                    ReportTemplateFormatDTO format = new ReportTemplateFormatDTO();

                    string templateStyle = string.Empty;
                    string formulaText = string.Empty;

                    templateBasicDTO.CopyFrom = string.Empty;
                    templateBasicDTO.CreateTime = CurrentUser.LoginDate;
                    templateBasicDTO.Creator = CurrentUser.PersonName;
                    templateBasicDTO.InSubSys = 1;

                    templateBasicDTO.TemplateFlag = TemplateFlagDTO.ExceldataedLocked;
                    templateBasicDTO.TemplateID = templateId;
                    templateBasicDTO.Name = realFileName;
                    templateBasicDTO.TypeID = templateTypeId;
                    templateBasicDTO.UpdateDate = System.DateTime.MaxValue;
                    templateBasicDTO.Updater = string.Empty;
                    templateBasicDTO.UpdateID = templateId;
                    templateBasicDTO.SubSysId = CurrentSubSys.ToString();


                    for (int i = 0; i < sheets; i++)
                    {
                        model = new ReportTemplateModelDTO();

                        model.TemplateID = templateId;
                        model.Rows = 50;
                        model.Cols = 30;
                        model.Sheet = i;
                        model.TemplateStyle = templateStyle;
                        model.UpdateID = templateId;
                        model.SheetName = string.Empty;
                        modelList.Add(model);

                        formula.Sheet = i;
                        formula.SheetName = string.Empty;
                        formula.TemplateID = templateId;
                        formula.UpdateID = templateId;
                        formula.FormulaText = formulaText;
                        formulaList.Add(formula);
                    }

                    format.TemplateID = templateId;
                    format.TemplateData = bt;
                    format.UpdateID = templateId;
                    // The template is imported with the ExceldataedLocked flag, the same as for a
                    // plain .cll upload.
                    result = templateService.ImportTemplate(templateBasicDTO, modelList, format, TemplateFlagDTO.ExceldataedLocked);
                    if (result)
                    {
                        result = templateService.CreateTemplateFormulas(formulaList);

                        // Keywords are written only after a successful template import and only
                        // when KeyWords.xml listed at least one. That call's result replaces the
                        // formula step's result.
                        if (keyWordList.Count > 0)
                            result = keyWordsService.CreateTemplateKeyWords(keyWordList);
                    }
                }
                catch (XmlException)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Tells whether path, once made absolute, lies under folder. Both are expanded with
        /// Path.GetFullPath, which resolves ".." segments. A separator is appended to the root so
        /// that C:\data2\f does not count as inside C:\data. The prefix test ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Turns KeyItem nodes into keyword DTOs for a template. Each node with a Name attribute
        /// yields one entry with the trimmed name, type Int and the template id.
        /// </summary>
        private List<ReportKeyWordsDataDTO> GetKeyWords(XmlNodeList nodeList, string templateId)
        {
            ReportKeyWordsDataDTO keyWordsDataDTO = new ReportKeyWordsDataDTO();
            List<ReportKeyWordsDataDTO> keyWordsDataDTOList = new List<ReportKeyWordsDataDTO>();
            int sortId = 1;
            foreach (XmlNode keyNode in nodeList)
            {
                keyWordsDataDTO = new ReportKeyWordsDataDTO();
                // Nodes without a Name are skipped and do not use up a SortId. For three nodes
                // where the second lacks Name, the result has SortIds 1 and 2.
                if (keyNode.Attributes["Name"] != null)
                {
                    keyWordsDataDTO.KeyName = keyNode.Attributes["Name"].Value.Trim();
                    keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.Int;
                    keyWordsDataDTO.ID = templateId;
                    keyWordsDataDTO.SortId = sortId;
                    sortId++;

                    keyWordsDataDTOList.Add(keyWordsDataDTO);
                }
            }
            return keyWordsDataDTOList;
        }

        /// <summary>
        /// Template import for the older path. It takes a new template id, stores the file through
        /// ImportCellData or ImportZipData, and returns in context.Data a script that opens the
        /// stored template and posts its structure back through ReportPage.UpdateAll once the page
        /// has finished loading. A file of one byte or less yields a script block with no
        /// statements.
        /// </summary>
        private void ImportTemplate(PageLoadContext context)
        {
            // The id comes from the service before anything is stored, so ImportCellData or
            // ImportZipData and the generated script all use the same template id.
            string templateId = (ServiceFactory.getService() as ITemplateInterface).GetTemplateId().ToString();
            StringBuilder script = new StringBuilder();
            script.Append(" <script language=\"javascript\" type=\"text/javascript\">");
            string fileName = UploadTemplate.FileName;
            try
            {
                // A name that GetCleanFileName rejects ends the import. The wrong-type alert is
                // registered as a client script block, and context.Data is not set.
                fileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(fileName);
            }
            catch (Exception)
            {
                this.RegisterClientScriptBlock("ImportTemplate", "<script>top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);</script>");
                return;
            }

            int sheets = 0;
            bool result = false;
            // FileBytes is read from the wrapper that ToUpload set up from Request.Files.
            byte[] bt = UploadTemplate.FileBytes;
            try
            {
                if (bt.Length > 1)
                {
                    try
                    {
                        // Any name that does not end in .cll is handled as a zip archive.
                        if (fileName.EndsWith(".cll"))
                        {
                            result = ImportCellData(templateId, fileName, templateTypeId, sheets, bt);
                        }
                        else
                        {
                            result = ImportZipData(templateId, fileName, templateTypeId, sheets);
                        }
                        // The client function is emitted on both outcomes. On failure its body
                        // only shows the FP0126 alert.
                        script.Append("function ImportTemplate()");
                        script.Append("{ ");
                        if (result)
                        {
                            string var = "var obj = getGBill(\"" + PageCommon.GetCellName() + "\"); ";
                            script.Append(var);
                            string loginHtml = new CellScriptCreator("objCell").Login();
                            script.Append(loginHtml);
                            string billOneDefineVar = " if (cellTOBillOne == null) { cellTOBillOne = new Ufida.T.cellTOBillOne(); GBill = objCell;}   ";

                            // The generated script fetches the stored template as Base64 through
                            // the Download Ajax method and opens it in GBill. It then takes the
                            // last row and column indexes as counts minus 1 before asking
                            // StructFormulaAndModel for the structure.
                            billOneDefineVar = " var Base64String = ReportPage.Download('" + templateId + "', '" + OperatorType.ReportTemplate.ToString() + "').value;\r\n ";
                            billOneDefineVar += " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";
                            billOneDefineVar += " var Rows=cellTOBillOne.GetRows(0)-1;var Cols=cellTOBillOne.GetCols(0)-1;";
                            script.Append(billOneDefineVar);
                            script.Append("var result = StructFormulaAndModel();");
                            // UpdateAll receives the template id as both templateId and
                            // theUpdateId, sheet 0, and the client-built structure.
                            script.Append("flag = ReportPage.UpdateAll(\"" + templateId + "\", result, Cols, Rows, 0, \"" + templateId + "\").value;");
                            script.Append("if(flag==true){");
                            script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);");
                            // Success shows FP0125 and sets returnValue to "true" for the opening
                            // window; failure shows FP0126.
                            script.Append(" returnValue=\"true\"; }else{Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);}");
                        }
                        else
                        {
                            script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                        }
                        script.Append("}");
                        // The function runs at once when the document is already complete, and
                        // otherwise from onreadystatechange once it completes.
                        script.Append("if (document.readyState==\"complete\")");
                        script.Append("{");
                        script.Append("ImportTemplate();");
                        script.Append("}");
                        script.Append("else");
                        script.Append("{");
                        script.Append("document.onreadystatechange = function()");
                        script.Append("{");
                        script.Append(" if (document.readyState == \"complete\")");
                        script.Append("{");
                        script.Append("ImportTemplate();");
                        script.Append("}");
                        script.Append("}");
                        script.Append("}");
                    }
                    catch (Ufida.T.EAP.ErrorInfo.BusinessException ex)
                    {
                        // A BusinessException's message is shown in the alert with CRLF turned
                        // into <br/>. Other exceptions inside the inner block show FP0126, and
                        // exceptions outside it show FP0127.
                        script.AppendFormat("Talert(\"{0}\",5);", ex.Message.Replace("\r\n", "<br/>"));
                    }
                    catch (Exception)
                    {
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    }
                }
            }
            catch (Exception)
            {
                script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0127\"),5);");
            }
            script.Append(" </script>");
            // The script is kept in importScript for the page and also returned to the Ajax caller
            // as context.Data.
            importScript = script.ToString();
            context.Data = importScript;
        }

        /// <summary>
        /// Async counterpart of ImportTemplate. The name is not cleaned, cell calls go through
        /// cellTOBillOne and are awaited, and the run is wrapped in an async Importing function.
        /// Importing is not called by the emitted code; billOneLoadOk calls it once the cell
        /// control has loaded.
        /// </summary>
        private void ImportTemplate_New(PageLoadContext context)
        {
            string templateId = (ServiceFactory.getService() as ITemplateInterface).GetTemplateId().ToString();
            StringBuilder script = new StringBuilder();
            script.Append(" <script language=\"javascript\" type=\"text/javascript\">");
            // The raw posted name is used as is, with no GetCleanFileName step.
            string fileName = UploadTemplate.FileName;
            int sheets = 0;
            bool result = false;
            byte[] bt = UploadTemplate.FileBytes;
            try
            {
                if (bt.Length > 1)
                {
                    try
                    {
                        if (fileName.EndsWith(".cll"))
                        {
                            result = ImportCellData(templateId, fileName, templateTypeId, sheets, bt);
                        }
                        else
                        {
                            result = ImportZipData(templateId, fileName, templateTypeId, sheets);
                        }
                        script.Append("async function ImportTemplate()");
                        script.Append("{ ");
                        if (result)
                        {
                            string var = "var obj = getGBill(\"" + PageCommon.GetCellName() + "\"); ";
                            script.Append(var);
                            string loginHtml = new CellScriptCreator("objCell").Login();
                            script.Append(loginHtml);
                            // The assignment on the next line overwrites this string, so only the
                            // Download, FDMore and size lines are appended.
                            string billOneDefineVar = " if (cellTOBillOne == null) { cellTOBillOne = await BillOneHelper.GetPackedBillOne(); GBill = objCell;}   ";
                            billOneDefineVar = " var Base64String = ReportPage.Download('" + templateId + "', '" + OperatorType.ReportTemplate.ToString() + "').value;\r\n ";
                            // FDMore is awaited, and its result is read through .value.
                            billOneDefineVar += " var k = (await cellTOBillOne.FDMore(\"Open2Base64\", Base64String)).value;\r\n ";
                            billOneDefineVar += " var Rows=await cellTOBillOne.GetRows(0)-1;var Cols=await cellTOBillOne.GetCols(0)-1;";
                            script.Append(billOneDefineVar);
                            script.Append("var result =await StructFormulaAndModel();");
                            script.Append("flag = ReportPage.UpdateAll(\"" + templateId + "\", result, Cols, Rows, 0, \"" + templateId + "\").value;");
                            script.Append("if(flag==true){");
                            script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);");
                            script.Append(" returnValue=\"true\"; }else{Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);}");
                        }
                        else
                        {
                            script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                        }
                        script.Append("}");
                        // Importing checks readiness the same way the old script did and awaits
                        // ImportTemplate in either case.
                        script.Append(" async function Importing(){ if (document.readyState==\"complete\")");
                        script.Append("{");
                        script.Append(" await ImportTemplate();");
                        script.Append("}");
                        script.Append("else");
                        script.Append("{");
                        script.Append("document.onreadystatechange = async function()");
                        script.Append("{");
                        script.Append(" if (document.readyState == \"complete\")");
                        script.Append("{");
                        script.Append(" await ImportTemplate();");
                        script.Append("}");
                        script.Append("}");
                        script.Append("} }");
                    }
                    catch (Ufida.T.EAP.ErrorInfo.BusinessException ex)
                    {
                        script.AppendFormat("Talert(\"{0}\",5);", ex.Message.Replace("\r\n", "<br/>"));
                    }
                    catch (Exception)
                    {
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    }
                }
            }
            catch (Exception)
            {
                script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0127\"),5);");
            }
            script.Append(" </script>");
            importScript = script.ToString();
            context.Data = importScript;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="OperatorType"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string Download(string ID, string OperatorType)
        {
            // Returns a stored file as Base64 so generated scripts can open it in the cell
            // control. ReportData ids are read from the report service, with a one-time fallback
            // to the format an import left in session. Any other operator type reads the template
            // format. An empty id, a missing record or any exception leaves the initial single
            // zero byte, which encodes as "AA==".
            Byte[] bt = new Byte[1];
            if (String.Compare(OperatorType, "ReportData", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (ID.Length > 0)
                {
                    try
                    {
                        ReportFormatDTO formatDTO = (ServiceFactory.getService() as IReportInterface).GetReportFormatByID(ID);
                        if (formatDTO == null)
                        {
                            // The session fallback covers report data that is not yet saved:
                            // ImportReportData stores its format under this key before the script
                            // calls Download.
                            if (TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] != null)
                            {
                                formatDTO = TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] as ReportFormatDTO;
                                // The staged format is used only when its ReportID equals the
                                // requested id, compared ignoring case.
                                if (formatDTO != null && !string.Equals(formatDTO.ReportID, ID, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    formatDTO = null;
                                }
                                // The entry is removed whether it matched or not, so a second
                                // Download for the same unsaved report finds nothing.
                                TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFormatDTO_ForCllFile");
                            }
                        }

                        if (formatDTO != null)
                            bt = formatDTO.FormatData;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                if (ID.Length > 0)
                {
                    try
                    {
                        ReportTemplateFormatDTO formatDTO = (ServiceFactory.getService() as ITemplateInterface).GetTemplateFormatByID(ID);
                        if (formatDTO != null)
                        {
                            // A TemplateBilloneData of null or of length 1 is treated as absent,
                            // and the original TemplateData is returned instead.
                            if (formatDTO.TemplateBilloneData == null
                                || formatDTO.TemplateBilloneData.Length == 1)
                                bt = formatDTO.TemplateData;
                            else
                                bt = formatDTO.TemplateBilloneData;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return Convert.ToBase64String(bt);
        }

        /// <summary>
        /// Report-data import for the older path. It builds year, month and department keywords
        /// from the post and reuses the id of an existing report that has the same keywords. Unless
        /// the operation is an Excel import, it stages the report DTOs in session and returns a
        /// script that opens the file through Download, builds the data model on the client and
        /// saves it through UpdateReportData.
        /// </summary>
        private void ImportReportData(PageLoadContext context)
        {
            // service is used for the keyword lookup, and the _IReportInterface field supplies the
            // new report id; the field is resolved again if it is null.
            IReportInterface service = ServiceFactory.getService() as IReportInterface;
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }
            // A new report id is taken first and is replaced below when a matching report already
            // exists.
            string reportId = _IReportInterface.GetReportId().ToString();
            StringBuilder script = new StringBuilder();
            script.Append(" <script language=\"javascript\" type=\"text/javascript\">");
            string fileName = UploadTemplate.FileName;
            try
            {
                fileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(fileName);
            }
            catch (Exception)
            {
                context.Data = "<script>top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);</script>";
                return;
            }

            // The keyword values come straight from the posted fields and may be empty.
            // HasSameReport fills in defaults only for its own check, so the stored keywords keep
            // the posted values.
            string year = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("year", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);
            string month = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("month", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);
            string deptname = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("deptname", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);

            List<ReportKeyWordsDataDTO> keyWordsDataList = new List<ReportKeyWordsDataDTO>();
            ReportKeyWordsDataDTO keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyYear";
            keyWordsDataDTO.KeyValue = year;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyMonth";
            keyWordsDataDTO.KeyValue = month;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyDeptName";
            keyWordsDataDTO.KeyValue = deptname;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            SetKeyList(keyWordsDataList, templateTypeId);

            ReportBasicDTO reportBasicDTO = new ReportBasicDTO();
            // HasSameReport returns the literal "false" when nothing matches and a generated
            // report name otherwise. Any other string therefore means a match, and the existing
            // report's id and basic DTO are reused so the import overwrites that report.
            if (HasSameReport(templateTypeId, year, month, deptname) != "false")
            {
                Dictionary<string, ReportKeyWordsDataDTO> keyWordsDataDictionary = new Dictionary<string, ReportKeyWordsDataDTO>();
                foreach (ReportKeyWordsDataDTO rpKeyWordsDTO in keyWordsDataList)
                {
                    // Dictionary.Add throws on a duplicate KeyName, so the list must hold each key
                    // only once after SetKeyList.
                    keyWordsDataDictionary.Add(rpKeyWordsDTO.KeyName, rpKeyWordsDTO);
                }
                // Single quotes in the template id are doubled to keep it inside the SQL string
                // literal. The keyword part of the filter comes from CreateKeyQuery.
                string where = "TemplateId='" + templateTypeId.Replace("'", "''") + "'";
                string whereEx = service.CreateKeyQuery(keyWordsDataDictionary);
                List<ReportBasicDTO> reportBasicList = service.GetReportBasicByWhere(where, whereEx, CurrentSubSys);
                if (reportBasicList.Count > 0)
                {
                    reportId = reportBasicList[0].ReportID;
                    reportBasicDTO = reportBasicList[0];
                }
            }

            // An Excel import stops after the lookup without building any script, and context.Data
            // stays as it was.
            if (opFlag.ToLower() == "importexcel")
            {
                return;
            }

            byte[] bt = UploadTemplate.FileBytes;
            // For a zip upload only the first entry is read. Its name replaces fileName and is
            // checked with CheckIfFileNamePenetrate before the entry's bytes replace bt.
            bool isZip = fileName.EndsWith(".zip");
            if (isZip)
            {
                ZipInputStream zipStream = new ZipInputStream(UploadTemplate.PostedFile.InputStream);
                ZipEntry entry = zipStream.GetNextEntry();
                if (entry != null)
                {
                    fileName = entry.Name;
                    Ufida.T.EAP.Utils.Security.RequestChecker.CheckIfFileNamePenetrate(fileName);
                    bt = new byte[zipStream.Length];
                    zipStream.Read(bt, 0, bt.Length);
                }
            }

            // A zip sent with opFlag importcll whose first entry is not a .cll file writes the
            // FP0104 alert into importScript and returns without setting context.Data.
            if (isZip && opFlag.ToLower() == "importcll" && !fileName.EndsWith(".cll", StringComparison.CurrentCultureIgnoreCase))
            {
                importScript = "<script language=\"javascript\" type=\"text/javascript\">Talert(UIPGetResouce(\"FormReport\",\"FP0104\"),5);</script>";
                return;
            }

            // The report is named after the file without its extension: "Sales.cll" gives "Sales".
            // A name whose only dot comes first, such as ".cll", stays whole, so the "FormReport"
            // fallback applies only to an empty name.
            int indStart = fileName.LastIndexOf('.');
            if (indStart > 0)
            {
                fileName = fileName.Substring(0, indStart);
            }
            if (fileName.Length < 1)
            {
                fileName = "FormReport";
            }

            try
            {
                string reportData = string.Empty;
                int sheets = 1;
                // The report inherits the template's SubSysId. If the lookup yields null, the
                // exception is caught by the outer block and shown as FP0126.
                ReportTemplateBasicDTO templateBasicDTO = templateService.GetTemplateBasicByID(templateTypeId);
                reportBasicDTO.CreateDate = CurrentUser.LoginDate;
                reportBasicDTO.Createor = CurrentUser.PersonName;
                reportBasicDTO.Memo = string.Empty;
                // The report is staged as Saved with UpdateDate set to DateTime.MaxValue.
                // UpdateReportData later creates it or updates it depending on whether the id
                // already exists.
                reportBasicDTO.ReportFlag = ReportFlagDTO.Saved;
                reportBasicDTO.ReportID = reportId;
                reportBasicDTO.ReportName = fileName;
                reportBasicDTO.SubSysId = templateBasicDTO.SubSysId;
                reportBasicDTO.TemplateId = templateTypeId;
                reportBasicDTO.TypeID = string.Empty;
                reportBasicDTO.UpdateDate = System.DateTime.MaxValue;
                reportBasicDTO.Updater = CurrentUser.PersonName;
                reportBasicDTO.UpdateID = reportId;

                // A file of one byte or less leaves the script with no statements.
                if (bt.Length > 1)
                {
                    try
                    {
                        ReportDataDTO dataDTO = null;
                        List<ReportDataDTO> dataList = new List<ReportDataDTO>();
                        for (int i = 0; i < sheets; i++)
                        {
                            dataDTO = new ReportDataDTO();
                            dataDTO.ReportData = reportData;
                            dataDTO.ReportID = reportId;
                            dataDTO.TemplateChanged = TemplateChangeFlagDTO.CllDataChangedTemplate;
                            dataDTO.TemplateId = templateTypeId;
                            dataDTO.UpdateID = reportId;
                            // Placeholder size of 50 columns by 30 rows and an empty ReportData.
                            // The client sends the real Cols, Rows and data to UpdateReportData,
                            // which performs the save.
                            dataDTO.Cols = 50;
                            dataDTO.Rows = 30;
                            dataList.Add(dataDTO);
                        }

                        ReportFormatDTO formatDTO = new ReportFormatDTO();
                        formatDTO.FormatData = bt;
                        formatDTO.ReportID = reportId;
                        formatDTO.UpdateID = reportId;

                        // Keywords are stamped with the final report id and forced to String
                        // before being staged.
                        foreach (ReportKeyWordsDataDTO rpKeyWordsDTO in keyWordsDataList)
                        {
                            rpKeyWordsDTO.ID = reportId;
                            rpKeyWordsDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
                        }

                        // Nothing reaches the database here. The DTOs wait in session until the
                        // generated script calls UpdateReportData, which creates or updates the
                        // report and then removes these entries.
                        TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] = reportBasicDTO;
                        TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] = formatDTO;
                        TPContext.Current.Session["_saveTUFOData_d_dataList"] = dataList;
                        TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] = keyWordsDataList;
                        TPContext.Current.Session["_saveTUFOData_d_ReportFlag"] = reportBasicDTO.ReportFlag;
                        // The same format DTO is also stored under a second key that Download
                        // reads once and removes, so the script can open an unsaved report.
                        TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] = formatDTO;

                        // The generated function opens the staged file through Download, reads the
                        // current sheet and its last indexes, builds the model with
                        // StructReportDataModel and calls UpdateReportData with reportId and
                        // UpdateId.
                        script.Append("function ImportReportData()");
                        script.Append("{");
                        string var = "var objCell = document.getElementById(\"" + PageCommon.GetCellName() + "\");";
                        script.Append(var);
                        string loginHtml = new CellScriptCreator("objCell").Login();
                        script.Append(loginHtml);
                        string billOneDefineVar = " if (cellTOBillOne == null) { cellTOBillOne = new Ufida.T.cellTOBillOne(); GBill = objCell;}   ";
                        billOneDefineVar = billOneDefineVar + "var Base64String = ReportPage.Download('" + reportId + "', '" + OperatorType.ReportData.ToString() + "').value;\r\n ";
                        billOneDefineVar += " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";
                        script.Append(billOneDefineVar);
                        script.Append("var CurSheet = cellTOBillOne.GetCurSheet();");
                        script.Append("var Rows = cellTOBillOne.GetRows(CurSheet) - 1;");
                        script.Append("var Cols = cellTOBillOne.GetCols(CurSheet) - 1;");
                        script.Append("var dataSource = StructReportDataModel();");
                        script.Append("var flag = ReportPage.UpdateReportData(\"" + reportId + "\",dataSource, Cols , Rows , CurSheet,\"\",\"" + UpdateId + "\").value;");
                        script.Append("if(flag==true)");
                        script.Append("{");
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);");
                        script.Append(" window.returnValue=true;");
                        script.Append("}");
                        script.Append("else");
                        script.Append("{");
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                        script.Append("}");
                        script.Append("}");
                        script.Append("if (document.readyState==\"complete\")");
                        script.Append("{");
                        script.Append("ImportReportData();");
                        script.Append("}");
                        script.Append("else");
                        script.Append("{");
                        script.Append("document.onreadystatechange = function()");
                        script.Append("{");
                        script.Append(" if (document.readyState == \"complete\")");
                        script.Append("{");
                        script.Append("ImportReportData();");
                        script.Append("}");
                        script.Append("}");
                        script.Append("}");
                    }
                    catch (Exception)
                    {
                        // Exceptions while staging or building the script show FP0126; so do
                        // exceptions from the setup above, through the outer catch.
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    }
                }
            }
            catch (Exception)
            {
                script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
            }
            script.Append(" </script>");
            importScript = script.ToString();
            context.Data = importScript;
        }

        /// <summary>
        /// Async counterpart of ImportReportData with the same keyword lookup and session staging.
        /// The file name is not cleaned, the zip entry name is not checked with
        /// CheckIfFileNamePenetrate, and the generated ImportReportData is async and awaits each
        /// cell call.
        /// </summary>
        private void ImportReportData_New(PageLoadContext context)
        {
            IReportInterface service = ServiceFactory.getService() as IReportInterface;
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }
            string reportId = _IReportInterface.GetReportId().ToString();
            StringBuilder script = new StringBuilder();
            script.Append(" <script language=\"javascript\" type=\"text/javascript\">");
            // The raw posted name is used; the extension and zip checks below work on it
            // unchanged.
            string fileName = UploadTemplate.FileName;

            string year = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("year", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);
            string month = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("month", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);
            string deptname = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("deptname", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);

            List<ReportKeyWordsDataDTO> keyWordsDataList = new List<ReportKeyWordsDataDTO>();
            ReportKeyWordsDataDTO keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyYear";
            keyWordsDataDTO.KeyValue = year;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyMonth";
            keyWordsDataDTO.KeyValue = month;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyDeptName";
            keyWordsDataDTO.KeyValue = deptname;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            SetKeyList(keyWordsDataList, templateTypeId);

            ReportBasicDTO reportBasicDTO = new ReportBasicDTO();
            if (HasSameReport(templateTypeId, year, month, deptname) != "false")
            {
                Dictionary<string, ReportKeyWordsDataDTO> keyWordsDataDictionary = new Dictionary<string, ReportKeyWordsDataDTO>();
                foreach (ReportKeyWordsDataDTO rpKeyWordsDTO in keyWordsDataList)
                {
                    keyWordsDataDictionary.Add(rpKeyWordsDTO.KeyName, rpKeyWordsDTO);
                }
                string where = "TemplateId='" + templateTypeId.Replace("'", "''") + "'";
                string whereEx = service.CreateKeyQuery(keyWordsDataDictionary);
                List<ReportBasicDTO> reportBasicList = service.GetReportBasicByWhere(where, whereEx, CurrentSubSys);
                if (reportBasicList.Count > 0)
                {
                    reportId = reportBasicList[0].ReportID;
                    reportBasicDTO = reportBasicList[0];
                }
            }

            if (opFlag.ToLower() == "importexcel")
            {
                return;
            }

            byte[] bt = UploadTemplate.FileBytes;
            bool isZip = fileName.EndsWith(".zip");
            if (isZip)
            {
                // Only the first zip entry is read, as on the older path.
                ZipInputStream zipStream = new ZipInputStream(UploadTemplate.PostedFile.InputStream);
                ZipEntry entry = zipStream.GetNextEntry();
                if (entry != null)
                {
                    fileName = entry.Name;
                    bt = new byte[zipStream.Length];
                    zipStream.Read(bt, 0, bt.Length);
                }
            }

            if (isZip && opFlag.ToLower() == "importcll" && !fileName.EndsWith(".cll", StringComparison.CurrentCultureIgnoreCase))
            {
                importScript = "<script language=\"javascript\" type=\"text/javascript\">Talert(UIPGetResouce(\"FormReport\",\"FP0104\"),5);</script>";
                return;
            }

            int indStart = fileName.LastIndexOf('.');
            if (indStart > 0)
            {
                fileName = fileName.Substring(0, indStart);
            }
            if (fileName.Length < 1)
            {
                fileName = "FormReport";
            }

            try
            {
                string reportData = string.Empty;
                int sheets = 1;
                ReportTemplateBasicDTO templateBasicDTO = templateService.GetTemplateBasicByID(templateTypeId);
                reportBasicDTO.CreateDate = CurrentUser.LoginDate;
                reportBasicDTO.Createor = CurrentUser.PersonName;
                reportBasicDTO.Memo = string.Empty;
                reportBasicDTO.ReportFlag = ReportFlagDTO.Saved;
                reportBasicDTO.ReportID = reportId;
                reportBasicDTO.ReportName = fileName;
                reportBasicDTO.SubSysId = templateBasicDTO.SubSysId;
                reportBasicDTO.TemplateId = templateTypeId;
                reportBasicDTO.TypeID = string.Empty;
                reportBasicDTO.UpdateDate = System.DateTime.MaxValue;
                reportBasicDTO.Updater = CurrentUser.PersonName;
                reportBasicDTO.UpdateID = reportId;

                if (bt.Length > 1)
                {
                    try
                    {
                        ReportDataDTO dataDTO = null;
                        List<ReportDataDTO> dataList = new List<ReportDataDTO>();
                        for (int i = 0; i < sheets; i++)
                        {
                            dataDTO = new ReportDataDTO();
                            dataDTO.ReportData = reportData;
                            dataDTO.ReportID = reportId;
                            dataDTO.TemplateChanged = TemplateChangeFlagDTO.CllDataChangedTemplate;
                            dataDTO.TemplateId = templateTypeId;
                            dataDTO.UpdateID = reportId;
                            dataDTO.Cols = 50;
                            dataDTO.Rows = 30;
                            dataList.Add(dataDTO);
                        }

                        ReportFormatDTO formatDTO = new ReportFormatDTO();
                        formatDTO.FormatData = bt;
                        formatDTO.ReportID = reportId;
                        formatDTO.UpdateID = reportId;

                        foreach (ReportKeyWordsDataDTO rpKeyWordsDTO in keyWordsDataList)
                        {
                            rpKeyWordsDTO.ID = reportId;
                            rpKeyWordsDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
                        }

                        TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] = reportBasicDTO;
                        TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] = formatDTO;
                        TPContext.Current.Session["_saveTUFOData_d_dataList"] = dataList;
                        TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] = keyWordsDataList;
                        TPContext.Current.Session["_saveTUFOData_d_ReportFlag"] = reportBasicDTO.ReportFlag;
                        TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] = formatDTO;

                        script.Append("async function ImportReportData()");
                        script.Append("{");
                        // objCell comes from BillOneHelper.GetPackedBillOne with the cell name,
                        // not from document.getElementById.
                        string var = "var objCell = await BillOneHelper.GetPackedBillOne(\"" + PageCommon.GetCellName() + "\");";
                        script.Append(var);
                        string loginHtml = new CellScriptCreator("objCell").Login();
                        script.Append(loginHtml);
                        string billOneDefineVar = " if (cellTOBillOne == null) { cellTOBillOne = await BillOneHelper.GetPackedBillOne(); GBill = objCell;}   ";
                        billOneDefineVar = billOneDefineVar + "var Base64String = ReportPage.Download('" + reportId + "', '" + OperatorType.ReportData.ToString() + "').value; ";
                        billOneDefineVar += " var k = (await cellTOBillOne.FDMore(\"Open2Base64\", Base64String)).value; ";
                        script.Append(billOneDefineVar);
                        script.Append("var CurSheet = await cellTOBillOne.GetCurSheet();");
                        script.Append("var Rows = await cellTOBillOne.GetRows(CurSheet) - 1;");
                        script.Append("var Cols = await cellTOBillOne.GetCols(CurSheet) - 1;");
                        script.Append("var dataSource = await StructReportDataModel();");
                        script.Append("var flag = ReportPage.UpdateReportData(\"" + reportId + "\",dataSource, Cols , Rows , CurSheet,\"\",\"" + UpdateId + "\").value;");
                        script.Append("if(flag==true)");
                        script.Append("{");
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);");
                        script.Append(" window.returnValue=true;");
                        script.Append("}");
                        script.Append("else");
                        script.Append("{");
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                        script.Append("}");
                        script.Append("}");
                        // The async function is started without await, both immediately and from
                        // onreadystatechange.
                        script.Append(" if (document.readyState==\"complete\")");
                        script.Append("{");
                        script.Append("ImportReportData();");
                        script.Append("}");
                        script.Append("else");
                        script.Append("{");
                        script.Append("document.onreadystatechange = function()");
                        script.Append("{");
                        script.Append(" if (document.readyState == \"complete\")");
                        script.Append("{");
                        script.Append("ImportReportData();");
                        script.Append("}");
                        script.Append("}");
                        script.Append("}");
                    }
                    catch (Exception)
                    {
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    }
                }
            }
            catch (Exception)
            {
                script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
            }
            script.Append(" </script>");
            importScript = script.ToString();
            context.Data = importScript;
        }

        /// <summary>
        /// Builds the year and month select markup with its default selection. The enabled year and
        /// period come from a "year.period" string. When that year is not later than the account
        /// start year it is raised to the start year, and the enabled month always becomes the
        /// start period. Years before the enabled year are omitted.
        /// </summary>
        private void InitSystemInfo()
        {
            // Both parts are parsed with Convert.ToInt32, so the service string is expected to
            // hold a year and a period separated by a dot.
            string[] enableYearPeroid = periodService.GetEnableYearAndPeriod().Split('.');
            if (enableYearPeroid.Length != 0)
            {
                enableYear = Convert.ToInt32(enableYearPeroid[0]);
                enableMonth = Convert.ToInt32(enableYearPeroid[1]);
            }

            // In both branches enableMonth ends up as startPeriod.CurrentPeriod; only the year
            // depends on the comparison.
            if (enableYear <= startPeriod.CurrentYear)
            {
                enableYear = startPeriod.CurrentYear;
                enableMonth = startPeriod.CurrentPeriod;
            }
            else
            {
                enableMonth = startPeriod.CurrentPeriod;
            }
            // YearTable keeps its empty default when the service returns no table, and then the
            // year select has no options.
            UFTable utable = new UFTable();
            utable = periodService.GetYears();
            if (utable != null && utable.DataTable != null)
            {
                YearTable = utable.DataTable;
            }
            // Months are listed for the enabled year, not for the year that ends up selected.
            MonthDtoList = periodService.GetPeriodOnlyList(enableYear) as List<PeriodDTO>;
            curMonth = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
            curYear = CurrentUser.LoginDate.Year.ToString();
            // A login year before the enabled year moves the default to the enabled year and
            // month. Otherwise the login date decides, and that branch assigns the same values as
            // the two lines above.
            if (Convert.ToInt32(curYear) < enableYear)
            {
                curYear = enableYear.ToString();
                curMonth = enableMonth.ToString();
            }
            else
            {
                curMonth = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
                curYear = CurrentUser.LoginDate.Year.ToString();
            }

            companyName = GetCompanyName();
            // Changing the year calls onYearComboClickHandler with the new value.
            yearSelectHtml.AppendLine("<select id=\"year\" name=\"year\" style=\"width: 120px; \" onchange=\"onYearComboClickHandler(this.value)\">");
            foreach (DataRow dr in YearTable.Rows)
            {
                // Years are compared as integers against the enabled year. The selected attribute
                // goes to the row whose text equals curYear.
                if (Convert.ToInt32(dr[0].ToString()) < enableYear)
                {
                    continue;
                }
                if (curYear == dr[0].ToString())
                {
                    yearSelectHtml.AppendLine("<option value=\"" + dr[0].ToString() + "\" selected=\"true\"> " + dr[0].ToString() + " </option>");
                }
                else
                {
                    yearSelectHtml.AppendLine("<option value=\"" + dr[0].ToString() + "\"> " + dr[0].ToString() + " </option>");
                }

            }
            yearSelectHtml.AppendLine("</select>");

            // The select is named month, which matches the posted field the imports read.
            monthSelectHtml.AppendLine("<select id=\"month\" name=\"month\" style=\"width: 120px\">");
            foreach (PeriodDTO fodto in MonthDtoList)
            {
                // When the default year is the enabled year, periods before the enabled month are
                // skipped: with enableMonth 4, periods 1 to 3 are left out. In any other year
                // every period is listed.
                if (curYear.ToString() == enableYear.ToString())
                {
                    if (fodto.CurrentPeriod < enableMonth)
                        continue;
                    if (curMonth == fodto.CurrentPeriod.ToString())
                    {
                        monthSelectHtml.AppendLine("<option value = \"" + fodto.CurrentPeriod.ToString() + "\" selected = \"true\">" + fodto.CurrentPeriod.ToString() + "</option>");
                    }
                    else
                        monthSelectHtml.AppendLine("<option value = \"" + fodto.CurrentPeriod.ToString() + "\">" + fodto.CurrentPeriod.ToString() + "</option>");
                }
                else
                {
                    if (curMonth == fodto.CurrentPeriod.ToString())
                    {
                        monthSelectHtml.AppendLine("<option value = \"" + fodto.CurrentPeriod.ToString() + "\" selected = \"true\">" + fodto.CurrentPeriod.ToString() + "</option>");
                    }
                    else
                        monthSelectHtml.AppendLine("<option value = \"" + fodto.CurrentPeriod.ToString() + "\">" + fodto.CurrentPeriod.ToString() + "</option>");
                }
            }

            // After the periods, four fixed quarter options are appended. Each option's value
            // equals its label, so a chosen quarter is posted as that text in the month field.
            for (int i = 1; i <= 4; i++)
            {
                string season = "一季度";
                switch (i)
                {
                    case 1:
                        season = "一季度";
                        break;
                    case 2:
                        season = "二季度";
                        break;
                    case 3:
                        season = "三季度";
                        break;
                    case 4:
                        season = "四季度";
                        break;
                }
                monthSelectHtml.AppendLine("<option value=\"" + season + "\">" + season + "</option>");

            }
            monthSelectHtml.AppendLine("</select>");
        }

        /// <summary>
        /// Reads CompanyName from the first row of the account table and clears the table
        /// afterwards. Returns an empty string when there are no rows.
        /// </summary>
        private string GetCompanyName()
        {
            string companyName = string.Empty;
            UFTable utable = new UFTable();
            utable = _IAccount.GetModifyAccount();
            // The table is tested for a DataTable before rows are read, so an empty account result
            // yields an empty name.
            if (utable.DataTable != null && utable.DataTable.Rows.Count > 0)
            {
                companyName = utable.DataTable.Rows[0]["CompanyName"].ToString();
                utable.Clear();
            }
            return companyName;
        }

        /// <summary>
        /// Ajax call that returns the periods of a year as Items. The enabled year and month are
        /// worked out as in InitSystemInfo, but into locals. For the enabled year, or when that
        /// year is -1, only periods at or after the enabled month are returned; for any other year,
        /// all periods are returned. With enabled month 4 in the enabled year, the list starts at
        /// period 4.
        /// </summary>
        [AjaxMethod]
        public IList<Item> GetPeriodList(string year)
        {
            string[] enableYearPeroid = periodService.GetEnableYearAndPeriod().Split('.');
            int enableYear = -1;
            int enableMonth = -1;

            // startPeriod is refreshed here before it is compared, so the result does not depend
            // on InitSystemInfo having run in the same request.
            GetAccountYear();
            if (enableYearPeroid.Length != 0)
            {
                enableYear = Convert.ToInt32(enableYearPeroid[0]);
                enableMonth = Convert.ToInt32(enableYearPeroid[1]);
            }

            if (enableYear <= startPeriod.CurrentYear)
            {
                enableYear = startPeriod.CurrentYear;
                enableMonth = startPeriod.CurrentPeriod;
            }
            else
            {
                enableMonth = startPeriod.CurrentPeriod;
            }

            List<Item> modelList = new List<Item>();
            IList<PeriodDTO> list = periodService.GetPeriodOnlyList(Convert.ToInt32(year));
            // The year argument is compared as text with the enabled year, so it must be in the
            // same plain digit form.
            if (year == enableYear.ToString() || enableYear == -1)
            {
                foreach (PeriodDTO fodto in list)
                {
                    if (fodto.CurrentPeriod >= enableMonth)
                    {
                        Item modele = new Item();
                        // Code is read through a cast to the base DTO type.
                        modele.Code = ((Ufida.T.EAP.Domains.DTO)fodto).Code;
                        modele.CurrentPeriod = fodto.CurrentPeriod;
                        modelList.Add(modele);
                    }
                }
                return modelList;
            }
            else
            {
                foreach (PeriodDTO fodto in list)
                {
                    Item modele = new Item();
                    modele.Code = ((Ufida.T.EAP.Domains.DTO)fodto).Code;
                    modele.CurrentPeriod = fodto.CurrentPeriod;
                    modelList.Add(modele);
                }
                return modelList;
            }
        }

        /// <summary>
        /// Checks whether the template already has a report with these year, month and department
        /// keywords. Empty arguments fall back to the login year, the period of the login date and
        /// the company name. Returns "false" when there is none, otherwise the name
        /// FormReportCommon.CreateKeyReportName builds from the keywords, so callers compare
        /// against the literal "false".
        /// </summary>
        [AjaxMethod]
        public string HasSameReport(string templateId, string year, string month, string deptName)
        {
            string result = "false";
            // The services are resolved again when null because this method is also called
            // directly through AjaxPro.
            if (periodService == null)
            {
                periodService = ServiceFactory.getService() as IPeriodService;
            }
            if (reportService == null)
            {
                reportService = ServiceFactory.getService() as IReportInterface;
            }
            year = year.Length > 0 ? year : CurrentUser.LoginDate.Year.ToString();
            month = month.Length > 0 ? month : periodService.GetPeriod(CurrentUser.LoginDate).ToString();
            deptName = deptName.Length > 0 ? deptName : GetCompanyName();

            List<ReportKeyWordsDataDTO> keyWordsDataList = new List<ReportKeyWordsDataDTO>();
            ReportKeyWordsDataDTO keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyYear";
            keyWordsDataDTO.KeyValue = year;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyMonth";
            keyWordsDataDTO.KeyValue = month;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyDeptName";
            keyWordsDataDTO.KeyValue = deptName;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            // Matching is done by the report service using the template id and the three keyword
            // values.
            if (reportService.HasSameReport(templateId, keyWordsDataList))
            {
                result = FormReportCommon.CreateKeyReportName(keyWordsDataList);
            }
            return result;
        }

        /// <summary>
        /// Returns the id of the first report of the template whose keywords match, or an empty
        /// string. Unlike HasSameReport it applies no defaults to empty arguments. It also runs
        /// SetKeyList, removes a KeyProof entry, and calls SetSubSys with the template's SubSysId
        /// before querying with CurrentSubSys.
        /// </summary>
        [AjaxMethod]
        public string GetSameReportId(string templateId, string year, string month, string deptName)
        {
            if (periodService == null)
            {
                periodService = ServiceFactory.getService() as IPeriodService;
            }
            List<ReportKeyWordsDataDTO> keyWordsDataList = new List<ReportKeyWordsDataDTO>();
            ReportKeyWordsDataDTO keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyYear";
            keyWordsDataDTO.KeyValue = year;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyMonth";
            keyWordsDataDTO.KeyValue = month;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            keyWordsDataDTO = new ReportKeyWordsDataDTO();
            keyWordsDataDTO.KeyName = "KeyDeptName";
            keyWordsDataDTO.KeyValue = deptName;
            keyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
            keyWordsDataList.Add(keyWordsDataDTO);

            // SetKeyList adjusts the list for the template before the KeyProof removal and the
            // lookup.
            SetKeyList(keyWordsDataList, templateId);

            // proofDTO starts as a fresh DTO that is not in the list, so Remove does nothing when
            // there is no KeyProof entry. Only the first KeyProof entry is removed.
            ReportKeyWordsDataDTO proofDTO = new ReportKeyWordsDataDTO();
            foreach (ReportKeyWordsDataDTO kwdto in keyWordsDataList)
            {
                if (String.Compare(kwdto.KeyName, "KeyProof", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    proofDTO = kwdto;
                    break;
                }
            }
            keyWordsDataList.Remove(proofDTO);

            string reportId = string.Empty;
            Dictionary<string, ReportKeyWordsDataDTO> keyWordsDataDictionary = new Dictionary<string, ReportKeyWordsDataDTO>();
            foreach (ReportKeyWordsDataDTO rpKeyWordsDTO in keyWordsDataList)
            {
                keyWordsDataDictionary.Add(rpKeyWordsDTO.KeyName, rpKeyWordsDTO);
            }
            // The template must exist, because its SubSysId is read straight from the lookup
            // result.
            ReportTemplateBasicDTO templateBasicDTO = templateService.GetTemplateBasicByID(templateId);
            SetSubSys(templateBasicDTO.SubSysId);
            // Single quotes in the template id are doubled, as in the import lookups.
            string where = "TemplateId='" + templateId.Replace("'", "''") + "'";
            string whereEx = _IReportInterface.CreateKeyQuery(keyWordsDataDictionary);
            List<ReportBasicDTO> reportBasicList = _IReportInterface.GetReportBasicByWhere(where, whereEx, CurrentSubSys);
            if (reportBasicList.Count > 0)
            {
                reportId = reportBasicList[0].ReportID;
            }
            return reportId;
        }

        /// <summary>
        /// Ajax entry used by the template import scripts. FormReportCommon.UpdateAll does the work
        /// with the same arguments.
        /// </summary>
        [AjaxMethod]
        public bool UpdateAll(string templateId, object[] result, int Cols, int Rows, int CurSheet, string theUpdateId)
        {
            return new FormReportCommon().UpdateAll(templateId, result, Cols, Rows, CurSheet, theUpdateId);
        }

        /// <summary>
        /// Ajax save step for report data. It needs the four session entries staged by an import,
        /// CreateReport or UpdateReport, and returns false when any of them is absent. When no
        /// stored report has the staged ReportID it creates the report; otherwise it updates it
        /// with the flag set back to Saved. The client data goes to
        /// FormReportCommon.UpdateReportData only if that step succeeded.
        /// </summary>
        [AjaxMethod]
        public bool UpdateReportData(string reportId, object dataSource, int cols,
            int rows, int curSheet, string sheetName,
            string updateId)
        {
            ReportBasicDTO rbdto = TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] as ReportBasicDTO;
            ReportFormatDTO rfdto = TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] as ReportFormatDTO;
            List<ReportDataDTO> rddtoList = TPContext.Current.Session["_saveTUFOData_d_dataList"] as List<ReportDataDTO>;
            List<ReportKeyWordsDataDTO> rdkddtoList = TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] as List<ReportKeyWordsDataDTO>;

            // When this check fails, the method returns before anything is removed, so the entries
            // that are present stay in session.
            if (rbdto == null || rfdto == null || rddtoList == null || rdkddtoList == null)
            {
                return false;
            }
            IReportInterface service = ServiceFactory.getService() as IReportInterface;
            bool result = false;
            ReportBasicDTO rbdtocheck = null;
            if (rbdto != null && !string.IsNullOrEmpty(rbdto.ReportID))
            {
                rbdtocheck = service.GetReportBasicByID(rbdto.ReportID);
            }
            // A lookup that returns null or an empty ReportID counts as no existing report.
            if (rbdtocheck == null || string.IsNullOrEmpty(rbdtocheck.ReportID))
            {

                result = service.CreateReport(rbdto, rfdto, rddtoList, rdkddtoList, rbdto.ReportFlag);
            }
            else
            {
                // An existing report is always saved back as Saved, whatever flag was staged.
                rbdto.ReportFlag = ReportFlagDTO.Saved;
                result = service.UpdateReport(rbdto, rfdto, rddtoList, rdkddtoList);
            }
            // The cell data is written only after the report row has been created or updated.
            if (result)
                result = new FormReportCommon().UpdateReportData(reportId, dataSource, cols, rows, curSheet, sheetName, updateId);
            // Once the calls return, the staged entries are removed whatever the outcome, so a
            // second call without a new import or Upload returns false. The ForCllFile entry is
            // left for Download to remove.
            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportBasicDTO");
            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFormatDTO");
            TPContext.Current.Session.Remove("_saveTUFOData_d_dataList");
            TPContext.Current.Session.Remove("_saveTUFOData_d_keyWordsDataList");
            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFlag");
            return result;
        }

        /// <summary>
        /// Ajax step that receives the cell content as Base64 and stages DTOs in session. Report
        /// data is staged through CreateReport or UpdateReport for a following UpdateReportData
        /// call, and templates through ProcessTemplate. Rows, cols, curSheet and updateId come from
        /// the request, not from the arguments. The method returns true once the branches return,
        /// including when OperatorType matches neither branch.
        /// </summary>
        [AjaxMethod]
        public bool Upload(string BillData, string OperatorType, string reportName,
            string templateId, string reportId, string currentSubSysId, string sessionId, string action, string ImportFlag,
            string year, string month, string deptname)
        {
            ServiceFactory.getService();
            IReportInterface reportService = ServiceFactory.getService() as IReportInterface;
            // Convert.FromBase64String throws on data that is not valid Base64, before any session
            // state is changed.
            Byte[] buffer = Convert.FromBase64String(BillData);
            importFlag = ImportFlag;
            // These request values feed the sheet fields that CreateReport, UpdateReport and
            // ProcessTemplate copy into their DTOs.
            Rows = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetInt("rows");
            Cols = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetInt("cols");
            curSheet = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetInt("curSheet");
            string theUpdateId = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("updateId");
            if (OperatorType.ToLower() == "reportdata")
            {
                List<ReportKeyWordsDataDTO> keyWordsDataList = new List<ReportKeyWordsDataDTO>();
                // The keyword source for an XML zip import is the memory-cache entry SetXml stored
                // under its importID, which arrives here as sessionId. The cached array is cloned
                // into the list, and the cache entry is removed so it is used only once.
                string cacheKey = string.Format("tufo_reportimport_xml_{0}", sessionId);
                if (Ufida.T.EAP.VCache.CacheManager.HasCache(cacheKey))
                {
                    Ufida.T.EAP.VCache.ICache cache = Ufida.T.EAP.VCache.CacheManager.getMemoryCache(cacheKey);
                    if (cache != null)
                    {
                        if (cache.Contains(cacheKey))
                        {
                            foreach (ReportKeyWordsDataDTO val in cache[cacheKey].Clone() as ReportKeyWordsDataDTO[])
                            {
                                keyWordsDataList.Add(val);
                            }
                        }
                    }

                    Ufida.T.EAP.VCache.CacheManager.RemoveCache(cacheKey);
                }
                else if (TPContext.Current.Session[sessionId] != null)
                {
                    // Without a cache entry, a keyword list kept in session under sessionId is
                    // used; otherwise the list stays empty.
                    keyWordsDataList = (List<ReportKeyWordsDataDTO>)TPContext.Current.Session[sessionId];
                }        
                SetKeyListByTemplateID(keyWordsDataList, templateId);
                // Non-empty year, month and deptname arguments override the matching keyword
                // values. Names are compared ignoring case, so KEYYEAR and KeyYear both match.
                foreach (ReportKeyWordsDataDTO redkeydto in keyWordsDataList)
                {
                    if (string.Compare(redkeydto.KeyName, "keyyear", StringComparison.OrdinalIgnoreCase) == 0 && year.Length > 0)
                    {
                        redkeydto.KeyValue = year;
                    }
                    if (string.Compare(redkeydto.KeyName, "keymonth", StringComparison.OrdinalIgnoreCase) == 0 && month.Length > 0)
                    {
                        redkeydto.KeyValue = month;
                    }
                    if (string.Compare(redkeydto.KeyName, "KeyDeptName", StringComparison.OrdinalIgnoreCase) == 0 && deptname.Length > 0)
                    {
                        redkeydto.KeyValue = deptname;
                    }
                }

                // For a modify action the template id is taken from the stored report, and the
                // templateId argument is ignored.
                if (String.Compare(action, "modify", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    templateId = reportService.GetReportBasicByID(reportId).TemplateId;
                }

                // An empty updateId falls back to the report id.
                if (theUpdateId.Length < 1)
                {
                    theUpdateId = reportId;
                }
                if (String.Compare(action, "modify", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    UpdateReport(reportId, theUpdateId, buffer, keyWordsDataList);
                }
                else
                {
                    CreateReport(reportId, templateId, reportName, theUpdateId, keyWordsDataList, buffer);
                }
            }
            else if (OperatorType.ToLower() == "reporttemplate")
            {
                // For a template, sessionId is passed on as the update id of the staged DTOs.
                ProcessTemplate(templateId, sessionId, buffer);
            }
            // CreateReport swallows its own exceptions, so a failure there still ends in true.
            return true;
        }

        /// <summary>
        /// Stages a template re-save in session. It loads the template's basic DTO and builds one
        /// formula entry and one model entry per sheet, using Rows and Cols from the request. It
        /// stores the bytes as both TemplateData and TemplateBilloneData, writes the DTOs under the
        /// _saveTUFOData_ template keys, and records an operation log entry.
        /// </summary>
        private void ProcessTemplate(string templateId, string updateID, byte[] bt)
        {
            ServiceFactory.getService();
            IOperationLogService iOperationLogService = ServiceFactory.getService() as IOperationLogService;
            string theSolutionID = templateId;
            ReportTemplateFormulasDTO formula = new ReportTemplateFormulasDTO();
            List<ReportTemplateFormulasDTO> formulaList = new List<ReportTemplateFormulasDTO>();
            ReportTemplateModelDTO model = new ReportTemplateModelDTO();
            List<ReportTemplateModelDTO> modelList = new List<ReportTemplateModelDTO>();
            ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
            FormReportCommon commonService = new FormReportCommon();
            // The template must exist; its basic DTO is changed directly and staged.
            ReportTemplateBasicDTO templateBasicDTO = templateService.GetTemplateBasicByID(theSolutionID);
            templateBasicDTO.UpdateID = updateID;
            templateBasicDTO.UpdateDate = CurrentUser.LoginDate;
            templateBasicDTO.Updater = CurrentUser.PersonName;
            string templateStyle = string.Empty;
            string formulaText = string.Empty;

            // The curSheet field doubles as the loop counter and ends equal to totalSheet. Because
            // totalSheet is 1, one formula and one model entry are built, for sheet 0.
            for (curSheet = 0; curSheet < totalSheet; curSheet++)
            {
                formulaText = string.Empty;

                formula = new ReportTemplateFormulasDTO();
                formula.FormulaText = formulaText;
                formula.TemplateID = theSolutionID;
                formula.Sheet = curSheet;
                formula.UpdateID = updateID;
                formula.SheetName = string.Empty;
                formulaList.Add(formula);

                templateStyle = string.Empty;
                model = new ReportTemplateModelDTO();
                model.Rows = Rows;
                model.Cols = Cols;
                model.Sheet = curSheet;
                model.TemplateStyle = templateStyle;
                model.TemplateID = theSolutionID;
                model.UpdateID = updateID;
                model.SheetName = string.Empty;
                modelList.Add(model);
            }
            ReportTemplateFormatDTO format = new ReportTemplateFormatDTO();
            format.TemplateID = theSolutionID;
            format.TemplateData = bt;
            // With the bytes in both fields, Download returns TemplateBilloneData for this
            // template whenever it is longer than one byte.
            format.TemplateBilloneData = bt;
            format.UpdateID = updateID;

            // These keys differ from the _saveTUFOData_d_ report keys, so UpdateReportData does
            // not read them.
            TPContext.Current.Session["_saveTUFOData_basicDTO"] = templateBasicDTO;
            TPContext.Current.Session["_saveTUFOData_ReportTemplateFormatDTO"] = format;
            TPContext.Current.Session["_saveTUFOData_formulaList"] = formulaList;
            TPContext.Current.Session["_saveTUFOData_modelList"] = modelList;
            // The log entry is written as the DTOs are staged, before anything is saved.
            iOperationLogService.AddLog(BringType.BussinessData, "FIR01", "Edit",
                "修改T-UFO模板" + templateBasicDTO.Code, Status.Succeed, templateBasicDTO.MenuCode, "修改T-UFO模板" + templateBasicDTO.Name);
        }

        /// <summary>
        /// Stages a new report in session for UpdateReportData. The report name falls back to the
        /// template name when importFlag or reportName is empty. The flag is Saved when importFlag
        /// is "import" and DataChanged otherwise, and the uploaded bytes become the format data.
        /// Exceptions inside the try block are caught and ignored, and then nothing is staged by
        /// this call.
        /// </summary>
        private void CreateReport(string reportId, string templateId, string reportName, string updateID, List<ReportKeyWordsDataDTO> keyWordsDataList,
                byte[] bt)
        {
            // This is the same list object as the argument, so entries added below also appear in
            // the caller's list.
            List<ReportKeyWordsDataDTO> keyWordsDataDTOList = keyWordsDataList;
            ReportTemplateBasicDTO templateBasicDTO = (ServiceFactory.getService() as ITemplateInterface).GetTemplateBasicByID(templateId);
            // The template lookup sits outside the try block and supplies the fallback name as
            // well as the ReportCode and SubSysId below.
            if (importFlag.Length < 1 || reportName.Length < 1)
            {
                reportName = templateBasicDTO.Name;
            }
            ServiceFactory.getService();

            try
            {
                ReportBasicDTO reportBasicDTO = new ReportBasicDTO();
                reportBasicDTO.ReportID = reportId;
                // importFlag is compared lower-cased, so "Import" also gives the Saved flag.
                if (importFlag.Length > 0 && importFlag.ToLower() == "import")
                {
                    reportBasicDTO.ReportFlag = ReportFlagDTO.Saved;
                }
                else
                {
                    reportBasicDTO.ReportFlag = ReportFlagDTO.DataChanged;
                }
                reportBasicDTO.TemplateId = templateId;
                reportBasicDTO.TypeID = string.Empty;
                reportBasicDTO.UpdateDate = System.DateTime.MaxValue;
                reportBasicDTO.Updater = string.Empty;
                reportBasicDTO.CreateDate = CurrentUser.LoginDate;
                reportBasicDTO.Createor = CurrentUser.PersonName;
                reportBasicDTO.ReportName = reportName;
                reportBasicDTO.UpdateID = updateID;

                // The report takes its code and subsystem from the template.
                reportBasicDTO.ReportCode = templateBasicDTO.Code;
                reportBasicDTO.SubSysId = templateBasicDTO.SubSysId;

                string reportData = string.Empty;
                ReportDataDTO dataDTO = new ReportDataDTO();
                List<ReportDataDTO> dataList = new List<ReportDataDTO>();

                // With totalSheet at 1, one data row is built, for sheet 0, sized from the
                // request's Cols and Rows.
                for (int i = 0; i < totalSheet; i++)
                {
                    reportData = string.Empty;

                    dataDTO = new ReportDataDTO();
                    dataDTO.ReportID = reportId;
                    dataDTO.TemplateChanged = TemplateChangeFlagDTO.CllDataChangedTemplate;
                    dataDTO.TemplateId = templateId;
                    dataDTO.ReportData = reportData;
                    dataDTO.UpdateID = updateID;
                    dataDTO.Cols = Cols;
                    dataDTO.Rows = Rows;
                    dataDTO.Sheet = i;
                    dataDTO.SheetName = string.Empty;
                    dataList.Add(dataDTO);
                }

                ReportFormatDTO formatDTO = new ReportFormatDTO();
                formatDTO.ReportID = reportId;
                formatDTO.FormatData = bt;
                formatDTO.UpdateID = updateID;

                // When no keywords arrived, KeyYear and KeyMonth are filled from the login date,
                // so the report still carries a period.
                if (keyWordsDataDTOList.Count < 1)
                {
                    ReportKeyWordsDataDTO keyWordDataDTO = new ReportKeyWordsDataDTO();
                    keyWordDataDTO.ID = reportId;
                    keyWordDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
                    keyWordDataDTO.KeyName = "KeyYear";
                    keyWordDataDTO.KeyValue = CurrentUser.LoginDate.Year.ToString();
                    keyWordsDataDTOList.Add(keyWordDataDTO);

                    keyWordDataDTO = new ReportKeyWordsDataDTO();
                    keyWordDataDTO.ID = reportId;
                    keyWordDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
                    keyWordDataDTO.KeyName = "KeyMonth";
                    keyWordDataDTO.KeyValue = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
                    keyWordsDataDTOList.Add(keyWordDataDTO);
                }


                // SetKeyListByTemplateID runs after the defaults are added, then every entry is
                // stamped with the report id and forced to String.
                SetKeyListByTemplateID(keyWordsDataDTOList, templateId);

                foreach (ReportKeyWordsDataDTO rpKeyWordsDTO in keyWordsDataDTOList)
                {
                    rpKeyWordsDTO.ID = reportId;
                    rpKeyWordsDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
                }

                // The same five session keys that ImportReportData fills are written here. The
                // ForCllFile key is not written, so Download cannot fall back to session for this
                // report.
                TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] = reportBasicDTO;
                TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] = formatDTO;
                TPContext.Current.Session["_saveTUFOData_d_dataList"] = dataList;
                TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] = keyWordsDataDTOList;
                TPContext.Current.Session["_saveTUFOData_d_ReportFlag"] = reportBasicDTO.ReportFlag;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stages an update of an existing report. It reloads the basic DTO, stamps the update
        /// fields, builds placeholder data rows per sheet, reuses or creates the format with the
        /// new bytes, and stages everything in session for UpdateReportData. Exceptions are
        /// rethrown unchanged.
        /// </summary>
        private void UpdateReport(string reportId, string updateID, byte[] bt, List<ReportKeyWordsDataDTO> keyWordsDataList)
        {
            try
            {
                IReportInterface reportService = ServiceFactory.getService() as IReportInterface;
                // The report must exist, because its DTO is changed directly.
                ReportBasicDTO reportBasicDTO = reportService.GetReportBasicByID(reportId);
                reportBasicDTO.UpdateID = updateID;
                reportBasicDTO.UpdateDate = CurrentUser.LoginDate;
                reportBasicDTO.Updater = CurrentUser.PersonName;

                string reportData = string.Empty;
                ReportDataDTO reportDataDTO = new ReportDataDTO();
                List<ReportDataDTO> dataList = new List<ReportDataDTO>();

                // As in CreateReport, one data row for sheet 0 is built with the request's Cols
                // and Rows and an empty ReportData.
                for (int i = 0; i < totalSheet; i++)
                {
                    reportDataDTO = new ReportDataDTO();

                    reportDataDTO.Cols = Cols;
                    reportDataDTO.Rows = Rows;
                    reportData = string.Empty;
                    reportDataDTO.ReportData = reportData;
                    reportDataDTO.ReportID = reportId;
                    reportDataDTO.Sheet = i;
                    reportDataDTO.SheetName = string.Empty;
                    reportDataDTO.TemplateId = reportBasicDTO.TemplateId;
                    reportDataDTO.TemplateChanged = TemplateChangeFlagDTO.CllDataChangedTemplate;
                    reportDataDTO.UpdateID = updateID;
                    dataList.Add(reportDataDTO);
                }

                // An existing format keeps its other fields and only gets new bytes. A report
                // without a stored format gets a new one keyed by its ReportID.
                ReportFormatDTO formatDTO = reportService.GetReportFormatByID(reportId);
                if (formatDTO == null)
                {
                    formatDTO = new ReportFormatDTO();
                    formatDTO.FormatData = bt;
                    formatDTO.ReportID = reportBasicDTO.ReportID;
                }
                else
                {
                    formatDTO.FormatData = bt;
                }
                formatDTO.UpdateID = updateID;

                // A null keyword list becomes an empty one, so SetKeyListByTemplateID always
                // receives a list.
                if (keyWordsDataList == null)
                {
                    keyWordsDataList = new List<ReportKeyWordsDataDTO>();
                }
                SetKeyListByTemplateID(keyWordsDataList, reportBasicDTO.TemplateId);

                foreach (ReportKeyWordsDataDTO rpKeyWordsDTO in keyWordsDataList)
                {
                    // For a report flagged ExceldataedLocked, the KeyDeptName value is replaced by
                    // the FPTool0063 resource string.
                    if (reportBasicDTO.ReportFlag == ReportFlagDTO.ExceldataedLocked
                        && string.Compare(rpKeyWordsDTO.KeyName.ToLower(), "KeyDeptName", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        rpKeyWordsDTO.KeyValue = GetResourceName("FPTool0063");
                    }
                    rpKeyWordsDTO.ID = reportId;
                    rpKeyWordsDTO.KeyDataType = ReportKeyWordsDataTypeDTO.String;
                }

                // The same session keys CreateReport uses are written, so UpdateReportData handles
                // both the same way.
                TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] = reportBasicDTO;
                TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] = formatDTO;
                TPContext.Current.Session["_saveTUFOData_d_dataList"] = dataList;
                TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] = keyWordsDataList;
                TPContext.Current.Session["_saveTUFOData_d_ReportFlag"] = reportBasicDTO.ReportFlag;
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Ajax entry for the upload post. ProcessPostData runs the overload below with a
        /// PageLoadContext, and this method returns that context to the client.
        /// </summary>
        [AjaxMethod]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext Button1_Click()
        {
            return ProcessPostData(Button1_Click);
        }

        /// <summary>
        /// Routes to the older or the async upload handler with the same browser test that
        /// Page_Load uses.
        /// </summary>
        protected void Button1_Click(PageLoadContext context)
        {
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                ToUpload(context);
            }
            else
            {
                ToUpload_New(context);
            }
        }

        /// <summary>
        /// Builds clientScript for the older path. For report data it downloads the template into
        /// the cell control through InvokeData.ashx, clears the range from row 1, column 1, blanks
        /// cells whose text is the fixed formula-cell marker, and hides Button1, the file row,
        /// Button2 and submit. For other operator types it only hides the next element.
        /// </summary>
        protected void CreateScript()
        {
            string pageEventInit = string.Empty;
            string theScript = string.Empty;
            // cellTOBillOne is created only when it is still null, and GBill is pointed at objCell
            // at the same time.
            string billOneDefineVar = " if (cellTOBillOne == null)\r\n {cellTOBillOne = new Ufida.T.cellTOBillOne(); \r\n GBill = objCell; \r\n}";
            if (this.CurrentOperatorType == OperatorType.ReportData)
            {
                theScript += " var firsturlNum = top.location.href.lastIndexOf('/');\r\n ";
                theScript += "var theurl = top.location.href.substr(0, firsturlNum);\r\n";
                // The URL is built from the top window's location and passes templateTypeId with
                // the operator parameter set to ReportTemplate, so the template of the report is
                // what gets downloaded.
                theScript += "theurl += '/../../TUFO/FormReport/InvokeData.ashx?ID=" + templateTypeId + "&" + OperateTypeParaName + "=" + OperatorType.ReportTemplate.ToString() + "';\r\n";
                theScript += "cellTOBillOne.Download2(theurl);\r\n";
                // For importxml the clearing code is placed inside a loadImortData function.
                // SetXml appends the closing brace after the replayed cell values, so the two
                // scripts are meant to be combined.
                if (opFlag.ToLower() == "importxml")
                {
                    theScript += "function loadImortData(){";
                }
                // rows and cols are the last indexes, each a count minus 1, so the clear covers
                // 1..rows by 1..cols and the loop below walks the same range.
                theScript += "var rows=cellTOBillOne.GetRows(0)-1;\r\n var cols=cellTOBillOne.GetCols(0)-1;\r\n cellTOBillOne.SelectRange(1,1,rows,cols);\r\n cellTOBillOne.Clear(1);\r\n";
                // Cells whose text equals the fixed marker are set to an empty string, and all
                // other cells keep their content.
                theScript += "var _formulaText = ''\r\n               for (var row = 1; row <= rows; row++)\r\n               {\r\n                   for (var col = 1; col <= cols; col++)\r\n                   {\r\n\r\n                       _formulaText = cellTOBillOne.GetCellString2(col,row, 0);\r\n                       if (_formulaText == '公式单元') {\r\n                           cellTOBillOne.S(col,row,0,'');\r\n                       }                   \r\n                   }\r\n               }\r\n               ";
                // The elements are looked up by id without a null check in the script, so the page
                // markup must contain Button1, upFileRow, Button2 and submit.
                theScript += "var btn1=document.getElementById(\"Button1\");btn1.style.display=\"none\";\r\n";
                theScript += "var upFileRow = document.getElementById(\"upFileRow\");upFileRow.style.display = \"none\";\r\n";
                theScript += "var btn2 = document.getElementById(\"Button2\");btn2.style.display = \"none\";\r\n";
                theScript += "var btnsub = document.getElementById(\"submit\");btnsub.style.display = \"none\";\r\n";
            }
            else
            {
                // For templates only the next element is hidden.
                theScript = "var next = document.getElementById(\"next\");next.style.display = \"none\";";
            }
            // pageEventInit is empty, so clientScript is the BillOne setup followed by the chosen
            // script.
            clientScript = billOneDefineVar + pageEventInit + theScript;
        }

        /// <summary>
        /// Async version of CreateScript. The steps are the same, with every cell call awaited. The
        /// loadImortData function opened for importxml is closed here, and everything is wrapped in
        /// an async ImportSingleDataFileClientJs, which billOneLoadOk calls first.
        /// </summary>
        protected void CreateScript_New()
        {
            string pageEventInit = string.Empty;
            string theScript = string.Empty;
            // The await is valid only because the whole script ends up inside the async wrapper
            // built below.
            string billOneDefineVar = " if (cellTOBillOne == null)\r\n {cellTOBillOne = await BillOneHelper.GetPackedBillOne(); \r\n GBill = objCell; \r\n}";
            if (this.CurrentOperatorType == OperatorType.ReportData)
            {
                theScript += " var firsturlNum = top.location.href.lastIndexOf('/');\r\n ";
                theScript += "var theurl = top.location.href.substr(0, firsturlNum);\r\n";
                theScript += "theurl += '/../../TUFO/FormReport/InvokeData.ashx?ID=" + templateTypeId + "&" + OperateTypeParaName + "=" + OperatorType.ReportTemplate.ToString() + "';\r\n";
                // Download2 is awaited so the sheet is loaded before its size is read.
                theScript += "await cellTOBillOne.Download2(theurl);\r\n";
                if (opFlag.ToLower() == "importxml")
                {
                    theScript += "async function loadImortData(){";
                }
                theScript += "var rows=await cellTOBillOne.GetRows(0)-1;\r\n var cols=await cellTOBillOne.GetCols(0)-1;\r\n await cellTOBillOne.SelectRange(1,1,rows,cols);\r\n await cellTOBillOne.Clear(1);\r\n";
                theScript += "var _formulaText = ''\r\n               for (var row = 1; row <= rows; row++)\r\n               {\r\n                   for (var col = 1; col <= cols; col++)\r\n                   {\r\n\r\n                       _formulaText = await cellTOBillOne.GetCellString2(col,row, 0);\r\n                       if (_formulaText == '公式单元') {\r\n                           await cellTOBillOne.S(col,row,0,'');\r\n                       }                   \r\n                   }\r\n               }\r\n               ";
                theScript += "var btn1=document.getElementById(\"Button1\");btn1.style.display=\"none\";\r\n";
                theScript += "var upFileRow = document.getElementById(\"upFileRow\");upFileRow.style.display = \"none\";\r\n";
                theScript += "var btn2 = document.getElementById(\"Button2\");btn2.style.display = \"none\";\r\n";
                theScript += "var btnsub = document.getElementById(\"submit\");btnsub.style.display = \"none\"; \r\n";
            }
            else
            {
                theScript = "var next = document.getElementById(\"next\");next.style.display = \"none\";";
            }
            // This closing brace makes loadImortData complete on its own, so SetXml_New, unlike
            // SetXml, does not close it.
            if (opFlag.ToLower() == "importxml")
            {
                theScript += " } ";
            }
            // The wrapper is a declaration only; nothing in this string calls it.
            StringBuilder sb = new StringBuilder();
            clientScript = billOneDefineVar + pageEventInit + theScript;
            sb.Append("async function ImportSingleDataFileClientJs(){");
            sb.Append(clientScript);
            sb.Append("};");
            clientScript = sb.ToString();
        }

        /// <summary>
        /// Ajax call that returns a new report id from the report service as a string. SetXml also
        /// calls it directly for the default target report.
        /// </summary>
        [AjaxMethod]
        public string GetReportId()
        {
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }
            return _IReportInterface.GetReportId().ToString();
        }

        /// <summary>
        /// Ajax helper that URL-encodes a report name with Server.UrlEncode.
        /// </summary>
        [AjaxMethod]
        public string UrlEnCode(string reportName)
        {
            return Server.UrlEncode(reportName);
        }

        /// <summary>
        /// Tells whether a report (for ReportData) or a template (for ReportTemplate) with this id
        /// has a non-empty name. Operator names are compared ignoring case, and any other value
        /// returns false.
        /// </summary>
        [AjaxMethod]
        public bool ExistReport(string reportId, string currentOperate)
        {
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }
            // For report data, a missing record or an empty ReportName both return false.
            if (String.Compare(currentOperate, OperatorType.ReportData.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                ReportBasicDTO basicDTO = _IReportInterface.GetReportBasicByID(reportId);
                // basicDTO is tested for null before its name is read.
                if (basicDTO != null && basicDTO.ReportName.Length > 0)
                {
                    return true;
                }
                return false;
            }
            else if (String.Compare(currentOperate, OperatorType.ReportTemplate.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (templateService.GetTemplateBasicByID(reportId).Name.Length > 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Adds the four default keyword entries to the unzip result, each keyed _KeyWord_ plus the
        /// keyword name. An entry is added only where the archive did not supply one, so archive
        /// values win. If the archive set _KeyWord_KeyYear, it keeps that, while _KeyWord_KeyMonth
        /// gets the posted month.
        /// </summary>
        private void addDefaultKeyWorlds(Dictionary<string, string> xmlinfo, string year, string month, string deptname, string keyProof)
        {
            // The key prefix must match the one ImportFileUnZipHelper uses for keywords found in
            // the archive.
            string key = string.Format("_KeyWord_{0}", "KeyYear");
            if (!xmlinfo.ContainsKey(key))
            {
                xmlinfo.Add(key, year);
            }

            key = string.Format("_KeyWord_{0}", "KeyMonth");
            if (!xmlinfo.ContainsKey(key))
            {
                xmlinfo.Add(key, month);
            }

            key = string.Format("_KeyWord_{0}", "KeyDeptName");
            if (!xmlinfo.ContainsKey(key))
            {
                xmlinfo.Add(key, deptname);
            }

            key = string.Format("_KeyWord_{0}", "KeyProof");
            if (!xmlinfo.ContainsKey(key))
            {
                xmlinfo.Add(key, keyProof);
            }
        }



        /// <summary>
        /// Older-path XML import. When the post carries a non-empty file and opFlag is importxml,
        /// it reads the XML directly or from a zip and turns each cell element into script that
        /// writes the value into the cell control. It then appends an ImportReportData function
        /// that uploads the sheet and saves it. The result goes to resultJS; a failed unzip or an
        /// XmlException leaves only an alert there.
        /// </summary>
        private void SetXml()
        {
            string importFileName = string.Empty;
            StringBuilder script = new StringBuilder();

            string year = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("year", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);
            string month = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("month", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);
            string deptname = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("deptname", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);

            // Without a posted file, or with any other opFlag, nothing is generated and resultJS
            // keeps its value.
            if (this.UploadTemplate.PostedFile != null
                    && this.UploadTemplate.PostedFile.InputStream != null
                    && this.UploadTemplate.PostedFile.InputStream.Length > 0
            && opFlag.ToLower() == "importxml")
            {
                // As in ImportZipData, the parser has no resolver, so no external entities or DTDs
                // are fetched.
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;

                // A zip goes through ImportFileUnZipHelper. Its dictionary maps _FileInfo_datafile
                // to the data file name and _File_ plus that name to the file text, and it also
                // collects keywords.
                if (this.UploadTemplate.FileName.EndsWith(".zip"))
                {
                    //解压zip文件
                    importFileName = UploadTemplate.FileName.Replace(".zip", string.Empty);
                    ImportFileUnZipHelper unzipHelper = new ImportFileUnZipHelper(new ZipInputStream(UploadTemplate.PostedFile.InputStream), ReportKeyWordsDataTypeDTO.String);
                    Dictionary<string, string> unzipFileInfo = unzipHelper.UnzipFileInfo;

                    // While the helper is still Unziping, the posted year, month and department
                    // and a KeyProof of "Y" are added as defaults, and the state is set to
                    // complete. Any state other than UnzipSuccess after that ends with the FP0104
                    // alert.
                    if (unzipHelper.GetUnZipFlag() == UnZipFlag.Unziping)
                    {
                        addDefaultKeyWorlds(unzipFileInfo, year, month, deptname, "Y");
                        unzipHelper.SetFlagComplete();
                    }

                    // An UnzipSuccess state is required before the dictionary is read.
                    if (unzipHelper.GetUnZipFlag() != UnZipFlag.UnzipSuccess)
                    {
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0104\"),5);");
                        resultJS = script.ToString();
                        return;
                    }
                    // The dictionary indexer throws KeyNotFoundException when either key is
                    // absent. That exception is not an XmlException, so it is not caught below.
                    string importFileKey = string.Format("_File_{0}", unzipFileInfo["_FileInfo_datafile"]);
                    xml = unzipFileInfo[importFileKey];

                    List<ReportKeyWordsDataDTO> keyWordList = unzipHelper.GetKeyWordListInDict();
                    importID = System.Guid.NewGuid().ToString();
                    string cacheKey = string.Format("tufo_reportimport_xml_{0}", importID);
                    ICache cache = CacheManager.getMemoryCache(cacheKey);
                    // The keyword array is cached under a key built from the new importID. Upload
                    // reads that entry and removes it when the generated script passes importID
                    // back as sessionId.
                    cache.Add(cacheKey, keyWordList.ToArray());
                    CacheManager.SetMemoryCache(cacheKey, cache);
                }
                else
                {
                    // For a plain .xml upload, no keywords are cached, and importID stays empty
                    // unless set earlier.
                    importFileName = UploadTemplate.FileName.Replace(".xml", string.Empty);
                    Byte[] buffer = UploadTemplate.FileBytes;
                    // A plain .xml file is decoded as GB2312 before parsing.
                    xml = System.Text.Encoding.GetEncoding("gb2312").GetString(buffer);
                }

                try
                {
                    // The whole text is lower-cased first. Element and attribute names therefore
                    // match reportmodel, sheet, total, row and col in any case, and cell values
                    // are lower-cased too.
                    xml = xml.ToLower();
                    xd.LoadXml(xml);
                    XmlElement xe = xd.DocumentElement;
                    // reportmodel/sheet/total gives the sheet size. SetRows and SetCols receive
                    // count plus 1, so rows="20" becomes SetRows(21,0). A total element without a
                    // rows attribute ends the method with resultJS unchanged.
                    XmlNode xn = xd.SelectSingleNode("reportmodel/sheet/total");
                    int iRows = 0;
                    int iCols = 0;

                    if (xn.Attributes["rows"] != null)
                    {
                        if (int.TryParse(xn.Attributes["rows"].Value, out iRows) && xn.Attributes["cols"] != null)
                        {
                            int.TryParse(xn.Attributes["cols"].Value, out iCols);
                            script.Append("cellTOBillOne.SetRows(" + (iRows + 1).ToString() + ",0);");
                            script.Append("cellTOBillOne.SetCols(" + (iCols + 1).ToString() + ",0);");
                        }
                    }
                    else
                    {
                        // This return skips the alert and the save function, so the page gets no
                        // import script.
                        return;
                    }

                    // Both indexes start at -1, so nodes before the first one with valid row and
                    // col are skipped. A row or col that fails to parse becomes 0, and the node is
                    // skipped as well.
                    int iRow = -1;
                    int iCol = -1;
                    string cellValue = string.Empty;
                    if (xe.ChildNodes.Count > 0)
                    {
                        // Only children of the root's first child are read, so only the first
                        // sheet is imported.
                        foreach (XmlNode xmlN in xe.ChildNodes[0].ChildNodes)
                        {
                            // The total node was already used for the size and is not a cell.
                            if (xmlN.Name.ToLower() == "total")
                            {
                                continue;
                            }
                            if (xmlN.Attributes["row"] != null && xmlN.Attributes["col"] != null)
                            {
                                int.TryParse(xmlN.Attributes["row"].Value, out iRow);
                                int.TryParse(xmlN.Attributes["col"].Value, out iCol);
                            }

                            // Positions start at 1, so row 0 or column 0 is never written.
                            if (iRow > 0 && iCol > 0 && iRow > 0)
                            {
                                // Values are trimmed, CR and LF are removed, double quotes are
                                // escaped for the JavaScript string, and the text #error is
                                // removed.
                                cellValue = xmlN.InnerText.Trim();
                                cellValue = cellValue.Replace("\r", string.Empty);
                                cellValue = cellValue.Replace("\n", string.Empty);
                                cellValue = cellValue.Replace("\"", "\\\"");
                                cellValue = cellValue.Replace("#error", string.Empty);
                                cellValue = cellValue.Trim();
                                if (cellValue.Length > 0)
                                {
                                    decimal number;
                                    // Text that parses as decimal is written with D first and S as
                                    // the fallback; other text is written with S first and D as
                                    // the fallback. The emitted try/catch lets the second call run
                                    // when the first one throws in the browser.
                                    if (decimal.TryParse(cellValue, out number))
                                    {
                                        script.AppendFormat(@"
                                                 _formulaText = cellTOBillOne.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{cellTOBillOne.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ cellTOBillOne.S({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{cellTOBillOne.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                            }}
                                                "
                                            , iCol, iRow, cellValue);
                                    }
                                    else
                                    {
                                        script.AppendFormat(@"
                                                 _formulaText = cellTOBillOne.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ cellTOBillOne.D({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ cellTOBillOne.D({0},{1},0,""{2}"");}}
                                                            }}
                                                "
                                            , iCol, iRow, cellValue);
                                    }
                                }
                                else
                                {
                                    // An empty value writes an empty string when GetFormula
                                    // returns an empty string. Otherwise it tries 0 through D and
                                    // falls back to an empty string through S.
                                    script.AppendFormat(@"
                                                 _formulaText = cellTOBillOne.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                cellTOBillOne.S({0},{1},0,""{2}"");
                                                            }}
                                                            else {{
                                                                try{{cellTOBillOne.D({0},{1},0,""0"");}}
                                                                catch(e){{  cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                            }}
                                                "
                                            , iCol, iRow, string.Empty);
                                }
                            }
                        }
                    }

                }
                catch (XmlException xmlE)
                {
                    // A parse failure replaces resultJS with the FP0126 alert, together with any
                    // script already generated.
                    script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    resultJS = script.ToString();
                    return;
                }

                // The target is a fresh report id unless a report with the same keywords exists,
                // in which case that report's id is used and the import replaces it.
                string curreportId = GetReportId();
                if (HasSameReport(templateTypeId, year, month, deptname) != "false")
                {
                    curreportId = GetSameReportId(templateTypeId, year, month, deptname);
                }

                // SetButton is called at the end of the replayed cell writes.
                script.Append("SetButton();").Append("\r\n");
                // Always true here, because the outer test already required importxml. This closes
                // the loadImortData function that CreateScript opened.
                if (opFlag.ToLower() == "importxml")
                {
                    script.Append("}").Append("\r\n");
                }
                script.Append("function ImportReportData()");
                script.Append("{").Append("\r\n");
                // The generated ImportReportData saves the cell content as Base64 and stops if it
                // is empty. It sends the content to Upload with importID as sessionId and "import"
                // as the flag, then builds the data model and calls UpdateReportData, which saves
                // what Upload staged in session.
                script.Append(" var BillData=GBill.FD(\"SaveBase64\", \"\");").Append("\r\n");
                script.Append(" if (BillData == \"\") return; ").Append("\r\n");
                script.Append(" var k = ReportPage.Upload(BillData, \"" + OperatorType.ReportData.ToString() + "\", '" + importFileName + "', '" + templateTypeId + "', '" + curreportId + "', '" + CurrentSubSys.ToString() + "', '" + importID + "', \"\",\"import\",'" + year + "','" + month + "','" + deptname + "').value; ").Append("\r\n");
                // The ExistReport result is stored in flag and then overwritten by the
                // UpdateReportData result, which alone decides the alert.
                script.Append("var flag=ReportPage.ExistReport(\"" + curreportId + "\",\"" + OperatorType.ReportData.ToString() + "\").value;").Append("\r\n");
                script.Append("var CurSheet = cellTOBillOne.GetCurSheet();").Append("\r\n");
                script.Append("var Rows = cellTOBillOne.GetRows(CurSheet) - 1;").Append("\r\n");
                script.Append("var Cols = cellTOBillOne.GetCols(CurSheet) - 1;").Append("\r\n");
                script.Append("var dataSource = StructReportDataModel();").Append("\r\n");
                script.Append("flag = ReportPage.UpdateReportData(\"" + curreportId + "\",dataSource, Cols , Rows , CurSheet,\"\",\"" + UpdateId + "\").value;").Append("\r\n");
                script.Append("if(flag==true)").Append("\r\n");
                script.Append("{");
                script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);").Append("\r\n");
                script.Append(" window.returnValue=true;").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("else").Append("\r\n");
                script.Append("{").Append("\r\n");
                script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("}").Append("\r\n");
                // If the page is already complete, loadImortData and then ImportReportData run at
                // once, so the cell values are in place before the upload reads them.
                script.Append("if (document.readyState==\"complete\")").Append("\r\n");
                script.Append("{").Append("\r\n");
                script.Append("loadImortData();").Append("\r\n");
                script.Append("ImportReportData();").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("else").Append("\r\n");
                script.Append("{ ").Append("\r\n");
                script.Append("document.onreadystatechange = function()").Append("\r\n");
                script.Append("{").Append("\r\n");
                script.Append(" if (document.readyState == \"complete\")").Append("\r\n");
                script.Append("{").Append("\r\n");
                // When completion comes later, the same two calls run 3000 ms after it.
                script.Append("window.setTimeout(function(){").Append("\r\n");
                script.Append("loadImortData();").Append("\r\n");
                script.Append("ImportReportData();").Append("\r\n");
                script.Append(" },3000)").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("}").Append("\r\n");
                resultJS = script.ToString();
            }
        }

        /// <summary>
        /// Async version of SetXml. The cell writes go into an async ImportXmlDataAsync function
        /// that is closed after SetButton. The emitted code runs ImportXmlDataAsync, loadImortData
        /// and ImportReportData in that order, each only if defined.
        /// </summary>
        private void SetXml_New()
        {
            string importFileName = string.Empty;
            StringBuilder script = new StringBuilder();

            string year = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("year", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);
            string month = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("month", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);
            string deptname = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("deptname", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Post);

            // The trigger conditions are the same as in SetXml: a non-empty posted file and opFlag
            // importxml.
            if (this.UploadTemplate.PostedFile != null
                    && this.UploadTemplate.PostedFile.InputStream != null
                    && this.UploadTemplate.PostedFile.InputStream.Length > 0
            && opFlag.ToLower() == "importxml")
            {
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;

                if (this.UploadTemplate.FileName.EndsWith(".zip"))
                {
                    //解压zip文件
                    importFileName = UploadTemplate.FileName.Replace(".zip", string.Empty);
                    ImportFileUnZipHelper unzipHelper = new ImportFileUnZipHelper(new ZipInputStream(UploadTemplate.PostedFile.InputStream), ReportKeyWordsDataTypeDTO.String);
                    Dictionary<string, string> unzipFileInfo = unzipHelper.UnzipFileInfo;

                    if (unzipHelper.GetUnZipFlag() == UnZipFlag.Unziping)
                    {
                        addDefaultKeyWorlds(unzipFileInfo, year, month, deptname, "Y");
                        unzipHelper.SetFlagComplete();
                    }

                    if (unzipHelper.GetUnZipFlag() != UnZipFlag.UnzipSuccess)
                    {
                        script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0104\"),5);");
                        resultJS = script.ToString();
                        return;
                    }
                    string importFileKey = string.Format("_File_{0}", unzipFileInfo["_FileInfo_datafile"]);
                    xml = unzipFileInfo[importFileKey];

                    List<ReportKeyWordsDataDTO> keyWordList = unzipHelper.GetKeyWordListInDict();
                    importID = System.Guid.NewGuid().ToString();
                    string cacheKey = string.Format("tufo_reportimport_xml_{0}", importID);
                    ICache cache = CacheManager.getMemoryCache(cacheKey);
                    cache.Add(cacheKey, keyWordList.ToArray());
                    CacheManager.SetMemoryCache(cacheKey, cache);
                }
                else
                {
                    importFileName = UploadTemplate.FileName.Replace(".xml", string.Empty);
                    Byte[] buffer = UploadTemplate.FileBytes;
                    xml = System.Text.Encoding.GetEncoding("gb2312").GetString(buffer);
                }

                try
                {
                    xml = xml.ToLower();
                    xd.LoadXml(xml);
                    XmlElement xe = xd.DocumentElement;
                    XmlNode xn = xd.SelectSingleNode("reportmodel/sheet/total");
                    int iRows = 0;
                    int iCols = 0;

                    // The function is opened before the rows test, so an early return below leaves
                    // resultJS unchanged.
                    script.Append("async function ImportXmlDataAsync(){ ").Append("\r\n");
                    if (xn.Attributes["rows"] != null)
                    {
                        if (int.TryParse(xn.Attributes["rows"].Value, out iRows) && xn.Attributes["cols"] != null)
                        {
                            int.TryParse(xn.Attributes["cols"].Value, out iCols);
                            script.Append("await cellTOBillOne.SetRows(" + (iRows + 1).ToString() + ",0);");
                            script.Append("await cellTOBillOne.SetCols(" + (iCols + 1).ToString() + ",0);");
                        }
                    }
                    else
                    {
                        // As in SetXml, a total element without rows ends the method with no
                        // script published.
                        return;
                    }

                    int iRow = -1;
                    int iCol = -1;
                    string cellValue = string.Empty;
                    if (xe.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode xmlN in xe.ChildNodes[0].ChildNodes)
                        {
                            if (xmlN.Name.ToLower() == "total")
                            {
                                continue;
                            }
                            if (xmlN.Attributes["row"] != null && xmlN.Attributes["col"] != null)
                            {
                                int.TryParse(xmlN.Attributes["row"].Value, out iRow);
                                int.TryParse(xmlN.Attributes["col"].Value, out iCol);
                            }

                            if (iRow > 0 && iCol > 0 && iRow > 0)
                            {
                                cellValue = xmlN.InnerText.Trim();
                                cellValue = cellValue.Replace("\r", string.Empty);
                                cellValue = cellValue.Replace("\n", string.Empty);
                                cellValue = cellValue.Replace("\"", "\\\"");
                                cellValue = cellValue.Replace("#error", string.Empty);
                                cellValue = cellValue.Trim();
                                if (cellValue.Length > 0)
                                {
                                    decimal number;
                                    if (decimal.TryParse(cellValue, out number))
                                    {
                                        script.AppendFormat(@"
                                                 _formulaText = await cellTOBillOne.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{await cellTOBillOne.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ await cellTOBillOne.S({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{await cellTOBillOne.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ await cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                            }}
                                                "
                                            , iCol, iRow, cellValue);
                                    }
                                    else
                                    {
                                        script.AppendFormat(@"
                                                 _formulaText = await cellTOBillOne.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{await cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ await cellTOBillOne.D({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{await cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ await cellTOBillOne.D({0},{1},0,""{2}"");}}
                                                            }}
                                                "
                                            , iCol, iRow, cellValue);
                                    }
                                }
                                else
                                {
                                    script.AppendFormat(@"
                                                 _formulaText = await cellTOBillOne.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                await cellTOBillOne.S({0},{1},0,""{2}"");
                                                            }}
                                                            else {{
                                                                try{{await cellTOBillOne.D({0},{1},0,""0"");}}
                                                                catch(e){{  await cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                            }}
                                                "
                                            , iCol, iRow, string.Empty);
                                }
                            }
                        }
                    }

                }
                catch (XmlException xmlE)
                {
                    script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    resultJS = script.ToString();
                    return;
                }

                string curreportId = GetReportId();
                if (HasSameReport(templateTypeId, year, month, deptname) != "false")
                {
                    curreportId = GetSameReportId(templateTypeId, year, month, deptname);
                }

                // This closing brace belongs to ImportXmlDataAsync. loadImortData was already
                // closed in CreateScript_New.
                script.Append("SetButton();").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("async function ImportReportData()");
                script.Append("{").Append("\r\n");
                // FDMore is awaited and its .value read, in place of GBill.FD on the older path.
                script.Append(" var BillData=(await cellTOBillOne.FDMore(\"SaveBase64\", \"\")).value;").Append("\r\n");
                script.Append(" if (BillData == \"\") return; ").Append("\r\n");
                script.Append(" var k = ReportPage.Upload(BillData, \"" + OperatorType.ReportData.ToString() + "\", '" + importFileName + "', '" + templateTypeId + "', '" + curreportId + "', '" + CurrentSubSys.ToString() + "', '" + importID + "', \"\",\"import\",'" + year + "','" + month + "','" + deptname + "').value; ").Append("\r\n");
                script.Append("var flag=ReportPage.ExistReport(\"" + curreportId + "\",\"" + OperatorType.ReportData.ToString() + "\").value;").Append("\r\n");
                script.Append("var CurSheet = await cellTOBillOne.GetCurSheet();").Append("\r\n");
                script.Append("var Rows = await cellTOBillOne.GetRows(CurSheet) - 1;").Append("\r\n");
                script.Append("var Cols = await cellTOBillOne.GetCols(CurSheet) - 1;").Append("\r\n");
                script.Append("var dataSource = await StructReportDataModel();").Append("\r\n");
                script.Append("flag = ReportPage.UpdateReportData(\"" + curreportId + "\",dataSource, Cols , Rows , CurSheet,\"\",\"" + UpdateId + "\").value;").Append("\r\n");
                script.Append("if(flag==true)").Append("\r\n");
                script.Append("{");
                script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);").Append("\r\n");
                script.Append(" window.returnValue=true;").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("else").Append("\r\n");
                script.Append("{").Append("\r\n");
                script.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("}").Append("\r\n");
                // When the page is already complete, the three functions are started without
                // await, so each begins as soon as the previous one reaches its first await. The
                // delayed branch awaits each in turn.
                script.Append("if (document.readyState==\"complete\")").Append("\r\n");
                script.Append("{").Append("\r\n");
                script.Append("if(typeof ImportXmlDataAsync != 'undefined') {ImportXmlDataAsync();}").Append("\r\n");
                script.Append("if(typeof loadImortData != 'undefined') {loadImortData();}").Append("\r\n");
                script.Append("if(typeof ImportReportData != 'undefined') {ImportReportData();}").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("else").Append("\r\n");
                script.Append("{ ").Append("\r\n");
                script.Append("document.onreadystatechange = async function()").Append("\r\n");
                script.Append("{").Append("\r\n");
                script.Append(" if (document.readyState == \"complete\")").Append("\r\n");
                script.Append("{").Append("\r\n");
                // When completion comes later, the calls wait 3000 ms, as on the older path.
                script.Append("window.setTimeout(async function(){").Append("\r\n");
                script.Append(" if(typeof ImportXmlDataAsync != 'undefined') {await ImportXmlDataAsync();}").Append("\r\n");
                script.Append(" if(typeof loadImortData != 'undefined') {await loadImortData();}").Append("\r\n");
                script.Append("if(typeof ImportReportData != 'undefined') { await ImportReportData();}").Append("\r\n");
                script.Append(" },3000)").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("}").Append("\r\n");
                script.Append("}").Append("\r\n");
                resultJS = script.ToString();
            }
        }

        /// <summary>
        /// Loads the account year start into startPeriod, which InitSystemInfo and GetPeriodList
        /// compare with the enabled year.
        /// </summary>
        private void GetAccountYear()
        {
            startPeriod = PageCommon.GetAccountYear();
        }

        /// <summary>
        /// Serializable shape that GetPeriodList returns to the client: a period code and its
        /// period number.
        /// </summary>
        [Serializable]
        public class Item
        {
            public Item()
            {
            }

            /// <summary>
            /// Code starts as an empty string and CurrentPeriod as 0 until GetPeriodList fills
            /// them.
            /// </summary>
            public string Code = string.Empty;
            public int CurrentPeriod;
        }
    }
}
