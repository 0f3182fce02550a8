/*
 * Serves Ajax calls from a form-report page: it turns posted keyword values and cell formulas into
 * calculated report XML, saves keyword values for a report, and tells whether a template has check
 * formulas. CalcReportByFormulas is the main path. Keywords come from the template, and posted
 * cell items become a formula DTO. The formula engine computes the sheet, and ReplaceFormulaValue
 * then runs for date, keyword and assist formulas before the formula nodes are gathered into one
 * formula element. Session entries keyed by template ID and by the caller's sessionId carry
 * computed values and keyword lists between calls, and the dicFormulaValue and
 * dicGetdata_Get_FormulaValue fields link CalculateReport's output to GetReportData's lookups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Ufida.T.EAP.DataStruct.Context;
using AjaxPro;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.TUFO.FormReport.UIP;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.UFWeb.UI;


namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport {
    /// <summary>
    /// ReportPage 的摘要说明
    /// </summary>
    public partial class ReportPage : FormReportControlerBase {

        /// <summary>
        /// Ajax entry that parses the XML keyword string against the template's keywords and hands
        /// the result to the CalcReport overload. An empty queryString gives an empty keyword list,
        /// and a null one throws on the Length check.
        /// </summary>
        [AjaxMethod]
        public string CalcReport(string templateId, int sheetIndex, string queryString, string sessionId, int rows, int cols) {
            List<ReportKeyWordsDataDTO> keyWordsList = new List<ReportKeyWordsDataDTO>();
            if (queryString.Length > 0) {
                keyWordsList = GetReportKeyWordsDataForAjax(templateId, queryString);
            }
            return CalcReport(templateId, keyWordsList, sheetIndex, sessionId, rows, cols);
        }
        /// <summary>
        /// Builds the formula DTO for one sheet from the client's cell data. result is JSON for a
        /// list of DataItemNew, and only items whose T is "f" in any case go to StructFormulas. A
        /// string of zero or one character is not deserialized, which leaves an empty list. The DTO
        /// also takes the curSheet and updateId fields, so those must be set before this runs.
        /// </summary>
        private ReportTemplateFormulasDTO getFormulas(string templateId, int rows, int cols, object result) {
            FormReportCommon frc = new FormReportCommon();
            List<FormReportCommon.DataItemNew> list = new List<FormReportCommon.DataItemNew>();
            List<FormReportCommon.DataItemNew> listFormula = new List<FormReportCommon.DataItemNew>();
            string rs = result.ToString();
            if (rs.Length > 1) {
                list = JavaScriptDeserializer.DeserializeFromJson(rs, typeof(List<FormReportCommon.DataItemNew>)) as List<FormReportCommon.DataItemNew>;
            }
            foreach (FormReportCommon.DataItemNew dataItem in list) {
                if (dataItem.T.ToLower() == "f") {
                    listFormula.Add(dataItem);
                }
            }
            IReportFormulaEngine services = ServiceFactory.getService() as IReportFormulaEngine;
            // StructFormulas receives cols before rows, the reverse of this method's parameter
            // order.
            ReportTemplateFormulasDTO retVal = new ReportTemplateFormulasDTO() { TemplateID = templateId, FormulaText = frc.StructFormulas(listFormula, cols, rows, curSheet), UpdateID = updateId, Sheet = curSheet };
            return retVal;
        }

        /// <summary>
        /// Main calculation path. Keyword values come from the template's stored keywords, not from
        /// queryString; an empty queryString only skips loading them. A template ID that fails the
        /// GUID check returns an empty string before any calculation, and a null keyword list is
        /// replaced by an empty one.
        /// </summary>
        [AjaxMethod]
        public string CalcReportByFormulas(string templateId, int sheetIndex, string queryString, string sessionId, int rows, int cols, object formulaData) {
            List<ReportKeyWordsDataDTO> keyWordsList = new List<ReportKeyWordsDataDTO>();
            if (queryString.Length > 0) {
                keyWordsList = GetReportKeyWordsDataFromTemplate(templateId, queryString);
            }
            if (!PageCommon.IsGuidValidate(templateId)) return string.Empty;
            if (keyWordsList == null) keyWordsList = new List<ReportKeyWordsDataDTO>();
            creTitleMapKeyValue(templateId, keyWordsList);
            ReportTemplateFormulasDTO formulas = getFormulas(templateId, rows, cols, formulaData);
            Dictionary<int, string> dicResult = new Dictionary<int, string>();
            // The engine is created lazily and kept in the field, which GetReportData reuses.
            if (reportFormulaEngine == null) reportFormulaEngine = ServiceFactory.getService() as IReportFormulaEngine;
            // CalculateReport fills the dicFormulaValue field. GetReportData in this class looks a
            // key up there before calling any service, so this call has to come first. The same
            // dictionary is also kept in session under the template ID plus a fixed suffix.
            string result = reportFormulaEngine.CalculateReport(formulas, keyWordsList, out dicFormulaValue);//得到明细表中的公式运行结果：[getdata(),]
            TPContext.Current.Session[templateId + "_DetailFormulaValueList"] = dicFormulaValue;
            // dicResult holds one entry, keyed by sheetIndex. The three ReplaceFormulaValue calls
            // below receive it by reference, in the order date, keywords, assist formulas, so each
            // pass gets it as the one before left it.
            dicResult.Add(sheetIndex, result);
            List<ReportTemplateFormulasDTO> formulasDTOList = new List<ReportTemplateFormulasDTO>();
            formulasDTOList.Add(formulas);
            #region 处理公式
            //日期 
            DigAssistFormula(formulas);
            ReplaceFormulaValue(formulasDTOList, FormulaTypeFlag.GetDate, ref dicResult, keyWordsList);
            //关键字
            ReplaceFormulaValue(formulasDTOList, FormulaTypeFlag.KeyWords, ref dicResult, keyWordsList);
            //辅助公式     
            ReplaceFormulaValue(formulasDTOList, FormulaTypeFlag.AssistFormula, ref dicResult, keyWordsList);
            #endregion
            // One XmlDocument is reused, and each LoadXml replaces its previous content.
            XmlDocument xmlDoc = new XmlDocument();
            string formulaAll = string.Empty; string data = string.Empty;
            foreach (var item in dicResult) {
                data = item.Value;
                #region 处理公式 保证带引号的公式能正确计算
                // The combined forms +&quot; and &quot;+ are removed before the lone &quot;, so
                // quoted concatenations reduce to bare text rather than leaving stray + signs.
                data = data.Replace("+&quot;", string.Empty);
                data = data.Replace("&quot;+", string.Empty);
                data = data.Replace("&quot;", string.Empty);
                // Once the entity forms are gone, doubled plain quotes are removed too, and
                // DealPageInfo then receives the text by reference together with the grid size
                // before parsing.
                data = data.Replace("\"\"", string.Empty);
                DealPageInfo(ref data, rows, cols);
                try {
                    xmlDoc.LoadXml(data);
                    XmlElement root = xmlDoc.DocumentElement;
                    // Only the first child of the root is read, and only if it is named sheet in
                    // any case. Of its children, formula elements carrying a type attribute add
                    // their inner XML, each preceded by CR LF.
                    if (root.ChildNodes.Count > 0 && root.ChildNodes[0].Name.ToLower() == "sheet") {
                        foreach (XmlNode sheetChild in root.ChildNodes[0]) {
                            if (sheetChild.Name.ToLower() == "formula"
                                && sheetChild.Attributes["type"] != null) {
                                formulaAll += "\r\n" + sheetChild.InnerXml;
                            }
                        }
                    }
                } catch (Exception ex) {
                    formulaAll = string.Empty;
                    break;
                }
            }
            // A /0 that no digit or decimal point follows becomes *0, so a division by a literal
            // zero gives 0 instead of failing, while /0.5 stays a division.
            formulaAll = System.Text.RegularExpressions.Regex.Replace(formulaAll, @"/0(?![.\d])", "*0");
            // Wrapping gives a single root element even when nothing was collected.
            formulaAll = "<formula>" + formulaAll + "</formula>";

            #endregion
            // The keyword list is stored under the caller's sessionId before CalcAssistFormula
            // runs with that key. SendKeyWordsData reads the same entry when the client posts no
            // keywords.
            TPContext.Current.Session[sessionId] = keyWordsList;
            this.CalcAssistFormula(sessionId);
            return FormReportCommon.CreateReportJson(formulaAll);
        }




        /// <summary>
        /// Saves keyword values for one report. The posted XML is matched against the template's
        /// keywords, each match is tagged with the report ID and the KeyWords data type, and the
        /// report's stored keywords are deleted and recreated. Returns false, leaving storage
        /// untouched, when no keywords are found either in the post or in session.
        /// </summary>
        [AjaxMethod]
        public bool SendKeyWordsData(string reportId, string keyWords, string sessionId) {
            if (_IReportInterface == null) _IReportInterface = ServiceFactory.getService() as IReportInterface;
            ReportBasicDTO reportBasic = _IReportInterface.GetReportBasicByID(reportId);
            List<ReportKeyWordsDataDTO> keyWordsList = this.GetReportKeyWordsDataForAjax(reportBasic.TemplateId, keyWords);
            foreach (ReportKeyWordsDataDTO item in keyWordsList) {
                item.ID = reportId; item.KeyDataType = ReportKeyWordsDataTypeDTO.KeyWords;
            }
            // Fallback: the list that CalcReportByFormulas stored under sessionId is used as it
            // is, so its items keep their own ID and data type and are not retagged.
            if (keyWordsList.Count == 0 && TPContext.Current.Session[sessionId] != null) {
                keyWordsList = (List<ReportKeyWordsDataDTO>)TPContext.Current.Session[sessionId];
            }
            // SetKeyList runs before the custom-query change below and receives the same item
            // objects that the change then edits.
            base.SetKeyList(keyWordsList, reportId);
            //如果是 自定义分组的情况下，要把自定义分组置为 abc这样的字符串
            foreach (ReportKeyWordsDataDTO item in keyWordsList) {
                // For custom-query reports, the first KeyDeptName entry (any case) gets a resource
                // string as its value and the loop stops. Other report kinds keep the posted
                // value.
                if (reportBasic.ReportFlag == ReportFlagDTO.CustomQuery &&
                    string.Compare(item.KeyName.ToLower(), "KeyDeptName", true) == 0) {
                    item.KeyValue = base.GetResourceName("FPTool0063");
                    break;
                }
            }
            if (keyWordsList.Count > 0) {
                // Delete-then-create: the report's old keyword rows are removed first, and the
                // result of CreateReportKeyValue is returned.
                keyWordsService.DelReportKeyWords(reportId);
                return keyWordsService.CreateReportKeyValue(keyWordsList);
            } else {
                return false;
            }
        }


        /// <summary>
        /// Keeps only posted keywords that the template defines. Each child element of the XML root
        /// is compared by name, ignoring case, with every template keyword, and a match yields a
        /// DTO holding the template's spelling of the name and the URL-decoded element text. For
        /// example, &lt;q&gt;&lt;keyyear&gt;a%20b&lt;/keyyear&gt;&lt;/q&gt; against template
        /// keyword KeyYear gives KeyName KeyYear and KeyValue "a b". Malformed XML is caught and
        /// gives an empty list, and a repeated element gives repeated entries.
        /// </summary>
        private List<ReportKeyWordsDataDTO> GetReportKeyWordsDataForAjax(string templateId, string queryString) {
            List<ReportKeyWordsDataDTO> keyWordsList = keyWordsService.GetTemplateKeyWords(templateId);//模板关键字
            List<ReportKeyWordsDataDTO> retValue = new List<ReportKeyWordsDataDTO>();
            XmlDocument xmlDoc = new XmlDocument();
            try {
                xmlDoc.LoadXml(queryString);//传入的关键字
                if (xmlDoc.DocumentElement != null) {
                    foreach (XmlNode xmlNode in xmlDoc.DocumentElement.ChildNodes) {
                        foreach (ReportKeyWordsDataDTO item in keyWordsList) {

                            if (string.Compare(xmlNode.Name, item.KeyName, true) == 0) {
                                ReportKeyWordsDataDTO dto = new ReportKeyWordsDataDTO();
                                dto.KeyName = item.KeyName;
                                dto.KeyValue = Server.UrlDecode(xmlNode.InnerText);
                                retValue.Add(dto);
                            }
                        }
                    }
                }
            } catch (XmlException xxe) {

            }
            return retValue;
        }


        /// <summary>
        /// Copies the template's stored keywords into new DTOs; queryString is not used. Account
        /// keywords go through sortAccountString, KeyProof maps "1" to "Y" and "0" to "N", and
        /// other values are copied as they are. The switch is case-sensitive, so a name in other
        /// casing falls to the default. A null ID becomes an empty string.
        /// </summary>
        private List<ReportKeyWordsDataDTO> GetReportKeyWordsDataFromTemplate(string templateId, string queryString) {
            List<ReportKeyWordsDataDTO> keyWordsList = keyWordsService.GetTemplateKeyWords(templateId);//模板关键字
            List<ReportKeyWordsDataDTO> retValue = new List<ReportKeyWordsDataDTO>();
            foreach (ReportKeyWordsDataDTO item in keyWordsList) {
                ReportKeyWordsDataDTO dto = new ReportKeyWordsDataDTO();
                dto.ID = item.ID != null ? item.ID.ToString() : string.Empty;
                dto.KeyName = item.KeyName;

                switch (item.KeyName) {
                    case "KeyAccount":
                        dto.KeyValue = sortAccountString(item.KeyValue);
                        break;
                    case "KeyAccountType":
                        dto.KeyValue = sortAccountString(item.KeyValue);
                        break;
                    case "KeyProof":
                        if (item.KeyValue == "1") { dto.KeyValue = "Y"; }
                        else if (item.KeyValue == "0") { dto.KeyValue = "N"; }
                        else { dto.KeyValue = item.KeyValue; }
                        break;
                    default:
                        dto.KeyValue = item.KeyValue;
                        break;
                }
                dto.KeyDataType = item.KeyDataType;
                dto.SortId = item.SortId;
                dto.Ts = item.Ts;
                retValue.Add(dto);
            }
            return retValue;
        }
        /// <summary>
        /// Extracts name=value pairs from the part of a URL between "?" and "&amp;infoid", after
        /// lowercasing the whole string, and rebuilds the keyWordsString field from them. A string
        /// that starts with "&amp;infoid", or has no "&amp;infoid" after the "?" position, gives an
        /// empty list and an empty keyWordsString.
        /// </summary>
        private List<ReportKeyWordsDataDTO> GetReportKeyWordsDataFromQuery(string queryString) {
            keyWordsString = string.Empty;
            List<ReportKeyWordsDataDTO> retValue = new List<ReportKeyWordsDataDTO>();
            queryString = queryString.ToLower();
            if (!queryString.StartsWith("&infoid")) {
                int startIndex = 0;
                int endIndex = 0;
                string infoData = string.Empty;
                //得到关键字的集合
                startIndex = queryString.IndexOf("&infoid");
                endIndex = queryString.IndexOf("?");
                if (startIndex > endIndex) {
                    // Example: for page.aspx?a=1&b=2&infoid=5, endIndex is 9 and startIndex is 17,
                    // so infoData is the 7 characters a=1&b=2.
                    infoData = queryString.Substring(endIndex + 1, startIndex - endIndex - 1);
                    //把关键字分析出来
                    int ampersandSeen = 0;
                    int startIndex2 = 0;
                    int endIndex2 = 0;
                    string query = string.Empty;
                    //用户输入的地址可能包含括号，单引号之类的特殊符号，
                    //对每一个Split出来的单字符串 必须要取最后一个等号之后的字符串为value对。为此加了endIndex2变量
                    for (int i = 0, max = infoData.Length; i < max; i++) {
                        query = string.Empty;
                        if (infoData[i] == '&') {
                            ampersandSeen = 0;
                            if (i > startIndex2) {
                                query = infoData.Substring(startIndex2, i - startIndex2);
                                ReportKeyWordsDataDTO dto = CreateDTO(query);
                                if (dto != null) retValue.Add(dto);
                                startIndex2 = i + 1;
                                endIndex2 = i + 1;
                            }
                            ampersandSeen = 1;
                        }
                    }
                    // ampersandSeen is 1 once any '&' has been seen, so a final segment after the
                    // last '&' is parsed only in that case.
                    if (ampersandSeen == 1) {
                        // The last segment runs from endIndex2 to the end, which is b=2 in the
                        // example. With no '&' at all, a single pair such as a=1 is not returned.
                        startIndex2 = endIndex2;
                        int infoLength = infoData.Length;
                        query = infoData.Substring(startIndex2, infoLength - startIndex2);
                        ReportKeyWordsDataDTO dto = CreateDTO(query);
                        if (dto != null) retValue.Add(dto);
                        startIndex2 = infoLength + 1;
                        endIndex2 = infoLength + 1;
                    }
                }
                // Values parsed from the URL are overwritten by HttpGetter.GetString of each key
                // name, and keyWordsString becomes those name=value pairs joined by '&'.
                foreach (ReportKeyWordsDataDTO item in retValue) {
                    item.KeyValue = HttpGetter.GetString(item.KeyName);
                    if (keyWordsString.Length > 0) {
                        keyWordsString += "&" + item.KeyName + "=" + item.KeyValue;
                    } else { keyWordsString = item.KeyName + "=" + item.KeyValue; }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Splits at the first '=': the text before it is the name, and everything after it, later
        /// '=' signs included, is the value, so k=a=b gives k and a=b. Returns null when there is
        /// no '=' or it is the first character. A trailing '=' gives an empty value.
        /// </summary>
        private ReportKeyWordsDataDTO CreateDTO(string query) {
            int index = query.IndexOf("=");
            if (index <= 0) return null;
            string keyName = query.Substring(0, index);
            string keyValue = string.Empty;
            if (query.Length > (index + 1)) {
                keyValue = query.Substring(index + 1);
            }
            ReportKeyWordsDataDTO dto = new ReportKeyWordsDataDTO();
            if (keyName.Length > 0) {
                dto.KeyName = keyName;
                dto.KeyValue = keyValue;
                return dto;
            }
            return null;
        }
        #region 报表检查相关代码
        /// <summary>
        /// True when the report's template has one or more check formulas.
        /// </summary>
        [AjaxMethod]
        public bool HasCheck(string reportId) {
            if (_IReportInterface == null) _IReportInterface = ServiceFactory.getService() as IReportInterface;
            ReportBasicDTO reportBasic = _IReportInterface.GetReportBasicByID(reportId);
            if (templateService.GetReportCheckFormula(reportBasic.TemplateId).Count > 0) return true;
            return false;
        }

        #endregion
        /// <summary>
        /// Maps each distinct assist formula text to its value from GetReportData. A repeated text
        /// is computed again, but only the first value is kept. After the loop, the
        /// dicGetdata_Get_FormulaValue field that GetReportData fills is stored in session under
        /// the template ID plus a fixed suffix.
        /// </summary>
        private Dictionary<string, string> GetAssistData(List<string> list, string templateId, List<ReportKeyWordsDataDTO> keywordsList) {
            string rs = string.Empty;//getdata
            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            foreach (string item in list) {
                rs = GetReportData(item, templateId, keywordsList);
                if (!keyValue.ContainsKey(item)) keyValue.Add(item, rs);
            }
            TPContext.Current.Session[templateId + "_DetailGetdata_Get_FormulaValueList"] = dicGetdata_Get_FormulaValue;
            return keyValue;
        }
        /// <summary>
        /// Turns one assist formula into an arithmetic expression by replacing every call that
        /// AnalyseFormula finds in the lowercased, HTML-decoded text with its value. A value
        /// already in dicFormulaValue is used directly. Otherwise getdata reads a cell of another
        /// report, and get reads a template cell for a given year, period and department. An empty
        /// cell code in a get call makes the whole method return "0".
        /// </summary>
        private string GetReportData(string formula, string templateId, List<ReportKeyWordsDataDTO> keywordsList) {
            string result = string.Empty;
            List<Dictionary<string, string[]>> keyResult = new List<Dictionary<string, string[]>>();
            formula = formula.ToLower();
            formula = Server.HtmlDecode(formula);
            if (reportFormulaEngine == null) reportFormulaEngine = ServiceFactory.getService() as IReportFormulaEngine;
            keyResult = reportFormulaEngine.AnalyseFormula(formula);//分析出替代的KEY
            if (_IReportInterface == null) _IReportInterface = ServiceFactory.getService() as IReportInterface;
            string _keyYear = string.Empty, _keyMonth = string.Empty, _keyDept = string.Empty;
            string tepCode = string.Empty;
            string[] arrKeys = new string[] { };
            string _keyCode = string.Empty;
            string _yearFormula = string.Empty;
            string _keyDate = string.Empty;
            string _value = string.Empty;
            string funcName = string.Empty;
            // Each entry maps a call's text to its argument array. The next-to-last slot names the
            // function and the last slot holds the call text.
            foreach (Dictionary<string, string[]> item in keyResult) {
                foreach (KeyValuePair<string, string[]> dd in item) {
                    arrKeys = dd.Value;
                    double testDouble;
                    if ((dicFormulaValue != null) && dicFormulaValue.ContainsKey(dd.Key)) {
                        result = dicFormulaValue[dd.Key];
                    } else {
                        funcName = arrKeys[arrKeys.Length - 2];
                        if (funcName.ToLower() == "getdata") {
                            if (arrKeys.Length < 4) {
                                result = string.Empty;
                            } else {
                                // getdata needs at least four slots, with the template code and
                                // the cell address just before the function name. A failed lookup
                                // gives an empty value, which later becomes 0.
                                tepCode = arrKeys[arrKeys.Length - 4];//模板编码
                                _keyCode = arrKeys[arrKeys.Length - 3];//单元格位置
                                try {
                                    result = _IReportInterface.GetReportDataByCode(tepCode, _keyCode);
                                } catch (Exception) {
                                    result = string.Empty;
                                }
                            }
                        } else if (funcName.ToLower() == "get") {
                            Dictionary<string, ReportKeyWordsDataDTO> keyValueList = new Dictionary<string, ReportKeyWordsDataDTO>();
                            // get is evaluated only with 7 or 8 slots, and fewer slots give an
                            // empty value.
                            if (arrKeys.Length < 7) {
                                result = string.Empty;
                            } else if (arrKeys.Length == 7)//6参数的格式
                              {
                                // Six-argument layout: template code, cell code, year expression,
                                // period expression and department, then the function name and the
                                // call text. An empty template code means the current template.
                                tepCode = arrKeys[arrKeys.Length - 7];
                                if (tepCode.Length < 1) {
                                    tepCode = templateService.GetTemplateBasicByID(templateId).Code;
                                }
                                _yearFormula = arrKeys[arrKeys.Length - 5];
                                // Every keyword except KeyProof and KeyMonthEnd is copied into
                                // keyValueList, so the edits below leave the caller's objects
                                // alone. Dictionary.Add throws if two keywords share a name.
                                foreach (ReportKeyWordsDataDTO keyword in keywordsList) {
                                    if (keyword.KeyName.ToLower() == "keyyear") {
                                        _keyYear = keyword.KeyValue;
                                    }
                                    if (keyword.KeyName.ToLower() == "keymonth") {
                                        _keyMonth = keyword.KeyValue;
                                    }
                                    if (string.Compare(keyword.KeyName, "KeyProof", true) != 0 &&
                                        string.Compare(keyword.KeyName, "KeyMonthEnd", true) != 0) {
                                        ReportKeyWordsDataDTO dto = new ReportKeyWordsDataDTO();
                                        dto.ID = keyword.ID;
                                        dto.Code = keyword.Code;
                                        dto.Name = keyword.Name;
                                        dto.KeyDataType = keyword.KeyDataType;
                                        dto.KeyName = keyword.KeyName;
                                        dto.KeyValue = keyword.KeyValue;
                                        keyValueList.Add(keyword.KeyName, dto);
                                    }
                                }
                                // The year defaults to the login year. Each 年 in the year
                                // expression is replaced by it before CalculateFormula runs, so
                                // 年-1 is sent as the year followed by -1.
                                if (_keyYear.Length < 1)//别的地方传进来就不需要判断了
                                  {
                                    _keyYear = CurrentUser.LoginDate.Year.ToString();
                                }
                                _yearFormula = _yearFormula.Replace("年", _keyYear);
                                _yearFormula = reportFormulaEngine.CalculateFormula(_yearFormula);//替换掉“年”

                                _keyDate = arrKeys[arrKeys.Length - 4];
                                if (_keyMonth.Length < 1) {
                                    // The period defaults to the one containing the login date.
                                    // Both 月 and 季 are replaced by it before evaluation, and an
                                    // empty result falls back to the raw period or year.
                                    _keyMonth = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
                                }
                                _keyDate = _keyDate.Replace("月", _keyMonth);
                                _keyDate = _keyDate.Replace("季", _keyMonth);
                                _keyDate = reportFormulaEngine.CalculateFormula(_keyDate);
                                if (_keyDate == string.Empty) { _keyDate = _keyMonth; }
                                if (_yearFormula == string.Empty) { _yearFormula = _keyYear; }
                                // A year or period that evaluates to 0 puts 0 in place of the
                                // whole call and skips the numeric handling below, so nothing is
                                // recorded for that key.
                                if (_keyDate == "0" || _yearFormula == "0") {
                                    formula = formula.Replace(arrKeys[arrKeys.Length - 1], "0"); continue;
                                }
                                _keyCode = arrKeys[arrKeys.Length - 6];
                                if (_keyCode.Length < 1) {
                                    return "0";
                                }
                                _keyDept = arrKeys[arrKeys.Length - 3];
                                if (_keyDept.Length < 1) {
                                    _keyDept = FormReportCommon.GetCompanyName();
                                }
                                // KeyYear and KeyMonth must be in the keyword list. If either is
                                // missing, the indexer throws and the catch leaves an empty value.
                                // KeyDeptName is set only if present, and thousands separators are
                                // stripped from the value returned.
                                try {
                                    keyValueList["KeyYear"].KeyValue = _yearFormula;
                                    keyValueList["KeyMonth"].KeyValue = _keyDate;
                                    if (keyValueList.ContainsKey("KeyDeptName")) keyValueList["KeyDeptName"].KeyValue = _keyDept;
                                    result = _IReportInterface.GetReportDataByTemplateCode(tepCode, _keyCode, keyValueList);
                                } catch (Exception) {
                                    result = string.Empty;
                                }
                                result = result.Replace(",", string.Empty);
                            } else if (arrKeys.Length == 8)//7参数的格式
                              {
                                // Seven-argument layout: the same as the six-argument one, plus
                                // one slot between the department and the function name that this
                                // code does not read.
                                tepCode = arrKeys[arrKeys.Length - 8];//模板编码
                                if (tepCode.Length < 1) {
                                    tepCode = templateService.GetTemplateBasicByID(templateId).Code;
                                }
                                _yearFormula = arrKeys[arrKeys.Length - 6];
                                foreach (ReportKeyWordsDataDTO keyword in keywordsList) {
                                    if (keyword.KeyName.ToLower() == "keyyear") {
                                        _keyYear = keyword.KeyValue;
                                    }
                                    if (keyword.KeyName.ToLower() == "keymonth") {
                                        _keyMonth = keyword.KeyValue;
                                    }
                                    if (string.Compare(keyword.KeyName, "KeyProof", true) != 0 &&
                                        string.Compare(keyword.KeyName, "KeyMonthEnd", true) != 0) {
                                        keyValueList.Add(keyword.KeyName, new ReportKeyWordsDataDTO { ID = keyword.ID, Code = keyword.Code, Name = keyword.Name, KeyDataType = keyword.KeyDataType, KeyName = keyword.KeyName, KeyValue = keyword.KeyValue });
                                    }
                                }
                                if (_keyYear.Length < 1)//别的地方传进来就不需要判断了
                                  {
                                    _keyYear = CurrentUser.LoginDate.Year.ToString();
                                }
                                _yearFormula = _yearFormula.Replace("年", _keyYear);
                                _yearFormula = reportFormulaEngine.CalculateFormula(_yearFormula);//替换掉“年”

                                _keyDate = arrKeys[arrKeys.Length - 5];
                                if (_keyMonth.Length < 1) {
                                    _keyMonth = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
                                }
                                _keyDate = _keyDate.Replace("月", _keyMonth);
                                _keyDate = _keyDate.Replace("季", _keyMonth);
                                _keyDate = reportFormulaEngine.CalculateFormula(_keyDate);
                                if (_keyDate == string.Empty) { _keyDate = _keyMonth; }
                                if (_yearFormula == string.Empty) { _yearFormula = _keyYear; }
                                if (_keyDate == "0" || _yearFormula == "0") {
                                    // As in the six-argument form, the call text in the last slot
                                    // is replaced.
                                    formula = formula.Replace(arrKeys[arrKeys.Length - 1], "0"); continue;
                                }
                                _keyCode = arrKeys[arrKeys.Length - 7];
                                if (_keyCode.Length < 1) {
                                    return "0";
                                }
                                _keyDept = arrKeys[arrKeys.Length - 4];
                                if (_keyDept.Length < 1) {
                                    _keyDept = FormReportCommon.GetCompanyName();
                                }
                                try {
                                    keyValueList["KeyYear"].KeyValue = _yearFormula;
                                    keyValueList["KeyMonth"].KeyValue = _keyDate;
                                    if (keyValueList.ContainsKey("KeyDeptName")) keyValueList["KeyDeptName"].KeyValue = _keyDept;
                                    IReportInterface facade = ServiceFactory.getService() as IReportInterface;
                                    result = _IReportInterface.GetReportDataByTemplateCode(tepCode, _keyCode, keyValueList);
                                } catch (Exception) {
                                    result = string.Empty;
                                }
                                result = result.Replace(",", string.Empty);
                            }
                        } else {
                            result = string.Empty;
                        }
                    }
                    // Every value is then normalized. Commas are removed and an empty value
                    // becomes 0. A trailing % divides by 100, so 12.5% gives 0.125, or 0 if the
                    // rest does not parse. Anything that does not parse as a double becomes 0.
                    result = result.Replace(",", string.Empty);
                    if (result.Length < 1) {
                        result = "0";
                    }
                    testDouble = 0;
                    if (result.EndsWith("%")) {
                        result = result.Replace("%", string.Empty);
                        if (double.TryParse(result, out testDouble)) {
                            result = (testDouble / 100).ToString();
                        } else {
                            result = "0";
                        }
                    }

                    if (!double.TryParse(result, out testDouble)) {
                        result = "0";
                    }
                    // Negative values are wrapped in parentheses, so x- followed by a call worth
                    // -3 becomes x-(-3) rather than x--3. The key is lowercased to match the
                    // lowercased formula, and each key's first value is recorded in
                    // dicGetdata_Get_FormulaValue.
                    if (result.StartsWith("-")) {
                        formula = formula.Replace(dd.Key.ToLower(), string.Format("({0})", result));
                    } else {
                        formula = formula.Replace(dd.Key.ToLower(), result);
                    }; if (!dicGetdata_Get_FormulaValue.ContainsKey(dd.Key)) dicGetdata_Get_FormulaValue.Add(dd.Key, result);
                }
            }
            try {
                // One leading +, * or / is dropped, so +5 becomes 5. Commas are stripped only if
                // an operator remains. Either way the expression text is returned, not evaluated
                // here.
                if (formula.StartsWith("+") || formula.StartsWith("*") || formula.StartsWith("/")) {
                    formula = formula.Substring(1, formula.Length - 1);
                }
                if (formula.IndexOf("+") >= 0 || formula.IndexOf("-") >= 0 || formula.IndexOf("*") >= 0 || formula.IndexOf("/") >= 0) {
                    // 过滤掉千分符：报表里面写 get("年","月","项目-成本中心-岗位")<=5,000,000 这样的逗号进来的时候CalcComponent会有问题。
                    formula = formula.Replace(",", string.Empty);
                    result = formula;
                } else {
                    result = formula;
                }
            } catch (Exception) {
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Expands one date function call for GetDate formulas; any other flag returns an empty
        /// string. The text before the first ( is taken as the function name, so a formula with no
        /// ( throws. tyear, tmonth, tday and tdate become {ufo}$T followed by the login year,
        /// month, day or short date string. tweek becomes a Chinese weekday name indexed by
        /// DayOfWeek, with Sunday as 0. An unknown name returns empty.
        /// </summary>
        private string GetFormulaResult(FormulaTypeFlag _FormulaTypeFlag, string orientFormula) {
            string result = string.Empty;
            string formula = string.Empty; string funcName = string.Empty;

            if (_FormulaTypeFlag == FormulaTypeFlag.GetDate) {
                #region tyear
                int index = orientFormula.IndexOf("(");
                funcName = orientFormula.Substring(0, index);
                switch (funcName.ToLower()) {
                    case "tyear":
                        result = "{ufo}$T" + CurrentUser.LoginDate.Year.ToString();
                        break;
                    case "tmonth":
                        result = "{ufo}$T" + CurrentUser.LoginDate.Month.ToString();
                        break;
                    case "tday":
                        result = "{ufo}$T" + CurrentUser.LoginDate.Day.ToString();
                        break;
                    case "tdate":
                        result = "{ufo}$T" + CurrentUser.LoginDate.ToShortDateString();
                        break;
                    case "tweek":
                        result = new string[] { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" }[Convert.ToInt32(CurrentUser.LoginDate.DayOfWeek.ToString("d"))].ToString();
                        break;
                    default:
                        break;
                }
                #endregion
            } else {
                return string.Empty;
            }
            if (result.Length > 0) {
                // The call, with or without an empty quoted argument, is replaced by the value,
                // and then quotes and + signs are removed. For login month m, tmonth()+"x" becomes
                // {ufo}$Tmx.
                result = orientFormula.Replace(funcName + "()", result).Replace(funcName + "(\"\")", result).Replace("\"", string.Empty);
                result = result.Replace("+", string.Empty);
            }
            return result;
        }
        /// <summary>
        /// Maps each distinct date formula text to its expansion by GetFormulaResult, keeping the
        /// first occurrence.
        /// </summary>
        private Dictionary<string, string> GetDateData(List<string> list) {
            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            foreach (string item in list) {
                if (!keyValue.ContainsKey(item)) keyValue.Add(item, GetFormulaResult(FormulaTypeFlag.GetDate, item));
            }
            return keyValue;
        }
        /// <summary>
        /// 得出公式结果
        /// </summary>
        /// <param name="formulasDTOList">公式集合</param>
        /// <param name="typeFlag">公式类型</param>
        /// <param name="keywordsList">关键字</param>
        /// <returns>公式结果</returns>
        public Dictionary<int, Dictionary<string, string>> GetUIFormulaResult(List<ReportTemplateFormulasDTO> formulasDTOList,//公式集合
            FormulaTypeFlag typeFlag, List<ReportKeyWordsDataDTO> keywordsList) {
            // formulaList is declared outside the loop, so the list used for each DTO also holds
            // the formulas of every DTO before it.
            List<string> formulaList = new List<string>();
            string formulasString = string.Empty;
            string onlyFormula = string.Empty;
            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            Dictionary<int, Dictionary<string, string>> SheetResult = new Dictionary<int, Dictionary<string, string>>();
            foreach (ReportTemplateFormulasDTO item in formulasDTOList) {
                // The whole FormulaText is lowercased before parsing. Element and attribute names
                // therefore match in any case, and formulas reach GetFormulaResult and
                // GetReportData in lowercase.
                formulasString = item.FormulaText.ToLower();
                try {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(formulasString);
                    XmlElement root = xmlDoc.DocumentElement;
                    if (root.ChildNodes.Count > 0 && root.ChildNodes[0].Name.ToLower() == "sheet") {
                        foreach (XmlNode sheetChild in root.ChildNodes[0]) {
                            // Only children whose type attribute equals the flag's name, ignoring
                            // case and surrounding spaces, are read; for example, assistformula
                            // matches AssistFormula. Each of their child nodes that carries a
                            // formulatext attribute adds its filtered value.
                            if (sheetChild.Attributes["type"] != null && sheetChild.Attributes["type"].Value.ToLower().Trim() == typeFlag.ToString().ToLower()) {
                                foreach (XmlNode formulaNode in sheetChild.ChildNodes) {
                                    if (formulaNode.Attributes["formulatext"] != null && formulaNode.Attributes["formulatext"].ToString().Length > 0) {
                                        onlyFormula = formulaNode.Attributes["formulatext"].Value;
                                        onlyFormula = FilterFormula(onlyFormula, typeFlag);
                                        formulaList.Add(onlyFormula);
                                    }
                                }
                            }
                        }
                    }
                } catch (Exception ex) { }
                // Parse errors are swallowed, and any formulas already added are kept. Only
                // GetDate, KeyWords and AssistFormula are computed; any other flag stores an empty
                // dictionary. The first result for a sheet number wins.
                if (formulaList.Count > 0) {
                    keyValue = new Dictionary<string, string>();
                    if (typeFlag == FormulaTypeFlag.GetDate) {
                        //是日期
                        keyValue = GetDateData(formulaList);
                    }
                    if (typeFlag == FormulaTypeFlag.KeyWords) {
                        //是关键字、//分页关键字
                        keyValue = GetKeyWordsData(formulaList, item.TemplateID, keywordsList);
                    }
                    if (typeFlag == FormulaTypeFlag.AssistFormula) {
                        //是辅助公式
                        keyValue = GetAssistData(formulaList, item.TemplateID, keywordsList);
                    }

                    if (!SheetResult.ContainsKey(item.Sheet)) { SheetResult.Add(item.Sheet, keyValue); }
                }
            }
            return SheetResult;
        }
        /// <summary>
        /// Removes double quotes for GetDate, PageKeyWords, KeyWords and Exchange. Any other flag,
        /// such as AssistFormula, returns the text unchanged, so assist formulas keep their quoted
        /// arguments for AnalyseFormula.
        /// </summary>
        private string FilterFormula(string formula, FormulaTypeFlag flag) {
            string retVal = formula;
            switch (flag) {
                case FormulaTypeFlag.GetDate:
                    retVal = formula.Replace("\"", string.Empty);
                    break;
                case FormulaTypeFlag.PageKeyWords:
                    retVal = formula.Replace("\"", string.Empty);
                    break;
                case FormulaTypeFlag.KeyWords:
                    retVal = formula.Replace("\"", string.Empty);
                    break;
                case FormulaTypeFlag.Exchange:
                    retVal = formula.Replace("\"", string.Empty);
                    break;
            }
            return retVal;
        }
    }
}
