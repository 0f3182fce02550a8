/*
 * Fills two linked pick lists for choosing a report to take data from: the templates of the
 * management report subsystem, and the reports under the chosen template. The controls are created
 * as fields, added to the page in Page_PreLoad, filled by InitForm on the first load only, and
 * given their enum names at the end of Page_Load. reportType names reportType_SelectedIndexChanged
 * as its change handler. The AJAX methods GetReportItems and CheckCell return the reports of a
 * template and check a typed cell reference.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using AjaxPro;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Print.Utils;
using Ufida.T.EAP.WebControls;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.TUFO.FormReport.UIP;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    /// <summary>
    /// 取数页面
    /// </summary>
    [AjaxNamespace("ReportPage")]
    public partial class GetData : FormReportControlerBase
    {
        /// <summary>
        /// Both combo boxes refer to DropDownComboList1 by its id as their drop-down panel, so that
        /// panel is added to the page together with them.
        /// </summary>
        private readonly DropDownComboList DropDownComboList1 = new DropDownComboList() { ID = "DropDownComboList1", ShowAddButton = false };
        private readonly RefComboBox reportType = new RefComboBox { ID = "reportType", OnRefChanged = "reportType_SelectedIndexChanged", DropDownPanelID = "DropDownComboList1" };
        private readonly RefComboBox reportName = new RefComboBox { ID = "reportName", DropDownPanelID = "DropDownComboList1" };

        /// <summary>
        /// Each service is looked up once per page instance and cast with as, so a service of
        /// another type leaves the field null and fails only when it is first called.
        /// </summary>
        private ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;
        private IReportInterface reportService = ServiceFactory.getService() as IReportInterface;
        private IReportFormulaEngine engineService = ServiceFactory.getService() as IReportFormulaEngine;

        protected string curTemplateId = string.Empty;
        /// <summary>
        /// Set on every request by InitRelyJs and written into the page text by Page_LoadComplete.
        /// </summary>
        protected string windowbaseJsPath = string.Empty;	// 可导入导出模板窗口引用的第三方控件路径

        /// <summary>
        /// 在页面预加载时进行控件的初始化
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(DropDownComboList1);
            AddControls(reportType);
            AddControls(reportName);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each Id is the literal expression text of a placeholder in the page markup, quotes
            // included, and must match it exactly for the resource string to replace it.
            context.AddResults(new ReplaceTextResult { Id = "GetResourceName(\"FPTitle049\")", Text = GetResourceName("FPTitle049") });
            context.AddResults(new ReplaceTextResult { Id = "GetResourceName(\"FPTitle009\")", Text = GetResourceName("FPTitle009") });
            context.AddResults(new ReplaceTextResult { Id = "GetResourceName(\"FPTitle008\")", Text = GetResourceName("FPTitle008") });
            context.AddResults(new ReplaceTextResult { Id = "GetResourceName(\"FPTitle050\")", Text = GetResourceName("FPTitle050") });
            context.AddResults(new ReplaceTextResult { Id = "GetResourceName(\"FP0095\")", Text = GetResourceName("FP0095") });
            context.AddResults(new ReplaceTextResult { Id = "GetResourceName(\"FP0096\")", Text = GetResourceName("FP0096") });
            context.AddResults(new ReplaceTextResult { Id = "windowbaseJsPath", Text = windowbaseJsPath });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs before the postback check, so windowbaseJsPath is also set on postbacks,
            // when Page_LoadComplete reads it again.
            InitRelyJs();

            // GetData always works on the management report subsystem as an import, whatever the
            // caller passes.
            CurrentSubSys = ReportSubSysDTO.MANAGERREPORT;
            CurrentOperatorType = OperatorType.IMPORT;  
            // Lists are filled only on first load; postbacks keep their items through the
            // controls.
            if (!Page.IsPostBack)
            {
                InitForm();
            }
            //1.注册AJax
            try
            {
                // Registering GetData lets the client call CheckCell and GetReportItems under the
                // ReportPage namespace; a failure is passed to the exception handler and the load
                // goes on.
                Utility_RWS.RegisterTypeForAjax(typeof(GetData));
            }
            catch (Exception exception)
            {
                ExceptionHandlerFactory.GetExceptionHandler(exception).Handle(Page);
            }
            //下列这两行内容是注册 报表类型 和 报表名称 对应的 下拉框表格必须要注册
            reportType.EnumName = "reportType";
            reportName.EnumName = "reportName";
        }

        /// <summary>
        /// 加载页面所需js引用文件
        /// </summary>
        private void InitRelyJs()
        {
            // When IsTplusBrowser returns true, the path under js is used; otherwise the path
            // under FormReport_New is used.
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                windowbaseJsPath = "js/windowbase.js";
            }
            else
            {
                windowbaseJsPath = "FormReport_New/windowbase.js";
            }
        }

        protected override void InitForm()
        {
            // curTemplateId is empty here, so no type matches and no value is preselected unless
            // reportType already holds one.
            GetReportType(curTemplateId);
            // reportType.Value is read after the fill, so curTemplateId stays empty on a fresh
            // load where nothing is selected.
            curTemplateId = reportType.Value;
            // GetReport exits early when no type is selected, leaving the report list unset.
            GetReport(curTemplateId);
        }
        /// <summary>
        /// 获取表单类型（也就是分类的信息）
        /// </summary>
        /// <param name="templateId">默认选中</param>
        private void GetReportType(string templateId)
        {
            // Templates are listed for CurrentSubSys, which Page_Load sets to MANAGERREPORT before
            // InitForm runs.
            List<ReportTemplateBasicDTO> templateList = templateService.GetTemplateBasicByTable(this.CurrentSubSys);
            // The item list is replaced rather than added to, so each call rebuilds it; Value and
            // Text change only on a match, so an earlier selection stays when no id matches.
            reportType.EnumItems = new List<EnumItem>();
            foreach (ReportTemplateBasicDTO dto in templateList)
            {
                EnumItem enumItem = new EnumItem();
                enumItem.Id = dto.TemplateID;
                enumItem.Name = dto.Name;
                // Template ids are compared without regard to case.
                if (string.Compare(dto.TemplateID, templateId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    reportType.Value = enumItem.Id;
                    reportType.Text = enumItem.Name;
                }
                reportType.EnumItems.Add(enumItem);
            }
            templateList.Clear();
        }

        private void GetReport(string templateId)
        {
            // Only the empty string is checked here, while GetReportItems also rejects null.
            if (templateId == string.Empty) return;
            List<ReportBasicDTO> reportList = reportService.GetReportBasicByTemplateID(templateId);
            // Like reportType, the list is rebuilt from scratch on each call.
            reportName.EnumItems = new List<EnumItem>();
            foreach (ReportBasicDTO dto in reportList)
            {
                EnumItem enumItem = new EnumItem();
                enumItem.Id = dto.ReportID;
                enumItem.Name = dto.ReportName;
                reportName.EnumItems.Add(enumItem);
            }
            reportList.Clear();
        }

        #region AJAX方法

        /// <summary>
        /// 检查单元格是否符合规则（1A2）
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public bool CheckCell(string strCell, string reportId)
        {
            ReportBasicDTO reportDTO = reportService.GetReportBasicByID(reportId);

            int aa = 0;
            // Only the characters 1-9, A-Z and a-z are accepted; '0' and all other characters
            // fail. An empty string passes. The reportId lookup does not change the result.
            for (int ii = 0; ii < strCell.Length; ii++)
            {
                // Each character code is checked against the ranges 49–57, 65–90 and 97–122. For
                // example, "1A2" gives 49, 65 and 50, which are all inside, so the result is true;
                // "A0" stops at 48 and returns false.
                aa = strCell[ii];
                if (aa < 49 || (aa > 57 && aa < 65)
                    || (aa > 90 && aa < 97) || aa > 122)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the same items as GetReport, but returns them to the caller instead of setting
        /// reportName.
        /// </summary>
        [AjaxMethod]
        public EnumItem[] GetReportItems(string templateId)
        {
            // A null or empty template id returns null rather than an empty array, so the client
            // must handle null.
            if (string.IsNullOrEmpty(templateId))
            {
                return null;
            }
            List<ReportBasicDTO> reportList = reportService.GetReportBasicByTemplateID(templateId);
            List<EnumItem> enumItemList = new List<EnumItem>();

            foreach (ReportBasicDTO dto in reportList)
            {
                EnumItem enumItem = new EnumItem();
                enumItem.Id = dto.ReportID;
                enumItem.Name = dto.ReportName;
                enumItemList.Add(enumItem);
            }
            // A template with no reports gives an empty array, unlike the null returned when no id
            // is given.
            return enumItemList.ToArray();
        }

        #endregion
    }
}
