using AjaxPro;
using System.Text;
using System.Data;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Collections;
using System.Web;
using System.Security;
using System.Text.RegularExpressions;

using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.TUFO.FormReport.DTO;
using System.Xml;
using Ufida.T.TUFO.FormReport.UIP;

using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
public partial class ReportPage : Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase
{
    #region 加载

    /// <summary>
    /// Returns early, leaving clientScript and calcReportjs untouched, when no basic record exists
    /// for reportId. Otherwise it appends the open script after any existing clientScript content
    /// and replaces calcReportjs.
    /// </summary>
    private void LoadReport(string reportId)
    {
        // The service is resolved lazily and cached in the field, so every entry point below
        // repeats this check before first use.
        if (_IReportInterface == null)
        {
            _IReportInterface = ServiceFactory.getService() as IReportInterface;
        }

        // One entry per sheet; the loop below reads Sheet, Rows, Cols, TemplateChanged and
        // ReportData from each entry.
        List<ReportDataDTO> reportData = _IReportInterface.GetReportDataByID(reportId);

        string rowString = string.Empty;
        string colString = string.Empty;
        string customJs = string.Empty;
        // Declares obj as the cell control's DOM element; the customJs built below assigns it to
        // GBill when cellTOBillOne is still null.
        string startCell = "var obj = document.getElementById(\"" + PageCommon.GetCellName() + "\");\r\n  ";

        StringBuilder calcReportjs = new StringBuilder();
        string xmldata = string.Empty;
        

        //设置标题
        ReportBasicDTO basicDTO = _IReportInterface.GetReportBasicByID(reportId);

        //缓存关键字功能
        List<ReportKeyWordsDataDTO> keyList = keyWordsService.GetReportKeyValue(reportId);
        // Keyword values are kept in session under this page's updateId before the basic-record
        // check, so they are stored even when the method returns early.
        TPContext.Current.Session[this.updateId] = keyList;


        if (basicDTO != null)
        {
            this.templateId = basicDTO.TemplateId;
        }
        else
        {
            return;
        }

        // Constructed with cellTOBillOne, the same variable name the generated script declares for
        // the cell object.
        CellScriptCreator scriptHelper = new CellScriptCreator("cellTOBillOne");

        // Stored sheet data is replayed only for reports flagged 已经计算 or 已确认; for any other flag
        // calcReportjs stays empty and only the open script is produced.
        if (basicDTO.ReportFlag == ReportFlagDTO.已经计算 || basicDTO.ReportFlag == ReportFlagDTO.已确认)
        {
            //取出数据
            calcReportjs.Append("try{ var xmlData='';\r\n ");

            if (reportData.Count > 0)
            {
                // Row and column scripts are gathered for every sheet, but sheet content is
                // replayed only where TemplateChanged is 已经改变. With sheets 0 and 1 and only sheet
                // 1 changed, calcReportjs gets ClearReport(1) and ShowReportData(xmlData,1) and
                // nothing for sheet 0.
                foreach (ReportDataDTO dataDTO in reportData)
                {
                    rowString += scriptHelper.SetRows(dataDTO.Rows, dataDTO.Sheet);
                    colString += scriptHelper.SetCols(dataDTO.Cols, dataDTO.Sheet);

                    if (dataDTO.TemplateChanged == TemplateChangeFlagDTO.已经改变)
                    {
                        // The stored data passes through ConvertFormReportXml and then
                        // CreateReportJson before being placed inside a single-quoted JavaScript
                        // literal.
                        xmldata = this.AdaptJsonXml(dataDTO.ReportData);

                        xmldata = FormReportCommon.CreateReportJson(xmldata,false);


                        calcReportjs.Append("ClearReport(" + dataDTO.Sheet.ToString() + ");\r\n");
                        calcReportjs.Append("xmlData='" + xmldata + "';\r\n");
                        calcReportjs.Append("  ShowReportData(xmlData," + dataDTO.Sheet.ToString() + ");\r\n");
                    }
                }

                //初始化Bill.NET对象
                customJs = scriptHelper.Login();
            }

            // Closing the try here means an error in any sheet replay is ignored, and CalculateAll
            // and resetCellsFormulaWithRefrence still run afterwards, in that order.
            calcReportjs.Append("}catch(ex){}cellTOBillOne.CalculateAll();resetCellsFormulaWithRefrence();");
        }

        // Creates the cell object only when the page has none yet, and points GBill at the obj
        // element declared by startCell.
        customJs = (" if (cellTOBillOne == null) \r\n {cellTOBillOne = new Ufida.T.cellTOBillOne();\r\n GBill = obj;\r\n}");

        string clearCell = "";
        clearCell = " cellTOBillOne.Clear(2); \r\n  GBill.FD('SetModified', '0');\r\n";

        // The report id is JavaScript-string encoded before being put in quotes;
        // ReportPage.Download is called with the ShowList operation name and its .value is read
        // directly and handed to Open2Base64 through GBill.
        string openValue = " var Base64String = ReportPage.Download('" + HttpUtility.JavaScriptStringEncode(reportId) +"', '"+FormReportControlerBase.OperatorType.ShowList.ToString()+"').value;\r\n ";
        openValue += " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";


        // Resulting script order: element lookup, cell object creation, download and open, row and
        // column settings, then clearCell. Both branches build the same tail; the condition only
        // decides whether earlier clientScript content is kept in front.
        this.clientScript = (this.clientScript.Length > 0 ? this.clientScript + startCell + customJs + openValue + rowString + colString
            + clearCell : startCell + customJs + openValue + rowString + colString + clearCell);


        this.calcReportjs = calcReportjs.ToString();
        // The stored calcReportjs is the replay script after MarkDeffrence has processed it.
        this.calcReportjs = this.MarkDeffrence(calcReportjs.ToString());
    }

    /// <summary>
    /// Same data flow as LoadReport, but emits script for an asynchronous cell API: every cell call
    /// is awaited, the cell object comes from BillOneHelper.GetPackedBillOne, and GBill is that
    /// object instead of the DOM element. Because await is legal only inside an async function, the
    /// assembled clientScript is wrapped in one immediately invoked async function and the
    /// calculation tail gets its own.
    /// </summary>
    private void LoadReport_New(string reportId)
    {
        if (_IReportInterface == null)
        {
            _IReportInterface = ServiceFactory.getService() as IReportInterface;
        }

        List<ReportDataDTO> reportData = _IReportInterface.GetReportDataByID(reportId);

        string rowString = string.Empty;
        string colString = string.Empty;
        string customJs = string.Empty;
        string startCell = "var obj = document.getElementById(\"" + PageCommon.GetCellName() + "\");\r\n  ";

        StringBuilder calcReportjs = new StringBuilder();
        string xmldata = string.Empty;

        //设置标题
        ReportBasicDTO basicDTO = _IReportInterface.GetReportBasicByID(reportId);

        List<ReportKeyWordsDataDTO> keyList = keyWordsService.GetReportKeyValue(reportId);
        TPContext.Current.Session[this.updateId] = keyList;

        if (basicDTO != null)
        {
            this.templateId = basicDTO.TemplateId;
        }
        else
        {
            return;
        }

        CellScriptCreator scriptHelper = new CellScriptCreator("cellTOBillOne");

        if (basicDTO.ReportFlag == ReportFlagDTO.已经计算 || basicDTO.ReportFlag == ReportFlagDTO.已确认)
        {
            //取出数据
            calcReportjs.Append("try{ var xmlData='';\r\n ");

            if (reportData.Count > 0)
            {
                foreach (ReportDataDTO dataDTO in reportData)
                {
                    rowString += scriptHelper.SetRows(dataDTO.Rows, dataDTO.Sheet);
                    colString += scriptHelper.SetCols(dataDTO.Cols, dataDTO.Sheet);

                    if (dataDTO.TemplateChanged == TemplateChangeFlagDTO.已经改变)
                    {
                        xmldata = this.AdaptJsonXml(dataDTO.ReportData);

                        xmldata = FormReportCommon.CreateReportJson(xmldata,false);

                        // These awaits sit inside the try opened above and are not wrapped in an
                        // async function by this method, so the place that runs calcReportjs has
                        // to supply that context; only the calculation tail is wrapped here.
                        calcReportjs.Append("await ClearReport(" + dataDTO.Sheet.ToString() + ");\r\n");
                        calcReportjs.Append("xmlData='" + xmldata + "';\r\n");
                        calcReportjs.Append("  await ShowReportData(xmlData," + dataDTO.Sheet.ToString() + ");\r\n");
                    }
                }

                //初始化Bill.NET对象
                customJs = scriptHelper.Login();
            }

            // CalculateAll is awaited before resetCellsFormulaWithRefrence, so references are
            // reset only after all cells have been recalculated.
            calcReportjs.Append("}catch(ex){} (async function(){await cellTOBillOne.CalculateAll();await resetCellsFormulaWithRefrence();})()");
        }

        // GBill and cellTOBillOne refer to the same packed object here, so the FDMore calls below
        // go through it.
        customJs = (" if (cellTOBillOne == null) \r\n {cellTOBillOne = await BillOneHelper.GetPackedBillOne();\r\n GBill = cellTOBillOne;\r\n}");

       
        string clearCell = ""; 

       clearCell = " await cellTOBillOne.Clear(2); \r\n  await GBill.FDMore('SetModified', '0');\r\n";

        string openValue = " var Base64String = ReportPage.Download('" + HttpUtility.JavaScriptStringEncode(reportId) + "', '" + FormReportControlerBase.OperatorType.ShowList.ToString() + "').value;\r\n ";
        // The awaited FDMore result is an object, and its value field is taken.
        openValue += " var k = (await GBill.FDMore(\"Open2Base64\", Base64String)).value;\r\n ";


        this.clientScript = (this.clientScript.Length > 0 ? this.clientScript + startCell + customJs + openValue + rowString + colString
            + clearCell : startCell + customJs + openValue + rowString + colString + clearCell);


        // The whole clientScript, including any prefix kept from earlier, goes into one async
        // wrapper. Calling this method twice on the same page nests the earlier wrapper inside the
        // new one.
        StringBuilder mythis = new StringBuilder();
        mythis.Append("(async function(){");
        mythis.Append(this.clientScript);
        mythis.Append("})();");
        this.clientScript = mythis.ToString();

        this.calcReportjs = calcReportjs.ToString();
        this.calcReportjs = this.MarkDeffrence(calcReportjs.ToString());
    }

    /// <summary>
    /// Thin wrapper over ConvertFormReportXml, applied to stored sheet data before
    /// CreateReportJson.
    /// </summary>
    private string AdaptJsonXml(string xmlData)
    {
        return Ufida.T.TUFO.FormReport.UIP.FormReportCommon.ConvertFormReportXml(xmlData);
    }
    /// <summary>
    /// Parses an XML string whose root holds nodes with row and col attributes, and registers one
    /// client script block containing a createScript.S call per non-empty node. Empty input, a root
    /// without children and malformed XML register nothing.
    /// </summary>
    private void ShowReportData(string result)
    {
        if (result == string.Empty)
        {
            return;
        }

        try
        {
            XmlDocument xDoc = new XmlDocument();

            xDoc.LoadXml(result);
            XmlElement rootRef = xDoc.DocumentElement;

            if (rootRef.ChildNodes.Count < 1)
            {
                return;
            }


            int nodeSize = rootRef.ChildNodes.Count;

            CellScriptCreator createScript = new CellScriptCreator(PageCommon.GetCellName());

            StringBuilder clientScript = new StringBuilder();

            clientScript.Append(" <script lanuage=\"javascript\" type=\"text/javascript\" >\r\n");

            foreach (XmlNode istring in rootRef.ChildNodes)
            {

                // Nodes missing either attribute, or with empty inner text, are skipped. The
                // length test uses the untrimmed text, so whitespace-only text still produces a
                // call with an empty string after Trim.
                if (istring.Attributes["row"] != null && istring.Attributes["col"] != null && istring.InnerText.Length > 0)
                {
                    // S receives col first, then row. Convert.ToInt32 throws FormatException on a
                    // non-numeric attribute, and that exception is not caught by the XmlException
                    // handler below.
                    clientScript.Append(createScript.S(Convert.ToInt32(istring.Attributes["col"].Value), Convert.ToInt32(istring.Attributes["row"].Value), istring.InnerText.Trim())).Append("\r\n");
                }
            }

            clientScript.Append("</script>").Append("\r\n");
            // The key is string.Empty with the page type, so ClientScriptManager ignores a second
            // registration with the same type and key within one request.
            this.ClientScript.RegisterClientScriptBlock(GetType(), string.Empty, clientScript.ToString());
        }
        catch (XmlException)
        {
            return;
        }
    }

    /// <summary>
    /// Builds &lt;script for=... event=...&gt; handlers binding eight events of the cell control to
    /// page functions and appends them to eventRegString. The first four forward to functions
    /// prefixed with the cell name: if GetCellName returned "cell1", MouseLClick would call
    /// cell1_MouseLClick(col, row, updn). The last four call fixed Report_ functions. Calling this
    /// twice appends every handler twice.
    /// </summary>
    private void CreateEvent()
    {
        StringBuilder jsEvent = new StringBuilder();

        jsEvent.Append("<script language=\"javascript\" for=\"" + PageCommon.GetCellName() + "\" event=\"MouseLClick(col,row,updn)\">\r\n");
        jsEvent.Append(PageCommon.GetCellName() + "_MouseLClick(col, row, updn)\r\n");
        jsEvent.Append("</script>\r\n");

        jsEvent.Append("<script language=\"javascript\" for=\"" + PageCommon.GetCellName() + "\" event=\"MenuStart(col, row,section)\">\r\n");
        jsEvent.Append(PageCommon.GetCellName() + "_MenuStart(col, row,section)\r\n");
        jsEvent.Append("</script>\r\n");

        jsEvent.Append("<script language=\"javascript\" for=\"" + PageCommon.GetCellName() + "\" event=\"MenuCommand(col, row,itemid)\">\r\n");
        jsEvent.Append(PageCommon.GetCellName() + "_MenuCommand(col, row,itemid)\r\n");
        jsEvent.Append("</script>\r\n");

        jsEvent.Append("<script language=\"javascript\" for=\"" + PageCommon.GetCellName() + "\" event=\"InputFormula(col, row, processed)\">\r\n");
        jsEvent.Append(PageCommon.GetCellName() + "_InputFormula(col,row,processed)\r\n");
        jsEvent.Append("</script>\r\n");

        jsEvent.Append("<script language=\"javascript\" for=\"" + PageCommon.GetCellName() + "\" event=\"ChangeCell(col,row,text)\">\r\n");
        jsEvent.Append("Report_ChangeCell(col, row, text);\r\n");
        jsEvent.Append("</script>\r\n");

        jsEvent.Append("<script language=\"javascript\" for=\"" + PageCommon.GetCellName() + "\" event=\"MouseDClick(col,row)\">\r\n");
        jsEvent.Append("Report_MouseDClick(col, row);\r\n");
        jsEvent.Append("</script>\r\n");

        jsEvent.Append("<script language=\"javascript\" for=\"" + PageCommon.GetCellName() + "\" event=\"KeyDown(KeyCode,Shift)\">\r\n");
        jsEvent.Append("Report_KeyDown(KeyCode,Shift);\r\n");
        jsEvent.Append("</script>\r\n");

        jsEvent.Append("<script language=\"javascript\" for=\"" + PageCommon.GetCellName() + "\" event=\"MouseRClick(col,row,updn)\">\r\n");
        jsEvent.Append("Report_MouseRClick(col, row, updn);\r\n");
        jsEvent.Append("</script>\r\n");


        this.eventRegString += jsEvent.ToString();
    }

    private void ActionEvent()
    {
    }

    #endregion 

    #region 页面方法

    /// <summary>
    /// Creates a report in state 工作中 with one default ReportDataDTO and keywords filled by
    /// SetKeyList, and returns the new id on success. A false result from the service, or any
    /// exception, yields an empty string, so callers must test for empty.
    /// </summary>
    [AjaxMethod()]
    public string CreateReport(string reportName, string templateId,int rows,int cols,int sheet)
    {
        //创建报表
        if (_IReportInterface == null)
        {
            _IReportInterface = ServiceFactory.getService() as IReportInterface;
        }

        string reportId = string.Empty;
        
        try
        {
            // The id is taken from the service before anything is saved, so the same id goes into
            // the basic record and into SetKeyList.
            reportId = _IReportInterface.GetReportId().ToString();
            ReportFormatDTO reportFormatDTO = new ReportFormatDTO();
            ReportBasicDTO updateDTO = new ReportBasicDTO();
            // .Date keeps only the day, so both dates are stored at midnight.
            updateDTO.CreateDate = DateTime.Now.Date;
            updateDTO.Createor = this.CurrentUser.PersonName;
            updateDTO.Memo = string.Empty;
            updateDTO.ReportFlag = ReportFlagDTO.工作中;
            updateDTO.ReportID = reportId;
            updateDTO.ReportName = reportName;
            updateDTO.TemplateId = templateId;
            updateDTO.TypeID = string.Empty;
            updateDTO.UpdateDate = DateTime.Now.Date;
            updateDTO.Updater = string.Empty;

            ReportDataDTO dataDTO = new ReportDataDTO();
           
            List<ReportDataDTO> detailList = new List<ReportDataDTO>();
            detailList.Add(dataDTO);

            
            List<ReportKeyWordsDataDTO> keyList = new List<ReportKeyWordsDataDTO>();
            this.SetKeyList(keyList, reportId);

            if (_IReportInterface.CreateReport(updateDTO, reportFormatDTO, detailList, keyList, ReportFlagDTO.工作中))
            {
                return reportId;
            }
            return string.Empty;

        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Joins the service's check messages, each followed by Environment.NewLine and a semicolon,
    /// and removes only the final semicolon. Messages "A" and "B" give "A\r\n;B\r\n" on Windows; an
    /// empty collection gives an empty string.
    /// </summary>
    [AjaxMethod()]
    public string CheckReport(string reportId)
    {
        StringBuilder resultMessage = new StringBuilder();

        if (_IReportInterface == null)
        {
            _IReportInterface = ServiceFactory.getService() as IReportInterface;
        }

        //检查
        ICollection<string> iCollectionResult = _IReportInterface.CheckReportData(reportId);

        foreach (string itei in iCollectionResult)
        {
            resultMessage.Append(itei).Append(Environment.NewLine+";");
        }
        string ReturnReportId = string.Empty;
        ReturnReportId = resultMessage.ToString();

        if (ReturnReportId.EndsWith(";")) { ReturnReportId = ReturnReportId.Substring(0, ReturnReportId.Length - 1); }
        return ReturnReportId;
    }
   

    private List<string> CheckData(List<ReportFormulaCheckDTO> dtoList, Dictionary<int, DataTable> keyValue)
    {
        Dictionary<string, string> adicList = new Dictionary<string, string>();

        foreach (ReportFormulaCheckDTO itemDTO in dtoList)
        {
            if (!adicList.ContainsKey(itemDTO.Formulas))
            {
                adicList.Add(itemDTO.Formulas, itemDTO.ErrDescript);
            }
        }


        List<string> resultList = new List<string>();

        foreach (KeyValuePair<int, DataTable> item in keyValue)
        {
        }

        return resultList;
    }



    /// <summary>
    /// Compares currentOperate case-insensitively with the ShowList and ShowTemplate operation
    /// names. ShowList looks up a report record and ShowTemplate looks up a template with the same
    /// id; any other value returns false. A record counts as existing only when its name is
    /// non-empty.
    /// </summary>
    [AjaxMethod()]
    public bool ExistReport(string reportId, string currentOperate)
    {

        if (_IReportInterface == null)
        {
            _IReportInterface = ServiceFactory.getService() as IReportInterface;
        }
        if (String.Compare(currentOperate, OperatorType.ShowList.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            ReportBasicDTO basicDTO = _IReportInterface.GetReportBasicByID(reportId);
            if (basicDTO != null && basicDTO.ReportName.Length > 0)
            {
                return true;
            }
            return false;
        }
        else if (String.Compare(currentOperate, OperatorType.ShowTemplate.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
        {
            if (this.templateService.GetTemplateBasicByID(reportId).Name.Length > 0)
            {
                return true;
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Returns false for a pageId that is not a valid GUID. For "ReportData" it returns true when
    /// the stored format's UpdateID equals thisUpdateId, using ordinal string equality. For
    /// "ReportTemplate" it only checks whether session holds "_saveTUFOData_basicDTO" and ignores
    /// both ids. The operateType match is case-insensitive.
    /// </summary>
    [AjaxMethod()]
    public bool HasUpdated(string thisUpdateId, string pageId, string operateType)
    {
        if (!PageCommon.IsGuidValidate(pageId))
        {
            return false;
        }

        if (String.Compare(operateType, "ReportData", StringComparison.OrdinalIgnoreCase) == 0)
        {
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }

            ReportFormatDTO formatDTO = _IReportInterface.GetReportFormatByID(pageId);

            if (formatDTO.UpdateID == thisUpdateId)
            {
                return true;
            }
            return false;

        }
        else if (String.Compare(operateType, "ReportTemplate", StringComparison.OrdinalIgnoreCase) == 0)
        {
            if (TPContext.Current.Session["_saveTUFOData_basicDTO"] != null)
            {
                return true;
            }
            return false;
        }


        return false;
    }

    /// <summary>
    /// Returns a fresh id from the service as a string; no report is created.
    /// </summary>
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
    /// Picks the first formula set whose Sheet equals sheetIndex; if none matches, a new default
    /// ReportTemplateFormulasDTO is passed on. Unlike the report service, the template service is
    /// resolved again on every call.
    /// </summary>
    public string CalcReport(string templateId, List<ReportKeyWordsDataDTO> keywordsList, int sheetIndex,string sessionId,int rows,int cols)
    {
        //计算
        ITemplateInterface ITemplateReportFormulaService = ServiceFactory.getService() as ITemplateInterface;
        List<ReportTemplateFormulasDTO> allFormulaDTOList = ITemplateReportFormulaService.GetTemplateFormulasByID(templateId);
        ReportTemplateFormulasDTO dto = new ReportTemplateFormulasDTO();
        foreach (ReportTemplateFormulasDTO itemDTO in allFormulaDTOList)
        {
            if (itemDTO.Sheet == sheetIndex)
            {
                dto = itemDTO;
                break;
            }
        }   

        return CalcReport(templateId, keywordsList,sheetIndex, dto,sessionId,rows,cols);

    }

    /// <summary>
    /// Lowercases the whole formula text before parsing, so element names, attribute values and the
    /// extracted formula are all lowercase. Only the root's first child is examined, and it must be
    /// a sheet element. The inner XML of its first formula child with type "assist" becomes
    /// assistFormulaString. When nothing matches or parsing fails, assistFormulaString keeps its
    /// previous value. A formula node without a type attribute throws, which the catch-all absorbs,
    /// ending the search.
    /// </summary>
    private void DigAssistFormula(ReportTemplateFormulasDTO formulaDTO)
    {
        string result = string.Empty;
       
        if (formulaDTO.FormulaText.Length > 0)
        {
            try
            {
                string resultString = formulaDTO.FormulaText.ToLower().Trim();
                XmlDocument xDoc = new XmlDocument();

                xDoc.LoadXml(resultString);
                XmlElement rootRef = xDoc.DocumentElement;

                if (rootRef.ChildNodes.Count > 0)
                {
                    if (rootRef.ChildNodes[0].Name.ToLower() == "sheet")
                    {
                        if (rootRef.ChildNodes[0].ChildNodes.Count > 0)
                        {
                            foreach (XmlNode node in rootRef.ChildNodes[0].ChildNodes)
                            {
                                if(node.Name.ToLower() == "formula" && node.Attributes["type"].Value=="assist")
                                {
                                    assistFormulaString = node.InnerXml;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Returns an empty string for a templateId that is not a valid GUID; a null keyword list is
    /// replaced by an empty one. The engine's sheet XML is then rewritten by three substitution
    /// passes and reduced to the formula nodes of its first sheet element.
    /// </summary>
    public string CalcReport(string templateId, List<ReportKeyWordsDataDTO> keywordsList, int sheetIndex, ReportTemplateFormulasDTO formulasDTO, string sessionId,int rows,int cols)
    {
        //计算
        if (!PageCommon.IsGuidValidate(templateId))
        {
          return string.Empty;
        }

        if (keywordsList == null)
        {
            keywordsList = new List<ReportKeyWordsDataDTO>();
        }

        Dictionary<int, string> totalDict = new Dictionary<int, string>();

        if (this.reportFormulaEngine == null)
        {
            this.reportFormulaEngine = ServiceFactory.getService() as IReportFormulaEngine;
        }
        

        this.creTitleMapKeyValue(templateId, keywordsList);
        // Also fills the dicFormulaValue field through the out parameter; that map is copied into
        // session under templateId+"_DetailFormulaValueList".
        string strResult = reportFormulaEngine.CalculateReport(templateId, keywordsList, sheetIndex, out dicFormulaValue);

        //for debug
        TPContext.Current.Session[templateId+"_DetailFormulaValueList"] = dicFormulaValue;

        totalDict.Add(sheetIndex, strResult);

        //公式处理
        List<ReportTemplateFormulasDTO> allFormulaDTOList = new List<ReportTemplateFormulasDTO>();
        allFormulaDTOList.Add(formulasDTO);
        
        // Must run before the ReplaceFormulaValue passes, because they substitute values into
        // assistFormulaString as well as into the sheet text.
        DigAssistFormula(formulasDTO);

        // The passes run in the order Custmer, NonAdjust, Erp, and each one works on text already
        // changed by the previous pass, so a later key can match a value inserted earlier.
        ReplaceFormulaValue(allFormulaDTOList, FormulaTypeFlag.Custmer, ref totalDict, keywordsList);
        ReplaceFormulaValue(allFormulaDTOList, FormulaTypeFlag.NonAdjust, ref totalDict, keywordsList);
        ReplaceFormulaValue(allFormulaDTOList, FormulaTypeFlag.Erp, ref totalDict, keywordsList);

        XmlDocument xDoc = new XmlDocument();
        string resultString = string.Empty;
        string partialString = string.Empty;
        // totalDict holds one entry here, so the loop runs once. On a parse failure resultString
        // is cleared, the cleaned text is written to a timestamped file under the application's
        // Templates folder, and the loop stops.
        foreach (KeyValuePair<int, string> item in totalDict)
        {
            partialString = item.Value;
            // Strips quoted-concatenation markers. Tracing "x+&quot;y&quot;+z": the first replace
            // gives "xy&quot;+z", and the second gives "xyz".
            partialString = partialString.Replace("+&quot;", string.Empty);
            partialString = partialString.Replace("&quot;+", string.Empty);
            partialString = partialString.Replace("\"\"", string.Empty);

            this.DealPageInfo(ref partialString,rows,cols);
               
            try
            {
                xDoc.LoadXml(partialString);
                XmlElement rootRef = xDoc.DocumentElement;

                if (rootRef.ChildNodes.Count > 0)
                {

                    // Only formula children of the root's first child are collected, only when
                    // that child is a sheet element, and only those with a type attribute. Each
                    // contributes its inner XML preceded by CRLF.
                    if (rootRef.ChildNodes[0].Name.ToLower() == "sheet")
                    {
                            foreach (XmlNode node in rootRef.ChildNodes[0])
                            {
                                if (node.Name.ToLower()=="formula" && node.Attributes["type"]!=null)
                                {
                                    resultString += "\r\n" + node.InnerXml;
                                }
                            }
                    }
                }
            }
            catch (Exception )
            {
                resultString = string.Empty;
                string resultFile = string.Format("tufo_{0}_{1}_ErrorResult.txt", DateTime.Now.ToString("yyyy-MM-dd_HH_mm_ss_fff"), TPContext.Current.User.UserName);
                TUFOUipLogs irl = new TUFOUipLogs(this.Request.MapPath("~") + "\\Templates", resultFile);
                irl.addContent(partialString);
                irl.writeLogs();
                break;
            }
        }

        // Replaces "/0" with "*0" when the 0 is not followed by a dot or digit: "A/0" becomes
        // "A*0", while "A/0.5" and "A/05" stay unchanged.
        resultString = Regex.Replace(resultString, @"/0(?![.\d])", "*0");
        resultString = "<formula>" + resultString + "</formula>";

        // Keywords go to session under sessionId; CalcAssistFormula then stores the assist formula
        // under "Assist"+sessionId.
        TPContext.Current.Session[sessionId] = keywordsList;

        this.CalcAssistFormula(sessionId);
        return FormReportCommon.CreateReportJson(resultString,false);
    }

    /// <summary>
    /// Turns a &lt;formula&gt; document into data items, one per child whose row is non-zero. row,
    /// col and formulatext are method-level variables, so a node missing an attribute reuses the
    /// previous node's value. A first node without row fails in Convert.ToInt32 on the empty
    /// string.
    /// </summary>
    private List<FormReportCommon.DataItem> CreateItem(string formula)
    {
        string row = string.Empty;
        string col = string.Empty;
        string formulatext = string.Empty;
        string text = string.Empty;
        string result = string.Empty;

        

        List<FormReportCommon.DataItem> itemList = new List<FormReportCommon.DataItem>();

        XmlDocument xDoc = new XmlDocument();

        formula= Regex.Replace(formula, @"/0(?![.\d])", "*0");

        if (String.IsNullOrEmpty(formula))
        {
            return itemList;
        }

        xDoc.LoadXml(formula);
        XmlElement rootRef = xDoc.DocumentElement;

        if (rootRef.ChildNodes.Count > 0)
        {
            foreach (XmlNode node in rootRef.ChildNodes)
            {
                FormReportCommon.DataItem dataItem = new FormReportCommon.DataItem();

                if (node.Attributes["row"] != null)
                {
                    row = node.Attributes["row"].Value.ToString();

                    dataItem.R = row;
                }

                 //得到第一行数据
                if (Convert.ToInt32(row) != 0)
                {
                    if (node.Attributes["col"] != null)
                    {
                        col = node.Attributes["col"].Value.ToString();
                        dataItem.C = col;
                    }

                    int ar = 0;
                    if (node.Attributes["formulatext"] != null)
                    {
                        formulatext = node.Attributes["formulatext"].Value.ToString();

                        //处理千分位公式问题
                        formulatext = formulatext.Replace(",", string.Empty);


                        // Texts containing an operator are sent to reportFormulaEngine, which must
                        // already be set, as CalcReport does. The node is then dropped when the
                        // comma-stripped text parses as Int32 ("1000" or "-5"); otherwise the text
                        // is recorded as the item's formula, as with "A1+B1".
                        if (formulatext.IndexOf("+") >= 0 || formulatext.IndexOf("-") >= 0 || formulatext.IndexOf("*") >= 0 || formulatext.IndexOf("/") >= 0)
                        {
                            result = this.reportFormulaEngine.CalculateFormula(formulatext);

                            if (result != "0" && result != String.Empty && Int32.TryParse(formulatext, out ar))
                            {
                                continue;
                            }
                            dataItem.F = formulatext;
                        }

                        if (Int32.TryParse(formulatext, out ar))
                        {
                            continue;
                        }
                        dataItem.F = formulatext;
                    }

                    dataItem.T = node.InnerText;

                    itemList.Add(dataItem);
                }
            }
        }

        return itemList;
    }

    /// <summary>
    /// Same walk as CreateItem, with the same carried-over variables and the row 0 skip, but with
    /// no comma stripping, no engine call and no integer filtering. The formula text is copied
    /// verbatim, and an empty string throws XmlException from LoadXml.
    /// </summary>
    private List<FormReportCommon.DataItem> CreateItemNonCalc(string formula)
    {
        string row = string.Empty;
        string col = string.Empty;
        string formulatext = string.Empty;
        string text = string.Empty;
       
        List<FormReportCommon.DataItem> itemList = new List<FormReportCommon.DataItem>();

        XmlDocument xDoc = new XmlDocument();

        formula = Regex.Replace(formula, @"/0(?![.\d])", "*0");
        xDoc.LoadXml(formula);
        XmlElement rootRef = xDoc.DocumentElement;

        if (rootRef.ChildNodes.Count > 0)
        {
            foreach (XmlNode node in rootRef.ChildNodes)
            {
                FormReportCommon.DataItem dataItem = new FormReportCommon.DataItem();

                if (node.Attributes["row"] != null)
                {
                    row = node.Attributes["row"].Value.ToString();

                    dataItem.R = row;
                }

                //得到第一行数据
                if (Convert.ToInt32(row) != 0)
                {
                    if (node.Attributes["col"] != null)
                    {
                        col = node.Attributes["col"].Value.ToString();
                        dataItem.C = col;
                    }


                    if (node.Attributes["formulatext"] != null)
                    {
                        formulatext = node.Attributes["formulatext"].Value.ToString();
                        dataItem.F = formulatext;
                    }

                    dataItem.T = node.InnerText;

                    itemList.Add(dataItem);
                }
            }
        }

        return itemList;
    }

    /// <summary>
    /// Wraps assistFormulaString in &lt;formula&gt; and parses it into items. When there are items,
    /// the string is rebuilt as cell elements with escaped formula and title; row 3, col 2, formula
    /// "A1+B1", title "x" gives &lt;cell row="3"  col="2" formulatext="A1+B1" &gt;x&lt;/cell&gt;.
    /// When parsing fails or yields nothing, the string keeps its earlier form without the added
    /// wrapper.
    /// </summary>
    private void CalcAssistFormula(string sessionId )
    {
        string _assistFormulaString = "<formula>" + this.assistFormulaString + "</formula>";
        string patten = " <cell row=\"$row$\"  col=\"$col$\" formulatext=\"$formula$\" >$title$</cell>";

        List<FormReportCommon.DataItem> itemList = new List<FormReportCommon.DataItem>();
        try
        {
            itemList = this.CreateItem(_assistFormulaString);
        }
        catch (XmlException){}

        StringBuilder newXml = new StringBuilder();

        if (itemList.Count > 0)
        {
            foreach (FormReportCommon.DataItem item in itemList)
            {
                string cell = patten.Replace("$row$", item.R);
                cell = cell.Replace("$col$", item.C);
                cell = cell.Replace("$formula$", SecurityElement.Escape(item.F));
                cell = cell.Replace("$title$", SecurityElement.Escape(item.T));

                newXml.Append(cell);
            }
            this.assistFormulaString = "<formula>" + newXml.ToString() + "</formula>";
        }

        // HTML-encoded before storing; CreateJson HtmlDecodes the session value before parsing it.
        this.assistFormulaString = HttpUtility.HtmlEncode(this.assistFormulaString);
        TPContext.Current.Session["Assist" + sessionId] = this.assistFormulaString;
    }

    /// <summary>
    /// When formula is empty and session holds an assist formula for sessionId, that decoded value
    /// is used instead; if nothing remains, an empty string is returned. Otherwise the items from
    /// CreateItem are serialized with AjaxPro's JavaScriptSerializer.
    /// </summary>
    [AjaxMethod()]
    public string CreateJson(string formula,string sessionId)
    {
        if (formula.Length < 1 && TPContext.Current.Session["Assist" + sessionId ] != null)
        {
            formula = HttpUtility.HtmlDecode(TPContext.Current.Session["Assist" + sessionId].ToString());
        }

        if (String.IsNullOrEmpty(formula))
        {
            return string.Empty;
        }
        List<FormReportCommon.DataItem> itemList = new List<FormReportCommon.DataItem>();
        itemList = this.CreateItem(formula);

        return AjaxPro.JavaScriptSerializer.Serialize(itemList);
    }

    private void DealPageInfo(ref string pageData, int rows, int cols)
    {
    }



    //替换公式计算结果
    private void ReplaceFormulaValue(List<ReportTemplateFormulasDTO> formulasDTOList, FormulaTypeFlag typeFlag, ref Dictionary<int, string> resultDict, List<ReportKeyWordsDataDTO> keywordsList)
    {
        // Keyed by sheet index; each inner map pairs formula text found in the sheet XML with the
        // value that replaces it. Sheets with no entry in this map are left unchanged.
        Dictionary<int, Dictionary<string, string>> result = GetUIFormulaResult(formulasDTOList, typeFlag, keywordsList);

        Dictionary<string, string> formulaValue = new Dictionary<string, string>();
        string formulaData = string.Empty;
        Dictionary<int, string> currentDict = new Dictionary<int, string>();

        string newKey = string.Empty;
        string htmlKey = string.Empty;


        SortedDictionary< string, string> myFormula = new SortedDictionary<string, string>();

        foreach (KeyValuePair<int, string> item in resultDict)
        {
            //处理每个SHEET
            if (result.ContainsKey(item.Key))
            {
                formulaData = item.Value;
                formulaValue = result[item.Key];


                string[] transKeyWordsArray = new string[formulaValue.Keys.Count];
                formulaValue.Keys.CopyTo(transKeyWordsArray, 0);
                // Keys are sorted and then replaced from last to first, so a longer key is handled
                // before its prefix: "A10" is replaced before "A1", and "A1" cannot corrupt "A10".
                Array.Sort(transKeyWordsArray);

                for (int i = transKeyWordsArray.Length-1; i >= 0; i--)
                {
                    newKey = transKeyWordsArray[i];
                    htmlKey = Server.HtmlEncode(newKey);

                    // Each key is replaced in its raw form and in its HTML-encoded form. Values go
                    // through TransCharXML in the sheet text but are inserted unchanged into
                    // assistFormulaString.
                    formulaData = formulaData.Replace(newKey, TransCharXML(formulaValue[newKey]));
                    formulaData = formulaData.Replace(htmlKey, TransCharXML(formulaValue[newKey]));

                    //辅助公式
                    assistFormulaString = assistFormulaString.Replace(newKey, formulaValue[newKey]);
                    assistFormulaString = assistFormulaString.Replace(htmlKey, formulaValue[newKey]);
                }


                    if (!currentDict.ContainsKey(item.Key))
                    {
                        currentDict.Add(item.Key, formulaData);
                    }
                    else
                    {
                        currentDict[item.Key] = formulaData;
                    }
            }
        }

        string bs = string.Empty;
        // Only sheets already present in resultDict are written back, so the set of sheet keys
        // never grows.
        foreach (KeyValuePair<int, string> item in currentDict)
        {
            if (resultDict.ContainsKey(item.Key))
            {
                bs = item.Value;
                resultDict[item.Key] = bs;
            }
        }

    }
    #endregion
}
}
