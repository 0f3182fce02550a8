/*
 * Builds a column-settings dialog with one editable grid for each comma-separated column-set key
 * in the query string. Each grid sits in a ColumnSetCtrl inside its own page view, and a tab is
 * added per key when there is more than one. Page_Load reads the query parameters and resolves the
 * business code and search plan for each key, then fills cclist, which btSystemDefault_Click_Inner
 * walks to rebind every grid with default data. UpdateColumnSetData is an Ajax call that turns the
 * edited rows into a table, numbers their positions, sets the solution's detail flags and saves
 * both tables. Hidden fields pass grid names and detail flags to client script.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.SystemVo;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;

namespace Lanmeria.EAP.RWS.UIP.CommonPage
{
    /// <summary>
    /// Client script reaches the AjaxMethod members of this class under this namespace, once
    /// Page_Load has registered the type.
    /// </summary>
    [AjaxNamespace("RefControl_ColumnSet")]
    public class ColumnSet : BasePage
    {
        /// <summary>
        /// A single service instance per page object, shared by Page_Load, UpdateColumnSetData and
        /// the defaults handler; the cast expects getService to return an IColumnSetService.
        /// </summary>
        private IColumnSetService columnSetService = (IColumnSetService)ServiceFactory.getService();
        /// <summary>
        /// Passed as the account argument to every service call and copied into ArrColumnSetData;
        /// no code in this class gives it a value other than empty.
        /// </summary>
        private string strDBAccount = string.Empty;
        private string strUserID = string.Empty;
        private string strBussCode = string.Empty;
        private String strSearchName = String.Empty;
        /// <summary>
        /// URL-decoded ColumnSetKey split on commas; a key's position is the index of its grid, tab
        /// and ColumnSetCtrl.
        /// </summary>
        private string[] strColumnSetKeys;
        private string strColumnSetKey;
        /// <summary>
        /// Id of the default search plan, where 0 means no plan; Page_Load sets it again for each
        /// key before that key's grid is built.
        /// </summary>
        private int idSearchPlan = 0; 

        /// <summary>
        /// One ColumnSetCtrl per key in key order, filled by Page_Load and read by
        /// btSystemDefault_Click_Inner.
        /// </summary>
        List<ColumnSetCtrl> cclist = new List<ColumnSetCtrl>();
        /// <summary>
        /// 皮肤路径,如ufida
        /// </summary>
        protected string pSkinPath = "ufida";
        #region 控件

        private readonly HtmlTitle t1 = new HtmlTitle() { ID = "t1" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtColumnContent = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox
        {
            ID = "txtColumnContent",
            CssClass = "textbox_normal",
            MaxLength = 100
        };

        /// <summary>
        /// The client handler returns false, so this button never posts the form back.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnMoveToContent = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { UseSubmitBehavior = false, ID = "btnMoveToContent", CssClass = "btn_normal", OnClientClick = "toColumnName();return false;" };
        /// <summary>
        /// MultiPageID links the strip to RadMultiPage1, so tab n shows page view n; ReSizeTable
        /// runs on the client when a tab is selected.
        /// </summary>
        private readonly TabStrip RadTabStrip1 = new TabStrip()
        {
            ID = "RadTabStrip1",
            MultiPageID = "RadMultiPage1",
            OnClientTabSelected = "ReSizeTable",
            SelectedIndex = 0,
            Skin = "Ufida",
            Align = TabStripAlign.Left,
            Width = new Unit("100%"),
            MustRenderHtml = true
        };

        private readonly MultiPage RadMultiPage1 = new MultiPage()
        {
            ID = "RadMultiPage1",
            SelectedIndex = 0,
            MustRenderHtml = true
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btSystemDefault = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            CssClass = "btn_normal",
            ID = "btSystemDefault",
            Text = "恢复默认",
            UseSubmitBehavior = true,
            Width = new Unit("67px")
        };
          
        /// <summary>
        /// Hidden by an inline style in Page_PreLoad and given the same label as btSystemDefault.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btSystemDefault_ServerFunction = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            CssClass = "btn_normal",
            ID = "btSystemDefault_ServerFunction",
            UseSubmitBehavior = true
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtColumnNumber = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox
        {
            ID = "txtColumnNumber",
            CssClass = "textbox_normal",
            MaxLength = 32
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnMoveToRow = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { UseSubmitBehavior = false, ID = "btnMoveToRow", CssClass = "btn_normal", OnClientClick = "toInputRow();return false" };
        private readonly HtmlGenericControl msg = new HtmlGenericControl("span") { ID = "msg" };
        /// <summary>
        /// OK and Cancel defer to the client handler LanMuSet_Click_Handler with 'ok' or 'cancel'
        /// and do not post back themselves.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { CssClass = "btn_normal big", ID = "btOK", UseSubmitBehavior = false, AccessKey = "o", OnClientClick = "return LanMuSet_Click_Handler('ok');" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btCancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { CssClass = "btn_normal big", ID = "btCancel", UseSubmitBehavior = false, AccessKey = "c", OnClientClick = "return LanMuSet_Click_Handler('cancel');" };
        /// <summary>
        /// ArrColumnSetData receives strDBAccount, sgLanMuSetControl collects grid client IDs each
        /// ending in a colon, and ClientcbShowDetailFlag collects per-grid detail flags.
        /// </summary>
        private readonly HtmlInputHidden ArrColumnSetData = new HtmlInputHidden { ID = "ArrColumnSetData" };
        private readonly HtmlInputHidden sgLanMuSetControl = new HtmlInputHidden { ID = "sgLanMuSetControl" };
        private readonly HtmlInputHidden ClientcbShowDetailFlag = new HtmlInputHidden { ID = "ClientcbShowDetailFlag" };

        #endregion

        /// <summary>
        /// Adds the fixed controls to the page before Page_Load runs and gives them localized texts
        /// and inline styles.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(t1);
            txtColumnContent.AddStyle("width: 150px;");
            AddControls(txtColumnContent);
            btnMoveToContent.AddStyle("vertical-align: top");
            btnMoveToContent.Text = GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_MoveToName");
            AddControls(btnMoveToContent);
            AddControls(RadTabStrip1);
            AddControls(RadMultiPage1);
            // The resource text replaces the label set in the field initializer.
            btSystemDefault.Text = GetGlobalResourceObject("Report", "Report2004");
            AddControls(btSystemDefault);
            btSystemDefault_ServerFunction.AddStyle("display: none;");
            btSystemDefault_ServerFunction.Text = GetGlobalResourceObject("Report", "Report2004");
            AddControls(btSystemDefault_ServerFunction);
            txtColumnNumber.AddStyle("width: 80px;");
            AddControls(txtColumnNumber);
            btnMoveToRow.AddStyle("vertical-align: top");
            btnMoveToRow.Text = GetGlobalResourceObject("Common", "CommonOK");
            AddControls(btnMoveToRow);
            msg.Attributes["class"] = "font_orange12";
            AddControls(msg);
            btOK.Text = GetGlobalResourceObject("Common", "CommonOK");
            btOK.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(btOK);
            btCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
            btCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            AddControls(btCancel);
            AddControls(ArrColumnSetData);
            AddControls(sgLanMuSetControl);
            AddControls(ClientcbShowDetailFlag);
        }

        /// <summary>
        /// Queues text replacements so each placeholder of the form "Resources:File,Key" gets its
        /// localized text, then runs the base handler; btSystemDefault_Click_Inner also calls this
        /// so its Ajax result carries the same replacements.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(   new ReplaceTextResult{ Id = "Resources:Voucher,Voucher_ColumnSet_InputName", Text = GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_InputName")});
            context.AddResults(new ReplaceTextResult { Id = "Resources:Voucher,Voucher_ColumnSet_MoveToName", Text = GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_MoveToName") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Report,Report2004", Text = GetGlobalResourceObject("Report", "Report2004") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Voucher,Voucher_ColumnSet_MoveColumn", Text = GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_MoveColumn") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonOK", Text = GetGlobalResourceObject("Common", "CommonOK")});
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonOK_Tip", Text = GetGlobalResourceObject("Common", "CommonOK_Tip") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonCancel", Text = GetGlobalResourceObject("Common", "CommonCancel") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonCancel_Tip", Text = GetGlobalResourceObject("Common", "CommonCancel_Tip") });

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 页面加载(先创建TONGGRID控件，再把列设置控件添加到TABPAGE的控件集合上)
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception here, including SessionException, goes to the page exception handler
            // and does not reach the caller.
            try
            {
                t1.Text = ResourceHelper.GetResourceValue("CommonComponent", "CommonComponent1044");
                msg.InnerText = ResourceHelper.GetResourceValue("CommonComponent", "CommonComponent1045");

                UserInfo userInfo = TPContext.Current.User as UserInfo;
                if (!userInfo.IsLogin)
                {
                    throw new SessionException();
                }
                if (userInfo != null && !string.IsNullOrEmpty(userInfo.UserName))
                {
                    strUserID = userInfo.UserName;
                }

                // Without this registration the client cannot call UpdateColumnSetData,
                // ShowTableFirstDetail or btSystemDefault_Click.
                Utility_RWS.RegisterTypeForAjax(typeof(ColumnSet));
                btSystemDefault.OnClientClick = "return LanMuSet_Click_Handler('systemdefault',0);";

                ArrColumnSetData.Value = strDBAccount;
                strColumnSetKey = Request.QueryString["ColumnSetKey"];

                strSearchName = Request.QueryString["SearchName"];
                string strBussCodeStr = string.Empty;
                // BussCode is optional; when it is absent the empty string splits into one empty
                // element, so BussCodeStr always has at least one entry.
                if (Request.QueryString["BussCode"] != null)
                {
                    strBussCodeStr = Server.UrlDecode(Request.QueryString["BussCode"].ToString());
                }
                string[] BussCodeStr = strBussCodeStr.Split(',');

                // Appending an empty string turns null into empty, so a missing key and an empty
                // key both raise the exception.
                if (strColumnSetKey + string.Empty == string.Empty)
                {
                    throw new Exception("URL缺少参数refColumnSetKey!");
                }

                FilterInfo.FilterParameter(strSearchName);
                FilterInfo.FilterParameter(strColumnSetKey);
                // For example "A,B" gives two keys, which means two grids and two tabs.
                strColumnSetKeys = Server.UrlDecode(strColumnSetKey).Split(',');
                // Cleared so the multi-page holds only the views built in the loop below.
                RadMultiPage1.PageViews.Clear();


                // The default plan is used only when it exists and has a non-empty UserID;
                // otherwise idSearchPlan stays 0.
                if (!string.IsNullOrWhiteSpace(strSearchName))
                { 
                    SearchPlanInfo sly = (ServiceFactory.getService() as ISearchService).GetDefaultSearchPlan(strSearchName, SearchStyle.LOGIC);
                    if (sly != null && !string.IsNullOrWhiteSpace(sly.UserID))
                    {
                        idSearchPlan = (int)sly.ID;
                    }
                }
                #region 列设置方案走新的创建页面的功能
                // Keeps the resolved id, because the loop sets idSearchPlan to 0 for some keys and
                // later keys still need the original.
                int defaultSearchPlan = idSearchPlan;
                for (int i = 0; i < strColumnSetKeys.Length; i++)
                {
                    // Tabs and the per-key plan id are set only on the first request; on a
                    // postback idSearchPlan keeps the value it had when the loop reached this key.
                    if (!Page.IsPostBack)
                    {
                        string strbussCode = string.Empty;
                        // Codes pair with keys by position when the counts match, otherwise the
                        // first code serves every key. Keys "A,B" with BussCode "X,Y" give A→X and
                        // B→Y; with "X" or "X,Y,Z" both keys get X.
                        if (BussCodeStr.Length > 0)
                        {
                            if (BussCodeStr.Length == strColumnSetKeys.Length)
                            {
                                strbussCode = BussCodeStr[i];
                            }
                            else
                            {
                                strbussCode = BussCodeStr[0];
                            }
                        }
                        // idSearchPlan is 0 for a business code that does not support multiple
                        // plans, and the default plan id otherwise, decided per key.
                        if (!IsSupportMultiSearchPlan(strbussCode))
                        {
                            idSearchPlan = 0;
                        }
                        else
                        {
                            idSearchPlan = defaultSearchPlan;
                        }

                        // With several keys each tab is titled from the first row of that key's
                        // solution table, so the table must have at least one row; a single key
                        // hides the tab strip.
                        if (strColumnSetKeys.Length > 1)
                        {
                            UFTable ufTablePlanGet = null;

                            if (idSearchPlan > 0)
                            {
                                ufTablePlanGet =  columnSetService.GetColumnSetSolutionTable(strColumnSetKeys[i], strUserID, false, strDBAccount, idSearchPlan);
                            }
                            else
                            {
                                ufTablePlanGet =  columnSetService.GetColumnSetSolutionTable(strColumnSetKeys[i], strUserID, false, strDBAccount);
                            }
                            
                            Tab mytab = new Tab(ufTablePlanGet.DataTable.Rows[0]["Title"].ToString());

                            RadTabStrip1.Tabs.Add(mytab);
                            // Setting this again after each add leaves the first tab selected.
                            RadTabStrip1.SelectedIndex = 0;

                        }
                        else
                        {
                            RadTabStrip1.Visible = false;
                        }
                    }
                    #region 创建
                    // Grids are built on every request, including postbacks. Their IDs are
                    // one-based (sgLanMuSet1, sgLanMuSet2), while the gridIndex attribute and
                    // GridIndex are zero-based.
                    TongGrid sgLanMuSet = new TongGrid();
                    sgLanMuSet.ID = "sgLanMuSet" + (i + 1);
                    sgLanMuSet.Height = 320;
                    sgLanMuSet.ReadOnly = false;
                    sgLanMuSet.FillMargins = false;
                    sgLanMuSet.RowHeaderVisible = true;
                    sgLanMuSet.Width = 420;
                    sgLanMuSet.ActiveCellColor = System.Drawing.Color.FromName("LightSteelBlue");
                    sgLanMuSet.ClientRuntimePath = string.Empty;
                    sgLanMuSet.ContainerID = string.Empty;
                    sgLanMuSet.CssPath = string.Empty;
                    sgLanMuSet.CurrentColumnName = string.Empty;
                    sgLanMuSet.CurrentRowIndex = -1;
                    sgLanMuSet.FrozenAlternatingCellStyleName = "frozenCellStyle";
                    sgLanMuSet.FrozenAlternatingRowStyleName = "frozenRowStyle";
                    sgLanMuSet.FrozenCellStyleName = "frozenCellStyle";
                    sgLanMuSet.FrozenMultirowHeaderXml = string.Empty;
                    sgLanMuSet.FrozenRowStyleName = "frozenRowStyle";
                    sgLanMuSet.FrozenTotalCellStyleName = "frozenCellStyle";
                    sgLanMuSet.FrozenTotalRowStyleName = "frozenRowStyle";
                    sgLanMuSet.ImgPath = string.Empty;
                    sgLanMuSet.MouseOverRowStyleName = string.Empty;
                    sgLanMuSet.SelectedRowStyleName = string.Empty;
                    sgLanMuSet.StatusBarVisible = false;
                    sgLanMuSet.ShowPopToolBar = false;
                    sgLanMuSet.Attributes.Add("gridIndex", i.ToString());

                    // The control gets every key together with GridIndex and picks its own key by
                    // index, as btSystemDefault_Click_Inner does. Static client ID mode renders
                    // the ID exactly, e.g. ColumnSetCtrl0.
                    ColumnSetCtrl grde = new ColumnSetCtrl();
                    grde.ID = "ColumnSetCtrl" + (i).ToString();
                    grde.ClientIDMode = ClientIDMode.Static;
                    grde.strColumnSetKeys = strColumnSetKeys;
                    grde.grid = sgLanMuSet;
                    grde.strSkin = pSkinPath;
                    grde.strUserID = strUserID;
                    grde.searchName = strSearchName;
                    grde.idSearchPlan = idSearchPlan;

                    if (BussCodeStr.Length > 0)
                    {
                        if (BussCodeStr.Length == strColumnSetKeys.Length)
                        {
                            grde.strBussCode = BussCodeStr[i];
                        }
                        else
                        {
                            grde.strBussCode = BussCodeStr[0];
                        }
                        // strBussCode ends up holding the last grid's code.
                        strBussCode = grde.strBussCode;
                    }
                    else
                    {
                        grde.strBussCode = string.Empty;
                    }
                    // Optional parameter, URL-decoded when present and empty otherwise.
                    string SourceVoucherType = Request.QueryString["SourceVoucherType"];
                    grde.strSourceVoucherType = string.IsNullOrEmpty(SourceVoucherType) ? string.Empty : Server.UrlDecode(SourceVoucherType.ToString());
                    grde.strDBAccount = strDBAccount;
                    grde.GridIndex = i.ToString();
                    // Adds the grid's client ID followed by a colon to the hidden list that client
                    // script reads.
                    SetGridName(sgLanMuSet.ClientID + ":");
                    // One page view per grid, added in key order so each view lines up with its
                    // tab.
                    PageView pv = new PageView();
                    pv.Controls.Add(grde);
                    RadMultiPage1.PageViews.Add(pv);
                    cclist.Add(grde);
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page);
            }
        }
     
        /// <summary>
        /// Saves one column set from the client; strSaveData is XML with one row per column, and
        /// the order of the rows becomes the column order.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public bool UpdateColumnSetData(string strSaveData, string strDBAccount, bool isShowDetail, string solutionName, bool isShowDetailControl, bool isShowFistDetailControl, string bizCode, string searchName="")
        {
            // The account argument is set to empty before any use, matching the page field.
            strDBAccount = string.Empty;

            UFTable ufTable = new UFTable();
            UFTable ufTableGet = new UFTable();

            // Numbers positions by row order; three rows become colPos "0", "1" and "2" in the
            // order they appear in the XML. The parsed table needs a colPos column.
            ufTable.DataTable = ChangeXmlStringToDataTable(strSaveData);
            for (int i = 0; i < ufTable.DataTable.Rows.Count; i++)
            {
                ufTable.DataTable.Rows[i]["colPos"] = i.ToString();
                
            }

            UserInfo userInfo = TPContext.Current.User as UserInfo;
            #region 列设置使用方案的方式保存

            // solutionName is the column-set key used to load the solution row.
            FilterInfo.FilterParameter(solutionName);

            // A plan id is used only when searchName is non-empty and the business code supports
            // multiple plans, and only when the default plan has a non-empty UserID, as in
            // Page_Load.
            bool supportMultiPlan = IsSupportMultiSearchPlan(bizCode);
            int idSearchPlan = 0;
            if (!String.IsNullOrWhiteSpace(searchName) & supportMultiPlan) 
            {
                SearchPlanInfo sly = (ServiceFactory.getService() as ISearchService).GetDefaultSearchPlan(searchName, SearchStyle.LOGIC);
                if (sly != null && !string.IsNullOrWhiteSpace(sly.UserID))
                {
                    idSearchPlan = (int)sly.ID;
                }
            }
            else
            { 
                idSearchPlan = 0;
            }

            // With no plan the overload without a plan id is used; the save below makes the same
            // choice.
            if (idSearchPlan > 0)
            {
                ufTableGet = columnSetService.GetColumnSetSolutionTable(solutionName, userInfo.UserName, false, strDBAccount, idSearchPlan);
            }
            else
            {
                ufTableGet = columnSetService.GetColumnSetSolutionTable(solutionName, userInfo.UserName, false, strDBAccount);
            }

            // IsShowDetail on the first solution row is written only when the client asks; if a
            // displayed, non-merged column exists it is forced to true, and if the check throws,
            // the passed value is kept.
            if (isShowDetailControl)
            {
                try
                {
                    if (IsHasDetailFieldColumn(ufTable) && !isShowDetail)
                    {
                        isShowDetail = true;
                    }
                }
                catch
                {
                     
                }
                
                ufTableGet.DataTable.Rows[0]["IsShowDetail"] = isShowDetail;
            }
            // IsFirstShowDetail is written on every save, whatever the other flags are.
            ufTableGet.DataTable.Rows[0]["IsFirstShowDetail"] = isShowFistDetailControl;
            
            // The solution row and the column rows are saved in one call, under the same plan
            // choice as the read above.
            if (idSearchPlan > 0)
            {
                columnSetService.UpdateColumnSolutionAndColumnSetTable(ufTableGet, ufTable, userInfo.UserName, strDBAccount, idSearchPlan);
            }
            else
            {
                columnSetService.UpdateColumnSolutionAndColumnSetTable(ufTableGet, ufTable, userInfo.UserName, strDBAccount);
            }

            #endregion

            // Returns true whenever nothing throws; an exception from the service goes back to the
            // Ajax caller.
            return true;
        }

        /// <summary>
        /// 更新列设置方案时，判断是不是需要更新为允许显示展开
        /// 唯一情况是：当前详细字段显示，但是这个列设置为不可显示，则强制为允许显示展开，否则页面会因为不显示而展开
        /// </summary>
        /// <param name="columnSetUF"></param>
        /// <returns></returns>
        bool IsHasDetailFieldColumn(UFTable columnSetUF)
        { 
            // Returns false for a null table, a table with no DataTable, or no rows. Otherwise it
            // returns true at the first row whose Display is "True" (any case) and whose
            // IsMergeColumn is empty or "False". Display "true" with an empty IsMergeColumn gives
            // true; Display "True" with IsMergeColumn "True" is skipped. A DBNull IsMergeColumn
            // reads as empty, so it counts as not merged.
            if (columnSetUF == null || columnSetUF.DataTable == null || columnSetUF.DataTable.Rows.Count == 0)
            { 
                return false;
            }

            foreach (DataRow dr in columnSetUF.DataTable.Rows)
            { 
                if (string.Compare(dr["Display"].ToString(), "True", true) == 0)
                {
                    if (string.Compare(dr["IsMergeColumn"].ToString(), string.Empty, true) == 0
                        || string.Compare(dr["IsMergeColumn"].ToString(), "False", true) == 0)
                    { 
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// 第一次自动展开详细字段。
        /// </summary>
        /// <param name="show"></param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void ShowTableFirstDetail(bool show)
        { 
            // Stores the flag in session under the key GL_ShowTableFirstDetail, which is why the
            // method asks for read-write session access.
            TPContext.Current.Session["GL_ShowTableFirstDetail"] = show;
        }

        /// <summary>
        /// 转换接受的XML数据流为DATAATABLE.
        /// </summary>
        /// <param name="strXmlData">string strXmlData</param>
        /// <returns>datatble</returns>
        private DataTable ChangeXmlStringToDataTable(string strXmlData)
        {
            // The reader rejects DTDs and has no resolver, so it loads no external resources; only
            // the first table of the DataSet is returned, so the XML must produce at least one
            // table.
            StringReader sr = new StringReader(strXmlData);
            DataSet dsGet = new DataSet();
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(sr, settings))
            {
                dsGet.ReadXml(reader);
            }
            return dsGet.Tables[0];
        }


        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public PageLoadContext btSystemDefault_Click()
        {
            // Runs the inner handler through ProcessPostData and returns the context it fills.
            return ProcessPostData(ctx => btSystemDefault_Click_Inner(ctx));
        }

        public PageLoadContext btSystemDefault_Click_Inner(PageLoadContext context)
        {        
            // Code "0" marks success; on failure it becomes "999" and Data holds the handler's
            // user message.
            context.Code = "0";
            try
            {
                // Cleared first because SetClientcbShowDetailFlag only appends, so a rebind would
                // otherwise add flags after the old ones.
                ClientcbShowDetailFlag.Value=string.Empty;
                string SourceVoucherType = Request.QueryString["SourceVoucherType"];
                foreach (ColumnSetCtrl gr in cclist)
                {
                    // Each control reloads the key at its GridIndex, using the business code and
                    // plan id it was built with and the current SourceVoucherType, and both tables
                    // are bound back into it.
                    UFTable ufTable = columnSetService.GetColumnSetTable(gr.strColumnSetKeys[int.Parse(gr.GridIndex)], strUserID, true, strDBAccount, false, gr.strBussCode, false, gr.idSearchPlan, SourceVoucherType);
                    UFTable ufTablePlan = columnSetService.GetColumnSetSolutionTable(gr.strColumnSetKeys[int.Parse(gr.GridIndex)], strUserID, true, strDBAccount, gr.idSearchPlan);
                    gr.BindData(ufTable, ufTablePlan);
                }

                // Defines ClickedRecDefButton on the client as true.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "ModifyGridStatus", "var ClickedRecDefButton = true;", true);
                // Finishes the page lifecycle by hand, in order: load complete, conversion into
                // the context, text replacements, then unload.
                OnLoadComplete(EventArgs.Empty);
                ConvertToResult(context);
                Page_LoadComplete(context);
                OnUnload(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                string strUserMessage = Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).GetMessage();
                context.Code = "999";
                context.Data = strUserMessage;
            }
            return context;
        }

        #region 设置列分组的名字
        /// <summary>
        /// 设置列分组的名字
        /// </summary>
        /// <param name="strGridName">列分组的名字</param>
        public void SetGridName(string strGridName)
        {
            // Skips the append when the value already contains the name, so a grid is listed once;
            // this is a substring check on the accumulated text.
            if (sgLanMuSetControl.Value.IndexOf(strGridName) < 0)
            {
                sgLanMuSetControl.Value += strGridName;
            }
        }

        public void SetClientcbShowDetailFlag(string strdetailFlag)
        {
            // Flags are "True:" or "False:", one for each grid that binds its data, in grid order.
            ClientcbShowDetailFlag.Value += strdetailFlag;
        }
        #endregion

        /// <summary>
        /// Asks the voucher service whether a business code supports multiple search plans;
        /// Page_Load calls it for each key and UpdateColumnSetData for each save.
        /// </summary>
        public bool IsSupportMultiSearchPlan(string bizCode)
        {
            IVoucherService voucherService = ServiceFactory.getService() as IVoucherService;
            return voucherService.IsSupportMultiSearchPlan(bizCode);
        }
    }
}
