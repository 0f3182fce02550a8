/*
 * Imports report templates and filled-in report data from uploaded files, then returns generated
 * JavaScript that finishes the work through the page's AJAX methods. Page_Load checks
 * TUFOPrintHelper.IsTplusBrowser() to choose a synchronous or an await-based script set. InitForm,
 * InitRelyJs, CreateScript or CreateScript_New, GetAccountYear and InitSystemInfo then fill the
 * fields that Page_LoadComplete writes into the markup. An upload arrives through UploadFile,
 * which sets UploadTemplate and goes to ToUpload or ToUpload_New, and from there to the template
 * or report-data importer chosen by CurrentOperatorType. Templates are stored at once, while
 * report data is staged in the TUFO session by Upload or by the .cll branch and saved only when
 * UpdateReportData runs afterwards. Download serves stored or staged format bytes to those scripts
 * as Base64.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxPro;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using Ufida.T.EAP.Utils.Xml;
using Ufida.T.CodingRule;
using Ufida.T.DI.DTS.DTO;
using Ufida.T.EAP.Cache.StaticCache;
using System.Data.SqlClient;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.Logging;
using Ufida.T.DI.Contract;
using System.Web.SessionState;
using Ufida.T.DI.DTS;
using Ufida.T.EAP.Utils;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.PL.Security;
using Ufida.T.TUFO.FormReport.UIP;
using ICSharpCode.SharpZipLib.Zip;
using Ufida.T.SM.DTO;
using Ufida.T.TUFO.FormReport.UIP.Controler;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.ErrorInfo;


namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    /// <summary>
    /// 导入
    /// </summary>
    [AjaxNamespace("ReportPage")]
    public partial class Import : Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase
    {


        /// <summary>
        /// Label that Page_PreLoad adds to the page. InitForm sets its text to FPTitle072 for a
        /// multiimport opFlag and then to FPTitle073 for the template operator type. A template
        /// import therefore shows FPTitle073 even when opFlag is multiimport.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lbltip =
            new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lbltip" };
        /// <summary>
        /// The uploaded file, assigned only in UploadFile from the "Filedata" or "UploadTemplate"
        /// form field. The import methods read its FileName, ContentLength and InputStream. On an
        /// ordinary page load it stays null, and SetXml tests it for null before use.
        /// </summary>
        protected HttpPostedFile UploadTemplate;
        /// <summary>
        /// Read from the TypeId request value. A template import stores it as the new template's
        /// TypeID. Report-data imports and CreateScript use it as the ID of the template whose
        /// layout is opened, and as the report's TemplateId.
        /// </summary>
        protected string templateTypeId = string.Empty;
        protected string pageTitle = string.Empty;
        /// <summary>
        /// Operation flag from the opFlag request value. InitForm, CreateScript, CreateScript_New
        /// and SetXml lowercase it before comparing it with "importexcel", "importxml" or
        /// "multiimport".
        /// </summary>
        protected string opFlag = string.Empty;
        /// <summary>
        /// Set here from PageCommon.GetCellName() and set again in InitForm. Page_LoadComplete
        /// writes it into the "cellName" placeholder.
        /// </summary>
        protected string cellName = PageCommon.GetCellName();
        /// <summary>
        /// Starts as "0". It is written into the generated Upload and UpdateReportData calls as the
        /// update ID, and into the "UpdateId" placeholder.
        /// </summary>
        protected string UpdateId = "0";
        protected string IsShowCll = string.Empty;
        /// <summary>
        /// IsShowExcel and IsShowXml either stay empty or hold a complete style attribute that
        /// hides an option. Page_LoadComplete inserts them into the markup unchanged.
        /// </summary>
        protected string IsShowExcel = string.Empty;
        protected string IsShowXml = string.Empty;
        protected string companyName = string.Empty;

        /// <summary>
        /// Year rows from periodService.GetYears(). When the service returns no table,
        /// InitSystemInfo keeps this empty one and the year drop-down gets no options.
        /// </summary>
        protected DataTable YearTable = new DataTable();
        protected DataTable MonthTable = new DataTable();

        /// <summary>
        /// The year and period drop-downs as finished HTML. InitSystemInfo fills them and
        /// Page_LoadComplete emits them through ToString(), so they must be built before
        /// LoadComplete.
        /// </summary>
        protected StringBuilder yearSelectHtml = new StringBuilder();
        protected StringBuilder monthSelectHtml = new StringBuilder();
        protected List<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> MonthDtoList = new List<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO>();
        /// <summary>
        /// CSS display value for the period selector. InitForm sets "display:block" for report
        /// import and "display:none" for template import or a multiimport flag.
        /// </summary>
        protected string showPeriod = "display:none";

        /// <summary>
        /// Product version that ImportZipData reads from a template archive. The generated script
        /// passes it to UpdateAll. It stays empty until an archive supplies it, and an empty string
        /// sorts below "12.300.000.0000", so the formula upgrade runs in that case as well.
        /// </summary>
        private string templateVersion = string.Empty;
        /// <summary>
        /// Enable year and period. They are -1 until InitSystemInfo sets them from the period
        /// service and startPeriod. They decide which years and periods the drop-downs offer.
        /// </summary>
        protected int enableYear = -1;
        protected int enableMonth = -1;

        protected string infoId = string.Empty;
        /// <summary>
        /// XML text last decoded from an upload. The parsers lowercase it before loading it.
        /// </summary>
        protected string xml = string.Empty;
        /// <summary>
        /// Setup script built by CreateScript or CreateScript_New. The XML import branches and
        /// SetXml append it ahead of the cell writes they generate.
        /// </summary>
        protected string clientScript = string.Empty;
        /// <summary>
        /// Script text that only SetXml produces.
        /// </summary>
        protected string resultJS = string.Empty;
        /// <summary>
        /// Script the import methods return to the client through context.Data. InitForm resets it
        /// to empty on each page load.
        /// </summary>
        protected string importScript = string.Empty;

        /// <summary>
        /// Selected year and period for the drop-downs. They are kept as strings because
        /// InitSystemInfo compares them with the option text.
        /// </summary>
        protected string curMonth = string.Empty;
        protected string curYear = string.Empty;



        /// <summary>
        /// _IReportInterface and reportService are both obtained through
        /// ServiceFactory.getService(). GetReportId, ExistReport and the report importers fetch
        /// _IReportInterface again when it is null, and HasSameReport does the same for
        /// reportService.
        /// </summary>
        private Ufida.T.TUFO.FormReport.Interface.IReportInterface _IReportInterface = ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportInterface;
        /// <summary>
        /// Template service used for the template lookups in ImportReportData,
        /// ImportReportData_New, ExistReport and GetSameReportId.
        /// </summary>
        private ITemplateInterface templateService = Ufida.T.EAP.Aop.ServiceFactory.getService() as ITemplateInterface;
        /// <summary>
        /// Period service behind the drop-downs and GetPeriodList. HasSameReport uses it for its
        /// default month, and CreateReport for its default month keyword.
        /// </summary>
        protected Ufida.T.SM.PeriodSetting.Interface.IPeriodService periodService = ServiceFactory.getService() as Ufida.T.SM.PeriodSetting.Interface.IPeriodService;
        /// <summary>
        /// Used by ImportZipData to store the keywords read from a template archive.
        /// </summary>
        private IKeyWords keyWordsService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IKeyWords;
        /// <summary>
        /// Account service that GetCompanyName reads. The result is shown on the page and used as
        /// the default department in HasSameReport.
        /// </summary>
        private Ufida.T.EAP.CommonInterface.SystemManagement.IAccount _IAccount = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount;
        private Ufida.T.TUFO.FormReport.Interface.IReportInterface reportService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportInterface;


        protected Ufida.T.SM.FunctionEnableSetting.Interface.IFunctionEnable functionEnableService = ServiceFactory.getService() as Ufida.T.SM.FunctionEnableSetting.Interface.IFunctionEnable;
        protected Ufida.T.SM.AccountOption.Interface.IAccountOptionService accountOptionService = ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IAccountOptionService;

        /// <summary>
        /// 财务启用期间
        /// </summary>
        protected Ufida.T.SM.PeriodSetting.DTO.PeriodDTO startPeriod = new Ufida.T.SM.PeriodSetting.DTO.PeriodDTO();
        /// <summary>
        /// Script paths and display values set by InitRelyJs. The IsTplusBrowser branch leaves
        /// billOneJsPath, billOneHelperJsPath and onload empty, so those placeholders are written
        /// as empty text.
        /// </summary>
        protected string importJsPath = string.Empty;
        protected string pageCommonJsPath = string.Empty;
        protected string windowbaseJsPath = string.Empty;
        protected string billOneJsPath = string.Empty;
        /// <summary>
        /// Each holds "block" or "none" for one section of markup. InitRelyJs always gives the two
        /// opposite values, so exactly one section is visible.
        /// </summary>
        protected string isTplusBrowser = "block";
        protected string isNoneTplusBrowser = "block";
        protected string billOneHelperJsPath = string.Empty;
        protected string  onload=string.Empty;
        /// <summary>
        /// Import marker taken from Upload's ImportFlag argument. CreateReport reads it to choose
        /// the report flag and to decide whether the supplied report name is kept.
        /// </summary>
        protected string importFlag = string.Empty;
        /// <summary>
        /// Sheet size, defaulting to 1, which Upload overwrites from the "rows" and "cols" request
        /// values. CreateReport, UpdateReport and ProcessTemplate write these numbers into the
        /// staged sheet rows.
        /// </summary>
        private int Rows = 1;
        private int Cols = 1;
        /// <summary>
        /// Upper bound for the staging loops, which count from 0. It starts at 1, so each of those
        /// loops builds a single sheet.
        /// </summary>
        private int totalSheet = 1;
        /// <summary>
        /// Loop counter kept in a field. Upload sets it from the "curSheet" request value, and
        /// ProcessTemplate resets it to 0 before counting sheets.
        /// </summary>
        private int curSheet;


        /// <summary>
        /// Adds lbltip during pre-load, before Page_Load runs InitForm, which assigns the label's
        /// text.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(lbltip);

        }


        /// <summary>
        /// Copies the fields filled during Page_Load into the markup. Each ReplaceTextResult pairs
        /// a placeholder Id with text. Ids such as "GetResourceName(FPTitle065)" or "this.opFlag"
        /// are literal strings matched as placeholder names, not expressions evaluated here.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)

        {
            // Each call adds a single-element array to the same context. Some values go out under
            // two Ids: opFlag under "this.opFlag" and "opFlag", templateTypeId under
            // "this.templateTypeId" and "templateTypeId", and the operator type under
            // "base.CurrentOperatorType" and "base.CurrentOperatorType.ToString()".
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="pageTitle",Text=pageTitle}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="isNoneTplusBrowser",Text=isNoneTplusBrowser}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="showPeriod",Text=showPeriod}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="GetResourceName(FPTitle065)",Text=GetResourceName("FPTitle065")}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="GetResourceName(FPTitle066)",Text=GetResourceName("FPTitle066")}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="GetResourceName(FPTitle067)",Text=GetResourceName("FPTitle067")}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="companyName",Text=companyName}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="isTplusBrowser",Text=isTplusBrowser}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="GetResourceName(fp0197)",Text=GetResourceName("FP0197")}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="IsShowExcel",Text=IsShowExcel}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="GetResourceName(fpcommon04)",Text=GetResourceName("FPCommon04")}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="IsShowXml",Text=IsShowXml}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="GetResourceName(FP0160)",Text=GetResourceName("FP0160")}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="cellName",Text=cellName}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="this.templateTypeId",Text=templateTypeId}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="this.opFlag",Text=opFlag}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="base.CurrentOperatorType",Text=CurrentOperatorType.ToString() }});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="base.CurrentSubSys.ToString()",Text=CurrentSubSys.ToString() }});

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="Session.SessionID",Text=Session.SessionID}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="onload",Text=onload}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="billOneJsPath",Text=billOneJsPath}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="billOneHelperJsPath",Text=billOneHelperJsPath}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="OperateTypeParaName",Text=OperateTypeParaName}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="base.CurrentOperatorType.ToString()",Text=CurrentOperatorType.ToString()}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="windowbaseJsPath",Text=windowbaseJsPath}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="pageCommonJsPath",Text=pageCommonJsPath}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="importJsPath",Text=importJsPath}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="opFlag",Text=opFlag}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="templateTypeId",Text=templateTypeId}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="UpdateId",Text=UpdateId}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="clientScript",Text=clientScript}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="resultJS",Text=resultJS}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="importScript",Text=importScript}});
            // The drop-down builders are read here, after InitSystemInfo appended to them during
            // Page_Load. If InitSystemInfo had not run, both placeholders would receive empty
            // text.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="yearSelectHtml",Text=yearSelectHtml.ToString()}});
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{ new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="monthSelectHtml",Text=monthSelectHtml.ToString()}});
            // The base handler runs only after every placeholder has been added to the context.
            base.Page_LoadComplete(context);

        }


        /// <summary>
        /// T+ browsers get the synchronous component script; other browsers get the async,
        /// await-based variant.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // InitRelyJs and UploadFile make the same IsTplusBrowser check. Script files, setup
            // script and upload handler therefore all follow the same branch for a given browser.
            if (Ufida.T.EAP.Print.Utils.TUFOPrintHelper.IsTplusBrowser())
            {
                Page_Load_Old(sender, e);
            }
            else
            {
                Page_Load_New(sender, e);
            }

        }

        /// <summary>
        /// The order matters. InitForm reads opFlag and templateTypeId before CreateScript embeds
        /// them, and GetAccountYear sets startPeriod before InitSystemInfo reads it.
        /// Response.Expires = 0 marks the response as already expired, so the browser fetches the
        /// page again rather than reusing a cached copy.
        /// </summary>
        private void Page_Load_Old(object sender, EventArgs e)
        {
            InitForm();
            InitRelyJs();
            CreateScript();
            Response.Expires = 0;
            GetAccountYear();
            InitSystemInfo();
        }

        /// <summary>
        /// Same sequence as Page_Load_Old, except that the setup script comes from CreateScript_New
        /// and so is wrapped in an async function.
        /// </summary>
        private void Page_Load_New(object sender, EventArgs e)
        {

            InitForm();
            InitRelyJs();
            CreateScript_New();
            Response.Expires = 0;
            GetAccountYear();
            InitSystemInfo();
        }
        /// <summary>
        /// AJAX upload entry point. The file field name differs by browser ("Filedata" versus
        /// "UploadTemplate"). Templates are stored under "Templates" in the site root.
        /// </summary>
        [AjaxMethod()]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext UploadFile()
        {

            // templeFileRoot is the folder ImportFileUnZipHelper unpacks into. It is set here on
            // every upload, before any importer passes it on. Request.MapPath("~") gives the
            // application's physical root folder.
            templeFileRoot = Request.MapPath("~") + "\\Templates";//模板文件路径

            // The upload handlers read templateTypeId and opFlag, so both are taken from this
            // request's TypeId and opFlag values.
            templateTypeId = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("TypeId");
            opFlag = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("opFlag");
            if (Ufida.T.EAP.Print.Utils.TUFOPrintHelper.IsTplusBrowser())
            {
                UploadTemplate = Page.Request.Files["Filedata"];
                string registdata = Page.Request.QueryString["m"];

                // ProcessPostData passes the delegate a PageLoadContext. The handler writes its
                // script or notice into that context's Data, and the result of ProcessPostData is
                // returned to the AJAX caller.
                return ProcessPostData((ctx) => { ToUpload(ctx); });
            }
            else
            {
                UploadTemplate = Page.Request.Files["UploadTemplate"];
                string registdata = Page.Request.QueryString["m"];

                return ProcessPostData((ctx) => { ToUpload_New(ctx); });
            }
        }

        /// <summary>
        /// Chooses the client script files for the browser kind. The non-IsTplusBrowser branch
        /// points at the FormReport_New copies and also loads the BillOne helper scripts and an
        /// onload script.
        /// </summary>
        private void InitRelyJs()
        {
            if (Ufida.T.EAP.Print.Utils.TUFOPrintHelper.IsTplusBrowser())
            {
                importJsPath = "js/Import.js";
                pageCommonJsPath = "js/PageCommon.js";
                windowbaseJsPath = "js/windowbase.js";
                isTplusBrowser = "block";
                isNoneTplusBrowser = "none";
            }
            else
            {
                importJsPath = "FormReport_New/Import.js";
                pageCommonJsPath = "FormReport_New/PageCommon.js";
                windowbaseJsPath = "FormReport_New/windowbase.js";
                billOneJsPath = "js/BillOneHelper/BillOne.js";
                isTplusBrowser = "none";
                isNoneTplusBrowser = "block";
                onload = "FormReport_New/onloadJs/importOnload.js";
                billOneHelperJsPath = "js/BillOneHelper/BillOneHelper.js";
            }
        }

        /// <summary>
        /// Reads TypeId and opFlag from the request and sets which panels are shown. Template
        /// import never shows the period selector, and bulk import hides the period, Excel and XML
        /// options.
        /// </summary>
        protected override void InitForm()
        {
            cellName = PageCommon.GetCellName();
            if (CurrentUser == null)
            {
                this.HandleException();
            }
            templateTypeId = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("TypeId");
            opFlag = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("opFlag");
            // This check runs before the operator-type check below. For the template operator
            // type, the FPTitle073 text set there replaces this one.
            if (opFlag.ToLower() == "multiimport")
            {
                lbltip.Text = GetResourceName("FPTitle072");
            }
            // Report import shows the period selector here, but a multiimport flag hides it again
            // in the switch below.
            if (CurrentOperatorType == OperatorType.ReportTemplate)
            {
                showPeriod = "display:none";
                pageTitle = GetResourceName("FPTitle023");
                lbltip.Text = GetResourceName("FPTitle073");
            }
            else
            {
                pageTitle = GetResourceName("FPTitle036");
                showPeriod = "display:block";
            }
            try
            {
                // Registers this page type with the AJAX framework, so client script can call the
                // [AjaxMethod] members under the "ReportPage" name given by the class attribute. A
                // registration failure goes to the page's exception handler, and InitForm carries
                // on with the switch below.
                Utility_RWS.RegisterTypeForAjax(typeof(Import));
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }

            // The opFlag comparison ignores case; unknown values hide both the Excel and XML
            // options.
            string uploadeFlag = opFlag.ToLower();
            // For example, opFlag "ImportXML" lowers to "importxml" and hides only the Excel
            // option. An empty or unrecognised flag falls to the default case and hides both.
            switch (uploadeFlag)
            {
                case "importexcel":
                    IsShowXml = "style=\"display:none\"";
                    break;
                case "importxml":
                    IsShowExcel = "style=\"display:none\"";
                    break;
                case "multiimport":
                    // This replaces the "display:block" set above for report import, so bulk
                    // import never shows the period selector.
                    showPeriod = "display:none";
                    IsShowXml = "style=\"display:none\"";
                    IsShowExcel = "style=\"display:none\"";
                    break;
                default:
                    IsShowXml = "style=\"display:none\"";
                    IsShowExcel = "style=\"display:none\"";
                    break;
            }
            // Cleared on each load so that no script from an earlier import is written into the
            // page.
            importScript = string.Empty;
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }
        /// <summary>
        /// T+ browser upload handler. The cleaned file name must end in .zip; any other name
        /// returns without output. An unreadable name gives a "wrong type" alert script.
        /// </summary>
        public void ToUpload(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            string fileName = string.Empty;
            try
            {
                fileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(UploadTemplate.FileName);
            }
            catch (Exception ex)
            {
                context.Data = "<script>top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);</script>";
                return;
            }
            // Both checks run in turn; the operator type decides between report data and template
            // import.
            if (CurrentOperatorType == OperatorType.Report)
            {
                // The test lowercases the name, so "Data.ZIP" passes here. ImportReportData then
                // cleans the name again and tests for ".zip" with a case-sensitive EndsWith, so
                // such a name reaches the FP0104 notice there.
                if (!fileName.ToLower().EndsWith(".zip"))
                    return;
                ImportReportData(context);
            }
            // Both tests read the same CurrentOperatorType, so at most one importer runs. For any
            // other operator type, context.Data is left unset.
            if (CurrentOperatorType == OperatorType.ReportTemplate)
            {
                if (!fileName.ToLower().EndsWith(".zip"))
                    return;
                // ImportTemplate reads UploadTemplate.FileName and cleans it again before its own
                // ".cll" test. It does not reuse the fileName checked here.
                ImportTemplate(context);
            }
        }

        /// <summary>
        /// Non-T+ counterpart of ToUpload. It checks the raw upload name without cleaning it.
        /// </summary>
        private void ToUpload_New(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Same dispatch as ToUpload, but there is no cleaning step, so no wrong-type alert is
            // produced. A name not ending in ".zip" returns with context.Data unset.
            if (CurrentOperatorType == OperatorType.Report)
            {
                if (!UploadTemplate.FileName.ToLower().EndsWith(".zip"))
                    return;
                ImportReportData_New(context);
            }
            if (CurrentOperatorType == OperatorType.ReportTemplate)
            {
                if (!UploadTemplate.FileName.ToLower().EndsWith(".zip"))
                    return;
                // ImportTemplate_New tests the same raw name for ".cll". A name that passed the
                // ".zip" test above therefore goes to ImportZipData.
                ImportTemplate_New(context);
            }
        }

        /// <summary>
        /// 导入cll
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="fileName"></param>
        /// <param name="templateTypeId"></param>
        /// <param name="sheets"></param>
        private bool ImportCellData(string templateId, string fileName, string templateTypeId, int sheets, byte[] bt)
        {
            // Stores a .cll upload as a new user template: a basic record named after the file,
            // one model row, one empty formula row, and the raw bytes as TemplateData. The sheets
            // argument is overwritten with 1, so a single sheet is created whatever the caller
            // passes. Unlike ImportZipData, this method assigns only TemplateData on the format
            // DTO and leaves TemplateBilloneData unassigned.
            List<ReportTemplateModelDTO> reportModelList = new List<ReportTemplateModelDTO>();
            List<ReportTemplateFormulasDTO> formulaList = new List<ReportTemplateFormulasDTO>();
            ITemplateInterface _ITemplate = Ufida.T.EAP.Aop.ServiceFactory.getService() as ITemplateInterface;

            // Only the last extension is dropped, and only when the dot comes after the first
            // character. "Budget.v2.cll" becomes "Budget.v2", while ".cll" stays ".cll".
            int lastPos = fileName.LastIndexOf('.');
            if (lastPos > 0)
                fileName = fileName.Substring(0, lastPos);
            sheets = 1;
            ReportTemplateBasicDTO _ReportTemplateBasicDTO = new ReportTemplateBasicDTO();
            ReportTemplateModelDTO _ReportTemplateModel = new ReportTemplateModelDTO();
            ReportTemplateFormulasDTO _Formulas = new ReportTemplateFormulasDTO();
            ReportTemplateFormatDTO _ReportTemplateFormatDTO = new ReportTemplateFormatDTO();
            string reportData = string.Empty;
            string reportStyle = string.Empty;
            _ReportTemplateBasicDTO.CopyFrom = string.Empty;
            _ReportTemplateBasicDTO.CreateTime = CurrentUser.LoginDate;
            _ReportTemplateBasicDTO.Creator = CurrentUser.PersonName;
            _ReportTemplateBasicDTO.InSubSys = 1;
            _ReportTemplateBasicDTO.TemplateFlag = TemplateFlagDTO.UserTemplate;
            _ReportTemplateBasicDTO.TemplateID = templateId;
            _ReportTemplateBasicDTO.Name = fileName;
            _ReportTemplateBasicDTO.TypeID = templateTypeId;
            _ReportTemplateBasicDTO.UpdateDate = DateTime.MaxValue;
            _ReportTemplateBasicDTO.Updater = string.Empty;
            _ReportTemplateBasicDTO.UpdateID = templateId;
            _ReportTemplateBasicDTO.SubSysId = CurrentSubSys.ToString();//根据CellType区分子系统

            bool resultflag;
            for (int i = 0; i < sheets; i++)
            {
                _ReportTemplateModel = new ReportTemplateModelDTO();
                _ReportTemplateModel.TemplateID = templateId; ;
                _ReportTemplateModel.Rows = 50;
                _ReportTemplateModel.Cols = 30;
                _ReportTemplateModel.Sheet = i;
                _ReportTemplateModel.TemplateStyle = reportStyle;
                _ReportTemplateModel.UpdateID = templateId;
                _ReportTemplateModel.SheetName = string.Empty;
                reportModelList.Add(_ReportTemplateModel);
                // A single formulas object is reused for every sheet. With more than one sheet,
                // each list entry would point to the same object.
                _Formulas.Sheet = i;
                _Formulas.SheetName = string.Empty;
                _Formulas.TemplateID = templateId;
                _Formulas.UpdateID = templateId;
                _Formulas.FormulaText = reportData;
                formulaList.Add(_Formulas);

            }
            _ReportTemplateFormatDTO.TemplateID = templateId;
            _ReportTemplateFormatDTO.TemplateData = bt;
            _ReportTemplateFormatDTO.UpdateID = templateId;
            // Formulas are written only after the template itself has been stored.
            resultflag = _ITemplate.ImportTemplate(_ReportTemplateBasicDTO, reportModelList, _ReportTemplateFormatDTO, TemplateFlagDTO.UserTemplate);
            if (resultflag)
            {
                // The result of creating the formulas becomes the return value, so true means both
                // the template and its formulas were stored.
                resultflag = _ITemplate.CreateTemplateFormulas(formulaList);
            }
            return resultflag;
        }

        /// <summary>
        /// Unpacks an uploaded template archive, then stores the template with one 50x30 sheet, its
        /// formula row and any public keywords. Returns false when the upload is not a keyword
        /// archive or when the XML is malformed.
        /// </summary>
        private bool ImportZipData(string templateId, string fileName, string templateTypeId, int sheets)
        {
            int lastPos = (templeFileRoot + "\\" + fileName).LastIndexOf('.');

            ImportFileUnZipHelper _ImportFileUnZip = null;
            // The helper unpacks UploadTemplate under templeFileRoot and reports what it found
            // through GetUnZipFlag. PublicKey is the keyword type it is given for template
            // keywords.
            _ImportFileUnZip = new ImportFileUnZipHelper(UploadTemplate, templeFileRoot, ReportKeyWordsDataTypeDTO.PublicKey);    //解压文件，获得关键字信息
            // A bare .cll or Excel file is given empty default keywords and marked complete, which
            // leaves its flag not equal to IsZipFile, so the method returns false.
            if (_ImportFileUnZip.GetUnZipFlag() == UnZipFlag.IsCllOrExcelFile)
            {
                _ImportFileUnZip.AddDefaultKeyWorlds(string.Empty, string.Empty, string.Empty, string.Empty);   //关键字设置为当前默认值
                _ImportFileUnZip.SetFlagComplete();
            }
            string fileNameInZip = string.Empty;    //打包文件中报表模板名称
            bool resultflag = false;
            if (_ImportFileUnZip.GetUnZipFlag() == UnZipFlag.IsZipFile)
            {
                try
                {
                    // The archive's "filename" entry names the new template. The name of the
                    // uploaded file is not used for it.
                    fileNameInZip = _ImportFileUnZip.GetFileInfoInDict("filename");
                    // Saved in a field so that the client script built afterwards can pass it to
                    // UpdateAll.
                    templateVersion = _ImportFileUnZip.GetFileInfoInDict("productversion"); 
                    // The keywords come back already tied to the new templateId, so they can be
                    // stored as they are.
                    List<ReportKeyWordsDataDTO> keyList = _ImportFileUnZip.GetKeyWordListInDict(templateId);

                    // These bytes fill both TemplateData and TemplateBilloneData below.
                    byte[] bt = _ImportFileUnZip.ReportDataInByteArray();
                    // The unzipped files are deleted as soon as the bytes are read. An exception
                    // raised earlier, including an XmlException that is caught below, leaves them
                    // on disk.
                    _ImportFileUnZip.DeleteUnzipFile();
                    List<ReportTemplateModelDTO> reportModelList = new List<ReportTemplateModelDTO>();
                    List<ReportTemplateFormulasDTO> formulaList = new List<ReportTemplateFormulasDTO>();
                    ITemplateInterface _ITemplate = ServiceFactory.getService() as ITemplateInterface;

                    // For example, an archive whose "filename" entry is "Balance.cll" gives a
                    // template named "Balance". A name with no dot after the first character is
                    // kept whole.
                    lastPos = fileNameInZip.LastIndexOf('.');
                    if (lastPos > 0)
                        fileNameInZip = fileNameInZip.Substring(0, lastPos);
                    sheets = 1;
                    ReportTemplateBasicDTO _ReportTemplateBasicDTO = new ReportTemplateBasicDTO();
                    ReportTemplateModelDTO _ReportTemplateModel = new ReportTemplateModelDTO();
                    ReportTemplateFormulasDTO _Formulas = new ReportTemplateFormulasDTO();
                    ReportTemplateFormatDTO _ReportTemplateFormatDTO = new ReportTemplateFormatDTO();
                    string reportData = string.Empty;
                    string reportStyle = string.Empty;
                    _ReportTemplateBasicDTO.CopyFrom = string.Empty;
                    _ReportTemplateBasicDTO.CreateTime = CurrentUser.LoginDate;
                    _ReportTemplateBasicDTO.Creator = CurrentUser.PersonName;
                    _ReportTemplateBasicDTO.InSubSys = 1;
                    _ReportTemplateBasicDTO.TemplateFlag = TemplateFlagDTO.UserTemplate;
                    _ReportTemplateBasicDTO.TemplateID = templateId;
                    _ReportTemplateBasicDTO.Name = fileNameInZip;
                    _ReportTemplateBasicDTO.TypeID = templateTypeId;
                    _ReportTemplateBasicDTO.UpdateDate = DateTime.MaxValue;
                    _ReportTemplateBasicDTO.Updater = string.Empty;
                    _ReportTemplateBasicDTO.UpdateID = templateId;
                    _ReportTemplateBasicDTO.SubSysId = CurrentSubSys.ToString();//根据CellType区分子系统
                    for (int i = 0; i < sheets; i++)
                    {
                        _ReportTemplateModel = new ReportTemplateModelDTO();
                        _ReportTemplateModel.TemplateID = templateId; ;
                        _ReportTemplateModel.Rows = 50;
                        _ReportTemplateModel.Cols = 30;
                        _ReportTemplateModel.Sheet = i;
                        _ReportTemplateModel.TemplateStyle = reportStyle;
                        _ReportTemplateModel.UpdateID = templateId;
                        _ReportTemplateModel.SheetName = string.Empty;
                        reportModelList.Add(_ReportTemplateModel);
                        _Formulas.Sheet = i;
                        _Formulas.SheetName = string.Empty;
                        _Formulas.TemplateID = templateId;
                        _Formulas.UpdateID = templateId;
                        _Formulas.FormulaText = reportData;
                        formulaList.Add(_Formulas);

                    }
                    _ReportTemplateFormatDTO.TemplateID = templateId;
                    _ReportTemplateFormatDTO.TemplateData = bt;
                    // The same bytes fill both the original and the component format, so Download
                    // serves them either way.
                    _ReportTemplateFormatDTO.TemplateBilloneData = bt;
                    _ReportTemplateFormatDTO.UpdateID = templateId;
                    // The template is stored as a user template. Formulas and keywords are written
                    // only if this call succeeds.
                    resultflag = _ITemplate.ImportTemplate(_ReportTemplateBasicDTO, reportModelList, _ReportTemplateFormatDTO, TemplateFlagDTO.UserTemplate);
                    if (resultflag)
                    {
                        resultflag = _ITemplate.CreateTemplateFormulas(formulaList);
                        if (keyList.Count > 0)
                        {
                            // The keyword result replaces the formula result, so a formula failure
                            // is hidden whenever keywords exist.
                            resultflag = keyWordsService.CreateTemplateKeyWords(keyList);
                        }
                    }
                }
                catch (XmlException) { }
            }
            // resultflag is returned as last assigned. An XmlException raised before
            // ImportTemplate runs leaves it false. Exceptions of other types leave this method and
            // reach the catch blocks in ImportTemplate or ImportTemplate_New.
            return resultflag;
        }

        /// <summary>
        /// Collects every node carrying a Name attribute as a keyword, numbered from 1 in document
        /// order. Values are read only for personal keywords; public keywords keep no value.
        /// </summary>
        private List<ReportKeyWordsDataDTO> GetKeyWords(System.Xml.XmlNodeList nodeList, string templateId, ReportKeyWordsDataTypeDTO type)
        {
            // Worked example: nodes with Name=" A ", with no Name, and with Name="B" give two
            // keys, "A" with SortId 1 and "B" with SortId 2. The node without a Name is skipped
            // and does not use up a number.
            ReportKeyWordsDataDTO key = new ReportKeyWordsDataDTO();
            List<ReportKeyWordsDataDTO> dalList = new List<ReportKeyWordsDataDTO>();
            int i = 1;
            foreach (System.Xml.XmlNode node in nodeList)
            {
                key = new ReportKeyWordsDataDTO();
                if (node.Attributes["Name"] != null)
                {
                    key.KeyName = node.Attributes["Name"].Value.Trim();
                    if (type == ReportKeyWordsDataTypeDTO.PersonalKey)
                    {
                        key.KeyValue = node.InnerText;
                    }
                    key.KeyDataType = type;
                    key.ID = templateId;
                    key.SortId = i;
                    i++;
                    dalList.Add(key);
                }
            }
            return dalList;
        }

        /// <summary>
        /// 获取关键字列表
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="templateId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private List<ReportKeyWordsDataDTO> GetKeyWords(System.Xml.XmlNodeList nodeList, string templateId, ReportKeyWordsDataTypeDTO type, ref string year, ref string month, ref string deptname)
        {
            // Builds the list the same way as the other overload and also copies the KeyYear,
            // KeyMonth and KeyDeptName values into the ref arguments. Names are matched
            // case-sensitively after trimming, and a later node with the same name overwrites an
            // earlier value. For public keywords KeyValue is never assigned here, so the ref
            // arguments receive the DTO's unset value.
            ReportKeyWordsDataDTO key = new ReportKeyWordsDataDTO();
            List<ReportKeyWordsDataDTO> dalList = new List<ReportKeyWordsDataDTO>();
            int i = 1;
            foreach (System.Xml.XmlNode node in nodeList)
            {
                key = new ReportKeyWordsDataDTO();
                if (node.Attributes["Name"] != null)
                {
                    key.KeyName = node.Attributes["Name"].Value.Trim();
                    if (type == ReportKeyWordsDataTypeDTO.PersonalKey)
                    {
                        key.KeyValue = node.InnerText;
                    }

                    if (key.KeyName == "KeyYear")
                    {
                        year = key.KeyValue;
                    }
                    else if (key.KeyName == "KeyMonth")
                    {
                        month = key.KeyValue;
                    }
                    else if (key.KeyName == "KeyDeptName")
                    {
                        deptname = key.KeyValue;
                    }

                    key.KeyDataType = type;
                    key.ID = templateId;
                    key.SortId = i;
                    i++;
                    dalList.Add(key);
                }
            }
            return dalList;
        }

        /// <summary>
        /// 导入模板
        /// </summary>
        private void ImportTemplate(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // A new template ID is reserved before the file is read.
            string templateId = (Ufida.T.EAP.Aop.ServiceFactory.getService() as ITemplateInterface).GetTemplateId().ToString();
            StringBuilder sb = new StringBuilder();
            // The raw upload name is cleaned below. The cleaned name alone decides between the
            // .cll branch and the archive branch.
            string fileName = UploadTemplate.FileName;//".cll";
            try
            {
                fileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(fileName);
            }
            catch (Exception ex)
            {
                // A rejected name registers a page script block instead of setting context.Data,
                // so the AJAX reply carries no script.
                this.RegisterClientScriptBlock("ImportReportData", "<script>top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);</script>");
                return;
            }
            // sheets starts at 0, but both importers reset it to 1 before using it.
            int sheets = 0;
            bool resultflag = false;
            // Read is called once with ContentLength and its return value is not checked, so the
            // buffer may be incomplete if the stream returns fewer bytes. Uploads of one byte or
            // less produce no script at all.
            byte[] myBT = new byte[UploadTemplate.ContentLength];
            UploadTemplate.InputStream.Read(myBT, 0, UploadTemplate.ContentLength);
            try
            {
                if (myBT.Length > 1)
                {
                    try
                    {
                        // The extension test is case-sensitive, so "A.CLL" would go to
                        // ImportZipData.
                        if (fileName.EndsWith(".cll"))
                        {
                            resultflag = ImportCellData(templateId, fileName, templateTypeId, sheets, myBT);
                        }
                        else
                        {
                            // ImportZipData reads the upload through ImportFileUnZipHelper from
                            // UploadTemplate, not from myBT. In this branch myBT only gates the
                            // block by its length.
                            resultflag = ImportZipData(templateId, fileName, templateTypeId, sheets);
                        }
                        // The generated text defines a client function named ImportTemplate.
                        // Nothing inside the text calls it, so it runs only when client code
                        // invokes it.
                        sb.Append("function ImportTemplate()");
                        sb.Append("{ debugger;");
                        if (resultflag)
                        {
                            // objCell is the page element named by PageCommon.GetCellName(). If
                            // GBill has no FD member, the guard below replaces GBill with its
                            // tenth child node, and it creates cellTOBillOne when that is still
                            // null.
                            string varString = "var objCell = document.getElementById(\"" +
                                               PageCommon.GetCellName() +
                                               "\");\r\n ";
                            sb.Append(varString);

                            string documentString =
                            " if(typeof GBill.FD =='undefined'){GBill = GBill.childNodes[9];} if (cellTOBillOne == null) { cellTOBillOne = new Ufida.T.cellTOBillOne(); GBill = objCell;}\r\n  ";
                            // The template just stored is fetched back as Base64 through the
                            // Download AJAX method and opened in the component. The client
                            // therefore works on the bytes that were saved.
                            documentString = documentString + "var Base64String = ReportPage.Download('" + templateId +
                                                 "', '" + OperatorType.ReportTemplate.ToString() + "').value;\r\n ";
                            documentString = documentString + " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";
                            documentString +=
                                "var Rows=cellTOBillOne.GetRows(0)-1;var Cols=cellTOBillOne.GetCols(0)-1;";
                            sb.Append(documentString);

                            // StructFormulaAndModel is a client function. Its result goes to
                            // UpdateAll together with the sheet size and templateId, which serves
                            // as the update ID as well.
                            sb.Append("var result = StructFormulaAndModel();");
                            // The template's product version is passed along so that UpdateAll can
                            // upgrade formulas from older templates.
                            sb.Append("flag = ReportPage.UpdateAll(\"" + templateId + "\", result, Cols, Rows, 0, \"" +
                                      templateId + "\",\"" + HttpUtility.JavaScriptStringEncode(templateVersion) + "\").value;");
                            // The success branch is empty in this version, so a successful
                            // UpdateAll shows no alert here. Only a false result shows FP0126.
                            sb.Append("if(flag==true){");
                            sb.Append(" }else{");
                            int lastPos = fileName.LastIndexOf('.');
                            if (lastPos > 0)
                                fileName = fileName.Substring(0, lastPos);
                            sb.Append(getTalertJs("FP0126"));
                            sb.Append("}");
                        }
                        else
                        {
                            sb.Append(getTalertJs("FP0126"));
                        }
                        sb.Append("}");
                    }
                    catch (BusinessException be)
                    {
                        // Business exception messages go into a double-quoted JavaScript literal
                        // with only line breaks converted to <br/>.
                        sb.AppendFormat("Talert(\"{0}\",5);", be.Message.Replace("\r\n", "<br/>"));
                    }
                    catch (Exception ex)
                    {
                        // Any other exception appends a single getTalertJs call after whatever
                        // text sb already held, so the reply may contain part of the function
                        // followed by the alert.
                        sb.Append(getTalertJs("FP0126"));
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append(getTalertJs("FP0127"));
            }
            importScript = sb.ToString();
            context.Data = importScript;
        }

        /// <summary>
        /// Non-T+ counterpart of ImportTemplate. It builds an async function wrapped in script
        /// tags, plus a second script block that shows the outcome alert right away.
        /// </summary>
        private void ImportTemplate_New(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Same flow as ImportTemplate. Here the template ID is reserved and the script tag
            // opened before any use of the name, and the name is taken as sent, without cleaning.
            string templateId = (Ufida.T.EAP.Aop.ServiceFactory.getService() as ITemplateInterface).GetTemplateId().ToString();
            StringBuilder sb = new StringBuilder();
            StringBuilder alertSb = new StringBuilder();

            // Unlike ImportTemplate, this reply carries its own script tags. The closing tag is
            // appended at the end of the method on every path, because nothing here returns early.
            sb.Append(" <script language=\"javascript\" type=\"text/javascript\">");
            string fileName = UploadTemplate.FileName;//".cll";

            int sheets = 0;
            bool resultflag = false;
            byte[] myBT = new byte[UploadTemplate.ContentLength];
            UploadTemplate.InputStream.Read(myBT, 0, UploadTemplate.ContentLength);
            try
            {
                if (myBT.Length > 1)
                {
                    try
                    {
                        if (fileName.EndsWith(".cll"))
                        {
                            resultflag = ImportCellData(templateId, fileName, templateTypeId, sheets, myBT);
                        }
                        else
                        {
                            resultflag = ImportZipData(templateId, fileName, templateTypeId, sheets);
                        }
                        sb.Append("async function ImportTemplate()");
                        sb.Append("{ ");
                        if (resultflag)
                        {
                            // GetPackedBillOne is awaited to obtain the component object.
                            // cellTOBillOne is filled from it only while it is still null.
                            string varString = "var objCell = await BillOneHelper.GetPackedBillOne();\r\n ";
                            sb.Append(varString);

                            string documentString =
                            " if (cellTOBillOne == null) { cellTOBillOne = await BillOneHelper.GetPackedBillOne(); GBill = objCell;}\r\n  ";
                            documentString = documentString + "var Base64String = ReportPage.Download('" + templateId +
                                                 "', '" + OperatorType.ReportTemplate.ToString() + "').value;\r\n ";
                            documentString = documentString + " var k = (await objCell.FDMore(\"Open2Base64\", Base64String)).value;\r\n ";
                            documentString +=
                                "var Rows=(await objCell.GetRows(0))-1;var Cols=(await objCell.GetCols(0))-1;";
                            sb.Append(documentString);

                            // StructFormulaAndModel is awaited in this version, and its result
                            // goes to UpdateAll with the same arguments as in ImportTemplate.
                            sb.Append("var result =await StructFormulaAndModel();");
                            sb.Append("flag = ReportPage.UpdateAll(\"" + templateId + "\", result, Cols, Rows, 0, \"" +
                                      templateId + "\",\"" + HttpUtility.JavaScriptStringEncode(templateVersion) + "\").value;");
                            sb.Append("if(flag==true){");
                            // Success is announced by the immediate alert block as soon as the
                            // server-side import succeeds, before the client-side UpdateAll runs.
                            alertSb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);");
                            sb.Append(" }else{");
                            int lastPos = fileName.LastIndexOf('.');
                            if (lastPos > 0)
                                fileName = fileName.Substring(0, lastPos);
                            sb.Append(getTalertJs("FP0126"));
                            sb.Append("}");
                        }
                        else
                        {
                            // When the server-side import fails, the FP0126 alert appears at once
                            // from the second block and again if ImportTemplate is called later.
                            alertSb.Append(getTalertJs("FP0126"));
                            sb.Append(getTalertJs("FP0126"));
                        }
                        sb.Append("}");
                    }
                    catch (BusinessException be)
                    {
                        // When the import call raises a BusinessException, the function header has
                        // not been appended yet. The Talert therefore lands directly in the first
                        // script block and runs on injection, while alertSb stays empty.
                        sb.AppendFormat("Talert(\"{0}\",5);", be.Message.Replace("\r\n", "<br/>"));
                    }
                    catch (Exception ex)
                    {
                        // Clearing drops any success alert appended before the failure, so only
                        // the error alert runs.
                        alertSb.Clear();
                        alertSb.Append(getTalertJs("FP0126"));
                        sb.Append(getTalertJs("FP0126"));
                    }
                }
            }
            catch (Exception ex)
            {
                alertSb.Clear();
                alertSb.Append(getTalertJs("FP0127"));
                sb.Append(getTalertJs("FP0127"));
            }
            sb.Append("</script>");
            // The second block runs on injection, separately from the ImportTemplate function.
            sb.Append("<script> " + alertSb?.ToString() + "</script>");
            importScript = sb.ToString();
            context.Data = importScript;
        }

        /// <summary>
        /// Builds the two-call failure snippet for one resource key, with both calls reading the
        /// same key. For "FP0126" it returns Talert(UIPGetResouce('FormReport','FP0126'),5);
        /// followed by
        /// FileProgress.prototype.setErrorNumber(UIPGetResouce('FormReport','FP0126'));.
        /// </summary>
        private string getTalertJs(string errornum)
        {
            return string.Format("Talert(UIPGetResouce('FormReport','{0}'),5);" +
                                 "FileProgress.prototype.setErrorNumber(UIPGetResouce('FormReport','{0}'));", errornum);
        }

        /// <summary>
        /// Imports filled-in report data for the T+ browser from a .zip. The archive must carry
        /// report data; a bare .cll or Excel file is given default keywords and then rejected
        /// below. The generated function loads or writes cells in "cellTOBillOne" and calls Upload
        /// followed by UpdateReportData.
        /// </summary>
        private void ImportReportData(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            ServiceFactory.getService();
            // The field is fetched again if the service was null when the page object was created.
            if (_IReportInterface == null)
                _IReportInterface = ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportInterface;
            // A report ID is reserved before validation, so rejected uploads still consume one.
            string reportId = _IReportInterface.GetReportId().ToString();

            StringBuilder sb = new StringBuilder();
            // The function header is written before the name is checked, so every later path
            // appends text inside an open ImportReportData function.
            sb.Append("function ImportReportData()");
            sb.Append("{");
            string fileName = UploadTemplate.FileName.ToString();//文件全名
            try
            {
                fileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(fileName);
            }
            catch (Exception ex)
            {
                // As in ImportTemplate, a rejected name registers a page script block and leaves
                // context.Data unset.
                this.RegisterClientScriptBlock("ImportReportData", "<script>top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);</script>");
                return;
            }
            // These values feed the generated Upload call. They stay empty unless the archive or
            // the defaults below supply them.
            string year = string.Empty;
            string month = string.Empty;
            string deptname = string.Empty;
            List<ReportKeyWordsDataDTO> keyList = new List<ReportKeyWordsDataDTO>();

            // Placeholder buffer. It is replaced by the unzipped bytes before any branch uses it.
            byte[] myBT = new byte[UploadTemplate.ContentLength];


            // The test is case-sensitive, so a cleaned name ending in ".ZIP" leaves
            // _ImportFileUnZip null and ends at the FP0104 notice below.
            bool isZipData = fileName.EndsWith(".zip");
            ImportFileUnZipHelper _ImportFileUnZip = null;
            if (isZipData)
            {
                _ImportFileUnZip = new ImportFileUnZipHelper(UploadTemplate, templeFileRoot, ReportKeyWordsDataTypeDTO.PersonalKey);    //解压文件，获得关键字信息
                if (_ImportFileUnZip.GetUnZipFlag() == UnZipFlag.IsCllOrExcelFile)
                {
                    PageCommon _PageCommon = new PageCommon();
                    year = _PageCommon.GetDefaulYear().ToString();
                    month = _PageCommon.GetDefaultMonth().ToString();
                    deptname = _PageCommon.GetDefaultDeptName();

                    // The trailing "Y" argument is passed only for report data. Template import
                    // passes empty strings.
                    _ImportFileUnZip.AddDefaultKeyWorlds(year, month, deptname, "Y"); //关键字设置为当前默认值
                    _ImportFileUnZip.SetFlagComplete();
                }
                else if (_ImportFileUnZip.GetUnZipFlag() == UnZipFlag.IsZipFile)
                {
                    // An archive that holds report data supplies its own year, month and
                    // department keywords, looked up by these exact names.
                    year = _ImportFileUnZip.GetKeyWordValueInDict("KeyYear");
                    month = _ImportFileUnZip.GetKeyWordValueInDict("KeyMonth");
                    deptname = _ImportFileUnZip.GetKeyWordValueInDict("KeyDeptName");
                }
                // The flag is tested again because the branch above can change it through
                // SetFlagComplete.
                if (_ImportFileUnZip.GetUnZipFlag() == UnZipFlag.IsZipFile)
                {
                    // Unlike ImportZipData, no ID is passed here. The keys receive the report ID
                    // later, from CreateReport or from the .cll branch below.
                    keyList = _ImportFileUnZip.GetKeyWordListInDict();
                    // From here on myBT holds the bytes of the file inside the archive, and the
                    // unpacked files are deleted straight away.
                    myBT = _ImportFileUnZip.ReportDataInByteArray();
                    _ImportFileUnZip.DeleteUnzipFile();
                    // fileName now names the file inside the archive. The .xml and .cll tests
                    // below use this name.
                    fileName = _ImportFileUnZip.GetFileInfoInDict("filename");
                }
            }


            // Only archives flagged IsZipFile go on; every other case returns after a notice. The
            // notice string opens no script tag, and context.Data is never set.
            if (_ImportFileUnZip == null || _ImportFileUnZip.GetUnZipFlag() != UnZipFlag.IsZipFile)
            {
                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0104\"),5);");
                sb.Append(" </script>");
                return;
            }

            TUFOSession _TUFOSession = TUFOSessionManager.GetSession(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session);

            // The keyword list is completed for the template and kept in the session, so Upload
            // can attach it to the report it creates.
            SetKeyList(keyList, templateTypeId);
            // Upload reads this entry back when the generated script calls it, and uses it as the
            // keyword list of the new report.
            _TUFOSession["Tufo_BatchImport_KeyWordList"] = keyList;
            ReportBasicDTO _ReportBasicDTO = new ReportBasicDTO();

            // Client-side variable name written into every generated component call below.
            string importCellName = "cellTOBillOne";
            bool resultFlag = true;

            // The file name checked here is the one recorded inside the archive, not the name of
            // the upload.
            if (fileName.EndsWith(".xml", StringComparison.CurrentCultureIgnoreCase))
            {
                fileName = handFileName(fileName);
                // The setup script comes first. In this synchronous version the template is
                // therefore opened and its cells cleared before the writes that follow.
                sb.Append(clientScript);
                // XML inside the archive is decoded as GB2312 and lowercased entirely. Attribute
                // and element names must therefore be matched in lowercase, and the cell text is
                // lowercased too.
                xml = Encoding.GetEncoding("gb2312").GetString(myBT);
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops external entities and DTDs from being fetched while
                // parsing.
                xmlDoc.XmlResolver = null;
                try
                {
                    xml = xml.ToLower();
                    xmlDoc.LoadXml(xml);
                    XmlElement root = xmlDoc.DocumentElement;
                    // The import needs reportmodel/sheet/total. Without it, totalNode is null and
                    // the attribute access throws a NullReferenceException, which is not an
                    // XmlException and so is not caught here.
                    XmlNode totalNode = xmlDoc.SelectSingleNode("reportmodel/sheet/total");
                    int row = 0;
                    int col = 0;
                    // If rows is missing, the method returns before context.Data is set. If rows
                    // does not parse or cols is missing, no SetRows or SetCols call is emitted,
                    // but the cells are still written. A cols value that does not parse gives col
                    // 0 and SetCols(1).
                    if (totalNode.Attributes["rows"] != null)
                    {
                        if (Int32.TryParse(totalNode.Attributes["rows"].Value, out row))
                        {
                            if (totalNode.Attributes["cols"] != null)
                            {
                                Int32.TryParse(totalNode.Attributes["cols"].Value, out col);
                                // The sheet is sized one larger than the declared counts. For
                                // example, rows="20" cols="8" gives SetRows(21) and SetCols(9).
                                sb.Append(importCellName + ".SetRows(" + (row + 1).ToString() + ",0);");
                                sb.Append(importCellName + ".SetCols(" + (col + 1).ToString() + ",0);");
                            }
                        }

                    }
                    else
                    {
                        return;
                    }

                    // irow and icol keep their last values across nodes. A node without row/col
                    // attributes is therefore written to the previous node's cell.
                    int irow = -1;
                    int icol = -1;
                    string dalText = string.Empty;
                    if (root.ChildNodes.Count > 0)
                    {
                        // Only the children of the root's first child node are read, so any later
                        // sheet elements in the file are not imported.
                        foreach (XmlNode node in root.ChildNodes[0].ChildNodes)
                        {
                            if (node.Name.ToLower() != "total")
                            {
                                // Worked example: a node with row="x" col="2" has irow set to 0 by
                                // the failed TryParse. It is skipped, and so is every following
                                // node without coordinates, until a node with valid numbers resets
                                // irow.
                                if (node.Attributes["row"] != null && node.Attributes["col"] != null)
                                {
                                    Int32.TryParse(node.Attributes["row"].Value, out irow);
                                    Int32.TryParse(node.Attributes["col"].Value, out icol);
                                }
                                // Only 1-based positive coordinates are written. 0, negatives and
                                // unparsable values are skipped.
                                if (irow > 0 && icol > 0 && irow > 0)
                                {
                                    // Trimming happens before the line breaks are removed, so
                                    // "1\r\n2" becomes "12". Spaces inside the text survive, and
                                    // text that was only "#error" ends up empty and goes to the
                                    // empty-value branch.
                                    dalText = node.InnerText.Trim();
                                    dalText = dalText.Replace("\r", string.Empty);
                                    dalText = dalText.Replace("\n", string.Empty);
                                    // The text is JavaScript-escaped before being put inside a
                                    // quoted literal in the script. "#error" is removed after
                                    // escaping, so an error marker yields an empty or shorter
                                    // value.
                                    dalText = HttpUtility.JavaScriptStringEncode(dalText);
                                    dalText = dalText.Replace("#error", string.Empty);
                                    dalText = dalText.Trim();
                                    if (dalText.Length > 0)
                                    {
                                        // decimal.TryParse uses the server's current culture, so
                                        // whether text such as "1,5" counts as numeric depends on
                                        // that culture.
                                        decimal test;
                                        // Numeric text is written with D first and falls back to
                                        // S; other text tries S first. An empty value clears a
                                        // plain cell and sets a formula cell to "0".
                                        if (decimal.TryParse(dalText, out test))
                                        {
                                            // Coordinates are written as (col, row): a node with
                                            // row="3" col="2" gives GetFormula(2, 3, 0) and the
                                            // same order in the write calls. For a non-empty
                                            // value, both branches of the generated formula test
                                            // emit the same calls.
                                            sb.AppendFormat(@"
                                                 _formulaText = {3}.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{{3}.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ {3}.S({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{{3}.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ {3}.S({0},{1},0,""{2}"");}}
                                                            }}
                                                ", icol, irow, dalText, importCellName);
                                        }
                                        else
                                        {
                                            sb.AppendFormat(@"
                                                 _formulaText = {3}.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{{3}.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ {3}.D({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{{3}.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ {3}.D({0},{1},0,""{2}"");}}
                                                            }}
                                                ", icol, irow, dalText, importCellName);
                                        }
                                    }
                                    else
                                    {
                                        // For an empty value, a cell whose formula text is empty
                                        // gets S with an empty string. Any other cell first tries
                                        // D with "0".
                                        sb.AppendFormat(@"
                                                 _formulaText = {3}.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                {3}.S({0},{1},0,""{2}"");
                                                            }}
                                                            else {{
                                                                try{{{3}.D({0},{1},0,""0"");}}
                                                                catch(e){{{3}.S({0},{1},0,""{2}"");}}
                                                            }}
                                                ", icol, irow, string.Empty, importCellName);
                                    }

                                }

                            }

                        }
                    }
                }
                catch (XmlException xe)
                {
                    // A parse error ends the method with FP0126 and, like the other early returns,
                    // leaves context.Data unset.
                    sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    sb.Append(" </script>");
                    return;
                }
                // SetButton is a client function called after the cell writes and before the
                // content is saved.
                sb.Append("SetButton();").Append(@"
  ");
                // The component's whole content is read as Base64 and sent to Upload, which
                // decodes it with Convert.FromBase64String.
                sb.Append(" var BillData=GBill.FD(\"SaveBase64\", \"\");");
                // An empty save from the component aborts the generated function before anything
                // is uploaded.
                sb.Append(" if (BillData == \"\") return; ");
                // Upload stages a new report under the reserved ID with the archive's keywords;
                // UpdateReportData then saves it and writes the cell values.
                sb.Append(" var k = ReportPage.Upload(BillData, \"ReportData\", '" + HttpUtility.JavaScriptStringEncode(fileName) + "', '" + HttpUtility.JavaScriptStringEncode(templateTypeId) + "', '" + reportId + "', '" + CurrentSubSys.ToString() + "', '" + UpdateId + "', \"\",\"import\",'" + HttpUtility.JavaScriptStringEncode(year) + "','" + HttpUtility.JavaScriptStringEncode(month) + "','" + HttpUtility.JavaScriptStringEncode(deptname) + "').value; ");
                // In the Upload call above, the empty eighth argument is action, so CreateReport
                // stages a new report. The ninth argument, "import", becomes importFlag, which
                // gives ReportFlagDTO.Init. The ExistReport result stored in flag is overwritten
                // by UpdateReportData before it is read.
                sb.Append("var flag=ReportPage.ExistReport(\"" + reportId + "\",\"ReportData\").value;\r\n");
                // The size is taken from the component's current sheet, each count less one, and
                // passed to UpdateReportData with the data model.
                sb.Append("var CurSheet = " + importCellName + ".GetCurSheet();\r\n");
                sb.Append("var Rows = " + importCellName + ".GetRows(CurSheet) - 1;\r\n");
                sb.Append("var Cols = " + importCellName + ".GetCols(CurSheet) - 1;\r\n");
                sb.Append("var dataSource = StructReportDataModel();\r\n");
                // UpdateReportData stores the report that Upload staged and then writes
                // dataSource. It removes the staged entries whatever the result.
                sb.Append("flag = ReportPage.UpdateReportData(\"" + reportId + "\",dataSource, Cols , Rows , CurSheet,\"\",\"" + UpdateId + "\").value;\r\n");
                sb.Append("if(flag==true) \r\n");
                sb.Append("{");
                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);\r\n");
                // window.returnValue is set to true only after a successful save.
                sb.Append(" window.returnValue=true;\r\n");
                sb.Append("}");
                sb.Append("else");
                sb.Append("{");
                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);\r\n");
                sb.Append("}");
                sb.Append("}");


            }
            else if (fileName.EndsWith(".cll", StringComparison.CurrentCultureIgnoreCase))
            {
                fileName = handFileName(fileName);
                try
                {
                    int pageSize = 1;//导入文件的页数

                    string reportMainData = string.Empty;//报表主数据

                    if (resultFlag)
                    {
                        ReportTemplateBasicDTO _ReportTemplateBasicDTO = new ReportTemplateBasicDTO();
                        // The new report takes its subsystem from the template named by
                        // templateTypeId.
                        _ReportTemplateBasicDTO = templateService.GetTemplateBasicByID(templateTypeId);

                        _ReportBasicDTO.CreateDate = this.CurrentUser.LoginDate;
                        _ReportBasicDTO.Createor = this.CurrentUser.PersonName;
                        _ReportBasicDTO.Memo = string.Empty;
                        _ReportBasicDTO.ReportFlag = ReportFlagDTO.Init;
                        _ReportBasicDTO.ReportID = reportId;
                        _ReportBasicDTO.ReportName = fileName;
                        _ReportBasicDTO.SubSysId = _ReportTemplateBasicDTO.SubSysId;
                        _ReportBasicDTO.TemplateId = templateTypeId;
                        _ReportBasicDTO.TypeID = string.Empty;
                        _ReportBasicDTO.UpdateDate = DateTime.MaxValue;
                        _ReportBasicDTO.Updater = this.CurrentUser.PersonName;
                        _ReportBasicDTO.UpdateID = reportId;
                        // At this point myBT holds the .cll bytes from the archive, so this test
                        // checks the inner file, not the upload.
                        if (myBT.Length > 1)
                        {
                            try
                            {
                                ReportDataDTO reportModelData = null;
                                List<ReportDataDTO> dataList = new List<ReportDataDTO>();
                                // pageSize is 1, so one ReportDataDTO with empty ReportData is
                                // staged. The cell values are written later by UpdateReportData
                                // from the client's dataSource.
                                for (int i = 0; i < pageSize; i++)
                                {
                                    reportModelData = new ReportDataDTO();
                                    reportModelData.ReportData = reportMainData;
                                    reportModelData.ReportID = reportId;
                                    reportModelData.TemplateChanged = TemplateChangeFlagDTO.ModelNotChanged;
                                    reportModelData.TemplateId = templateTypeId;
                                    reportModelData.UpdateID = reportId;
                                    // Fixed 50 columns by 30 rows are stored for the single sheet.
                                    reportModelData.Cols = 50;
                                    reportModelData.Rows = 30;
                                    dataList.Add(reportModelData);
                                }

                                ReportFormatDTO _ReportFormatDTO = new ReportFormatDTO();
                                _ReportFormatDTO.FormatData = myBT;
                                _ReportFormatDTO.ReportID = reportId;
                                _ReportFormatDTO.UpdateID = reportId;
                                // Archive keywords are bound to the new report as personal
                                // keywords before staging.
                                foreach (ReportKeyWordsDataDTO dkey in keyList)
                                {
                                    dkey.ID = reportId;
                                    dkey.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
                                }
                                // These are the keys UpdateReportData reads, so the generated call
                                // below creates the report from these objects. No Upload call is
                                // generated on this path.
                                _TUFOSession["_saveTUFOData_d_ReportBasicDTO"] = _ReportBasicDTO;
                                _TUFOSession["_saveTUFOData_d_ReportFormatDTO"] = _ReportFormatDTO;
                                _TUFOSession["_saveTUFOData_d_dataList"] = dataList;
                                _TUFOSession["_saveTUFOData_d_keyWordsDataList"] = keyList;
                                _TUFOSession["_saveTUFOData_d_ReportFlag"] = _ReportBasicDTO.ReportFlag;
                                // The same format object is staged again under a separate key for
                                // Download. Download serves it once for the matching report ID and
                                // then removes it.
                                _TUFOSession["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] = _ReportFormatDTO;
                                // flag is always 1, so the script that opens and saves the report
                                // is always produced.
                                int flag = 1;
                                if (flag != 0)
                                {
                                    string varString = "var objCell = document.getElementById(\"" +
                                                       PageCommon.GetCellName() +
                                                       "\");";

                                    sb.Append(varString);
                                    sb.Append(new CellScriptCreator(importCellName).Login());
                                    string documentString =
                                    " if(typeof GBill.FD =='undefined'){GBill = GBill.childNodes[9];} if (cellTOBillOne == null) { cellTOBillOne = new Ufida.T.cellTOBillOne(); GBill = objCell;}   ";
                                    // If no format is stored yet for the new report ID, Download
                                    // returns the bytes staged under "_ForCllFile", and the
                                    // component opens them.
                                    documentString = documentString + "var Base64String = ReportPage.Download('" + reportId +
                                                         "', '" + OperatorType.Report.ToString() +
                                                         "').value;\r\n ";
                                    documentString += " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";
                                    sb.Append(documentString);


                                    sb.Append("var CurSheet = " + importCellName + ".GetCurSheet();");
                                    sb.Append("var Rows = " + importCellName + ".GetRows(CurSheet) - 1;");
                                    sb.Append("var Cols = " + importCellName +
                                              ".GetCols(CurSheet) - 1;");
                                    sb.Append("var dataSource = StructReportDataModel();");
                                    sb.Append("var flag = ReportPage.UpdateReportData(\"" + reportId +
                                              "\",dataSource, Cols , Rows , CurSheet,\"\",\"" + UpdateId + "\").value;");
                                    sb.Append("if(flag==true)");
                                    sb.Append("{");
                                    // As in the template script, the success branch is empty; only
                                    // a false result shows FP0126.
                                    sb.Append("}");
                                    sb.Append("else");
                                    sb.Append("{");
                                    sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                                    sb.Append("}");
                                }
                                else
                                {
                                    sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                                }
                                // Closes the generated ImportReportData function. That happens
                                // only when myBT holds more than one byte; otherwise the function
                                // is left unclosed.
                                sb.Append("}");
                            }
                            catch (Exception ex)
                            {
                                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                            }

                        }
                    }
                    else
                    {
                        sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    }
                }
                catch (Exception ex)
                {
                    sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                }
            }
            importScript = sb.ToString();
            context.Data = importScript;

        }

        /// <summary>
        /// Same flow as ImportReportData, but for the non-T+ browser. It awaits the component's
        /// promise-based calls, wraps the script in &lt;script&gt; tags, and does not clean the
        /// uploaded file name first.
        /// </summary>
        private void ImportReportData_New(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            ServiceFactory.getService();
            if (_IReportInterface == null)
                _IReportInterface = ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportInterface;
            string reportId = _IReportInterface.GetReportId().ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(" <script language=\"javascript\" type=\"text/javascript\">");

            sb.Append("async function ImportReportData()");
            sb.Append("{");
            // The name is used as sent, without a GetCleanFileName step, and its ending is tested
            // case-sensitively below.
            string fileName = UploadTemplate.FileName.ToString();//文件全名

            string year = string.Empty;
            string month = string.Empty;
            string deptname = string.Empty;
            List<ReportKeyWordsDataDTO> keyList = new List<ReportKeyWordsDataDTO>();

            byte[] myBT = new byte[UploadTemplate.ContentLength];


            bool isZipData = fileName.EndsWith(".zip");
            ImportFileUnZipHelper _ImportFileUnZip = null;
            if (isZipData)
            {
                _ImportFileUnZip = new ImportFileUnZipHelper(UploadTemplate, templeFileRoot, ReportKeyWordsDataTypeDTO.PersonalKey);    //解压文件，获得关键字信息
                if (_ImportFileUnZip.GetUnZipFlag() == UnZipFlag.IsCllOrExcelFile)
                {
                    PageCommon _PageCommon = new PageCommon();
                    year = _PageCommon.GetDefaulYear().ToString();
                    month = _PageCommon.GetDefaultMonth().ToString();
                    deptname = _PageCommon.GetDefaultDeptName();

                    _ImportFileUnZip.AddDefaultKeyWorlds(year, month, deptname, "Y"); //关键字设置为当前默认值
                    _ImportFileUnZip.SetFlagComplete();
                }
                else if (_ImportFileUnZip.GetUnZipFlag() == UnZipFlag.IsZipFile)
                {
                    year = _ImportFileUnZip.GetKeyWordValueInDict("KeyYear");
                    month = _ImportFileUnZip.GetKeyWordValueInDict("KeyMonth");
                    deptname = _ImportFileUnZip.GetKeyWordValueInDict("KeyDeptName");
                }
                if (_ImportFileUnZip.GetUnZipFlag() == UnZipFlag.IsZipFile)
                {
                    keyList = _ImportFileUnZip.GetKeyWordListInDict();
                    myBT = _ImportFileUnZip.ReportDataInByteArray();
                    _ImportFileUnZip.DeleteUnzipFile();
                    fileName = _ImportFileUnZip.GetFileInfoInDict("filename");
                }
            }


            // Anything other than an archive holding report data ends here with a notice.
            // context.Data stays unset, so the client receives no script.
            if (_ImportFileUnZip == null || _ImportFileUnZip.GetUnZipFlag() != UnZipFlag.IsZipFile)
            {
                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0104\"),5);");
                sb.Append(" </script>");
                return;
            }

            TUFOSession _TUFOSession = TUFOSessionManager.GetSession(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session);

            SetKeyList(keyList, templateTypeId);
            _TUFOSession["Tufo_BatchImport_KeyWordList"] = keyList;
            ReportBasicDTO _ReportBasicDTO = new ReportBasicDTO();

            string importCellName = "cellTOBillOne";
            bool resultFlag = true;

            if (fileName.EndsWith(".xml", StringComparison.CurrentCultureIgnoreCase))
            {
                fileName = handFileName(fileName);
                // In this version clientScript holds the async ImportClientJs declaration from
                // CreateScript_New. It is appended inside ImportReportData as a nested function
                // declaration, not as inline setup statements.
                sb.Append(clientScript);
                xml = Encoding.GetEncoding("gb2312").GetString(myBT);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                try
                {
                    xml = xml.ToLower();
                    xmlDoc.LoadXml(xml);
                    XmlElement root = xmlDoc.DocumentElement;
                    XmlNode totalNode = xmlDoc.SelectSingleNode("reportmodel/sheet/total");
                    int row = 0;
                    int col = 0;
                    if (totalNode.Attributes["rows"] != null)
                    {
                        if (Int32.TryParse(totalNode.Attributes["rows"].Value, out row))
                        {
                            if (totalNode.Attributes["cols"] != null)
                            {
                                Int32.TryParse(totalNode.Attributes["cols"].Value, out col);
                                // Every component call is awaited; the generated function is async
                                // for that reason.
                                sb.Append("await " + importCellName + ".SetRows(" + (row + 1).ToString() + ",0);");
                                sb.Append("await " + importCellName + ".SetCols(" + (col + 1).ToString() + ",0);");
                            }
                        }

                    }
                    else
                    {
                        return;
                    }

                    int irow = -1;
                    int icol = -1;
                    string dalText = string.Empty;
                    if (root.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode node in root.ChildNodes[0].ChildNodes)
                        {
                            if (node.Name.ToLower() != "total")
                            {
                                if (node.Attributes["row"] != null && node.Attributes["col"] != null)
                                {
                                    Int32.TryParse(node.Attributes["row"].Value, out irow);
                                    Int32.TryParse(node.Attributes["col"].Value, out icol);
                                }
                                if (irow > 0 && icol > 0 && irow > 0)
                                {
                                    dalText = node.InnerText.Trim();
                                    dalText = dalText.Replace("\r", string.Empty);
                                    dalText = dalText.Replace("\n", string.Empty);
                                    dalText = HttpUtility.JavaScriptStringEncode(dalText);
                                    dalText = dalText.Replace("#error", string.Empty);
                                    dalText = dalText.Trim();
                                    if (dalText.Length > 0)
                                    {
                                        decimal test;
                                        if (decimal.TryParse(dalText, out test))
                                        {
                                            // Same value rules as in ImportReportData, with each
                                            // component call awaited in turn.
                                            sb.AppendFormat(@"
                                                 _formulaText = await {3}.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{await {3}.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ await {3}.S({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{await {3}.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ await {3}.S({0},{1},0,""{2}"");}}
                                                            }}
                                                ", icol, irow, dalText, importCellName);
                                        }
                                        else
                                        {
                                            sb.AppendFormat(@"
                                                 _formulaText = await {3}.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{await {3}.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ await {3}.D({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{await {3}.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ await {3}.D({0},{1},0,""{2}"");}}
                                                            }}
                                                ", icol, irow, dalText, importCellName);
                                        }
                                    }
                                    else
                                    {
                                        sb.AppendFormat(@"
                                                 _formulaText = await {3}.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                await {3}.S({0},{1},0,""{2}"");
                                                            }}
                                                            else {{
                                                                try{{await {3}.D({0},{1},0,""0"");}}
                                                                catch(e){{await {3}.S({0},{1},0,""{2}"");}}
                                                            }}
                                                ", icol, irow, string.Empty, importCellName);
                                    }

                                }

                            }

                        }
                    }
                }
                catch (XmlException xe)
                {
                    sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    sb.Append(" </script>");
                    return;
                }
                sb.Append("SetButton();").Append(@"
  ");
                // FDMore resolves to an object whose value holds the Base64 data, unlike the
                // synchronous FD.
                sb.Append(" var BillData=(await GBill.FDMore(\"SaveBase64\", \"\")).value;");
                sb.Append(" if (BillData == \"\") return; ");
                sb.Append(" var k = ReportPage.Upload(BillData, \"ReportData\", '" + HttpUtility.JavaScriptStringEncode(fileName) + "', '" + HttpUtility.JavaScriptStringEncode(templateTypeId) + "', '" + reportId + "', '" + CurrentSubSys.ToString() + "', '" + UpdateId + "', \"\",\"import\",'" + HttpUtility.JavaScriptStringEncode(year) + "','" + HttpUtility.JavaScriptStringEncode(month) + "','" + HttpUtility.JavaScriptStringEncode(deptname) + "').value; ");
                sb.Append("var flag=ReportPage.ExistReport(\"" + reportId + "\",\"ReportData\").value;\r\n");
                sb.Append("var CurSheet = await " + importCellName + ".GetCurSheet();\r\n");
                sb.Append("var Rows = await " + importCellName + ".GetRows(CurSheet) - 1;\r\n");
                sb.Append("var Cols = await " + importCellName + ".GetCols(CurSheet) - 1;\r\n");
                // StructReportDataModel is awaited in this version before its result goes to
                // UpdateReportData.
                sb.Append("var dataSource = await StructReportDataModel();\r\n");
                sb.Append("flag = ReportPage.UpdateReportData(\"" + reportId + "\",dataSource, Cols , Rows , CurSheet,\"\",\"" + UpdateId + "\").value;\r\n");
                sb.Append("if(flag==true) \r\n");
                sb.Append("{");
                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);\r\n");
                sb.Append(" window.returnValue=true;\r\n");
                sb.Append("}");
                sb.Append("else");
                sb.Append("{");
                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);\r\n");
                sb.Append("}");
                sb.Append("}");


            }
            else if (fileName.EndsWith(".cll", StringComparison.CurrentCultureIgnoreCase))
            {
                fileName = handFileName(fileName);
                try
                {
                    int pageSize = 1;//导入文件的页数

                    string reportMainData = string.Empty;//报表主数据

                    if (resultFlag)
                    {
                        ReportTemplateBasicDTO _ReportTemplateBasicDTO = new ReportTemplateBasicDTO();
                        _ReportTemplateBasicDTO = templateService.GetTemplateBasicByID(templateTypeId);

                        _ReportBasicDTO.CreateDate = this.CurrentUser.LoginDate;
                        _ReportBasicDTO.Createor = this.CurrentUser.PersonName;
                        _ReportBasicDTO.Memo = string.Empty;
                        _ReportBasicDTO.ReportFlag = ReportFlagDTO.Init;
                        _ReportBasicDTO.ReportID = reportId;
                        _ReportBasicDTO.ReportName = fileName;
                        _ReportBasicDTO.SubSysId = _ReportTemplateBasicDTO.SubSysId;
                        _ReportBasicDTO.TemplateId = templateTypeId;
                        _ReportBasicDTO.TypeID = string.Empty;
                        _ReportBasicDTO.UpdateDate = DateTime.MaxValue;
                        _ReportBasicDTO.Updater = this.CurrentUser.PersonName;
                        _ReportBasicDTO.UpdateID = reportId;
                        if (myBT.Length > 1)
                        {
                            try
                            {
                                ReportDataDTO reportModelData = null;
                                List<ReportDataDTO> dataList = new List<ReportDataDTO>();
                                for (int i = 0; i < pageSize; i++)
                                {
                                    reportModelData = new ReportDataDTO();
                                    reportModelData.ReportData = reportMainData;
                                    reportModelData.ReportID = reportId;
                                    reportModelData.TemplateChanged = TemplateChangeFlagDTO.ModelNotChanged;
                                    reportModelData.TemplateId = templateTypeId;
                                    reportModelData.UpdateID = reportId;
                                    reportModelData.Cols = 50;
                                    reportModelData.Rows = 30;
                                    dataList.Add(reportModelData);
                                }

                                ReportFormatDTO _ReportFormatDTO = new ReportFormatDTO();
                                _ReportFormatDTO.FormatData = myBT;
                                _ReportFormatDTO.ReportID = reportId;
                                _ReportFormatDTO.UpdateID = reportId;
                                foreach (ReportKeyWordsDataDTO dkey in keyList)
                                {
                                    dkey.ID = reportId;
                                    dkey.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
                                }
                                _TUFOSession["_saveTUFOData_d_ReportBasicDTO"] = _ReportBasicDTO;
                                _TUFOSession["_saveTUFOData_d_ReportFormatDTO"] = _ReportFormatDTO;
                                _TUFOSession["_saveTUFOData_d_dataList"] = dataList;
                                _TUFOSession["_saveTUFOData_d_keyWordsDataList"] = keyList;
                                _TUFOSession["_saveTUFOData_d_ReportFlag"] = _ReportBasicDTO.ReportFlag;
                                _TUFOSession["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] = _ReportFormatDTO;
                                int flag = 1;
                                if (flag != 0)
                                {
                                    // The component object comes from GetPackedBillOne rather than
                                    // from a page element looked up by cell name.
                                    string varString = "var objCell = await BillOneHelper.GetPackedBillOne();";

                                    sb.Append(varString);
                                    sb.Append(new CellScriptCreator(importCellName).Login());
                                    string documentString =
                                    " if (cellTOBillOne == null) { cellTOBillOne = await BillOneHelper.GetPackedBillOne(); GBill = objCell;}   ";
                                    documentString = documentString + "var Base64String = ReportPage.Download('" + reportId +
                                                         "', '" + OperatorType.Report.ToString() +
                                                         "').value;\r\n ";
                                    // Opens the bytes that Download serves for the new report ID,
                                    // from the staged "_ForCllFile" entry when nothing is stored
                                    // yet.
                                    documentString += " var k = (await GBill.FDMore(\"Open2Base64\", Base64String)).value;\r\n ";
                                    sb.Append(documentString);


                                    sb.Append("var CurSheet = await " + importCellName + ".GetCurSheet();");
                                    sb.Append("var Rows = await " + importCellName + ".GetRows(CurSheet) - 1;");
                                    sb.Append("var Cols = await " + importCellName +
                                              ".GetCols(CurSheet) - 1;");
                                    sb.Append("var dataSource = await StructReportDataModel();");
                                    sb.Append("var flag = ReportPage.UpdateReportData(\"" + reportId +
                                              "\",dataSource, Cols , Rows , CurSheet,\"\",\"" + UpdateId + "\").value;");
                                    sb.Append("if(flag==true)");
                                    sb.Append("{");
                                    sb.Append("}");
                                    sb.Append("else");
                                    sb.Append("{");
                                    sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                                    sb.Append("}");
                                }
                                else
                                {
                                    sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                                }
                                sb.Append("}");
                            }
                            catch (Exception ex)
                            {
                                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");

                            }

                        }
                    }
                    else
                    {
                        sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    }
                }
                catch (Exception ex)
                {
                    sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");

                }

            }
            // Closes the script tag opened at the start. The early-return paths above append their
            // own closing tag but never assign context.Data.
            sb.Append(" </script>");
            importScript = sb.ToString();
            context.Data = importScript;

        }

        /// <summary>
        /// Drops the last extension and uses "FormReport" when nothing is left. For example,
        /// "a.b.xml" becomes "a.b" and ".xml" becomes "FormReport".
        /// </summary>
        private string handFileName(string fileName)
        {
            int lastPos = fileName.LastIndexOf('.');
            if (lastPos > 0)
                fileName = fileName.Substring(0, lastPos);
            // The fallback applies only to an empty input. A name whose only dot is at position 0,
            // such as ".xml", is left as it is, because lastPos must be above 0 for a cut.
            if (fileName.Length < 1)
                fileName = "FormReport";
            return fileName;
        }

        /// <summary>
        /// Builds the T+ setup script. For report import it hides the single-import controls, or
        /// the "next" button when importing in bulk. It then opens the selected template and clears
        /// cells from (1,1) to one less than the row and column counts, which leaves an empty
        /// report in the template's layout.
        /// </summary>
        protected void CreateScript()
        {
            string bigCellStart = string.Empty;
            string documentString = string.Empty;
            // document_js uses objCell, GBill and cellTOBillOne without declaring them, so they
            // must already exist where clientScript is placed. When GBill has no FD member, it is
            // replaced by its tenth child node.
            string document_js = " if(typeof GBill.FD =='undefined'){GBill = GBill.childNodes[9];}if (cellTOBillOne == null)\r\n {cellTOBillOne = new Ufida.T.cellTOBillOne(); \r\n GBill = objCell; \r\n}";

            if (CurrentOperatorType == OperatorType.Report)
            {
                if (opFlag.ToLower() != "multiimport")
                {
                    // For single report import, the generated lines set the style of Button1,
                    // upFileRow, Button2 and submit directly, so all four ids must be present in
                    // the page.
                    documentString += "var btn1=document.getElementById(\"Button1\");btn1.style.display=\"none\";";
                    documentString += "var upFileRow = document.getElementById(\"upFileRow\");upFileRow.style.display = \"none\";";
                    documentString += "var btn2 = document.getElementById(\"Button2\");btn2.style.display = \"none\";";
                    documentString += "var btnsub = document.getElementById(\"submit\");btnsub.style.display = \"none\";";
                }
                else
                {
                    documentString += "var next = document.getElementById(\"next\");next.style.display = \"none\";\r\n ";
                }

                ////带入第一个模板的数据 开始
                documentString = documentString + "var Base64String = ReportPage.Download('" + HttpUtility.JavaScriptStringEncode(templateTypeId) +
                                     "', '" + OperatorType.ReportTemplate.ToString() + "').value;\r\n ";
                documentString = documentString + " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";
                // Worked example: a template whose sheet 0 has 21 rows and 9 columns gives rows 20
                // and cols 8, so SelectRange(1,1,20,8) is selected and then cleared.
                documentString += "var rows=cellTOBillOne.GetRows(0)-1;\r\n var cols=cellTOBillOne.GetCols(0)-1;\r\n cellTOBillOne.SelectRange(1,1,rows,cols);\r\n cellTOBillOne.Clear(1);\r\n";

                ////带入第一个模板的数据 结束

            }
            else
            {
                // For the template operator type, only the "next" element is hidden and no
                // template is loaded.
                documentString = "var next = document.getElementById(\"next\");next.style.display = \"none\";";
            }

            // bigCellStart is empty, so the script is document_js followed by documentString.
            clientScript = bigCellStart + document_js + documentString;
        }

        /// <summary>
        /// Async counterpart of CreateScript, wrapped as ImportClientJs().
        /// </summary>
        protected void CreateScript_New()
        {
            string bigCellStart = string.Empty;
            string documentString = string.Empty;
            // Unlike CreateScript, this guard does not check GBill for an FD member. It only fills
            // cellTOBillOne from the awaited GetPackedBillOne.
            string document_js = " if (cellTOBillOne == null)\r\n {cellTOBillOne = await BillOneHelper.GetPackedBillOne(); \r\n GBill = objCell; \r\n}";

            if (CurrentOperatorType == OperatorType.Report)
            {
                if (opFlag.ToLower() != "multiimport")
                {
                    documentString += "var btn1=document.getElementById(\"Button1\");btn1.style.display=\"none\";";
                    documentString += "var upFileRow = document.getElementById(\"upFileRow\");upFileRow.style.display = \"none\";";
                    documentString += "var btn2 = document.getElementById(\"Button2\");btn2.style.display = \"none\";";
                    documentString += "var btnsub = document.getElementById(\"submit\");btnsub.style.display = \"none\";";
                }
                else
                {
                    documentString += "var next = document.getElementById(\"next\");next.style.display = \"none\";\r\n ";
                }

                ////带入第一个模板的数据 开始
                documentString = documentString + "var Base64String = ReportPage.Download('" + HttpUtility.JavaScriptStringEncode(templateTypeId) +
                                     "', '" + OperatorType.ReportTemplate.ToString() + "').value;\r\n ";
                documentString = documentString + " var k = (await GBill.FDMore(\"Open2Base64\", Base64String)).value;\r\n ";
                // "await x.GetRows(0)-1" subtracts after awaiting, because await binds more
                // tightly than minus.
                documentString += "var rows=await cellTOBillOne.GetRows(0)-1;\r\n var cols=await cellTOBillOne.GetCols(0)-1;\r\n await cellTOBillOne.SelectRange(1,1,rows,cols);\r\n await cellTOBillOne.Clear(1);\r\n";

                ////带入第一个模板的数据 结束

            }
            else
            {
                documentString = "var next = document.getElementById(\"next\");next.style.display = \"none\";";
            }
            StringBuilder asyncSB = new StringBuilder();
            clientScript = bigCellStart + document_js + documentString;
            // The statements use await, so they are wrapped in an async ImportClientJs function.
            // clientScript ends up as that declaration rather than as statements that run where it
            // is placed.
            asyncSB.Append("async function ImportClientJs(){");
            asyncSB.Append(clientScript);
            asyncSB.Append("}; ");
            clientScript = asyncSB.ToString();
        }

        /// <summary>
        /// Asks the report service for a new report ID on each call. SetXml uses this ID when no
        /// report with matching keywords exists.
        /// </summary>
        [AjaxMethod()]
        public string GetReportId()
        {
            if (_IReportInterface == null)
                _IReportInterface = ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportInterface;
            return _IReportInterface.GetReportId().ToString();
        }
        /// <summary>
        /// Encodes with Server.UrlEncode, which turns a space into "+": "Q1 report" gives
        /// "Q1+report".
        /// </summary>
        [AjaxMethod()]
        public string UrlEnCode(string reportName)
        {
            return Server.UrlEncode(reportName);

        }
        /// <summary>
        /// Reports count as existing when their stored name is non-empty. Only the "Report" and
        /// "ReportTemplate" operator names are recognised (ignoring case); anything else, including
        /// the "ReportData" passed by the generated scripts, returns false.
        /// </summary>
        [AjaxMethod()]
        public bool ExistReport(string reportId, string currentOperate)
        {
            if (_IReportInterface == null)
                _IReportInterface = ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportInterface;
            if (string.Compare(currentOperate, OperatorType.Report.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                ReportBasicDTO basicDTO = _IReportInterface.GetReportBasicByID(reportId);
                if (basicDTO != null && basicDTO.ReportName.Length > 0)
                    return true;
                else
                    return false;
            }
            else if (string.Compare(currentOperate, OperatorType.ReportTemplate.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (templateService.GetTemplateBasicByID(reportId).Name.Length > 0)
                    return true;
                else
                    return false;
            }
            return false;
        }
        /// <summary>
        /// 解析xml文件
        /// </summary>
        private void SetXml()
        {
            // Builds resultJS for an XML import when opFlag is "importxml". It reads the XML from
            // a .xml upload or from the first entry of a .zip and writes cell values as the
            // archive importers do. It then defines ImportReportData, reusing the report with
            // matching keywords when one exists.
            string templateName = string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.Append(clientScript);
            // Year, month and department come from posted form fields, not from the file.
            string year = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("year", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Form);
            string month = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("month", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Form);
            string deptname = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("deptname", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Form);
            if (this.UploadTemplate != null && this.UploadTemplate.ContentLength > 0 && opFlag.ToLower() == "importxml")
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (this.UploadTemplate.FileName.EndsWith(".zip"))
                {
                    // Replace removes every ".zip" in the name, not only the ending: "a.zip" gives
                    // "a", and "my.zipper.zip" gives "myper".
                    templateName = this.UploadTemplate.FileName.Replace(".zip", string.Empty);
                    // SharpZipLib's ZipInputStream reads the archive entries one after another
                    // from the upload stream.
                    ZipInputStream inputStream = new ZipInputStream(this.UploadTemplate.InputStream);
                    ZipEntry entry;
                    bool xmlFound = false;
                    // Only the first archive entry is examined. If it is not an .xml file, the
                    // loop stops and the "not found" notice is shown.
                    while ((entry = inputStream.GetNextEntry()) != null)
                    {
                        if (entry.IsFile && entry.Name.EndsWith(".xml", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Disposing the reader also closes the zip stream it wraps. The break
                            // that follows keeps the loop from reading that stream again.
                            using (StreamReader reader = new StreamReader(inputStream, Encoding.GetEncoding("gb2312")))
                            {
                                xmlFound = true;
                                xml = reader.ReadToEnd();
                            }
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (!xmlFound)
                    {
                        sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0104\"),5);");
                        resultJS = sb.ToString();
                        return;
                    }


                }
                else
                {
                    // A plain .xml upload strips ".xml" from the name in the same way and reads
                    // the bytes with a single Read call.
                    templateName = this.UploadTemplate.FileName.Replace(".xml", string.Empty);
                    byte[] myBT = new byte[this.UploadTemplate.ContentLength];
                    this.UploadTemplate.InputStream.Read(myBT, 0, this.UploadTemplate.ContentLength);
                    xml = Encoding.GetEncoding("gb2312").GetString(myBT);
                }

                try
                {

                    xml = xml.ToLower();
                    xmlDoc.LoadXml(xml);
                    XmlElement root = xmlDoc.DocumentElement;
                    XmlNode totalNode = xmlDoc.SelectSingleNode("reportmodel/sheet/total");
                    int row = 0;
                    int col = 0;
                    if (totalNode.Attributes["rows"] != null)
                    {
                        if (Int32.TryParse(totalNode.Attributes["rows"].Value, out row))
                        {
                            if (totalNode.Attributes["cols"] != null)
                            {
                                Int32.TryParse(totalNode.Attributes["cols"].Value, out col);
                                // This method writes to cellTOBillOne by name instead of through
                                // an importCellName variable.
                                sb.Append("cellTOBillOne.SetRows(" + (row + 1).ToString() + ",0);");
                                sb.Append("cellTOBillOne.SetCols(" + (col + 1).ToString() + ",0);");
                            }
                        }

                    }
                    else
                    {
                        return;
                    }

                    int irow = -1;
                    int icol = -1;
                    string dalText = string.Empty;
                    if (root.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode node in root.ChildNodes[0].ChildNodes)
                        {
                            if (node.Name.ToLower() != "total")
                            {
                                if (node.Attributes["row"] != null && node.Attributes["col"] != null)
                                {
                                    Int32.TryParse(node.Attributes["row"].Value, out irow);
                                    Int32.TryParse(node.Attributes["col"].Value, out icol);
                                }
                                if (irow > 0 && icol > 0 && irow > 0)
                                {
                                    dalText = node.InnerText.Trim();
                                    dalText = dalText.Replace("\r", string.Empty);
                                    dalText = dalText.Replace("\n", string.Empty);
                                    dalText = HttpUtility.JavaScriptStringEncode(dalText);
                                    dalText = dalText.Replace("#error", string.Empty);
                                    dalText = dalText.Trim();
                                    if (dalText.Length > 0)
                                    {
                                        decimal test;
                                        if (decimal.TryParse(dalText, out test))
                                        {
                                            sb.AppendFormat(@"
                                                 _formulaText = cellTOBillOne.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{cellTOBillOne.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ cellTOBillOne.S({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{cellTOBillOne.D({0},{1},0,""{2}"");}}
                                                                catch(e){{ cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                            }}
                                                ", icol, irow, dalText);
                                        }
                                        else
                                        {
                                            sb.AppendFormat(@"
                                                 _formulaText = cellTOBillOne.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                try{{cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ cellTOBillOne.D({0},{1},0,""{2}"");}} 
                                                            }}
                                                            else {{
                                                               try{{cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                                catch(e){{ cellTOBillOne.D({0},{1},0,""{2}"");}}
                                                            }}
                                                ", icol, irow, dalText);
                                        }
                                    }
                                    else
                                    {
                                        sb.AppendFormat(@"
                                                 _formulaText = cellTOBillOne.GetFormula({0}, {1}, 0);
                                                            if (_formulaText == """") {{
                                                                cellTOBillOne.S({0},{1},0,""{2}"");
                                                            }}
                                                            else {{
                                                                try{{cellTOBillOne.D({0},{1},0,""0"");}}
                                                                catch(e){{  cellTOBillOne.S({0},{1},0,""{2}"");}}
                                                            }}
                                                ", icol, irow, string.Empty);
                                    }

                                }

                            }

                        }
                    }
                }
                catch (XmlException xe)
                {
                    sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                    resultJS = sb.ToString();
                    return;
                }

                // A new report ID is fetched first and is used unless a report with matching
                // keywords already exists.
                string reportId = GetReportId();
                // HasSameReport returns "false" or a generated name, so any other string means a
                // match.
                if (HasSameReport(templateTypeId, year, month, deptname) != "false")
                {
                    // HasSameReport replaces empty year, month or department values with defaults,
                    // while GetSameReportId queries the form values as given.
                    reportId = GetSameReportId(templateTypeId, year, month, deptname);
                }
                sb.Append("SetButton();").Append("\r\n");

                // This version of the function uses templateName and the form's keywords for the
                // Upload call, not values from an archive.
                sb.Append("function ImportReportData()");
                sb.Append("{");
                sb.Append(" var BillData=GBill.FD(\"SaveBase64\", \"\");");
                sb.Append(" if (BillData == \"\") return; ");
                sb.Append(" var k = ReportPage.Upload(BillData, \"ReportData\", '" + HttpUtility.JavaScriptStringEncode(templateName) + "', '" + HttpUtility.JavaScriptStringEncode(templateTypeId) + "', '" + HttpUtility.JavaScriptStringEncode(reportId) + "', '" + CurrentSubSys.ToString() + "', '" + UpdateId + "', \"\",\"import\",'" + HttpUtility.JavaScriptStringEncode(year) + "','" + HttpUtility.JavaScriptStringEncode(month) + "','" + HttpUtility.JavaScriptStringEncode(deptname) + "').value; ");
                sb.Append("var flag=ReportPage.ExistReport(\"" + reportId + "\",\"ReportData\").value;");
                sb.Append("var CurSheet = cellTOBillOne.GetCurSheet();");
                sb.Append("var Rows = cellTOBillOne.GetRows(CurSheet) - 1;");
                sb.Append("var Cols = cellTOBillOne.GetCols(CurSheet) - 1;");
                sb.Append("var dataSource = StructReportDataModel();");
                sb.Append("flag = ReportPage.UpdateReportData(\"" + reportId + "\",dataSource, Cols , Rows , CurSheet,\"\",\"" + UpdateId + "\").value;");
                sb.Append("if(flag==true)");
                sb.Append("{");
                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0125\"),5);");
                sb.Append(" window.returnValue=true;");
                sb.Append("}");
                sb.Append("else");
                sb.Append("{");
                sb.Append("Talert(UIPGetResouce(\"FormReport\",\"FP0126\"),5);");
                sb.Append("}");
                sb.Append("}");
                resultJS = sb.ToString();
            }
        }

        /// <summary>
        /// startPeriod is read by InitSystemInfo and GetPeriodList. Page_Load calls this method
        /// before InitSystemInfo, and GetPeriodList calls it itself.
        /// </summary>
        private void GetAccountYear()
        {
            startPeriod = PageCommon.GetAccountYear();
        }

        /// <summary>
        /// Fills the year and period drop-downs. Years begin at the later of the enable year and
        /// the account year. Periods in that first year begin at the account's current period, and
        /// four quarter options are always added at the end.
        /// </summary>
        private void InitSystemInfo()
        {
            UFTable uf = new UFTable();

            // The value is expected as "year.period", for example "2023.1", which gives year 2023
            // and period 1. Split always yields at least one element, so a value without a dot
            // makes strPeriod[1] throw.
            string[] strPeriod = periodService.GetEnableYearAndPeriod().Split('.');
            if (strPeriod.Length > 0)
            {
                enableYear = Convert.ToInt32(strPeriod[0]);
                enableMonth = Convert.ToInt32(strPeriod[1]);
            }

            // When the account year is the same or later, it replaces both the year and the
            // period. In every case the starting period is the account's current period, not the
            // one that was parsed.
            if (enableYear <= startPeriod.CurrentYear)
            {
                enableYear = startPeriod.CurrentYear;
                enableMonth = startPeriod.CurrentPeriod;
            }
            else
            {
                // Example: if the parsed enable year is one above startPeriod.CurrentYear, that
                // year is kept, but the first period still comes from startPeriod.CurrentPeriod.
                enableMonth = startPeriod.CurrentPeriod;
            }

            uf = periodService.GetYears();
            if (uf != null && uf.DataTable != null)
            {
                this.YearTable = uf.DataTable;
            }
            // Periods are listed for enableYear, even when curYear below ends up later.
            MonthDtoList = periodService.GetPeriodOnlyList(enableYear) as List<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO>;
            curMonth = periodService.GetPeriod(this.CurrentUser.LoginDate).ToString();
            curYear = this.CurrentUser.LoginDate.Year.ToString();
            // A login year before the first usable year selects the first usable year and period
            // instead.
            if (Convert.ToInt32(curYear) < enableYear)
            {
                curYear = enableYear.ToString();
                curMonth = enableMonth.ToString();
            }
            else
            {
                curMonth = periodService.GetPeriod(this.CurrentUser.LoginDate).ToString();
                curYear = this.CurrentUser.LoginDate.Year.ToString();
            }
            companyName = GetCompanyName();

            //下拉列表 年

            yearSelectHtml.AppendLine("<select id=\"year\" name=\"year\" style=\"width: 120px; \" onchange=\"onYearComboClickHandler(this.value)\">");
            // dr[0], the first column, holds the year. Rows below enableYear are left out, and the
            // row whose text equals curYear is marked selected.
            foreach (DataRow dr in YearTable.Rows)
            {
                if (Convert.ToInt32(dr[0].ToString()) >= enableYear)
                {

                    if (curYear == dr[0].ToString())
                    {
                        yearSelectHtml.AppendLine("<option value=\"" + dr[0].ToString() + "\" selected=\"true\"> " + dr[0].ToString() + " </option>");
                    }
                    else
                    {
                        yearSelectHtml.AppendLine("<option value=\"" + dr[0].ToString() + "\"> " + dr[0].ToString() + " </option>");
                    }
                }

            }
            yearSelectHtml.AppendLine("</select>");
            //下拉框 月
            monthSelectHtml.AppendLine("<select id=\"month\" name=\"month\" style=\"width: 120px\">");
            foreach (Ufida.T.SM.PeriodSetting.DTO.PeriodDTO dr in MonthDtoList)
            {
                // Periods below enableMonth are dropped only when the selected year is the enable
                // year. For example, with enableMonth 4 and curYear equal to enableYear, the list
                // starts at period 4, and curMonth is selected if it is among the listed periods.
                if (curYear.ToString() == enableYear.ToString())
                {
                    if (dr.CurrentPeriod >= enableMonth)
                    {
                        if (curMonth == dr.CurrentPeriod.ToString())
                        {
                            monthSelectHtml.AppendLine("<option value = \"" + dr.CurrentPeriod.ToString() + "\" selected = \"true\">" + dr.CurrentPeriod.ToString() + "</option>");
                        }
                        else
                        {
                            monthSelectHtml.AppendLine("<option value = \"" + dr.CurrentPeriod.ToString() + "\">" + dr.CurrentPeriod.ToString() + "</option>");
                        }
                    }
                }
                else
                {
                    if (curMonth == dr.CurrentPeriod.ToString())
                    {
                        monthSelectHtml.AppendLine("<option value = \"" + dr.CurrentPeriod.ToString() + "\" selected = \"true\">" + dr.CurrentPeriod.ToString() + "</option>");
                    }
                    else
                    {
                        monthSelectHtml.AppendLine("<option value = \"" + dr.CurrentPeriod.ToString() + "\">" + dr.CurrentPeriod.ToString() + "</option>");
                    }
                }

            }

            for (int i = 1; i <= 4; i++)
            {
                string s = "";
                switch (i)
                {
                    case 1: s = "一季度"; break;
                    case 2: s = "二季度"; break;
                    case 3: s = "三季度"; break;
                    case 4: s = "四季度"; break;
                }
                // The quarter names serve as both value and label, so the selected month can be
                // text rather than a number.
                monthSelectHtml.AppendLine("<option value=\"" + s + "\">" + s + "</option>");
            }

            monthSelectHtml.AppendLine("</select>");

        }

        /// <summary>
        /// Returns the first account row's company name, or an empty string when there are no rows.
        /// </summary>
        private string GetCompanyName()
        {
            string companyname = string.Empty;
            // The name comes from the "CompanyName" column of row 0. uft.Clear() runs only after
            // that value has been read.
            UFTable uft = _IAccount.GetModifyAccount();
            if (uft.DataTable != null && uft.DataTable.Rows.Count > 0)
            {
                companyname = uft.DataTable.Rows[0]["CompanyName"].ToString();
                uft.Clear();
            }
            return companyname;
        }

        /// <summary>
        /// 获取年度期间列表
        /// </summary>
        /// <returns></returns>
        [AjaxMethod()]
        public IList<Item> GetPeriodList(string year)
        {
            // Repeats InitSystemInfo's enable year and period rules for the year chosen on the
            // client. GetAccountYear below refreshes startPeriod first.
            string[] strPeriod = periodService.GetEnableYearAndPeriod().Split('.');
            int theEnableYear = -1;
            int theEnableMonth = -1;
            GetAccountYear();

            if (strPeriod.Length > 0)
            {
                theEnableYear = Convert.ToInt32(strPeriod[0]);
                theEnableMonth = Convert.ToInt32(strPeriod[1]);
            }

            if (theEnableYear <= startPeriod.CurrentYear)
            {
                theEnableYear = startPeriod.CurrentYear;
                theEnableMonth = startPeriod.CurrentPeriod;
            }
            else
            {
                theEnableMonth = startPeriod.CurrentPeriod;
            }
            List<Item> data = new List<Item>();
            // year must be numeric text, because Convert.ToInt32 throws otherwise.
            IList<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> dto = periodService.GetPeriodOnlyList(Convert.ToInt32(year));
            // Example: when year equals the enable year and the enable period is 4, periods
            // numbered below 4 are left out. Any other year returns every period of that year.
            if (year == theEnableYear.ToString() || theEnableYear == -1)
            {
                foreach (Ufida.T.SM.PeriodSetting.DTO.PeriodDTO dr in dto)
                {
                    if (dr.CurrentPeriod >= theEnableMonth)
                    {
                        Item item = new Item();
                        item.Code = dr.Code;
                        item.CurrentPeriod = dr.CurrentPeriod;
                        data.Add(item);
                    }
                }
            }
            else
            {
                foreach (Ufida.T.SM.PeriodSetting.DTO.PeriodDTO dr in dto)
                {
                    Item item = new Item();
                    item.Code = dr.Code;
                    item.CurrentPeriod = dr.CurrentPeriod;
                    data.Add(item);
                }
            }
            return data;
        }
        /// <summary>
        /// Returns "false" when no report of this template has the same keywords, otherwise the
        /// name built from those keywords. Empty year, month or department fall back to the login
        /// year, its period and the company name.
        /// </summary>
        [AjaxMethod()]
        public string HasSameReport(string templateId, string year, string month, string deptName)
        {
            string repeat = "false";
            if (periodService == null)
                periodService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.PeriodSetting.Interface.IPeriodService;
            if (reportService == null)
                reportService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportInterface;

            // Example: year "" and month "3" become the login year and "3", and an empty
            // department becomes the company name.
            year = year.Length > 0 ? year : this.CurrentUser.LoginDate.Year.ToString();
            month = month.Length > 0 ? month : periodService.GetPeriod(this.CurrentUser.LoginDate).ToString();
            deptName = deptName.Length > 0 ? deptName : GetCompanyName();
            List<ReportKeyWordsDataDTO> keyList = new List<ReportKeyWordsDataDTO>();
            // The three keys are built in the order KeyYear, KeyMonth, KeyDeptName, without an ID.
            // The service compares them against reports of templateId.
            ReportKeyWordsDataDTO key = new ReportKeyWordsDataDTO();
            key.KeyName = "KeyYear";
            key.KeyValue = year;
            key.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
            keyList.Add(key);
            key = new ReportKeyWordsDataDTO();
            key.KeyName = "KeyMonth";
            key.KeyValue = month;
            key.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
            keyList.Add(key);
            key = new ReportKeyWordsDataDTO();
            key.KeyName = "KeyDeptName";
            key.KeyValue = deptName;
            key.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
            keyList.Add(key);
            if (reportService.HasSameReport(templateId, keyList))
            {
                repeat = FormReportCommon.CreateKeyReportName(keyList);
            }
            return repeat;
        }

        /// <summary>
        /// Finds the ID of a report of this template whose keywords match, or returns an empty
        /// string. No defaults are filled in here, unlike HasSameReport. The proof keyword is
        /// dropped from the match.
        /// </summary>
        [AjaxMethod()]
        public string GetSameReportId(string templateId, string year, string month, string deptName)
        {
            if (periodService == null)
                periodService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.PeriodSetting.Interface.IPeriodService;

            List<ReportKeyWordsDataDTO> keyList = new List<ReportKeyWordsDataDTO>();
            ReportKeyWordsDataDTO key = new ReportKeyWordsDataDTO();
            key.KeyName = "KeyYear";
            key.KeyValue = year;
            key.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
            keyList.Add(key);
            key = new ReportKeyWordsDataDTO();
            key.KeyName = "KeyMonth";
            key.KeyValue = month;
            key.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
            keyList.Add(key);
            key = new ReportKeyWordsDataDTO();
            key.KeyName = "KeyDeptName";
            key.KeyValue = deptName;
            key.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
            keyList.Add(key);
            // SetKeyList runs with templateId before the search for the proof key. The three keys
            // built above are named otherwise, so a KeyProof entry can only come from SetKeyList.
            SetKeyList(keyList, templateId);
            string reportID = string.Empty;
            ReportKeyWordsDataDTO proofKey = new ReportKeyWordsDataDTO();
            // Only the first KeyProof entry, matched ignoring case, is removed.
            foreach (ReportKeyWordsDataDTO dal in keyList)
            {
                if (string.Compare(dal.KeyName, "KeyProof", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    proofKey = dal;
                    break;
                }
            }
            // When no proof keyword is found, the new placeholder object is not in the list, so
            // Remove does nothing.
            keyList.Remove(proofKey);
            string filter = string.Empty;
            Dictionary<string, ReportKeyWordsDataDTO> keyDictionary = new Dictionary<string, ReportKeyWordsDataDTO>();
            // Duplicate key names make Dictionary.Add throw.
            foreach (ReportKeyWordsDataDTO rDTO in keyList)
                keyDictionary.Add(rDTO.KeyName, rDTO);
            ReportTemplateBasicDTO d_ReportTemplateBasicDTO = templateService.GetTemplateBasicByID(templateId);//后台根据模板Id获得报表基本信息
            // SetSubSys runs before CurrentSubSys is read in the query below.
            this.SetSubSys(d_ReportTemplateBasicDTO.SubSysId);
            // Single quotes are doubled because the template ID is placed inside a quoted SQL
            // literal.
            string conditonString = "TemplateId='" + (templateId ?? string.Empty).Replace("'", "''") + "'";
            // The key dictionary becomes the service's keyword query, which is combined with the
            // TemplateId condition.
            string queryString = _IReportInterface.CreateKeyQuery(keyDictionary);
            List<ReportBasicDTO> reportBasicList = _IReportInterface.GetReportBasicByWhere(conditonString, queryString, CurrentSubSys);

            // Only the first report returned is used.
            if (reportBasicList.Count > 0)
            {
                reportID = reportBasicList[0].ReportID;
            }
            return reportID;
        }

        /// <summary>
        /// Saves template formulas and model through FormReportCommon. If that succeeds and the
        /// version sorts below "12.300.000.0000", the formulas are also upgraded. The comparison is
        /// an ordinal-style string compare that ignores case, not a numeric one, and an empty
        /// version counts as lower.
        /// </summary>
        [AjaxMethod()]
        public bool UpdateAll(string templateId, object result, int Cols, int Rows, int CurSheet, string theUpdateId, string tpVersion)
        {
            bool resultFlag = false;
            resultFlag = new FormReportCommon().UpdateAll(templateId, result, Cols, Rows, CurSheet, theUpdateId);
            if (resultFlag)
            {
                //新版本需要重新生成promptFormulaDTO>版本比较大小
                if (string.Compare(tpVersion, "12.300.000.0000", true) < 0)
                {
                    ITemplateInterface templateInterface = ServiceFactory.getService() as ITemplateInterface;
                    resultFlag = templateInterface.UpgradeTemplateFormula(templateId);
                }
            }
            return resultFlag;
        }

        /// <summary>
        /// Saves the report from the objects staged in the session by CreateReport, UpdateReport or
        /// the .cll branch of ImportReportData. If any of the four required entries is missing it
        /// returns false and clears nothing. It creates the report when the stored ID has no
        /// existing record and updates it otherwise, then writes the cell data only if that step
        /// succeeded.
        /// </summary>
        [AjaxMethod()]
        public bool UpdateReportData(string reportId, object dataSource, int cols, int rows, int curSheet, string sheetName, string updateId)
        {
            TUFOSession _TUFOSession = TUFOSessionManager.GetSession(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session);
            ReportBasicDTO _ReportBasicDTO = _TUFOSession["_saveTUFOData_d_ReportBasicDTO"] as ReportBasicDTO;
            ReportFormatDTO _ReportFormatDTO = _TUFOSession["_saveTUFOData_d_ReportFormatDTO"] as ReportFormatDTO;
            List<ReportDataDTO> reportDataList = _TUFOSession["_saveTUFOData_d_dataList"] as List<ReportDataDTO>;
            List<ReportKeyWordsDataDTO> keyWordsDataList = _TUFOSession["_saveTUFOData_d_keyWordsDataList"] as List<ReportKeyWordsDataDTO>;
            object reportFlag = _TUFOSession["_saveTUFOData_d_ReportFlag"];
            if (_ReportBasicDTO == null || _ReportFormatDTO == null || reportDataList == null || keyWordsDataList == null)
                return false;
            IReportInterface _IReportInterface = Ufida.T.EAP.Aop.ServiceFactory.getService() as IReportInterface;
            bool result = false;
            ReportBasicDTO reportBasicDTO = null;
            if (_ReportBasicDTO != null && !string.IsNullOrEmpty(_ReportBasicDTO.ReportID))
                reportBasicDTO = _IReportInterface.GetReportBasicByID(_ReportBasicDTO.ReportID);
            // If no record is found for the staged ReportID, the report is new and CreateReport
            // receives the staged flag. Otherwise the existing report is updated.
            if (reportBasicDTO == null || string.IsNullOrEmpty(reportBasicDTO.ReportID))
            {
                result = _IReportInterface.CreateReport(_ReportBasicDTO, _ReportFormatDTO, reportDataList, keyWordsDataList, _ReportBasicDTO.ReportFlag);
            }
            else
                result = _IReportInterface.UpdateReport(_ReportBasicDTO, _ReportFormatDTO, reportDataList, keyWordsDataList);
            if (result)
                result = new FormReportCommon().UpdateReportData(reportId, dataSource, cols, rows, curSheet, sheetName, updateId);

            // The staged entries are removed whatever the outcome, so a second call without a new
            // Upload returns false. The "_ForCllFile" entry is left in place here; Download
            // consumes it.
            _TUFOSession.Remove("_saveTUFOData_d_ReportBasicDTO");
            _TUFOSession.Remove("_saveTUFOData_d_ReportFormatDTO");
            _TUFOSession.Remove("_saveTUFOData_d_dataList");
            _TUFOSession.Remove("_saveTUFOData_d_keyWordsDataList");
            _TUFOSession.Remove("_saveTUFOData_d_ReportFlag");
            return result;
        }

        /// <summary>
        /// Always returns true. Failures inside CreateReport and UpdateReport are caught there and
        /// show up only as missing session entries when UpdateReportData runs afterwards.
        /// </summary>
        [AjaxMethod()]
        public bool Upload(string BillData, string OperatorType, string reportName, string templateId, string reportId, string currentSubSysId, string sessionId, string action, string ImportFlag, string year, string month, string deptname)
        {
            ServiceFactory.getService();
            IReportInterface _IReportInterface = ServiceFactory.getService() as Ufida.T.TUFO.FormReport.Interface.IReportInterface;
            // BillData is the component's Base64 save output. A malformed string throws
            // FormatException out of this AJAX call before anything is staged.
            byte[] bt = Convert.FromBase64String(BillData);
            importFlag = ImportFlag;
            // Rows, Cols and curSheet come from the request query or form, not from the method
            // arguments. They become the sheet size stored by CreateReport, UpdateReport and
            // ProcessTemplate.
            Rows = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetInt("rows");
            Cols = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetInt("cols");
            curSheet = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetInt("curSheet");
            // updateId comes from the request, not from the sessionId argument. The generated
            // scripts pass UpdateId in that sessionId position.
            string updateId = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("updateId");
            // Inside this method, OperatorType is the string parameter, which hides the enum of
            // the same name. The comparison is made in lowercase.
            if (OperatorType.ToLower() == "reportdata")
            {
                string reportFlag = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("action");
                List<ReportKeyWordsDataDTO> keyList = new List<ReportKeyWordsDataDTO>();
                // Keywords staged by ImportReportData under "Tufo_BatchImport_KeyWordList" are
                // reused here. Without them the list starts empty and CreateReport falls back to
                // login-date year and period.
                if (TUFOSessionManager.GetSession(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session)["Tufo_BatchImport_KeyWordList"] != null)
                {
                    keyList = TUFOSessionManager.GetSession(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session)["Tufo_BatchImport_KeyWordList"] as List<ReportKeyWordsDataDTO>;
                }

                // SetKeyList runs with reportId before the year, month and department overrides,
                // so those overrides also apply to keys it adds.
                SetKeyList(keyList, reportId);
                foreach (ReportKeyWordsDataDTO keyDale in keyList)
                {
                    // Non-empty year, month or department arguments override the values read from
                    // the archive. Empty arguments keep the archive values. Matching ignores case.
                    if (string.Compare(keyDale.KeyName, "keyyear", StringComparison.OrdinalIgnoreCase) == 0 && year.Length > 0)
                    {
                        keyDale.KeyValue = year;
                    }
                    if (string.Compare(keyDale.KeyName, "keymonth", StringComparison.OrdinalIgnoreCase) == 0 && month.Length > 0)
                    {
                        keyDale.KeyValue = month;
                    }
                    if (string.Compare(keyDale.KeyName, "KeyDeptName", StringComparison.OrdinalIgnoreCase) == 0 && deptname.Length > 0)
                    {
                        keyDale.KeyValue = deptname;
                    }
                }

                if (string.Compare(action, "modify", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // When modifying, the template is taken from the stored report, so the
                    // templateId sent by the client is not used.
                    templateId = _IReportInterface.GetReportBasicByID(reportId).TemplateId;
                }
                // An empty updateId falls back to the report ID, so UpdateID is never empty when
                // staged.
                if (updateId.Length < 1)
                {
                    updateId = reportId;
                }

                // Only an action of "modify", ignoring case, updates an existing report. Any other
                // value, including the empty string the import scripts send, creates one.
                if (string.Compare(action, "modify", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    UpdateReport(reportId, updateId, bt, keyList);
                }
                else
                {
                    CreateReport(reportId, templateId, reportName, updateId, keyList, bt);
                }

            }
            else if (OperatorType.ToLower() == "reporttemplate")
            {
                // For templates, the sessionId argument is passed on as the update ID.
                ProcessTemplate(templateId, sessionId, bt);
            }
            return true;
        }

        /// <summary>
        /// Builds one formula row and one model row per sheet, from 0 up to totalSheet. That is a
        /// single sheet, since totalSheet is only ever 1. The results are staged in the plain
        /// session under "_saveTUFOData_*" keys, not in the TUFO session, and an operation log
        /// entry is written.
        /// </summary>
        private void ProcessTemplate(string templateId, string updateID, byte[] bt)
        {
            ServiceFactory.getService();
            Ufida.T.SM.CommonInterface.IOperationLogService _IOperationLogService = ServiceFactory.getService() as Ufida.T.SM.CommonInterface.IOperationLogService;
            string _cellTemplateTypeId = templateId;
            ReportTemplateFormulasDTO formula = new ReportTemplateFormulasDTO();
            List<ReportTemplateFormulasDTO> formulaList = new List<ReportTemplateFormulasDTO>();
            ReportTemplateModelDTO _ReportModel = new ReportTemplateModelDTO();
            List<ReportTemplateModelDTO> modelList = new List<ReportTemplateModelDTO>();
            ITemplateInterface templateService = Ufida.T.EAP.Aop.ServiceFactory.getService() as ITemplateInterface;
            FormReportCommon reportCommon = new FormReportCommon();
            // Unlike CreateReport, the looked-up record is changed in place and staged as the
            // template's basic record.
            ReportTemplateBasicDTO _ReportTemplateBasicDTO = templateService.GetTemplateBasicByID(_cellTemplateTypeId);
            _ReportTemplateBasicDTO.UpdateID = updateID;
            _ReportTemplateBasicDTO.UpdateDate = CurrentUser.LoginDate;
            _ReportTemplateBasicDTO.Updater = CurrentUser.PersonName;
            string documentData = string.Empty;
            string formularData = string.Empty;
            // curSheet is reset because Upload set it from the request; the loop must start at
            // sheet 0.
            curSheet = 0;
            while (curSheet < totalSheet)
            {
                formularData = string.Empty;
                formula = new ReportTemplateFormulasDTO();
                formula.FormulaText = formularData;
                formula.TemplateID = _cellTemplateTypeId;
                formula.Sheet = curSheet;
                formula.UpdateID = updateID;
                formula.SheetName = string.Empty;
                formulaList.Add(formula);

                documentData = string.Empty;
                _ReportModel = new ReportTemplateModelDTO();
                // Rows and Cols are the request values that Upload read.
                _ReportModel.Rows = Rows;
                _ReportModel.Cols = Cols;
                _ReportModel.Sheet = curSheet;
                _ReportModel.TemplateStyle = documentData;
                _ReportModel.TemplateID = _cellTemplateTypeId;
                _ReportModel.UpdateID = updateID;
                _ReportModel.SheetName = string.Empty;
                modelList.Add(_ReportModel);
                curSheet++;
            }
            ReportTemplateFormatDTO _ReportTemplateFormatDTO = new ReportTemplateFormatDTO();
            _ReportTemplateFormatDTO.TemplateID = _cellTemplateTypeId;
            _ReportTemplateFormatDTO.TemplateData = bt;
            _ReportTemplateFormatDTO.TemplateBilloneData = bt;
            _ReportTemplateFormatDTO.UpdateID = updateID;
            // These entries go into TPContext.Current.Session directly, not into the TUFO session
            // used for report data. UpdateReportData does not read them.
            TPContext.Current.Session["_saveTUFOData_basicDTO"] = _ReportTemplateBasicDTO;
            TPContext.Current.Session["_saveTUFOData_ReportTemplateFormatDTO"] = _ReportTemplateFormatDTO;
            TPContext.Current.Session["_saveTUFOData_formulaList"] = formulaList;
            TPContext.Current.Session["_saveTUFOData_modelList"] = modelList;

            // The log entry joins a fixed prefix with the template's Code in one text argument and
            // with its Name in the other.
            _IOperationLogService.AddLog(Ufida.T.EAP.CommonDTO.BringType.ByInterface, "FIR01", "Edit", "修改T-UFO模板" + _ReportTemplateBasicDTO.Code, Ufida.T.EAP.CommonDTO.Status.OK, _ReportTemplateBasicDTO.MenuCode, "修改T-UFO模板" + _ReportTemplateBasicDTO.Name);
        }

        /// <summary>
        /// Stages a new report in the TUFO session for UpdateReportData and does not persist
        /// anything itself. Any exception is swallowed, which leaves the stage empty, so the later
        /// save returns false.
        /// </summary>
        private void CreateReport(string reportId, string templateId, string reportName, string updateID, List<ReportKeyWordsDataDTO> keyWordsDataList, byte[] bt)
        {
            // _ReportKeyWordsDataList is the list object passed in, so keys added or changed below
            // also show in the caller's list.
            List<ReportKeyWordsDataDTO> _ReportKeyWordsDataList = keyWordsDataList;

            // This lookup is outside the try block, so its exceptions leave CreateReport and
            // propagate out of Upload.
            ReportTemplateBasicDTO _ReportTemplateBasicDTO = (ServiceFactory.getService() as ITemplateInterface).GetTemplateBasicByID(templateId);
            // The report takes the template's name when this is not an import call or no name was
            // supplied.
            if (importFlag.Length < 1 || reportName.Length < 1)
                reportName = _ReportTemplateBasicDTO.Name;
            ServiceFactory.getService();
            try
            {
                ReportBasicDTO _ReportBasicDTO = new ReportBasicDTO();
                _ReportBasicDTO.ReportID = reportId;
                // Imported reports are flagged Init; every other creation is flagged Create.
                if (importFlag.Length > 0 && importFlag.ToLower() == "import")
                {
                    _ReportBasicDTO.ReportFlag = ReportFlagDTO.Init;
                }
                else
                {
                    _ReportBasicDTO.ReportFlag = ReportFlagDTO.Create;
                }
                _ReportBasicDTO.TemplateId = templateId;
                _ReportBasicDTO.TypeID = string.Empty;
                _ReportBasicDTO.UpdateDate = DateTime.MaxValue;
                _ReportBasicDTO.Updater = string.Empty;
                _ReportBasicDTO.CreateDate = CurrentUser.LoginDate;
                _ReportBasicDTO.Createor = CurrentUser.PersonName;
                _ReportBasicDTO.ReportName = reportName;
                _ReportBasicDTO.UpdateID = updateID;
                _ReportBasicDTO.ReportCode = _ReportTemplateBasicDTO.Code;
                _ReportBasicDTO.SubSysId = _ReportTemplateBasicDTO.SubSysId;//根据CellType区分子系统
                List<ReportDataDTO> reportDataList = new List<ReportDataDTO>();
                ReportDataDTO reportModelData = null;

                // One ReportDataDTO per sheet, sized by the Rows and Cols that Upload read from
                // the request.
                for (int i = 0; i < totalSheet; i++)
                {
                    string reportMainData = string.Empty;
                    reportModelData = new ReportDataDTO();
                    reportModelData.ReportID = reportId;
                    reportModelData.TemplateChanged = TemplateChangeFlagDTO.ModelNotChanged;
                    reportModelData.TemplateId = templateId;
                    reportModelData.ReportData = reportMainData;
                    reportModelData.UpdateID = updateID;
                    reportModelData.Cols = Cols;
                    reportModelData.Rows = Rows;
                    reportModelData.Sheet = i;
                    reportModelData.SheetName = string.Empty;
                    reportDataList.Add(reportModelData);
                }

                ReportFormatDTO _ReportFormatDTO = new ReportFormatDTO();
                _ReportFormatDTO.ReportID = reportId;
                // bt is the component content that Upload decoded from Base64.
                _ReportFormatDTO.FormatData = bt;
                _ReportFormatDTO.UpdateID = updateID;
                // With no keywords at all, the report is keyed by the login year and its period.
                // For example, a login date in March 2024 gives "2024" and whatever period number
                // GetPeriod returns for that date.
                if (_ReportKeyWordsDataList.Count < 1)
                {
                    ReportKeyWordsDataDTO dkey = new ReportKeyWordsDataDTO();
                    dkey.ID = reportId;
                    dkey.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
                    dkey.KeyName = "KeyYear";
                    dkey.KeyValue = CurrentUser.LoginDate.Year.ToString();
                    _ReportKeyWordsDataList.Add(dkey);
                    dkey = new ReportKeyWordsDataDTO();
                    dkey.ID = reportId;
                    dkey.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
                    dkey.KeyName = "KeyMonth";
                    dkey.KeyValue = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
                    _ReportKeyWordsDataList.Add(dkey);
                }

                // SetKeyList runs before ID and type are forced, so every key it adds is also
                // bound to this report as a personal keyword.
                SetKeyList(_ReportKeyWordsDataList, reportId);
                foreach (ReportKeyWordsDataDTO dkey in _ReportKeyWordsDataList)
                {
                    dkey.ID = reportId;
                    dkey.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
                }

                TUFOSession _TUFOSession = TUFOSessionManager.GetSession(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session);
                _TUFOSession["_saveTUFOData_d_ReportBasicDTO"] = _ReportBasicDTO;
                _TUFOSession["_saveTUFOData_d_ReportFormatDTO"] = _ReportFormatDTO;
                _TUFOSession["_saveTUFOData_d_dataList"] = reportDataList;
                _TUFOSession["_saveTUFOData_d_keyWordsDataList"] = _ReportKeyWordsDataList;
                _TUFOSession["_saveTUFOData_d_ReportFlag"] = _ReportBasicDTO.ReportFlag;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Stages an update of an existing report. A missing report makes GetReportBasicByID's
        /// result be dereferenced, and that exception is passed on, so nothing is staged.
        /// </summary>
        private void UpdateReport(string reportId, string updateID, byte[] bt, List<ReportKeyWordsDataDTO> keyWordsDataList)
        {
            try
            {
                IReportInterface _IReportInterface = ServiceFactory.getService() as IReportInterface;
                // The stored record is reused with a new update ID, date and updater. Its flag,
                // template and name are kept.
                ReportBasicDTO _ReportBasicDTO = _IReportInterface.GetReportBasicByID(reportId);
                _ReportBasicDTO.UpdateID = updateID;
                _ReportBasicDTO.UpdateDate = CurrentUser.LoginDate;
                _ReportBasicDTO.Updater = CurrentUser.PersonName;
                string reportMainData = string.Empty;
                ReportDataDTO reportModelData = new ReportDataDTO();
                List<ReportDataDTO> reportDataList = new List<ReportDataDTO>();
                for (int i = 0; i < totalSheet; i++)
                {
                    reportModelData = new ReportDataDTO();
                    // Rows and Cols are written as in CreateReport.
                    reportModelData.Cols = Cols;
                    reportModelData.Rows = Rows;
                    reportMainData = string.Empty;
                    reportModelData.ReportData = reportMainData;
                    reportModelData.ReportID = reportId;
                    reportModelData.Sheet = i;
                    reportModelData.SheetName = string.Empty;
                    // Each sheet row takes its template from the stored report, not from the
                    // client.
                    reportModelData.TemplateId = _ReportBasicDTO.TemplateId;
                    reportModelData.TemplateChanged = TemplateChangeFlagDTO.ModelNotChanged;
                    reportModelData.UpdateID = updateID;
                    reportDataList.Add(reportModelData);
                }
                ReportFormatDTO _ReportFormatDTO = _IReportInterface.GetReportFormatByID(reportId);
                // Without a stored format, a new one is made for this report; otherwise only its
                // bytes are replaced.
                if (_ReportFormatDTO == null)
                {
                    _ReportFormatDTO = new ReportFormatDTO();
                    _ReportFormatDTO.FormatData = bt;
                    _ReportFormatDTO.ReportID = _ReportBasicDTO.ReportID;
                }
                else
                    _ReportFormatDTO.FormatData = bt;
                _ReportFormatDTO.UpdateID = updateID;
                // A null keyword list is replaced by an empty one, so SetKeyList and the loop
                // below always receive a list.
                if (keyWordsDataList == null)
                {
                    keyWordsDataList = new List<ReportKeyWordsDataDTO>();
                }

                SetKeyList(keyWordsDataList, reportId);
                foreach (ReportKeyWordsDataDTO dkey in keyWordsDataList)
                {
                    // For reports flagged File, the department keyword is replaced by a resource
                    // text.
                    if (_ReportBasicDTO.ReportFlag == ReportFlagDTO.File && string.Compare(dkey.KeyName.ToLower(), "KeyDeptName", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        dkey.KeyValue = GetResourceName("FPTool0063");
                    }
                    dkey.ID = reportId;
                    dkey.KeyDataType = ReportKeyWordsDataTypeDTO.PersonalKey;
                }

                TUFOSession _TUFOSession = TUFOSessionManager.GetSession(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session);
                _TUFOSession["_saveTUFOData_d_ReportBasicDTO"] = _ReportBasicDTO;
                _TUFOSession["_saveTUFOData_d_ReportFormatDTO"] = _ReportFormatDTO;
                _TUFOSession["_saveTUFOData_d_dataList"] = reportDataList;
                _TUFOSession["_saveTUFOData_d_keyWordsDataList"] = keyWordsDataList;
                _TUFOSession["_saveTUFOData_d_ReportFlag"] = _ReportBasicDTO.ReportFlag;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// 对模板返回结果统一处理
        /// </summary>
        /// <param name="ID">模板或者报表Id</param>
        /// <param name="OperatorType">
        /// report,reportTemplate
        /// </param>
        /// <returns></returns>
        [AjaxMethod()]
        public string Download(string ID, string OperatorType)
        {
            // Returns the requested bytes as Base64, starting from a one-byte default. When the ID
            // is empty, nothing is found or a lookup throws, that default is returned, which
            // encodes as "AA==".
            byte[] myBT = new byte[1];
            // "ReportData" and "Report", ignoring case, read report formats. Every other value,
            // including "ReportTemplate", reads template formats.
            if (string.Compare(OperatorType, "ReportData", StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(OperatorType, "Report", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (ID.Length > 0)
                {
                    try
                    {
                        ReportFormatDTO _ReportFormatDTO = (ServiceFactory.getService() as IReportInterface).GetReportFormatByID(ID);
                        TUFOSession _TUFOSession = TUFOSessionManager.GetSession(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session);
                        // A freshly imported .cll report is not stored yet, so its format is
                        // served once from the session. It is served only when the staged report
                        // ID matches, and the entry is then removed.
                        if (_ReportFormatDTO == null && _TUFOSession["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] != null)
                        {
                            _ReportFormatDTO = _TUFOSession["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] as ReportFormatDTO;
                            if (_ReportFormatDTO != null && !string.Equals(_ReportFormatDTO.ReportID, ID, StringComparison.CurrentCultureIgnoreCase))
                            {
                                _ReportFormatDTO = null;
                            }
                            _TUFOSession.Remove("_saveTUFOData_d_ReportFormatDTO_ForCllFile");
                        }
                        if (_ReportFormatDTO != null)
                        {
                            myBT = _ReportFormatDTO.FormatData;
                        }

                    }
                    catch (Exception ex)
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
                        ReportTemplateFormatDTO _ReportTemplateFormatDTO = (ServiceFactory.getService() as ITemplateInterface).GetTemplateFormatByID(ID);
                        if (_ReportTemplateFormatDTO != null)
                        {
                            // Component-format bytes are preferred. A null or one-byte value
                            // counts as absent, matching the one-byte default used elsewhere here,
                            // so the original template bytes are used instead.
                            if (_ReportTemplateFormatDTO.TemplateBilloneData == null || _ReportTemplateFormatDTO.TemplateBilloneData.Length == 1)
                            {
                                myBT = _ReportTemplateFormatDTO.TemplateData;
                            }
                            else
                            {
                                myBT = _ReportTemplateFormatDTO.TemplateBilloneData;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }

            return Convert.ToBase64String(myBT);
        }

        /// <summary>
        /// Period entry sent to the client by GetPeriodList.
        /// </summary>
        [Serializable]
        public class Item
        {
            /// <summary>
            /// GetPeriodList copies Code and CurrentPeriod from each PeriodDTO into these fields.
            /// </summary>
            public string Code = string.Empty;
            public int CurrentPeriod;
        }


    }
}
