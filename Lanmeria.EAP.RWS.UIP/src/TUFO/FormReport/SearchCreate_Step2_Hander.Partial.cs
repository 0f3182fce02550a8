/*
 * Serves the page that fills a report template with computed data and hands the result to client
 * script, plus the AjaxPro methods that script calls back. Page_Load picks the synchronous or the
 * await-based script flavour. InitParameter reads the query string and prepares urlquery for the
 * next month or id. GetReportData and GetReportData_New build the template-drawing script and one
 * CalcReport result per sheet. CalcReport runs the formula engine, substitutes date, key-word and
 * assist formula values, and leaves intermediate results in session. Upload stages report or
 * template objects in session, and UpdateReportData later persists them and then clears them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Text;
using System.Web;
using Ufida.T.TUFO.FormReport.UIP;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Utils;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Web.ImportExport;
using AjaxPro;
using Ufida.T.SM.Interface;
using Ufida.T.SM.DTO;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.Print.Utils;


namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    /// <summary>
    /// 根据模板生成报表数据的页面
    /// </summary>
    [AjaxNamespace("ReportPage")]
    public class SearchCreate_Step2_Hander : FormReportControlerBase
    {
        /// <summary>
        /// 是否为单个报表的标志
        /// </summary>
        protected bool IsSingle = false;
        /// <summary>
        /// 报表页面的编号
        /// </summary>
        
        protected string clientPageId = string.Empty;

        /// <summary>
        /// 报表页面包含的表单的名称
        /// </summary>
        
        protected string cellName = string.Empty;

        /// <summary>
        /// 报表对应的模板的编号
        /// </summary>
        
        protected string templateId = string.Empty;

        /// <summary>
        /// 报表名称
        /// </summary>
        
        protected string reportName = string.Empty;

        /// <summary>
        /// 按模板绘制报表所用的一些Java脚本
        /// </summary>
        
        protected string clientScript = string.Empty;

        /// <summary>
        /// 当报表生成数据需要缓存时的标志
        /// </summary>
        
        protected string action = string.Empty;

        /// <summary>
        /// 缓存用的标志
        /// </summary>
        
        protected string updateId = string.Empty;
        /// <summary>
        /// 第一个月
        /// </summary>
        
        protected string currentKeyMonth = string.Empty;
        /// <summary>
        /// 起始月
        /// </summary>
        
        protected string beginKeyMonth = string.Empty;
        /// <summary>
        /// 送到前台用于计算报表的Java脚本
        /// </summary>
        
        protected string calcReportjs = string.Empty;

        /// <summary>
        /// 报表的标志，新增、导入等
        /// </summary>
        protected ReportFlagDTO reportFlag = ReportFlagDTO.NEWREPORT;

        /// <summary>
        /// 页面使用的工具栏的名称
        /// </summary>
        
        protected string designToolBar = string.Empty;

        /// <summary>
        /// 异步填充报表数据时的id
        /// </summary>
        
        protected string taskId = string.Empty;
        /// <summary>
        /// 查询条件信息
        /// </summary>
        
        protected string keyWordsString = string.Empty;
        /// <summary>
        /// 指标数据公式
        /// </summary>
        
        protected string assistFormulaString = string.Empty;
        /// <summary>
        /// Added to the page in Page_PreLoad; the AjaxPro method btnExecute_Click carries the
        /// execute action for it.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnExecute = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnExecute",
            Text = "执行",
        };

        /// <summary>
        /// Template id read from infoId, or from session when from=session. When several
        /// comma-separated ids arrive, InitParameter keeps only the first one here. It is the Guid
        /// checked in Page_Load and the template key used throughout GetReportData.
        /// </summary>
        private string PageId = string.Empty;
        private string printIds = string.Empty;
        private string operation = string.Empty;
        private AccountType accountType = AccountType.OTHEROPERATOR;
        protected string pageCommonJsPath = string.Empty;
        protected string reportPageJsPath = string.Empty;
        protected string reportPageBaseJsPath = string.Empty;
        protected string windowbaseJsPath = string.Empty;
        protected string searchCreateJsPath = string.Empty;
        protected string billOneJsPath = string.Empty;
        protected string searchCreate2JsPath = string.Empty;
        /// <summary>
        /// 小神单build需要的js路径
        /// </summary>
        protected string billOneHelperJsPath = string.Empty;
        protected string onload = string.Empty;
        /// <summary>
        /// Services are resolved once per page instance with an 'as' cast, so a provider of another
        /// type leaves the field null. CalcReport, GetReportData, GetReportId, ExistReport and
        /// HasCheck resolve _IReportInterface or reportFormulaEngine again when they find it null;
        /// the other members use the fields as they are.
        /// </summary>
        IReportInterface _IReportInterface = ServiceFactory.getService() as IReportInterface;
        IReportFormulaEngine reportFormulaEngine = ServiceFactory.getService() as IReportFormulaEngine;
        ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
        IKeyWords keyWordsService = ServiceFactory.getService() as IKeyWords;
        Ufida.T.SM.PeriodSetting.Interface.IPeriodService periodService = ServiceFactory.getService() as Ufida.T.SM.PeriodSetting.Interface.IPeriodService;
        Ufida.T.SM.AccountOption.Interface.IAccountOptionService accountOptionService = ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IAccountOptionService;
        Ufida.T.EAP.Privilege.Interface.IOperationService _IOperationService = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IOperationService;
        IReportType reportType = ServiceFactory.getService() as IReportType;
        Ufida.T.EAP.CommonInterface.SystemManagement.IAccount _IAccount = ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount;
        /// <summary>
        /// Collects, for each get/getdata sub-formula key, the first numeric value GetReportData
        /// resolved. It lives for the page instance, so a later formula with the same key keeps the
        /// earlier value. GetAssistData puts it in session for UpdateReportData.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> dicGetdata_Get_FormulaValue = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Per-key values that the engine's CalculateReport returns through its out parameter;
        /// GetReportData uses these before querying the report service. It stays null until
        /// CalcReport runs.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> dicFormulaValue;
        /// <summary>
        /// Query string for the next step, always starting with '?'. InitParameter appends one
        /// key=value per copied parameter and then a fixed tail, and btnExecute_Click redirects the
        /// browser to this page with it.
        /// </summary>
        protected string urlquery = "?";
        protected string keyMonthEnd = string.Empty;
        protected string importFlag = string.Empty;
        /// <summary>
        /// 模板大小
        /// </summary>
        int Rows = 1;
        int Cols = 1;
        /// <summary>
        /// Number of sheets built by the staging loops in ProcessTemplate, CreateReport and
        /// UpdateReport; with the initial 1 they produce a single sheet, index 0.
        /// </summary>
        int totalSheet = 1;

        /// <summary>
        /// Step counter carried in the query string: InitParameter reads it with a default of 0,
        /// increments it and writes it back into urlquery, so each redirect advances it by one.
        /// </summary>
        protected int succ = 0;
        /// <summary>
        /// 是否为最后一个月
        /// </summary>
        protected bool flaglast;
        /// <summary>
        /// Upload sets it from the request and UpdateReportData receives its own copy as a
        /// parameter; ProcessTemplate reuses this field as its loop counter starting from 0.
        /// </summary>
        private int curSheet;
        /// <summary>
        /// Semicolon-separated column labels running from a to iu, lowercased once when the class
        /// is loaded.
        /// </summary>
        private static string colsTitle = "A;B;C;D;E;F;G;H;I;J;K;L;M;N;O;P;Q;R;S;T;U;V;W;X;Y;Z;AA;AB;AC;AD;AE;AF;AG;AH;AI;AJ;AK;AL;AM;AN;AO;AP;AQ;AR;AS;AT;AU;AV;AW;AX;AY;AZ;BA;BB;BC;BD;BE;BF;BG;BH;BI;BJ;BK;BL;BM;BN;BO;BP;BQ;BR;BS;BT;BU;BV;BW;BX;BY;BZ;CA;CB;CC;CD;CE;CF;CG;CH;CI;CJ;CK;CL;CM;CN;CO;CP;CQ;CR;CS;CT;CU;CV;CW;CX;CY;CZ;DA;DB;DC;DD;DE;DF;DG;DH;DI;DJ;DK;DL;DM;DN;DO;DP;DQ;DR;DS;DT;DU;DV;DW;DX;DY;DZ;EA;EB;EC;ED;EE;EF;EG;EH;EI;EJ;EK;EL;EM;EN;EO;EP;EQ;ER;ES;ET;EU;EV;EW;EX;EY;EZ;FA;FB;FC;FD;FE;FF;FG;FH;FI;FJ;FK;FL;FM;FN;FO;FP;FQ;FR;FS;FT;FU;FV;FW;FX;FY;FZ;GA;GB;GC;GD;GE;GF;GG;GH;GI;GJ;GK;GL;GM;GN;GO;GP;GQ;GR;GS;GT;GU;GV;GW;GX;GY;GZ;HA;HB;HC;HD;HE;HF;HG;HH;HI;HJ;HK;HL;HM;HN;HO;HP;HQ;HR;HS;HT;HU;HV;HW;HX;HY;HZ;IA;IB;IC;ID;IE;IF;IG;IH;II;IJ;IK;IL;IM;IN;IO;IP;IQ;IR;IS;IT;IU".ToLower();
        /// <summary>
        /// Static, so the map is shared by every request and filled once by initQuarter. Quarter
        /// names map to consecutive integers, which lets getNextKeyMonth step by one and
        /// QuarterMorethan compare two quarter names.
        /// </summary>
        private static Dictionary<string, int> quarter = new Dictionary<string, int>();
        /// <summary>
        /// Adds the execute button before the load stage, so it is already among the page controls
        /// when Page_Load runs.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(btnExecute);
        }

        /// <summary>
        /// Publishes the values gathered during Page_Load to the client. Each ReplaceTextResult
        /// pairs an Id with the text that replaces it, so these fields must be set before this
        /// stage. Booleans go out as the strings true and false, and the base handler runs last,
        /// after all results are added.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "cellName", Text = this.cellName } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "billOneJsPath", Text = this.billOneJsPath } });
            //小神单build需要的js路径
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "billOneHelperJsPath", Text = this.billOneHelperJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "onload", Text = this.onload } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "OperateTypeParaName", Text = this.OperateTypeParaName } });
            // The Id is the literal text 'base.CurrentOperatorType.ToString()', not an evaluated
            // expression; only Text carries the current value. The next line follows the same
            // pattern.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "base.CurrentOperatorType.ToString()", Text = this.CurrentOperatorType.ToString() } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "base.CurrentSubSys.ToString()", Text = this.CurrentSubSys.ToString() } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "reportPageBaseJsPath", Text = this.reportPageBaseJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "pageCommonJsPath", Text = this.pageCommonJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "reportPageJsPath", Text = this.reportPageJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "windowbaseJsPath", Text = this.windowbaseJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "clientScript", Text = this.clientScript } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "clientPageId", Text = this.clientPageId } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "action", Text = this.action } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "reportName", Text = this.reportName } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "updateId", Text = this.updateId } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "templateId", Text = this.templateId } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "keyWordsString", Text = this.keyWordsString } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "assistFormulaString", Text = this.assistFormulaString } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "taskId", Text = this.taskId } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "flaglast", Text = flaglast ? "true" : "false" } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "succ", Text = succ } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "calcReportjs", Text = this.calcReportjs } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "searchCreateJsPath", Text = this.searchCreateJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "searchCreate2JsPath", Text = this.searchCreate2JsPath } });
            //是否是单个报表的标志
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "IsSingle", Text = IsSingle ? "true" : "false" }});
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 页面加载时的操作
        /// </summary>
         
        /// <param name="sender">触发事件的控件</param>
        /// <param name="e">事件参数</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // When the print helper's browser check returns true, the older flow with synchronous
            // cell calls runs; otherwise the new flow emits await-based script and honours
            // BillOneType.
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
        /// Chooses the script paths for the two flows. The first branch sets the js/ paths and puts
        /// a whole script tag into searchCreate2JsPath, but leaves the bill helper and onload tags
        /// empty. The other branch does the reverse. Page_LoadComplete sends all of them, so any
        /// value left unset goes out as an empty string.
        /// </summary>
        private void InitRelyJs()
        {
            //判断是否来自tplus 如果是 则获取js脚本路径 
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                pageCommonJsPath = "js/PageCommon.js";
                reportPageJsPath = "js/ReportPage.js";
                reportPageBaseJsPath = "js/ReportPageBase.js";
                windowbaseJsPath = "js/windowbase.js";
                searchCreateJsPath = "js/migrateJs/SearchCreate_Step2_Hander/SearchCreate_Step2_Hander_New.js";
                searchCreate2JsPath = "<script src='js/migrateJs/SearchCreate_Step2_Hander/SearchCreate_Step2_Hander_New2.js'></script>";
            }
            else
            {
                pageCommonJsPath = "FormReport_New/PageCommon.js";
                reportPageJsPath = "FormReport_New/ReportPage.js";
                reportPageBaseJsPath = "FormReport_New/ReportPageBase.js";
                windowbaseJsPath = "FormReport_New/windowbase.js";
                searchCreateJsPath = @"FormReport_New/migrateJs/SearchCreate_Step2_Hander/SearchCreate_Step2_Hander_New.js";
                billOneJsPath = "<script src='js/BillOneHelper/BillOne.js'></script>";
                //小神单build需要的js路径
                billOneHelperJsPath = "<script type='text/javascript' language='javascript' src='js/BillOneHelper/BillOneHelper.js'></script>";
                onload = "<script type='text/javascript' language='javascript' src='FormReport_New/onloadJs/onload.js'></script>";
            }
        }
        /// <summary>
        /// Order matters here: InitParameter must run before PageId is validated and copied into
        /// clientPageId, and action is defaulted only after InitParameter has read it. A null
        /// CurrentUser is handed to HandleException before any parameter is read.
        /// </summary>
        private void Page_Load_Old(object sender, EventArgs e)
        {
            InitRelyJs();
            initQuarter();
            this.cellName = PageCommon.GetCellName();
            if (this.CurrentUser == null)
            {
                this.HandleException();
            }
            this.InitParameter();
            this.clientPageId = this.PageId;
            if (!PageCommon.IsGuidValidate(this.PageId))
            {
                // After this alert, Response.End ends the response, so the id, Ajax and data steps
                // below do not run for a malformed PageId.
                this.Page.ClientScript.RegisterClientScriptBlock(GetType(), string.Empty, "<script language=\"javascript\" type=\"text/javascript\" > Talert('参数错误!',5);</script>");
                Response.End();
            }
            // updateId is a random negative number in this range. It is the session key for this
            // page's key-word list, and, with 'Assist' in front, for the encoded assist formulas.
            int reportId = Ufida.T.EAP.Utils.Security.SecurityExtension.GetRandom(-100000, -50000);
            this.updateId = reportId.ToString();
            // Only the action queryCreate makes GetReportData compute anything; an empty action
            // becomes Modify here, and that action produces no calculation script.
            if (this.action.Length < 1)
            {
                this.action = "Modify";
            }
            this.InitAjax();

            // Report data and the drawing script are built only on the first request, not on
            // postbacks.
            if (!this.Page.IsPostBack)
            {
                this.InitPageData();
            }
        }

        /// <summary>
        /// Same steps as Page_Load_Old, except that IsSingle is read first and report data goes
        /// through InitPageData_New, which emits the await-based script.
        /// </summary>
        private void Page_Load_New(object sender, EventArgs e)
        {
            // True only for the exact, case-sensitive value Single. It makes the generated script
            // use GetSingleBillone instead of GetPackedBillOne, and it is also sent to the client.
            IsSingle = "Single" == HttpGetter.GetString("BillOneType");
            InitRelyJs();
            initQuarter();
            this.cellName = PageCommon.GetCellName();
            if (this.CurrentUser == null)
            {
                this.HandleException();
            }
            this.InitParameter();
            this.clientPageId = this.PageId;
            if (!PageCommon.IsGuidValidate(this.PageId))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(GetType(), string.Empty, "<script language=\"javascript\" type=\"text/javascript\" > Talert('参数错误!',5);</script>");
                Response.End();
            }
            Random ran = new Random();
            // Random.Next excludes its upper bound, so reportId lies between -100000 and -50001.
            int reportId = ran.Next(-100000, -50000);
            this.updateId = reportId.ToString();
            if (this.action.Length < 1)
            {
                this.action = "Modify";
            }
            this.InitAjax();

            if (!this.Page.IsPostBack)
            {
                this.InitPageData_New();
            }
        }

        /// <summary>
        /// 初始化表单
        /// </summary>
         
        
        protected override void InitForm()
        {
            //只是为了构造页面，没有特殊用途
        }

        /// <summary>
        /// 初始化ajax服务
        /// </summary>
         
        private void InitAjax()
        {
            // Registration exposes the [AjaxMethod] members under the ReportPage namespace, and
            // the generated script calls ReportPage.Download through it. A registration failure
            // goes to the exception handler instead of stopping Page_Load.
            try
            {
                Utility_RWS.RegisterTypeForAjax(typeof(SearchCreate_Step2_Hander));
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }

        /// <summary>
        /// 数字字符串转到INT型,数据类型非法就返回0
        /// </summary>
        /// <param name="numStr">数字字符串</param>
        /// <returns>转换结果</returns>
        private int toInt(string numStr)
        {
            // Example: '12' gives 12, while a quarter name, an empty string or null gives 0. This
            // is how a quarter name counts when it is compared with a plain month.
            int result = 0;
            if (!int.TryParse(numStr, out result))
            {
                return 0;
            }
            return result;
        }

        /// <summary>
        /// 取页面传递过来的参数
        /// </summary>
        protected void InitParameter()
        {
            // Reads every input for one step of a run that walks months and ids. If
            // CurrentKeyMonth is absent, KeyMonth serves as both the current and the begin month.
            // A missing KeyMonthEnd falls back to the begin month, so a single month runs only
            // once.
            action = HttpGetter.GetString("action");
            PageId = HttpGetter.GetString("infoId");
            reportName = HttpGetter.GetString("reportName");
            printIds = HttpGetter.GetString("printIds");
            operation = HttpGetter.GetString("operation");
            currentKeyMonth = HttpGetter.GetString("CurrentKeyMonth");
            beginKeyMonth = HttpGetter.GetString("BeginKeyMonth");
            keyMonthEnd = HttpGetter.GetString("KeyMonthEnd");
            if (string.IsNullOrEmpty(currentKeyMonth))
            {
                currentKeyMonth = HttpGetter.GetString("KeyMonth");
                beginKeyMonth = currentKeyMonth;
            }
            if (string.IsNullOrEmpty(keyMonthEnd))
            {
                keyMonthEnd = beginKeyMonth;
            }
            taskId = HttpGetter.GetString("taskId");
            succ = HttpGetter.GetInt("succ", 0);
            string allids = HttpGetter.GetString("allids");
            // With from=session, the id lists come from the session entries written by
            // btnExecute_Click instead of the query string; a missing entry reads as empty.
            if (HttpGetter.GetString("from") == "session")
            {
                allids = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["allids"] == null ? string.Empty : Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["allids"].ToString();
                PageId = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["infoId"] == null ? string.Empty : Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["infoId"].ToString();
            }
            // allids defaults to the whole incoming PageId, taken before the comma split below.
            if (allids == string.Empty)
            {
                allids = PageId;
            }
            // With several ids, only the first is processed now. At the end month, the first id is
            // removed from the list, so the next step starts on the following id; otherwise the
            // list is kept and the same id runs for the next month. Example: infoId 'a,b,c' at the
            // end month gives PageId 'a' and sourceAllids 'b,c'.
            if (PageId.IndexOf(",") != -1)
            {
                string sourceAllids = PageId;
                string[] allinfoId = sourceAllids.Split(new char[] { ',' });
                PageId = allinfoId[0];
                if (currentKeyMonth == keyMonthEnd)
                {
                    // The leading comma lets ',a,' match the first entry as a whole id. Example:
                    // 'a,b' becomes ',a,b', and removing ',a,' leaves 'b'.
                    if (("," + sourceAllids).IndexOf("," + PageId + ",") != -1)
                    {
                        sourceAllids = ("," + sourceAllids).Replace("," + PageId + ",", string.Empty);
                    }
                    else
                    {
                        sourceAllids = sourceAllids.Replace(PageId, string.Empty);
                    }
                }
                // An empty remainder means no id is left, so urlquery keeps only '?' and the fixed
                // tail added at the end of this method.
                if (sourceAllids != string.Empty)
                {
                    // Copies every query parameter except allids, succ and the three month keys,
                    // which the tail rewrites. infoId is replaced by the remaining ids.
                    for (int i = 0; i < base.Request.QueryString.AllKeys.Length; i++)
                    {
                        if (Request.QueryString.AllKeys[i] == "allids" || Request.QueryString.AllKeys[i] == "succ" || Request.QueryString.AllKeys[i] == "KeyMonth" || Request.QueryString.AllKeys[i] == "CurrentKeyMonth" || Request.QueryString.AllKeys[i] == "BeginKeyMonth")
                        {
                            continue;
                        }
                        string str = HttpGetter.GetString(Request.QueryString.AllKeys[i]);
                        if (Request.QueryString.AllKeys[i] == "infoId")
                        {
                            str = sourceAllids;
                            //infoid是null,表明最后一个月
                            if (str == string.Empty)
                            {
                                flaglast = true;
                            }
                        }
                        if (urlquery.Length > 1)
                        {
                            urlquery += "&";
                        }
                        urlquery += Request.QueryString.AllKeys[i] + "=" + str;
                    }
                }
            }
            else
            {
                // Single id: at the end month, infoId is blanked and flaglast is set; otherwise
                // the same id is carried into the next month's request.
                for (int i = 0; i < base.Request.QueryString.AllKeys.Length; i++)
                {
                    if (Request.QueryString.AllKeys[i] == "allids" || Request.QueryString.AllKeys[i] == "succ" || Request.QueryString.AllKeys[i] == "KeyMonth" || Request.QueryString.AllKeys[i] == "CurrentKeyMonth" || Request.QueryString.AllKeys[i] == "BeginKeyMonth")
                    {
                        continue;
                    }
                    string str = HttpGetter.GetString(Request.QueryString.AllKeys[i]);
                    if (Request.QueryString.AllKeys[i] == "infoId")
                    {
                        if (currentKeyMonth == keyMonthEnd)
                        {

                            str = string.Empty;
                            flaglast = true;
                        }
                        else {
                            str = PageId;
                        }
                    }
                    if (urlquery.Length > 1)
                    {
                        urlquery += "&";
                    }
                    urlquery += Request.QueryString.AllKeys[i] + "=" + str;
                }
            }
            // The next month wraps back to the begin month once it would pass the end month.
            // Example: with begin 1 and end 5, current 5 gives next 6, which is beyond 5, so 1 is
            // used; current 3 gives 4.
            string nextMonth = getNextKeyMonth(currentKeyMonth);
            //起始月份》结束月份
            if (QuarterMorethan(nextMonth, keyMonthEnd))
            {
                nextMonth = beginKeyMonth;
            }
            // succ is incremented before being written, so the next request receives one more than
            // this request read.
            succ++;
            urlquery = urlquery + "&KeyMonth=" + nextMonth + "&CurrentKeyMonth=" + nextMonth + "&BeginKeyMonth=" + beginKeyMonth + "&allids=" + allids + "&succ=" + succ;
        }

        /// <summary>
        /// 初始化季度月定义
        /// </summary>
        private static void initQuarter()
        {
            // Runs on every load, but adds the entries only the first time, since the dictionary
            // is static.
            if (quarter.Count == 0)
            {
                quarter.Add("一季度", 13);
                quarter.Add("二季度", 14);
                quarter.Add("三季度", 15);
                quarter.Add("四季度", 16);
                quarter.Add("五季度", 17);
            }
        }

        /// <summary>
        /// 获取当前月份的下一月份
        /// </summary>
        /// <param name="currentKeyMonth">当前月份</param>
        /// <returns>下一月份</returns>
        private string getNextKeyMonth(string currentKeyMonth)
        {
            // A quarter name steps to the name whose value is one higher: 四季度 (16) gives 五季度 (17).
            // 五季度 has no successor, so it falls through to the numeric path, parses as 0 and
            // yields '1'. Plain months add one, so '3' gives '4', and non-numeric text gives '1'.
            if (quarter.ContainsKey(currentKeyMonth))
            {
                foreach (string key in quarter.Keys)
                {
                    if (quarter[key] == quarter[currentKeyMonth] + 1)
                    {
                        return key;
                    }
                }
            }
            return (toInt(currentKeyMonth) + 1).ToString();
        }

        /// <summary>
        /// 判断第一个月份是否比第二个月份大
        /// </summary>
        /// <param name="month1">第一个月份</param>
        /// <param name="month2">第二个月份</param>
        /// <returns>第一个月份比第二个月份大</returns>
        private bool QuarterMorethan(string month1, string month2)
        {
            // Quarter values are compared only when both arguments are quarter names; otherwise
            // both go through toInt, where a quarter name counts as 0. Example: ('一季度', '12')
            // compares 0 > 12 and returns false.
            if (quarter.ContainsKey(month1) && quarter.ContainsKey(month2))
            {
                return quarter[month1] > quarter[month2];
            }
            return toInt(month1) > toInt(month2);
        }
        /// <summary>
        /// 初始化报表数据
        /// </summary>
         
        private void InitPageData()
        {
            this.GetReportData();
        }

        private void InitPageData_New()
        {
            this.GetReportData_New();
        }

        /// <summary>
        /// 按当前模板生成绘制报表的脚本
        /// </summary>
        /// <param name="curPageId">模板的Id</param>
        private void GetTemplateData(string curPageId)
        {
            // Builds client script that creates the cell object if it is missing, downloads the
            // template as Base64 through ReportPage.Download and opens it. The script then applies
            // row and column counts per sheet, clears the data and resets the modified and
            // template flags. These pieces are appended to clientScript in that order; any
            // exception leaves clientScript as it was.
            ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
            try
            {
                List<ReportTemplateModelDTO> modelDTOList = templateService.GetTemplateModelByID(curPageId);
                this.templateId = curPageId;
                string rowsScript = string.Empty;
                string colsScript = string.Empty;
                string templateData = string.Empty;
                string userNameScript = "var obj = document.getElementById(\"" + PageCommon.GetCellName() + "\");\r\n ";
                CellScriptCreator scriptCreator = new CellScriptCreator(CellName);
                // Null model entries are skipped; each remaining entry adds the SetRows and
                // SetCols script for its own sheet.
                foreach (ReportTemplateModelDTO modelDTO in modelDTOList)
                {
                    if (modelDTO != null)
                    {
                        rowsScript += scriptCreator.SetRows(modelDTO.Rows, modelDTO.Sheet);
                        colsScript += scriptCreator.SetCols(modelDTO.Cols, modelDTO.Sheet);
                    }
                }

                templateData = " if (" + CellName + " == null) {" + CellName + " = new Ufida.T." + CellName + "();\r\n"
                    + @" if(GBill==null) GBill= obj;}" + "\r\n";
                string clear = string.Empty;
                clear = " " + CellName + ".Clear(2);  GBill.FD('SetModified', '0');GBill.FC" + "('cSetIsTemplate','','1');\r\n";
                // The template bytes are fetched later in the browser through the AjaxPro Download
                // method with OperatorType ReportTemplate, not embedded in this script.
                string open2Base64Script = "var Base64String = ReportPage.Download('" + curPageId + "', '" + OperatorType.ReportTemplate.ToString() + "').value;\r\n ";
                open2Base64Script += " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";
                // Appending rather than replacing keeps any script an earlier call already put
                // into clientScript.
                clientScript = clientScript.Length > 0 ? clientScript + userNameScript + templateData + open2Base64Script + rowsScript + colsScript + clear : userNameScript + templateData + open2Base64Script + rowsScript + colsScript + clear;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same sequence as GetTemplateData, but every cell call is awaited. The whole script is
        /// wrapped in an async function billOneLoadOk, which ends by calling GetReportData_New, the
        /// client function that the server method GetReportData_New emits into calcReportjs. The
        /// template therefore finishes loading before the data is written into it.
        /// </summary>
        private void GetTemplateData_New(string curPageId)
        {
            ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
            try
            {
                List<ReportTemplateModelDTO> modelDTOList = templateService.GetTemplateModelByID(curPageId);
                this.templateId = curPageId;
                string rowsScript = string.Empty;
                string colsScript = string.Empty;
                string templateData = string.Empty;
                string userNameScript = "var obj = document.getElementById(\"" + PageCommon.GetCellName() + "\");\r\n ";
                CellScriptCreator scriptCreator = new CellScriptCreator(CellName);
                foreach (ReportTemplateModelDTO modelDTO in modelDTOList)
                {
                    if (modelDTO != null)
                    {
                        rowsScript += scriptCreator.SetRows(modelDTO.Rows, modelDTO.Sheet);
                        colsScript += scriptCreator.SetCols(modelDTO.Cols, modelDTO.Sheet);
                    }
                }
                //使用build字段操作小神单，单个操作
                if (!IsSingle)
                {
                    templateData = " if (" + CellName + " == null) {" + CellName + " = await BillOneHelper.GetPackedBillOne();\r\n" + @" GBill = " + CellName + ";}" + "\r\n";
                }
                else {
                    templateData = " if (" + CellName + " == null) { " + CellName + " = await BillOneHelper.GetSingleBillone();\r\n" + @" GBill = " + CellName + ";}" + "\r\n";
                }
                string clear = string.Empty;
                clear = " await " + CellName + ".Clear(2);  await GBill.FDMore('SetModified', '0');await GBill.FCMore" + "('cSetIsTemplate','','1');\r\n";
                string open2Base64Script = "var Base64String = ReportPage.Download('" + curPageId + "', '" + OperatorType.ReportTemplate.ToString() + "').value;\r\n ";
                open2Base64Script += " var k = (await GBill.FDMore(\"Open2Base64\", Base64String)).value;\r\n ";
                clientScript = clientScript.Length > 0 ? clientScript + userNameScript + templateData + open2Base64Script + rowsScript + colsScript + clear : userNameScript + templateData + open2Base64Script + rowsScript + colsScript + clear;

                // Wrapping happens after the append, so any earlier clientScript content also ends
                // up inside billOneLoadOk.
                StringBuilder sb = new StringBuilder();
                sb.Append("async function billOneLoadOk(){");
                sb.Append(this.clientScript);
                sb.Append( "  GetReportData_New(); };");
                this.clientScript = sb.ToString();


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 多值时上送后台必须是同一个拼装规则,所以就必须前后台一致
        /// </summary>
        /// <param name="accounts"></param>
        /// <returns></returns>
        private string sortAccountString(string accounts)
        {
            // Normalises multi-value account strings by sorting the ';'-separated parts, so the
            // same set in another order gives the same text. Examples: '002;001' becomes
            // '001;002', and ';003;002' becomes ';002;003' because the empty part sorts first. A
            // single value with a trailing ';', such as '002;', is returned unchanged, and so is
            // null or empty input.
            if (string.IsNullOrEmpty(accounts))
            {
                return accounts;
            }
            //只有一个账套时根据帐套级次不需要重新排序
            string[] strs = accounts.Split(new char[] {
                ';'
            });
            if (strs.Length == 2 && string.IsNullOrEmpty(strs[1]))
            {
                return accounts;
            }
            //按顺序排序，格式：“ ；002；003”
            Array.Sort(strs);
            return string.Join(";", strs);
        }
        /// <summary>
        /// 获取报表关键字及查询条件参数
        /// </summary>
        private List<ReportKeyWordsDataDTO> GetReportKeyWordsData()
        {
            // Asks the key-word service for the template's key words and fills each value from the
            // request parameter of the same name. It builds keyWordsString as
            // '<k><Name>value</Name>...</k>' in service order. The returned list is the same one
            // whose items were updated, and GetReportData stores it in session under updateId.
            string xmlDefineHead = "<k>";
            StringBuilder sourceKeyWordsString = new StringBuilder();
            keyWordsString = string.Empty;
            List<ReportKeyWordsDataDTO> resultList = new List<ReportKeyWordsDataDTO>();
            resultList = (ServiceFactory.getService() as IKeyWords).GetTemplateKeyWords(PageId, true);
            sourceKeyWordsString.Append(xmlDefineHead);
            foreach (ReportKeyWordsDataDTO keyWorddata in resultList)
            {
                keyWorddata.KeyValue = HttpGetter.GetString(keyWorddata.KeyName);
                // Account key words are sorted so that a value assembled in a different order
                // still matches the same account set.
                if (keyWorddata.KeyName == "KeyAccount" || keyWorddata.KeyName == "KeyAccountType")
                {
                    //在查找处理多值帐套后拼装顺序应该按照帐套的顺序拼装起来
                    keyWorddata.KeyValue = sortAccountString(keyWorddata.KeyValue);
                }
                sourceKeyWordsString.Append("<").Append(keyWorddata.KeyName).Append(">");
                sourceKeyWordsString.Append(keyWorddata.KeyValue);
                sourceKeyWordsString.Append("</").Append(keyWorddata.KeyName).Append(">");
            }
            sourceKeyWordsString.Append("</k>");
            keyWordsString = sourceKeyWordsString.ToString();

            return resultList;
        }

        #region getReportData()

        /// <summary>
        /// 取报表数据
        /// </summary>
        private void GetReportData()
        {
            // Works only for the action queryCreate with a non-empty PageId. It builds the
            // template script and saves the key words in session for the AjaxPro callbacks. Then,
            // for each formula sheet, it calls CalcReport and emits a call that shows that sheet's
            // data. The trailing script redraws, recalculates, reapplies assist formulas and marks
            // the document modified.
            if (string.Compare(this.action, "queryCreate", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (this.PageId.Length >= 1)
                {
                    this.GetTemplateData(this.PageId);
                    this.templateId = this.PageId;
                }
                else
                {
                    return;
                }
                List<ReportKeyWordsDataDTO> resultList = GetReportKeyWordsData();
                TPContext.Current.Session[this.updateId] = resultList;
                ITemplateInterface _ITemplateDesignInterface = ServiceFactory.getService() as ITemplateInterface;
                List<ReportTemplateFormulasDTO> formulasDTOList = _ITemplateDesignInterface.GetTemplateFormulasByID(this.PageId);
                List<ReportTemplateModelDTO> modelDTOList = _ITemplateDesignInterface.GetTemplateModelByID(this.PageId);
                string pageCodeData = string.Empty;
                StringBuilder scriptContent = new StringBuilder();
                scriptContent.Append("<script language=\"javascript\">try{ var xmlData='';");
                int i = 0;
                foreach (ReportTemplateFormulasDTO formulaDTO in formulasDTOList)
                {
                    // Each formula sheet pairs with the model at the same position; when there are
                    // more formula sheets than models, the last model supplies the rows and
                    // columns. Example: three formula sheets and two models use models 0, 1 and 1.
                    if (i >= modelDTOList.Count)
                    {
                        i = modelDTOList.Count - 1;
                    }
                    pageCodeData = this.CalcReport(PageId, resultList, formulaDTO.Sheet, formulaDTO, this.updateId, modelDTOList[i].Rows, modelDTOList[i].Cols);
                    // The CalcReport JSON is placed inside single quotes as a JavaScript string
                    // literal.
                    scriptContent.Append("xmlData='" + pageCodeData + "';");
                    scriptContent.Append("ShowReportData(xmlData," + formulaDTO.Sheet + ");ResetTable();");
                    i++;
                }

                // The emitted try/catch covers only the per-sheet calls, so the redraw and
                // recalculation still run if one of them throws.
                scriptContent.Append("}catch(ex){} " + this.CellName + ".ReDraw();" + this.CellName + ".CalculateAll();ReCalcAssistFormula();GBill.FD('SetModified', '1');GBill.FC('cSetIsTemplate', '','0');" + this.CellName + ".CalculateAll();resetCellsFormulaWithRefrence();/*ResetTable();*/</script>");
                this.calcReportjs = scriptContent.ToString();
            }
        }
        /// <summary>
        /// Same calculation as GetReportData, but the emitted script defines the async client
        /// function GetReportData_New with awaited calls, and billOneLoadOk from
        /// GetTemplateData_New invokes it. After recalculating, it calls RealSaveReportPage once
        /// the document is fully loaded, either at once or from onreadystatechange.
        /// </summary>
        void GetReportData_New()
        {
            if (string.Compare(this.action, "queryCreate", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (this.PageId.Length >= 1)
                {
                    this.GetTemplateData_New(this.PageId);
                    this.templateId = this.PageId;
                }
                else
                {
                    return;
                }
                List<ReportKeyWordsDataDTO> resultList = GetReportKeyWordsData();
                TPContext.Current.Session[this.updateId] = resultList;
                ITemplateInterface _ITemplateDesignInterface = ServiceFactory.getService() as ITemplateInterface;
                List<ReportTemplateFormulasDTO> formulasDTOList = _ITemplateDesignInterface.GetTemplateFormulasByID(this.PageId);
                List<ReportTemplateModelDTO> modelDTOList = _ITemplateDesignInterface.GetTemplateModelByID(this.PageId);
                string pageCodeData = string.Empty;
                StringBuilder scriptContent = new StringBuilder();
                scriptContent.Append("<script language=\"javascript\">async function GetReportData_New() {try{ var xmlData='';");
                int i = 0;
                foreach (ReportTemplateFormulasDTO formulaDTO in formulasDTOList)
                {
                    if (i >= modelDTOList.Count)
                    {
                        i = modelDTOList.Count - 1;
                    }
                    pageCodeData = this.CalcReport(PageId, resultList, formulaDTO.Sheet, formulaDTO, this.updateId, modelDTOList[i].Rows, modelDTOList[i].Cols);
                    scriptContent.Append("xmlData='" + pageCodeData + "';");
                    scriptContent.Append("await ShowReportData(xmlData," + formulaDTO.Sheet + ");await ResetTable();");
                    i++;
                }

                scriptContent.Append("}catch(ex){} await " + this.CellName + ".ReDraw();await " + this.CellName + ".CalculateAll();await ReCalcAssistFormula();await GBill.FDMore('SetModified', '1');await GBill.FCMore('cSetIsTemplate', '','0');await " + this.CellName + ".CalculateAll();await resetCellsFormulaWithRefrence(); if(document.readyState=='complete'){RealSaveReportPage('')}else{document.onreadystatechange=function(){if(document.readyState=='complete'){RealSaveReportPage('')}}}};/*ResetTable();*/</script>");
                this.calcReportjs = scriptContent.ToString();
            }
        }
        /// <summary>
        /// 指标数据公式中需要计算的动态公式列（就是：=DATE(T年-年[式4],T月-月[式5],T日-天[式6])这样的动态公式）
        /// 需要单独处理
        /// </summary>
        /// <param name="formulaDTO"></param>
        private void DigAssistFormula(ReportTemplateFormulasDTO formulaDTO)
        {
            // Copies the inner XML of the first formula node typed assist into
            // assistFormulaString, which CalcAssistFormula later rebuilds. The whole text is
            // lowercased first, so names and values are matched in lower case. A parse error, or a
            // formula node without a type attribute found before the assist node, is swallowed and
            // leaves the field unchanged.
            if (formulaDTO.FormulaText.Length > 0)
            {
                try
                {
                    string XMLString = formulaDTO.FormulaText.ToLower().Trim();
                    XmlDocument _xmlDoc = new XmlDocument();
                    _xmlDoc.LoadXml(XMLString);
                    XmlElement _xmlElement = _xmlDoc.DocumentElement;
                    if (_xmlElement.ChildNodes.Count > 0 && _xmlElement.ChildNodes[0].Name.ToLower() == "sheet" && _xmlElement.ChildNodes[0].ChildNodes.Count > 0)
                    {
                        foreach (XmlNode subnode in _xmlElement.ChildNodes[0].ChildNodes)
                        {
                            if (subnode.Name.ToLower() == "formula" && subnode.Attributes["type"].Value == "assist")
                            {
                                this.assistFormulaString = subnode.InnerXml;
                                break;
                            }
                        }
                    }
                }
                catch(Exception)
                {
                }
            }
        }
        #endregion

        #region CalcReport  按模板生成重计算报表，用于JS计算报表时的后台计算，查找时也用到
        /// <summary>
        /// 由指标公式结果生成前台单元数组的Json
        /// </summary>
        /// <param name="formula">公式结果XML</param>
        /// <param name="sessionId">缓存用的标志</param>
        /// <returns>Json字符串</returns>
        [AjaxMethod]
        public string CreateJson(string formula, string sessionId)
        {
            // An empty formula falls back to the assist formulas that CalcAssistFormula
            // HtmlEncoded into session under 'Assist' plus sessionId; they are decoded before
            // parsing. With nothing in either place the result is an empty string. Otherwise the
            // items from CreateItem are serialised with the AjaxPro serializer.
            if (formula.Length < 1 && Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Assist" + sessionId] != null)
            {
                formula = System.Web.HttpUtility.HtmlDecode(Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Assist" + sessionId].ToString());
            }
            if (string.IsNullOrEmpty(formula))
            {
                return string.Empty;//获取不到达到预期,异常则返回空字符串
            }
            List<FormReportCommon.DataItem> keyValue = new List<FormReportCommon.DataItem>();
            keyValue = CreateItem(formula);
            return AjaxPro.JavaScriptSerializer.Serialize(keyValue);
        }

        /// <summary>
        /// 生成报表并返回报表数据到前台
        /// </summary>
        /// <param name="templateId">模板ID</param>
        /// <param name="keywordsList">关键显示计算数据存储类</param>
        /// <param name="sheetIndex">分页数据在模板中表的序号</param>
        /// <param name="formulasDTO">计算公式容器</param>
        /// <returns>返回报表数据</returns>
        public string CalcReport(string templateId, List<ReportKeyWordsDataDTO> keywordsList, int sheetIndex, ReportTemplateFormulasDTO formulasDTO, string sessionId, int rows, int cols)
        {
            // Computes one sheet; an invalid template id gives an empty string. The engine result
            // goes into a one-entry dictionary keyed by sheetIndex. Date, key-word and assist
            // values are then substituted into it, and the sheet's typed formula nodes are
            // collected and returned as JSON. The key words and the assist formulas are also saved
            // in session for later AjaxPro calls.
            if (!PageCommon.IsGuidValidate(templateId))//模板ID解析失败返回个空字符串
            {
                return string.Empty;
            }
            if (keywordsList == null)
            {
                keywordsList = new List<ReportKeyWordsDataDTO>();
            }
            Dictionary<int, string> resultDict = new Dictionary<int, string>();
            if (reportFormulaEngine == null)
            {
                reportFormulaEngine = ServiceFactory.getService() as IReportFormulaEngine;
            }
            this.creTitleMapKeyValue(templateId, keywordsList);
            // dicFormulaValue receives the engine's per-formula values. They are kept in session
            // under the template id plus '_DetailFormulaValueList', so UpdateReportData can store
            // them with the report.
            string tmpSheetResultData = reportFormulaEngine.CalculateReport(templateId, keywordsList, sheetIndex, out dicFormulaValue);
            TPContext.Current.Session[templateId + "_DetailFormulaValueList"] = dicFormulaValue;
            resultDict.Add(sheetIndex, tmpSheetResultData);

            //替换日期公式、键值公式及指标公式的值
            List<ReportTemplateFormulasDTO> formulasDTOList = new List<ReportTemplateFormulasDTO>();
            formulasDTOList.Add(formulasDTO);
            // DigAssistFormula must run before the replacements, because ReplaceFormulaValue also
            // substitutes values into assistFormulaString.
            DigAssistFormula(formulasDTO);
            // Substitution order is date formulas, then key-word formulas, then assist
            // (get/getdata) formulas; each pass rewrites resultDict in place through ref.
            ReplaceFormulaValue(formulasDTOList, FormulaTypeFlag.DateFormula, ref resultDict, keywordsList);
            ReplaceFormulaValue(formulasDTOList, FormulaTypeFlag.KeyWordsFormula, ref resultDict, keywordsList);
            ReplaceFormulaValue(formulasDTOList, FormulaTypeFlag.AssistFormula, ref resultDict, keywordsList);
            XmlDocument _xmlDoc = new XmlDocument();
            string setFormulaResultXML = string.Empty;
            string pageData = string.Empty;
            // resultDict holds exactly the one entry added above, since the replacement passes
            // only change existing values, so this loop runs once.
            foreach (KeyValuePair<int, string> keyValue in resultDict)
            {
                //公式的某些不正确写法会导致计算失败，先处理"+&quot;" "&quot;+"和&quot;"的问题
                pageData = keyValue.Value;
                // Quote sequences are removed before parsing in this order: '+&quot;', '&quot;+',
                // '&quot;', then '""'. Example: 'a+&quot;b&quot;' becomes 'ab'.
                pageData = pageData.Replace("+&quot;", string.Empty);
                pageData = pageData.Replace("&quot;+", string.Empty);
                pageData = pageData.Replace("&quot;", string.Empty);
                pageData = pageData.Replace("\"\"", string.Empty);
                this.DealPageInfo(ref pageData, rows, cols);
                try
                {
                    _xmlDoc.LoadXml(pageData);
                    XmlElement _xmlElement = _xmlDoc.DocumentElement;
                    // Only nodes named formula that carry a type attribute, inside a first child
                    // named sheet, contribute their inner XML, each on a new line.
                    if (_xmlElement.ChildNodes.Count > 0 && _xmlElement.ChildNodes[0].Name.ToLower() == "sheet")
                    {
                        foreach (XmlNode subnode in _xmlElement.ChildNodes[0])
                        {
                            if (subnode.Name.ToLower() == "formula" && subnode.Attributes["type"] != null)
                            {
                                setFormulaResultXML += "\r\n" + subnode.InnerXml;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // A parse failure discards everything collected so far, so the JSON is built
                    // from an empty '<formula></formula>'.
                    setFormulaResultXML = string.Empty;
                    break;
                }


            }
            // The regex turns '/0' not followed by a digit or a dot into '*0', so division by a
            // literal zero becomes multiplication by zero. 'x/0+1' becomes 'x*0+1', while 'x/0.5'
            // and 'x/05' stay as they are.
            setFormulaResultXML = System.Text.RegularExpressions.Regex.Replace(setFormulaResultXML, @"/0(?![.\d])", "*0");
            setFormulaResultXML = "<formula>" + setFormulaResultXML + "</formula>";
            // The key-word list is saved again under sessionId after the replacements, and
            // CalcAssistFormula stores the assist formulas under 'Assist' plus the same id, which
            // CreateJson reads back.
            TPContext.Current.Session[sessionId] = keywordsList;
            CalcAssistFormula(sessionId);
            return FormReportCommon.CreateReportJson(setFormulaResultXML, false);
        }

        /// <summary>
        /// 将指标公式加入到公式结果XML文件以后返给界面转换的值经常需要返回本身值
        /// </summary>
        /// <param name="formula">公式结果XML</param>
        /// <returns>在界面上显示的单元数组</returns>
        private List<FormReportCommon.DataItem> CreateItem(string formula)
        {
            // Turns each child cell of a formula XML into a DataItem with row, column, formula and
            // text. Cells with row 0 are skipped, and so are cells whose formula text, with commas
            // removed, is a plain integer: '1,200' becomes '1200' and the cell is dropped.
            // Example: formulatext 'a1+b1' yields F 'a1+b1', with T taken from the node text.
            string rowValue = string.Empty;
            string colsValue = string.Empty;
            string formulaValue = string.Empty;
            string resultValue = string.Empty;
            int value = 0;
            List<FormReportCommon.DataItem> keyValue = new List<FormReportCommon.DataItem>();
            XmlDocument _xmlDoc = new XmlDocument();

            //preform数据强制转换
            formula = System.Text.RegularExpressions.Regex.Replace(formula, @"/0(?![.\d])", "*0");

            _xmlDoc.LoadXml(formula);
            XmlElement _xmlElement = _xmlDoc.DocumentElement;
            if (_xmlElement.ChildNodes.Count > 0)
            {
                foreach (XmlNode subnode in _xmlElement.ChildNodes)
                {
                    FormReportCommon.DataItem tmpItem = new FormReportCommon.DataItem();
                    // rowValue is declared outside the loop, so a cell without a row attribute
                    // reuses the previous cell's row value.
                    if (subnode.Attributes["row"] != null)
                    {
                        rowValue = subnode.Attributes["row"].Value.ToString();
                        tmpItem.R = rowValue;
                    }
                    if (Convert.ToInt32(rowValue) != 0)
                    {
                        if (subnode.Attributes["col"] != null)
                        {
                            colsValue = subnode.Attributes["col"].Value.ToString();
                            tmpItem.C = colsValue;
                        }
                        if (subnode.Attributes["formulatext"] != null)
                        {
                            formulaValue = subnode.Attributes["formulatext"].Value.ToString();
                            formulaValue = formulaValue.Replace(",", string.Empty);
                            if (formulaValue.IndexOf("+") >= 0 || formulaValue.IndexOf("-") >= 0 || formulaValue.IndexOf("*") >= 0 || formulaValue.IndexOf("/") >= 0)
                            {
                                // The engine result is used only to decide whether to skip the
                                // cell; F keeps the original formula text.
                                resultValue = reportFormulaEngine.CalculateFormula(formulaValue);
                                if (resultValue != "0" && resultValue != string.Empty && Int32.TryParse(formulaValue, out value))
                                {
                                    continue;
                                }
                                tmpItem.F = formulaValue;
                            }
                            if (Int32.TryParse(formulaValue, out value))
                            {
                                continue;
                            }
                            else
                            {
                                tmpItem.F = formulaValue;
                            }
                        }
                        tmpItem.T = subnode.InnerText;
                        keyValue.Add(tmpItem);
                    }
                }
            }
            return keyValue;
        }

        /// <summary>
        /// 动态指标公式计算  特别注意 ：新的报表引擎返回的时二维数组如果是指标公式有值就是其公式，如果其中一维数组计算后有结果就返回其结果
        /// 否则按照FormReport引擎返回的语法格式
        /// </summary>
        /// <param name="sessionId"></param>
        private void CalcAssistFormula(string sessionId)
        {
            // Rebuilds assistFormulaString as '<formula>' plus one '<cell row col
            // formulatext>title</cell>' per CreateItem entry, with formula and title escaped by
            // SecurityElement.Escape. When parsing yields no items, the previous string is kept.
            // The result is HtmlEncoded and stored in session under 'Assist' plus sessionId. Only
            // XmlException is caught here; other exceptions from CreateItem reach the caller of
            // CalcReport.
            string XMLString = "<formula>" + this.assistFormulaString + "</formula>";
            string Row = " <cell row=\"$row$\"  col=\"$col$\" formulatext=\"$formula$\" >$title$</cell>";
            List<FormReportCommon.DataItem> dataList = new List<FormReportCommon.DataItem>();
            try
            {
                dataList = CreateItem(XMLString);
            }
            catch (XmlException)
            {
            }
            StringBuilder rows = new StringBuilder();
            if (dataList.Count > 0)
            {
                foreach (FormReportCommon.DataItem di in dataList)
                {
                    string rowtemplate = Row.Replace("$row$", di.R);
                    rowtemplate = rowtemplate.Replace("$col$", di.C);
                    rowtemplate = rowtemplate.Replace("$formula$", System.Security.SecurityElement.Escape(di.F));
                    rowtemplate = rowtemplate.Replace("$title$", System.Security.SecurityElement.Escape(di.T));
                    rows.Append(rowtemplate);
                }
                this.assistFormulaString = "<formula>" + rows.ToString() + "</formula>";
            }
            // The encoded field is also what Page_LoadComplete sends to the client under the Id
            // assistFormulaString.
            this.assistFormulaString = HttpUtility.HtmlEncode(assistFormulaString);
            Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Assist" + sessionId] = assistFormulaString;
        }
        /// <summary>
        /// 处理分页数据
        /// </summary>
        /// <param name="pageData">分页数据</param>
        /// <param name="rows">行数</param>
        /// <param name="cols">列数</param>
        private void DealPageInfo(ref string pageData, int rows, int cols)
        {
        }
        /// <summary>
        /// 将表达式xml中返回的values列表值做替换处理
        /// </summary>
        /// <param name="formulasDTOList">表达式xml</param>
        /// <param name="typeFlag">表达式类型</param>
        /// <param name="resultDict">表达式中values</param>
        private void ReplaceFormulaValue(List<ReportTemplateFormulasDTO> formulasDTOList, FormulaTypeFlag typeFlag, ref Dictionary<int, string> resultDict, List<ReportKeyWordsDataDTO> keywordsList)
        {
            // For each sheet in resultDict that has computed values, replaces every formula text
            // with its value in the sheet's result XML and in assistFormulaString. The rewritten
            // text is then written back into resultDict. Sheets without computed values are left
            // as they are.
            Dictionary<int, Dictionary<string, string>> replaceDict =
                GetUIFormulaResult(formulasDTOList, typeFlag, keywordsList);
            Dictionary<string, string> keyValueDict = new Dictionary<string, string>();
            string orientFormulaString = string.Empty;
            Dictionary<int, string> getResultValueDict = new Dictionary<int, string>();
            //为避免差异性，此处改成临时变量的方式
            string replacFominaOriString = string.Empty;
            string tempReplacStr = string.Empty;

            foreach (KeyValuePair<int, string> keyValue in resultDict)
            {
                if (replaceDict.ContainsKey(keyValue.Key))
                {
                    orientFormulaString = keyValue.Value;
                    keyValueDict = replaceDict[keyValue.Key];

                    //当正向公式中含有键值指标公式相同部分时，按降序替换，避免字符串解析不完整
                    //替换指标公式中的指标信息
                    string[] keys = new string[keyValueDict.Keys.Count];
                    keyValueDict.Keys.CopyTo(keys, 0);
                    Array.Sort(keys);
                    for (int i = keys.Length - 1; i >= 0; i--)
                    {
                        replacFominaOriString = keys[i];
                        // Each key is replaced both raw and in its HTML-encoded form, because the
                        // result XML may hold the formula with encoded characters. The XML copy
                        // gets the value through TransCharXML, while assistFormulaString gets the
                        // raw value.
                        tempReplacStr = Server.HtmlEncode(replacFominaOriString);
                        orientFormulaString = orientFormulaString.Replace(replacFominaOriString, TransCharXML(keyValueDict[replacFominaOriString]));
                        orientFormulaString = orientFormulaString.Replace(tempReplacStr, TransCharXML(keyValueDict[replacFominaOriString]));
                        //添加到辅助信息
                        assistFormulaString = assistFormulaString.Replace(replacFominaOriString, keyValueDict[replacFominaOriString]);
                        assistFormulaString = assistFormulaString.Replace(tempReplacStr, keyValueDict[replacFominaOriString]);
                    }
                    if (!getResultValueDict.ContainsKey(keyValue.Key))
                    {
                        getResultValueDict.Add(keyValue.Key, orientFormulaString);
                    }
                    else
                    {
                        getResultValueDict[keyValue.Key] = orientFormulaString;
                    }
                }




            }
            //将指标公式、键值公式中的值替换了的正向公式设置到值中
            var formulaValue = string.Empty;
            // The rewritten texts are applied after the loop, so resultDict is not modified while
            // it is being enumerated.
            foreach (KeyValuePair<int, string> keyValue in getResultValueDict)
            {
                if (resultDict.ContainsKey(keyValue.Key))
                {
                    formulaValue = keyValue.Value;
                    resultDict[keyValue.Key] = formulaValue;
                }
            }
        }


        /// <summary>
        /// 取辅助数据
        /// </summary>
        /// <param name="list">公式列表</param>
        private Dictionary<string, string> GetAssistData(List<string> list, string templateId, List<ReportKeyWordsDataDTO> keywordsList)
        {
            // Resolves every get/getdata formula through GetReportData and keeps the first result
            // for each distinct formula text. It then stores dicGetdata_Get_FormulaValue in
            // session under the template id plus '_DetailGetdata_Get_FormulaValueList' for
            // UpdateReportData.
            string assistData = string.Empty;
            Dictionary<string, string> valuesDict = new Dictionary<string, string>();
            foreach (string formula in list)
            {
                assistData = GetReportData(formula, templateId, keywordsList);
                if (!valuesDict.ContainsKey(formula))
                {
                    valuesDict.Add(formula, assistData);
                }
            }
            TPContext.Current.Session[templateId + "_DetailGetdata_Get_FormulaValueList"] = dicGetdata_Get_FormulaValue;

            return valuesDict;
        }
        /// <summary>
        /// 解析正向公式（tget、getdata）进行解析获取值并存储到正向公式中
        /// 并返回替代值，如果替換不完整認爲整個公式無效
        /// </summary>
        /// <param name="formula">原公式</param>
        /// <returns>替代值</returns>
        private string GetReportData(string formula, string templateId, List<ReportKeyWordsDataDTO> keywordsList)
        {
            // Replaces each get/getdata call inside a formula with a number and returns the
            // rewritten formula. The engine's AnalyseFormula splits the lowercased, HTML-decoded
            // text into calls, each with a parameter array whose second-to-last element names the
            // call type. Values CalculateReport already produced are reused; otherwise the report
            // service is queried. Any other call type yields 0.
            string value = string.Empty;
            List<Dictionary<string, string[]>> drReturnList = new List<Dictionary<string, string[]>>();
            formula = formula.ToLower();
            formula = Server.HtmlDecode(formula);
            if (reportFormulaEngine == null)
            {
                reportFormulaEngine = ServiceFactory.getService() as IReportFormulaEngine;
            }
            drReturnList = reportFormulaEngine.AnalyseFormula(formula);
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }
            string keyYear = string.Empty;
            string queryYear = string.Empty;
            string queryMonth = string.Empty;
            string[] refVal = new string[] { };
            string getDataDate = string.Empty;
            string bblx = string.Empty;
            string dwbm = string.Empty;
            string keyMonth = string.Empty;
            string getType = string.Empty;
            foreach (Dictionary<string, string[]> dicTmp in drReturnList)
            {
                foreach (KeyValuePair<string, string[]> keyValue in dicTmp)
                {
                    refVal = keyValue.Value;
                    if (dicFormulaValue != null && dicFormulaValue.ContainsKey(keyValue.Key))
                    {
                        value = dicFormulaValue[keyValue.Key];
                    }
                    else
                    {
                        getType = refVal[refVal.Length - 2];
                        // getdata needs at least four parameters: bblx is the fourth-from-last and
                        // dwbm the third-from-last. With fewer parameters, or when the service
                        // throws, the value is empty and later becomes 0.
                        if (getType.ToLower() == "getdata")
                        {
                            if (refVal.Length < 4)
                            {
                                value = string.Empty;
                            }
                            else
                            {
                                bblx = refVal[refVal.Length - 4];
                                dwbm = refVal[refVal.Length - 3];
                                try
                                {
                                    value = _IReportInterface.GetReportDataByCode(bblx, dwbm);
                                }
                                catch (Exception)
                                {
                                    value = string.Empty;
                                }
                            }
                        }
                        // get needs at least seven parameters, counted from the end: bblx at
                        // seventh (empty means the current template's code), data date at sixth,
                        // year at fifth, month at fourth and dwbm at third (empty means the
                        // company name). An empty data date makes the whole method return '0' at
                        // once.
                        if (getType.ToLower() == "get")
                        {
                            if (refVal.Length < 7)
                            {
                                value = string.Empty;
                            }
                            else
                            {
                                bblx = refVal[refVal.Length - 7];
                                if (bblx.Length < 1)
                                {
                                    bblx = templateService.GetTemplateBasicByID(templateId).Code;
                                }
                                queryYear = refVal[refVal.Length - 5];
                                foreach (ReportKeyWordsDataDTO tmpdata in keywordsList)
                                {
                                    if (tmpdata.KeyName.ToLower() == "keyyear")
                                    {
                                        keyYear = tmpdata.KeyValue;
                                    }
                                    if (tmpdata.KeyName.ToLower() == "keymonth")
                                    {
                                        keyMonth = tmpdata.KeyValue;
                                    }
                                }
                                if (keyYear.Length < 1)
                                {
                                    keyYear = CurrentUser.LoginDate.Year.ToString();
                                }
                                // Year and month may be expressions: '年', and '月' or '季', are
                                // replaced by the key-word year and month, and the text is then
                                // evaluated. Example: a month parameter '月-1' with key month 3
                                // becomes '3-1' before CalculateFormula evaluates it. An empty or
                                // '0' result falls back to the key value itself.
                                queryYear = queryYear.Replace("年", keyYear);
                                queryYear = reportFormulaEngine.CalculateFormula(queryYear);

                                queryMonth = refVal[refVal.Length - 4];

                                if (keyMonth.Length < 1)
                                {
                                    keyMonth = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
                                }
                                queryMonth = queryMonth.Replace("月", keyMonth);
                                queryMonth = queryMonth.Replace("季", keyMonth); //此处统一按月处理，不需按季分开操作
                                queryMonth = reportFormulaEngine.CalculateFormula(queryMonth);
                                if (queryMonth == string.Empty || queryMonth == "0")
                                {
                                    queryMonth = keyMonth;
                                }
                                if (queryYear == string.Empty || queryYear == "0")
                                {
                                    queryYear = keyYear;
                                }
                                getDataDate = refVal[refVal.Length - 6];
                                if (getDataDate.Length < 1)
                                {
                                    return "0";
                                }
                                dwbm = refVal[refVal.Length - 3];
                                if (dwbm.Length < 1)
                                {
                                    dwbm = FormReportCommon.GetCompanyName();
                                }

                                try
                                {
                                    value = _IReportInterface.GetReportDataByTemplateCode(bblx, queryYear, queryMonth, getDataDate, dwbm, "");
                                }
                                catch (Exception)
                                {
                                    value = string.Empty;
                                }
                                value = value.Replace(",", string.Empty);
                            }

                        }
                        if (getType.ToLower() != "getdata" && getType.ToLower() != "get")
                        {
                            value = string.Empty;
                        }
                    }
                    // Values are normalised: commas are dropped, empty becomes '0', and a trailing
                    // '%' divides by 100, so '12.5%' becomes '0.125'. Anything still not a number
                    // becomes '0'.
                    value = value.Replace(",", string.Empty);
                    if (value.Length < 1)
                    {
                        value = "0";
                    }
                    double tmpValue = 0.0;
                    if (value.EndsWith("%"))
                    {
                        value = value.Replace("%", String.Empty);
                        if (double.TryParse(value, out tmpValue))
                        {
                            value = (tmpValue / 100).ToString();
                        }
                        else
                        {
                            value = "0";
                        }
                    }

                    if (!double.TryParse(value, out tmpValue))
                    {
                        value = "0";
                    }

                    // Negative values are wrapped in parentheses so the surrounding operators stay
                    // valid: with value '-5', 'a-get(...)' becomes 'a-(-5)'. Keys are lowercased
                    // to match the lowercased formula.
                    if (value.StartsWith("-"))
                    {
                        formula = formula.Replace(keyValue.Key.ToLower(), string.Format("({0})", value));
                    }
                    else
                    {
                        formula = formula.Replace(keyValue.Key.ToLower(), value);
                    }

                    // Only the first value per key is kept for this page instance.
                    if (!dicGetdata_Get_FormulaValue.ContainsKey(keyValue.Key))
                    {
                        dicGetdata_Get_FormulaValue.Add(keyValue.Key, value);
                    }

                }
            }
            try
            {
                // A leading '+', '*' or '/' left after substitution is dropped, so '+12' returns
                // '12'. Both branches return the formula; only the operator branch also removes
                // commas, so '1,2/3' becomes '12/3'.
                if (formula.StartsWith("+") || formula.StartsWith("*") || formula.StartsWith("/"))
                {
                    formula = formula.Substring(1, formula.Length - 1);
                }
                if (formula.IndexOf("+") >= 0 || formula.IndexOf("-") >= 0 || formula.IndexOf("*") >= 0 || formula.IndexOf("/") >= 0)
                {
                    formula = formula.Replace(",", string.Empty);//这里是为了解决公式中出现1,2/3的错误
                    value = formula;
                }
                else
                {
                    value = formula;
                }
            }
            catch (Exception)
            {
                value = string.Empty;
            }
            return value;
        }
        /// <summary>
        /// 解析公式【转换成值并存储到本地】
        /// 并返回值
        /// </summary>
        /// <param name="formula">公式</param>
        /// <returns>值</returns>
        private string GetFormulaResult(FormulaTypeFlag _FormulaTypeFlag, string orientFormula)
        {
            // Handles date formulas only. The name before '(' selects the login date's year,
            // month, day or short date, each prefixed with '{ufo}$T', or the weekday name. The
            // call 'name()' or 'name("")' is replaced by that value, then quotes and '+' are
            // removed. Example: 'tmonth()' with login month 7 gives '{ufo}$T7'. Other names and
            // other formula types return an empty string.
            string value = string.Empty;
            string titleString = string.Empty;
            if (_FormulaTypeFlag == FormulaTypeFlag.DateFormula)
            {
                int index = orientFormula.IndexOf("(");
                titleString = orientFormula.Substring(0, index);
                switch (titleString.ToLower())
                {
                    case "tyear":
                        value = "{ufo}$T" + CurrentUser.LoginDate.Year.ToString();
                        break;
                    case "tmonth":
                        value = "{ufo}$T" + CurrentUser.LoginDate.Month.ToString();
                        break;
                    case "tday":
                        value = "{ufo}$T" + CurrentUser.LoginDate.Day.ToString();
                        break;
                    case "tdate":
                        value = "{ufo}$T" + CurrentUser.LoginDate.ToShortDateString();
                        break;
                    case "tweek":
                        // DayOfWeek formatted with 'd' gives 0 for Sunday through 6 for Saturday,
                        // which indexes this list starting with Sunday's name; this value gets no
                        // '{ufo}$T' prefix.
                        value = new List<string>() { 
                        "星期日", "星期一", "星期二",
                        "星期三", "星期四", "星期五", "星期六"
                    }[Convert.ToInt32(CurrentUser.LoginDate.DayOfWeek.ToString("d"))].ToString();
                        break;
                }
            }
            if (value.Length > 0)
            {
                value = orientFormula.Replace(titleString + "()", value).Replace(titleString + "(\"\")", value).Replace("\"", string.Empty);
                //为处理日期公式错误，进行替换
                value = value.Replace("+", string.Empty);

            }
            return value;
        }
        /// <summary>
        /// 获取指标数据公式的值
        /// </summary>
        /// <param name="list">公式</param>
        /// <returns>值</returns>
        private Dictionary<string, string> GetDateData(List<string> list)
        {
            // Maps each distinct date formula to its GetFormulaResult value; a repeated formula is
            // evaluated only once.
            Dictionary<string, string> valuesDict = new Dictionary<string, string>();
            foreach (string formula in list)
            {
                if (!valuesDict.ContainsKey(formula))
                {
                    valuesDict.Add(formula, this.GetFormulaResult(FormulaTypeFlag.DateFormula, formula));
                }
            }
            return valuesDict;
        }
        /// <summary>
        /// 从xmlString中解析相应的对象并放入到容器中待计算用
        /// </summary>
        /// <param name="formulasDTOList">正向公式容器</param>
        /// <param name="typeFlag">公式类型</param>
        /// <returns>公式容器处理结果 正向公式和值得映射</returns>
        public Dictionary<int, Dictionary<string, string>> GetUIFormulaResult(List<ReportTemplateFormulasDTO> formulasDTOList, FormulaTypeFlag typeFlag, List<ReportKeyWordsDataDTO> keywordsList)
        {
            // Parses each definition's lowercased XML and collects the formulatext of every child
            // under sheet nodes whose type equals typeFlag. FilterFormula then strips quotes where
            // the type calls for it, and the handler for that type resolves the collection. The
            // result is keyed by sheet, and a sheet already present keeps its first map.
            // Definitions that fail to parse are skipped.
            List<string> formulaCollection = new List<string>();
            string orientFormula = string.Empty;
            string formula = string.Empty;
            Dictionary<string, string> result = new Dictionary<string, string>();
            Dictionary<int, Dictionary<string, string>> retDict = new Dictionary<int, Dictionary<string, string>>();
            foreach (ReportTemplateFormulasDTO formulasDTO in formulasDTOList)
            {
                orientFormula = formulasDTO.FormulaText.ToLower();
                try
                {

                    XmlDocument _xmlDoc = new XmlDocument();
                    _xmlDoc.LoadXml(orientFormula);
                    XmlElement _xmlElement = _xmlDoc.DocumentElement;
                    if (_xmlElement.ChildNodes.Count > 0 && _xmlElement.ChildNodes[0].Name.ToLower() == "sheet")
                    {
                        foreach (XmlNode subnode in _xmlElement.ChildNodes[0])
                        {
                            // The type attribute must equal the enum member name in lower case,
                            // such as 'dateformula' for DateFormula.
                            if (subnode.Attributes["type"] != null && subnode.Attributes["type"].Value.ToLower().Trim() == typeFlag.ToString().ToLower())
                            {
                                foreach (XmlNode subnodetmp in subnode.ChildNodes)
                                {
                                    if (subnodetmp.Attributes["formulatext"] != null && subnodetmp.Attributes["formulatext"].ToString().Length > 0)
                                    {
                                        //formulatext的值有可能是有""的引用值，在解析公式中将格式化公式中的""去掉
                                        formula = subnodetmp.Attributes["formulatext"].Value;
                                        formula = FilterFormula(formula, typeFlag);
                                        formulaCollection.Add(formula);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                // formulaCollection is declared outside the loop, so with several definitions each
                // sheet's map also covers formulas collected for earlier sheets; CalcReport passes
                // a single definition.
                if (formulaCollection.Count > 0)
                {
                    result = new Dictionary<string, string>();
                    if (typeFlag == FormulaTypeFlag.DateFormula)
                    {
                        result = GetDateData(formulaCollection);
                    }
                    if (typeFlag == FormulaTypeFlag.KeyWordsFormula)
                    {
                        result = GetKeyWordsData(formulaCollection, formulasDTO.TemplateID, keywordsList);
                    }
                    if (typeFlag == FormulaTypeFlag.AssistFormula)
                    {
                        result = GetAssistData(formulaCollection, formulasDTO.TemplateID, keywordsList);
                    }
                    if (!retDict.ContainsKey(formulasDTO.Sheet))
                    {
                        retDict.Add(formulasDTO.Sheet, result);
                    }
                }
            }
            return retDict;
        }
        /// <summary>
        /// 去掉键值公式和指标公式中的引用值""
        /// </summary>
        /// <param name="formula">公式</param>
        /// <param name="flag">公式类型</param>
        /// <returns>过滤后的公式</returns>
        private string FilterFormula(string formula, FormulaTypeFlag flag)
        {
            // Removes double quotes for match, detail, date and key-word formulas; any other type,
            // including AssistFormula, keeps its quotes.
            string retStr = formula;
            switch (flag)
            {
                case FormulaTypeFlag.MatchFormula:
                    retStr = formula.Replace("\"", string.Empty);
                    break;
                case FormulaTypeFlag.TDDDetailFormula:
                    retStr = formula.Replace("\"", string.Empty);
                    break;
                case FormulaTypeFlag.DateFormula:
                    retStr = formula.Replace("\"", string.Empty);
                    break;
                case FormulaTypeFlag.KeyWordsFormula:
                    retStr = formula.Replace("\"", string.Empty);
                    break;
                default:
                    break;
            }

            return retStr;
        }
        /// <summary>
        /// 取查询条件数据
        /// </summary>
        /// <param name="list">公式列表</param>
        /// <param name="pageId">模板的id</param>
        /// <returns>查询条件数据</returns>
        private Dictionary<string, string> GetKeyWordsData(List<string> list, string pageId, List<ReportKeyWordsDataDTO> keywordsList)
        {
            // First fills a value for each key-word function from system data: the company name
            // from the account table's first row, the account code, login year, current period,
            // login day, begin and end dates, query values, posting state and login user.
            // GetKeyFormulaValue then overrides company, month, posting and year from the report's
            // key words where present. Keys are lowercase calls such as 'queryamonth()', matching
            // the lowercased formula text.
            Dictionary<string, string> valuesDict = new Dictionary<string, string>();
            string companyName = string.Empty;
            Ufida.T.EAP.Data.UFTable myFProClassTable = _IAccount.GetModifyAccount();
            if (myFProClassTable.DataTable != null && myFProClassTable.DataTable.Rows.Count > 0)
            {
                companyName = myFProClassTable.DataTable.Rows[0]["CompanyName"].ToString();
                myFProClassTable.Clear();
            }
            valuesDict.Add("querycom()", companyName);
            valuesDict.Add("querycomcode()", CurrentUser.Account);
            Ufida.T.SM.PeriodSetting.DTO.PeriodDTO currentPeriod = periodService.GetPeriodInfo(CurrentUser.LoginDate);
            valuesDict.Add("queryayear()", CurrentUser.LoginDate.Year.ToString());
            valuesDict.Add("queryamonth()", periodService.GetPeriod(CurrentUser.LoginDate).ToString());
            valuesDict.Add("getcurday()", CurrentUser.LoginDate.Day.ToString());
            Tuple<string, string> retTu = getQueryBeginEndDate(keywordsList);
            valuesDict.Add("begindate()", retTu.Item1);
            valuesDict.Add("enddate()", retTu.Item2);
            foreach (string formula in list)
            {
                // Only formulas containing 'queryvalue' are passed on, and getQueryValue adds
                // their values to the same dictionary.
                if (formula.IndexOf("queryvalue") > -1)
                {
                    this.getQueryValue(formula, valuesDict);
                }
            }
            valuesDict.Add("queryposting()", GetResourceName("FP0024"));
            valuesDict.Add("loginuser()", CurrentUser.PersonName);
            string strRetValue = string.Empty;
            Dictionary<string, string> formulaDict = new Dictionary<string, string>();
            // Each key is copied unchanged unless GetKeyFormulaValue returns a non-empty override.
            foreach (KeyValuePair<string, string> dic in valuesDict)
            {
                strRetValue = GetKeyFormulaValue(dic.Key, keywordsList);
                if (!formulaDict.ContainsKey(dic.Key))
                {
                    formulaDict.Add(dic.Key, dic.Value);
                }
                if (strRetValue.Length > 0)
                {
                    formulaDict[dic.Key] = strRetValue;
                }
            }
            int periodInfoValue = 0;
            // queryaday() is added only when the month parses as an integer and the period lookup
            // for that year and month returns 0. Its value is then the day of that period's end
            // date. Example: a period ending on its 28th day gives '28'.
            if (int.TryParse(formulaDict["queryamonth()"], out periodInfoValue) && periodService.GetPeriodInfo(int.Parse(formulaDict["queryayear()"]), int.Parse(formulaDict["queryamonth()"]), out currentPeriod) == 0)
            {
                formulaDict["queryaday()"] = currentPeriod.EndDate.Day.ToString();
            }
            return formulaDict;
        }

        /// <summary>
        /// 专门用于往辅助公式中替换查询条件的内容(tog、matchcell等)
        /// </summary>
        /// <param name="formula">需要替换的公式 </param>
        /// <param name="keywordsList">关键字数据</param>
        /// <returns>公式中存储的替换值</returns>
        private string GetKeyFormulaValue(string formula, List<ReportKeyWordsDataDTO> keywordsList)
        {
            // Cuts the key down to the name before '(' and returns the matching key-word value:
            // querycom from KeyDeptName, queryamonth from KeyMonth and queryayear from KeyYear.
            // queryposting comes from KeyProof, where 'n' and 'y' in any case map to the resource
            // texts FP0024 and FP0023, and other values pass through. A missing key word gives an
            // empty string, meaning no override.
            string result = string.Empty;
            int index = 0;
            index = formula.IndexOf("(");
            formula = formula.Substring(0, index);
            if (formula == "querycom")
            {
                foreach (ReportKeyWordsDataDTO data in keywordsList)
                {
                    if (data.KeyName.ToLower() == "keydeptname")
                    {
                        result = data.KeyValue;
                        break;
                    }
                }
            }
            if (formula == "queryamonth")
            {
                foreach (ReportKeyWordsDataDTO data in keywordsList)
                {
                    if (data.KeyName.ToLower() == "keymonth")
                    {
                        result = data.KeyValue;
                        break;
                    }
                }
            }
            if (formula == "queryposting")
            {
                foreach (ReportKeyWordsDataDTO data in keywordsList)
                {
                    if (data.KeyName.ToLower() == "keyproof")
                    {
                        if (data.KeyValue.ToLower() == "n")
                        {
                            result = GetResourceName("FP0024");
                        }
                        else if (data.KeyValue.ToLower() == "y")
                        {
                            result = GetResourceName("FP0023");
                        }
                        else
                        {
                            result = data.KeyValue;
                        }
                        break;
                    }
                }
            }
            if (formula == "queryayear")
            {
                foreach (ReportKeyWordsDataDTO data in keywordsList)
                {
                    if (data.KeyName.ToLower() == "keyyear")
                    {
                        result = data.KeyValue;
                        break;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// 取操作员的状态
        /// </summary>
        private void GetAccountState()
        {
            // Stores the current account type for HasExitRight's early return.
            this.accountType = PageCommon.GetAccountType();
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <returns>页面加载上下文</returns>
        [AjaxMethod()]
        public PageLoadContext btnExecute_Click()
        {
            // AjaxPro entry point: ProcessPostData runs the overload below with a PageLoadContext,
            // whose Data that overload sets to the registered scripts.
            return this.ProcessPostData(
                (ctx) =>
                {
                    this.btnExecute_Click(ctx);
                }
             );
        }
        /// <summary>
        /// Starts the next step of the run. It saves the next allids and infoId in session and
        /// marks the query with from=session so InitParameter reads them from there. It then
        /// redirects the browser to this page with urlquery, after removing
        /// 'method=btnExecute_Click&amp;' and JavaScript-string-encoding the query.
        /// </summary>
        protected void btnExecute_Click(PageLoadContext ctx)
        {
            // Puts the current user's session id into the logical call context under the name
            // 'c_u_i_d'.
            System.Runtime.Remoting.Messaging.CallContext.SetData("c_u_i_d", Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.SessionID);
            Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["allids"] = GetParamValue(urlquery, "allids");
            Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["infoId"] = GetParamValue(urlquery, "infoId");
            if (!urlquery.Contains("&from=session"))
            {
                urlquery += "&from=session";
            }
            string strScript = "window.location.href='/tplus/TUFO/FormReport/SearchCreate_Step2_Hander.aspx" + HttpUtility.JavaScriptStringEncode(urlquery.Replace("method=btnExecute_Click&", "")) + "';";
            this.ClientScript.RegisterStartupScript(GetType(), String.Empty, strScript);
            ctx.Data = Page.ClientScript.Scripts;
        }

        /// <summary>
        /// Returns the text after 'key=' up to the next '&amp;'. Example: in
        /// '?a=1&amp;allids=x,y&amp;succ=2' with key 'allids', beginPos points just after '=' and
        /// endPos at the character before '&amp;', so the result is 'x,y'. A key that does not
        /// occur gives an empty string. The key is matched as a plain substring, not as a whole
        /// parameter name.
        /// </summary>
        private string GetParamValue(string url, string key)
        {
            if (url.IndexOf(key) == -1)
            {
                return string.Empty;
            }
            int beginPos = url.IndexOf(key) + key.Length + 1;
            int endPos = url.IndexOf("&", beginPos) - 1;
            if (endPos == -1)
            {
                endPos = url.Length;
            }
            return url.Substring(beginPos, endPos - beginPos + 1);
        }
        #endregion


        #region 涉及的推送服务...
        /// <summary>
        /// 判断报表中是否有相同参数【参数为空不进行比较,如果2个参数中在其他地方都不为空，那么判断的时候也会按照＋的关系处理】
        /// 涉及到报表生成的时候检验。
        /// </summary>
        /// <param name="templateId">模板ID</param>
        /// <param name="sessionId">传递过来的为了存储到前台的session</param>
        /// <returns>true/false</returns>
        [AjaxMethod()]
        public string HasSameReport(string templateId, string sessionId)
        {
            // Loads the key words saved in session under sessionId, starting from an empty list
            // when none are there, and completes them with SetKeyList. It drops KeyProof in any
            // case and asks the report service whether a report with the same template and key
            // values exists. It returns the name built from the remaining key words when one does,
            // otherwise the string 'false'.
            string result = "false";
            List<ReportKeyWordsDataDTO> keyList = new List<ReportKeyWordsDataDTO>();
            if (TPContext.Current.Session[sessionId] != null)
            {
                keyList = (List<ReportKeyWordsDataDTO>)TPContext.Current.Session[sessionId];
            }
            this.SetKeyList(keyList, templateId);
            List<ReportKeyWordsDataDTO> tmpKeyList = new List<ReportKeyWordsDataDTO>();
            foreach (ReportKeyWordsDataDTO item in keyList)
            {
                if (string.Compare(item.KeyName, "KeyProof", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    continue;
                }
                tmpKeyList.Add(item);
            }
            if (_IReportInterface.HasSameReport(templateId, tmpKeyList))
            {
                result = FormReportCommon.CreateKeyReportName(tmpKeyList);
            }
            return result;
        }


        [AjaxMethod()]
        public string GetSameReportId(string templateId, string sessionId)
        {
            // Prepares the key words the same way as HasSameReport, then searches stored reports
            // of this template with the key query from CreateKeyQueryContainEmpty. It returns the
            // first report id, or an empty string. Key names must be unique because they become
            // dictionary keys; an invalid template id returns empty.
            List<ReportKeyWordsDataDTO> keyList = new List<ReportKeyWordsDataDTO>();
            if (TPContext.Current.Session[sessionId] != null)
            {
                keyList = (List<ReportKeyWordsDataDTO>)TPContext.Current.Session[sessionId];
            }
            this.SetKeyList(keyList, templateId);
            List<ReportKeyWordsDataDTO> tmpKeyList = new List<ReportKeyWordsDataDTO>();
            foreach (ReportKeyWordsDataDTO item in keyList)
            {
                if (string.Compare(item.KeyName, "KeyProof", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    continue;
                }
                tmpKeyList.Add(item);
            }
            string sameReportId = string.Empty;
            Dictionary<string, ReportKeyWordsDataDTO> KeyWordsDataDict = new Dictionary<string, ReportKeyWordsDataDTO>();
            foreach (ReportKeyWordsDataDTO keyWordData in tmpKeyList)
            {
                KeyWordsDataDict.Add(keyWordData.KeyName, keyWordData);
            }

            if (!PageCommon.IsGuidValidate(templateId))
            {
                return sameReportId;
            }
            ReportTemplateBasicDTO templateBaseData = this.templateService.GetTemplateBasicByID(templateId);
            // SetSubSys makes CurrentSubSys match the template's subsystem before it is passed to
            // the search.
            SetSubSys(templateBaseData.SubSysId);
            string where = "TemplateId='" + templateId + "'";
            string keyList2 = _IReportInterface.CreateKeyQueryContainEmpty(KeyWordsDataDict);
            List<ReportBasicDTO> reportBasicDTOList = _IReportInterface.GetReportBasicByWhere(where, keyList2, CurrentSubSys);
            if (reportBasicDTOList.Count > 0)
            {
                sameReportId = reportBasicDTOList[0].ReportID;
            }
            return sameReportId;
        }

        /// <summary>
        /// 获取报表ID
        /// </summary>
        /// <returns>报表ID</returns>
        [AjaxMethod()]
        public string GetReportId()
        {
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }
            return _IReportInterface.GetReportId().ToString();
        }
        /// <summary>
        /// 判断是否有编辑权限
        /// </summary>
        /// <returns>true/false</returns>
        [AjaxMethod()]
        public bool HasExitRight(string templateId, string reportId, string operateType)
        {
            // Decides edit permission by looking for a button named edit, in any case, among the
            // buttons of a menu code. For report data, the account type SIGMAACCOUNT returns true
            // at once. Otherwise the code comes from the template, or from the report's template
            // with this page's templateId as fallback; errors or missing ids return false. For
            // templates the code is FIR01, prefixed by the subsystem unless it is TUFO.
            string buttionAuthority = string.Empty;
            if (string.Compare(operateType, OperatorType.ReportData.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                this.GetAccountState();
                if (accountType == AccountType.SIGMAACCOUNT)
                {
                    return true;
                }
                try
                {
                    if (templateId.Length > 0)
                    {
                        if (PageCommon.IsGuidValidate(templateId))
                        {
                            buttionAuthority = templateService.GetTemplateBasicByID(templateId).MenuCode;
                        }
                    }
                    else if (reportId.Length > 0)
                    {
                        //根据reportID得到templateId
                        ReportBasicDTO tmpReportDTO = _IReportInterface.GetReportBasicByID(reportId);
                        ReportTemplateBasicDTO templatebasicDTO = new ReportTemplateBasicDTO();
                        if (PageCommon.IsGuidValidate(tmpReportDTO.TemplateId))
                        {
                            templatebasicDTO = templateService.GetTemplateBasicByID(tmpReportDTO.TemplateId);
                        }
                        else if (PageCommon.IsGuidValidate(this.templateId))
                        {
                            templatebasicDTO = templateService.GetTemplateBasicByID(this.templateId);
                        }
                        buttionAuthority = templatebasicDTO.MenuCode;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            if (string.Compare(operateType, OperatorType.ReportTemplate.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (PageCommon.IsGuidValidate(templateId))
                {
                    ReportTemplateBasicDTO templateDTO = new ReportTemplateBasicDTO();
                    templateDTO = templateService.GetTemplateBasicByID(templateId);
                    this.SetSubSys(templateDTO.SubSysId);
                    base.CurrentOperatorType = OperatorType.ReportTemplate;
                    if (base.CurrentSubSys == ReportSubSysDTO.TUFO)
                    {
                        buttionAuthority = "FIR01";
                    }
                    else
                    {
                        buttionAuthority = base.CurrentSubSys + "FIR01";
                    }
                }
            }
            List<Ufida.T.EAP.SystemObject.ToolButtonInfo> menus = _IOperationService.GetButtons(buttionAuthority, 1, false) as List<Ufida.T.EAP.SystemObject.ToolButtonInfo>;
            foreach (Ufida.T.EAP.SystemObject.ToolButtonInfo item in menus)
            {
                if (string.Compare(item.Name, "edit", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断报表是否存在
        /// </summary>
        /// <param name="reportId">报表Id</param>
        /// <returns>true/false</returns>
        [AjaxMethod()]
        public bool ExistReport(string reportId, string currentOperate)
        {
            // A report exists when its basic record has a non-empty name, and a template when its
            // basic record's name is non-empty; any other operate value returns false.
            bool result = false;
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }
            if (string.Compare(currentOperate, OperatorType.ReportData.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                ReportBasicDTO basicDTO = _IReportInterface.GetReportBasicByID(reportId);
                if (basicDTO != null && basicDTO.ReportName.Length > 0)
                {
                    result = true;
                }
            }
            else if (string.Compare(currentOperate, OperatorType.ReportTemplate.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (templateService.GetTemplateBasicByID(reportId).Name.Length > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取上送sessionId的报表数据，并保存
        /// </summary>
        /// <param name="reportId">报表Id</param>
        /// <returns>true/false</returns>
        [AjaxMethod()]
        public bool UpdateReportData(string reportId, object dataSource, int cols, int rows, int curSheet, string sheetName, string updateId)
        {
            // Persists what Upload staged in session; all four staged objects must be present, or
            // false is returned. The report is created when no stored record has the staged
            // ReportID and updated otherwise, and the cell data is then written through
            // FormReportCommon. Formula values saved by CalcReport and GetAssistData are stored
            // for the sheet, and the staging entries are removed at the end.
            ReportBasicDTO reportBasicDTO = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] as ReportBasicDTO;
            ReportFormatDTO reportFormatDTO = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] as ReportFormatDTO;
            List<ReportDataDTO> reportDataDTOList = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["_saveTUFOData_d_dataList"] as List<ReportDataDTO>;
            List<ReportKeyWordsDataDTO> reportKeyWordsDataDTOList = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] as List<ReportKeyWordsDataDTO>;
            if (reportBasicDTO == null || reportFormatDTO == null || reportDataDTOList == null || reportKeyWordsDataDTOList == null)
            {
                return false;
            }
            IReportInterface reportService = ServiceFactory.getService() as IReportInterface;
            bool result = false;
            ReportBasicDTO reportDBBasicDTO = null;
            //报表为空或已被删除时根据页面ID进行查找
            if (reportBasicDTO != null && !string.IsNullOrEmpty(reportBasicDTO.ReportID))
            {
                reportDBBasicDTO = reportService.GetReportBasicByID(reportBasicDTO.ReportID);
            }

            if (reportDBBasicDTO == null || string.IsNullOrEmpty(reportDBBasicDTO.ReportID))
            {
                result = reportService.CreateReport(reportBasicDTO, reportFormatDTO, reportDataDTOList, reportKeyWordsDataDTOList, reportBasicDTO.ReportFlag);//最后一个参数不要来自前台，应该使用后台一开始就设置好的，不能变
            }
            else
            {
                result = reportService.UpdateReport(reportBasicDTO, reportFormatDTO, reportDataDTOList, reportKeyWordsDataDTOList);
            }
            if (result)//REPDATATYPE所以不需要将数据存储到ReportBodyData中去
            {
                result = new FormReportCommon().UpdateReportData(reportId, dataSource, cols, rows, curSheet, sheetName, updateId);
            }

            #region 保存指标公式的值
            // The formula-value session entries were written under the template id that CalcReport
            // received, so they are found only when this report's template id is that same id.
            string templateId = GetTemplateIdByReportId(reportId);
            Dictionary<string, string> dicFormulaValue = new Dictionary<string, string>();
            Dictionary<string, string> dicFormulaValueGetdata_Get = new Dictionary<string, string>();
            if (TPContext.Current.Session[templateId + "_DetailFormulaValueList"] != null || TPContext.Current.Session[templateId + "_DetailGetdata_Get_FormulaValueList"] != null)
            {

                if (TPContext.Current.Session[templateId + "_DetailFormulaValueList"] != null)
                {
                    dicFormulaValue = (Dictionary<string, string>)TPContext.Current.Session[templateId + "_DetailFormulaValueList"];
                }
                if (TPContext.Current.Session[templateId + "_DetailGetdata_Get_FormulaValueList"] != null)
                {
                    dicFormulaValueGetdata_Get = (Dictionary<string, string>)TPContext.Current.Session[templateId + "_DetailGetdata_Get_FormulaValueList"];
                }
                StringBuilder xmlResult = new StringBuilder();
                xmlResult.Append("<ReportModel>").Append("\r\n");
                xmlResult.Append("<Sheet Index=\"" + curSheet + "\" >\r\n");

                // Each value is rounded to two decimals and written in '0.00' form: '3.14159'
                // becomes '3.14', and an empty value becomes '0.00'. Entries from both
                // dictionaries go into one Sheet element for curSheet.
                double tmpResultValue = 0.0;
                foreach (KeyValuePair<string, string> tmpValue in dicFormulaValue)
                {
                    xmlResult.Append("<FormulaValue Formula=\"" + System.Web.HttpUtility.HtmlEncode(tmpValue.Key) + "\" >");
                    tmpResultValue = 0.0;
                    if (tmpValue.Value != string.Empty)
                    {
                        tmpResultValue = Math.Round(double.Parse(tmpValue.Value), 2);
                    }
                    xmlResult.Append(tmpResultValue.ToString("0.00"));
                    xmlResult.Append("</FormulaValue>").Append("\r\n");
                }

                foreach (KeyValuePair<string, string> tmpValue in dicFormulaValueGetdata_Get)
                {
                    xmlResult.Append("<FormulaValue Formula=\"" + System.Web.HttpUtility.HtmlEncode(tmpValue.Key) + "\" >");
                    tmpResultValue = 0.0;
                    if (tmpValue.Value != string.Empty)
                    {
                        tmpResultValue = Math.Round(double.Parse(tmpValue.Value), 2);
                    }
                    xmlResult.Append(tmpResultValue.ToString("0.00"));
                    xmlResult.Append("</FormulaValue>").Append("\r\n");
                }


                xmlResult.Append("</Sheet>");
                xmlResult.Append("</ReportModel>");
                string valueXML = xmlResult.ToString();
                // The formula-value save is combined with the earlier result, so a failure in
                // either makes the method return false.
                result = (ServiceFactory.getService() as IReportFormulaValue).UpdateReportFormulaValue(reportId, templateId, valueXML, curSheet) && result;
            }
            #endregion

            #region 清理掉本地对报表的存储缓存，因为自动化会一下去切换多个对象，如果不删掉，是会保存错误的报表数据的
            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportBasicDTO");
            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFormatDTO");
            TPContext.Current.Session.Remove("_saveTUFOData_d_dataList");
            TPContext.Current.Session.Remove("_saveTUFOData_d_keyWordsDataList");
            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFlag");
            #endregion


            return result;
        }

        [AjaxMethod()]
        public bool HasCheck(string reportId)
        {
            // True when the report's template defines at least one check formula.
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }
            ReportBasicDTO reportBasicDTO = _IReportInterface.GetReportBasicByID(reportId);
            if (templateService.GetReportCheckFormula(reportBasicDTO.TemplateId).Count > 0)
            {
                return true;
            }
            return false;
        }
        [AjaxMethod()]
        public string CheckReport(string reportId)
        {
            // Joins the service's check messages, each followed by CR LF and ';', then drops only
            // the final ';'. Example: messages 'a' and 'b' give 'a\r\n;b\r\n', and no messages
            // give an empty string.
            StringBuilder checkMessage = new StringBuilder();
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }
            foreach (string message in _IReportInterface.CheckReportData(reportId))
            {
                checkMessage.Append(message).Append("\r\n" + ";");
            }
            string returnMessage = string.Empty;
            returnMessage = checkMessage.ToString();
            if (returnMessage.EndsWith(";"))
            {
                returnMessage = returnMessage.Substring(0, returnMessage.Length - 1);
            }
            return returnMessage;
        }
        [AjaxMethod()]
        public string GetTemplateIdByReportId(string reportId)
        {
            // Returns an empty string when no report with that id is found.
            ReportBasicDTO reportBasicDTO = _IReportInterface.GetReportBasicByID(reportId);
            if (reportBasicDTO != null)
            {
                return reportBasicDTO.TemplateId;
            }

            return string.Empty;
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="BillData"></param>
        /// <param name="OperatorType"></param>
        /// <returns></returns>
        [AjaxMethod()]
        public bool Upload(string BillData, string OperatorType, string reportName, string templateId, string reportId, string currentSubSysId, string sessionId, string action)
        {
            // Decodes the Base64 cell data and stages it. Rows, columns, sheet and the optional
            // year, month and department overrides come from request parameters, not from the
            // method arguments. For reportdata, the key words saved under sessionId are adjusted
            // and UpdateReport (action modify) or CreateReport stages the report. For
            // reporttemplate, ProcessTemplate stages the template. UpdateReportData persists the
            // staged report later, and the method returns true whenever it completes.
            ServiceFactory.getService();
            IReportInterface _IReportIntergace = ServiceFactory.getService() as IReportInterface;
            // Input that is not valid Base64 throws FormatException here, before anything is
            // staged.
            byte[] bt = Convert.FromBase64String(BillData);

            this.importFlag = HttpGetter.GetString("importFlag");
            Rows = HttpGetter.GetInt("rows");
            Cols = HttpGetter.GetInt("cols");
            curSheet = HttpGetter.GetInt("curSheet");
            //增加query分页的支持
            string currentYear = HttpGetter.GetString("year");
            string currentMonth = HttpGetter.GetString("month");
            string currentDeptname = HttpGetter.GetString("deptname");

            string updateId = HttpGetter.GetString("updateId");

            if (OperatorType.ToLower() == "reportdata")//报表结构保存代码，报表数据另计
            {
                HttpGetter.GetString("action");
                List<ReportKeyWordsDataDTO> keyWordsDataList = new List<ReportKeyWordsDataDTO>();
                if (TPContext.Current.Session[sessionId] != null)
                {
                    keyWordsDataList = (List<ReportKeyWordsDataDTO>)TPContext.Current.Session[sessionId];
                }
                this.SetKeyList(keyWordsDataList, reportId);
                foreach (ReportKeyWordsDataDTO keyWordsData in keyWordsDataList)
                {
                    // Non-empty request values override the matching key words; empty values leave
                    // the saved ones in place.
                    if (string.Compare(keyWordsData.KeyName, "keyyear", StringComparison.OrdinalIgnoreCase) == 0 && currentYear.Length > 0)
                    {
                        keyWordsData.KeyValue = currentYear;
                    }
                    if (string.Compare(keyWordsData.KeyName, "keymonth", StringComparison.OrdinalIgnoreCase) == 0 && currentMonth.Length > 0)
                    {
                        keyWordsData.KeyValue = currentMonth;
                    }
                    if (string.Compare(keyWordsData.KeyName, "KeyDeptName", StringComparison.OrdinalIgnoreCase) == 0 && currentDeptname.Length > 0)
                    {
                        keyWordsData.KeyValue = currentDeptname;
                    }
                }
                // When modifying, the template id is taken from the existing report instead of
                // from the argument.
                if (string.Compare(action, "modify", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    templateId = _IReportIntergace.GetReportBasicByID(reportId).TemplateId;
                }
                // updateId falls back to the report id when the request carries none.
                if (updateId.Length < 1)
                {
                    updateId = reportId;
                }
                if (string.Compare(action, "modify", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.UpdateReport(reportId, updateId, bt, keyWordsDataList);
                }
                else
                {
                    this.CreateReport(reportId, templateId, reportName, updateId, keyWordsDataList, bt);
                }
            }
            else if (OperatorType.ToLower() == "reporttemplate")
            {
                this.ProcessTemplate(templateId, sessionId, bt);
            }
            return true;
        }

        /// <summary>
        /// Stages a template save in session: the basic record stamped with updateID, login date
        /// and person, plus one empty formula entry and one model entry with the request's Rows and
        /// Cols per sheet. The uploaded bytes go into both template data arrays. An operation log
        /// entry is then written; no template service save call is made here.
        /// </summary>
        private void ProcessTemplate(string templateId, string updateID, byte[] bt)
        {
            ServiceFactory.getService();
            Ufida.T.SM.CommonInterface.IOperationLogService orLogService = ServiceFactory.getService() as Ufida.T.SM.CommonInterface.IOperationLogService;

            string templateId2 = templateId;
            ReportTemplateFormulasDTO formulasDTO = new ReportTemplateFormulasDTO();
            List<ReportTemplateFormulasDTO> formulasDTOList = new List<ReportTemplateFormulasDTO>();
            ReportTemplateModelDTO modelDTO = new ReportTemplateModelDTO();
            List<ReportTemplateModelDTO> modelDTOList = new List<ReportTemplateModelDTO>();

            ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
            new FormReportCommon();
            ReportTemplateBasicDTO templateDTO = templateService.GetTemplateBasicByID(templateId2);
            templateDTO.UpdateID = updateID;
            templateDTO.UpdateDate = CurrentUser.LoginDate;
            templateDTO.Updater = CurrentUser.PersonName;
            string modelData = string.Empty;
            string formulaText = string.Empty;
            // curSheet is reset and reused as the loop counter, overwriting the value Upload read
            // from the request.
            curSheet = 0;
            while (curSheet < totalSheet)
            {
                formulaText = string.Empty;
                formulasDTO = new ReportTemplateFormulasDTO();
                formulasDTO.FormulaText = formulaText;
                formulasDTO.TemplateID = templateId2;
                formulasDTO.Sheet = curSheet;
                formulasDTO.UpdateID = updateID;
                formulasDTO.SheetName = string.Empty;
                formulasDTOList.Add(formulasDTO);

                modelData = string.Empty;
                modelDTO = new ReportTemplateModelDTO();
                modelDTO.Rows = Rows;
                modelDTO.Cols = Cols;
                modelDTO.Sheet = curSheet;
                modelDTO.TemplateStyle = modelData;
                modelDTO.TemplateID = templateId2;
                modelDTO.UpdateID = updateID;
                modelDTO.SheetName = string.Empty;
                modelDTOList.Add(modelDTO);
                curSheet++;
            }
            ReportTemplateFormatDTO templateFormatDTO = new ReportTemplateFormatDTO();
            templateFormatDTO.TemplateID = templateId2;
            templateFormatDTO.TemplateData = bt;
            templateFormatDTO.TemplateBilloneData = bt;
            templateFormatDTO.UpdateID = updateID;
            //保存结果到本地缓存
            TPContext.Current.Session["_saveTUFOData_basicDTO"] = templateDTO;
            TPContext.Current.Session["_saveTUFOData_ReportTemplateFormatDTO"] = templateFormatDTO;
            TPContext.Current.Session["_saveTUFOData_formulaList"] = formulasDTOList;
            TPContext.Current.Session["_saveTUFOData_modelList"] = modelDTOList;

            orLogService.AddLog(Ufida.T.EAP.CommonDTO.BringType.T_UFO, "FIR01", "Edit", "修改T-UFO模板" + templateDTO.Code, Ufida.T.EAP.CommonDTO.Status.TRUE, templateDTO.MenuCode, "修改T-UFO模板" + templateDTO.Name);
        }

        /// <summary>
        /// Stages a new report in session for UpdateReportData: the basic record, one empty data
        /// entry per sheet, the uploaded format bytes, and key words stamped with the report id and
        /// the SYSTEM type. Any exception is swallowed before the session writes, so this call then
        /// stages nothing.
        /// </summary>
        private void CreateReport(string reportId, string templateId, string reportName, string updateID, List<ReportKeyWordsDataDTO> keyWordsDataList, byte[] bt)
        {
            List<ReportKeyWordsDataDTO> tmpKeyWordsDataList = keyWordsDataList;
            ReportTemplateBasicDTO tmpTemplateBasicDTO = (ServiceFactory.getService() as ITemplateInterface).GetTemplateBasicByID(templateId);
            // The template name is used unless this is an import that supplies a report name.
            if (this.importFlag.Length < 1 || reportName.Length < 1)
            {
                reportName = tmpTemplateBasicDTO.Name;
            }
            ServiceFactory.getService();
            try
            {
                ReportBasicDTO reportBasicDTO = new ReportBasicDTO();
                reportBasicDTO.ReportID = reportId;
                // An importFlag of 'import', in any case, marks the report as imported; anything
                // else marks it as a new report.
                if (this.importFlag.Length > 0 && this.importFlag.ToLower() == "import")
                {
                    reportBasicDTO.ReportFlag = ReportFlagDTO.REPIMPORT;
                }
                else
                {
                    reportBasicDTO.ReportFlag = ReportFlagDTO.NEWREPORT;
                }
                reportBasicDTO.TemplateId = templateId;
                reportBasicDTO.TypeID = string.Empty;
                reportBasicDTO.UpdateDate = DateTime.MaxValue;
                reportBasicDTO.Updater = string.Empty;
                reportBasicDTO.CreateDate = CurrentUser.LoginDate;
                reportBasicDTO.Createor = CurrentUser.PersonName;
                reportBasicDTO.ReportName = reportName;
                reportBasicDTO.UpdateID = updateID;
                reportBasicDTO.ReportCode = tmpTemplateBasicDTO.Code;
                reportBasicDTO.SubSysId = tmpTemplateBasicDTO.SubSysId;
                //切换页签操作的时候不重新生成数据，保存时候用本地session上送数据和公式存储
                List<ReportDataDTO> reportDataDTOList = new List<ReportDataDTO>();
                for (int i = 0; i < this.totalSheet; i++)
                {
                    string reportData = string.Empty;
                    ReportDataDTO reportDataDTO = new ReportDataDTO();
                    reportDataDTO.ReportID = reportId;
                    reportDataDTO.TemplateChanged = TemplateChangeFlagDTO.LOCALSELECT;
                    reportDataDTO.TemplateId = templateId;
                    reportDataDTO.ReportData = reportData;
                    reportDataDTO.UpdateID = updateID;
                    reportDataDTO.Cols = Cols;
                    reportDataDTO.Rows = Rows;
                    reportDataDTO.Sheet = i;
                    reportDataDTO.SheetName = string.Empty;
                    reportDataDTOList.Add(reportDataDTO);
                }

                ReportFormatDTO reportFormatDTO = new ReportFormatDTO();
                reportFormatDTO.ReportID = reportId;
                reportFormatDTO.FormatData = bt;
                reportFormatDTO.UpdateID = updateID;
                // Without key words, KeyYear from the login year and KeyMonth from the login
                // date's period are added, so the report carries both.
                if (tmpKeyWordsDataList.Count < 1)
                {
                    ReportKeyWordsDataDTO reportKeyWordsDataDTO = new ReportKeyWordsDataDTO();
                    reportKeyWordsDataDTO.ID = reportId;
                    reportKeyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.SYSTEM;
                    reportKeyWordsDataDTO.KeyName = "KeyYear";
                    reportKeyWordsDataDTO.KeyValue = CurrentUser.LoginDate.Year.ToString();
                    tmpKeyWordsDataList.Add(reportKeyWordsDataDTO);
                    reportKeyWordsDataDTO = new ReportKeyWordsDataDTO();
                    reportKeyWordsDataDTO.ID = reportId;
                    reportKeyWordsDataDTO.KeyDataType = ReportKeyWordsDataTypeDTO.SYSTEM;
                    reportKeyWordsDataDTO.KeyName = "KeyMonth";
                    reportKeyWordsDataDTO.KeyValue = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
                    tmpKeyWordsDataList.Add(reportKeyWordsDataDTO);
                }
                this.SetKeyList(tmpKeyWordsDataList, reportId);
                foreach (ReportKeyWordsDataDTO keyWordsDTO in tmpKeyWordsDataList)
                {
                    keyWordsDTO.ID = reportId;
                    keyWordsDTO.KeyDataType = ReportKeyWordsDataTypeDTO.SYSTEM;
                }
                TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] = reportBasicDTO;
                TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] = reportFormatDTO;
                TPContext.Current.Session["_saveTUFOData_d_dataList"] = reportDataDTOList;
                TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] = tmpKeyWordsDataList;
                TPContext.Current.Session["_saveTUFOData_d_ReportFlag"] = reportBasicDTO.ReportFlag;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Stages changes to an existing report. It stamps the stored basic record, builds empty
        /// per-sheet data entries, and reuses the stored format record with the new bytes or
        /// creates one. Key words are stamped with the report id and SYSTEM type, and for
        /// department reports KeyDeptName becomes the FPTool0063 resource text. Exceptions are
        /// rethrown to Upload's caller.
        /// </summary>
        private void UpdateReport(string reportId, string updateID, byte[] bt, List<ReportKeyWordsDataDTO> keyWordsDataList)
        {
            try
            {
                IReportInterface _IReportIntergace = ServiceFactory.getService() as IReportInterface;
                ReportBasicDTO reportBasicDTO = _IReportIntergace.GetReportBasicByID(reportId);
                reportBasicDTO.UpdateID = updateID;
                reportBasicDTO.UpdateDate = CurrentUser.LoginDate;
                reportBasicDTO.Updater = CurrentUser.PersonName;
                string reportData = string.Empty;
                ReportDataDTO reportDataDTO = new ReportDataDTO();
                List<ReportDataDTO> reportDataDTOList = new List<ReportDataDTO>();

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
                    reportDataDTO.TemplateChanged = TemplateChangeFlagDTO.LOCALSELECT;
                    reportDataDTO.UpdateID = updateID;
                    reportDataDTOList.Add(reportDataDTO);
                }
                ReportFormatDTO formatDTO = _IReportIntergace.GetReportFormatByID(reportId);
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
                if (keyWordsDataList == null)
                {
                    keyWordsDataList = new List<ReportKeyWordsDataDTO>();
                }
                this.SetKeyList(keyWordsDataList, reportId);
                foreach (ReportKeyWordsDataDTO keyWordsData in keyWordsDataList)
                {
                    if (reportBasicDTO.ReportFlag == ReportFlagDTO.DEPTREPORT &&
                        string.Compare(keyWordsData.KeyName.ToLower(), "KeyDeptName", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        keyWordsData.KeyValue = GetResourceName("FPTool0063");
                    }
                    keyWordsData.ID = reportId;
                    keyWordsData.KeyDataType = ReportKeyWordsDataTypeDTO.SYSTEM;
                }
                TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] = reportBasicDTO;
                TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] = formatDTO;
                TPContext.Current.Session["_saveTUFOData_d_dataList"] = reportDataDTOList;
                TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] = keyWordsDataList;
                TPContext.Current.Session["_saveTUFOData_d_ReportFlag"] = reportBasicDTO.ReportFlag;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        [AjaxMethod()]
        public string Download(string ID, string OperatorType)
        {
            // Returns format bytes as Base64 for the client to open. Lookup errors are swallowed,
            // and when nothing is found the initial one-byte array is returned, encoded as 'AA=='.
            byte[] readByte = new byte[1];
            if (string.Compare(OperatorType, "ReportData", StringComparison.OrdinalIgnoreCase) == 0)//报表结构保存代码，报表数据另计
            {
                if (ID.Length > 0)
                {
                    try
                    {
                        ReportFormatDTO reportFormatDTO = (ServiceFactory.getService() as IReportInterface).GetReportFormatByID(ID);
                        // When the database holds no format for a report, the format cached in
                        // session is used only if its ReportID matches the requested id, ignoring
                        // case; the cache entry is removed once it has been consulted.
                        if (reportFormatDTO == null && TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] != null)
                        {
                            reportFormatDTO = TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] as ReportFormatDTO;
                            //报表格式数据为空时才使用缓存的格式数据，缓存若属于其他报表则不使用
                            if (reportFormatDTO != null && !string.Equals(reportFormatDTO.ReportID, ID, StringComparison.CurrentCultureIgnoreCase))
                                reportFormatDTO = null;

                            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFormatDTO_ForCllFile");
                        }
                        if (reportFormatDTO != null)
                        {
                            readByte = reportFormatDTO.FormatData;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else//模板保存代码
            {
                if (ID.Length > 0)
                {
                    try
                    {
                        ReportTemplateFormatDTO tmpTemplateDTO = (ServiceFactory.getService() as ITemplateInterface).GetTemplateFormatByID(ID);
                        if (tmpTemplateDTO != null)
                        {
                            // For a template, the second data array is preferred unless it is null
                            // or only one byte long, in which case TemplateData is returned.
                            if (tmpTemplateDTO.TemplateBilloneData == null || tmpTemplateDTO.TemplateBilloneData.Length == 1)
                            {
                                readByte = tmpTemplateDTO.TemplateData;
                            }
                            else
                            {
                                readByte = tmpTemplateDTO.TemplateBilloneData;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return Convert.ToBase64String(readByte);
        }

    }
}
