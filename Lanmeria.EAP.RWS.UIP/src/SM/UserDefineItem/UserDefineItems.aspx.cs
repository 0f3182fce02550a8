/*
 * Builds an ASP.NET page where a user configures the user-defined items of one voucher or archive,
 * with one editable grid per eligible header or detail DTO, each in its own tab. A normal page
 * load reads the query string, checks the login, picks the tip text, builds the tab strip and
 * grids, and writes a script block naming the grids. The grids are then filled and saved through
 * the Ajax methods of the same class. Loading turns each UserDefineItemInfo into a DataTable row,
 * and saving turns posted rows back into items, with some flags stored inverted in between. Saving
 * runs on a background delegate whose result is parked in the page cache under one key until the
 * client polls for it.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Smart.Web.UI.WebControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.UIP;
using System.Text.RegularExpressions;
using System.Web;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.SystemVo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.FI.Web;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.Domains;
using Ufida.T.AA.Interface.UserDefineArticle;
using Ufida.T.EAP.Aop;
using Ufida.T.AA.Interface;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.UIP;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Base;
using Ufida.T.SM.DTO.VoucherSetting;
using Ufida.T.SM.VoucherSetting.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.UserDefineItem
{
    /// <summary>
    /// The Ajax methods of this page do not rely on Page_Load having run. Each one sets the
    /// instance fields it needs, such as voucherInfo, CanEditPub and user, before using them.
    /// </summary>
    [AjaxNamespace("CommonPage_CardDesigner_UserDefineItems")]
    public class UserDefineItems : App_Code.BasePage
    {
        #region Data

        /// <summary>
        /// The service fields are static, so they are resolved once when the type is initialised
        /// and then shared by every request. Each is the factory result cast with as, so a result
        /// that does not implement the interface leaves the field null.
        /// </summary>
        public static IUserDefineArticleIOService myUDAService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IUserDefineArticleIOService;
        public static IEnumService myEnumService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IEnumService;
        /// <summary>
        /// This is the voucher configuration that the page and the Ajax methods work from. SetTips
        /// sets it on a page load, and the Ajax methods set it again. InitTongGrid, InitGridColumns
        /// and RegisterScript then read it without a null check.
        /// </summary>
        public VoucherInfo voucherInfo = null;

        public static IVoucherService vouService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IVoucherService;
        public static IUserDefineService userDefineService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IUserDefineService;

        public static IUserDefineExtendService userDefItemExtendSvc = Ufida.T.EAP.Aop.ServiceFactory.getService() as IUserDefineExtendService;
        public static IUserDefineExtendUIService userDefItemUIExtendSvc = Ufida.T.EAP.Aop.ServiceFactory.getService() as IUserDefineExtendUIService;
        public static IDTODictService dtoDictService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IDTODictService;
        public static IVoucherTypeService voucherTypeService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IVoucherTypeService;

        #region 页面控件
        /// <summary>
        /// The controls are created in field initialisers and added to the page in Page_PreLoad, so
        /// they exist before Page_Load writes their values.
        /// </summary>
        private readonly HtmlHead Head1 = new HtmlHead { ID = "Head1" };

        /// <summary>
        /// Starts as "true". SetPageInfo overwrites it with the result of isUDAEnable, and
        /// InitGridColumns compares the lowercased value with "true" to decide whether to offer the
        /// Custom value source.
        /// </summary>
        private readonly HtmlInputHidden isUADUsed = new HtmlInputHidden { ID = "isUADUsed", Value = "true" };

        /// <summary>
        /// SetPageInfo sets this from voucherInfo.IsAllowUDIForMultiTabs, and InitTongGrid copies
        /// it onto the header grid as the isForMultiTabs attribute. That attribute controls whether
        /// the applicable-tab column is shown.
        /// </summary>
        private readonly HtmlInputHidden isForMultiTabs = new HtmlInputHidden { ID = "isForMultiTabs", Value = "true" };
        #endregion

        #region 多页签表体上的自定义项
        /// <summary>
        /// InitTongGrid adds tabs and page views in pairs, so tab n and page view n show the same
        /// grid. The client function named here runs when a tab is selected.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.TabStrip RadTabStrip1 = new Ufida.T.EAP.WebControls.TabStrip { ID = "RadTabStrip1", MultiPageID = "RadMultiPage1", OnClientTabSelected = "tgSumSelectedTab", SelectedIndex = 0, Skin = "Ufida", MustRenderHtml = true };
        private readonly Ufida.T.EAP.WebControls.MultiPage RadMultiPage1 = new Ufida.T.EAP.WebControls.MultiPage { ID = "RadMultiPage1", SelectedIndex = 0, Height = new Unit("68%"), MustRenderHtml = true };
        #endregion

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LabTip = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "LabTip", Width = new Unit("100%") };

        /// <summary>
        /// This box is hidden by SetPageInfo and carries "1" on a postback and "0" otherwise, so
        /// client script can tell the two apart.
        /// </summary>
        private readonly TextBox txtPostBack = new TextBox { ID = "txtPostBack" };

        /// <summary>
        /// Each button runs the named client function on click. When that function returns false,
        /// the standard OnClientClick pattern stops the postback.
        /// </summary>
        private readonly Button btnAdd = new Button { Visible = true, ID = "btnAdd", AccessKey = "O", OnClientClick = "return ClientClickAdd();" };
        private readonly Button btnDel = new Button { Visible = true, ID = "btnDel", AccessKey = "O", OnClientClick = "return ClientClickDel();" };
        private readonly Button btnConfigure = new Button { Visible = true, ID = "btnConfigure", AccessKey = "O", OnClientClick = "return ClientClickConfig();" };
        private readonly Button btnSave = new Button { ID = "btnSave", AccessKey = "O", TabIndex = 109, OnClientClick = "return ClientClickOK();" };
        #endregion 

        #region Variables
        /// <summary>
        /// Holds one grid per tab, in display order: the header grid first when it qualifies, then
        /// the detail grids. InitTongGrid gives only Grids[0] the LoadData hook.
        /// </summary>
        public IList<TongGrid> Grids = new List<TongGrid>();
        /// <summary>
        /// This is only a default. GetQueryString replaces it with the VoucherName query value
        /// before anything reads it.
        /// </summary>
        public string strVoucherName = "SaleOrder";
        public string strDTOName = string.Empty;
        /// <summary>
        /// Help page path. SetTips switches it for VoucherStyle 6, and Page_LoadComplete publishes
        /// it to the markup under the "strUserDefHelp" placeholder.
        /// </summary>
        public string strUserDefHelp = "SYS/DataSetting/DataFreeSetting.htm";
        private UserInfo user = null;
        /// <summary>
        /// Set to true by SetTips when VoucherStyle is not 6, and sent to the client as IsVoucher
        /// by RegisterScript.
        /// </summary>
        public bool IsVoucher = false;

        //可以修改公共自定义项
        public bool CanEditPub = false;

        /// <summary>
        /// Starts as a tab or table name from the query string. InitTongGrid turns it into the
        /// matching grid ID and then into that tab's zero-based position as text, and
        /// RegisterScript falls back to "0" if it is not an integer. Example: a name matching the
        /// second grid becomes that grid's ID, then "1".
        /// </summary>
        public string TabName = string.Empty;

        /// <summary>
        /// SetResult, GetResult and ClearResult all use this value as both sub key and key, so the
        /// polled save result is found only while all three share it.
        /// </summary>
        private const string SUBKEY = "UserDefineItems";

        /// <summary>
        /// Hashtable存储公共自定义项
        /// </summary>
        Hashtable htUserDefineItems = new Hashtable();

        /// <summary>
        /// Used only by the code-prefix checks, to record exceptions together with their stack
        /// traces.
        /// </summary>
        private Ufida.T.EAP.Logging.ILog log = Ufida.T.EAP.Logging.LogManager.GetLogger("webserver.log", "VoucherDesignRight");//添加日志
        public static IFunctionEnable functionEnableService = ServiceFactory.getService() as IFunctionEnable;
        /// <summary>
        /// Resolved the same way as userDefineService. The configuration and data-use checks near
        /// the end of the class call through this field.
        /// </summary>
        public static IUserDefineService userDefService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IUserDefineService;
        #endregion

        #region Methods

        /// <summary>
        /// Adds the head, hidden fields, tab strip and multipage first, then the tip label, the
        /// postback box and the four buttons, in that order. Button captions come from resources,
        /// except the batch-configure caption, which is fixed text.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(Head1);
            AddControls(isUADUsed);
            AddControls(isForMultiTabs);
            AddControls(RadTabStrip1);
            AddControls(RadMultiPage1);

            // This is only the initial tip. Page_Load later lets GetQueryString and then SetTips
            // replace it.
            LabTip.Text = GetGlobalResourceObject("Voucher", "Voucher8107");
            LabTip.AddStyle("height: 50px; font-size: 12px; margin-top: 10px; line-height: 20px; margin-bottom: 0px; text-align: left; color: #c13003");

            AddControls(LabTip);
            AddControls(txtPostBack);

            btnAdd.Attributes["class"] = "t-btn t-btn-normal";
            btnAdd.Text = GetGlobalResourceObject("Common", "CommonAdd");
            AddControls(btnAdd);
            btnDel.Attributes["class"] = "t-btn t-btn-normal";
            btnDel.Text = GetGlobalResourceObject("Common", "CommonDelete");
            AddControls(btnDel);
            btnConfigure.Attributes["class"] = "t-btn t-btn-normal";
            btnConfigure.Text = "条件及显示项批改";
            AddControls(btnConfigure);
            btnSave.Attributes["class"] = "t-btn t-btn-imp";
            btnSave.Text = GetGlobalResourceObject("Common", "CommonOK");
            btnSave.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(btnSave);
        }
        /// <summary>
        /// Each result maps a placeholder ID in the page markup to localized text, so every Id must
        /// match its placeholder exactly. All results are added to the context before
        /// base.Page_LoadComplete runs.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult() { Id = "Resources:Common,CommonAdd", Text = GetGlobalResourceObject("Common", "CommonAdd") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:Common,CommonDelete", Text = GetGlobalResourceObject("Common", "CommonDelete") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:Common,CommonOK", Text = GetGlobalResourceObject("Common", "CommonOK") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:Common,CommonOK_Tip", Text = GetGlobalResourceObject("Common", "CommonOK_Tip") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Voucher.Voucher8016", Text = GetGlobalResourceObject("Voucher", "Voucher8016") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8106\")", Text = GetGlobalResourceObject("Voucher", "Voucher8106") });
            context.AddResults(new ReplaceTextResult() { Id = "strUserDefHelp", Text = strUserDefHelp });

            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8012\")", Text = GetGlobalResourceObject("Voucher", "Voucher8012") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")", Text = GetGlobalResourceObject("Common", "CommonCancel_Tip") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")", Text = GetGlobalResourceObject("Common", "CommonCancel") });

            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// The steps must run in this order. GetQueryString sets strVoucherName and CanEditPub for
        /// SetTips. SetTips loads voucherInfo. SetPageInfo fills isUADUsed and isForMultiTabs,
        /// which InitTongGrid reads. InitTongGrid fills Grids and TabName, which RegisterScript
        /// sends to the client.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Registers this page type so client script can call the methods marked
                // [AjaxMethod].
                Utility_RWS.RegisterTypeForAjax(GetType());

                //这个页面后面的修改都需要用到cache，所以指定为最新的
                Response.Expires = -1;

                //获取传递参数的内容
                GetQueryString();
                // Must follow GetQueryString, because it reads strVoucherName and CanEditPub. It
                // also loads the voucherInfo that every later step dereferences.
                SetTips();
                //设置相关页面信息
                SetPageInfo();
                //为tsGrid设置数据
                InitTongGrid();
                //向客户端传递变量
                RegisterScript();
            }
            catch (Exception ex)
            {
                // Any exception in the steps above, such as the SessionException for a user who is
                // not logged in, goes to the page exception handler, and the remaining steps are
                // skipped.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page);
            }
        }

        private void SetPageInfo()
        {
            try
            {
                // isUDAEnable calls services and may throw. The catch falls back to "true", so the
                // Custom value source is still offered when the check fails.
                isUADUsed.Value = isUDAEnable().ToString();
            }
            catch
            {
                isUADUsed.Value = "true";
            }
            // Must run before InitTongGrid, because the header grid attribute and the visibility
            // of the applicable-tab column are read from this value.
            isForMultiTabs.Value = voucherInfo.IsAllowUDIForMultiTabs.ToString();

            //用来检查是否是回发
            txtPostBack.Style.Add(HtmlTextWriterStyle.Display, "none");
            // IsPostBack gives "1" for a postback and "0" for a first request; the box itself is
            // hidden above.
            txtPostBack.Text = this.IsPostBack ? "1" : "0";
        }

        /// <summary>
        /// Reads the voucher name, DTO name, CanEditPub flag and tab name from the request,
        /// requires a logged-in user, and picks the tip text by product version. SetTips may
        /// override that tip immediately afterwards.
        /// </summary>
        private void GetQueryString()
        {
            //获取Query字符串
            strVoucherName = HttpGetter.GetString("VoucherName");
            FilterInfo.FilterParameter(strVoucherName);

            strDTOName = HttpGetter.GetString("DTOName");
            FilterInfo.FilterParameter(strDTOName);

            //判断公共自定义项可编辑情况
            if (Request.QueryString["CanEditPub"] != null && Request.QueryString["CanEditPub"] != "")
            {
                // CanEditPub becomes true only for the trimmed text "1" or "true". The comparison
                // is case-sensitive, so "True" or "yes" leave it false, as does a missing or empty
                // parameter.
                if (Request.QueryString["CanEditPub"].Trim() == "1" || Request.QueryString["CanEditPub"].Trim() == "true")
                {
                    CanEditPub = true;
                }
            }

            TabName = HttpGetter.GetString("TabName");

            //获取用户登录的信息
            user = TPContext.Current.User as UserInfo;
            //如果没有登录过，则不让做此操作
            if (!user.IsLogin)
            {
                // Throws a SessionException with localized text. Page_Load's catch handles it, so
                // no grids or script are produced.
                throw new SessionException(ResourceHelper.GetResourceValue("Common", "Common1001"));
            }

            // The BCNEW and INTERNETBCNEW versions get one tip and every other version gets
            // another. SetTips runs next and may replace either one.
            if (user.VersionType == VersionTypeEnum.BCNEW || user.VersionType == VersionTypeEnum.INTERNETBCNEW)
            {
                LabTip.Text = ResourceHelper.GetResourceValue("Voucher", "Voucher8107");
            }
            else
            {
                LabTip.Text = ResourceHelper.GetResourceValue("Voucher", "Voucher8108");
            }
        }


        /// <summary>
        /// 根据当前单据设置提示信息
        /// </summary>
        private void SetTips()
        {
            //取得当前单据配置信息
            voucherInfo = VoucherHelper.getVoucherInfo(strVoucherName, null);
            // If the voucher is unknown, the method returns early and keeps the tip from
            // GetQueryString. voucherInfo stays null, so the next step in Page_Load throws into
            // its handler.
            if (voucherInfo == null) return;

            // For styles other than 6, later assignments win. A Retail or general tip is set
            // first, then replaced by Voucher8110 when public items are not editable. Example:
            // Retail with CanEditPub false ends up showing Voucher8110.
            if (voucherInfo.VoucherStyle != 6)
            {
                IsVoucher = true;
                if (string.Equals(strVoucherName, "Retail", StringComparison.OrdinalIgnoreCase))
                {
                    LabTip.Text = ResourceHelper.GetResourceValue("Voucher", "Voucher8192");
                }
                else
                {
                    LabTip.Text = ResourceHelper.GetResourceValue("Voucher", "Voucher8109");
                }
                if (!CanEditPub)
                {
                    LabTip.Text = ResourceHelper.GetResourceValue("Voucher", "Voucher8110");
                }
                if (string.Equals(strVoucherName, "Retail", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(strVoucherName, "RetailSettle", StringComparison.OrdinalIgnoreCase))
                {
                    // Add is disabled through an HTML attribute for Retail and RetailSettle,
                    // compared case-insensitively, whatever the value of CanEditPub.
                    btnAdd.Attributes.Add("Disabled", "true");
                }
            }
            else
            {
                if (!CanEditPub)
                {
                    LabTip.Text = ResourceHelper.GetResourceValue("Voucher", "Voucher8111");
                }
                // Style 6 vouchers switch to the other help page. The tip changes only when public
                // items are not editable.
                strUserDefHelp = "SYS/BasicFileSetting/FileFreeSetting.htm";
            }

            // For serialnumber, in any letter case, the tip is cleared, overriding every choice
            // above.
            if (strVoucherName.ToLower() == "serialnumber")
            {
                LabTip.Text = string.Empty;
            }
        }

        #region 功能互斥
        /// <summary>
        /// 检测其他功能是否被占用.
        /// </summary>
        /// <param name="type">0表示单据，1表示档案。</param>
        /// <returns>IsUse.</returns>
        [AjaxMethod]
        public string RegisterFunction(int type)
        {
            // Any type other than 1 uses the voucher design page and SYS0704, while type 1 uses
            // the archive page and SYS0803. An empty return means the registration succeeded, and
            // otherwise the mutex message is returned for the client to show.
            string voucherUrl = "CommonPage/CardDesigner/VoucherDesign.aspx";
            string functionId = "SYS0704";
            if (type == 1)
            {
                voucherUrl = "CommonPage/CardDesigner/BaseFilesSet.aspx";
                functionId = "SYS0803";
            }

            IMutex service = Ufida.T.EAP.Aop.ServiceFactory.getService() as IMutex;

            try
            {
                service.RegisterFunction(voucherUrl,functionId);
            }
            catch (Ufida.T.EAP.ErrorInfo.MutexException ex)
            {
                // On a mutex conflict, the same page and function pair is logged out before the
                // conflict message is returned.
                service.LogoutFunction(voucherUrl, functionId);
                return ex.MutexMessage;
            }

            return string.Empty;
        }

        /// <summary>
        /// 登出.
        /// </summary>
        /// <param name="type">0表示单据，1表示档案。</param>
        [AjaxMethod]
        public void LogoutFunction(int type)
        {
            // Uses the same type mapping as RegisterFunction. The two mappings must stay
            // identical, or logout would release a different pair from the one registered.
            string voucherUrl = "CommonPage/CardDesigner/VoucherDesign.aspx";
            string functionId = "SYS0704";
            if (type == 1)
            {
                voucherUrl = "CommonPage/CardDesigner/BaseFilesSet.aspx";
                functionId = "SYS0803";
            }

            IMutex service = Ufida.T.EAP.Aop.ServiceFactory.getService() as IMutex;
            service.LogoutFunction(voucherUrl, functionId);
        }
        #endregion

        #region 数据维护
        /// <summary>
        /// Rebuilds all tabs, page views and grids from scratch. An optional header grid comes from
        /// the voucher DTO, then one grid per eligible detail table. Each grid gets a tab, a page
        /// view and its columns, and TabName is turned into a tab position on the way.
        /// </summary>
        private void InitTongGrid()
        {
            RadTabStrip1.Tabs.Clear();
            RadMultiPage1.PageViews.Clear();
            Grids.Clear();

            // A header grid is created only when the voucher's DTO exists and defines
            // priuserdefdecm1 or pubuserdefdecm1.
            DTOInfo dto = dtoDictService.getDtoByName(voucherInfo.DtoName);

            //如果DTO存在，表头多表头都添加自定义项
            if (dto != null)
            {
                if (dto.FindPropertyByName("priuserdefdecm1") != null || dto.FindPropertyByName("pubuserdefdecm1") != null)
                {
                    TongGrid grid = new TongGrid();
                    grid.ID = voucherInfo.DtoName;
                    // Style 6 gets a resource caption. Other styles take the caption from the tab
                    // chosen by the loop below.
                    if (voucherInfo.VoucherStyle == 6)
                    {
                        grid.ParentFieldName = ResourceHelper.GetResourceValue("Voucher", "Voucher8112");
                    }
                    else
                    {
                        #region voucherInfo.VoucherStyle != 6
                        // Picks the first tab that is not a foot tab and whose title contains
                        // neither of the two resource texts. If the query TabName names that tab,
                        // TabName becomes the grid ID. When no tab qualifies, ParentFieldName
                        // stays unset.
                        for (int i = 0; voucherInfo.Tabs != null && i < voucherInfo.Tabs.Count; i++)
                        {
                            if (!(voucherInfo.Tabs[i].Title.Contains(ResourceHelper.GetResourceValue("Voucher", "Voucher8007"))/*表体*/
                                || voucherInfo.Tabs[i].Title.Contains(ResourceHelper.GetResourceValue("Voucher", "Voucher8008")))/*表头*/
                                && voucherInfo.Tabs[i].FootTab == false)
                            {
                                //表头应是本身的ID而不是标签的名字
                                if (string.Equals(voucherInfo.Tabs[i].Name, TabName, StringComparison.OrdinalIgnoreCase))
                                {
                                    TabName = grid.ID;
                                }
                                grid.ParentFieldName = voucherInfo.Tabs[i].Title;

                                if (voucherInfo.VoucherStyle != 6)
                                {
                                    break;
                                }
                                else
                                {
                                    grid.ParentFieldName = ResourceHelper.GetResourceValue("Voucher", "Voucher8112");
                                    break;
                                }

                            }
                        }
                        #endregion
                    }

                    #region grid master
                    // These attributes are read back later. InitGridColumns compares Type with
                    // "TabInfo", SaveUserDefineItems treats TableIndex "0" as public, and DtoName
                    // selects the DTO to save.
                    grid.Attributes.Add("Type", "TabInfo");
                    grid.Attributes.Add("DtoName", voucherInfo.DtoName);
                    grid.Attributes.Add("TableIndex", "0");
                    grid.Attributes.Add("VoucherStyle", voucherInfo.VoucherStyle.ToString());
                    grid.Attributes.Add("isForMultiTabs", isForMultiTabs.Value);
                    Grids.Add(grid);
                    #endregion
                }

            }

            // tabindex counts only the detail grids actually added, so the first one also gets
            // TableIndex "0", like the header grid. haveDtoName collects comma-terminated DTO
            // names, for example "XDTO,", so a later table with the same DTO is skipped.
            int tabindex = 0;
            string haveDtoName = string.Empty;
            //TableInfo
            foreach (TableInfo tableInfo in voucherInfo.Tables)
            {
                // Tables listed in MultiDetailsUDI are kept only when visible, whatever their
                // type. All other tables are kept only when TableType is "Table".
                if (isMultiDetail(voucherInfo, tableInfo.ID.ToString()))
                {
                    if (!tableInfo.Visible) continue;
                }
                else if (tableInfo.TableType != "Table") continue;

                object userDefineSettingVisible = tableInfo.GetDynamicFieldValue("UserDefineSettingVisible");
                // When the dynamic field is present, it must read "true" in any letter case. A
                // table without the field is kept.
                if (userDefineSettingVisible != null && userDefineSettingVisible.ToString().ToLower() != "true") continue;

                //如果表名以"_Sum"结尾，则不添加对应的表格
                if (tableInfo.Name.EndsWith("_Sum", StringComparison.OrdinalIgnoreCase)) continue;

                if (haveDtoName.Contains(tableInfo.DtoName + ",")) continue;

                DTOInfo dtoInfo = dtoDictService.getDtoByName(tableInfo.DtoName);
                // A detail DTO needs priuserdefdecm1. The exception is the first grid to be added
                // (tabindex 0), which also qualifies with only pubuserdefdecm1, so a later table
                // with only the public field is skipped.
                if (dtoInfo == null || (dtoInfo.FindPropertyByName("priuserdefdecm1") == null
                    && !(tabindex == 0 && dtoInfo.FindPropertyByName("pubuserdefdecm1") != null)))
                {
                    continue;
                }

                #region 分录表下方的grid
                TongGrid grid = new TongGrid();
                grid.ID = tableInfo.Name;
                grid.Attributes.Add("DtoName", tableInfo.DtoName);
                // ShapeDetailDTO tables get a resource caption, and all other tables show their
                // own title.
                if (tableInfo.DtoName == "ShapeDetailDTO")
                {
                    grid.ParentFieldName = ResourceHelper.GetResourceValue("Voucher", "Voucher8113");
                }
                else
                {
                    grid.ParentFieldName = tableInfo.Title;
                }
                // Same translation as for the header grid: a TabName equal to this table's name
                // becomes the grid ID, which here is that same name.
                if (string.Equals(tableInfo.Name, TabName, StringComparison.OrdinalIgnoreCase))
                {
                    TabName = grid.ID;
                }
                grid.Attributes.Add("Type", "TableInfo");
                grid.Attributes.Add("DtoName", tableInfo.DtoName);
                haveDtoName += tableInfo.DtoName + ",";
                grid.Attributes.Add("TableIndex", tabindex.ToString());
                grid.Attributes.Add("VoucherStyle", voucherInfo.VoucherStyle.ToString());
                tabindex++;
                grid.TableID = tableInfo.ID.ToString();
                // Detail grids always get "false", so InitGridColumns hides the applicable-tab
                // column on them.
                grid.Attributes.Add("isForMultiTabs", "false");

                Grids.Add(grid);
                #endregion
            }

            // Tab indexes run 1, 2, 3 and grid indexes 11, 12, 13. Example: the third grid gets
            // tab index 3 and grid TabIndex 13.
            short index = 1;
            foreach (TongGrid grid in Grids)
            {
                //多页签
                Ufida.T.EAP.WebControls.Tab tab = new Ufida.T.EAP.WebControls.Tab();
                tab.Text = grid.ParentFieldName;
                tab.Value = grid.ID;
                tab.TabIndex = index;
                grid.TabIndex = (short)(index + 10);
                RadTabStrip1.Tabs.Add(tab);

                Ufida.T.EAP.WebControls.PageView page = new Ufida.T.EAP.WebControls.PageView();
                RadMultiPage1.PageViews.Add(page);

                // InitGridColumns reads the Type and isForMultiTabs attributes, so both must be
                // set on every grid before this call, as they are above.
                InitGridColumns(grid);

                // Cells are editable, but rows cannot be added or deleted here. The handlers are
                // named by string, so functions with these names must exist in the page script.
                grid.ReadOnly = false;
                grid.AllowAdd = false;
                grid.AllowDelete = false;
                grid.Height = new Unit("100%");
                grid.Width = new Unit("100%");
                grid.ColumnSizeable = true;
                grid.OnComboClick = "myComboClick";
                grid.OnRefClick = "myRefClick";
                grid.BeforeCellEdit = "myOnRowClicked";
                grid.OnValueChange = "myOnValueChange";
                grid.RowHeaderVisible = true;
                grid.OnRowDataCheck = "GridRowDataCheck";
                grid.OnRowClicked = "onRowClicked";
                grid.SkinID = "Ufida";
                index++;
                page.Controls.Add(grid);

                // A TabName equal to this grid's ID becomes the tab's zero-based position.
                // Example: tab.TabIndex 2 gives "1".
                if (string.Equals(TabName, tab.Value, StringComparison.OrdinalIgnoreCase))
                {
                    TabName = Convert.ToString(tab.TabIndex - 1);
                }
            }

            // For style 6, TabName is cleared, so RegisterScript sends FirstTabIndex "0".
            if (voucherInfo.VoucherStyle == 6)
            {
                TabName = string.Empty;
            }

            // Only the first grid triggers LoadData after loading, and nothing is hooked when
            // there are no grids.
            if (Grids.Count > 0)
            {
                Grids[0].AfterLoadGrid = "LoadData";
            }
        }

        //总账里多明细使用的title和dtoid是不同的。所以要判断
        private bool isMultiDetail(VoucherInfo voucherInfo, string tableID)
        {
            // InitTongGrid calls this once per table, and dynamic properties are reloaded on each
            // call. The XML is expected to hold items under its first child, each with a TableID
            // element, which is compared case-insensitively with tableID. When the field is
            // absent, the result is false.
            bool isMultiDtail = false;
            voucherInfo.LoadDynPropertyFromField("DynPropertyString", true);
            System.Xml.XmlNode multiDetailsUDI = voucherInfo.GetFieldValue("MultiDetailsUDI") as System.Xml.XmlNode;
            if (null != multiDetailsUDI)
            {
                foreach (System.Xml.XmlNode noteItem in multiDetailsUDI.ChildNodes[0].ChildNodes)
                {
                    if (string.Compare(noteItem.SelectNodes("TableID")[0].InnerText, tableID, true) == 0)
                    {
                        isMultiDtail = true;
                        break;
                    }
                }
            }
            return isMultiDtail;
        }

        /// <summary>
        /// Builds the column set for one grid. A hidden ct column holds the stored code, and the
        /// visible cct column shows its label, linked through IDColumn. Column names must match
        /// those in InitDataTable and the keys used by GetDataTable and GetUserDefineInfos.
        /// </summary>
        private void InitGridColumns(TongGrid grid)
        {
            //check列
            CheckBoxColumn cbColumn = new CheckBoxColumn();
            cbColumn.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8036");
            cbColumn.Name = "dpCustom_use";
            cbColumn.Width = 30;
            grid.Columns.Add(cbColumn);

            //dpName列
            TextBoxColumn dpNameColumn = new TextBoxColumn("dpName", "dpName");
            dpNameColumn.Visible = false;
            grid.Columns.Add(dpNameColumn);

            //dpTitle列
            TextBoxColumn dpTitleColumn = new TextBoxColumn("dpTitle", ResourceHelper.GetResourceValue("Voucher", "Voucher8002"));
            dpTitleColumn.ReadOnly = true;
            dpTitleColumn.Width = 120;
            grid.Columns.Add(dpTitleColumn);
            //ctTitle列
            TextBoxColumn titleColumn = new TextBoxColumn("ctTitle", ResourceHelper.GetResourceValue("Voucher", "Voucher8022"));
            titleColumn.Width = 100;
            titleColumn.MaxLength = 50;
            titleColumn.AllowNull = false;
            grid.Columns.Add(titleColumn);
            //cctTitle列
            TextBoxColumn titleColumn2 = new TextBoxColumn("cctTitle", ResourceHelper.GetResourceValue("Voucher", "Voucher8022"));
            titleColumn2.Visible = false;
            grid.Columns.Add(titleColumn2);
            //ccCustompublic列
            TextBoxColumn customPublicColumns = new TextBoxColumn("ccCustompublic", "类型");
            // The type column is shown only for style 5.
            customPublicColumns.Visible = voucherInfo.VoucherStyle == 5;
            customPublicColumns.ReadOnly = true;
            customPublicColumns.Width = 40;
            grid.Columns.Add(customPublicColumns);
            //dpFieldName列
            TextBoxColumn fieldNameColumn = new TextBoxColumn("dpFieldName", "FieldName");
            fieldNameColumn.Visible = false;
            grid.Columns.Add(fieldNameColumn);
            //ctRefDTOName列
            TextBoxColumn refDTONameColumn = new TextBoxColumn("ctRefDTOName", "RefDTOName");
            refDTONameColumn.Visible = false;
            grid.Columns.Add(refDTONameColumn);

            TextBoxColumn valueFromColumn = new TextBoxColumn("ctValueFrom", ResourceHelper.GetResourceValue("Voucher", "Voucher8025"));
            valueFromColumn.Visible = false;
            grid.Columns.Add(valueFromColumn);

            ComboColumn cctvalueFromColumn = new ComboColumn("cctValueFrom", ResourceHelper.GetResourceValue("Voucher", "Voucher8025"));
            // IDColumn ties this combo to the hidden ctValueFrom column, so the item values below
            // are the codes that get stored.
            cctvalueFromColumn.IDColumn = "ctValueFrom";
            cctvalueFromColumn.Name = "cctValueFrom";
            cctvalueFromColumn.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8025");
            cctvalueFromColumn.ReadOnly = true;
            cctvalueFromColumn.DataType = typeof(string).ToString();
            cctvalueFromColumn.Width = Unit.Pixel(70);
            cctvalueFromColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8026"), "UserInput"));
            cctvalueFromColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8011"), "RefDTO"));
            cctvalueFromColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8104"), "RefDTOProp"));
            cctvalueFromColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8088"), "SysInfo"));

            cctvalueFromColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8027"), "Enum"));

            // Depends on SetPageInfo having filled isUADUsed earlier in Page_Load. The value is
            // lowercased because bool.ToString gives "True".
            if (isUADUsed.Value.ToLower() == "true")
            {
                cctvalueFromColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8153"), "Custom"));
            }
            // Function is offered only on detail grids (Type "TableInfo"), because the header
            // grid's Type is "TabInfo".
            if (grid.Attributes["Type"] != "TabInfo")//表单类型是分录才能有
            {
                cctvalueFromColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8103"), "Function"));
            }
            grid.Columns.Add(cctvalueFromColumn);

            //ctExpression列
            TextBoxColumn expressionColumn = new TextBoxColumn("ctExpression", ResourceHelper.GetResourceValue("Voucher", "Voucher8034"));
            expressionColumn.Visible = false;
            grid.Columns.Add(expressionColumn);
            //cctExpression
            RefColumn c1xpressionColumn = new RefColumn("cctExpression", ResourceHelper.GetResourceValue("Voucher", "Voucher8034"));
            c1xpressionColumn.ReadOnly = true;
            c1xpressionColumn.AllowNull = true;
            c1xpressionColumn.DataType = typeof(string).ToString();
            c1xpressionColumn.Width = Unit.Pixel(140);
            c1xpressionColumn.AllowEdit = false;
            grid.Columns.Add(c1xpressionColumn);

            //userPrompt列
            TextBoxColumn userPromptColumn = new TextBoxColumn("ctUserPrompt", ResourceHelper.GetResourceValue("Voucher", "Voucher8115"));
            userPromptColumn.Visible = false;
            grid.Columns.Add(userPromptColumn);

            //FieldType列
            TextBoxColumn fieldTypeColumn = new TextBoxColumn("ctFieldType", ResourceHelper.GetResourceValue("Voucher", "Voucher8028"));
            fieldTypeColumn.Visible = false;
            grid.Columns.Add(fieldTypeColumn);
            ComboColumn cctfieldTypeColumn = new ComboColumn("cctFieldType", ResourceHelper.GetResourceValue("Voucher", "Voucher8028"));
            cctfieldTypeColumn.ReadOnly = true;
            cctfieldTypeColumn.DataType = typeof(string).ToString();
            cctfieldTypeColumn.Width = Unit.Pixel(70);
            cctfieldTypeColumn.Name = "cctFieldType";
            cctfieldTypeColumn.IDColumn = "ctFieldType";
            cctfieldTypeColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8029"), "String"));
            cctfieldTypeColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8030"), "Decimal"));
            cctfieldTypeColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8031"), "Int"));
            cctfieldTypeColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8032"), "DateTime"));
            cctfieldTypeColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8033"), "Bool"));
            grid.Columns.Add(cctfieldTypeColumn);

            //ctIdEnum
            TextBoxColumn idEnumColumn = new TextBoxColumn("dpIdEnum", "IdEnum");
            idEnumColumn.Visible = false;
            grid.Columns.Add(idEnumColumn);

            //ctMaxLength列
            TextBoxColumn mlColumn = new TextBoxColumn("ctMaxLength", ResourceHelper.GetResourceValue("Voucher", "Voucher8035"));
            //修改对话框里的设置最大长度的宽度，防止列宽超出范围（注意列宽和控件的宽度）
            mlColumn.Width = new Unit(63);
            mlColumn.DataType = typeof(int).ToString();
            // Max length takes up to three digits, within 1 to 500, and is read-only in this grid.
            mlColumn.MLength = 3;
            mlColumn.ReadOnly = true;
            mlColumn.MinValue = "1";
            mlColumn.MaxValue = "500";
            mlColumn.Format = "Int";
            mlColumn.AllowNull = false;
            grid.Columns.Add(mlColumn);

            TextBoxColumn ctwidthColumn = new TextBoxColumn("ctWidth", "列宽");
            ctwidthColumn.Visible = false;
            grid.Columns.Add(ctwidthColumn);

            ComboColumn cctwidthColumn = new ComboColumn("cctWidth", "列宽");
            cctwidthColumn.DataType = typeof(string).ToString();
            cctwidthColumn.Width = Unit.Pixel(70);
            cctwidthColumn.Visible = false;
            // The width combo is visible when bit 2 of VoucherStyle is set. Style 6 (binary 110)
            // shows it and style 5 (binary 101) hides it. Department and Warehouse hide it
            // regardless. The offered widths are 220, 450 and 680.
            if ((voucherInfo.VoucherStyle & 2) == 2)
            {
                cctwidthColumn.Visible = true;
            }
            if (strVoucherName.Equals("Department", StringComparison.CurrentCultureIgnoreCase) || strVoucherName.Equals("Warehouse", StringComparison.CurrentCultureIgnoreCase))
            {
                cctwidthColumn.Visible = false;
            }
            cctwidthColumn.Name = "cctWidth";
            cctwidthColumn.IDColumn = "ctWidth";
            cctwidthColumn.AllowNull = false;
            cctwidthColumn.Items.Add(new ListItem("220", "220"));
            cctwidthColumn.Items.Add(new ListItem("450", "450"));
            cctwidthColumn.Items.Add(new ListItem("680", "680"));
            grid.Columns.Add(cctwidthColumn);

            // This hidden column and ctOldDecimalNumber below are filled by GetDataTable with the
            // same loaded values as their visible counterparts.
            TextBoxColumn omlColumn = new TextBoxColumn("ctOldMaxLength", ResourceHelper.GetResourceValue("Voucher", "Voucher8035"));
            omlColumn.Width = new Unit(80);
            omlColumn.DataType = typeof(int).ToString();
            omlColumn.MLength = 3;
            omlColumn.ReadOnly = true;
            omlColumn.MinValue = "1";
            omlColumn.MaxValue = "500";
            omlColumn.Format = "Int";
            omlColumn.AllowNull = false;
            omlColumn.Visible = false;
            grid.Columns.Add(omlColumn);

            //ctDecimalNumber列
            TextBoxColumn decimalColumn = new TextBoxColumn("ctDecimalNumber", "小数位数");
            // Decimals take a single digit from 0 to 6, and an empty cell is allowed.
            decimalColumn.Width = new Unit(60);
            decimalColumn.DataType = typeof(int).ToString();
            decimalColumn.MLength = 1;
            decimalColumn.MinValue = "0";
            decimalColumn.MaxValue = "6";
            decimalColumn.AllowNull = true;
            decimalColumn.Visible = true;
            grid.Columns.Add(decimalColumn);

            TextBoxColumn odecimalColumn = new TextBoxColumn("ctOldDecimalNumber", "小数位数");
            odecimalColumn.DataType = typeof(int).ToString();
            odecimalColumn.MLength = 1;
            odecimalColumn.MinValue = "0";
            odecimalColumn.MaxValue = "6";
            odecimalColumn.AllowNull = true;
            odecimalColumn.Visible = false;

            grid.Columns.Add(odecimalColumn);

            //ctEnumName列
            TextBoxColumn enumColumn = new TextBoxColumn("ctEnumName", "EnumName");
            enumColumn.Visible = false;
            grid.Columns.Add(enumColumn);

            //ctDefaultValue列 User default Value
            TextBoxColumn defaultValueColumn = new TextBoxColumn("dpDefaultValue", ResourceHelper.GetResourceValue("Voucher", "Voucher8116"));
            defaultValueColumn.Width = new Unit(60);
            defaultValueColumn.DataType = typeof(string).ToString();
            defaultValueColumn.Visible = false;
            grid.Columns.Add(defaultValueColumn);

            // Displayed default. GetDataTable blanks it for [%...%] markers, and
            // GetUserDefineInfos uses this text as the default unless the hidden stored value is
            // such a marker.
            TextBoxColumn showDefaultValueColumn = new TextBoxColumn("dpShowDefaultValue", ResourceHelper.GetResourceValue("Voucher", "Voucher8116"));
            showDefaultValueColumn.Width = new Unit(60);
            showDefaultValueColumn.MaxLength = 50;
            showDefaultValueColumn.ReadOnly = true;
            showDefaultValueColumn.DataType = typeof(string).ToString();
            showDefaultValueColumn.Visible = true;
            grid.Columns.Add(showDefaultValueColumn);

            //ctRefLinkField列(保存引用DTO中关联的字段名)
            TextBoxColumn refLinkFieldColumn = new TextBoxColumn("ctRefLinkField", "RefLinkField");
            refLinkFieldColumn.Visible = false;
            grid.Columns.Add(refLinkFieldColumn);

            //rlIdToProperty列
            TextBoxColumn refLinkFieldC1olumn = new TextBoxColumn("rlIdToProperty", "IdToProperty");
            refLinkFieldC1olumn.Visible = false;
            grid.Columns.Add(refLinkFieldC1olumn);

            //ctAllowNone列
            CheckBoxColumn allowNoneColumn = new Ufida.T.EAP.WebControls.Grid.CheckBoxColumn();
            // The checkbox shows the inverse of AllowNone: GetDataTable writes !AllowNone and
            // GetUserDefineInfos negates it back. ctEditReadOnly below works the same way with
            // EditReadOnly.
            allowNoneColumn.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8003");
            allowNoneColumn.Name = "ctAllowNone";
            allowNoneColumn.Width = 30;
            allowNoneColumn.ReadOnly = false;
            allowNoneColumn.Disabled = false;
            grid.Columns.Add(allowNoneColumn);

            CheckBoxColumn recordValueColumn = new CheckBoxColumn();
            recordValueColumn.Title = "ctRecordValue";
            recordValueColumn.Name = "ctRecordValue";
            recordValueColumn.Width = 50;
            recordValueColumn.Visible = false;
            grid.Columns.Add(recordValueColumn);

            CheckBoxColumn isExtendColumn = new CheckBoxColumn();
            isExtendColumn.Title = "ctIsExtend";
            isExtendColumn.Name = "ctIsExtend";
            isExtendColumn.Width = 50;
            isExtendColumn.Visible = false;
            grid.Columns.Add(isExtendColumn);

            //ctEditReadOnly
            CheckBoxColumn editReadonlyColumn = new Ufida.T.EAP.WebControls.Grid.CheckBoxColumn();
            editReadonlyColumn.Visible = true;
            editReadonlyColumn.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8044");
            editReadonlyColumn.Name = "ctEditReadOnly";
            editReadonlyColumn.Width = 30;
            grid.Columns.Add(editReadonlyColumn);

            //ctID列

            TextBoxColumn idColumn = new TextBoxColumn("ctID", "ctID");
            idColumn.Visible = false;
            grid.Columns.Add(idColumn);


            //ctTabPageName列

            TextBoxColumn tabPageNameColumnn = new TextBoxColumn("ctTabPageName", "TabPageName");
            tabPageNameColumnn.Visible = false;
            grid.Columns.Add(tabPageNameColumnn);

            //ctVisible列
            CheckBoxColumn visibbleColumn = new Ufida.T.EAP.WebControls.Grid.CheckBoxColumn();
            visibbleColumn.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8005");
            visibbleColumn.Name = "ctVisible";
            visibbleColumn.Width = 30;
            grid.Columns.Add(visibbleColumn);
            //专属自定义项
            CheckBoxColumn setTranInColumn = new Ufida.T.EAP.WebControls.Grid.CheckBoxColumn();
            setTranInColumn.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8117");
            setTranInColumn.Name = "dpCustom_public";
            setTranInColumn.Width = 30;
            setTranInColumn.Visible = false;
            grid.Columns.Add(setTranInColumn);
            //”适用单据“列 ctApply

            CheckBoxColumn applyColumn = new Ufida.T.EAP.WebControls.Grid.CheckBoxColumn();
            applyColumn.Title = "Apply";
            applyColumn.Name = "Apply";
            applyColumn.Width = 50;
            applyColumn.Visible = false;
            grid.Columns.Add(applyColumn);

            //“适用单据”列。
            TextBoxColumn voucherIdsColumn = new TextBoxColumn("ctUseVoucher", ResourceHelper.GetResourceValue("Voucher", "Voucher8094"));
            voucherIdsColumn.Visible = false;
            grid.Columns.Add(voucherIdsColumn);
            RefColumn applyVoucherColumn = new RefColumn("cctUseVoucher", ResourceHelper.GetResourceValue("Voucher", "Voucher8094"));
            // The applicable-vouchers reference column is visible only for style 5, and only when
            // CanEditPub is true.
            applyVoucherColumn.Visible = voucherInfo.VoucherStyle == 5;
            applyVoucherColumn.ReadOnly = true;
            applyVoucherColumn.AllowNull = true;
            applyVoucherColumn.AllowEdit = false;
            applyVoucherColumn.DataType = typeof(string).ToString();
            applyVoucherColumn.Width = Unit.Pixel(70);

            if (!CanEditPub)
            {
                applyVoucherColumn.Visible = false;
            }
            grid.Columns.Add(applyVoucherColumn);

            #region 适用页签

            TextBoxColumn tongGridColumn = new TextBoxColumn("ctUseTab", "适用页签");
            tongGridColumn.Visible = false;
            grid.Columns.Add(tongGridColumn);
            ComboColumn applyTabColumn = new ComboColumn("cctUseTab", "适用页签");
            // Visible only when the grid attribute reads "true" ignoring case. Detail grids carry
            // "false", so only a header grid on a multi-tab voucher shows it.
            applyTabColumn.Visible = string.Compare(grid.Attributes["isForMultiTabs"].ToString(), "true", true) == 0;
            applyTabColumn.IDColumn = "ctUseTab";
            applyTabColumn.Name = "cctUseTab";
            applyTabColumn.Title = "适用页签";
            applyTabColumn.ReadOnly = true;
            applyTabColumn.DataType = typeof(string).ToString();
            applyTabColumn.Width = Unit.Pixel(80);
            ListItem vouTabTemp = null;
            // Lists only tabs that allow user-defined items. A qualifying foot tab is held back
            // and appended last, and if several qualify, only the last one seen is kept.
            foreach (TabInfo tabInfo in voucherInfo.Tabs)
            {
                if (tabInfo.IsAllowUDI)
                {
                    if (tabInfo.FootTab)
                    {
                        vouTabTemp = new ListItem(tabInfo.Title, tabInfo.Name);
                    }
                    else
                    {
                        applyTabColumn.Items.Add(new ListItem(tabInfo.Title, tabInfo.Name));
                    }

                }
            }
            //把表尾页签放到最后
            if (vouTabTemp != null)
            {
                applyTabColumn.Items.Add(vouTabTemp);
            }
            grid.Columns.Add(applyTabColumn);

            #endregion

            TextBoxColumn userDefIDColumn = new TextBoxColumn("ctUserDefID", "ctUserDefID");
            userDefIDColumn.Visible = false;
            grid.Columns.Add(userDefIDColumn);

            // Client-side row state. ConvertJSONObjectToDataTable leaves it out when posted rows
            // are converted back.
            TextBoxColumn editStateColumn = new TextBoxColumn("EditState", "EditState");
            editStateColumn.Visible = false;
            editStateColumn.ReadOnly = true;
            editStateColumn.DataType = "string";
            grid.Columns.Add(editStateColumn);

            TextBoxColumn extUserDefSelectedIdsTypesColumn = new TextBoxColumn("ctExtUserDefselectedIdsTypes", "ctExtUserDefselectedIdsTypes");
            extUserDefSelectedIdsTypesColumn.Visible = false;
            grid.Columns.Add(extUserDefSelectedIdsTypesColumn);
        }

        public DataTable InitDataTable()
        {
            // Schema for the grid data. Column names match the grid columns, and the bool columns
            // hold values whose text, "True" or "False", bool.Parse in GetUserDefineInfos can
            // read.
            DataTable dt = new DataTable();

            DataColumn dpNameColumn = new DataColumn("dpName", typeof(string));
            dt.Columns.Add(dpNameColumn);

            DataColumn dpTitleColumn = new DataColumn("dpTitle", typeof(string));
            dt.Columns.Add(dpTitleColumn);

            DataColumn dpFieldNameColumn = new DataColumn("dpFieldName", typeof(string));
            dt.Columns.Add(dpFieldNameColumn);

            DataColumn ctFieldTypeColumn = new DataColumn("ctFieldType", typeof(string));
            dt.Columns.Add(ctFieldTypeColumn);

            DataColumn dpFieldLength = new DataColumn("dpFieldLength", typeof(int));
            dt.Columns.Add(dpFieldLength);

            DataColumn dpIdEnum = new DataColumn("dpIdEnum", typeof(string));
            dt.Columns.Add(dpIdEnum);

            DataColumn dpDefaultValueColumn = new DataColumn("dpDefaultValue", typeof(string));
            dt.Columns.Add(dpDefaultValueColumn);

            DataColumn dpDefaultValueShowColumn = new DataColumn("dpShowDefaultValue", typeof(string));
            dt.Columns.Add(dpDefaultValueShowColumn);

            DataColumn dpPublicColumn = new DataColumn("dpCustom_public", typeof(bool));
            dt.Columns.Add(dpPublicColumn);

            DataColumn dpUseColumn = new DataColumn("dpCustom_use", typeof(bool));
            dt.Columns.Add(dpUseColumn);

            DataColumn ctApply = new DataColumn("Apply", typeof(bool));
            dt.Columns.Add(ctApply);

            DataColumn ctIDColumn = new DataColumn("ctID", typeof(string));
            dt.Columns.Add(ctIDColumn);

            DataColumn ctTitleColumn = new DataColumn("ctTitle", typeof(string));
            dt.Columns.Add(ctTitleColumn);

            DataColumn ctTabPageColumn = new DataColumn("ctTabPageName", typeof(string));
            dt.Columns.Add(ctTabPageColumn);

            DataColumn ctVisibleColumn = new DataColumn("ctVisible", typeof(bool));

            dt.Columns.Add(ctVisibleColumn);

            DataColumn ctAllowNoneColumn = new DataColumn("ctAllowNone", typeof(bool));
            dt.Columns.Add(ctAllowNoneColumn);

            DataColumn ctEditReadOnly = new DataColumn("ctEditReadOnly", typeof(bool));
            dt.Columns.Add(ctEditReadOnly);

            DataColumn ctExpressionColumn = new DataColumn("ctExpression", typeof(string));
            dt.Columns.Add(ctExpressionColumn);

            DataColumn ctMaxLengthColumn = new DataColumn("ctMaxLength", typeof(int));
            dt.Columns.Add(ctMaxLengthColumn);

            DataColumn ctOldMaxLength = new DataColumn("ctOldMaxLength", typeof(int));
            dt.Columns.Add(ctOldMaxLength);

            DataColumn ctEnumNameColumn = new DataColumn("ctEnumName", typeof(string));
            dt.Columns.Add(ctEnumNameColumn);

            DataColumn ctRefDTONameColumn = new DataColumn("ctRefDTOName", typeof(string));
            dt.Columns.Add(ctRefDTONameColumn);

            DataColumn ctRefLinkFieldColumn = new DataColumn("ctRefLinkField", typeof(string));
            dt.Columns.Add(ctRefLinkFieldColumn);

            DataColumn ctUserPromptColumn = new DataColumn("ctUserPrompt", typeof(string));
            dt.Columns.Add(ctUserPromptColumn);

            DataColumn ctApplyVoucherColumn = new DataColumn("ctUseVoucher", typeof(string));
            dt.Columns.Add(ctApplyVoucherColumn);

            DataColumn ctApplyVoucherNameColumns = new DataColumn("cctUseVoucher", typeof(string));
            dt.Columns.Add(ctApplyVoucherNameColumns);

            DataColumn ctUseTabColumn = new DataColumn("ctUseTab", typeof(string));
            dt.Columns.Add(ctUseTabColumn);

            DataColumn cctUseTabColumn = new DataColumn("cctUseTab", typeof(string));
            dt.Columns.Add(cctUseTabColumn);

            DataColumn ctUserDefIDColumn = new DataColumn("ctUserDefID", typeof(string));
            dt.Columns.Add(ctUserDefIDColumn);

            DataColumn ctRecordValueColumn = new DataColumn("ctRecordValue", typeof(bool));
            dt.Columns.Add(ctRecordValueColumn);

            DataColumn ctIsExtendColumn = new DataColumn("ctIsExtend", typeof(bool));
            dt.Columns.Add(ctIsExtendColumn);

            DataColumn ctWidthColumn = new DataColumn("ctWidth", typeof(string));
            dt.Columns.Add(ctWidthColumn);

            DataColumn ccWidthColumn = new DataColumn("cctWidth", typeof(string));
            dt.Columns.Add(ccWidthColumn);

            DataColumn rlIdToPropertyColumn = new DataColumn("rlIdToProperty", typeof(string));
            dt.Columns.Add(rlIdToPropertyColumn);

            DataColumn ctDecimalNumberColumn = new DataColumn("ctDecimalNumber", typeof(string));
            dt.Columns.Add(ctDecimalNumberColumn);

            DataColumn ctOldDecimalNumberColumn = new DataColumn("ctOldDecimalNumber", typeof(string));
            dt.Columns.Add(ctOldDecimalNumberColumn);

            DataColumn cctValueFrom = new DataColumn("ctValueFrom", typeof(string));
            dt.Columns.Add(cctValueFrom);

            DataColumn cctValueFromCaption = new DataColumn("cctValueFrom", typeof(string));
            dt.Columns.Add(cctValueFromCaption);

            DataColumn ccExpression = new DataColumn("cctExpression", typeof(string));
            dt.Columns.Add(ccExpression);

            DataColumn cctFieldType = new DataColumn("cctFieldType", typeof(string));
            dt.Columns.Add(cctFieldType);

            DataColumn cctTitle = new DataColumn("cctTitle", typeof(string));
            dt.Columns.Add(cctTitle);

            DataColumn ccCustompublic = new DataColumn("ccCustompublic", typeof(string));
            dt.Columns.Add(ccCustompublic);

            DataColumn ctColOrder = new DataColumn("ColOrder", typeof(int));
            dt.Columns.Add(ctColOrder);

            DataColumn ctExtUserDefselectedIdsTypes = new DataColumn("ctExtUserDefselectedIdsTypes", typeof(string));
            dt.Columns.Add(ctExtUserDefselectedIdsTypes);

            return dt;
        }

        private string GetFieldTypeString(string fieldType)
        {
            // Maps a field-type code to a label. DTO, DTOProp and Custom share one label, and an
            // unknown code falls back to Voucher8029, the same label the String combo item uses. A
            // null code would make ContainsKey throw.
            Hashtable hashTable = new Hashtable();
            hashTable.Add("String", "短字符");
            hashTable.Add("LongString", "长字符");
            hashTable.Add("DateTime", ResourceHelper.GetResourceValue("Voucher", "Voucher8032"));
            hashTable.Add("Decimal", ResourceHelper.GetResourceValue("Voucher", "Voucher8030"));
            hashTable.Add("Int", ResourceHelper.GetResourceValue("Voucher", "Voucher8031"));
            hashTable.Add("Enum", ResourceHelper.GetResourceValue("Voucher", "Voucher8037"));//枚举
            hashTable.Add("DTO", ResourceHelper.GetResourceValue("Voucher", "Voucher8105"));//引用
            hashTable.Add("DTOProp", ResourceHelper.GetResourceValue("Voucher", "Voucher8105"));//引用
            hashTable.Add("Custom", ResourceHelper.GetResourceValue("Voucher", "Voucher8105"));//引用
            hashTable.Add("Bool", ResourceHelper.GetResourceValue("Voucher", "Voucher8033"));

            if (hashTable.ContainsKey(fieldType))
            {
                return hashTable[fieldType].ToString();
            }
            else
            {
                return ResourceHelper.GetResourceValue("Voucher", "Voucher8029");
            }
        }

        private string GetValueFromString(string valueFrom)
        {
            // Maps a value-source code to a label. RefVoucher is set by GetDataTable for record
            // links, and any unknown code falls back to the UserInput label.
            Hashtable hashTable = new Hashtable();
            hashTable.Add("UserInput", ResourceHelper.GetResourceValue("Voucher", "Voucher8026"));
            hashTable.Add("RefDTO", ResourceHelper.GetResourceValue("Voucher", "Voucher8011"));
            hashTable.Add("SysInfo", ResourceHelper.GetResourceValue("Voucher", "Voucher8088"));
            hashTable.Add("RefDTOProp", ResourceHelper.GetResourceValue("Voucher", "Voucher8104"));
            hashTable.Add("Enum", ResourceHelper.GetResourceValue("Voucher", "Voucher8027"));
            hashTable.Add("Function", ResourceHelper.GetResourceValue("Voucher", "Voucher8103"));
            hashTable.Add("Custom", ResourceHelper.GetResourceValue("Voucher", "Voucher8153"));

            hashTable.Add("RefVoucher", "单据信息");
            hashTable.Add("ImageAttach", "图片类型");
            hashTable.Add("CommonAttach", "附件类型");

            if (hashTable.ContainsKey(valueFrom))
            {
                return hashTable[valueFrom].ToString();
            }
            else
            {
                return ResourceHelper.GetResourceValue("Voucher", "Voucher8026");
            }
        }

        private string GetUseTab(string tabName)
        {
            // Returns an empty string for every tabName.
            return "";
        }

        /// <summary>
        /// Counts the function entries whose Value is "1". With Stock enabled, a count above 1
        /// gives 5 private and 0 public items, and otherwise 3 and 0. Without Stock, any enabled
        /// entry gives 5 and 0, and none keeps the default 0 and 3. Example: Stock enabled and
        /// count 2 gives 5 and 0.
        /// </summary>
        private void GetUserDefineItemCountByEnableFunction(out int priNum, out int pubNum)
        {
            //默认的值
            priNum = 0;
            pubNum = 3;

            bool haveStockFunc = functionEnableService.IsEnable("Stock");
            IList<AccInformationDTO> functionList = functionEnableService.FindList();
            int enableFunCount = 0;
            foreach (AccInformationDTO item in functionList)
            {
                if (item.Value == "1")
                {
                    enableFunCount++;
                }
            }
            if (haveStockFunc)
            {
                if (enableFunCount > 1)
                {
                    priNum = 5;
                    pubNum = 0;
                }
                else
                {
                    priNum = 3;
                    pubNum = 0;
                }
            }
            else
            {
                if (enableFunCount > 0)
                {
                    priNum = 5;
                    pubNum = 0;
                }
            }
        }

        private void GetUserDefineItemCountByProductVersion(out int priNum, out int pubNum)
        {
            priNum = 0;
            pubNum = 3;

            // The STD version is fixed at 3 private and 0 public. Every other version goes by the
            // enabled functions.
            switch (user.VersionType)
            {
                case VersionTypeEnum.STD:
                    priNum = 3;
                    pubNum = 0;
                    break;
                default:
                    GetUserDefineItemCountByEnableFunction(out priNum, out pubNum);
                    break;
            }
        }

        private void GetUserDefineItemCountByVoucherStyle(bool isDetail, out int priNum, out int pubNum)
        {
            //默认赋值
            priNum = 0;
            pubNum = 3;
            // Style 6 goes by product version, and every other style goes by whether the grid is
            // header or detail.
            if (voucherInfo.VoucherStyle == 6)//文件
            {
                GetUserDefineItemCountByProductVersion(out priNum, out pubNum);
                return;
            }

            GetUserDefineItemCountByTableHead(isDetail, out priNum, out pubNum);  
        }

        private void GetUserDefineItemCountByTableHead(bool isDetail, out int priNum, out int pubNum)
        {

            priNum = 0;
            pubNum = 3;
            // The defaults are overwritten on both branches: detail gives 4 and 4, and header
            // gives 6 and 6.
            if (isDetail)
            {
                priNum = 4;
                pubNum = 4;
            }
            else
            {
                priNum = 6;
                pubNum = 6;
            }
        }

        private DataTable GetDataTable(VoucherInfo voucherInfo, IList<UserDefineItemInfo> items, DataTable dt, bool bMingxi)
        {
            int priNum, pubNum;//priNum专属 pubNum公共
            // Appends one row per item to the table passed in and returns that same table. The
            // private and public counts are worked out first from bMingxi and the voucher style.
            GetUserDefineItemCountByVoucherStyle(bMingxi, out priNum, out pubNum);
            foreach (UserDefineItemInfo item in items)
            {
                // When public items are not editable, any item in use is marked Apply. isApply
                // reads this flag to refuse switching such an item off.
                if (!CanEditPub && item.beUsed)
                {
                    item.Apply = true;
                }

                DataRow dr = dt.NewRow();
                int iIndex;
                // Strips the name prefix. Decimal names drop 14 characters, so "priuserdefdecm1"
                // gives "1", and other names drop 13. int.Parse throws if the rest is not an
                // integer, and Substring throws if the name is too short.
                if (item.IsDecimal)
                {
                    iIndex = int.Parse(item.FieldName.Substring(14));
                }
                else
                {
                    iIndex = int.Parse(item.FieldName.Substring(13));
                }

                #region 处理单据类型引用。
                // A link to RDRecordDTO or RDRecordDetailDTO, in any letter case, rewrites
                // ValueFrom to RefVoucher before display.
                if (!string.IsNullOrWhiteSpace(item.RefLinkField))
                {
                    if (item.RefLinkField.Equals("RDRecordDTO", StringComparison.CurrentCultureIgnoreCase) ||
                        item.RefLinkField.Equals("RDRecordDetailDTO", StringComparison.CurrentCultureIgnoreCase))
                    {
                        item.ValueFrom = "RefVoucher";
                    }
                }
                #endregion

                dr["dpName"] = item.FieldName;
                dr["dpTitle"] = item.OriginalTitle;
                dr["dpFieldName"] = item.FieldName;
                dr["ctValueFrom"] = item.ValueFrom;
                dr["cctValueFrom"] = GetValueFromString(item.ValueFrom);
                dr["ctFieldType"] = item.FieldType;
                dr["cctFieldType"] = GetFieldTypeString(item.FieldType);
                // SysInfo items show the DTO-reference type label whatever their FieldType.
                if (item.ValueFrom == "SysInfo")
                {
                    dr["cctFieldType"] = GetFieldTypeString("DTO");
                }
                dr["dpDefaultValue"] = item.DefaultValue;

                //默认值为[%...%]标记时显示空字符串，否则显示实际的内容
                dr["dpShowDefaultValue"] = item.DefaultValue;
                // The pattern matches a whole value that starts with "[%" and ends with "%]", with
                // any characters between, for example "[%Clerk%]". Such markers display as empty
                // but stay unchanged in dpDefaultValue.
                if (item.DefaultValue != null && Regex.IsMatch(item.DefaultValue, @"^\[%[\s\S]*%\]$"))
                {
                    dr["dpShowDefaultValue"] = string.Empty;
                }

                dr["dpCustom_public"] = item.IsPublic;
                dr["dpCustom_use"] = item.beUsed;
                dr["Apply"] = item.Apply;
                dr["ctID"] = item.CtlID;
                dr["ctTitle"] = item.Title;
                dr["ctVisible"] = item.Visible;
                // Stored inverted. Example: AllowNone false puts a ticked box in the grid, and
                // GetUserDefineInfos negates it back on save.
                dr["ctAllowNone"] = !item.AllowNone;
                dr["ctEditReadOnly"] = !item.EditReadOnly;
                dr["ctExpression"] = item.Expression;
                dr["ctMaxLength"] = item.MaxLength;
                dr["ctOldMaxLength"] = item.MaxLength;
                dr["ctEnumName"] = item.EnumName;
                dr["ctRefDTOName"] = item.RefDTOName;
                dr["ctRefLinkField"] = item.RefLinkField;
                dr["rlIdToProperty"] = item.RefShowField;
                // The prompt column takes UserPrompt when there is no expression, and
                // ExpressionTips otherwise.
                if (string.IsNullOrEmpty(item.Expression))
                {
                    dr["ctUserPrompt"] = item.UserPrompt;
                }
                else
                {
                    dr["ctUserPrompt"] = item.ExpressionTips;
                }

                // The displayed expression prefers UserPrompt when there is no expression, and
                // otherwise uses ExpressionTips. Escaped quotes \" become plain ". When neither
                // applies, the cell stays DBNull.
                if (string.IsNullOrEmpty(item.Expression) && !string.IsNullOrEmpty(item.UserPrompt))
                {
                    dr["cctExpression"] = item.UserPrompt.Replace(@"\""", @""""); //恢复"
                }
                else if (!string.IsNullOrEmpty(item.ExpressionTips))
                {
                    dr["cctExpression"] = item.ExpressionTips.Replace(@"\""", @""""); ;
                }

                dr["ctUseVoucher"] = item.VoucherIDs;
                dr["cctUseVoucher"] = item.VoucherNames;
                dr["ctUseTab"] = item.TabPageName;
                dr["cctUseTab"] = GetTabPageTitleByName(voucherInfo, item.TabPageName);
                dr["ctUserDefID"] = item.ID.ToString();
                // Precision is filled only for Decimal items, or DTOProp items on decimal fields.
                // Other rows leave both decimal columns DBNull.
                if (item.FieldType == FieldType.Decimal.ToString() ||
                    (item.IsDecimal && item.FieldType == "DTOProp"))
                {
                    dr["ctDecimalNumber"] = item.Precision.ToString();
                    dr["ctOldDecimalNumber"] = item.Precision.ToString();
                }

                dr["ctWidth"] = item.Width;
                dr["cctWidth"] = item.Width.ToString();
                dr["cctTitle"] = dr["ctTitle"];
                // Chooses the public label when IsPublic is true and the private label otherwise.
                // Only style 5 grids show this column.
                dr["ccCustompublic"] = item.IsPublic == true ? ResourceHelper.GetResourceValue("Voucher", "Voucher8117") : ResourceHelper.GetResourceValue("Voucher", "Voucher8118");
                dr["ctRecordValue"] = item.RecordValue;
                dr["ctIsExtend"] = item.IsExtend;
                dr["ctExtUserDefselectedIdsTypes"] = item.ExtUserDefselectedIdsTypes;
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Finds the tab whose name matches tabPageName case-insensitively. It returns an empty
        /// string when voucherInfo is null or no tab matches.
        /// </summary>
        private string GetTabPageTitleByName(VoucherInfo voucherInfo, string tabPageName)
        {
            if (voucherInfo == null)
            {
                return "";
            }
            foreach (TabInfo tabInfo in voucherInfo.Tabs)
            {
                if (String.Compare(tabPageName, tabInfo.Name, true) == 0)
                {
                    return tabInfo.Title;
                }
            }
            return "";
        }

        private string GetVoucherOtherDTOName(VoucherInfo voucher, string dtoName, string tabName, int tabType)
        {
            // Tries these in order: the header DTO for tabType 1; the table named tabName; a
            // plain, non-sum table with the same DTO; the first plain, non-sum table. If none of
            // these is found, it returns the header DTO.
            if (tabType == 1)
            {
                return voucher.DtoName;
            }
            foreach (TableInfo _tableInfo in voucher.Tables)
            {
                if (tabName == _tableInfo.Name) //如果tabname那么就是对应有明细
                {
                    return _tableInfo.DtoName;
                }
            }

            foreach (TableInfo _tableInfo in voucher.Tables)
            {
                if (dtoName == _tableInfo.DtoName
                    && _tableInfo.TableType == "Table" && _tableInfo.IsSumDetail == false)
                {
                    return _tableInfo.DtoName;
                }
            }

            foreach (TableInfo _tableInfo in voucher.Tables)
            {
                if (_tableInfo.TableType == "Table" && _tableInfo.IsSumDetail == false)
                {
                    return _tableInfo.DtoName;
                }
            }
            return voucher.DtoName;
        }

        private void SaveUserDefineItems()
        {
            // Pairs some vouchers with a second one that receives the same save. Example: a
            // PurchaseArrivalDTO voucher named PuArrival pairs with PurchaseArrivalPeriodStart,
            // and one with any other name pairs with PuArrival. When several checks match, the
            // last one wins.
            if (voucherInfo == null)
            {
                return;
            }
            VoucherInfo voucherAssInfo = null;
            if (voucherInfo.DtoName == "PurchaseArrivalDTO")
            {
                if (voucherInfo.Name == "PuArrival")
                {
                    voucherAssInfo = vouService.getVoucherInfo("PurchaseArrivalPeriodStart");
                }
                else
                {
                    voucherAssInfo = vouService.getVoucherInfo("PuArrival");
                }
            }
            if (voucherInfo.DtoName == "SaleDeliveryDTO")
            {
                if (voucherInfo.Name == "SaleDelivery")
                {
                    voucherAssInfo = vouService.getVoucherInfo("OrigSaleDelivery");
                }
                else
                {
                    voucherAssInfo = vouService.getVoucherInfo("SaleDelivery");
                }
            }
            if (voucherInfo.Name == "PurchaseReceiveVoucher" || voucherInfo.Name == "PSPurchaseReceiveVoucher")
            {
                if (voucherInfo.Name == "PurchaseReceiveVoucher")
                {
                    voucherAssInfo = vouService.getVoucherInfo("PSPurchaseReceiveVoucher");
                }
                else
                {
                    voucherAssInfo = vouService.getVoucherInfo("PurchaseReceiveVoucher");
                }
            }
            if (voucherInfo.Name == "SaleDispatchVoucher" || voucherInfo.Name == "PSSaleDispatchVoucher")
            {
                if (voucherInfo.Name == "SaleDispatchVoucher")
                {
                    voucherAssInfo = vouService.getVoucherInfo("PSSaleDispatchVoucher");
                }
                else
                {
                    voucherAssInfo = vouService.getVoucherInfo("SaleDispatchVoucher");
                }
            }
            if (voucherInfo.Name == "GLReferenceDoc" || voucherInfo.Name == "GLDoc")
            {
                if (voucherInfo.Name == "GLDoc")
                {
                    voucherAssInfo = vouService.getVoucherInfo("GLReferenceDoc");
                }
                else
                {
                    voucherAssInfo = vouService.getVoucherInfo("GLDoc");
                }
            }

            foreach (TongGrid grid in Grids)
            {
                // Grids without a DataTable as DataSource are skipped.
                DataTable dtGrid = (DataTable)grid.DataSource;
                if (dtGrid != null)
                {
                    string dtoName = grid.Attributes["DtoName"].ToString();
                    // itype is 1 when the grid's DTO is the voucher's header DTO and 2 otherwise.
                    // pub is true only for TableIndex "0", which is the header grid and the first
                    // detail grid.
                    int itype = 1;
                    if (dtoName != voucherInfo.DtoName)
                    {
                        itype = 2;
                    }

                    bool pub = true;
                    if (grid.Attributes["TableIndex"] != "0")
                    {
                        pub = false;
                    }

                    IList<Ufida.T.EAP.SystemObject.UserDefineItemInfo> userDefineItemList = GetUserDefineInfos(dtGrid, itype, pub);
                    userDefineService.SaveUserDefineItems(voucherInfo, dtoName, userDefineItemList);

                    //针对中间态的处理
                    if (voucherAssInfo != null)
                    {
                        // An empty list is rebuilt from the same table before the paired save. The
                        // paired DTO is resolved with the grid ID as the tab name.
                        if (userDefineItemList == null || userDefineItemList.Count == 0)
                        {
                            userDefineItemList = GetUserDefineInfos(dtGrid, itype, pub);
                        }
                        dtoName = GetVoucherOtherDTOName(voucherAssInfo, dtoName, grid.ID, itype);
                        userDefineService.SaveUserDefineItems(voucherAssInfo, dtoName, userDefineItemList, true);
                    }
                }
            }

            // The session is cleared once, after every grid has been saved.
            userDefineService.ClearCurSession();

        }

        public IList<Ufida.T.EAP.SystemObject.UserDefineItemInfo> GetUserDefineInfos(DataTable dt, int itype, bool pub)
        {
            // Turns each posted row back into an item, normalising field types and undoing the
            // inversions made by GetDataTable. It also decodes the expression and applies the
            // default-value marker rules.
            IList<Ufida.T.EAP.SystemObject.UserDefineItemInfo> itemList = new List<Ufida.T.EAP.SystemObject.UserDefineItemInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                Ufida.T.EAP.SystemObject.UserDefineItemInfo itemInfo = new Ufida.T.EAP.SystemObject.UserDefineItemInfo();
                itemInfo.Type = itype;
                itemInfo.FieldName = dr["dpName"].ToString();
                itemInfo.OriginalTitle = dr["dpTitle"].ToString();

                itemInfo.FieldType = dr["ctFieldType"].ToString();
                // Reference, enum and custom types, plus the Chinese short-string label, are
                // stored as String, and the numeric label is stored as Decimal. Example: "Enum"
                // becomes "String".
                if (itemInfo.FieldType == "DTO" || itemInfo.FieldType == "Enum" || itemInfo.FieldType == "Custom" || itemInfo.FieldType == "字符")
                {
                    itemInfo.FieldType = "String";
                }
                if (itemInfo.FieldType == "数值")
                {
                    itemInfo.FieldType = "Decimal";
                }

                itemInfo.ValueFrom = dr["ctValueFrom"].ToString();
                itemInfo.DefaultValue = dr["dpDefaultValue"].ToString();
                //但有可能是映射的。
                if (itemInfo.DefaultValue != null && (!(Regex.IsMatch(itemInfo.DefaultValue, @"^\[%[\s\S]*%\]$"))))
                {
                    itemInfo.DefaultValue = dr["dpShowDefaultValue"].ToString();
                }

                if (itemInfo.FieldType == "DTOProp")
                {
                    // Characters 10 to 13 of the name decide the type. "priuserdefdecm1" yields
                    // "decm", so Decimal. A name shorter than 14 characters makes Substring throw.
                    if (itemInfo.FieldName.Substring(10, 4) == "decm")
                    {
                        itemInfo.FieldType = "Decimal";
                    }
                    else
                    {
                        itemInfo.FieldType = "String";
                    }
                }

                // The checkbox cells must hold "True" or "False" text. An empty or DBNull cell
                // gives "", which makes bool.Parse throw a FormatException.
                itemInfo.beUsed = bool.Parse(dr["dpCustom_use"].ToString());
                itemInfo.CtlID = dr["ctID"].ToString();
                itemInfo.Title = dr["ctTitle"].ToString();
                itemInfo.Visible = bool.Parse(dr["ctVisible"].ToString());
                // Negated back from the grid, the inverse of the writes in GetDataTable.
                itemInfo.AllowNone = !bool.Parse(dr["ctAllowNone"].ToString());
                itemInfo.EditReadOnly = !bool.Parse(dr["ctEditReadOnly"].ToString());                itemInfo.MaxLength = dr["ctMaxLength"] == DBNull.Value ? 0 : int.Parse(dr["ctMaxLength"].ToString());

                // The manual-entry label in either column clears all enum and reference settings.
                if (dr["ctValueFrom"].ToString() == "手工录入" || dr["cctValueFrom"].ToString() == "手工录入")
                {
                    itemInfo.EnumName = string.Empty;
                    itemInfo.RefDTOName = string.Empty;
                    itemInfo.RefShowField = string.Empty;
                    itemInfo.RefLinkField = string.Empty;
                }
                else
                {
                    itemInfo.EnumName = dr["ctEnumName"].ToString();
                    itemInfo.RefDTOName = dr["ctRefDTOName"].ToString();
                    itemInfo.RefShowField = dr["rlIdToProperty"].ToString();
                    itemInfo.RefLinkField = dr["ctRefLinkField"].ToString();
                }

                //停用的自定义项去掉关联项
                if (!itemInfo.beUsed)
                {
                    // An item that is not in use loses its link field even when the manual-entry
                    // check kept it.
                    itemInfo.RefLinkField = string.Empty;
                }

                itemInfo.ExpressionTips = dr["cctExpression"].ToString();
                // The expression arrives URL-encoded Base64. It is URL-decoded as UTF-8, then
                // Base64-decoded by Decode. Invalid Base64 throws a FormatException.
                if (dr["ctExpression"] != DBNull.Value)
                {
                    //加密URL传递表达式
                    string urlDecoded = System.Web.HttpUtility.UrlDecode(dr["ctExpression"].ToString(), System.Text.Encoding.UTF8);
                    string expre = Decode(urlDecoded, null);
                    itemInfo.Expression = expre;
                }   
                // ctWidth must convert to an integer. Example: "450" gives 450.
                itemInfo.Width = System.Convert.ToInt32(dr["ctWidth"]);

                // The expression is kept only for the Function source and is cleared for every
                // other source, even after decoding.
                if (itemInfo.ValueFrom != "Function")
                {
                    itemInfo.Expression = string.Empty;
                }

                itemInfo.VoucherIDs = dr["ctUseVoucher"].ToString();
                itemInfo.VoucherNames = dr["cctUseVoucher"].ToString();
                itemInfo.TabPageName = dr["ctUseTab"].ToString();
                itemInfo.ID = dr["ctUserDefID"];

                // Exact-match markers adjust related fields. OperationPeriod sets EnumName,
                // Operator clears RefDTOName, and Clerk sets RefDTOName to PersonDTO.
                if (itemInfo.DefaultValue == "[%OperationPeriod%]")
                {
                    itemInfo.EnumName = "OperationPeriod";
                }
                if (itemInfo.DefaultValue == "[%Operator%]")
                {
                    itemInfo.RefDTOName = string.Empty;
                }
                if (itemInfo.DefaultValue == "[%Clerk%]")
                {
                    itemInfo.RefDTOName = "PersonDTO";
                }

                // Precision is added to MaxLength. Example: MaxLength 10 with decimals "2" saves
                // Precision 2 and MaxLength 12.
                if (itemInfo.FieldType == FieldType.Decimal.ToString() && dr["ctDecimalNumber"].ToString() != "")
                {
                    itemInfo.Precision = System.Convert.ToInt32(dr["ctDecimalNumber"]);
                    itemInfo.MaxLength = itemInfo.MaxLength + itemInfo.Precision;
                }
                itemInfo.RecordValue = bool.Parse(dr["ctRecordValue"].ToString());
                itemInfo.IsExtend = bool.Parse(dr["ctIsExtend"].ToString());
                if (dr["ctExtUserDefselectedIdsTypes"] != null && !string.IsNullOrWhiteSpace(dr["ctExtUserDefselectedIdsTypes"].ToString()))
                {
                    itemInfo.ExtUserDefselectedIdsTypes = dr["ctExtUserDefselectedIdsTypes"].ToString();
                }

                itemList.Add(itemInfo);
            }
            return itemList;
        }

        /// <summary>
        /// Base64 text is turned into bytes, then into text in the given encoding, which is UTF-8
        /// when none is passed. Example: "YWJj" gives "abc".
        /// </summary>
        private string Decode(string para, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            byte[] arr = Convert.FromBase64String(para);
            return encoding.GetString(arr);
        }

        //为JS成脚本提供变量
        private void RegisterScript()
        {
            // Builds one script block that sets the client variables GridNames, FirstTabIndex,
            // VoucherName, CanEditPub and IsVoucher for the page script.
            string jsSript = "<script language='javascript'> ";
            jsSript += "GridNames=";

            #region 生成每一个grid的ID
            if (Grids != null)
            {
                if (Grids.Count > 0)
                {
                    jsSript += "'";
                    foreach (TongGrid titleGrid in Grids)
                    {
                        jsSript = jsSript + titleGrid.ClientID + ",";
                    }
                    // Drops the trailing comma. Example: client IDs g1 and g2 give
                    // GridNames='g1,g2';, and an empty list gives ''.
                    jsSript = jsSript.Remove(jsSript.Length - 1);
                    jsSript += "';";
                }
                else
                {
                    jsSript += "'';";
                }
            }
            else
            {
                jsSript += "'';";
            }
            #endregion

            int defaultIndex;
            // A TabName that is not an integer, such as an empty value or a name that matched no
            // grid, becomes "0".
            if (!int.TryParse(TabName, out defaultIndex))
            {
                TabName = "0";
            }
            // TabName and the voucher name are inserted as-is between single quotes. The two
            // booleans are written as lowercase JavaScript literals.
            jsSript = jsSript + "FirstTabIndex='" + TabName + "';VoucherName='" + voucherInfo.Name
                + "';CanEditPub=" + CanEditPub.ToString().ToLower() + ";IsVoucher=" + IsVoucher.ToString().ToLower() + ";";

            jsSript += "</script>";

            // The "prepare" key makes sure the block is registered at most once per page.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("prepare"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "prepare", jsSript);
            }
        }

        private bool isUDAEnable()
        {
            // Returns false when user-defined articles are not in use. Otherwise it returns true
            // only if some enabled entry (Value "1") is a module other than StdAccount, CS and
            // DocPrint.
            bool isEnbale = true;
            isEnbale = myUDAService.IsUserDefineArticleUsed();
            if (isEnbale)
            {
                isEnbale = false;
                IList<AccInformationDTO> functionList = functionEnableService.FindList();
                //判断是否启用了StdAccount、CS、DocPrint以外的任一模块
                foreach (AccInformationDTO item in functionList)
                {
                    if (item.Value == "1" && item.Name != "StdAccount" && item.Name != "CS" && item.Name != "DocPrint")
                    {
                        isEnbale = true;
                        break;
                    }
                }
            }
            return isEnbale;
        }

        private DataTable ConvertJSONObjectToDataTable(AjaxPro.JavaScriptObject dtAjax)
        {
            List<string> excludeList = new List<string>();
            excludeList.Add("EditState");
            // Posted grid rows become a DataTable, with the client-only EditState column left out.
            return Ufida.T.EAP.UIP.ConvertJSON.ConvertJSONObjectToDataTable(dtAjax, excludeList);
        }
        #endregion

        #region 时间类型判断
        [AjaxMethod]
        public bool IsDateTime(string idDto, string fldName)
        {
            // An empty or null idDto is sent as "0". The service is looked up again on each call.
            IUserDefineService userDefService = ServiceFactory.getService() as IUserDefineService;
            if (String.IsNullOrEmpty(idDto))
            {
                idDto = "0";
            }

            return userDefService.IsDateTime(idDto, fldName);
        }
        #endregion

        #region AjaxMethod
        //回发方式：通过Ajax来提供数据
        [AjaxMethod]
        [AjaxPreventInjection(true)]
        public DataTable GetUserDefineItemData(string voucherName, string dtoName, string udtType, int canEditPub)
        {
            // Any value other than 1 makes CanEditPub false. The user is reread from the context,
            // because Page_Load has not run for this call.
            this.CanEditPub = (canEditPub == 1 ? 1 : 0) == 1;
            user = TPContext.Current.User as UserInfo;

            DataTable dt = InitDataTable();
            // Public items are cached under keys of the form "Type_FieldName". Example: type 2
            // with pubuserdefdecm1 gives "2_pubuserdefdecm1". The table is rebuilt on each call,
            // and a later duplicate key overwrites the earlier entry.
            htUserDefineItems.Clear();
            foreach (UserDefineItemInfo item in userDefineService.GetPubUserDefineItems(-1))
            {
                htUserDefineItems[item.Type + "_" + item.FieldName] = item;
            }

            voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            IList<UserDefineItemInfo> items = userDefineService.GetUserDefineItems(voucherInfo, dtoName);
            // Only the exact, case-sensitive text "TableInfo" counts as detail.
            bool bMingxi = string.Equals(udtType, "TableInfo") ? true : false;

            dt = GetDataTable(voucherInfo, items, dt, bMingxi);
            // Rows not in use lose their applicable vouchers. They also lose their applicable tab
            // when the voucher allows multi-tab items.
            foreach (DataRow dr in dt.Rows)
            {
                if (!Convert.ToBoolean(dr["dpCustom_use"]))
                {
                    dr["cctUseVoucher"] = string.Empty;
                    dr["ctUseVoucher"] = string.Empty;
                    if (voucherInfo.IsAllowUDIForMultiTabs)
                    {
                        dr["cctUseTab"] = string.Empty;
                        dr["ctUseTab"] = string.Empty;
                    }
                }
            }
            return dt;

        }

        /// <summary>
        /// 判断停用的自定义项是否已被单据使用.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="voucherName"></param>
        /// <param name="dtoName"></param>
        /// <param name="udtType"></param>
        /// <param name="canEditPub"></param>
        /// <returns></returns>
        private bool isApply(DataTable dt, string voucherName, string dtoName,
            string udtType, int canEditPub)
        {
            // The first pass skips the reload when every posted row is in use. Otherwise, fresh
            // data is loaded, which also resets voucherInfo, CanEditPub and user. The result is
            // true as soon as an unused posted row's stored twin has Apply set. Example: with
            // CanEditPub 0, an item stored as used but posted unused returns true.
            bool hasNotNeedSave = false;

            foreach (DataRow dataRow in dt.Rows)
            {
                if (!Convert.ToBoolean(dataRow["dpCustom_use"]))
                {
                    hasNotNeedSave = true;
                    break;
                }
            }

            if (!hasNotNeedSave)
            {
                return false;
            }

            DataTable newDt = GetUserDefineItemData(voucherName,
                dtoName, udtType, canEditPub);

            foreach (DataRow dataRow in dt.Rows)
            {
                if (!Convert.ToBoolean(dataRow["dpCustom_use"]))
                {
                    string fieldName = dataRow["dpFieldName"].ToString();
                    // Quotes in the field name are doubled for the filter, so O'x becomes 'O''x'.
                    // The code assumes a match exists, because newDrs[0] throws when none does.
                    DataRow[] newDrs = newDt.Select("dpFieldName='" + fieldName.Replace("'", "''") + "'");
                    if (Convert.ToBoolean(newDrs[0]["Apply"]))
                    {
                        return true;
                    }

                }
            }

            return false;
        }
        //回发方式：通过Ajax来保存内容
        [AjaxMethod]
        public string SaveUserDefineIteData(string voucherName, string dtoName
            , string tabName, string udtType, int canEditPub, string tableIndex
            , AjaxPro.JavaScriptObject dtAjax)
        {
            // The session ID, HttpContext and user are captured here, on the request thread. The
            // delegate runs on another thread, where they have to be restored by hand.
            string cuid = TPContext.Current.User.SessionID;
            HttpContext hxContext = HttpContext.Current;
            UserInfo bcUser = TPContext.Current.User as UserInfo;

            object[] args = { cuid, hxContext, bcUser };
            SaveFunctionEnableHandle handle = new SaveFunctionEnableHandle((arry) =>
            {

                // Restores the session ID under "c_u_i_d", the context under that ID, and
                // HttpContext.Current before any service call. arry[2] is read even outside this
                // check.
                if (arry != null && arry.Length > 0)
                {
                    string id = arry[0].ToString();
                    object context = arry[1];
                    System.Runtime.Remoting.Messaging.CallContext.SetData("c_u_i_d", id);
                    System.Runtime.Remoting.Messaging.CallContext.SetData(id, context);
                    HttpContext.Current = context as HttpContext;
                }
                UserInfo user = (UserInfo)arry[2];
                string exceptionMessage = string.Empty;
                try
                {
                    voucherInfo = vouService.getVoucherInfo(voucherName);

                    // An unknown voucher counts as a successful save.
                    if (voucherInfo == null)
                        return "true";

                    // Uses the same pairing rules as SaveUserDefineItems. The two copies must stay
                    // in step, or the paired voucher would drift.
                    VoucherInfo voucherAssInfo = null;
                    if (voucherInfo.DtoName == "PurchaseArrivalDTO")
                    {
                        if (voucherInfo.Name == "PuArrival")
                        {
                            voucherAssInfo = vouService.getVoucherInfo("PurchaseArrivalPeriodStart");
                        }
                        else
                        {
                            voucherAssInfo = vouService.getVoucherInfo("PuArrival");
                        }
                    }
                    if (voucherInfo.DtoName == "SaleDeliveryDTO")
                    {
                        if (voucherInfo.Name == "SaleDelivery")
                        {
                            voucherAssInfo = vouService.getVoucherInfo("OrigSaleDelivery");
                        }
                        else
                        {
                            voucherAssInfo = vouService.getVoucherInfo("SaleDelivery");
                        }
                    }
                    if (voucherInfo.Name == "PurchaseReceiveVoucher" || voucherInfo.Name == "PSPurchaseReceiveVoucher")
                    {
                        if (voucherInfo.Name == "PurchaseReceiveVoucher")
                        {
                            voucherAssInfo = vouService.getVoucherInfo("PSPurchaseReceiveVoucher");
                        }
                        else
                        {
                            voucherAssInfo = vouService.getVoucherInfo("PurchaseReceiveVoucher");
                        }
                    }
                    if (voucherInfo.Name == "SaleDispatchVoucher" || voucherInfo.Name == "PSSaleDispatchVoucher")
                    {
                        if (voucherInfo.Name == "SaleDispatchVoucher")
                        {
                            voucherAssInfo = vouService.getVoucherInfo("PSSaleDispatchVoucher");
                        }
                        else
                        {
                            voucherAssInfo = vouService.getVoucherInfo("SaleDispatchVoucher");
                        }
                    }
                    if (voucherInfo.Name == "GLReferenceDoc" || voucherInfo.Name == "GLDoc")
                    {
                        if (voucherInfo.Name == "GLDoc")
                        {
                            voucherAssInfo = vouService.getVoucherInfo("GLReferenceDoc");
                        }
                        else
                        {
                            voucherAssInfo = vouService.getVoucherInfo("GLDoc");
                        }
                    }

                    DataTable dt = ConvertJSONObjectToDataTable(dtAjax);

                    // Exactly "TableInfo" gives type 2, and anything else gives 1.
                    int itype;
                    if (string.Equals(udtType, "TableInfo"))
                        itype = 2;
                    else
                        itype = 1;

                    bool pub = false;

                    // ManufactureOrder treats tableIndex "0" or "1" as public, and all other
                    // vouchers treat only "0" as public.
                    if ("ManufactureOrder".Equals(voucherInfo.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        pub = (("0" == tableIndex) || ("1" == tableIndex)) ? true : false;
                    }
                    else
                    {
                        pub = (("0" == tableIndex) ? true : false);
                    }

                    // A refused save returns "false", which reaches the client through GetResult.
                    if (isApply(dt, voucherName, dtoName, udtType, canEditPub))
                        return "false";

                    IList<UserDefineItemInfo> userDefineItemList = GetUserDefineInfos(dt, itype, pub);
                    IList<UserDefineItemInfo> sysUserDefineItemList = new List<UserDefineItemInfo>();
                    // Extended items are created through the extension service first, for the
                    // paired voucher too under its resolved DTO, before the full list is saved.
                    foreach (UserDefineItemInfo _userdefItem in userDefineItemList)
                    {
                        if (_userdefItem.IsExtend)
                        {
                            sysUserDefineItemList.Add(_userdefItem);
                        }
                    }
                    if (sysUserDefineItemList.Count > 0)
                    {
                        userDefItemExtendSvc.Create(voucherInfo, dtoName, sysUserDefineItemList);
                        if (voucherAssInfo != null)
                        {
                            string voucherAssDtoName = GetVoucherOtherDTOName(voucherAssInfo, dtoName, tabName, itype);
                            userDefItemExtendSvc.Create(voucherAssInfo, voucherAssDtoName, sysUserDefineItemList);
                        }
                    }

                    userDefineService.SaveUserDefineItems(voucherInfo, dtoName, userDefineItemList);

                    //针对中间态的处理
                    if (voucherAssInfo != null)
                    {
                        if (userDefineItemList == null || userDefineItemList.Count == 0)
                        {
                            userDefineItemList = GetUserDefineInfos(dt, itype, pub);
                        }
                        dtoName = GetVoucherOtherDTOName(voucherAssInfo, dtoName, tabName, itype);

                        userDefineService.SaveUserDefineItems(voucherAssInfo, dtoName, userDefineItemList, true);
                    }

                    // After saving, both user-define item DTOs are synchronised, the session is
                    // cleared and the voucher cache is refreshed. The operation log uses the same
                    // function IDs as RegisterFunction: SYS0803 for style 6 and SYS0704 otherwise.
                    ISyncDataCommonService syncDataCommSvc = Ufida.T.EAP.Aop.ServiceFactory.getService() as ISyncDataCommonService;
                    syncDataCommSvc.NewSingleArchiveSyncTableAllSolution("UserDefineItemHeadDTO");
                    syncDataCommSvc.NewSingleArchiveSyncTableAllSolution("UserDefineItemDetailDTO");

                    userDefineService.ClearCurSession();

                    VoucherHelper.Refresh();

                    // 记录日志
                    IOperationLogService service = ((IOperationLogService)Ufida.T.EAP.Aop.ServiceFactory.getService());
                    if (voucherInfo.VoucherStyle != 6)
                    {
                        service.AddLog(BringType.Operation,
                        "SYS", "SYS0704",
                        voucherInfo.Title + ResourceHelper.GetResourceValue("Voucher", "Voucher8048"), Status.Information, "",
                        ResourceHelper.GetResourceValue("Voucher", "Voucher8048") + voucherInfo.Title);
                    }
                    else
                    {
                        service.AddLog(BringType.Operation,
                        "SYS", "SYS0803",
                        voucherInfo.Title + ResourceHelper.GetResourceValue("Voucher", "Voucher8048"), Status.Information, "",
                        ResourceHelper.GetResourceValue("Voucher", "Voucher8048") + voucherInfo.Title);
                    }

                    return "true";
                }
                catch (Exception ex)
                {
                    // The exception goes to the handler, and its message becomes the cached
                    // result.
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                    return ex.Message;
                }
            });
            // BeginInvoke returns at once, so this method returns an empty string. The real result
            // is stored by SetResult and read by the client through GetResult.
            handle.BeginInvoke(args, new AsyncCallback(this.SetResult), null);
            return string.Empty;
        }

        private delegate string SaveFunctionEnableHandle(object[] args);

        private void SetResult(IAsyncResult result)
        {
            // EndInvoke returns the lambda's string, or rethrows what escaped it. The result is
            // cached only after the wait handle is closed.
            string resStr = ((SaveFunctionEnableHandle)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
            result.AsyncWaitHandle.Close();
            base.SetCache(SUBKEY, SUBKEY, resStr, false);
        }

        /// <summary>
        /// 保存功能启用后，获取运行状态的方法.
        /// </summary>
        /// <returns>获取值.</returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetResult()
        {
            // Reads and then removes the cached result, giving "" when nothing is stored. Example:
            // "" before the save ends, then "true", "false" or a message, then "" again on the
            // next call.
            string result = base.GetCache(SUBKEY, SUBKEY, false)?.ToString() ?? "";
            base.RemoveCache(SUBKEY, false);
            return result;
        }

        /// <summary>
        /// 清除缓存信息.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void ClearResult()
        {
            // Drops any cached result, so a later GetResult returns "".
            base.RemoveCache(SUBKEY, false);
        }

        /// <summary>
        /// 自定义项删除时，删除其关联的DtoProperty及其他数据
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="dtoName"></param>
        /// <param name="udtType"></param>
        /// <param name="tableIndex"></param>
        /// <param name="dtAjax"></param>
        [AjaxMethod]
        public int DelDtoProAndOthers(string voucherName, string dtoName
            , string udtType, string tableIndex, AjaxPro.JavaScriptObject dtAjax)
        {
            try
            {
                // Returns 0 on success and 1 on any exception. The extension service is called
                // only when at least one posted item is extended, and it then receives the whole
                // list.
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
                DataTable dt = ConvertJSONObjectToDataTable(dtAjax);

                int itype;
                if (string.Equals(udtType, "TableInfo"))
                    itype = 2;
                else
                    itype = 1;

                bool pub = false;

                if ("ManufactureOrder".Equals(voucherInfo.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    pub = (("0" == tableIndex) || ("1" == tableIndex)) ? true : false;
                }
                else
                {
                    pub = (("0" == tableIndex) ? true : false);
                }
                IList<UserDefineItemInfo> userDefineItemList = GetUserDefineInfos(dt, itype, pub);
                IList<UserDefineItemInfo> sysUserDefineItemList = new List<UserDefineItemInfo>();
                foreach (UserDefineItemInfo _userdefItem in userDefineItemList)
                {
                    if (_userdefItem.IsExtend)
                    {
                        sysUserDefineItemList.Add(_userdefItem);
                    }
                }
                if (sysUserDefineItemList.Count > 0)
                {
                    userDefItemExtendSvc.DelProAndOthers(voucherInfo, dtoName, userDefineItemList);
                }
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        [AjaxMethod]
        public string DelUserDefItem(string dtoName, string voucherName, string type, string jsonStr)
        {
            string delMsg = string.Empty;
            VoucherInfo uVoucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            // The item is deserialised from JSON. "TableInfo" gives type 2, and any other text
            // gives 1.
            UserDefineItemInfo defItem = Ufida.T.BAP.Web.Util.JsonHelper.AjaxProDeSerialize(jsonStr, typeof(UserDefineItemInfo)) as UserDefineItemInfo;
            int itype = ((type == "TableInfo") ? 2 : 1);
            defItem.Type = itype;

            VoucherInfo voucherAssInfo = null;
            // A paired voucher is used only when the account has the matching merge flag, and it
            // is deleted under the same dtoName.
            if (BusinessContext.Current.AccountInfo.HasPUProcessMerge && uVoucherInfo.Name == "PuArrival")
            {
                voucherAssInfo = vouService.getVoucherInfo("PurchaseArrivalPeriodStart");
            }
            if (BusinessContext.Current.AccountInfo.HasSAProcessMerge && uVoucherInfo.Name == "SaleDelivery")
            {
                voucherAssInfo = vouService.getVoucherInfo("OrigSaleDelivery");
            }

            try
            {
                // Only extended items are deleted. The result is "1" on success, a fixed message
                // for preset items, and the exception message on failure.
                if (defItem.IsExtend)
                {
                    userDefItemExtendSvc.Delete(uVoucherInfo, dtoName, defItem);
                    if (null != voucherAssInfo)
                    {
                        userDefItemExtendSvc.Delete(voucherAssInfo, dtoName, defItem);
                    }
                    userDefineService.ClearCurSession();
                    VoucherHelper.Refresh();
                    delMsg = "1";//成功
                }
                else
                {
                    delMsg = "此自定义项是系统预制自定义项，不能删除！";
                }
            }
            catch (Exception ex)
            {
                delMsg = ex.Message;
            }
            return delMsg;
        }

        /// <summary>
        /// 获取扩展预设的自定义项个数.
        /// </summary>
        /// <param name="dtoName"></param>
        /// <returns></returns>
        [AjaxMethod]
        public int GetExtendUserDefItemNum(string dtoName)
        {
            return userDefItemUIExtendSvc.GetExtendUserDefItemNum(dtoName);
        }

        /// <summary>
        /// 获取扩展自定义项的最大个数.
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public int GetMaxExtendedUserDefineItemsCount()
        {
            return userDefItemUIExtendSvc.GetMaxExtendedUserDefineItemsCount();
        }

        [AjaxMethod]
        public bool CanConfigUserDefItem(string dtoName, string fieldName, string type)
        {
            // A name containing "pub" in any case is treated as public and looked up with type 1
            // for "TabInfo", or 2 otherwise. Private names go to the property check.
            if (fieldName.ToLower().IndexOf("pub") != -1)  //公共自定义项
            {
                int itype= ((type == "TabInfo") ? 1 : 2);
                return userDefService.GetUserDefineItemInfoByName(fieldName, itype).beUsed;
            }
            else
            {
                return userDefService.GetPropertyCustomuse(dtoName, fieldName);
            }
        }
        /// <summary>
        /// 该选项是否已有数据，若已有数据，则不允许删除，只能取消使用
        /// </summary>
        /// <param name ="voucherName">单据名称</param>
        /// <param name="dtoName"></param>
        /// <param name="fieldName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool IsUserDefItemHasData(string voucherName, string dtoName, string fieldName, string type)
        {
            // Sets the voucherInfo field before delegating the data check.
            voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            return userDefService.IsUserDefItemHasData(voucherInfo, dtoName, fieldName, type);
        }

        /// <summary>
        /// 该选项是否已被其他地方引用
        /// </summary>
        /// <param name="dtoName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool IsDefItemsUsedInOthers(string dtoName, string fieldName)
        {
            return userDefService.IsDefItemsUsedInOthers(dtoName, fieldName);
        }

        /// <summary>
        /// 该选项是否已被报表使用了
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public string IsDefItemsUsedInRptExp(string voucherName, string dtoName, string fieldName)
        {
            // Passes on the service text when it is non-empty, and returns "1" when it is empty.
            string falg = userDefService.IsDefItemsUsedInRptExp(voucherName, dtoName, fieldName);
            if (!string.IsNullOrEmpty(falg))
            {
                return falg;
            }
            return "1";
        }

        /// <summary>
        /// 零售自定义项验证是否被以被使用
        /// </summary>
        /// <param name="ctId"></param>
        /// <param name="isHead"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string IsDefItemsUsedInBCNewRetail(string ctId, string isHead)
        {
            string dTOName = string.Empty;
            // "1" selects the header DTO, and any other value selects the detail DTO.
            if (isHead == "1")
            {
                dTOName = "UserDefineItemHeadDTO";
            }
            else
            {
                dTOName = "UserDefineItemDetailDTO";
            }
            try
            {
                int id = 0;
                // An unparseable ctId gives 0, and an id of 0 or less skips validation and returns
                // "0". A validation exception returns "1".
                Int32.TryParse(ctId, out id);
                if (id > 0)
                {
                    Ufida.T.AA.Interface.ISyncDataCommonService syncDataCommSvc = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.AA.Interface.ISyncDataCommonService;
                    syncDataCommSvc.ValidateCanDelete(dTOName, id.ToString());
                }
            }
            catch
            {
                return "1";
            }
            return "0";
        }

        [AjaxMethod]
        public string IsPriDefItemInCodePrefix(string voucherName, string fieldName)
        {
            string voucherInCodeException = string.Empty;
            try
            {
                // Asks whether this one voucher uses the field in its code prefix.
                GetInCodePrefixNamesParaDTO tempPara = new GetInCodePrefixNamesParaDTO()
                {
                    VoucherNames = new List<string>() { voucherName },
                    FieldName = fieldName
                };
                List<string> voucherNames = voucherTypeService.GetInCodePrefixNames(tempPara);

                if (voucherNames != null && voucherNames.Count > 0)
                {
                    // The message joins the matching voucher names with commas. An empty return
                    // means the field is used in no code prefix.
                    return "该项已在" + string.Join(",", voucherNames) + "中参与单据编码";
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // On failure, a message naming the field is returned, and the voucher, field and
                // stack trace are logged.
                voucherInCodeException = "获取专用自定义项" + fieldName + "是否参与编码异常！字段信息:" + fieldName;
                log.Error("获取专用自定义项是否参与编码异常 单据信息：" + voucherName
                                + " 字段信息：" + fieldName
                                + " 异常信息：" + ex.Message
                                + " 异常堆栈：" + ex.StackTrace);
            }
            return voucherInCodeException;
        }

        [AjaxMethod]
        public string IsPubDefItemInCodePrefix(string voucherIds, string fieldName)
        {
            string voucherInCodeException = string.Empty;
            try
            {
                List<string> voucherNames = new List<string>();
                // The ids are split on commas and each one is mapped to a voucher name. An empty
                // voucherIds still yields one empty id.
                string[] voucherIdAry = voucherIds.Split(',');
                for (int i = 0; i < voucherIdAry.Length; i++)
                {
                    voucherNames.Add(vouService.getVoucherNameById(voucherIdAry[i]));
                }
                GetInCodePrefixNamesParaDTO tempPara = new GetInCodePrefixNamesParaDTO()
                {
                    VoucherNames = voucherNames,
                    FieldName = fieldName
                };
                List<string> resultNames = voucherTypeService.GetInCodePrefixNames(tempPara);

                if (resultNames != null && resultNames.Count > 0)
                {
                    // Same message format as the private check above.
                    return "该项已在" + string.Join(",", resultNames) + "中参与单据编码";
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // On failure, a message naming the field is returned, and the voucher ids, field
                // and stack trace are logged.
                voucherInCodeException = "获取公用自定义项是否参与编码异常！字段信息:" + fieldName;
                log.Error("获取公用自定义项是否参与编码异常 单据信息：" + voucherIds
                                + " 字段信息：" + fieldName
                                + " 异常信息：" + ex.Message
                                + " 异常堆栈：" + ex.StackTrace);
            }
            return voucherInCodeException;
        }

        #endregion AjaxMethod
        #endregion
    }
}
