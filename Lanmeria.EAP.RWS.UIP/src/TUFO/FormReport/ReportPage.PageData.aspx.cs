/*
 * Builds the report page's toolbar and keyword data, and generates the client-side JavaScript that
 * loads a report template and fills in its calculated values. InitReportDataToolBar reads the
 * operation table for the page's menu code. ConvertTableToList and StructBtnList turn that table
 * into a button tree, filtered by the account's rights, and the tree is emitted as a toolbar
 * script. InitPageData and InitPageData_New choose between template loading and report-data
 * loading. Their _New variants emit async/await script instead of direct calls. The keyword
 * methods serialise report keywords into a "<k>…</k>" string, and the calculation methods use it,
 * together with a keyword list stored in the session under updateId.
 */
#region namespace

using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Web.Base.ObjectInfo;
using Ufida.T.BAP.Web;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Data;
using System.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.TUFO.FormReport.BAL;
using Ufida.T.SM.Utils;
using Ufida.T.TUFO.FormReport.UIP;
using Ufida.T.TUFO.Base;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.EAP.DataStruct.Session;
using ToolbarItemInfo = Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo;

#endregion

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    #region class

    /// <summary>
    /// 页面
    /// </summary>
    public partial class ReportPage : FormReportControlerBase
    {
        /// <summary>
        /// 初始化整个页面的toolbar按钮组合
        /// </summary>
        private void InitReportDataToolBar()
        {
            //增加取按钮权限
            if (_IReportInterface == null)
            {
                _IReportInterface = ServiceFactory.getService() as IReportInterface;
            }

            ReportBasicDTO reportBasicDTO = _IReportInterface.GetReportBasicByID(PageId);
            reportFlag = reportBasicDTO.ReportFlag;

            //注意，如果是报表样式管理页面，这个根据资源编码去查询
            IOperationService _icheckRight = ServiceFactory.getService() as IOperationService;
            String resourceCode = this.CreateMenuCodeForMenu();
            // The operation table holds every operation row for the resource code, both top-level
            // and nested; ConvertTableToList works out the tree from its ParentId column.
            UFTable buttonTable = _icheckRight.GetOperation(resourceCode, 2);

            List<ToolButtonInfo> listToolButton = this.ConvertTableToList(buttonTable);

            //管理界面去掉菜单查询
            if (ReportFlagDTO.Manager == reportFlag && ReportPage.OperatorType.Edit == this.CurrentOperatorType)
            {
                ToolButtonInfo subToolBtn = new ToolButtonInfo();
                foreach (ToolButtonInfo toolBtn in listToolButton)
                {
                    foreach (ToolButtonInfo subToolBtn1 in toolBtn.Items)
                    {
                        if (string.Compare(subToolBtn1.Name, "ReportQuery", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            subToolBtn = subToolBtn1;
                            break;
                        }
                    }
                    if (subToolBtn != null)
                    {
                        toolBtn.Items.Remove(subToolBtn);
                    }
                }
            }

            //启用标准账套后去掉 已记账报表
            bool stdAcc = (bool)accountOptionService.GetAccValue(null, "StdAccount");
            if (stdAcc)
            {
                ToolButtonInfo subToolBtn = new ToolButtonInfo();
                foreach (ToolButtonInfo toolBtn in listToolButton)
                {
                    foreach (ToolButtonInfo subToolBtn1 in toolBtn.Items)
                    {
                        if (subToolBtn1.Name.ToLower() == "rejctionreport")
                        {
                            subToolBtn = subToolBtn1;
                            break;
                        }
                    }
                    if (subToolBtn != null)
                    {
                        toolBtn.Items.Remove(subToolBtn);
                    }
                }
            }

            //创建按钮集合
            if (listToolButton != null && listToolButton.Count > 0)
            {
                CustomItemUiFunction toolBar = new CustomItemUiFunction();

                foreach (ToolButtonInfo toolBtn in listToolButton)
                {
                    ToolbarItemInfo item = new ToolbarItemInfo();

                    item.Enable = true;
                    item.HasEvent = true;
                    item.Text = toolBtn.Title;
                    item.Id = toolBtn.Name;
                    item.Visible = true;

                    //20210407 协同「微云年报」配置了按钮，页面右键菜单要显示
                    if (!toDispplayMcButton && rightBtnNamesOfMC.IndexOf(string.Format(",{0},", toolBtn.Name)) > -1)
                    {
                        item.Visible = false;
                    }


                    if (toolBtn.Items.Count > 0)
                    {
                        item.Items = new List<ToolbarItemInfo>();

                        ToolbarItemInfo subItem;

                        int splitIndex = 0;
                        foreach (ToolButtonInfo subToolBtn in toolBtn.Items)
                        {
                            subItem = new ToolbarItemInfo();

                            subItem.Enable = true;
                            subItem.HasEvent = true;
                            subItem.Text = subToolBtn.Title;
                            subItem.Id = subToolBtn.Name;
                            subItem.Visible = true;

                            //根据年结标识判断
                            if (this.IsCarryPerioded)
                            {
                                subItem.Visible = false;
                                if (subToolBtn.Name == "Export" || subToolBtn.Name == "PrintView" || subToolBtn.Name == "Print"
                                    || subToolBtn.Name == "Exit" || subToolBtn.Name == "Find")
                                {
                                    subItem.Visible = true;
                                }
                            }

                            if (toolBtn.Items[splitIndex].Items.Count > 0)
                            {
                                //也表示是分隔符
                                if (splitIndex < toolBtn.Items.Count)
                                {
                                    subItem.Items = new List<ToolbarItemInfo>();
                                    ToolbarItemInfo toolSubItem;

                                    foreach (ToolButtonInfo toolSubBtn in toolBtn.Items[splitIndex].Items)
                                    {
                                        toolSubItem = new ToolbarItemInfo();

                                        toolSubItem.Enable = true;
                                        toolSubItem.HasEvent = true;
                                        toolSubItem.Text = toolSubBtn.Title;
                                        toolSubItem.Id = toolSubBtn.Name;
                                        toolSubItem.Visible = true;

                                        subItem.Items.Add(toolSubItem);
                                    }
                                }
                            }

                            //20210407 协同「微云年报」配置了按钮，页面右键菜单要显示
                            if (!toDispplayMcButton && rightBtnNamesOfMC.IndexOf(string.Format(",{0},", subToolBtn.Name)) > -1)
                            {
                                subItem.Visible = false;
                            }

                            splitIndex++;

                            item.Items.Add(subItem);
                        }
                    }

                    toolBar.AddItem(item);
                }

                string strToolBar = toolBar.GetScript();
                string script = @"$T.Bap.UI.Toolbar.Create('toolbarContainer','MenuBar_Click_Handler',{0});var toDispplayMcButton={1};";

                script = string.Format(script, strToolBar, toDispplayMcButton ? "true" : "false");

                Page.ClientScript.RegisterStartupScript(Page.GetType(), "__toolbar", script, true);
            }

            //添加custom://operation菜单到界面上
            this.CreatePopMenu(buttonTable, reportFlag);
        }

        /// <summary>
        /// 得到对应的菜单Code
        /// 右键菜单的菜单Code
        /// </summary>
        /// <returns></returns>
        private string CreateMenuCodeForMenu()
        {
            string menuCode = string.Empty;

            if (OperatorType.Edit == this.CurrentOperatorType)
            {
                menuCode = "FIR04";
            }
            else
            {
                menuCode = "FIR03";
            }
            return menuCode;
        }

        /// <summary>
        /// 右键菜单的菜单Code
        /// </summary>
        /// <returns></returns>
        private string CreateMenuCodeForPage()
        {
            string menuCode = string.Empty;

            if (OperatorType.Edit == this.CurrentOperatorType)
            {
                menuCode = "FIR0401";
            }
            else
            {
                menuCode = "FIR0301";
            }
            return menuCode;
        }

        /// <summary>
        /// 创建工具栏按钮
        /// </summary>
        /// <param name="buttonTable"></param>
        /// <returns></returns>
        private List<ToolButtonInfo> ConvertTableToList(UFTable buttonTable)
        {
            List<ToolButtonInfo> toolButtons = GetListToolBar();

            bool hasSendEmail = false, hasImport = false, hasExport = false;

            if (IsAccountManager())
            {
                hasSendEmail = hasImport = hasExport = true;
            }
            else
            {
                foreach (ToolButtonInfo toolBtn in toolButtons)
                {
                    if (toolBtn.Name.ToLower() == "sendemail")
                    {
                        hasSendEmail = true;
                    }
                    if (toolBtn.Name.ToLower().IndexOf("import") > -1)
                    {
                        hasImport = true;
                    }
                    if (toolBtn.Name.ToLower().IndexOf("export") > -1)
                    {
                        hasExport = true;
                    }
                }
            }

            List<ToolButtonInfo> listToolInfo = new List<ToolButtonInfo>();

            ToolButtonInfo toolInfo = new ToolButtonInfo();
            List<ToolButtonInfo> list = new List<ToolButtonInfo>();
            // A row counts as top-level only when its Visibility text equals "true", ignoring
            // case, and its ParentId is empty. Child rows are picked up only through the
            // StructBtnList recursion.
            foreach (DataRow row in buttonTable.DataTable.Rows)
            {
                if (string.Compare(Convert.ToString(row["Visibility"]), "true", StringComparison.OrdinalIgnoreCase) == 0 && Convert.ToString(row["ParentId"]).Length < 1)
                {
                    list = new List<ToolButtonInfo>();

                    toolInfo = new ToolButtonInfo();
                    toolInfo.SetData(row);

                    toolInfo.Name = row["OperationName"].ToString();

                    list = this.StructBtnList(buttonTable, toolInfo, hasSendEmail, hasImport, hasExport);

                    if (list.Count > 0)
                    {
                        toolInfo.Items = list;
                    }

                    //组套级别的授权控制 is_AccountManager
                    if (this.IsAccountManager() || ((hasSendEmail || toolInfo.Name.ToLower() != "sendemail")
                        && (hasImport || toolInfo.Name.ToLower().IndexOf("import") <= -1)
                        && (hasExport || toolInfo.Name.ToLower().IndexOf("export") <= -1)))
                    {
                        listToolInfo.Add(toolInfo);
                    }
                }
            }
            return listToolInfo;
        }

        /// <summary>
        /// 创建菜单树形结构
        /// </summary>
        /// <param name="table"></param>
        /// <param name="btn"></param>
        /// <param name="hasSendEmail">组套有此资源的使用权</param>
        /// <param name="hasImport">组套有此资源的使用权</param>
        /// <param name="hasExport">组套有此资源的使用权</param>
        /// <returns></returns>
        private List<ToolButtonInfo> StructBtnList(UFTable table, ToolButtonInfo btn, bool hasSendEmail, bool hasImport, bool hasExport)
        {
            List<ToolButtonInfo> list = new List<ToolButtonInfo>();
            List<ToolButtonInfo> subList = null;
            ToolButtonInfo toolInfo = new ToolButtonInfo();

            // IDs and ParentIds of one character or less are treated as absent, so such a button
            // gets no children. An empty list is returned, and the caller leaves Items unset.
            if (btn.ID.ToString().Length > 1)
            {
                foreach (DataRow row in table.DataTable.Rows)
                {
                    if (Convert.ToString(row["ParentId"]).Length > 1 && string.Compare(btn.ID.ToString(), row["ParentId"].ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        subList = new List<ToolButtonInfo>();
                        toolInfo = new ToolButtonInfo();
                        toolInfo.SetData(row);

                        toolInfo.Name = row["OperationName"].ToString();

                        //组套级别的授权控制
                        if (hasSendEmail || toolInfo.Name.ToLower() != "sendemail")
                        {
                            if (hasImport || toolInfo.Name.ToLower().IndexOf("import") <= -1)
                            {
                                if (hasExport || toolInfo.Name.ToLower().IndexOf("export") <= -1)
                                {
                                    subList = this.StructBtnList(table, toolInfo, hasSendEmail, hasImport, hasExport);

                                    if (subList.Count > 0)
                                    {
                                        toolInfo.Items = subList;
                                    }

                                    list.Add(toolInfo);
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        private void InitPageData()
        {
            if (OperatorType.Template == CurrentOperatorType)
            {
                templateId = PageId;
                GetTemplateData(PageId);
            }
            else
            {
                GetReportData();
            }
        }

        /// <summary>
        /// 初始化报表模板信息
        /// </summary>
        private void InitPageData_New()
        {
            if (OperatorType.Template == CurrentOperatorType)
            {
                templateId = PageId;
                GetTemplateData_New(PageId);
            }
            else
            {
                GetReportData_New();
            }
        }

        /// <summary>
        /// 获取模板信息
        /// </summary>
        /// <param name="curPageId"></param>
        private void GetTemplateData(string curPageId)
        {

            ITemplateInterface _iTemplateService = ServiceFactory.getService() as ITemplateInterface;
            try
            {
                _iTemplateService.GetTemplateModelByID(curPageId);
                templateId = curPageId;

                string strSql = string.Empty;
                string strSqlValue = string.Empty;

                string sqlCreate = string.Empty;

                string strBaseScript1 = "var obj = document.getElementById(\"" + PageCommon.GetCellName() + "\");\r\n ";

                CellScriptCreator cellScript = new CellScriptCreator("cellTOBillOne");
                sqlCreate = " if (cellTOBillOne == null)\r\n {cellTOBillOne = new Ufida.T.cellTOBillOne(); GBill = obj;}\r\n";

                string otherScript = "";
                otherScript = " cellTOBillOne.Clear(2); \r\n  GBill.FD('SetModified', '0');GBill.FC('cSetIsTemplate', '','1');\r\n";

                // The page id is JavaScript-string-encoded because it is placed inside a
                // single-quoted JS literal. The second argument is the enum name "Template".
                string initTemplate = "var Base64String = ReportPage.Download('" + HttpUtility.JavaScriptStringEncode(curPageId) + "', '" + OperatorType.Template.ToString() + "').value;\r\n ";
                initTemplate += " var k = GBill.FD(\"Open2Base64\", Base64String);\r\n ";

                clientScript = clientScript.Length > 0 ? (clientScript + strBaseScript1 + sqlCreate + initTemplate + strSql + strSqlValue + otherScript) : (strBaseScript1 + sqlCreate + initTemplate + strSql + strSqlValue + otherScript);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取模板信息
        /// </summary>
        /// <param name="curPageId"></param>
        private void GetTemplateData_New(string curPageId)
        {

            ITemplateInterface _iTemplateService = ServiceFactory.getService() as ITemplateInterface;
            try
            {
                _iTemplateService.GetTemplateModelByID(curPageId);
                templateId = curPageId;

                string strSql = string.Empty;
                string strSqlValue = string.Empty;

                string sqlCreate = string.Empty;

                string strBaseScript1 = "var obj = await BillOneHelper.GetPackedBillOne(\"" + PageCommon.GetCellName() + "\");\r\n ";

                CellScriptCreator cellScript = new CellScriptCreator("cellTOBillOne");

                sqlCreate = " if (cellTOBillOne == null)\r\n {cellTOBillOne = await BillOneHelper.GetPackedBillOne(); GBill = cellTOBillOne;}\r\n";

                string otherScript = "";
                otherScript = " await cellTOBillOne.Clear(2); \r\n  await GBill.FDMore('SetModified', '0');await GBill.FCMore('cSetIsTemplate', '','1');\r\n";

                string initTemplate = "var Base64String = ReportPage.Download('" + HttpUtility.JavaScriptStringEncode(curPageId) + "', '" + OperatorType.Template.ToString() + "').value;\r\n ";
                initTemplate += " var k = (await GBill.FDMore(\"Open2Base64\", Base64String)).value;\r\n ";

                clientScript = clientScript.Length > 0 ? (clientScript + strBaseScript1 + sqlCreate + initTemplate + strSql + strSqlValue + otherScript) : (strBaseScript1 + sqlCreate + initTemplate + strSql + strSqlValue + otherScript);

                StringBuilder sb = new StringBuilder();
                sb.Append(" async function ReportPageClientScript(){ ");
                sb.Append(clientScript);
                sb.Append("}");
                sb.Append(" ReportPageClientScript(); ");

                clientScript = sb.ToString();
            }
            catch (Exception)
            {
            }
        }

        private string sortAccountString(string accounts)
        {
            if (string.IsNullOrEmpty(accounts))
            {
                return accounts;
            }

            string[] arrAccounts = accounts.Split(';');

            if (arrAccounts.Length == 2 && string.IsNullOrEmpty(arrAccounts[1]))
            {
                //最后结尾多一个空格
                return accounts;
            }

            // Array.Sort on strings uses the current culture's comparison, not ordinal order.
            Array.Sort(arrAccounts);

            return string.Join(";", arrAccounts);
        }

        private List<ReportKeyWordsDataDTO> getKeyWordsBySearchPlan(SearchPlanInfo planInfo, ReportKeyWordsDataTypeDTO keyDataType)
        {
            List<ReportKeyWordsDataDTO> list = new List<ReportKeyWordsDataDTO>();
            if (planInfo != null)
            {
                foreach (SearchPlanItem searchItem in planInfo.SearchPlanItems)
                {
                    // KeyMonthEnd is left out of the keyword list entirely.
                    if (searchItem.SearchItem.FieldName == "KeyMonthEnd")
                    {
                        continue;
                    }
                    ReportKeyWordsDataDTO reportKeyWordsData = new ReportKeyWordsDataDTO();
                    // Account and account-type keywords take the display text, sorted, rather than
                    // the raw value. Other keywords take BeginValue.
                    reportKeyWordsData.ID = searchItem.ID != null ? searchItem.ID.ToString() : string.Empty;
                    reportKeyWordsData.KeyName = searchItem.SearchItem.FieldName;
                    switch (searchItem.SearchItem.FieldName)
                    {
                        case "KeyAccount":  //科目
                            reportKeyWordsData.KeyValue = this.sortAccountString(searchItem.BeginText);
                            break;
                        case "KeyAccountType":  //科目类别
                            reportKeyWordsData.KeyValue = this.sortAccountString(searchItem.BeginText);
                            break;
                        case "KeyProof":   //复核
                            // KeyProof maps "1" to "Y" and "0" to "N". Any other value leaves
                            // KeyValue at its default.
                            if (searchItem.BeginValue == "1")
                            {
                                reportKeyWordsData.KeyValue = "Y";
                            }
                            if (searchItem.BeginValue == "0")
                            {
                                reportKeyWordsData.KeyValue = "N";
                            }
                            break;
                        default:
                            reportKeyWordsData.KeyValue = searchItem.BeginValue;
                            break;
                    }
                    reportKeyWordsData.KeyDataType = keyDataType;
                    reportKeyWordsData.SortId = searchItem.OrderNum;
                    reportKeyWordsData.Ts = searchItem.Ts;

                    list.Add(reportKeyWordsData);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取报表关键字
        /// </summary>
        private List<ReportKeyWordsDataDTO> GetReportKeyWordsData()
        {
            ISearchService searchService = ServiceFactory.getService() as ISearchService;
            // The current search plan is read for the user under "TUFO_" plus the page id. It is
            // only used in the queryCreate branch.
            SearchPlanInfo spInfo
                = searchService.GetCurrentSearchPlan("TUFO_" + PageId, SearchStyle.Common, base.CurrentUser.UserID);

            string keyTagFront = "<k>";

            StringBuilder sb = new StringBuilder();
            keyWordsString = string.Empty;
            List<ReportKeyWordsDataDTO> keyData = new List<ReportKeyWordsDataDTO>();
            IKeyWords keyWords = ServiceFactory.getService() as IKeyWords;

            // URL overrides are turned off for queryCreate, so values from the search plan always
            // win there.
            bool addFromURL = true;

            if (CurrentOperatorType == OperatorType.Template)
            {
                keyData = keyWords.GetTemplateKeyWords(PageId);
            }
            else if ("queryCreate".Equals(action, StringComparison.CurrentCultureIgnoreCase))
            {
                //样式 没有关键字 
                keyData = this.getKeyWordsBySearchPlan(spInfo, ReportKeyWordsDataTypeDTO.queryCreate);
                addFromURL = false;
            }
            else
            {
                keyData = keyWords.GetReportKeyValue(PageId);
            }
            //生成keyValue字符串
            sb.Append(keyTagFront);
            // Each keyword becomes an element named by KeyName with its value appended as-is. For
            // example, KeyYear empty and KeyMonth 3 gives
            // "<k><KeyYear></KeyYear><KeyMonth>3</KeyMonth></k>".
            foreach (ReportKeyWordsDataDTO r in keyData)
            {
                // A non-empty query-string parameter named like the keyword replaces the stored
                // value on the DTO itself, so the returned list carries the override too.
                string value = HttpGetter.GetString(r.KeyName);
                if (addFromURL && !string.IsNullOrEmpty(value))
                {
                    r.KeyValue = value;
                }

                sb.Append("<").Append(r.KeyName).Append(">");
                sb.Append(r.KeyValue);
                sb.Append("</").Append(r.KeyName).Append(">");
            }
            sb.Append("</k>");

            keyWordsString = sb.ToString();
            keyWordsStringLinkQuery = keyWordsString;

            //默认取马上登录日期的pareord和year   填充date_year date_month
            Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodDTO = periodService.GetPeriodInfo(this.ThisUser.LoginDate);
            //替换年份和月份
            if (this.keyWordsStringLinkQuery.IndexOf("<KeyYear>") != -1)
            {
                // Only the first KeyYear element is looked at. When its content is blank or
                // whitespace, the year is inserted right after the opening tag. Whitespace already
                // there is kept after the inserted value.
                int yearStart = this.keyWordsStringLinkQuery.IndexOf("<KeyYear>") + "<KeyYear>".Length;
                string temp = this.keyWordsStringLinkQuery.Substring(yearStart);
                //肯定也有一个结束标记,否则这里抛异常
                temp = temp.Substring(0, temp.IndexOf("</KeyYear>"));
                if (string.IsNullOrEmpty(temp.Trim()))
                {
                    //填充默认年份
                    this.keyWordsStringLinkQuery = this.keyWordsStringLinkQuery.Insert(yearStart,
                        periodDTO.CurrentYear.ToString());
                }
            }
            if (this.keyWordsStringLinkQuery.IndexOf("<KeyMonth>") != -1)
            {
                int monthStart = this.keyWordsStringLinkQuery.IndexOf("<KeyMonth>") + "<KeyMonth>".Length;
                string temp = this.keyWordsStringLinkQuery.Substring(monthStart);
                //肯定也有一个结束标记,否则这里抛异常
                temp = temp.Substring(0, temp.IndexOf("</KeyMonth>"));
                if (string.IsNullOrEmpty(temp.Trim()))
                {
                    //填充默认月份
                    this.keyWordsStringLinkQuery = this.keyWordsStringLinkQuery.Insert(monthStart,
                        periodDTO.CurrentPeriod.ToString());
                }
            }

            return keyData;
        }


        /// <summary>
        /// 根据报表模板已经存储的关键字返回前台界面
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        private List<ReportKeyWordsDataDTO> GetExistReportKeyWordsData(object reportId)
        {
            string keyTagFront = "<k>";
            StringBuilder sb = new StringBuilder();
            keyWordsString = string.Empty;
            List<ReportKeyWordsDataDTO> keyData = new List<ReportKeyWordsDataDTO>();
            IKeyWords _iKeyWords = ServiceFactory.getService() as IKeyWords;
            keyData = _iKeyWords.GetReportKeyValue(reportId);

            //生成keyValue字符串
            sb.Append(keyTagFront);
            foreach (ReportKeyWordsDataDTO r in keyData)
            {
                sb.Append("<").Append(r.KeyName).Append(">");
                sb.Append(r.KeyValue);
                sb.Append("</").Append(r.KeyName).Append(">");
            }
            sb.Append("</k>");

            keyWordsString = sb.ToString();
            keyWordsStringLinkQuery = keyWordsString;

            return keyData;
        }

        /// <summary>
        /// 打开报表时，重新计算报表
        /// </summary>
        /// <param name="reportData_ID">报表ID</param>
        [AjaxPro.AjaxMethod]
        public string GetReportFormulaXml(string reportData_ID)
        {
            this.PageId = reportData_ID;
            // The load path is chosen by browser: LoadReport for the T+ browser, LoadReport_New
            // otherwise. The template and assist-formula data used below come from the fields as
            // they stand after this load.
            if (Ufida.T.EAP.Print.Utils.TUFOPrintHelper.IsTplusBrowser())
            {
                this.LoadReport(PageId); //重算不加载界面
            }
            else
            {
                this.LoadReport_New(PageId); //重算不加载界面
            }
            // GetReportKeyWordsData below rewrites both keyword string fields, so the stored
            // keywords serve only as a base that URL parameters and default year and month are
            // applied over.
            GetExistReportKeyWordsData(PageId);  //加载关键字

            //indicator framper 重算的时候会获得此关键字
            List<ReportKeyWordsDataDTO> listKey = GetReportKeyWordsData();
            // The keyword list is put into the session under updateId, and the same key is passed
            // to CalcReport.
            TPContext.Current.Session[updateId] = listKey;

            ITemplateInterface _iTemplateService = ServiceFactory.getService() as ITemplateInterface;
            List<ReportTemplateFormulasDTO> listFormulaDTO = _iTemplateService.GetTemplateFormulasByID(templateId);

            //取模板Rows,Cols
            List<ReportTemplateModelDTO> listModel = _iTemplateService.GetTemplateModelByID(templateId);
            string xmlData = string.Empty;

            StringBuilder sbJsonData = new StringBuilder();
            int l = 0;
            // Formula sets are paired with template models by position. When there are more
            // formula sets than models, the last model's rows and columns are reused. For example,
            // 3 formula sets and 2 models use models 0, 1, 1. An empty model list with any formula
            // set would index at -1.
            foreach (ReportTemplateFormulasDTO entModel in listFormulaDTO)
            {
                if (l >= listModel.Count)
                {
                    l = listModel.Count - 1;
                }
                xmlData = CalcReport(templateId, listKey, entModel.Sheet, entModel, updateId, listModel[l].Rows, listModel[l].Cols);

                sbJsonData.AppendFormat("{0}", xmlData);

                l = l + 1;
            }

            //增加辅助公式计算，返回结果并在前端显示
            return string.Format("{0}_____|||||{1}_____|||||{2}", sbJsonData.ToString(), this.keyWordsStringLinkQuery, HttpUtility.HtmlDecode(assistFormulaString));
        }

        /// <summary>
        /// 无业务报表数据加载
        /// </summary>
        private void GetReportData()
        {
            if (string.Compare(action, "queryCreate", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The template script is appended to clientScript first, so the calculated values
                // in calcReportjs are shown into a sheet that the earlier script has opened.
                GetTemplateData(PageId);
                templateId = PageId;
                List<ReportKeyWordsDataDTO> listKey = GetReportKeyWordsData();
                TPContext.Current.Session[updateId] = listKey;

                ITemplateInterface _iTemplateService = ServiceFactory.getService() as ITemplateInterface;
                List<ReportTemplateFormulasDTO> listFormulaDTO = _iTemplateService.GetTemplateFormulasByID(PageId);
                //取模板Rows,Cols
                List<ReportTemplateModelDTO> listModel = _iTemplateService.GetTemplateModelByID(PageId);

                string xmlData = string.Empty;

                StringBuilder sbJsonData = new StringBuilder();

                sbJsonData.Append("try{ var xmlData='';");
                int l = 0;
                foreach (ReportTemplateFormulasDTO entModel in listFormulaDTO)
                {
                    if (l >= listModel.Count)
                    {
                        l = listModel.Count - 1;
                    }
                    // Each sheet's CalcReport result is put inside a single-quoted JS literal as
                    // it is, followed by a ShowReportData call for that sheet number and a table
                    // reset.
                    xmlData = CalcReport(PageId, listKey, entModel.Sheet, entModel, updateId, listModel[l].Rows, listModel[l].Cols);
                    sbJsonData.Append("xmlData='" + xmlData + "';");
                    sbJsonData.Append("ShowReportData(xmlData," + entModel.Sheet.ToString() + ");ResetTable();");
                    l = l + 1;
                }
                // Errors while showing sheets are caught and ignored in the browser, so the
                // redraw, full recalculation and assist-formula steps still run. The sheet is then
                // marked modified and no longer a template.
                sbJsonData.Append("}catch(ex){} cellTOBillOne.ReDraw();cellTOBillOne.CalculateAll();ReCalcAssistFormula();resetCellsFormulaWithRefrence();GBill.FD('SetModified', '1');GBill.FC('cSetIsTemplate', '','0');");

                calcReportjs = sbJsonData.ToString();
            }
            else
            {
                //根据报表ID
                if (PageId.Length > 0 &&
                    OperatorType.Edit == this.CurrentOperatorType)
                {
                    //先重新加载，得到ts
                    this.LoadReport(PageId);
                    //已经存储的关键字都从这里得到
                    GetExistReportKeyWordsData(PageId);
                }
            }
        }

        /// <summary>
        /// 无业务报表数据加载
        /// </summary>
        private void GetReportData_New()
        {
            if (string.Compare(action, "queryCreate", StringComparison.OrdinalIgnoreCase) == 0)
            {
                GetTemplateData_New(PageId);
                templateId = PageId;
                List<ReportKeyWordsDataDTO> listKey = GetReportKeyWordsData();
                TPContext.Current.Session[updateId] = listKey;

                ITemplateInterface _iTemplateService = ServiceFactory.getService() as ITemplateInterface;
                List<ReportTemplateFormulasDTO> listFormulaDTO = _iTemplateService.GetTemplateFormulasByID(PageId);
                //取模板Rows,Cols
                List<ReportTemplateModelDTO> listModel = _iTemplateService.GetTemplateModelByID(PageId);

                string xmlData = string.Empty;

                StringBuilder sbJsonData = new StringBuilder();

                sbJsonData.Append("try{ var xmlData='';");
                int l = 0;
                foreach (ReportTemplateFormulasDTO entModel in listFormulaDTO)
                {
                    if (l >= listModel.Count)
                    {
                        l = listModel.Count - 1;
                    }
                    xmlData = CalcReport(PageId, listKey, entModel.Sheet, entModel, updateId, listModel[l].Rows, listModel[l].Cols);
                    sbJsonData.Append("xmlData='" + xmlData + "';");
                    sbJsonData.Append("ShowReportData(xmlData," + entModel.Sheet.ToString() + ");ResetTable();");
                    l = l + 1;
                }
                sbJsonData.Append("}catch(ex){} (async function(){"
                    + "await cellTOBillOne.ReDraw();"
                    + "await cellTOBillOne.CalculateAll();"
                    + "ReCalcAssistFormula();"
                    + "resetCellsFormulaWithRefrence();"
                    + "await  GBill.FDMore('SetModified', '1');"
                    + "await GBill.FCMore('cSetIsTemplate', '','0');"
                    + "await cellTOBillOne.ShowWindow();"
                    + "})()");

                calcReportjs = sbJsonData.ToString();
            }
            else
            {
                //根据报表ID
                if (PageId.Length > 0 &&
                    OperatorType.Edit == this.CurrentOperatorType)
                {
                    //先重新加载，得到ts
                    this.LoadReport_New(PageId);
                    //已经存储的关键字都从这里得到
                    GetExistReportKeyWordsData(PageId);
                }
            }
        }

        /// <summary>
        /// 存储关键值
        /// </summary>
        protected string markCells(string aiSessionkey)
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(aiSessionkey) && aiSessionkey.IndexOf("GL_AI_ReCalcTUFOData") > -1)
            {
                List<string> list = (ServiceFactory.getService() as Ufida.T.GL.Interface.IDataCheckService)
                    .GetSessionValue(aiSessionkey) as List<string>;

                sb.Append("var markCells=[");
                if (list != null && list.Count > 0)
                {
                    string tempMarkCellJson = string.Empty;
                    // The length just after "[" is recorded so a comma is written only between
                    // emitted entries. Strings that do not parse into a cell produce no entry and
                    // no stray comma. A null or empty list still emits "[]" and the mark call.
                    int tempAppenLength = sb.Length;
                    foreach (string s in list)
                    {
                        tempMarkCellJson = getMarkCellJson(s);
                        if (!string.IsNullOrEmpty(tempMarkCellJson))
                        {
                            if (sb.Length > tempAppenLength)
                            {
                                sb.Append(",");
                            }
                            sb.Append("{");
                            sb.Append(tempMarkCellJson);
                            sb.Append("}");
                        }
                    }
                }
                sb.Append("]; ");
                sb.Append(" markDeffreceCells(markCells); ");
            }
            return sb.ToString();
        }

        //获取单元格为文本类型结果
        private string getMarkCellJson(string mks)
        {
            string jsonCell = string.Empty;
            if (!string.IsNullOrEmpty(mks))
            {
                string[] arr = mks.Split('_');
                if (arr.Length == 2)
                {
                    jsonCell = string.Format(@"r:{0},c:{1}", arr[1], arr[0]);
                }
            }
            return jsonCell;
        }

        /// <summary>
        /// 标记差异数据
        /// </summary>
        protected string MarkDeffrence(string calcReportjs)
        {
            //打开已经记账报表时 会存储页面 GL_AI_ReCalcTUFOData_ReportId
            string aiSessionkey = HttpGetter.GetString("AISessionKey");

            string markcellsjs = this.markCells(aiSessionkey);
            return calcReportjs+ markcellsjs;
        }
        #endregion
    }
}
