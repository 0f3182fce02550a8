/*
 * Builds a column-settings page with one editable grid per column-set key passed in the query
 * string, and saves the edited columns through an AJAX method. DropDownGridColumnSet registers its
 * fixed controls in Page_PreLoad, fills localized text in Page_Load and Page_LoadComplete, and in
 * Page_Load splits ColumnSetKey into keys. Each key gets a TongGrid wrapped in a ColumnSetCtrl and
 * hosted in its own page view, with a tab added when there is more than one key. The client later
 * posts grid XML to UpdateColumnSetData, which parses it with ChangeXmlStringToDataTable,
 * renumbers the column positions and hands the table to the column-set service. SetGridName
 * collects the grid client IDs into a hidden field.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Lanmeria.EAP.RWS.UIP.CommonPage
{
    /*
     * 描述： DropDownGrid的栏目设置界面
    */
    [AjaxPro.AjaxNamespace("RefControl_DropDownGridColumnSet")]
    public class DropDownGridColumnSet : Ufida.T.EAP.UIP.Base.BasePage
    {
        /// <summary>
        /// The decoded keys from the ColumnSetKey query value; each entry drives one grid and is
        /// also given to every ColumnSetCtrl.
        /// </summary>
        private string[] strColumnSetKeys;
        private string strColumnSetKey;
        /// <summary>
        /// Column-set service from the AOP service factory, used both to read solution titles and
        /// to save column settings.
        /// </summary>
        private Ufida.T.EAP.Interface.IColumnSetService columnSetService = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IColumnSetService>();

        // 从线上数据库拉去的账套名：
        string strDBAccount = string.Empty;
        // 登陆用户ID
        string strUserID = string.Empty;
        //业务编码
        string strBussCode = string.Empty;

        /// <summary>
        /// Registers the title, tab strip, multipage, message span and the two hidden fields before
        /// loading, so Page_Load can set their values.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(t1);
            AddControls(RadTabStrip1);
            AddControls(RadMultiPage1);
            AddControls(msg);
            AddControls(ArrColumnSetData);
            AddControls(sgLanMuSetControl);

        }
        
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Each result pairs a resource placeholder Id in the markup with its localized text
            // from the global Voucher or Common resources.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources:Voucher,Voucher_ColumnSet_InputName", Text = GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_InputName") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources:Voucher,Voucher_ColumnSet_MoveToName", Text = GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_MoveToName") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources:Voucher,Voucher_ColumnSet_MoveColumn", Text = GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_MoveColumn") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources:Common,CommonOK", Text = GetGlobalResourceObject("Common", "CommonOK") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources:Common,CommonOK_Tip", Text = GetGlobalResourceObject("Common", "CommonOK_Tip") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources:Common,CommonCancel", Text = GetGlobalResourceObject("Common", "CommonCancel") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources:Common,CommonCancel_Tip", Text = GetGlobalResourceObject("Common", "CommonCancel_Tip") });
            // The base method runs after the replacement results are added.
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// Fixed controls created once per page instance; the tab strip is tied to RadMultiPage1 by
        /// MultiPageID, so tab i shows page view i.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTitle t1 = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTitle { ID = "t1" };
        private readonly Ufida.T.EAP.WebControls.TabStrip RadTabStrip1 = new Ufida.T.EAP.WebControls.TabStrip { ID = "RadTabStrip1", MultiPageID = "RadMultiPage1", OnClientTabSelected = "ReSizeTable", SelectedIndex = 0, Skin = "Ufida", Align = Ufida.T.EAP.WebControls.TabStripAlign.Top, Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("100%"), Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("100%") };
        private readonly Ufida.T.EAP.WebControls.MultiPage RadMultiPage1 = new Ufida.T.EAP.WebControls.MultiPage { ID = "RadMultiPage1", SelectedIndex = 0, MustRenderHtml = true };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl msg = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("span") { ID = "msg" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden ArrColumnSetData = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden { ID = "ArrColumnSetData" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden sgLanMuSetControl = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden { ID = "sgLanMuSetControl" };
        /// <summary>
        /// 集合用于存储传进来的栏目设置Key
        /// 如果界面中有多个table,多个方案
        /// </summary>
        private List<ColumnSetCtrl> cclist = new List<ColumnSetCtrl>();
        /// <summary>
        /// Skin name copied into each ColumnSetCtrl as strSkin.
        /// </summary>
        protected string pSkinPath = "ufida";

        /// <summary>
        /// 页面的加载初始化方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                #region 页面多语初始化
                // Page title and message text come from the CommonComponent resources.
                this.t1.Text = ResourceHelper.GetResourceValue("CommonComponent", "CommonComponent1044");
                msg.InnerText = ResourceHelper.GetResourceValue("CommonComponent", "CommonComponent1046");
                #endregion
                #region 获取前端登陆信息
                // Current user from the platform context; a user who is not logged in causes a
                // SessionException, which the catch block passes to the exception handler.
                Ufida.T.EAP.DataStruct.Context.UserInfo u = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;

                if (!u.IsLogin)
                {
                    throw new Ufida.T.EAP.ErrorInfo.SessionException();
                }
                
                if (u != null && !String.IsNullOrEmpty(u.UserName))
                {
                    strUserID = u.UserName;
                }
                #endregion
                // Registers this class with AjaxPro so the browser can call UpdateColumnSetData.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(DropDownGridColumnSet));
                ArrColumnSetData.Value = strDBAccount;
                strColumnSetKey = Request.QueryString["ColumnSetKey"];
                string iheadOption = string.Empty;
                if (Request.QueryString["BussCode"] != null)
                {
                    // BussCode is URL-decoded and then split on commas, giving one business code
                    // per key or a single shared one.
                    iheadOption = Server.UrlDecode(Request.QueryString["BussCode"].ToString());
                }
                
                string[] strBussCode = iheadOption.Split(',');//业务编码
                // Appending string.Empty turns a null value into an empty string, so a missing
                // parameter and an empty one both throw here.
                if (strColumnSetKey + string.Empty == string.Empty)
                {
                    throw new Exception("URL缺少参数refColumnSetKey!");
                }
                #region 循环界面中的多方案（多Table）
                // For example, ColumnSetKey "K1,K2" yields two keys, two grids named sgLanMuSet1
                // and sgLanMuSet2, and two tabs.
                strColumnSetKeys = Server.UrlDecode(strColumnSetKey).Split(",".ToCharArray());

                // Page views are rebuilt on every request, postbacks included, while tabs are
                // added only on the first load.
                RadMultiPage1.PageViews.Clear();

                for (int i = 0; i < strColumnSetKeys.Length; i++)
                {
                    if (!this.Page.IsPostBack)
                    {   //如果有多个方案，则生成多个Tab页
                        if (strColumnSetKeys.Length > 1) 
                        {
                            // The tab caption is the Title column of the first row of that key's
                            // solution table for the current user.
                            Ufida.T.EAP.WebControls.Tab tab1 = new Ufida.T.EAP.WebControls.Tab(columnSetService.GetColumnSetSolutionTable(strColumnSetKeys[i], strUserID,false,strDBAccount).DataTable.Rows[0]["Title"].ToString());
                            RadTabStrip1.Tabs.Add(tab1);
                            RadTabStrip1.SelectedIndex = 0;
                        }
                        else
                        {
                            // With a single key the tab strip is hidden and only the one page view
                            // is shown.
                            RadTabStrip1.Visible = false;
                        }
                    }
                   
                    Ufida.T.EAP.WebControls.Grid.TongGrid grid = new Ufida.T.EAP.WebControls.Grid.TongGrid
                    {
                        ID = "sgLanMuSet" + (i + 1).ToString(),
                        Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(320),
                        ReadOnly = false,
                        FillMargins = false,
                        RowHeaderVisible = true,
                        
                        Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(420),
                        ActiveCellColor = System.Drawing.Color.FromName("LightSteelBlue"),
                        ClientRuntimePath = string.Empty,
                        ContainerID = string.Empty,
                        CssPath = string.Empty,
                        CurrentColumnName = string.Empty,
                        CurrentRowIndex = -1,
                        FrozenAlternatingCellStyleName = "frozenCellStyle",
                        FrozenAlternatingRowStyleName = "frozenRowStyle",
                        FrozenCellStyleName = "frozenCellStyle",
                        FrozenMultirowHeaderXml = string.Empty,
                        FrozenRowStyleName = "frozenRowStyle",
                        FrozenTotalCellStyleName = "frozenCellStyle",
                        FrozenTotalRowStyleName = "frozenRowStyle",
                        ImgPath = string.Empty,
                        MouseOverRowStyleName = string.Empty,
                        SelectedRowStyleName = string.Empty,
                        StatusBarVisible = false,
                        ShowPopToolBar = false,

                    };
                    // gridIndex is zero-based, while the grid ID suffix above is one-based.
                    grid.Attributes.Add("gridIndex", i.ToString());
                    ColumnSetCtrl cc = new ColumnSetCtrl { ID = "ColumnSetCtrl" + i.ToString(), ClientIDMode = Lanmeria.EAP.TSystem.Web.UI.ClientIDMode.Static };
                    cc.strColumnSetKeys = strColumnSetKeys;
                    cc.grid = grid;
                    cc.strSkin = pSkinPath;
                    cc.strUserID = strUserID;
                    // When the number of business codes matches the number of keys, key i gets
                    // code i; otherwise every grid gets the first code. For example, "A,B" with
                    // keys "K1,K2" gives K1 code A and K2 code B, while "A" with the same keys
                    // gives both grids A.
                    if (strBussCode.Length != 0)
                    {
                        if (strBussCode.Length == strColumnSetKeys.Length)
                        {
                            cc.strBussCode = strBussCode[i];
                        }
                        else
                        {
                            cc.strBussCode = strBussCode[0];
                        }
                    }
                    else
                    {
                        cc.strBussCode = string.Empty;
                    }
                    cc.strDBAccount = this.strDBAccount;
                    cc.GridIndex = i.ToString();
                    // Adds this grid's client ID followed by a colon to the hidden list of grid
                    // names.
                    SetGridName(grid.ClientID + ":");
                    Ufida.T.EAP.WebControls.PageView pageView1 = new Ufida.T.EAP.WebControls.PageView();
                    pageView1.Controls.Add(cc);
                    RadMultiPage1.PageViews.Add(pageView1);
                    
                }

                #endregion
                
            }
            catch (System.Exception ex)
            {
                // Any exception in loading, including the session and missing-parameter ones, is
                // handled by the platform's exception handler for its type.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }

        /// <summary>
        /// 栏目设置界面 保存栏目信息 需要通过AJAX请求返回DataTable然后将其保存入数据库中的。
        /// </summary>
        /// <param name="strSaveData">XML数据</param>
        /// <param name="strDBAccount"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public bool UpdateColumnSetData(string strSaveData, string strDBAccount, bool isShowDetail, string solutionName, bool isShowDetailControl, bool isShowFistDetailControl)
        {
            // The strDBAccount argument is reset to an empty string before it is used in the
            // service calls below.
            strDBAccount = string.Empty;
            Ufida.T.EAP.Data.UFTable uFTable = new Ufida.T.EAP.Data.UFTable();
            Ufida.T.EAP.Data.UFTable columnsetTable = new Ufida.T.EAP.Data.UFTable();
            // The posted XML must produce a table that has a colPos column, or the assignment
            // below throws.
            uFTable.DataTable = ChangeXmlStringToDataTable(strSaveData);

            //将colPos添加到DataTable中，取值和行数保持一致
            for (int i = 0; i < uFTable.DataTable.Rows.Count; i++)
            {
                // colPos is set to the row index, so the order of the rows in the posted XML
                // becomes the saved column order; three rows get 0, 1 and 2.
                uFTable.DataTable.Rows[i]["colPos"] = i.ToString();
            }

            Ufida.T.EAP.DataStruct.Context.UserInfo userInfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
            Ufida.T.EAP.DataStruct.SystemVo.FilterInfo.FilterParameter(solutionName);
            // The solution row for the current user must exist, because row 0 is read below.
            columnsetTable = columnSetService.GetColumnSetSolutionTable(solutionName, userInfo.UserName, false, strDBAccount);
            if (isShowDetailControl)
            {
                // IsShowDetail is written only when the detail control is enabled;
                // IsFirstShowDetail is written every time.
                columnsetTable.DataTable.Rows[0]["IsShowDetail"] = isShowDetail;
            }
            columnsetTable.DataTable.Rows[0]["IsFirstShowDetail"] = isShowFistDetailControl;
            // Only uFTable, the table built from the posted columns, is passed to the save call.
            columnSetService.UpdateDropDownGridColumnSetTable(uFTable, strDBAccount);
            // Returns true whenever no exception was thrown; failures surface as exceptions to the
            // AJAX caller.
            return true;
        }

        // Convert from string containing XML into DataTable
        // 将String类型的XML转换为DataTable
        private DataTable ChangeXmlStringToDataTable(string strXmlData)
        {
            System.IO.StringReader xmlSR = new System.IO.StringReader(strXmlData);
            DataSet ds = new DataSet();
            // With DTD processing prohibited and no resolver, input containing a DOCTYPE throws an
            // XmlException and no external resources are fetched.
            System.Xml.XmlReaderSettings xmlSettings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
            ds.ReadXml(System.Xml.XmlReader.Create(xmlSR, xmlSettings));
            // Only the first table read from the XML is returned; XML that yields no table throws
            // here.
            return ds.Tables[0];
        }
        public void SetGridName(string strGridName)
        {
            // The colon after each ID means "sgLanMuSet1:" is not matched inside "sgLanMuSet11:",
            // so each grid is added once, even when the method is called again for it.
            if (sgLanMuSetControl.Value.IndexOf(strGridName) < 0)
            {
                sgLanMuSetControl.Value += strGridName;
            }
        }
    }
}
