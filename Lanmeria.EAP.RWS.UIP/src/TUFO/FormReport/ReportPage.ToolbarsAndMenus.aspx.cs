/*
 * Builds the report page's toolbars and its right-click menus for cells, rows and columns, as HTML
 * strings and client script. CreatePageToolBar reads the page's buttons from the operation
 * service, filters them and sorts their HTML into three strings by keywords in each button's
 * ToolTip. InitReportMenu picks the setup by operator type. InitTemplateToolBar reads one
 * operation table, first building the three pop-up menus from it and then registering a startup
 * script that creates the menu bar. Each menu builder gives known operations fixed numeric codes
 * with separators between groups, SortMenu puts them in code order, and CreateAMenu renders them
 * in one of two script forms chosen by browser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Privilege.Interface.Impl;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.SystemObject;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.Base.ObjectInfo;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.TUFO.FormReport.UIP;


using AspNet = System.Web.UI;
using AjaxPro;
using System.Web.UI.WebControls;
using Ufida.T.TUFO.FormReport;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Log;
using Ufida.T.TUFO.FormReport.DALFactory;
using System.Xml.XPath;
using Ufida.T.EAP.Lock.Interface;
using Ufida.T.EAP.Print.Utils;
using Smart.Web.UI.WebControls.SmartGrid;
using Ufida.T.EAP.SMExpression;
using Newtonsoft.Json;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    public partial class ReportPage : FormReportControlerBase
    {
        #region 创建工具栏
        private void CreatePageToolBar()
        {
            // Menu code for the page toolbar; InitTemplateToolBar uses CreateMenuCodeForMenu
            // instead, so the two can read different operation sets.
            string menuCode = CreateMenuCodeForPage();
            // This list is read only to decide whether export buttons may show; the buttons
            // actually drawn come from currentButtons.
            List<ToolButtonInfo> toolButtons = GetListToolBar();
            List<ToolButtonInfo> currentButtons = _IOperationService.GetButtons(menuCode, 2, false) as List<ToolButtonInfo>;

            StringBuilder generalDIV = new StringBuilder();
            StringBuilder formatDIV = new StringBuilder();
            StringBuilder designDIV = new StringBuilder();
            string btnHtml = string.Empty;
            int tPos = 0;
            // Stays false unless the scan below finds an export entry, and then it hides every
            // export-named button in the drawing loop.
            bool bDisplayExportButton = false;
            //把工具栏数据转存到列表
            foreach (ToolButtonInfo toolButton in toolButtons)
            {
                // Both tests ignore case, so names like "ExportExcel" and "Export" alone count.
                if (toolButton.Name.ToLower().IndexOf("export") > -1 || toolButton.Name.ToLower() == "export")
                {
                    // One match is enough, so the scan stops at the first export entry.
                    bDisplayExportButton = true;
                    break;
                }
            }
            // The list is emptied once the export flag is known, as nothing later in this method
            // reads it.
            toolButtons.Clear();

            //创建工具栏
            foreach (ToolButtonInfo toolButton in currentButtons)
            {
                // rightBtnNamesOfMC is searched for the name wrapped in commas, so "Cut" matches
                // ",Cut," but not ",CutAll,"; names at either end are only found when the list
                // itself starts and ends with a comma. Matching buttons are skipped while
                // toDispplayMcButton is false.
                if (!toDispplayMcButton && rightBtnNamesOfMC.IndexOf(string.Format(",{0},", toolButton.Name)) > -1)
                    continue;

                // Any button whose lowercased name contains "export" is dropped when the export
                // scan found nothing.
                if (!bDisplayExportButton && toolButton.Name.ToLower().IndexOf("export") > -1)
                    continue;

                // Unmerge-cell buttons are skipped in all cases, so none of them ever reaches a
                // toolbar string.
                if (toolButton.Name.ToLower().IndexOf("cmdunmergecell") > -1)
                    continue;

                // Reset for each button, so a ToolTip that is neither an image path nor a select
                // marker appends an empty string instead of the previous button's HTML.
                btnHtml = string.Empty;
                // ToolTip carries both the image path and the toolbar keywords; one ending in gif
                // or jpg is drawn from cmdBtnTemplate with its $cmdid$, $title$ and $img$
                // placeholders filled.
                if (toolButton.ToolTip.ToLower().EndsWith("gif") || toolButton.ToolTip.ToLower().EndsWith("jpg")) //图片按钮
                {
                    btnHtml = cmdBtnTemplate.Replace("$cmdid$", toolButton.Name);
                    btnHtml = btnHtml.Replace("$title$", toolButton.Title);
                    btnHtml = btnHtml.Replace("$img$", toolButton.ToolTip);

                }
                else if (toolButton.ToolTip.ToLower().IndexOf("select") > 0)//下拉按钮框
                {
                    // IndexOf must be greater than 0, so a ToolTip that begins with "select" is
                    // not treated as a drop-down. The text after the last slash names the control,
                    // for example "format/select06" gives "select06"; with no slash tPos is -1 and
                    // the whole lowercased ToolTip is used.
                    tPos = toolButton.ToolTip.ToLower().LastIndexOf("/");
                    btnHtml = CreateSelectControl(toolButton.ToolTip.ToLower().Substring(tPos + 1), toolButton.Name, toolButton.Name, toolButton.Title);
                }
                // These three checks are independent, so a ToolTip holding two keywords puts the
                // same HTML in two toolbars, and one holding none is drawn nowhere.
                if (toolButton.ToolTip.ToLower().Contains("general"))//常用工具栏
                    generalDIV.Append(btnHtml);

                if (toolButton.ToolTip.ToLower().Contains("format"))//格式工具栏
                    formatDIV.Append(btnHtml);

                if (toolButton.ToolTip.ToLower().Contains("design"))//设计工具栏
                    designDIV.Append(btnHtml);
            }

            // The three fields are overwritten on each call with the freshly built HTML.
            generalToolBar = generalDIV.ToString();//赋值工具栏
            designToolBar = designDIV.ToString();
            formatToolBar = formatDIV.ToString();


        }

        /// <summary>
        /// Returns one list item holding a select element for the codes select01 to select09 and an
        /// empty string for any other code. The element's name and id both come from the name
        /// argument, and title sets its tooltip.
        /// </summary>
        private string CreateSelectControl(string controlName, string id, string name, string title)
        {
            string strResult = string.Empty;

            // Lowercased here as well, so the match ignores case even when a caller has not
            // lowercased the code.
            switch (controlName.ToLower())
            {
                case "select01":
                    // Zoom percentages with 100 selected. The handlers read viewScaleSelect by
                    // that fixed id, so they only see this element when the button name is
                    // viewScaleSelect; the same holds for the fixed ids in the other cases except
                    // select08 and select09.
                    strResult = " <li> <select name=\"" + name + "\" id=\"" + name + "\" title=\"" + title + "\" style=\"width: 60px; height: 23px\" "
                    + "onchange=\"changeViewScale(viewScaleSelect.value)\"  onclick=\"changeViewScale(viewScaleSelect.value)\" accesskey=\"v\" size=\"1\">"
                    + "<option value=\"500\">500%</option>" + "<option value=\"450\">450%</option>" + "<option value=\"400\">400%</option>"
                    + "<option value=\"350\">350%</option>"	 	+ "<option value=\"250\">250%</option>" + "<option value=\"200\">200%</option>"
                    + "<option value=\"150\">150%</option>"     + "<option selected value=\"100\">100%</option>"    + "<option value=\"90\">90%</option>"
                    + "<option value=\"70\">70%</option>"       + "<option value=\"50\">50%</option>"                + "<option value=\"30\">30%</option></select></li>";
                    // Each case ends with break, so only one HTML block is assigned.
                    break;
                case "select02":
                    // Fill-type choices with values 1, 2, 4 and 8 and labels from the resource
                    // keys; the onchange handler reads FillTypeSelect.
                    strResult = "<li> <select  name=\"" + name + "\" id=\"" + name + "\" title=\"" + title + "\" style=\"width: 80px; height: 23px\" "
                    + "onchange=\"changeFillType(document.getElementById('FillTypeSelect').value)\"  accesskey=\"v\" size=\"1\"><option value=\"1\" selected>" + GetResourceName("FPTool0017") + "</option>"
                    + "<option value=\"2\">" + GetResourceName("FPTool0018") + "</option>"+ "<option value=\"4\">" + GetResourceName("FPTool0019") + "</option>"
                    + "<option value=\"8\">" + GetResourceName("FPTool0020") + "</option> </select> </li>";
                    break;
                case "select03":
                    // Date formats, shown as sample dates or resource labels, passed to
                    // changeDateType by numeric value with 1 selected.
                    strResult = "<li><select  name=\"" + name + "\" id=\"" + name + "\" title=\"" + title + "\" onchange=\"changeDateType(document.getElementById('DateTypeSelect').value)\" "
                    + "onclick=\"changeDateType(document.getElementById('DateTypeSelect').value)\"  accesskey=\"v\" size=\"1\">"
                    + "<option value=\"1\" selected>1997-3-4</option>"                          + "<option value=\"2\">1997-03-04 13:30:12</option>"      + "<option value=\"3\">1997-3-4 1:30 PM</option>"
                    + "<option value=\"4\">1997-3-4 13:30</option>"                             + "<option value=\"5\">97-3-4</option>"                 + "<option value=\"6\">3-4-97</option>"
                    + "<option value=\"7\">03-04-97</option>"                                   + "<option value=\"8\">3-4</option>"	                   + "<option value=\"9\">" + GetResourceName("FPTool0021") + "</option>" 
                    + "<option value=\"10\">" + GetResourceName("FPTool0022") + "</option>"     + "<option value=\"11\">" + GetResourceName("FPTool0023") + "</option>" + "<option value=\"12\">" + GetResourceName("FPTool0024") + "</option>"
                    + "<option value=\"13\">" + GetResourceName("FPTool0025") + "</option>"     + "<option value=\"14\">" + GetResourceName("FPTool00231") + "</option>"
                    + "<option value=\"15\">" + GetResourceName("FPTool0026") + "</option>"     + "<option value=\"17\">4-Mar</option>"                 + "<option value=\"18\">4-Mar-97</option>"
                    + "<option value=\"19\">04-Mar-97</option>"     + "<option value=\"20\">Mar-97</option>"              + "<option value=\"21\">March-97</option>"
                    + "<option value=\"22\">1997-03-04</option></select> </li>";
                    // Ends the date-format case.
                    break;
                case "select04":
                    // Time formats 1 to 10, the first four shown as sample times and the rest as
                    // resource labels.
                    strResult = "<li> <select  name=\"" + name + "\" id=\"" + name + "\" title=\"" + title + "\" style=\"width: 90px; height: 23px\" "
                    + "onchange=\"changeTimeType(TimeTypeSelect.value)\" onclick=\"changeTimeType(TimeTypeSelect.value)\" accesskey=\"v\" size=\"1\">"
                    + "<option value=\"1\" selected>1:30</option>"   		                  + "<option value=\"2\">1:30 PM</option>"
                    + "<option value=\"3\">13:30:00</option>" 	                              + "<option value=\"4\">1:30:00 PM</option>"          	   + "<option value=\"5\">" + GetResourceName("FPTool0027") + "</option>"
                    + "<option value=\"6\">" + GetResourceName("FPTool0028") + "</option>"    + "<option value=\"7\">" + GetResourceName("FPTool0029") + "</option>"    + "<option value=\"8\">" + GetResourceName("FPTool0030") + "</option>"
                    + "<option value=\"9\">" + GetResourceName("FPTool0031") + "</option>"    + "<option value=\"10\">" + GetResourceName("FPTool0032") + "</option></select></li>";
                    break;
                case "select05":
                    // The font-name select is written with no option elements, so its choices must
                    // be added to it on the client.
                    strResult = "<li><select  name=\"" + name + "\" id=\"" + name + "\" title=\"" + title + "\"  style=\"width: 100px\" onchange=\"changeFontName(FontNameSelect.value)\" " 
                    + "onclick=\"changeFontName(FontNameSelect.value)\" accesskey=\"v\" size=\"1\">&nbsp;</select></li>";
                    break;
                case "select06":
                    // Font sizes from 5 to 2000 with 10 selected; the value passed to
                    // changeFontSize is the number in the option.
                    strResult = "<li><select name=\"" + name + "\" id=\"" + name + "\" title=\"" + title + "\"  style=\"width: 50px\"   "
                    + "onchange=\"changeFontSize(FontSizeSelect.value)\" onclick=\"changeFontSize(FontSizeSelect.value)\" accesskey=\"v\" size=\"1\">"
                    + "<option value=\"5\">5</option>"   		+ "<option value=\"6\">6</option>"    	+ "<option value=\"7\">7</option>"
                    + "<option value=\"8\">8</option>" 	  		+ "<option value=\"9\">9</option>"    	+ "<option selected value=\"10\">10</option>"
                    + "<option value=\"11\">11</option>"   		+ "<option value=\"12\">12</option>"    + "<option value=\"14\">14</option>"
                    + "<option value=\"16\">16</option>" 	  	+ "<option value=\"18\">18</option>"    + "<option value=\"20\">20</option>"
                    + "<option value=\"22\">22</option>"   		+ "<option value=\"24\">24</option>"    + "<option value=\"26\">26</option>"
                    + "<option value=\"28\">28</option>" 	  	+ "<option value=\"30\">30</option>"    + "<option value=\"36\">36</option>"
                    + "<option value=\"42\">42</option>"   		+ "<option value=\"48\">48</option>"    + "<option value=\"72\">72</option>"
                    + "<option value=\"100\">100</option>" 	  	+ "<option value=\"150\">150</option>"  + "<option value=\"300\">300</option>"
                    + "<option value=\"500\">500</option>"   	+ "<option value=\"800\">800</option>"   + "<option value=\"1200\">1200</option>"
                    + "<option value=\"2000\">2000</option></select></li>";
                    break;
                case "select07":
                    // Border choices 2 to 12; the change handler takes no argument and so must
                    // read the selection itself.
                    strResult = " <li><select  name=\"" + name + "\" id=\"" + name + "\" title=\"" + title + "\"  style=\"width: 90px\" " 
                    + "accesskey=\"v\" size=\"1\" onchange=\"cmdDrawBorder_click()\" >"
                    + "<option value=\"2\" selected>" + GetResourceName("FPTool0033") + "</option>"+ "<option value=\"3\">" + GetResourceName("FPTool0034") + "</option>"+ "<option value=\"4\">" + GetResourceName("FPTool0035") + "</option>"
                    + "<option value=\"5\">" + GetResourceName("FPTool0036") + "</option>"          + "<option value=\"6\">" + GetResourceName("FPTool0037") + "</option>"+ "<option value=\"7\">" + GetResourceName("FPTool0038") + "</option>"
                    + "<option value=\"8\">" + GetResourceName("FPTool0039") + "</option>"          + "<option value=\"9\">" + GetResourceName("FPTool0040") + "</option>"+ "<option value=\"10\">" + GetResourceName("FPTool0041") + "</option>"
                    + "<option value=\"11\">" + GetResourceName("FPTool0042") + "</option>"         + "<option value=\"12\">" + GetResourceName("FPTool0043") + "</option></select></li>";
                    break;
                case "select08":
                    // Unlike the earlier cases, the handler is built from the name argument, so it
                    // reads whichever element this call created.
                    strResult = " <li><select  name=\"" + name + "\" id=\"" + name + "\" title=\"" + title + "\"  style=\"width: 66px\" accesskey=\"v\" size=\"1\" "
                    + "onchange=\"SetCurrency(" + name + ".value)\" onclick=\"SetCurrency(" + name + ".value)\" >"
                    + "<option value=\"2\" selected>" + GetResourceName("FP0161") + "</option>"	+ "<option value=\"3\">" + GetResourceName("FP0162") + "</option>"
                    + "<option value=\"4\">" + GetResourceName("FP0163") + "</option></select></li>";
                    break;
                case "select09":
                    // Merge choices 2 to 5 are passed through SetMergeCell, again by the element's
                    // own name.
                    strResult = " <li><select  name=\"" + name + "\" id=\"" + name + "\" title=\"" + title + "\"  style=\"width: 90px\" accesskey=\"v\" size=\"1\" "
                    + "onchange=\"SetMergeCell(" + name + ".value)\"  >" 
                    + "<option value=\"2\" selected>" + GetResourceName("FP0183") + "</option>"	+ "<option value=\"3\">" + GetResourceName("FP0184") + "</option>"    + "<option value=\"4\">" + GetResourceName("FP0185") + "</option>"
                    + "<option value=\"5\">" + GetResourceName("FP0243") + "</option></select></li>";
                    break;
                // Unknown codes fall through here and the method returns an empty string, which
                // the caller appends harmlessly.
                default:
                    break;
            }

            // Every case is built as one concatenated string, so the result is a single list item
            // or nothing.
            return strResult;
        }

        #endregion 创建工具栏

		/// <summary>
		/// The two checks are separate, and an operator type that is neither Template nor
		/// ReportData sets up no menu at all.
		/// </summary>
		private void InitReportMenu()
		{
			if (this.CurrentOperatorType == OperatorType.Template)
			{
				this.InitTemplateToolBar();
			}

			if (this.CurrentOperatorType == OperatorType.ReportData)
			{
				this.InitReportDataToolBar();
			}
		}

        /// <summary>
        /// 初始化扩展脚本
        /// </summary>
        private void InitExtendJs()
        {
        }

		/// <summary>
		/// 报表设计菜单
		/// </summary>
        private void InitTemplateToolBar()
        {
            // The service is fetched from ServiceFactory here, not taken from the
            // _IOperationService field that CreatePageToolBar uses.
            Ufida.T.EAP.Privilege.Interface.IOperationService operSrv = ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IOperationService>();
            string menuCode = CreateMenuCodeForMenu();

            
            // GetOperation returns the operation rows as a table; ConvertTableToList turns them
            // into a tree of buttons with nested Items.
            UFTable Items = operSrv.GetOperation(menuCode, 2);
            List<ToolButtonInfo> toolButtonsRows = ConvertTableToList(Items);

            // The pop-up menus are built before the item count is checked, so they are created
            // even when no toolbar item follows.
            CreatePopMenu(Items, ReportFlagDTO.TEMPLATE);

            //读取工具栏数据
            if (toolButtonsRows != null && toolButtonsRows.Count > 0)
            {
                // Collects the top-level items and later turns the whole tree into the script
                // passed to the client toolbar.
                CustomItemUiFunction toolBarFunObj = new CustomItemUiFunction();
                ToolbarItemInfo tempItemInfo;
                //创建工具栏
                foreach (ToolButtonInfo tB in toolButtonsRows)
                {
                    // Each top-level item is enabled, visible and set to raise events, with text
                    // from Title and id from Name.
                    tempItemInfo = new ToolbarItemInfo();
                    tempItemInfo.Enable = true;
                    tempItemInfo.HasEvent = true;
                    tempItemInfo.Text = tB.Title;
                    tempItemInfo.Id = tB.Name;
                    tempItemInfo.Visible = true;
                    // A child list is created only when the button has children, so a leaf item
                    // keeps Items unset.
                    if( tB.Items.Count>0){
                    tempItemInfo.Items = new List<ToolbarItemInfo>();
                    ToolbarItemInfo tempChildItemInfo;
                    int i=0;
                    foreach (ToolButtonInfo tB2 in tB.Items)
                    {
                        tempChildItemInfo = new ToolbarItemInfo();
                        tempChildItemInfo.Enable = true;
                        tempChildItemInfo.HasEvent = true;
                        tempChildItemInfo.Text = tB2.Title;
                        tempChildItemInfo.Id = tB2.Name;
                        tempChildItemInfo.Visible = true;
                        // After carry-forward, second-level items are hidden except ExportToCell,
                        // PrintView, Print, Exit and Find. Top-level and third-level items keep
                        // Visible true whatever the period state.
                        if (this.IsCarryPerioded)
                        {
                            tempChildItemInfo.Visible = false;//结转之后按钮隐藏
                            if ((tB2.Name == "ExportToCell") || (tB2.Name == "PrintView") || (tB2.Name == "Print") || (tB2.Name == "Exit") || (tB2.Name == "Find"))
                            {
                                tempChildItemInfo.Visible = true;
                            }
                        }
                        tempItemInfo.Items.Add(tempChildItemInfo);
                        
                        //3级菜单
                        if (tB.Items[i].Items.Count > 0 && i < tB.Items.Count)
                        {
                            // Third-level items get the same fixed settings as the others and are
                            // added under the current child.
                            tempChildItemInfo.Items = new List<ToolbarItemInfo>();
                            foreach (ToolButtonInfo tB3 in tB.Items[i].Items)
                            {
                                ToolbarItemInfo chchildItemInfo = new ToolbarItemInfo();
                                chchildItemInfo.Enable = true;
                                chchildItemInfo.HasEvent = true;
                                chchildItemInfo.Text = tB3.Title;
                                chchildItemInfo.Id = tB3.Name;
                                chchildItemInfo.Visible = true;
                                tempChildItemInfo.Items.Add(chchildItemInfo);
                            }
                        }
                        // Advanced after each child so i keeps pace with the foreach position.
                        i++;
                    }
                    }
                    

                    // Each finished top-level item, with its whole subtree, is added to the
                    // collector in table order.
                    toolBarFunObj.AddItem(tempItemInfo);
                }

                //构造处理函数
                string script = toolBarFunObj.GetScript();

                // The client creates the bar inside 'toolbarContainer' and sends clicks to
                // MenuBar_Click_Handler, and the line also sets a client global
                // toDispplayMcButton. The template holds no literal braces, so string.Format
                // inserts the script unchanged; any brace added to the template would have to be
                // doubled.
                string tempScrit = @"$T.Bap.UI.Toolbar.Create('toolbarContainer','MenuBar_Click_Handler',{0});var toDispplayMcButton={1};";
                tempScrit = string.Format(tempScrit, script, toDispplayMcButton ? "true" : "false");
                // ASP.NET keeps only the first startup script registered with this type and the
                // "__toolbar" key, and the last argument makes it wrap the script in script tags.
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "__toolbar", tempScrit, true);
            }
        }

		/// <summary>
		/// Builds the cell, row and column menus from the same operation table, each one stored in
		/// its own field.
		/// </summary>
		private void CreatePopMenu(Ufida.T.EAP.Data.UFTable _UFTable, ReportFlagDTO reportFlag)
		{
            this.CreateTablePopMenu(_UFTable, ReportFlagDTO.TEMPLATE);
            this.CreateRowPopMenu(_UFTable, ReportFlagDTO.TEMPLATE);
            this.CreateColPopMenu(_UFTable, ReportFlagDTO.TEMPLATE);
        }

        /// <summary>
        /// Scans each operation row and gives known names fixed codes: cut 1001, copy 1002, paste
        /// 1003, then clears, format paint, formulas, cell properties and the link items. A
        /// repeated operation name would add its code twice, and Dictionary.Add throws on a
        /// repeated key, so each name may appear only once.
        /// </summary>
        private void CreateTablePopMenu(Ufida.T.EAP.Data.UFTable _UFTable, ReportFlagDTO reportFlag)
        {

            // code_index keeps the last code assigned, and the separator checks below depend on
            // it.
            int code_index = 1001;
            Dictionary<int, string> dicItems = new Dictionary<int, string>();

            foreach (DataRow dr in _UFTable.DataTable.Rows)
            {
                // Cut and copy enter the menu only when toDispplayMcButton is true.
                if (toDispplayMcButton)
                {
                    if (string.Compare(dr["OperationName"].ToString(), "cut", true) == 0)
                    {
                        code_index = 1001;
                        dicItems.Add(code_index, dr["Title"].ToString());
                    }
                    if (string.Compare(dr["OperationName"].ToString(), "copy", true) == 0)
                    {
                        code_index = 1002;
                        dicItems.Add(code_index, dr["Title"].ToString());
                    }
                }
                if (string.Compare(dr["OperationName"].ToString(), "past", true) == 0)
                {
                    code_index = 1003;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
                // On the same row that set 1003, this adds separator 1004 with an empty title and
                // moves code_index on, so the separator goes in only once. For example, a paste
                // row adds 1003 and then 1004.
                if (code_index == 1003)
                {
                    code_index = 1004; //分割线
                    dicItems.Add(code_index, string.Empty);

                }
                if (string.Compare(dr["OperationName"].ToString(), "ClearText", true) == 0)
                {
                    code_index = 1005;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
                if (string.Compare(dr["OperationName"].ToString(), "ClearFormat", true) == 0)
                {
                    code_index = 1010;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
                if (string.Compare(dr["OperationName"].ToString(), "ClearAll", true) == 0)
                {
                    code_index = 1011;
                    dicItems.Add(code_index, dr["Title"].ToString());

                }
                // Separator 1012 follows ClearAll the same way, right after the row that set 1011.
                if (code_index == 1011)
                {
                    code_index = 1012;   //分割线
                    dicItems.Add(code_index, string.Empty);

                }
                if (string.Compare(dr["OperationName"].ToString(), "FormatPaint", true) == 0)
                {
                    code_index = 1013;
                    dicItems.Add(code_index, dr["Title"].ToString());

                }
                // In template mode formula and delete-formula get 1016 and 1017 with separator
                // 1018. In other modes, separator 1014 follows format paint.
                if (this.CurrentOperatorType == OperatorType.Template)
                {
                    if (string.Compare(dr["OperationName"].ToString(), "Formula", true) == 0)
                    {
                        code_index = 1016;
                        dicItems.Add(code_index, dr["Title"].ToString());
                    }
                    if (string.Compare(dr["OperationName"].ToString(), "DelFormula", true) == 0)
                    {
                        code_index = 1017;
                        dicItems.Add(code_index, dr["Title"].ToString());
                    }
                    if (code_index == 1017)
                    {
                        code_index = 1018; //分割线
                        dicItems.Add(code_index, string.Empty);

                    }
                }
                else if (code_index == 1013)
                {
                    code_index = 1014;  //分割线
                    dicItems.Add(code_index, string.Empty);
                }

                if (string.Compare(dr["OperationName"].ToString(), "CellProperty", true) == 0)
                {
                    code_index = 1020;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }

                // LinkQuery and LinkDetail get 1315 and 1316, the codes CreateAMenu renders with
                // link flags.
                if (string.Compare(dr["OperationName"].ToString(), "LinkQuery", true) == 0)
                {
                    code_index = 1315;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }

                if (string.Compare(dr["OperationName"].ToString(), "LinkDetail", true) == 0)
                {
                    code_index = 1316;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
            }

            // Orders items by code, not by table row order. For example, rows ClearAll then paste
            // add 1011, 1012, 1003, 1004, and the sorted menu is 1003, 1004, 1011, 1012.
            dicItems = SortMenu(dicItems);

            // With no matching rows the dictionary is empty; the older renderer then returns an
            // empty string and the JSON one a call with an empty array.
            this.tablePopMenuString = CreateAMenu(dicItems);
        }

        /// <summary>
        /// Row menu codes: cut 1101, copy 1102, paste 1103, insert, delete and append 1105 to 1107,
        /// height 1109 and 1110, hide and show 1112 and 1113, properties 1115, with separators
        /// 1104, 1108, 1111 and 1114. As in the cell menu, a repeated operation name makes
        /// Dictionary.Add throw.
        /// </summary>
        private void CreateRowPopMenu(Ufida.T.EAP.Data.UFTable _UFTable, ReportFlagDTO reportFlag)
        {
            // 1100 is only a starting value and is never used as a key.
            int code_index = 1100;
            Dictionary<int, string> dicItems = new Dictionary<int, string>();
            string parentId = string.Empty;

            foreach (DataRow dr in _UFTable.DataTable.Rows)
            {
                if (toDispplayMcButton)
                {
                    if (string.Compare(dr["OperationName"].ToString(), "cut", true) == 0)
                    {
                        code_index = 1101;
                        dicItems.Add(code_index, dr["Title"].ToString());
                    }
                    if (string.Compare(dr["OperationName"].ToString(), "copy", true) == 0)
                    {
                        code_index = 1102;
                        dicItems.Add(code_index, dr["Title"].ToString());
                    }
                }
                if (string.Compare(dr["OperationName"].ToString(), "past", true) == 0)
                {
                    code_index = 1103;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
                // The separator goes in only on the row that set 1103, because code_index moves on
                // to 1104 at once.
                if (code_index == 1103)
                {
                    code_index = 1104;   //分割线
                    dicItems.Add(code_index, string.Empty);
                }

                // Insert, delete and append row are offered only when editing a template.
                if (this.CurrentOperatorType == OperatorType.Template)
                {
                    if (string.Compare(dr["OperationName"].ToString(), "InsertRow", true) == 0)
                    {
                        code_index = 1105;
                        parentId = dr["parentId"].ToString();
                        // The parent operation is found by matching its Id to this row's parentId,
                        // and its Title is put before the row's own title. For example, a parent
                        // title "A" and a row title "B" give "AB"; with no parent found, "B" alone
                        // is used.
                        DataRow[] drOper = _UFTable.DataTable.Select(" Id='" + parentId + "'");
                        if (drOper != null && drOper.Length > 0)
                            dicItems.Add(code_index, drOper[0]["Title"]?.ToString() + dr["Title"].ToString());
                        else
                            dicItems.Add(code_index, dr["Title"].ToString());

                    }
                    if (string.Compare(dr["OperationName"].ToString(), "DelRow", true) == 0)
                    {
                        code_index = 1106;
                        parentId = dr["parentId"].ToString();
                        DataRow[] drOper = _UFTable.DataTable.Select(" Id='" + parentId + "'");
                        if (drOper != null && drOper.Length > 0)
                            dicItems.Add(code_index, drOper[0]["Title"]?.ToString() + dr["Title"].ToString());
                        else
                            dicItems.Add(code_index, dr["Title"].ToString());
                    }
                    if (string.Compare(dr["OperationName"].ToString(), "AppendRow", true) == 0)
                    {
                        code_index = 1107;
                        parentId = dr["parentId"].ToString();
                        DataRow[] drOper = _UFTable.DataTable.Select(" Id='" + parentId + "'");
                        if (drOper != null && drOper.Length > 0)
                            dicItems.Add(code_index, drOper[0]["Title"]?.ToString() + dr["Title"].ToString());
                        else
                            dicItems.Add(code_index, dr["Title"].ToString());

                    }
                    // Separator 1108 follows only the append-row entry, so it is missing when
                    // AppendRow is absent.
                    if (code_index == 1107)
                    {
                        code_index = 1108;   //分割线
                        dicItems.Add(code_index, string.Empty);
                    }
                }


                if (string.Compare(dr["OperationName"].ToString(), "RowHeight", true) == 0)
                {
                    code_index = 1109;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }

                if (string.Compare(dr["OperationName"].ToString(), "FitRowHeight", true) == 0)
                {
                    code_index = 1110;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
                // Separator 1111 follows fit row height on the same row.
                if (code_index == 1110)
                {
                    code_index = 1111;    //分割线
                    dicItems.Add(code_index, string.Empty);
                }

                // Hide and show row use 1112 and 1113, which CreateAMenu marks with hidden and
                // unhidden flags.
                if (string.Compare(dr["OperationName"].ToString(), "SetRowHidden", true) == 0)
                {
                    code_index = 1112;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }

                if (string.Compare(dr["OperationName"].ToString(), "SetRowVisible", true) == 0)
                {
                    code_index = 1113;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
                // Separator 1114 follows show row on the same row.
                if (code_index == 1113)
                {
                    code_index = 1114;    //分割线
                    dicItems.Add(code_index, string.Empty);
                }

                if (string.Compare(dr["OperationName"].ToString(), "CellProperty", true) == 0)
                {
                    code_index = 1115;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
            }
            // Sorting by code fixes the menu order before it is rendered into rowPopMenuString.
            dicItems = SortMenu(dicItems);
            this.rowPopMenuString = CreateAMenu(dicItems);
        }

        /// <summary>
        /// Column menu codes follow the row menu shifted by 100: cut 1201 to properties 1215, with
        /// separators 1204, 1208, 1211 and 1214. A repeated operation name makes Dictionary.Add
        /// throw.
        /// </summary>
        private void CreateColPopMenu(Ufida.T.EAP.Data.UFTable _UFTable, ReportFlagDTO reportFlag)
        {
            // Cut reuses 1201 as its own code, but no separator check tests 1201, so the starting
            // value adds nothing.
            int code_index = 1201;
            string parentId = string.Empty;

            Dictionary<int, string> dicItems = new Dictionary<int, string>();
            foreach (DataRow dr in _UFTable.DataTable.Rows)
            {
                if (toDispplayMcButton)
                {
                    if (string.Compare(dr["OperationName"].ToString(), "cut", true) == 0)
                    {
                        code_index = 1201;
                        dicItems.Add(code_index, dr["Title"].ToString());
                    }
                    if (string.Compare(dr["OperationName"].ToString(), "copy", true) == 0)
                    {
                        code_index = 1202;
                        dicItems.Add(code_index, dr["Title"].ToString());
                    }
                }
                if (string.Compare(dr["OperationName"].ToString(), "past", true) == 0)
                {
                    code_index = 1203;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
                if (code_index == 1203)
                {
                    code_index = 1204; //分割线
                    dicItems.Add(code_index, string.Empty);
                }

                // Insert, delete and append column are offered only when editing a template, with
                // titles built as in the row menu.
                if (this.CurrentOperatorType == OperatorType.Template)
                {
                    if (string.Compare(dr["OperationName"].ToString(), "InsertCol", true) == 0)
                    {
                        code_index = 1205;
                        parentId = dr["parentId"].ToString();
                        // The parent title is joined to the column operation's title when a row
                        // with Id equal to parentId exists.
                        DataRow[] drOper = _UFTable.DataTable.Select(" Id='" + parentId + "'");
                        if (drOper != null && drOper.Length > 0)
                            dicItems.Add(code_index, drOper[0]["Title"]?.ToString() + dr["Title"].ToString());
                        else
                            dicItems.Add(code_index, dr["Title"].ToString());
                    }
                    if (string.Compare(dr["OperationName"].ToString(), "DelCol", true) == 0)
                    {
                        code_index = 1206;
                        parentId = dr["parentId"].ToString();
                        DataRow[] drOper = _UFTable.DataTable.Select(" Id='" + parentId + "'");
                        if (drOper != null && drOper.Length > 0)
                            dicItems.Add(code_index, drOper[0]["Title"]?.ToString() + dr["Title"].ToString());
                        else
                            dicItems.Add(code_index, dr["Title"].ToString());
                    }
                    if (string.Compare(dr["OperationName"].ToString(), "AppendCol", true) == 0)
                    {
                        code_index = 1207;
                        parentId = dr["parentId"].ToString();
                        DataRow[] drOper = _UFTable.DataTable.Select(" Id='" + parentId + "'");
                        if (drOper != null && drOper.Length > 0)
                            dicItems.Add(code_index, drOper[0]["Title"]?.ToString() + dr["Title"].ToString());
                        else
                            dicItems.Add(code_index, dr["Title"].ToString());
                    }
                    // Separator 1208 follows only the append-column entry.
                    if (code_index == 1207)
                    {
                        code_index = 1208; //分割线
                        dicItems.Add(code_index, string.Empty);
                    }
                }

                if (string.Compare(dr["OperationName"].ToString(), "ColWidth", true) == 0)
                {
                    code_index = 1209;
                    dicItems.Add(code_index, dr["Title"].ToString());

                }
                if (string.Compare(dr["OperationName"].ToString(), "FitColWidth", true) == 0)
                {
                    code_index = 1210;
                    dicItems.Add(code_index, dr["Title"].ToString());

                }
                // Separator 1211 follows fit column width on the same row.
                if (code_index == 1210)
                {
                    code_index = 1211; //分割线
                    dicItems.Add(code_index, string.Empty);
                }

                // Hide and show column use 1212 and 1213, which get the hidden and unhidden flags
                // when rendered.
                if (string.Compare(dr["OperationName"].ToString(), "SetColHidden", true) == 0)
                {
                    code_index = 1212;
                    dicItems.Add(code_index, dr["Title"].ToString());

                }
                if (string.Compare(dr["OperationName"].ToString(), "SetColVisible", true) == 0)
                {
                    code_index = 1213;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }
                // Separator 1214 follows show column on the same row.
                if (code_index == 1213)
                {
                    code_index = 1214; //分割线
                    dicItems.Add(code_index, string.Empty);
                }

                if (string.Compare(dr["OperationName"].ToString(), "CellProperty", true) == 0)
                {
                    code_index = 1215;
                    dicItems.Add(code_index, dr["Title"].ToString());
                }

            }
            // Sorted by code and stored in colPopMenuString.
            dicItems = SortMenu(dicItems);
            this.colPopMenuString = CreateAMenu(dicItems);
        }

        /// <summary>
        /// Copies keys and titles into parallel arrays, and Array.Sort with two arrays sorts both
        /// by key. A new dictionary is then filled in ascending key order, and CreateAMenu relies
        /// on enumerating it in that insertion order.
        /// </summary>
        private Dictionary<int, string> SortMenu(Dictionary<int, string> dicItems)
        {
            string[] arrayTitle = new string[dicItems.Count];
            int[] arrayIndex = new int[dicItems.Count];

            dicItems.Keys.CopyTo(arrayIndex, 0);
            dicItems.Values.CopyTo(arrayTitle, 0);
            Array.Sort(arrayIndex, arrayTitle);

            Dictionary<int, string> tempResult = new Dictionary<int, string>();
            for (int i = 0; i < arrayTitle.Length; i++)
            {
                // Titles are read back from dicItems by key, so the sorted title array serves here
                // only for its length.
                tempResult.Add(arrayIndex[i], dicItems[arrayIndex[i]]);
            }

            return tempResult;
        }

        private string CreateAMenu(Dictionary<int, string> dicItems)
        {
            // Browsers for which IsTplusBrowser is false get the JSON form from CreateAMenu_New;
            // the rest get a string of AddPopMenu calls.
            if (!TUFOPrintHelper.IsTplusBrowser())            
                return CreateAMenu_New(dicItems);
            
            string tempMenu = "AddPopMenu($code$, \"$name$\", 0);";
            // The flag is inserted without quotes, so it reaches the script as a bare identifier:
            // key 1112 titled "X" becomes AddPopMenu(1112, "X", hidden); and the client must
            // define hidden, unhidden, linkmore and linkDetail.
            string tempMenuHasFlag = "AddPopMenu($code$, \"$name$\", $flag$);";
            string sbTemplate = string.Empty;
            StringBuilder sbScript = new StringBuilder();

            foreach (KeyValuePair<int, string> keyValue in dicItems)
            {
                // Ordinary entries, separators included, get flag 0; a separator like 1004 becomes
                // AddPopMenu(1004, "", 0);.
                if ((keyValue.Key != 1112) && (keyValue.Key != 1113) && (keyValue.Key != 1212) && (keyValue.Key != 1213) && (keyValue.Key != 1315) && (keyValue.Key != 1316))
                {
                    sbTemplate = tempMenu.Replace("$code$", keyValue.Key.ToString());
                    sbTemplate = sbTemplate.Replace("$name$", keyValue.Value);
                    sbScript.Append(sbTemplate);
                }
                else if (keyValue.Key == 1315)
                {
                    sbTemplate = tempMenuHasFlag.Replace("$code$", keyValue.Key.ToString());
                    sbTemplate = sbTemplate.Replace("$name$", keyValue.Value);
                    sbTemplate = sbTemplate.Replace("$flag$", "linkmore");
                    sbScript.Append(sbTemplate);
                }
                else if (keyValue.Key == 1316)
                {
                    sbTemplate = tempMenuHasFlag.Replace("$code$", keyValue.Key.ToString());
                    sbTemplate = sbTemplate.Replace("$name$", keyValue.Value);
                    sbTemplate = sbTemplate.Replace("$flag$", "linkDetail");
                    sbScript.Append(sbTemplate);
                }
                else if ((keyValue.Key == 1112) || (keyValue.Key == 1212))
                {
                    sbTemplate = tempMenuHasFlag.Replace("$code$", keyValue.Key.ToString());
                    sbTemplate = sbTemplate.Replace("$name$", keyValue.Value);
                    sbTemplate = sbTemplate.Replace("$flag$", "hidden");
                    sbScript.Append(sbTemplate);
                }
                else if ((keyValue.Key == 1113) || (keyValue.Key == 1213))
                {
                    sbTemplate = tempMenuHasFlag.Replace("$code$", keyValue.Key.ToString());
                    sbTemplate = sbTemplate.Replace("$name$", keyValue.Value);
                    sbTemplate = sbTemplate.Replace("$flag$", "unhidden");
                    sbScript.Append(sbTemplate);
                }
            }
          
            // Calls are joined with no separator and in the sorted key order.
            return sbScript.ToString();
        }

        /// <summary>
        /// Builds one AMenuParam for each entry with the code as id and the title as text,
        /// serialises the list with Json.NET, and returns a call to cellTOBillOne.cPopRightMenu
        /// with an empty first argument and the JSON inside single quotes.
        /// </summary>
        private string CreateAMenu_New(Dictionary<int, string> dicItems)
        {
            List<AMenuParam> menuParams = new List<AMenuParam>();

            foreach (KeyValuePair<int, string> keyValue in dicItems)
            {
                #region 菜单项创建
                // Only ordinary entries get flag 0 set; the special codes below leave flag at
                // whatever AMenuParam gives it by default.
                if ((keyValue.Key != 1112) && (keyValue.Key != 1113) && (keyValue.Key != 1212) && (keyValue.Key != 1213) && (keyValue.Key != 1315) && (keyValue.Key != 1316))
                {
                    AMenuParam tempParam = new AMenuParam();
                    tempParam.id = keyValue.Key;
                    tempParam.text = keyValue.Value;
                    tempParam.flag = 0;
                    menuParams.Add(tempParam);
                }
                else if (keyValue.Key == 1315)
                {
                    AMenuParam tempParam = new AMenuParam();
                    tempParam.id = keyValue.Key;
                    tempParam.text = keyValue.Value;
                    menuParams.Add(tempParam);
                }
                else if (keyValue.Key == 1316)
                {
                    AMenuParam tempParam = new AMenuParam();
                    tempParam.id = keyValue.Key;
                    tempParam.text = keyValue.Value;
                    menuParams.Add(tempParam);
                }
                else if ((keyValue.Key == 1112) || (keyValue.Key == 1212))
                {
                    AMenuParam tempParam = new AMenuParam();
                    tempParam.id = keyValue.Key;
                    tempParam.text = keyValue.Value;
                    menuParams.Add(tempParam);
                }
                else if ((keyValue.Key == 1113) || (keyValue.Key == 1213))
                {
                    AMenuParam tempParam = new AMenuParam();
                    tempParam.id = keyValue.Key;
                    tempParam.text = keyValue.Value;
                    menuParams.Add(tempParam);
                }
                #endregion
            }

            // The JSON array keeps the sorted code order, for example
            // [{"id":1003,...},{"id":1004,...}].
            return "cellTOBillOne.cPopRightMenu('','" + JsonConvert.SerializeObject(menuParams) + "')";
        }
    }
}
