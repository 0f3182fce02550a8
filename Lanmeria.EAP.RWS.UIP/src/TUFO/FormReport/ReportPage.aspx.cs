/*
 * Serves a form-report page that loads one of two client script sets, chosen by
 * TUFOPrintHelper.IsTplusBrowser(). Page_Load sends each request to Page_Load_Old or
 * Page_Load_New. Each reads query-string parameters, checks template and read permission, looks up
 * the user's saved search plan and fills many string fields with script paths, flags and script
 * snippets. Page_LoadComplete runs afterwards and copies every one of those fields into the markup
 * as ReplaceTextResult entries keyed by placeholder id, so a field set during load only reaches
 * the page through that step.
 */
using AjaxPro;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.NetJoin.Interface;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.RedisMessage.Interface;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.Interface;
using Ufida.T.SA.DTO;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.EAP.Print.Utils;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.TUFO.FormReport.UIP;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.FI;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    [AjaxNamespace("ReportPage")]
    public partial class ReportPage : Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase
    {
        #region 字段
        /// <summary>
        /// Markup for one toolbar button, where $cmdid$, $title$ and $img$ are placeholders to be
        /// replaced; the click calls the client function onRptBtnClickEvent.
        /// </summary>
        private const string cmdBtnTemplate = "<li><DIV style=\"TEXT-ALIGN: center; WIDTH: 100px; OVERFLOW: hidden\" id=\"$cmdid$\" class=default_radbutton_normal title=\"$title$\" onmouseout=\"this.className='pagebtn_mouseout'\" onmouseover=\"this.className='pagebtn_mouseover'\" ><a class=\"rptButton\" id=\"$cmdid$\" title=\"$title$\" name=\"cbButton\" onclick=\"onRptBtnClickEvent();\"><img src=\"$img$\" width=\"16\" height=\"16\"></a></div></li>";
        /// <summary>
        /// Comma-separated names with a leading and trailing comma, so a check for ",Copy," matches
        /// only the whole entry "Copy" and not "cmdEditCopy".
        /// </summary>
        private const string rightBtnNamesOfMC = ",cmdExport,cmdFilePrintPreview,cmdFilePrint,Export,PrintView,Print,cmdEditCut,cmdEditCopy,Cut,Copy,PageSet,cmdFileSave,Save,SendEmail,";

        private Dictionary<string, string> dicFormulaValue;

        /// <summary>
        /// Set during load from the account service for the current user's data source;
        /// Page_LoadComplete turns it into both a CSS value and a "true"/"false" script literal.
        /// </summary>
        protected bool IsCarryPerioded;

        private int curSheet;
        #endregion

        #region  页面初始化事件

        /// <summary>
        /// Builds two help icons with the same top-right position: DivHelp opens the
        /// template-design help topic and DivHelp2 the report-data-view topic. Both must exist here
        /// because InitHelp later hides whichever one the current operator type does not need.
        /// </summary>
        protected override void Page_PreLoad()
        {
            #region 帮助页面
            DivHelp.Attributes["class"] = "t-help-div";
            this.DivHelp.AddStyle("position: absolute; top: 5px; right: 10px; z-index: 9999;");
            // The alt text comes from the Voucher resource set so it follows the UI language.
            this.DivHelp.InnerHtml = "<img src='../../App_Themes/Ufida/images/Top/help.png' id='img2' style='cursor: pointer;' onclick =\"javascript:window.open('../../WebHelp/T3Help.htm#navigate=UFO/TemplateDesign/DesignTemplate.htm','','')\" alt = '" + ResourceHelper.GetResourceValue("Voucher", "Voucher8012") + "' /> ";
            this.AddControls(DivHelp);

            DivHelp2.Attributes["class"] = "t-help-div";
            this.DivHelp2.AddStyle("position: absolute; top: 5px; right: 10px; z-index: 9999;");
            this.DivHelp2.InnerHtml = "<img src='../../App_Themes/Ufida/images/Top/help.png' id='img1' style='cursor: pointer;' onclick =\"javascript:window.open('../../WebHelp/T3Help.htm#navigate=UFO/ReportData/ReportDataView.htm','','')\" alt = '" + ResourceHelper.GetResourceValue("Voucher", "Voucher8012") + "' /> ";
            this.AddControls(DivHelp2);
            #endregion
        }

        /// <summary>
        /// Runs after Page_Load, so the paths, flags and snippets set during load are the values
        /// emitted. Each Id must match a placeholder in the markup exactly, including ids that look
        /// like C# expressions such as "Request.Url.ToString()". A field never set during load is
        /// emitted with whatever value it holds.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "Request.ApplicationPath+extendJs_linkQuery", Text= Request.ApplicationPath + extendJs_linkQuery} });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult() { Id = "offset", Text = offset } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){Id = "Request.Url.ToString()", Text = Request.Url.ToString()} });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8012\")", Text = this.GetGlobalResourceObject("Voucher", "Voucher8012")} });            
            // When the period has been carried forward, the element receives "display:none;" and
            // is hidden; otherwise it gets an empty style.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "IsCarryPerioded1", Text = IsCarryPerioded ? "display:none;" : "" } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "generalToolBar", Text = generalToolBar } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "formatToolBar", Text = formatToolBar } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "formulsTextVisible", Text = formulsTextVisible } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "GetResourceName(\"FPTitle0512\")", Text = GetResourceName("FPTitle0512") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "GetResourceName(\"FPTitle0511\")", Text = GetResourceName("FPTitle0511") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "formulaDisabled", Text = formulaDisabled } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "GetResourceName(\"FP0095\")", Text = GetResourceName("FP0095") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "style", Text = style } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "cellName", Text = cellName } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "billOneJsPath", Text = billOneJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "billOneHelperJsPath", Text = billOneHelperJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "onload", Text = onload } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "OperateTypeParaName", Text = OperateTypeParaName } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "base.CurrentOperatorType.ToString()", Text = base.CurrentOperatorType.ToString() } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "base.CurrentSubSys.ToString()", Text = base.CurrentSubSys.ToString() } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "reportPageBaseJsPath", Text = reportPageBaseJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "pageCommonJsPath", Text = pageCommonJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "reportPageJsPath", Text = reportPageJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "windowbaseJsPath", Text = windowbaseJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "reportPageExtendJsPath", Text = reportPageExtendJsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "eventRegString", Text = eventRegString } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "tablePopMenuString", Text = tablePopMenuString } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "rowPopMenuString", Text = rowPopMenuString } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "colPopMenuString", Text = colPopMenuString } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "clientPageId", Text = clientPageId } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "action", Text = action } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "reportName", Text = reportName } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "updateId", Text = updateId } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "templateId", Text = templateId } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "keyWordsString", Text = keyWordsString } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "searchPlanID", Text = searchPlanID } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "keyWordsStringLinkQuery", Text = keyWordsStringLinkQuery } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "assistFormulaString", Text = assistFormulaString } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "taskId", Text = taskId } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "extendScript", Text = extendScript } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "reportPage_New_1_JsPath", Text = reportPage_New_1_JsPath } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "reportPage_New_2_JsPath", Text = reportPage_New_2_JsPath } });
            // Same flag as IsCarryPerioded1, but emitted as a script boolean literal.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "IsCarryPerioded2", Text = IsCarryPerioded ? "true" : "false" } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "close_left_old", Text = close_left_old } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "close_left", Text = close_left } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "clientScript", Text = clientScript } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "calcReportjs", Text = calcReportjs } });
            // printString is filled only by Page_Load_Old and printString_New only by
            // Page_Load_New, so at most one of the two carries a call.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "printString", Text = printString } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "printString_New", Text = printString_New } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "mergersave", Text = mergersave } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "mergersave_new", Text = mergersave_new } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "close_right_old", Text = close_right_old } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "close_right", Text = close_right } });
            // exptFlag comes from the "opFlag" query value and is compared in lower case. For
            // example, "ExptExcel" emits "ExportExcel();" here and "await ExportExcel();" in the
            // next entry; any other value emits empty text.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "ExportExcel_Old", Text = exptFlag.ToLower() == "exptexcel" ? "ExportExcel();" : "" } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "ExportExcel_New", Text = exptFlag.ToLower() == "exptexcel" ? "await ExportExcel();" : "" } });
            // The base implementation runs last, after all placeholders are registered.
            base.Page_LoadComplete(context);
        }


        /// <summary>
        /// Acts only in New mode, where infoId is a template id. A missing template, or one with an
        /// empty name, produces an alert script and ends the response. Otherwise the template's
        /// report type sets the current subsystem, which GetListToolBar and InitHelp read later.
        /// </summary>
        private void ValidateParameter(string infoId)
        {
            if (base.CurrentOperatorType == OperatorType.New)
            {
                var template = templateService.GetTemplateBasicByID(infoId);
                if (template == null || template.Name.Length < 1)
                {
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), String.Empty, "<script language=\"javascript\" type=\"text/javascript\" > Talert('模版不存在!',5);</script>");
                    Response.End();
                    return;
                }
                ReportTypeDTO TypeInitData = reportType.GetReportTypeByID(template.TypeID);
                base.SetSubSys(TypeInitData.SubSysId);
            }
        }

        /// <summary>
        /// Resolves a menu code, checks the user's "Read" right on it and returns that menu's
        /// buttons.
        /// </summary>
        private List<ToolButtonInfo> GetListToolBar()
        {
            // Stays empty when PageId is not a GUID and the mode is not New.
            string menucode = string.Empty;
            if (base.CurrentOperatorType == OperatorType.New)
            {
                if (base.CurrentSubSys == ReportSubSysDTO.General)
                {
                    // In New mode the code depends on the subsystem. General gives "FIR01"; any
                    // other subsystem gives its enum name followed by "FIR01", for example
                    // subsystem X gives "XFIR01".
                    menucode = "FIR01";
                }
                else
                {
                    menucode = base.CurrentSubSys.ToString() + "FIR01";
                }
            }
            else if (PageCommon.IsGuidValidate(PageId) && action.ToLower() != "querycreate")
            {
                // PageId is treated as a report id here, and its template is preferred. The
                // templateId field is used only when the report's TemplateId is not a valid GUID.
                ReportBasicDTO report = _IReportInterface.GetReportBasicByID(PageId);
                var template = new ReportTemplateBasicDTO();
                // If neither id is a valid GUID, the empty DTO created above supplies MenuCode.
                if (PageCommon.IsGuidValidate(report.TemplateId))
                    template = templateService.GetTemplateBasicByID(report.TemplateId);
                else if (PageCommon.IsGuidValidate(templateId))
                    template = templateService.GetTemplateBasicByID(templateId);
                menucode = template.MenuCode;
            }
            else if (PageCommon.IsGuidValidate(PageId))
            {
                var template = new ReportTemplateBasicDTO();
                // For quick-query creation, PageId itself is the template id.
                template = templateService.GetTemplateBasicByID(PageId);
                menucode = template.MenuCode;
            }
            // Missing Read permission stops the load with an exception instead of returning an
            // empty toolbar.
            if(!(ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService).IsHasAuth(CurrentUser.UserID,menucode,"Read"))
                throw new System.Exception("没有报表操作权限！");
            // The "as" cast yields null if the service returns something other than a
            // List<ToolButtonInfo>.
            var toolbars = _IOperationService.GetButtons(menucode, 1, false) as List<ToolButtonInfo>;
            return toolbars;
        }

        /// <summary>
        /// Sets the script paths and layout strings for one of the two client modes, using the same
        /// IsTplusBrowser test as Page_Load so the scripts match the load path.
        /// </summary>
        private void InitRelyJs()
        {
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                // IsTplusBrowser mode: scripts come from js/, BillOne scripts are left out, the
                // "new" region is commented out through close_left/close_right, and the container
                // is sized to zero.
                pageCommonJsPath = "js/PageCommon.js";
                reportPageJsPath = "js/ReportPage.js";
                reportPageBaseJsPath = "js/ReportPageBase.js";
                reportPageExtendJsPath = "js/ReportPageExtend.js";
                windowbaseJsPath = "js/windowbase.js";
                reportPage_New_1_JsPath = "js/migrateJs/ReportPage/ReportPage_New_2.js";
                reportPage_New_2_JsPath = "js/migrateJs/ReportPage/ReportPage_New_3.js";
                billOneJsPath = string.Empty;

                close_left = "/*";
                close_right = "*/";
                style = "width: 0%; height: 0%";
            }
            else
            {
                // Other mode: scripts come from FormReport_New/, BillOne and onload scripts are
                // added, and the container is full size.
                pageCommonJsPath = "FormReport_New/PageCommon.js";
                reportPageJsPath = "FormReport_New/ReportPage.js";
                reportPageBaseJsPath = "FormReport_New/ReportPageBase.js";
                reportPageExtendJsPath = "FormReport_New/ReportPageExtend.js";
                windowbaseJsPath = "FormReport_New/windowbase.js";
                reportPage_New_1_JsPath = "FormReport_New/migrateJs/ReportPage/ReportPage_New_2.js";
                reportPage_New_2_JsPath = "FormReport_New/migrateJs/ReportPage/ReportPage_New_3.js";
                billOneJsPath = "js/BillOneHelper/BillOne.js";
                billOneHelperJsPath = "js/BillOneHelper/BillOneHelper.js";
                onload = "FormReport_New/onloadJs/onload.js";


                style = "width: 100%; height: 100%";
                // Comments out the "old" script region, the counterpart of close_left/close_right
                // in the other branch.
                close_left_old = "/*";
                close_right_old = "*/";
            }
        }

        /// <summary>
        /// Uses the same browser test as InitRelyJs, so the load path and the emitted script set
        /// always agree.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                Page_Load_Old(sender, e);
            }
            else
            {
                Page_Load_New(sender, e);
            }
        }
        /// <summary>
        /// Load sequence for the IsTplusBrowser mode. The order matters: parameters are read before
        /// any use of PageId or action, and ValidateParameter sets the subsystem before events,
        /// help and the toolbar need it.
        /// </summary>
        private void Page_Load_Old(object sender, EventArgs e)
        {
            InitRelyJs();

            cellName = PageCommon.GetCellName();
            var Account = ServiceFactory.getService() as IAccount;
            // Must be set before Page_LoadComplete, which emits it twice.
            IsCarryPerioded = Account.IsCarryPerioded(base.CurrentUser.DataSource);
            if (base.CurrentUser == null)
            {
                base.HandleException();
            }
            // Everything below reads action, PageId and the other query values that this call
            // fills.
            this.InitParameter();

            clientPageId = PageId;
            ISearchService searchService = ServiceFactory.getService() as ISearchService;
            // The search-plan key defaults to PageId. In View mode without quick-query, the
            // TemplateID query value is used instead, for example TemplateID=abc gives the plan
            // key "TUFO_abc".
            String menuCode = this.PageId;
            // Computed before action is defaulted to "Modify" below, so an empty action counts as
            // not creating.
            bool isAddNew = string.Compare(this.action, "queryCreate", StringComparison.OrdinalIgnoreCase) == 0;
            if (string.Compare(this.action, "queryCreate", StringComparison.OrdinalIgnoreCase) != 0 && base.CurrentOperatorType == FormReportControlerBase.OperatorType.View)
            {
                menuCode = HttpGetter.GetString("TemplateID");

            }

            toDispplayMcButton = hasRight(isAddNew);
            SearchPlanInfo plan = searchService.GetCurrentSearchPlan("TUFO_" + menuCode, SearchStyle.QueryPlan, base.CurrentUser.UserID);
            // "-1" is emitted when the user has no current plan for this key.
            this.searchPlanID = plan != null ? plan.ID.ToString() : "-1";
            // A PageId that is not a GUID shows a parameter-error alert and ends the response.
            if (!PageCommon.IsGuidValidate(this.PageId))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), String.Empty, "<script language=\"javascript\" type=\"text/javascript\" > Talert('参数错误!',5);</script>");
                Response.End();
            }
            // Random.Next excludes its upper bound, so updateId is a negative number from -100000
            // to -50001, for example "-73512".
            Random r = new Random();
            int i = r.Next(-100000, -50000);
            updateId = i.ToString();
            // An empty action becomes "Modify" for all later steps.
            if (action.Length < 1)
                action = "Modify";
            ValidateParameter(PageId);
            this.CreateEvent();
            this.ActionEvent();

            this.InitFormulaBox();
            this.InitAjax();
            this.InitHelp();

            // In a View-mode quick query, PageId also serves as the template id. This is set
            // before RegTask and InitForm read templateId.
            if (base.CurrentOperatorType == OperatorType.View && string.Compare(this.action, "queryCreate", StringComparison.OrdinalIgnoreCase) == 0)//快速查询
                this.templateId = this.PageId;
            this.RegTask();
            // Menu, toolbar and report data are built only on the first request; postbacks skip
            // them.
            if (!this.Page.IsPostBack)
            {
                this.InitForm();
                this.InitPageData();
            }


            // printFlag is compared case-insensitively. printIds is JavaScript-string-encoded so
            // quotes or backslashes in it cannot end the string literal early.
            if (printFlag.ToLower() == "print")//是否打印
            {
                printString = "Printing(\"" + HttpUtility.JavaScriptStringEncode(printIds) + "\");";
            }
            // The "save" operation emits a merge-save call that Page_LoadComplete places in the
            // page.
            if (operation.ToLower() == "save")
            {
                this.CreateMergerSave();
            }
            // Extension script is prepared last, after all other fields are set.
            this.InitExtendJs();
        }

        /// <summary>
        /// Same sequence as Page_Load_Old; it differs only in calling InitPageData_New and emitting
        /// an awaited print call into printString_New.
        /// </summary>
        private void Page_Load_New(object sender, EventArgs e)
        {
            InitRelyJs();

            cellName = PageCommon.GetCellName();
            var Account = ServiceFactory.getService() as IAccount;
            // Must be set before Page_LoadComplete, which emits it twice.
            IsCarryPerioded = Account.IsCarryPerioded(base.CurrentUser.DataSource);
            if (base.CurrentUser == null)
            {
                base.HandleException();
            }
            // Everything below reads the query values this call fills.
            this.InitParameter();

            clientPageId = PageId;
            ISearchService searchService = ServiceFactory.getService() as ISearchService;
            String menuCode = this.PageId;
            bool isAddNew = string.Compare(this.action, "queryCreate", StringComparison.OrdinalIgnoreCase) == 0;
            if (string.Compare(this.action, "queryCreate", StringComparison.OrdinalIgnoreCase) != 0 && base.CurrentOperatorType == FormReportControlerBase.OperatorType.View)
            {
                menuCode = HttpGetter.GetString("TemplateID");

            }

            // Decides whether the rights-limited buttons listed in rightBtnNamesOfMC are shown.
            toDispplayMcButton = hasRight(isAddNew);
            SearchPlanInfo plan = searchService.GetCurrentSearchPlan("TUFO_" + menuCode, SearchStyle.QueryPlan, base.CurrentUser.UserID);
            this.searchPlanID = plan != null ? plan.ID.ToString() : "-1";
            if (!PageCommon.IsGuidValidate(this.PageId))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), String.Empty, "<script language=\"javascript\" type=\"text/javascript\" > Talert('参数错误!',5);</script>");
                Response.End();
            }
            // updateId falls between -100000 and -50001 because the upper bound of Random.Next is
            // excluded.
            Random r = new Random();
            int i = r.Next(-100000, -50000);
            updateId = i.ToString();
            if (action.Length < 1)
                action = "Modify";
            // Sets the subsystem in New mode before help, events and the toolbar use it.
            ValidateParameter(PageId);
            this.CreateEvent();
            this.ActionEvent();

            this.InitFormulaBox();
            this.InitAjax();
            this.InitHelp();

            if (base.CurrentOperatorType == OperatorType.View && string.Compare(this.action, "queryCreate", StringComparison.OrdinalIgnoreCase) == 0)//快速查询
                this.templateId = this.PageId;
            this.RegTask();
            if (!this.Page.IsPostBack)
            {
                this.InitForm();
                // The data-loading variant paired with the FormReport_New scripts.
                this.InitPageData_New();
            }


            if (printFlag.ToLower() == "print")//是否打印
            {
                // Uses await, unlike printString, because the new script set calls Printing
                // asynchronously.
                printString_New = "await Printing(\"" + HttpUtility.JavaScriptStringEncode(printIds) + "\");";
            }
            if (operation.ToLower() == "save")
            {
                this.CreateMergerSave();
            }
            this.InitExtendJs();
        }

        /// <summary>
        /// Chooses the extension-script type and the help icon by operator type. View mode loads
        /// the ReportView extension and hides DivHelp, which leaves the data-view help visible.
        /// Other modes load the modify-view extension and hide DivHelp2.
        /// </summary>
        private void InitHelp()
        {
            if (base.CurrentOperatorType == OperatorType.View)
            {
                base.GetExtendScript(base.CurrentSubSys, this.PageId, Report_ClientExtendDTO.ReportExtendType.ReportView);
                this.DivHelp.Style.Add("display", "none");
            }
            else
            {
                base.GetExtendScript(base.CurrentSubSys, this.PageId, Report_ClientExtendDTO.ReportExtendType.ReportModifyView);
                this.DivHelp2.Style.Add("display", "none");
            }
        }
        /// <summary>
        /// Only View mode hides the formula text and disables the formula box; in other modes both
        /// fields keep their current value.
        /// </summary>
        private void InitFormulaBox()
        {
            if (base.CurrentOperatorType == OperatorType.View)//查询报表样式
            {
                formulsTextVisible = "style=\"display:none\"";
                formulaDisabled = "disabled=\"true\" ";
            }
        }

        /// <summary>
        /// Registers ReportPage with AjaxPro so that its methods under the "ReportPage" Ajax
        /// namespace can be called from client script. A registration failure is passed to the
        /// exception handler for this page instead of being thrown.
        /// </summary>
        private void InitAjax()
        {
            try
            {
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(ReportPage));
            }
            catch (Exception ee)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ee).Handle(this.Page);
            }
        }

        /// <summary>
        /// Fills both the plain and the awaited variant; Page_LoadComplete emits both, and each
        /// script set reads its own placeholder.
        /// </summary>
        private void CreateMergerSave()
        {
            mergersave = "MergerSaving();";
            mergersave_new = "await MergerSaving();";
        }


        /// <summary>
        /// Query names differ from the field names: "infoId" fills PageId and "opFlag" fills
        /// exptFlag.
        /// </summary>
        protected void InitParameter()
        {
            action = HttpGetter.GetString("action");
            PageId = HttpGetter.GetString("infoId");
            printFlag = HttpGetter.GetString("printFlag");
            exptFlag = HttpGetter.GetString("opFlag");
            reportName = HttpGetter.GetString("reportName");
            printIds = HttpGetter.GetString("printIds");
            operation = HttpGetter.GetString("operation");
            taskId = HttpGetter.GetString("taskId");
        }
        /// <summary>
        /// Builds the menu first and then the toolbar; it is called only on the first request.
        /// </summary>
        protected override void InitForm()
        {
            InitMenu();
            CreatePageToolBar();
        }
        private void InitMenu()
        {
            this.InitReportMenu();
        }

        /// <summary>
        /// Returns true unless the operator type is View and FIUtils.isBuyMC() returns false. In
        /// that case the result is true only when the report has no "KeyAccount" search item of the
        /// Fast type (when creating) or the Alter type (otherwise).
        /// </summary>
        private bool hasRight(bool isCreate)
        {
            IKeyWords keyWords = ServiceFactory.getService() as IKeyWords;
            bool result = true;
            if (base.CurrentOperatorType == OperatorType.View && !FIUtils.isBuyMC())
            {
                int infoId = 0;
                // int.TryParse leaves infoId at 0 when PageId is not an integer.
                int.TryParse(PageId, out infoId);
                result = !keyWords.HasReportSearchItem(infoId, "KeyAccount", isCreate ? ReportKeyWordsDataTypeDTO.Fast : ReportKeyWordsDataTypeDTO.Alter);
            }
            return result;
        }
        #endregion

    }
}
