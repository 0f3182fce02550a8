/*
 * Supplies the server side of a spreadsheet-style form report page. It builds keyword substitution
 * values for cell formulas, generates a client-side JavaScript routine that runs a report's check
 * formulas, and exposes AjaxPro methods the browser calls to verify formulas, test edit rights,
 * detect duplicate reports and save templates or report data. The two save methods read DTOs that
 * an earlier request left in the session under fixed keys, persist them through service
 * interfaces, and then remove those keys, so that earlier step must run first. The duplicate
 * checks share one pattern: load the keyword list stored under the given sessionId, pass it with
 * the template id to SetKeyList, drop KeyProof entries, then query. A task lock for the page is
 * registered by RegTask and cleared by UnRegTask.
 */
using System;
using System.Text;
using System.Web;
using Ufida.T.TUFO.FormReport.UIP;
using System.Collections.Generic;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.SM.LoginService.Interface;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.EAP.Account.Exception;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    /// <summary> 
    /// 报表  
    /// </summary> 
    public partial class ReportPage : FormReportControlerBase
    {
        /// <summary>
        /// 由于没有书签数据需要单元格公式带出，所以需要独立于关键值的数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="pageId"></param>
        /// <param name="keywordsList"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetKeyWordsData(List<string> list, string pageId, List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keywordsList)
        {
            // Default values for each keyword function, keyed by the literal call text such as
            // "querycom()". Entries from keywordsList may override these defaults in the loop
            // further down.
            Dictionary<string, string> keysData = new Dictionary<string, string>();
            //公司名称
            string strCompanyName = string.Empty;
            // Only the first row's CompanyName is read, and the table is cleared afterwards. With
            // no rows the company name stays empty.
            UFTable accountTable = _IAccount.GetModifyAccount();
            if (accountTable.DataTable != null && accountTable.DataTable.Rows.Count > 0)
            {
                strCompanyName = accountTable.DataTable.Rows[0]["CompanyName"].ToString();
                accountTable.Clear();
            }
            // The company code is the logged-in user's account value, not a value read from the
            // account table.
            string strQueryComCode = ThisUser.Account;
            //当前年
            Ufida.T.SM.PeriodSetting.DTO.PeriodDTO aPeriodInfo = periodService.GetPeriodInfo(ThisUser.LoginDate);
            // All literal keys added here are distinct, so Dictionary.Add does not meet a
            // duplicate among them.
            keysData.Add("querycom()", strCompanyName);
            keysData.Add("querycomcode()", strQueryComCode);
            // When no period matches the login date, the year and month keys are never added. The
            // recalculation block below depends on this.
            if (aPeriodInfo != null)
            {
                keysData.Add("queryayear()", aPeriodInfo.CurrentYear.ToString());
                keysData.Add("queryamonth()", aPeriodInfo.CurrentPeriod.ToString());
            }
            // Only the day number of the login date is kept; a login on the 7th gives "7".
            keysData.Add("getcurday()", ThisUser.LoginDate.Day.ToString());
            // Posting state defaults to the FP0024 resource text. GetKeyFormulaValue can replace
            // it when a KeyProof keyword is present.
            keysData.Add("queryposting()", base.GetResourceName("FP0024"));//未过账
            keysData.Add("loginuser()", ThisUser.PersonName);

            // Item1 is stored as the begin date and Item2 as the end date, both as strings.
            Tuple<string, string> beginEndDate = getQueryBeginEndDate(keywordsList);
            keysData.Add("begindate()", beginEndDate.Item1);
            keysData.Add("enddate()", beginEndDate.Item2);
            // Only entries of list containing "queryvalue" are handed to getQueryValue, together
            // with keysData. Other entries are ignored here. The loop enumerates list, not
            // keysData, so adding to keysData during the loop does not disturb it.
            foreach (string key in list)
            {
                if (key.IndexOf("queryvalue") > -1)
                {
                    getQueryValue(key, keysData);
                }
            }
            //开始查找关键字对应的值，如果有的话，单元格公式显示按关键字显示
            string str = string.Empty;
            // result holds the defaults overlaid with keyword values. For example, if keysData has
            // queryamonth() = "3" and keywordsList has KeyMonth = "5", result gets "5". Keys with
            // no matching keyword, such as loginuser(), keep their default.
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> items in keysData)
            {
                str = GetKeyFormulaValue(items.Key, keywordsList);
                // Keys in keysData are already unique, so each key is added exactly once. A later
                // non-empty lookup then overwrites the value.
                if (!result.ContainsKey(items.Key))
                {
                    result.Add(items.Key, items.Value);
                }
                if (str.Length > 0)
                {
                    result[items.Key] = str;
                }
            }
            #region 表达式重新计算

            // This block derives queryaday() as the day number of the end date of the period named
            // by the final year and month. A period ending on the 30th stores "30".
            int month = 0;
            try
            {
                // The month indexer runs before the ContainsKey checks. When the period was
                // unknown and no month was added, it throws, and the catch below runs. A
                // non-numeric year also throws at int.Parse. GetPeriodInfo returning 0 is treated
                // as success.
                if (int.TryParse(result["queryamonth()"], out month) && aPeriodInfo != null && result.ContainsKey("queryamonth()") && result.ContainsKey("queryayear()")
                    && periodService.GetPeriodInfo(int.Parse(result["queryayear()"]), int.Parse(result["queryamonth()"]), ref aPeriodInfo) == 0)
                {
                    // Set only on success. If TryParse fails or GetPeriodInfo returns non-zero
                    // without throwing, queryaday() is not added at all.
                    result["queryaday()"] = aPeriodInfo.EndDate.Day.ToString();
                }
            }
            catch
            {
                // On any exception queryaday() is present with an empty value, unless an earlier
                // assignment already set it.
                if (!result.ContainsKey("queryaday()"))
                {
                    result.Add("queryaday()", "");
                }
            }
            #endregion

            return result;
        }
        /// <summary>
        /// 根据关键字配置控件获取关键值
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="keywordsList"></param>
        /// <returns></returns>
        private string GetKeyFormulaValue(string formula, List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keywordsList)
        {
            // An empty return tells GetKeyFormulaValue's caller to keep the default value.
            string str = string.Empty;
            int strPos = 0;
            // Everything from the first "(" is dropped, so "queryamonth()" becomes "queryamonth".
            // A name without "(" gives -1, and Substring then throws, so callers must pass names
            // containing "(".
            strPos = formula.IndexOf("(");
            formula = formula.Substring(0, strPos);
            // Only four function names are mapped. KeyName is compared in lower case, and the
            // first matching keyword wins because of the break.
            if (formula == "querycom")
            {
                foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO check in keywordsList)
                {
                    if (check.KeyName.ToLower() == "keydeptname")//部门名
                    {
                        str = check.KeyValue;
                        break;
                    }
                }
            }
            // The accounting month comes verbatim from the KeyMonth keyword's value.
            if (formula == "queryamonth")
            {
                foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO check in keywordsList)
                {
                    if (check.KeyName.ToLower() == "keymonth")//会计月
                    {
                        str = check.KeyValue;
                        break;
                    }
                }
            }
            // KeyProof values "n" and "y", in either case, map to the FP0024 and FP0023 resource
            // texts. For example, "Y" yields the FP0023 text. Any other value is returned
            // verbatim.
            if (formula == "queryposting")
            {
                foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO check in keywordsList)
                {
                    if (check.KeyName.ToLower() == "keyproof")//凭证
                    {
                        if (check.KeyValue.ToLower() == "n")//未过账
                        {
                            str = base.GetResourceName("FP0024");
                            break;
                        }
                        else if (check.KeyValue.ToLower() == "y")//已过账
                        {
                            str = base.GetResourceName("FP0023");
                            break;
                        }
                        str = check.KeyValue;
                        break;
                    }
                }
            }
            // The year comes verbatim from the KeyYear keyword's value.
            if (formula == "queryayear")
            {
                foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO check in keywordsList)
                {
                    if (check.KeyName.ToLower() == "keyyear")//年度
                    {
                        str = check.KeyValue;
                        break;
                    }
                }
            }
            // For any function name other than the four above, str is still empty here.
            return str;
        }
        /// <summary>
        /// 检查报表公式，判断数据状态是否正常，如果不正常是否需要更新操作
        /// </summary>
        /// <returns></returns>
        private void CreateCheckFormulaJs()
        {
            // The generated function CheckFormulas is stored in checkFormulaJs. It has an empty
            // body unless the page is a report operation with a non-empty PageId.
            StringBuilder sbFormalCheckJavaScript = new StringBuilder();
            sbFormalCheckJavaScript.Append("function CheckFormulas(){").Append("\r\n");
            if (CurrentOperatorType == FormReportControlerBase.OperatorType.IsReportOperator && PageId.Length > 0)
            {
                Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO report = _IReportInterface.GetReportBasicByID(PageId);
                List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaCheckDTO> list = new List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaCheckDTO>();

                // For the querycreate action the check formulas are fetched by PageId itself.
                // Otherwise they come from the template id of the report named by PageId. The
                // report is fetched in both cases.
                if (action.ToLower() == "querycreate")
                {
                    list = templateService.GetReportCheckFormula(PageId);
                }
                else
                {
                    list = templateService.GetReportCheckFormula(report.TemplateId);
                }
                // The emitted script looks for a scratch cell that is neither a formula cell nor
                // holds text. The break exits only the row loop, so the last column containing
                // such a cell sets row and col. With none, both stay 0.
                sbFormalCheckJavaScript.Append("var Rows=cellTOBillOne.GetRows(0);").Append("\r\n");
                sbFormalCheckJavaScript.Append("var Cols=cellTOBillOne.GetCols(0);").Append("\r\n");
                sbFormalCheckJavaScript.Append("var sheet=cellTOBillOne.GetCurSheet();").Append("\r\n");
                sbFormalCheckJavaScript.Append("var row = 0, col = 0;").Append("\r\n");
                // Inside this with block, the bare calls SetFormula, CalculateAll and
                // GetCellString resolve against cellTOBillOne.
                sbFormalCheckJavaScript.Append("with(cellTOBillOne)\r\n{\r\n").Append("\r\n");
                sbFormalCheckJavaScript.Append("for(var c=0;c<Cols;c++)").Append("\r\n");
                sbFormalCheckJavaScript.Append("for (var r = 0; r < Rows; r++)").Append("\r\n");
                sbFormalCheckJavaScript.Append("{").Append("\r\n");
                sbFormalCheckJavaScript.Append("if (cellTOBillOne.IsFormulaCell(c, r, sheet) < 1 && cellTOBillOne.GetCellString(c, r, sheet).length < 1)").Append("\r\n");
                sbFormalCheckJavaScript.Append("{").Append("\r\n");
                sbFormalCheckJavaScript.Append("row = r; col = c;break;").Append("\r\n");
                sbFormalCheckJavaScript.Append("}").Append("\r\n");
                sbFormalCheckJavaScript.Append("}").Append("\r\n");
                //添加公式
                sbFormalCheckJavaScript.Append("var k=0;");
                foreach (Ufida.T.TUFO.FormReport.DTO.ReportFormulaCheckDTO dto in list)
                {
                    // A check is emitted only when both its formula text and its error description
                    // are non-empty.
                    if (dto.Formulas.Length > 0 && dto.ErrDescript.Length > 0)
                    {
                        // The check is wrapped as Check("formula","error"), and
                        // JavaScriptStringEncode with quotes makes it a JavaScript string literal.
                        // The script writes it into the scratch cell, recalculates the whole
                        // sheet, and alerts the cell's text whenever that text is non-empty.
                        sbFormalCheckJavaScript.Append("var formula=" + HttpUtility.JavaScriptStringEncode("Check(\"" + dto.Formulas + "\",\"" + dto.ErrDescript + "\")", true) + ";").Append("\r\n");
                        sbFormalCheckJavaScript.Append("SetFormula(col,row,sheet,formula);").Append("\r\n");
                        sbFormalCheckJavaScript.Append("CalculateAll();").Append("\r\n");
                        sbFormalCheckJavaScript.Append("var x= GetCellString(col,row,sheet);").Append("\r\n");
                        sbFormalCheckJavaScript.Append("if(x.length>0){k++;alert(x);}").Append("\r\n");
                    }
                }
                // Closes the with block; the next append closes the function itself.
                sbFormalCheckJavaScript.Append("}\r\n");
            }
            sbFormalCheckJavaScript.Append("}");
            checkFormulaJs = sbFormalCheckJavaScript.ToString();
        }
        #region AJAX method

        /// <summary>
        /// 验证公式是否正确
        /// </summary>
        /// <param name="formulaText">单元格中的公式</param>
        /// <returns>返回提示信息</returns>
        [AjaxPro.AjaxMethod]
        public string VerifyFormula(string formulaText)
        {
            // Delegates directly to VeryFormula and returns its message text.
            return VeryFormula(formulaText);
        }
         
        [AjaxPro.AjaxMethod]
        public double RGB(string red, string green, string blue)
        {
            // GetRgb's result is converted to a double for the client.
            return Convert.ToDouble(PageCommon.GetRgb(red, green, blue));
        }

        /// <summary>
        /// 判断该工具条是否有编辑权限
        /// </summary>
        /// <returns></returns>
        public bool CheckHasEditRight()
        {
            // Returns true if the current toolbar list holds a button named "edit", compared
            // case-insensitively. An empty list gives false.
            List<ToolButtonInfo> toolBarList = GetListToolBar();
            foreach (ToolButtonInfo buttonInfo in toolBarList)
            {
                if (string.Compare(buttonInfo.Name, "edit", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        [AjaxPro.AjaxMethod]
        public bool HasExitRight(string templateId, string reportId, string operateType)
        {
            // menuCode is resolved according to operateType, and rights are then judged from that
            // menu's buttons. If operateType matches neither operator type, menuCode stays empty
            // when the buttons are fetched.
            string menuCode = string.Empty;
            if (string.Compare(operateType, FormReportControlerBase.OperatorType.IsReportOperator.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Refreshes the accountType field before the lookups.
                this.GetAccountState();
                Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO templateBasic;
                try
                {
                    // A non-empty templateId takes precedence over reportId. A templateId that is
                    // not a GUID leaves menuCode empty rather than returning false.
                    if (templateId.Length > 0)
                    {
                        if (PageCommon.IsGuidValidate(templateId))
                        {
                            templateBasic = new Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO();
                            templateBasic = templateService.GetTemplateBasicByID(templateId);
                            menuCode = templateBasic.MenuCode;
                        }
                    }
                    else if (reportId.Length > 0)
                    {
                        // The report's own template id is tried first, then the page's templateId
                        // field (not the parameter). If neither is a GUID, the MenuCode of a
                        // freshly created DTO is used. Any exception, such as a report that cannot
                        // be loaded, returns false.
                        Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO reportBasic = _IReportInterface.GetReportBasicByID(reportId);
                        Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO templateBasicDto = new Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO();
                        if (PageCommon.IsGuidValidate(reportBasic.TemplateId))
                        {
                            templateBasicDto = templateService.GetTemplateBasicByID(reportBasic.TemplateId);
                        }
                        else if (PageCommon.IsGuidValidate(this.templateId))
                        {
                            templateBasicDto = templateService.GetTemplateBasicByID(this.templateId);
                        }
                        menuCode = templateBasicDto.MenuCode;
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
            // This test runs independently of the one above. For a GUID template id it sets the
            // subsystem, switches CurrentOperatorType, and fixes the menu code to "FIR01".
            if (string.Compare(operateType, FormReportControlerBase.OperatorType.IsTemplateOperator.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (PageCommon.IsGuidValidate(templateId))
                {
                    Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO templateBasic = new Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO();
                    templateBasic = templateService.GetTemplateBasicByID(templateId);
                    SetSubSys(templateBasic.SubSysId);
                    CurrentOperatorType = FormReportControlerBase.OperatorType.IsTemplateOperator;
                    menuCode = "FIR01";
                }
            }
            // Edit right is granted only if the menu's buttons include one named "edit", compared
            // case-insensitively.
            IList<ToolButtonInfo> toolButtons = (IList<ToolButtonInfo>)_IOperationService.GetButtons(menuCode, 1, false);
            foreach (ToolButtonInfo buttonInfo in toolButtons)
            {
                if (string.Compare(buttonInfo.Name, "edit", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        [AjaxPro.AjaxMethod]
        public string HasSameReport(string templateId, string sessionId)
        {
            // Returns the string "false" when no duplicate exists. Otherwise it returns the report
            // name built from the keywords.
            string strMessage = "false";
            //思路：直接检查报表数据模型下是否存在同样的关键字类型和值的报表数据（不管该报表是属于哪个模版的）
            //如果有，则表示数据重复，不能创建，否则可以创建
            List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keywordsData = new List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>();
            // A missing session entry leaves an empty list, which SetKeyList still receives
            // together with templateId.
            if (TPContext.Current.Session[sessionId] != null)
            {
                keywordsData = (List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>)TPContext.Current.Session[sessionId];
            }
            SetKeyList(keywordsData, templateId);
            List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> filterList = new List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>();
            foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO item in keywordsData)
            {
                // KeyProof entries are excluded, so two reports that differ only in that keyword
                // count as duplicates.
                if (string.Compare(item.KeyName, "KeyProof", StringComparison.OrdinalIgnoreCase) != 0)
                    filterList.Add(item);
            }
            if (_IReportInterface.HasSameReport(templateId, filterList))
            {
                strMessage = FormReportCommon.CreateKeyReportName(filterList);
            }
            return strMessage;
        }
        [AjaxPro.AjaxMethod]
        public string HasAnotherSameReport(string templateId, string sessionId, string reportId)
        {
            // Works like HasSameReport but ignores the report being edited. It returns "false" or
            // an overwrite prompt.
            string strMessage = "false";
            //思路：直接检查报表数据模型下是否存在同样的关键字类型和值的报表数据（不管该报表是属于哪个模版的）
            //如果有，则表示数据重复，不能创建，否则可以创建
            List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keywordsData = new List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>();
            if (TPContext.Current.Session[sessionId] != null)
            {
                keywordsData = (List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>)TPContext.Current.Session[sessionId];
            }
            SetKeyList(keywordsData, templateId);
            List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> filterList = new List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>();
            foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO item in keywordsData)
            {
                if (string.Compare(item.KeyName, "KeyProof", StringComparison.OrdinalIgnoreCase) != 0)
                    filterList.Add(item);
            }
            if (_IReportInterface.HasSameReport(templateId, filterList))
            {
                Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO basicDto = templateService.GetTemplateBasicByID(templateId);
                // The subsystem is set before querying because CurrentSubSys is passed to
                // GetReportBasicByWhere.
                SetSubSys(basicDto.SubSysId);
                Dictionary<string, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> dictKeywords = new Dictionary<string, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>();
                foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO item in filterList)
                {
                    // Dictionary.Add throws on a repeated KeyName, so keyword names must be unique
                    // in filterList.
                    dictKeywords.Add(item.KeyName, item);
                }
                // Single quotes in templateId are doubled so the value stays inside the quoted
                // literal; null becomes an empty id.
                string strWhere = "TemplateId='" + (templateId ?? string.Empty).Replace("'", "''") + "'";
                string keyWhere = _IReportInterface.CreateKeyQueryContainEmpty(dictKeywords);
                List<Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO> reports = _IReportInterface.GetReportBasicByWhere(strWhere, keyWhere, CurrentSubSys);
                // The prompt is returned unless the only match is reportId itself, compared
                // case-insensitively. Two matches give the prompt with the first report's code.
                // One match equal to reportId falls through to "false".
                if (reports != null && reports.Count > 0 && (reports.Count != 1 || string.Compare(reports[0].ReportID, reportId, StringComparison.OrdinalIgnoreCase) != 0))
                {
                    return string.Format("已生成编码为【{0}】的报表，是否进行覆盖？", reports[0].ReportCode);
                }
            }
            return strMessage;
        }
        [AjaxPro.AjaxMethod]
        public string GetSameReportId(string templateId, string sessionId)
        {
            // Returns the ID of the first report whose keywords match, ignoring KeyProof, or an
            // empty string when there is none.
            List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keywordsData = new List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>();
            if (TPContext.Current.Session[sessionId] != null)
            {
                keywordsData = (List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>)TPContext.Current.Session[sessionId];
            }
            SetKeyList(keywordsData, templateId);
            List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> filterList = new List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>();
            foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO item in keywordsData)
            {
                if (string.Compare(item.KeyName, "KeyProof", StringComparison.OrdinalIgnoreCase) != 0)
                    filterList.Add(item);
            }
            string strFlag = string.Empty;
            Dictionary<string, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> dictKeywords = new Dictionary<string, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>();
            foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO item in filterList)
            {
                dictKeywords.Add(item.KeyName, item);
            }
            // The subsystem is set from the template before the query, because CurrentSubSys is
            // passed to it.
            Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO basicDto = templateService.GetTemplateBasicByID(templateId);
            SetSubSys(basicDto.SubSysId);
            string strWhere = "TemplateId='" + (templateId ?? string.Empty).Replace("'", "''") + "'";
            string keyWhere = _IReportInterface.CreateKeyQueryContainEmpty(dictKeywords);
            List<Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO> reports = _IReportInterface.GetReportBasicByWhere(strWhere, keyWhere, CurrentSubSys);
            // When several reports match, only the first returned ID is used.
            if (reports.Count > 0)
            {
                strFlag = reports[0].ReportID;
            }
            return strFlag;
        }
        [AjaxPro.AjaxMethod]
        public string GetTemplateIdByReportId(string reportId)
        {
            // A report that is not found yields an empty template id.
            Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO model = _IReportInterface.GetReportBasicByID(reportId);
            if (model != null)
                return model.TemplateId;
            return string.Empty;
        }

        [AjaxPro.AjaxMethod]
        public bool UpdateTemplateFormula(string templateId, string formulas, int cols, int rows, int curSheet, string updateId)
        {
            // Delegates to a new FormReportCommon instance and returns its result.
            return new FormReportCommon().UpdateTemplateFormula(templateId, formulas, cols, rows, curSheet, updateId);
        }

        [AjaxPro.AjaxMethod]
        public bool UpdateTemplateModel(string templateId, string models, int cols, int rows, int curSheet, string updateId)
        {
            // Delegates to a new FormReportCommon instance and returns its result.
            return new FormReportCommon().UpdateTemplateModel(templateId, models, cols, rows, curSheet, updateId);
        }

        [AjaxPro.AjaxMethod]
        public bool UpdateReportData(string reportId, object dataSource, int cols, int rows, int curSheet, string sheetName, string updateId)
        {
            // These four DTOs must have been stored in the session beforehand. If any is missing,
            // the method returns false and leaves the session untouched.
            Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO reportBasic = TPContext.Current.Session["_saveTUFOData_d_ReportBasicDTO"] as Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO;
            Ufida.T.TUFO.FormReport.DTO.ReportFormatDTO reportFormat = TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO"] as Ufida.T.TUFO.FormReport.DTO.ReportFormatDTO;
            List<Ufida.T.TUFO.FormReport.DTO.ReportDataDTO> reportDataList = TPContext.Current.Session["_saveTUFOData_d_dataList"] as List<Ufida.T.TUFO.FormReport.DTO.ReportDataDTO>;
            List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyWordsDataList = TPContext.Current.Session["_saveTUFOData_d_keyWordsDataList"] as List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO>;
            if (reportBasic == null || reportFormat == null || reportDataList == null || keyWordsDataList == null)
            {
                return false;
            }
            bool saved = false;
            // The service is resolved here and used for both the existence check and the save.
            IReportInterface reportService = (IReportInterface)ServiceFactory.getService();
            //经过验证次报表已经存在,主要是处理并行问题  
            bool reportSaved = false;
            Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO dtoExists = null;
            // Whether the report already exists decides between CreateReport and UpdateReport.
            // This covers a report created by a parallel request.
            if (reportBasic != null && !string.IsNullOrEmpty(reportBasic.ReportID))
            {
                dtoExists = reportService.GetReportBasicByID(reportBasic.ReportID);
            }
            if (dtoExists == null || string.IsNullOrEmpty(dtoExists.ReportID))
            {
                // Only the create path passes ReportFlag.
                reportSaved = reportService.CreateReport(reportBasic, reportFormat, reportDataList, keyWordsDataList, reportBasic.ReportFlag);

            }
            else
            {
                reportSaved = reportService.UpdateReport(reportBasic, reportFormat, reportDataList, keyWordsDataList);
            }
            // Cell data is written only after the report record was saved.
            if (reportSaved)
            {
                saved = new FormReportCommon().UpdateReportData(reportId, dataSource, cols, rows, curSheet, sheetName, updateId);
            }
            // The template id is looked up through reportId. If the report is not found it is
            // empty, and the session keys become just "_DetailFormulaValueList" and its
            // counterpart.
            string formulaTemplateId = GetTemplateIdByReportId(reportId);
            Dictionary<string, string> formulaValueList = new Dictionary<string, string>();
            Dictionary<string, string> formulaValueForGetDataList = new Dictionary<string, string>();
            // Formula values are cached in the session per template under two keys. Either key
            // alone is enough to write the XML.
            if (TPContext.Current.Session[formulaTemplateId + "_DetailFormulaValueList"] != null
            || TPContext.Current.Session[formulaTemplateId + "_DetailGetdata_Get_FormulaValueList"] != null)
            {
                //将公式值保存到数据库
                if (TPContext.Current.Session[formulaTemplateId + "_DetailFormulaValueList"] != null)
                {
                    formulaValueList = (Dictionary<string, string>)TPContext.Current.Session[formulaTemplateId + "_DetailFormulaValueList"];
                }

                if (TPContext.Current.Session[formulaTemplateId + "_DetailGetdata_Get_FormulaValueList"] != null)
                {
                    formulaValueForGetDataList = (Dictionary<string, string>)TPContext.Current.Session[formulaTemplateId + "_DetailGetdata_Get_FormulaValueList"];
                }

                // The XML is one ReportModel with one Sheet for curSheet, holding one FormulaValue
                // per entry. Each formula is HTML-encoded into an attribute. Each value is rounded
                // to two places, so "3.14159" gives 3.14 and "7" gives 7.00, using the current
                // culture.
                System.Text.StringBuilder stb = new System.Text.StringBuilder();
                stb.Append("<ReportModel>").Append("\r\n");
                stb.Append("<Sheet Index=\"" + curSheet.ToString() + "\" >\r\n");
                double v = 0;
                foreach (KeyValuePair<string, string> pair in formulaValueList)
                {
                    stb.Append("<FormulaValue Formula=\"" + System.Web.HttpUtility.HtmlEncode(pair.Key) + "\" >");
                    // An empty value is stored as 0.00. A non-numeric value makes double.Parse
                    // throw, which leaves the session entries in place.
                    v = 0;
                    if (pair.Value != string.Empty)
                    {
                        v = Math.Round(double.Parse(pair.Value), 2);
                    }
                    stb.Append(v.ToString("0.00"));
                    stb.Append("</FormulaValue>").Append("\r\n");
                }
                // GetData formula values follow the detail values in the same Sheet element.
                foreach (KeyValuePair<string, string> pair in formulaValueForGetDataList)
                {
                    stb.Append("<FormulaValue Formula=\"" + System.Web.HttpUtility.HtmlEncode(pair.Key) + "\" >");
                    v = 0;
                    if (pair.Value != string.Empty)
                    {
                        v = Math.Round(double.Parse(pair.Value), 2);
                    }
                    stb.Append(v.ToString("0.00"));
                    stb.Append("</FormulaValue>").Append("\r\n");
                }
                stb.Append("</Sheet>");
                stb.Append("</ReportModel>");

                string detailContent = stb.ToString();
                // UpdateReportFormulaValue is evaluated before saved, so it runs even when the
                // data save failed.
                IReportFormulaValue iReportFormulaValue = ServiceFactory.getService() as IReportFormulaValue;
                // When formula values exist, their save result is combined with the data save's, so a failed
                // data save still returns false.
                saved = iReportFormulaValue.UpdateReportFormulaValue(reportId, formulaTemplateId, detailContent, curSheet) && saved;
            }
            // Reached only when nothing above threw. The formula value session entries are not
            // removed here.
            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportBasicDTO");
            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFormatDTO");
            TPContext.Current.Session.Remove("_saveTUFOData_d_dataList");
            TPContext.Current.Session.Remove("_saveTUFOData_d_keyWordsDataList");
            TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFlag");
            return saved;
        }

        [AjaxPro.AjaxMethod]
        public bool UpdateAll(string templateId, object result, int Cols, int Rows, int CurSheet, string theUpdateId)
        {
            //保存Session对象
            Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO templateBasic = TPContext.Current.Session["_saveTUFOData_basicDTO"] as Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO;
            Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormatDTO templateFormat = TPContext.Current.Session["_saveTUFOData_ReportTemplateFormatDTO"] as Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormatDTO;
            List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO> formulaList = TPContext.Current.Session["_saveTUFOData_formulaList"] as List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO>;
            List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateModelDTO> modelList = TPContext.Current.Session["_saveTUFOData_modelList"] as List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateModelDTO>;
            // All four template DTOs must already be in the session, otherwise false is returned
            // without saving.
            if (templateBasic == null || templateFormat == null || formulaList == null || modelList == null)
            {
                return false;
            }
            bool saved = false;
            ITemplateInterface iTemplateInterface = (ITemplateInterface)ServiceFactory.getService();
            // The template is saved first, and the cell-level update runs only if that succeeded.
            saved = iTemplateInterface.UpdateTemplate(templateBasic, templateFormat, formulaList, modelList);
            if (saved)
            {
                saved = new FormReportCommon().UpdateAll(templateId, result, Cols, Rows, CurSheet, theUpdateId);
            }
            // The session entries are removed whether or not the saves succeeded.
            TPContext.Current.Session.Remove("_saveTUFOData_basicDTO");
            TPContext.Current.Session.Remove("_saveTUFOData_ReportTemplateFormatDTO");
            TPContext.Current.Session.Remove("_saveTUFOData_formulaList");
            TPContext.Current.Session.Remove("_saveTUFOData_modelList");
            return saved;
        }
        #endregion
        /// <summary>
        /// 获取账套类型
        /// </summary>
        /// <returns></returns>
        private void GetAccountState()
        {
            // Stores the account type in the accountType field.
            accountType = PageCommon.GetAccountType();
        }

        protected void RegTask()
        {
            // The referrer URL is lowercased and cut to start at "/tufo/formreport/". If that
            // segment is absent, IndexOf returns -1 and Substring throws.
            string url = HttpContext.Current.Request.UrlReferrer.ToString().ToLower();
            int pos = url.IndexOf(@"/tufo/formreport/");
            url = url.Substring(pos);
            Ufida.T.EAP.Mutex.Interface.IMutex mutex = ServiceFactory.getService() as Ufida.T.EAP.Mutex.Interface.IMutex;
            string functionNumber = GetMutxFunctionCode();
            // Registers the URL under the menu function code, using the page's taskId field.
            mutex.RegisterFunctionByTask(url, functionNumber, taskId);
        }
        [AjaxPro.AjaxMethod]
        public bool UnRegTask(string taskId)
        {
            try
            {
                string url = HttpContext.Current.Request.Url.ToString();
                Ufida.T.EAP.Mutex.Interface.IMutex mutex = ServiceFactory.getService() as Ufida.T.EAP.Mutex.Interface.IMutex;
                // Only the taskId parameter is used to clear the lock. Any exception yields false.
                mutex.ClearMutex(taskId);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public string GetMutxFunctionCode()
        {
            // For report operations the menu code comes from the template field, or else from the
            // template of the report named by PageId. If that lookup fails, "FIR20" is used. All
            // other operator types use "FIR01".
            string code = string.Empty;
            if (CurrentOperatorType == FormReportControlerBase.OperatorType.IsReportOperator)
            {
                if (templateId.Length > 0)
                {
                    code = templateService.GetTemplateBasicByID(templateId).MenuCode;
                }
                else
                {
                    try
                    {
                        Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO reportBasic = _IReportInterface.GetReportBasicByID(PageId);
                        code = templateService.GetTemplateBasicByID(reportBasic.TemplateId).MenuCode;
                    }
                    catch (Exception)
                    {
                        code = "FIR20";//报表列表
                    }
                }
            }
            else
            {
                code = "FIR01";
            }
            return code;
        }
        [AjaxPro.AjaxMethod]
        public string[] GetReportTemplateFormulas(string infoId)
        {
            // The array length equals the number of formula rows, but slots are indexed by Sheet.
            // Only ReportTemplateFormula entries fill a slot; other slots stay null, and a later
            // entry for the same sheet overwrites an earlier one.
            List<Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO> temFormulasList = templateService.GetTemplateFormulasByID(infoId);
            string currentTemFormulas;
            string[] datas = new string[temFormulasList.Count];
            //需要修改的公式保存时会需要同时修改报表公式和函数公式
            foreach (Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO templateFormula in temFormulasList)
            {
                if (templateFormula.UpdateFlag == Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO.FormulaState.ReportTemplateFormula)
                {
                    currentTemFormulas = templateFormula.FormulaText;
                    datas[templateFormula.Sheet] = CreateDataItem(currentTemFormulas); ;
                }
            }
            return datas;
        }

        /// <summary>
        /// 添加关键字数据
        /// </summary>
        /// <param name="formulaString"></param>
        private string CreateDataItem(string formulaString)
        {
            try
            {
                // With a null XmlResolver, no external resources are fetched while parsing.
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                // The whole text is lowercased before parsing, so element names, the "type"
                // attribute and its value all match in lower case. Formula content is lowercased
                // too.
                doc.LoadXml(formulaString.ToLower());
                System.Xml.XmlElement xmlelementNull = doc.DocumentElement;
                string currentFormulaString = string.Empty;
                //按照关键字匹配数据
                foreach (System.Xml.XmlNode node in xmlelementNull.ChildNodes[0].ChildNodes)
                {
                    if (node.Name.ToLower() == "formula")
                    {
                        if (node.Attributes["type"].Value.ToLower() == "report")
                        {
                            // The first formula with type "report" wins. If there is none, the
                            // wrapper below becomes "<Root></Root>".
                            currentFormulaString = node.InnerXml;
                            break;
                        }
                    }
                }
                currentFormulaString = "<Root>" + currentFormulaString + "</Root>";
                // CreateItemNonCalc's result is serialized to JSON by AjaxPro for the client.
                return AjaxPro.JavaScriptSerializer.Serialize(CreateItemNonCalc(currentFormulaString));
            }
            catch (System.Xml.XmlException)
            {
            }
            // Reached when the XML is malformed; the caller then gets an empty string for that
            // sheet.
            return string.Empty;
        }
    }
}
