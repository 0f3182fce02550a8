/*
 * Serves the report page's state and the Ajax methods that client script calls for formula links,
 * save permission, cached and session values, and report or template file transfer. Upload decodes
 * the Base64 file and copies request values into page fields. It then hands off to CreateReport,
 * UpdateReport or ProcessTemplate, which build one DTO per sheet from Rows, Cols and totalSheet.
 * These helpers store no report or template data through the services; they stage the DTOs in
 * session under fixed _saveTUFOData_ keys. Download returns stored file bytes as Base64, with a
 * one-byte placeholder when nothing is found. GetLinkUrl finds a formula's link page, caches the
 * report's key words and appends them to the URL.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.EAP.Controls;
using Ufida.T.EAP.Aop;
using Ufida.T.TUFO.FormReport.Interface;
using System.Text;
using AjaxPro;
using Newtonsoft.Json;

using Ufida.T.TUFO.FormReport.DTO;

using Aspose.Cells;

using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using System.Collections.Generic;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.LoginProxy;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.UFWeb.UI;

using Ufida.T.TUFO.FormReport.UIP;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.Cache.Interface;
using System.Web;



namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    public partial class ReportPage : FormReportControlerBase
    {      
        /// <summary>
        /// Two helper div containers with fixed IDs, created once per page instance and never
        /// reassigned because the fields are readonly.
        /// </summary>
        private readonly HtmlGenericControl DivHelp = new HtmlGenericControl("div") { ID = "DivHelp" };
        private readonly HtmlGenericControl DivHelp2 = new HtmlGenericControl("div") { ID = "DivHelp2" };
        protected string clientPageId = string.Empty;
        protected string cellName = string.Empty;
        protected string templateId = string.Empty;
        protected string reportName = string.Empty;
        protected string offset = "38";
        protected string searchPlanID = string.Empty;
        protected string eventRegString = string.Empty;
        protected string ActionEventString = string.Empty;
        protected string eventString = string.Empty;
        protected string clientScript = string.Empty;
        private bool toDispplayMcButton = true;
        protected string tablePopMenuString = string.Empty;
        protected string rowPopMenuString = string.Empty;
        protected string colPopMenuString = string.Empty;
        protected string action = string.Empty;
        protected string formulsTextVisible = string.Empty;
        protected string formulaDisabled = string.Empty;
        protected string mergersave = string.Empty;
        protected string mergersave_new = string.Empty;
        protected string updateId = string.Empty;
        protected string calcReportjs = string.Empty;
        protected string checkFormulaJs = string.Empty;
        protected string ReportFormulaXml = string.Empty;
        /// <summary>
        /// Starts as TpCreate, the same flag CreateReport gives any report whose importFlag is not
        /// "import".
        /// </summary>
        protected ReportFlagDTO reportFlag = ReportFlagDTO.TpCreate;
        protected string generalToolBar = string.Empty;
        protected string designToolBar = string.Empty;
        protected string formatToolBar = string.Empty;
        protected string taskId = string.Empty;
        protected string keyWordsString = string.Empty;
        protected string keyWordsStringLinkQuery = string.Empty;
        protected string printString = string.Empty;
        protected string printString_New = string.Empty;
        protected string assistFormulaString = string.Empty;
        private string PageId = string.Empty;
        private string printFlag = string.Empty;
        private string printIds = string.Empty;
        private string operation = string.Empty;
        protected string exptFlag = string.Empty;
        AccountType accountType = AccountType.IndividualProprietorship; //默认个体工商户
        #region 前台js路径属性
        /// <summary>
        /// 表格页面公用的脚本
        /// </summary>
        protected string pageCommonJsPath = string.Empty;

        /// <summary>
        /// 表格界面脚本
        /// </summary>
        protected string reportPageJsPath = string.Empty;

        
        protected string reportPageBaseJsPath = string.Empty;

        
        protected string reportPageExtendJsPath = string.Empty;

        
        protected string windowbaseJsPath = string.Empty;
        /// <summary>
        /// 表格界面脚本
        /// </summary>
        
        protected string reportPage_New_1_JsPath = string.Empty;

        
        protected string reportPage_New_2_JsPath = string.Empty;



        /// <summary>
        /// 表格脚本
        /// </summary>
        protected string billOneJsPath = string.Empty;

        /// <summary>
        /// 表格辅助脚本
        /// </summary>
        protected string billOneHelperJsPath = string.Empty;

        protected string onload = string.Empty;

        protected string close_left = string.Empty;
        protected string close_right = string.Empty;

        protected string close_left_old = string.Empty;
        protected string close_right_old = string.Empty;

        protected string style = string.Empty;

        #endregion

        /// <summary>
        /// Services are resolved once per page instance, and each as cast leaves its field null
        /// when the factory returns an object of another type. Several Ajax methods below resolve
        /// their own local copies instead of using these fields.
        /// </summary>
        private IReportInterface _IReportInterface = ServiceFactory.getService() as IReportInterface;
        private IReportFormulaEngine reportFormulaEngine = ServiceFactory.getService() as IReportFormulaEngine;
        private ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
        private IKeyWords keyWordsService = ServiceFactory.getService() as IKeyWords;
        private Ufida.T.SM.PeriodSetting.Interface.IPeriodService periodService = ServiceFactory.getService() as Ufida.T.SM.PeriodSetting.Interface.IPeriodService;
        private Ufida.T.SM.AccountOption.Interface.IAccountOptionService accountOptionService = ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IAccountOptionService;
        private IOperationService _IOperationService = ServiceFactory.getService() as IOperationService;
        private IReportType reportType = ServiceFactory.getService() as IReportType;
        private IAccount _IAccount = ServiceFactory.getService() as IAccount;
        private Dictionary<string, string> dicGetdata_Get_FormulaValue = new Dictionary<string, string>();
        public string extendJs_linkQuery = string.Empty;
        /// <summary>
        /// Upload sets this from the request, and CreateReport reads it to choose between
        /// DataImport and TpCreate and to decide whether the supplied report name is kept.
        /// </summary>
        protected string importFlag = string.Empty;
        /// <summary>
        /// Grid size and sheet count are copied into every sheet DTO built by ProcessTemplate,
        /// CreateReport and UpdateReport. Upload overwrites Rows and Cols from the request, and
        /// totalSheet bounds the per-sheet loops, so the default of 1 gives a single sheet 0.
        /// </summary>
        private int Rows = 1;
        private int Cols = 1;
        private int totalSheet = 1;

        /// <summary>
        /// One static logger is shared by every page instance; the cache and link methods write
        /// their diagnostics at Warn level.
        /// </summary>
        private static ILog logSrv = LogManager.GetLogger("ReportPage");
        #region Ajax
        /// <summary>
        /// 获取公式链接
        /// </summary>
        /// <param name="formulaText"></param>
        /// <param name="queryString"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        [AjaxMethod()]
        public string GetLinkUrl(string formulaText, string queryString, string templateId)
        {
            // The result stays empty unless a registered formula with a non-empty LinkUrl matches,
            // and an empty result returns string.Empty before any cache work is done.
            string linkUrl = string.Empty;
            IReportFormulaEngine reportFormulaEngine = ServiceFactory.getService() as IReportFormulaEngine;
            // All registered formulas are loaded up front and scanned one by one for each parsed
            // parameter array.
            List<ReportFormulaDTO> reportFormualsList = (ServiceFactory.getService() as IReportFormula).GetAllFormula();

            // Any exception during parsing or matching is swallowed by the empty catch, which
            // leaves linkUrl empty so the method returns string.Empty.
            try
            {
                List<Dictionary<string, string[]>> tempDicStrList = reportFormulaEngine.AnalyseFormula(formulaText);
                if (tempDicStrList.Count > 0)
                {
                    //获取第二个元素（公式parame属性）
                    string[][] formulaParamsPair = new string[2][];
                    // The first parsed dictionary's values are copied into a two-slot array. A
                    // dictionary with more than two values makes CopyTo throw, and the catch below
                    // turns that into an empty result.
                    tempDicStrList[0].Values.CopyTo(formulaParamsPair, 0);

                    for (int i = 0; i < formulaParamsPair.Length; i++)
                    {
                        foreach (var item in reportFormualsList)
                        {
                            // The formula name is read from the element two before the end, with
                            // the index based on the first array's length, and is compared
                            // ignoring case; the first match that has a link wins.
                            if (string.Compare(item.FormulaName, formulaParamsPair[i][formulaParamsPair[0].Length - 2], StringComparison.OrdinalIgnoreCase) == 0
                                && item.LinkUrl.Length > 0)
                            {
                                linkUrl = item.LinkUrl;
                                break;
                            }
                        }
                        // Also leaves the outer loop once a link is found, so later parameter
                        // arrays cannot replace it.
                        if (linkUrl.Length > 0) break;
                    }
                }
            }
            catch
            { }
            if (linkUrl.Length < 1) return string.Empty;
            #region beijing
            {
                logSrv.Warn("keywords to cache:" + linkUrl);
                // Key words are cached at both levels under "KeyWords_" plus templateId, so
                // templateId T1 gives KeyWords_T1, and a later call for the same template
                // overwrites that entry.
                List<ReportKeyWordsDataDTO> keyList = GetReportKeyWordsDataForAjax(templateId, queryString);
                string keywords = "KeyWords_" + templateId;
                ILog iLogServices = logSrv;
                {
                    iLogServices.Warn("SetICacheService keywords:" + keywords + ",keywordslist:" + keyList.Count);
                }
                ICacheService cacheService = ServiceFactory.getService() as ICacheService;
                cacheService.Set(keywords, keyList.ToArray(), Ufida.T.EAP.Cache.Interface.DataType.Object, CacheLevel.L2CacheAndL1Cache); //正式需要L2Cache

                // The immediate read-back only feeds the log lines; the returned URL is the same
                // whether or not the cache returned the entry.
                object @objKeyWords = cacheService.Get(keywords, Ufida.T.EAP.Cache.Interface.DataType.Object, CacheLevel.L2CacheAndL1Cache);
                //验证点
                if (@objKeyWords == null)
                {
                    logSrv.Warn("GetICacheService,立即取值,返回为null,keywords:" + keywords);
                }
                else
                {
                    ReportKeyWordsDataDTO[] keyWordsdtos = @objKeyWords as ReportKeyWordsDataDTO[];
                    iLogServices = logSrv;
                    {
                        iLogServices.Warn("GetICacheService,立即取值,keywords:" + keywords + "keyWordsdtos.len:" + keyWordsdtos.Length);
                    }
                }

                // The same key words are also passed inline in the URL as KeyItem fragments built
                // by StructPara.
                string keyitem = StructPara(keyList);
                // A URL counts as a bare page when its first dot is five characters from the end.
                // For page.aspx (length 9, dot at 4) the code appends ?KeyItem=. For page.aspx?a=1
                // (length 13, dot at 4) a query already exists, so it appends &KeyItem=.
                if (linkUrl.IndexOf(".") == linkUrl.Length - 5)/// 有时linkUrl是不带.aspx后缀的，所有只能这么判断了。
                {
                    linkUrl = linkUrl + "?KeyItem=" + keyitem;
                }
                else
                {
                    linkUrl = linkUrl + "&KeyItem=" + keyitem;
                }
                linkUrl = linkUrl + "&templateId=" + templateId;
                return linkUrl;
            }
            #endregion


        }

        /// <summary>
        /// 获取明细公式链接
        /// </summary>
        /// <param name="formulaText"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        [AjaxMethod()]
        public bool GetLinkDetail(string formulaText, string templateId)
        {
            IReportFormulaEngine reportFormulaEngine = ServiceFactory.getService() as IReportFormulaEngine;
            try
            {
                List<Dictionary<string, string[]>> tempDicStrList = reportFormulaEngine.AnalyseFormula(formulaText);

                // Only a parse that yields more than one dictionary counts as a detail formula. In
                // that case the list is stored in session under templateId plus _DetailFormulaList
                // and the method returns true. With one or zero entries it returns false and
                // stores nothing.
                if (tempDicStrList.Count > 1)
                {
                    TPContext.Current.Session[templateId + "_DetailFormulaList"] = tempDicStrList;
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch
            {

                // A parse failure also returns false, the same answer as a formula that is not a
                // detail formula.
                return false;
            }

        }
        [AjaxMethod()]
        public bool HasTemplateSaveRight()
        {
            IHoldFunctionAuthService holdFunctionService = ServiceFactory.getService() as IHoldFunctionAuthService;
            // The current user can save a template with either the Add or the Edit right on
            // function code FIR01.
            return holdFunctionService.IsHasAuth(CurrentUser.UserID, "FIR01", "Add") || holdFunctionService.IsHasAuth(CurrentUser.UserID, "FIR01", "Edit");
        }

        /// <summary>
        /// Builds one self-closing KeyItem element per key by plain text replacement of the $name$
        /// and $value$ placeholders. A key named KeyMonth with value 3 gives a KeyItem element with
        /// name KeyMonth and value 3, and an empty list gives an empty string.
        /// </summary>
        private static string StructPara(List<ReportKeyWordsDataDTO> keyList)
        {
            string keyItem = string.Empty;
            string keyNode = "<KeyItem name=\"$name$\" value=\"$value$\" />";
            foreach (ReportKeyWordsDataDTO key in keyList)
            {
                keyItem += keyNode.Replace("$name$", key.KeyName).Replace("$value$", key.KeyValue);
            }

            return keyItem;
        }

        [AjaxMethod()]
        public bool SetSession(string sessionId, string value)
        {
            // The value goes to the cache service at both levels under sessionId, not to the page
            // session. The read-back below only decides which log line is written, and the method
            // returns true whenever no exception is thrown.
            ICacheService cacheService = ServiceFactory.getService() as ICacheService;
            cacheService.Set(sessionId, value, Ufida.T.EAP.Cache.Interface.DataType.Object, CacheLevel.L2CacheAndL1Cache); //正式需要L2Cache
            logSrv.Warn("SetICacheService,key:" + sessionId + ",value:" + Convert.ToString(value));
            object @objstring = cacheService.Get(sessionId, Ufida.T.EAP.Cache.Interface.DataType.Object, CacheLevel.L2CacheAndL1Cache);
            //验证点
            if (@objstring == null)
            {
                logSrv.Warn("GetICacheService,立即取值,返回为null,key:" + sessionId);
            }
            else
            {
                logSrv.Warn("GetICacheService,立即取值,key:" + sessionId + "value:" + Convert.ToString(value));
            }
            return true;
        }


        [AjaxMethod()]
        public bool SetSessionFormulaGuide(string formulaText)
        {
            // The guide text is stored under one fixed session key, so each session keeps only the
            // latest text; the method always returns true.
            TPContext.Current.Session["FormReportFormulaGuide"] = formulaText;
            return true;
        }
        /// <summary>
        /// 上传（报表，模板）
        /// </summary>
        /// <param name="BillData"></param>
        /// <param name="OperatorType"></param>
        /// <param name="reportName">报表名称</param>
        /// <param name="templateId">报表所基于的模板Id</param>
        /// <param name="reportId">报表Id</param>
        /// <returns></returns>
        [AjaxMethod()]
        public bool Upload(string BillData, string OperatorType, string reportName, string templateId, string reportId, string currentSubSysId, string sessionId, string action)
        {
            IReportInterface _IReportInterface = ServiceFactory.getService() as IReportInterface;
            // Decoding comes first, so malformed Base64 throws a FormatException before any
            // request value is read or any session entry is written.
            byte[] bt = Convert.FromBase64String(BillData);
            // Request values go into page fields because CreateReport, UpdateReport and
            // ProcessTemplate read importFlag, Rows and Cols from the page rather than from
            // parameters.
            importFlag = HttpGetter.GetString("importFlag");
            Rows = HttpGetter.GetInt("rows");
            Cols = HttpGetter.GetInt("cols");
            curSheet = HttpGetter.GetInt("curSheet");
            string reportYear = HttpGetter.GetString("year");
            string reportMonth = HttpGetter.GetString("month");
            string deptName = HttpGetter.GetString("deptname");
            string upId = HttpGetter.GetString("updateId");

            // OperatorType is lower-cased before matching. Values other than reportdata and
            // reporttemplate do nothing, and the method still returns true.
            if (OperatorType.ToLower() == "reportdata")  //上传报表
            {
                string _action = HttpGetter.GetString("action");
                List<ReportKeyWordsDataDTO> keyList = new List<ReportKeyWordsDataDTO>();
                // Key words staged in session under sessionId seed the list. Without them the list
                // starts empty, which lets CreateReport add default year and month keys.
                if (TPContext.Current.Session[sessionId] != null)
                {

                    keyList = (List<ReportKeyWordsDataDTO>)TPContext.Current.Session[sessionId];
                }

                SetKeyList(keyList, reportId);

                // Non-empty year, month and department values from the request replace the values
                // of matching keys, compared ignoring case; a key that is not already in the list
                // is not added here.
                foreach (var item in keyList)
                {
                    if (string.Compare(item.KeyName, "keyyear", StringComparison.OrdinalIgnoreCase) == 0 && reportYear.Length > 0)
                    {
                        item.KeyValue = reportYear;
                    }
                    if (string.Compare(item.KeyName, "keymonth", StringComparison.OrdinalIgnoreCase) == 0 && reportMonth.Length > 0)
                    {
                        item.KeyValue = reportMonth;
                    }
                    if (string.Compare(item.KeyName, "KeyDeptName", StringComparison.OrdinalIgnoreCase) == 0 && deptName.Length > 0)
                    {
                        item.KeyValue = deptName;

                    }
                }

                // For a modify action, the stored report's template id replaces the templateId
                // argument.
                if (string.Compare(action, "modify", StringComparison.OrdinalIgnoreCase) == 0)//如果是修改报表
                {
                    templateId = _IReportInterface.GetReportBasicByID(reportId).TemplateId;
                }

                // When the request has no updateId, the report id is used as the update id.
                if (upId.Length < 1) upId = reportId;
                if (string.Compare(action, "modify", StringComparison.OrdinalIgnoreCase) == 0)//如果是修改报表
                {
                    UpdateReport(reportId, upId, bt, keyList);
                }
                else
                {
                    CreateReport(reportId, templateId, reportName, upId, keyList, bt);
                }
            }
            else if (OperatorType.ToLower() == "reporttemplate") //上传模板
            {
                ProcessTemplate(templateId, sessionId, bt);
            }

            return true;
        }
        /// <summary>
        /// 修改模板
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="bt"></param>
        /// <returns></returns>
        private void ProcessTemplate(string templateId, string updateID, byte[] bt)
        {
            ITemplateInterface _ITemplateInterface = ServiceFactory.getService() as ITemplateInterface;
            Ufida.T.SM.CommonInterface.IOperationLogService _IOperationLogService = ServiceFactory.getService() as Ufida.T.SM.CommonInterface.IOperationLogService;
            string _templateId = templateId;
            ReportTemplateFormulasDTO formulas = new ReportTemplateFormulasDTO();
            List<ReportTemplateFormulasDTO> formulasList = new List<ReportTemplateFormulasDTO>();

            ReportTemplateModelDTO model = new ReportTemplateModelDTO();
            List<ReportTemplateModelDTO> modelList = new List<ReportTemplateModelDTO>();

            ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;

            FormReportCommon common = new FormReportCommon();

            // The template must already exist. Its basic record is loaded and stamped with the
            // login date, the user's name and the update id, which Upload passes from its
            // sessionId argument.
            ReportTemplateBasicDTO basicDTO = templateService.GetTemplateBasicByID(_templateId);
            basicDTO.UpdateID = updateID;
            basicDTO.UpdateDate = CurrentUser.LoginDate;
            basicDTO.Updater = CurrentUser.PersonName;

            string styles = string.Empty;
            string formulaText = string.Empty;
            // curSheet is a page field reset to 0 here, so the value Upload read from the request
            // is overwritten. The loop adds one formula placeholder and one model placeholder for
            // each sheet index below totalSheet, each with empty formula text, style and sheet
            // name.
            curSheet = 0;//从0开始，而非1 2013-07-26
            while (curSheet < totalSheet)
            {
                formulaText = string.Empty;
                formulas = new ReportTemplateFormulasDTO();
                formulas.FormulaText = formulaText;
                formulas.TemplateID = _templateId;
                formulas.Sheet = curSheet;
                formulas.UpdateID = updateID;
                formulas.SheetName = string.Empty;

                formulasList.Add(formulas);
                styles = string.Empty;
                model = new ReportTemplateModelDTO();
                model.Rows = Rows;
                model.Cols = Cols;
                model.Sheet = curSheet;
                model.TemplateStyle = styles;
                model.TemplateID = _templateId;
                model.UpdateID = updateID;
                model.SheetName = string.Empty;
                modelList.Add(model);
                curSheet++;
            }
            ReportTemplateFormatDTO formatDTO = new ReportTemplateFormatDTO();
            formatDTO.TemplateID = _templateId;
            // The uploaded bytes fill both format slots. Download prefers TemplateBilloneData and
            // falls back to TemplateData only when that slot is null or one byte long.
            formatDTO.TemplateData = bt;
            formatDTO.TemplateBilloneData = bt;
            formatDTO.UpdateID = updateID;
            // No template data is saved through the service here. The four DTOs are staged in
            // session under the _saveTUFOData_ keys, replacing anything staged earlier in this
            // session.
            TPContext.Current.Session["_saveTUFOData_basicDTO"] = basicDTO;
            TPContext.Current.Session["_saveTUFOData_ReportTemplateFormatDTO"] = formatDTO;
            TPContext.Current.Session["_saveTUFOData_formulaList"] = formulasList;
            TPContext.Current.Session["_saveTUFOData_modelList"] = modelList;
            #region 日志
            // The operation-log entry is written at once, although the template itself has only
            // been staged.
            _IOperationLogService.AddLog(Ufida.T.EAP.CommonDTO.BringType.BGCommon, "FIR01", "Edit", "修改T-UFO模板" + basicDTO.Code, Status.OK, (basicDTO.MenuCode), "修改T-UFO模板" + basicDTO.Name);
            #endregion
        }


        /// <summary>
        /// 创建报表
        /// </summary>
        /// <param name="reportId"></param>
        /// <param name="templateId"></param>
        /// <param name="reportName"></param>
        /// <param name="updateID"></param>
        /// <param name="keyWordsDataList"></param>
        /// <param name="bt"></param>
        private void CreateReport(string reportId, string templateId, string reportName, string updateID, List<ReportKeyWordsDataDTO> keyWordsDataList, byte[] bt)
        {

            List<ReportKeyWordsDataDTO> keyList = keyWordsDataList;
            // The template's basic record supplies the fallback report name, the report code and
            // the subsystem id.
            ReportTemplateBasicDTO templateBasicDTO = (ServiceFactory.getService() as ITemplateInterface).GetTemplateBasicByID(templateId);
            // The supplied name is kept only when both importFlag and reportName are non-empty.
            // With an empty importFlag and reportName Q, the report still takes the template's
            // name.
            if ((importFlag.Length < 1) || (reportName.Length < 1))
            {
                reportName = templateBasicDTO.Name;
            }
            IReportInterface _IReportInterface = ServiceFactory.getService() as IReportInterface;
            try
            {
                ReportBasicDTO reportBasicDTO = new ReportBasicDTO();
                reportBasicDTO.ReportID = reportId;//批量生成报表时，一定是该值
                // An importFlag of "import" in any letter case marks the report as DataImport;
                // every other value, including empty, gives TpCreate.
                if ((importFlag.Length > 0) && (importFlag.ToLower() == "import"))
                {
                    reportBasicDTO.ReportFlag = ReportFlagDTO.DataImport;
                }
                else
                {
                    reportBasicDTO.ReportFlag = ReportFlagDTO.TpCreate;
                }

                reportBasicDTO.TemplateId = templateId;
                reportBasicDTO.TypeID = string.Empty;
                // A new report gets DateTime.MaxValue as UpdateDate and an empty Updater, while
                // its creation fields come from the current user's login date and name.
                reportBasicDTO.UpdateDate = DateTime.MaxValue;
                reportBasicDTO.Updater = string.Empty;
                reportBasicDTO.CreateDate = CurrentUser.LoginDate;
                reportBasicDTO.Createor = CurrentUser.PersonName;
                reportBasicDTO.ReportName = reportName;
                reportBasicDTO.UpdateID = updateID;
                reportBasicDTO.ReportCode = templateBasicDTO.Code;
                reportBasicDTO.SubSysId = templateBasicDTO.SubSysId;

                List<ReportDataDTO> reportDataDTOList = new List<ReportDataDTO>();
                // Adds one empty ReportDataDTO for each sheet from 0 to totalSheet-1, each with
                // the page's Rows and Cols and marked Unchanged; the uploaded bytes travel only in
                // the format DTO.
                for (int i = 0; i < totalSheet; i++)
                {
                    string reportData = string.Empty;

                    ReportDataDTO reportDataDTO = new ReportDataDTO();
                    reportDataDTO.ReportID = reportId;
                    reportDataDTO.TemplateChanged = TemplateChangeFlagDTO.Unchanged;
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
                // When there are no key words at all, KeyYear is added from the login date's year
                // and KeyMonth from the period service for the login date. keyList is the caller's
                // list object, so these additions are also visible to Upload.
                if (keyList.Count < 1)
                {
                    ReportKeyWordsDataDTO newdataYear = new ReportKeyWordsDataDTO();
                    newdataYear.ID = reportId;
                    newdataYear.KeyDataType = ReportKeyWordsDataTypeDTO.Report;
                    newdataYear.KeyName = "KeyYear";
                    newdataYear.KeyValue = CurrentUser.LoginDate.Year.ToString();
                    keyList.Add(newdataYear);

                    ReportKeyWordsDataDTO newdataMonth = new ReportKeyWordsDataDTO();
                    newdataMonth.ID = reportId;
                    newdataMonth.KeyDataType = ReportKeyWordsDataTypeDTO.Report;
                    newdataMonth.KeyName = "KeyMonth";
                    newdataMonth.KeyValue = (periodService.GetPeriod(CurrentUser.LoginDate)).ToString();
                    keyList.Add(newdataMonth);

                }
                SetKeyList(keyList, reportId);


                // This loop runs after SetKeyList, so every key in the list, including any that
                // SetKeyList added, ends up tied to reportId as report-level data.
                foreach (var item in keyList)
                {
                    item.ID = reportId;
                    item.KeyDataType = ReportKeyWordsDataTypeDTO.Report;
                }

                // No report data is saved here. The basic record, format, sheet list, key words
                // and flag are staged under the _saveTUFOData_d_ keys, which UpdateReport also
                // fills, so whichever method runs last decides what is staged.
                TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] = reportBasicDTO;
                TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] = reportFormatDTO;
                TPContext.Current.Session["_saveTUFOData_d_dataList"] = reportDataDTOList;
                TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] = keyList;

                TPContext.Current.Session["_saveTUFOData_d_ReportFlag"] = reportBasicDTO.ReportFlag;
            }
            catch (Exception)
            {
                // The bare throw rethrows with the original stack trace, so this try/catch changes
                // nothing about how errors reach the caller.
                throw;
            }
        }

        /// <summary>
        /// 修改报表
        /// </summary>
        /// <param name="reportId"></param>
        /// <param name="updateID"></param>
        /// <param name="bt"></param>
        /// <param name="keyWordsDataList"></param>
        private void UpdateReport(string reportId, string updateID, byte[] bt, List<ReportKeyWordsDataDTO> keyWordsDataList)
        {
            try
            {
                IReportInterface _IReportInterface = ServiceFactory.getService() as IReportInterface;
                // The existing report is loaded and only its update fields change; its template
                // id, flag and name are kept.
                ReportBasicDTO reportBasicDTO = _IReportInterface.GetReportBasicByID(reportId);
                reportBasicDTO.UpdateID = updateID;
                reportBasicDTO.UpdateDate = CurrentUser.LoginDate;
                reportBasicDTO.Updater = CurrentUser.PersonName;

                string reportData = string.Empty;
                ReportDataDTO reportDataDTO = new ReportDataDTO();
                List<ReportDataDTO> reportDataDTOList = new List<ReportDataDTO>();
                // Sheet data is rebuilt empty for every sheet instead of being read from the
                // stored report, in the same way as in CreateReport.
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
                    reportDataDTO.TemplateChanged = TemplateChangeFlagDTO.Unchanged;
                    reportDataDTO.UpdateID = updateID;


                    reportDataDTOList.Add(reportDataDTO);
                }

                // An existing format record is reused and given the new bytes. If none exists, a
                // new record is made for the report's own id.
                ReportFormatDTO reportFormatDTO = _IReportInterface.GetReportFormatByID(reportId);

                if (reportFormatDTO == null)
                {
                    reportFormatDTO = new ReportFormatDTO();
                    reportFormatDTO.FormatData = bt;
                    reportFormatDTO.ReportID = reportBasicDTO.ReportID;
                }
                else
                {
                    reportFormatDTO.FormatData = bt;
                }

                reportFormatDTO.UpdateID = updateID;

                // A null key list becomes an empty one, so SetKeyList and the loop below always
                // receive a list.
                if (keyWordsDataList == null)
                {
                    keyWordsDataList = new List<ReportKeyWordsDataDTO>();
                }
                SetKeyList(keyWordsDataList, reportId);
                foreach (var item in keyWordsDataList)
                {
                    // For ProportionConslidation reports, the department key's value is replaced
                    // by the resource text FPTool0063, which overrides any department name Upload
                    // took from the request.
                    if ((reportBasicDTO.ReportFlag == ReportFlagDTO.ProportionConslidation)
                        && string.Compare(item.KeyName.ToLower(), "KeyDeptName", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        item.KeyValue = this.GetResourceName("FPTool0063");
                    }
                    item.ID = reportId;
                    item.KeyDataType = ReportKeyWordsDataTypeDTO.Report;

                }

                TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] = reportBasicDTO;
                TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] = reportFormatDTO;
                TPContext.Current.Session["_saveTUFOData_d_dataList"] = reportDataDTOList;
                TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] = keyWordsDataList;
                TPContext.Current.Session["_saveTUFOData_d_ReportFlag"] = reportBasicDTO.ReportFlag;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 下载模板及报表
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="OperatorType"></param>
        /// <returns></returns>
        [AjaxMethod()]
        public string Download(string ID, string OperatorType)
        {
            // A one-byte array is the fallback when nothing is found, so the caller gets AA==, the
            // Base64 of a single zero byte, instead of an empty string.
            byte[] bt = new byte[1];
            // Any OperatorType other than ReportData, compared ignoring case, is handled as a
            // template download. An empty ID skips the lookup and returns the placeholder.
            if (string.Compare(OperatorType, "ReportData", StringComparison.OrdinalIgnoreCase) == 0)//下载报表
            {
                if (ID.Length > 0)
                {
                    // Service exceptions are swallowed here and leave the one-byte placeholder in
                    // place.
                    try
                    {
                        ReportFormatDTO dto = (ServiceFactory.getService() as IReportInterface).GetReportFormatByID(ID);
                        // 将临时保存中的收费文件查找到
                        if (dto == null && TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] != null)
                        {
                            // When the service has no format for the report, a format staged in
                            // session under the _ForCllFile key is used only if its ReportID
                            // matches ID ignoring case. The staged entry is removed once it has
                            // been examined, whether or not it matched.
                            dto = TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] as ReportFormatDTO;
                            if (dto != null && !string.Equals(dto.ReportID, ID, StringComparison.CurrentCultureIgnoreCase))
                            {
                                dto = null;
                            }
                            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFormatDTO_ForCllFile");
                        }
                        if (dto != null)
                        {
                            bt = dto.FormatData;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else//下载模板
            {
                if (ID.Length > 0)
                {
                    try
                    {
                        ReportTemplateFormatDTO dto = (ServiceFactory.getService() as ITemplateInterface).GetTemplateFormatByID(ID);
                        if (dto != null)
                        {
                            // Billone data of exactly one byte, the same size as this method's
                            // placeholder, is treated as absent, and the plain TemplateData is
                            // returned instead.
                            if (dto.TemplateBilloneData == null || dto.TemplateBilloneData.Length == 1)
                            {
                                bt = dto.TemplateData;
                            }
                            else
                            {
                                bt = dto.TemplateBilloneData;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return Convert.ToBase64String(bt);
        }
        #endregion

        /// <summary>
        /// Holds 255 lower-case column letters, a through iu, in column order and separated by
        /// semicolons.
        /// </summary>
        private static string colsTitle = "A;B;C;D;E;F;G;H;I;J;K;L;M;N;O;P;Q;R;S;T;U;V;W;X;Y;Z;AA;AB;AC;AD;AE;AF;AG;AH;AI;AJ;AK;AL;AM;AN;AO;AP;AQ;AR;AS;AT;AU;AV;AW;AX;AY;AZ;BA;BB;BC;BD;BE;BF;BG;BH;BI;BJ;BK;BL;BM;BN;BO;BP;BQ;BR;BS;BT;BU;BV;BW;BX;BY;BZ;CA;CB;CC;CD;CE;CF;CG;CH;CI;CJ;CK;CL;CM;CN;CO;CP;CQ;CR;CS;CT;CU;CV;CW;CX;CY;CZ;DA;DB;DC;DD;DE;DF;DG;DH;DI;DJ;DK;DL;DM;DN;DO;DP;DQ;DR;DS;DT;DU;DV;DW;DX;DY;DZ;EA;EB;EC;ED;EE;EF;EG;EH;EI;EJ;EK;EL;EM;EN;EO;EP;EQ;ER;ES;ET;EU;EV;EW;EX;EY;EZ;FA;FB;FC;FD;FE;FF;FG;FH;FI;FJ;FK;FL;FM;FN;FO;FP;FQ;FR;FS;FT;FU;FV;FW;FX;FY;FZ;GA;GB;GC;GD;GE;GF;GG;GH;GI;GJ;GK;GL;GM;GN;GO;GP;GQ;GR;GS;GT;GU;GV;GW;GX;GY;GZ;HA;HB;HC;HD;HE;HF;HG;HH;HI;HJ;HK;HL;HM;HN;HO;HP;HQ;HR;HS;HT;HU;HV;HW;HX;HY;HZ;IA;IB;IC;ID;IE;IF;IG;IH;II;IJ;IK;IL;IM;IN;IO;IP;IQ;IR;IS;IT;IU".ToLower();

    }
}
