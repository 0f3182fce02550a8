/*
 * Serves the page where a user views and edits the user-defined items ("free items") of a voucher
 * and saves them back through the voucher design service. Page_PreLoad registers the fixed
 * controls and Page_Load checks the login and reads the query parameters. Page_Load then resolves
 * voucherInfo, builds a one-tab grid through BindStruct and FreeInitTable, and on first load emits
 * a small client script. The browser then works through the AjaxPro methods. GetFreeItemListData
 * loads the item rows for "Inventory" and adds display columns through AddFreeCustomDataColumns.
 * SaveFreeItemListData takes the edited rows back, refuses them when isApply finds a conflict,
 * saves them, updates the tab's visibility and clears several caches. GetMutexError checks whether
 * the function is held elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using Ufida.T.EAP.RWS.SessionService;
using Ufida.T.EAP.RWS.CacheService;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.NetJoin.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.BusinessObject.ExceptionHandler;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Web.SelectPatternCmd;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.DTOAndExcelTransfer.Proxy;

using Ufida.T.EAP.DTO.Interface;
using Ufida.T.EAP.Script;
using Ufida.T.EAP.DynSqlPrepareDsc.Interface;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.Aop;

using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.BusinessObject.ExceptionHandler;

using Ufida.T.EAP.Company.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.AA.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.FreeItem
{
    /// <summary>
    /// Sets the JavaScript namespace under which AjaxPro exposes this class's [AjaxMethod] members
    /// to client script.
    /// </summary>
    [AjaxPro.AjaxNamespaceAttribute("CommonPage_CardDesigner_CustomVoucherAdvanceDesign")]
    public class CustomVoucherAdvanceDesign : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        /// <summary>
        /// These readonly control fields are created with each page instance and registered with
        /// the page in Page_PreLoad; their IDs are the names they are registered under.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlHead Head1 = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlHead()
        {
            ID = "Head1"
        };
        readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm frmMain = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm()
        {
            ID = "frmMain",
            EnableViewState = false
        };
        /// <summary>
        /// Linked to RadMultiPage1 through MultiPageID, so a selected tab index picks the page view
        /// at the same index; selecting a tab runs the client function tgSumSelectedTab. BindStruct
        /// adds exactly one tab, so index 0 is the only valid selection.
        /// </summary>
        readonly Ufida.T.EAP.WebControls.TabStrip RadTabStrip1 = new Ufida.T.EAP.WebControls.TabStrip()
        {
            ID = "RadTabStrip1",
            MultiPageID = "RadMultiPage1",
            OnClientTabSelected = "tgSumSelectedTab",
            SelectedIndex = 0,
            Skin = "Ufida",
            MustRenderHtml = true
        };
        readonly Ufida.T.EAP.WebControls.MultiPage RadMultiPage1 = new Ufida.T.EAP.WebControls.MultiPage()
        {
            ID = "RadMultiPage1",
            SelectedIndex = 0,
            MustRenderHtml = true
        };
        /// <summary>
        /// Hidden in Page_Load and set to "0" on the first request and "1" on postbacks, so client
        /// script can read which kind of request produced the page.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtPostBack = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox()
        {
            ID = "txtPostBack"
        };
        /// <summary>
        /// OnClientClick runs ClientClickOK in the browser first, and its return value decides
        /// whether the click posts back; the visible text and tooltip are filled from resources in
        /// Page_PreLoad.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSave = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
        {
            ID = "btnSave",
            CssClass = "btn_normal big",
            OnClientClick = "return ClientClickOK();",
            AccessKey = "o",
            TabIndex = 11
        };
        //事项枚举服务接口
        public static Ufida.T.EAP.Interface.IEnumService myEnumService = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>();
        /// <summary>
        /// Static, so these service references are resolved once for the type and shared by every
        /// page instance and every Ajax call.
        /// </summary>
        public static IVoucherService vouService = ServiceFactory.getService<IVoucherService>();
        public static IVoucherDesignService vouDService = ServiceFactory.getService<IVoucherDesignService>();
        //声明自定义项服务接口
        public static IUserDefineService userDefineService = ServiceFactory.getService<IUserDefineService>();

        /// <summary>
        /// Resolved with the non-generic getService and an "as" cast, so the field holds null
        /// whenever the returned object does not implement IFunctionEnable.
        /// </summary>
        public static Ufida.T.SM.FunctionEnableSetting.Interface.IFunctionEnable functionEnableService = ServiceFactory.getService() as Ufida.T.SM.FunctionEnableSetting.Interface.IFunctionEnable;

        public static Ufida.T.EAP.Interface.IDTODictService dtoDictService = ServiceFactory.getService<Ufida.T.EAP.Interface.IDTODictService>();//声明Dtoxml服务接口
        //声明单据类别对象，存放于CustomVoucherCardDesign对象中
        public VoucherInfo voucherInfo;
        public IList<TongGrid> Grids = new List<TongGrid>();
        public TongGrid tgFreeitems = new TongGrid();//自定义项Grid
        /// <summary>
        /// Filled only by GetFreeItemListData for "Inventory"; for any other voucher name that
        /// method returns this field as it stands, which starts as an empty UFTable.
        /// </summary>
        public Ufida.T.EAP.Data.UFTable FreeItems = new Ufida.T.EAP.Data.UFTable();
        /// <summary>
        /// Assigned only in GetFreeItemListData; Page_Load declares its own local user, which hides
        /// this field.
        /// </summary>
        private UserInfo user;//当前登录用户
        /// <summary>
        /// Used for the voucherInfo lookup in Page_Load unless the VoucherName query parameter is
        /// present and non-empty.
        /// </summary>
        public string strVoucherName = "SaleOrder";
        public string strDTOName = string.Empty;
        Hashtable htUserDefineItems = new Hashtable();//用来存储用户修改自定义项的状态及原始值
        /// <summary>
        /// Set to true in Page_Load only when the CanEditPub query parameter, after trimming, is
        /// exactly "1" or "true"; "True" or "yes" leave it false. It is written into the client
        /// script by getScript.
        /// </summary>
        public bool CanEditPub;//当前用户是否可以修改公共模式 2008-02-20
        public bool IsFreeItemOnly;//当系统选项控制为表头自定义项台头且合并模板的场合为true
        /// <summary>
        /// Registers the fixed controls in a set order; the button's text and tooltip are localized
        /// before it is added.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(Head1);
            this.AddControls(frmMain);
            this.AddControls(RadTabStrip1);
            this.AddControls(RadMultiPage1);
            this.AddControls(txtPostBack);
            btnSave.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            btnSave.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip");
            this.AddControls(btnSave);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Each ReplaceTextResult pairs an element id with a localized string from the Voucher
            // or Common resources; all results are added before the base implementation runs.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.Voucher.Voucher8017", Text = this.GetGlobalResourceObject("Voucher", "Voucher8017") } });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "voucher8012", Text = this.GetGlobalResourceObject("Voucher", "Voucher8012") } });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Voucher8015", Text = this.GetGlobalResourceObject("Voucher", "Voucher8015") } });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Voucher8042", Text = this.GetGlobalResourceObject("Voucher", "Voucher8042") } });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "FreeItemRefreshTip", Text = this.GetGlobalResourceObject("Voucher", "FreeItemRefreshTip") } });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "CommonCancel", Text = this.GetGlobalResourceObject("Common", "CommonCancel") } });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "CommonCancel_Tip", Text = this.GetGlobalResourceObject("Common", "CommonCancel_Tip") } });
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 页面载入处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // If the context user is null, reading IsLogin throws a NullReferenceException; that
            // error and the SessionException go to the exception handler, execution continues, and
            // the null or blank user is caught again by the check further down.
            UserInfo user = null;
            try
            {
                user = TPContext.Current.User as UserInfo;
                if (!user.IsLogin)
                {
                    throw new SessionException();
                }
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            // A negative expiry marks the response as already expired, so the browser does not
            // reuse a cached copy of the page.
            Response.Expires = -1;
            //页面传参：表头or表体
            if (Request.QueryString["VoucherName"] != null && Request.QueryString["VoucherName"] != "")
            {
                try
                {
                    // When the parameter is absent or empty the default "SaleOrder" stays; the
                    // Ajax methods below use "Inventory" whatever this value is.
                    strVoucherName = Request.QueryString["VoucherName"].Trim();
                }
                catch (Exception ex)
                {
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                }
            }
            if (Request.QueryString["DTOName"] != null && Request.QueryString["DTOName"] != "")
            {
                try
                {
                    strDTOName = Request.QueryString["DTOName"].Trim();
                }
                catch (Exception ex)
                {
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                }
            }
            if (Request.QueryString["CanEditPub"] != null && Request.QueryString["CanEditPub"] != "")
            {
                // The comparison is case-sensitive and runs on the trimmed value.
                if (Request.QueryString["CanEditPub"].Trim() == "1" || Request.QueryString["CanEditPub"].Trim() == "true")
                {
                    try
                    {
                        CanEditPub = true;
                    }
                    catch (Exception ex)
                    {
                        Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                    }
                }
            }
            //如果user没有登录的情况
            if (user == null || string.IsNullOrWhiteSpace(user.UserID))
            {
                // The resource text is placed inside a single-quoted JavaScript string. The method
                // returns before voucherInfo and the grid are built, so the page renders without
                // the item grid.
                string jscript = "<script language='javascript'> Talert('" +
                    ResourceHelper.GetResourceValue("Common", "Common1001") + "',3); </script>";
                this.Page.ClientScript.RegisterClientScriptBlock(GetType(), "loginerror", jscript);
                return;
            }
            try
            {
                // The second argument is null; an exception is passed to the handler and leaves
                // voucherInfo unset, which the next check covers.
                voucherInfo = VoucherHelper.getVoucherInfo(strVoucherName, null);
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            // An empty VoucherInfo replaces null so later readers of the field find an object, but
            // the method returns before BindStruct and the client script run.
            if (voucherInfo == null)//还是没有VoucherInfo的话，报异常
            {
                voucherInfo = new VoucherInfo();
                return;
            }
            //前台文档对象
            txtPostBack.Style[HtmlTextWriterStyle.Display] = "none";
            // Runs on every request, first load and postback alike, so the grid and tab are
            // rebuilt each time.
            BindStruct();
            // Registers this type with AjaxPro so the client proxies for the [AjaxMethod] members
            // are available on the page.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(CustomVoucherAdvanceDesign));

            //进入自定义项浏览时,给前台传递当前单据标题和当前自定义项列头等参数.             
            if (!IsPostBack)
            {
                // Built only on the first request; the "prepare" key check keeps the block from
                // being registered twice.
                string jscript = "<script language='javascript'> ";
                //返回预处理
                jscript += getScript();
                jscript += "</script>";
                if (!Page.ClientScript.IsClientScriptBlockRegistered("prepare"))
                {
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "prepare", jscript);
                }
                txtPostBack.Text = "0";
            }
            else
            {
                txtPostBack.Text = "1";
            }
        }

        /// <summary>
        /// 预处理
        /// </summary>
        /// <returns></returns>
        private string getScript()
        {
            // Builds assignments to two client variables; for Name "Inventory" and CanEditPub
            // false the result is "VoucherName='Inventory';CanEditPub=false;". The bool is
            // lowercased because bool.ToString gives "False", which is not a JavaScript literal.
            return "VoucherName='" + voucherInfo.Name + "';"
                + "CanEditPub=" + CanEditPub.ToString().ToLower() + ";";
        }

        /// <summary>
        /// Table树型节点构造函数
        /// </summary>
        private void FreeInitTable()
        {
            // Clearing first lets the method run on every request without duplicating columns.
            // Columns are added in a fixed order, and their names match the fields produced by
            // GetFreeItemListData and AddFreeCustomDataColumns. Hidden columns keep fields in the
            // grid that the user does not see; SaveFreeItemListData reads ID, Name, FieldType,
            // cValueFrom, ValueConcrete, EnumName and AllowEdit from each row it receives.
            tgFreeitems.Clear();
            // Name of the client function run after the grid has loaded its data.
            tgFreeitems.AfterLoadGrid = "funafterloadgrid";
            
            {
                // Hidden, read-only item key; both save paths look the stored item up by this
                // value through GetFreeItemInfoByID.
                TextBoxColumn textBoxColumn = new TextBoxColumn("ID", "GUID");
                textBoxColumn.ReadOnly = true;
                textBoxColumn.HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center; ;
                textBoxColumn.Width = Unit.Pixel(30);
                textBoxColumn.Visible = false;
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                CheckBoxColumn checkBoxColumn = new CheckBoxColumn();
                checkBoxColumn.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8036");
                checkBoxColumn.Name = "beUsed";
                checkBoxColumn.Width = new Unit(50);
                tgFreeitems.Columns.Add(checkBoxColumn);
            }
            {
                // Hidden companion of beUsed; AddFreeCustomDataColumns copies each row's loaded
                // beUsed value into it, so the value the row was loaded with stays next to the
                // editable one.
                CheckBoxColumn checkBoxColumn = new CheckBoxColumn();
                checkBoxColumn.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8036");
                checkBoxColumn.Name = "beUsed2";
                checkBoxColumn.Visible = false;
                tgFreeitems.Columns.Add(checkBoxColumn);
            }
            {
                TextBoxColumn textBoxColumn = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("Voucher", "Voucher8021"));
                textBoxColumn.ReadOnly = true;
                textBoxColumn.Visible = false;
                textBoxColumn.Width = new Unit(80);
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                TextBoxColumn textBoxColumn = new TextBoxColumn("cName", ResourceHelper.GetResourceValue("Voucher", "Voucher8008"));  //名称
                textBoxColumn.ReadOnly = true;
                textBoxColumn.Width = new Unit(65);
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                // The only editable text column: required and at most 20 characters.
                // AddFreeCustomDataColumns fills an empty title with the generated cName.
                TextBoxColumn textBoxColumn = new TextBoxColumn("Title", ResourceHelper.GetResourceValue("Voucher", "Voucher8022"));//显示名称
                textBoxColumn.Width = new Unit(100);
                textBoxColumn.DataType = typeof(string).ToString();
                textBoxColumn.MaxLength = 20;
                textBoxColumn.AllowNull = false;
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                //界面上不显示
                TextBoxColumn textBoxColumn = new TextBoxColumn("RefObject", ResourceHelper.GetResourceValue("Voucher", "Voucher8023"));
                textBoxColumn.Visible = false;
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                TextBoxColumn textBoxColumn = new TextBoxColumn("EnumName", ResourceHelper.GetResourceValue("Voucher", "Voucher8024"));
                textBoxColumn.Visible = false;
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                TextBoxColumn textBoxColumn = new TextBoxColumn("ValueFrom", ResourceHelper.GetResourceValue("Voucher", "Voucher8025"));
                textBoxColumn.Visible = false;
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                // Each item uses the same resource string as its text and its value.
                // AddFreeCustomDataColumns sets cValueFrom to the Voucher8027 string for rows
                // whose ValueFrom equals that string, and to the Voucher8026 string for every
                // other row.
                ComboColumn comboColumn = new ComboColumn("cValueFrom", ResourceHelper.GetResourceValue("Voucher", "Voucher8025"));
                comboColumn.ReadOnly = true;
                comboColumn.Visible = false;
                comboColumn.DataType = typeof(string).ToString();
                comboColumn.Width = Unit.Pixel(80);
                comboColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8026"),
                    ResourceHelper.GetResourceValue("Voucher", "Voucher8026")));

                comboColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8027"),
                    ResourceHelper.GetResourceValue("Voucher", "Voucher8027")));
                tgFreeitems.Columns.Add(comboColumn);
            }
            {
                TextBoxColumn textBoxColumn = new TextBoxColumn("FieldType", "类型");
                textBoxColumn.Visible = false;
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                // IDColumn ties the displayed label to the hidden FieldType column. The item
                // values "String", "Decimal", "Int32", "DateTime" and "Boolean" are the FieldType
                // strings that AddFreeCustomDataColumns maps to labels.
                ComboColumn comboColumn = new ComboColumn("cFieldType", "类型");  //类型
                comboColumn.ReadOnly = true;
                comboColumn.Visible = true;
                comboColumn.DataType = typeof(string).ToString();
                comboColumn.Width = Unit.Pixel(50);
                comboColumn.Name = "cFieldType";
                comboColumn.IDColumn = "FieldType";
                comboColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8029"), "String"));
                comboColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8030"), "Decimal"));
                comboColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8031"), "Int32"));
                comboColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8032"), "DateTime"));
                comboColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8033"), "Boolean"));
                tgFreeitems.Columns.Add(comboColumn);
            }
            {
                RefColumn refColumn = new RefColumn("ValueConcrete", ResourceHelper.GetResourceValue("Voucher", "Voucher8034"));
                refColumn.ReadOnly = false;
                refColumn.Visible = false;
                refColumn.DataType = typeof(string).ToString();
                refColumn.Width = Unit.Pixel(100);
                tgFreeitems.Columns.Add(refColumn);
            }
            {
                // Accepted range is 1 to 300. AddFreeCustomDataColumns resets loaded values
                // outside that range to 300, and both save paths fall back to 300 when the value
                // cannot be converted.
                TextBoxColumn textBoxColumn = new TextBoxColumn("MaxLength", "长度");
                textBoxColumn.Width = new Unit(50);
                textBoxColumn.DataType = typeof(int).ToString();
                textBoxColumn.AllowNull = false;
                textBoxColumn.ReadOnly = false;
                textBoxColumn.MinValue = "1";
                textBoxColumn.MaxValue = "300";
                textBoxColumn.AllowNull = false;
                textBoxColumn.Visible = true;
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                // Hidden copy of MaxLength as loaded, after the 1 to 300 clamp in
                // AddFreeCustomDataColumns.
                TextBoxColumn textBoxColumn = new TextBoxColumn("OldMaxLength", "长度");
                textBoxColumn.Width = new Unit(50);
                textBoxColumn.DataType = typeof(int).ToString();
                textBoxColumn.AllowNull = false;
                textBoxColumn.ReadOnly = false;
                textBoxColumn.MinValue = "1";
                textBoxColumn.MaxValue = "300";
                textBoxColumn.AllowNull = false;
                textBoxColumn.Visible = false;
                tgFreeitems.Columns.Add(textBoxColumn);
            }
            {
                // SaveFreeItemListData converts this value with Convert.ToBoolean outside any
                // inner try, so a value that cannot be converted ends in its outer catch and the
                // call returns 1.
                CheckBoxColumn checkBoxColumn = new CheckBoxColumn();
                checkBoxColumn.Title = "单据录入";
                checkBoxColumn.Name = "AllowEdit";
                checkBoxColumn.Width = new Unit(55);
                tgFreeitems.Columns.Add(checkBoxColumn);
            }
            {
                CheckBoxColumn checkBoxColumn = new CheckBoxColumn();
                checkBoxColumn.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8167");
                checkBoxColumn.Name = "AutoAdd";
                checkBoxColumn.Width = new Unit(80);
                tgFreeitems.Columns.Add(checkBoxColumn);
            }
            {
                // Hidden; isApply reads Apply from the table returned by the service, not from
                // this grid column.
                CheckBoxColumn checkBoxColumn = new CheckBoxColumn();
                checkBoxColumn.Title = "Apply";
                checkBoxColumn.Name = "Apply";
                checkBoxColumn.Width = new Unit(50);
                checkBoxColumn.Visible = false;
                tgFreeitems.Columns.Add(checkBoxColumn);
            }
            {
                // Hidden state column; its name is the one entry ConvertJSONObjectToDataTable
                // passes along in existClmName.
                TextBoxColumn textBoxColumn = new TextBoxColumn("EditState", "EditState");
                textBoxColumn.Visible = false;
                textBoxColumn.ReadOnly = true;
                textBoxColumn.DataType = "string";
                tgFreeitems.Columns.Add(textBoxColumn);
            }

            // Cells can be edited but rows cannot be added or deleted, so the row set is the one
            // the service returned.
            tgFreeitems.ReadOnly = false;
            tgFreeitems.Enabled = true;
            tgFreeitems.AllowAdd = false;
            tgFreeitems.AllowDelete = false;
            tgFreeitems.Height = new Unit(300);
            tgFreeitems.Width = new Unit("100%");
            tgFreeitems.ColumnSizeable = true;
            tgFreeitems.RowHeaderVisible = true;
            tgFreeitems.SkinID = "Ufida";
            // Names of the client functions the grid calls for reference clicks, row clicks and
            // value changes.
            tgFreeitems.OnRefClick = "myFreeRefClick";
            tgFreeitems.OnRowClicked = "myOnRowClicked";

            tgFreeitems.OnValueChange = "myFreeOnValueChange";
         
            // BindStruct uses this ID as the tab's Value, so the tab and the grid share the name
            // "Freeitems".
            tgFreeitems.ID = "Freeitems";
        }

        ///<summary>
        ///添加自定义项数据的自定义列
        ///</summary>        
        private void AddFreeCustomDataColumns(DataTable dt)
        {
            // Precondition: dt already holds beUsed, AutoAdd, Name, Title, MaxLength, ValueFrom
            // and FieldType, and none of the added column names. DataColumnCollection.Add throws
            // on a duplicate name, so the same table cannot pass through here twice.
            dt.Columns.Add(new DataColumn("cName", typeof(string)));
            dt.Columns.Add(new DataColumn("cValueFrom", typeof(string)));
            dt.Columns.Add(new DataColumn("cFieldType", typeof(string)));
            dt.Columns.Add(new DataColumn("cVouchers", typeof(string)));
            dt.Columns.Add(new DataColumn("cAutoAdd", typeof(bool)));
            dt.Columns.Add(new DataColumn("beUsed2", typeof(bool)));
            dt.Columns.Add(new DataColumn("OldMaxLength", typeof(int)));
            foreach (DataRow dr in dt.Rows)
            {
                dr["beUsed2"] = dr["beUsed"];
                dr["cAutoAdd"] = dr["AutoAdd"];
                // Builds the display name from the number in Name plus one. For "Freeitem3",
                // removing "Freeitem" leaves "3", and 3 + 1 gives the Voucher8008 resource text
                // followed by "4". A remainder that is not a number throws here, outside the try
                // below.
                dr["cName"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8008") +
                    (Convert.ToInt32(dr["Name"].ToString().Replace("Freeitem", "")) + 1).ToString();
                if (dr["Title"].ToString() == string.Empty)
                {
                    dr["Title"] = dr["cName"];
                }
                try
                {
                    // Values such as 0 or 500 become "300". A DBNull cell makes Convert.ToInt32
                    // throw InvalidCastException, which is handled and leaves the cell unchanged.
                    int maxlength = Convert.ToInt32(dr["MaxLength"]);
                    if (maxlength > 300 || maxlength < 1)
                    {
                        dr["MaxLength"] = "300";
                    }
                }
                catch (Exception ex)
                {
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                }
                // Copied after the clamp, so OldMaxLength holds the clamped value.
                dr["OldMaxLength"] = dr["MaxLength"];
                // Appending string.Empty turns a null into "", so the comparison never calls a
                // method on null. Rows sourced from the Voucher8027 value get the Voucher8037 type
                // label and skip the FieldType mapping below.
                if (dr["ValueFrom"]?.ToString() + string.Empty == ResourceHelper.GetResourceValue("Voucher", "Voucher8027"))
                {
                    //如果从枚举类型获得类型
                    dr["cFieldType"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8037");
                    dr["cValueFrom"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8027");
                    continue;
                }
                dr["cValueFrom"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8026");

                // Maps stored type names to labels: "Double" shares the Decimal label, "Bool"
                // shares the Boolean label, and any other name, empty included, gets the String
                // label.
                switch (dr["FieldType"].ToString())
                {
                    case "String":
                        dr["cFieldType"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8029"); break;
                    case "Decimal":
                        dr["cFieldType"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8030"); break;
                    case "Double":
                        dr["cFieldType"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8030"); break;
                    case "Int32":
                        dr["cFieldType"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8031"); break;
                    case "DateTime":
                        dr["cFieldType"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8032"); break;
                    case "Boolean":
                        dr["cFieldType"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8033"); break;
                    case "Bool":
                        dr["cFieldType"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8033"); break;
                    default:
                        dr["cFieldType"] = ResourceHelper.GetResourceValue("Voucher", "Voucher8029"); break;
                }
            }
        }
        /// <summary>
        /// 保存自定义项数据
        /// </summary>
        private void SaveFreeItems()
        {
            // Saves from the grid's own DataSource rather than from posted JSON. A row is saved
            // only when its RowState is not Unchanged and its used flag, title or AutoAdd differs
            // from the stored item. The local voucherInfo loaded for "Inventory" hides the page
            // field.
            IList<FreeItemInfo> items = new List<FreeItemInfo>();
            if (tgFreeitems != null && tgFreeitems.DataSource != null)
            {
                // tbUsed becomes true when any changed row is ticked as used. original becomes
                // true when any saved item was used before. The tab's visibility is set only when
                // the two differ. Example: one previously used item is unticked and no row is
                // ticked, so original is true, tbUsed is false, and the tab is hidden.
                bool tbUsed = false;//控制Tab可见性
                bool original = false;   //controll old tab visible
                VoucherInfo voucherInfo = vouService.getVoucherInfo("Inventory");
                //获取前台用户修改的自定义项数据
                DataTable dListItem = (DataTable)tgFreeitems.DataSource;
                for (int i = 0; i < dListItem.Rows.Count; i++)
                {
                        DataRow dr = dListItem.Rows[i];
                        if (dr.RowState != DataRowState.Unchanged)
                        {
                        string strTitle = dr["Title"].ToString();
                        bool bel = false;
                        bool alAdd = false;
                        try
                        {
                            // If either conversion throws, the handler runs and the flags keep
                            // their false defaults, so the row counts as not used.
                            bel = Convert.ToBoolean(dr["beUsed"]);
                            alAdd = Convert.ToBoolean(dr["AutoAdd"]);
                        }
                        catch (Exception ex)
                        {
                            Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                        }
                        if (bel)
                        {
                            tbUsed = true;
                        }
                        FreeItemInfo item = new FreeItemInfo();
                        // The freshly constructed object is replaced by the stored item; a null
                        // result skips the row.
                        item = vouDService.GetFreeItemInfoByID(dr["ID"].ToString());
                        if (item != null)
                        {
                            if (item.beUsed != bel || string.Compare(strTitle, item.Title) != 0 || item.AutoAdd != alAdd)
                            {
                                if (item.beUsed)
                                {
                                    original = true;
                                }
                                item.Title = strTitle;
                                item.ValueFrom = dr["cValueFrom"].ToString();
                                item.FieldType = dr["FieldType"].ToString();
                                // An item that is not used is saved with AutoAdd off, whatever the
                                // AutoAdd cell holds.
                                if (!bel)
                                {
                                    item.AutoAdd = false;
                                }
                                else
                                {
                                    item.AutoAdd = alAdd;
                                }
                                item.beUsed = bel;

                                try
                                {
                                    item.MaxLength = Convert.ToInt32(dr["MaxLength"]);
                                }
                                catch
                                {
                                    item.MaxLength = 300;
                                }
                                item.ValueConcrete = dr["ValueConcrete"].ToString();
                                item.EnumName = dr["EnumName"].ToString();
                                //表头自定义项为都显示查询模式需增加DynPropertyString字段2011-01-26
                                item.DynPropertyString = "<Root><DynProp><Key>ShowMatchMode</Key><Value>true</Value></DynProp></Root>";
                                items.Add(item);
                            }
                        }
                    }
                }
                // Runs even when no row qualified, in which case an empty list is passed.
                vouDService.SaveFreeItems(items, voucherInfo.ID.ToString());
                vouDService.ClearCurSession();
                if (original != tbUsed)
                {
                    Ufida.T.EAP.SystemObject.TabInfo[] tabInfoList = voucherInfo.Tabs;
                    foreach (TabInfo item in tabInfoList)
                    {
                        // The tab is found by comparing its title with the Voucher8008 resource
                        // text; only the first match is changed.
                        if (item.Title == ResourceHelper.GetResourceValue("Voucher", "Voucher8008"))
                        {
                            vouService.SetTabVisible(item.ID, tbUsed);
                            break;
                        }
                    }
                }
                // Refreshes the enum and voucher data after the save so later reads see the new
                // items.
                AjaxEnumService.Refresh();
                VoucherHelper.Refresh();
            }
        }
        /// <summary>
        /// 保存自定义项结构
        /// </summary>
        private void btnSave_Click()
        {
            // The session is cleared again after SaveFreeItems, and the operation log entry is
            // written only after both steps.
            SaveFreeItems();
            vouDService.ClearCurSession();
            //记日志
            IOperationLogService optSrv = ServiceFactory.getService<IOperationLogService>();
            optSrv.AddLog(Ufida.T.EAP.CommonDTO.BringType.Manual, "SYS", "SYS0803", voucherInfo.Title + ResourceHelper.GetResourceValue("Voucher", "Voucher8017"),
                                                           Ufida.T.EAP.CommonDTO.Status.Success, "", ResourceHelper.GetResourceValue("Voucher", "Voucher8017") + ":" + voucherInfo.Title);
            // A referrer whose query contains "Inventory&" (for example
            // "?VoucherName=Inventory&x=1"), or no referrer at all, takes the else branch, which
            // closes the host tab through top.onclosetab or closes the window. Any other referrer
            // gets a success alert and the page stays open.
            if (Request.UrlReferrer != null && !Request.UrlReferrer.Query.Contains("Inventory&"))//当是由人员信息进入的时候
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), null, "bChanged=false;Talert('" +
                ResourceHelper.GetResourceValue("Common", "CommonSaveSuccess") + "',5,clickok=null,clickno=null);", true);
            }
            else
                Page.ClientScript.RegisterClientScriptBlock(GetType(), null, "if(top && top.onclosetab){top.onclosetab();}else{window.close();}", true);
        }
        #region 数据绑定
        /// <summary>
        /// 数据绑定
        /// </summary>
        public void BindStruct()
        {
            // Returns without building anything when voucherInfo is null. Otherwise it clears the
            // tabs and page views first so repeated calls do not pile them up, then adds one tab
            // and one page view at index 0, which the tab strip pairs by position.
            if (voucherInfo == null)
            {
                return;
            }
            RadTabStrip1.Tabs.Clear();
            RadMultiPage1.PageViews.Clear();
            FreeInitTable();
            //设置属性
            tgFreeitems.Attributes["Type"] = "Freeitems";
            //构建自定义项的DataGrid界面
            Ufida.T.EAP.WebControls.Tab tab = new Tab();
            tab.Text = ResourceHelper.GetResourceValue("Voucher", "Voucher8008");
            tab.Value = tgFreeitems.ID;
            RadTabStrip1.Tabs.Add(tab);
            PageView pageView = new PageView();
            RadMultiPage1.PageViews.Add(pageView);
            pageView.Controls.Add(tgFreeitems);

            RadTabStrip1.Tabs[0].TabIndex = 1;
            tgFreeitems.TabIndex = 2;
        }
        /// <summary>
        /// Returns true only when some row has beUsed false and the service's type-10 item table
        /// marks the item of the same Name with Apply true. Example: A is used and B is not; if B's
        /// stored Apply is true the result is true and SaveFreeItemListData returns 2.
        /// </summary>
        private bool isApply(DataTable dt)
        {

            Ufida.T.EAP.Data.UFTable getUsedItem;
            bool bIsApply = false;
            // The first pass returns false when every row is used, so the service is called only
            // when at least one row is unused.
            foreach (DataRow drItem in dt.Rows)
            {
                bool isUse = Convert.ToBoolean(drItem["beUsed"]);
                if (!isUse)
                {
                    bIsApply = true;
                    break;
                }
            }
            if (!bIsApply)
            {
                return false;
            }
            getUsedItem = vouDService.GetFreeItemInfoListTable(10);
            foreach (DataRow drItem in dt.Rows)
            {
                bool isUse = Convert.ToBoolean(drItem["beUsed"]);
                if (!isUse)
                {
                    string strItemName = drItem["Name"].ToString();
                    // Single quotes in the name are doubled to keep the Select filter valid. If no
                    // stored row matches, indexing [0] throws, and SaveFreeItemListData's catch
                    // turns that into return value 1.
                    if (Convert.ToBoolean(getUsedItem.DataTable.Select("Name='" + strItemName.Replace("'", "''") + "'")[0]["Apply"]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #region AjaxMethods
        /// <summary>
        /// 保存自定义项设计数据
        /// </summary>
        ///<params via="AjaxPro.JavaScriptObject">
        /// freeitemList - 自定义项数据
        ///</params>         
        [AjaxPro.AjaxMethod]
        public int SaveFreeItemListData(AjaxPro.JavaScriptObject dtAjax)
        {
            // Return codes: 0 when there are no rows or the save succeeds, 2 when isApply blocks
            // the save, and 1 when an exception reached the handler. Every received row is saved,
            // not only changed ones, and the voucher is always "Inventory".
            try
            {
                IList<FreeItemInfo> items = new List<FreeItemInfo>();
                bool tbUsed = false;//控制Tab可见性
                bool original = false;   //controll old tab visible
                //获取当前VoucherInfo，第一个参数为VoucherInfoKey对象，
                //实际上就是VoucherName
                VoucherInfo voucherInfo = VoucherHelper.getVoucherInfo("Inventory", null);
                //获取前台用户修改的自定义项数据
                DataTable dListItem = ConvertJSONObjectToDataTable(dtAjax);

                //判断是否是有新增行
                if (dListItem.Rows.Count == 0)
                {
                    // Returns the same code as a successful save, without calling the service.
                    return 0;
                }
                // Checked before any item is built, so a blocked request saves nothing.
                if (isApply(dListItem))
                {
                    return 2;

                }
                foreach (DataRow dr in dListItem.Rows)
                {
                    string strTitle = dr["Title"].ToString();
                    bool bel = false;
                    bool alAdd = false;
                    try
                    {
                        bel = Convert.ToBoolean(dr["beUsed"]);
                        alAdd = Convert.ToBoolean(dr["AutoAdd"]);
                    }
                    catch (Exception ex)
                    {
                        Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                    }

                    if (bel)
                    {
                        tbUsed = true;
                    }
                    // The saved item is built from the row alone; the stored item is read only to
                    // learn whether it was used before, which feeds the tab visibility check
                    // below.
                    FreeItemInfo item = new FreeItemInfo();
                    FreeItemInfo oldItem = vouDService.GetFreeItemInfoByID(dr["ID"].ToString());
                    if (oldItem != null && oldItem.beUsed)
                    {
                        original = true;
                    }

                    // The raw cell object is assigned as the ID, without conversion.
                    item.ID = dr["ID"];
                    item.Title = strTitle;
                    item.ValueFrom = dr["cValueFrom"].ToString();
                    item.FieldType = dr["FieldType"].ToString();
                    item.Name = dr["Name"].ToString();
                    // Unlike SaveFreeItems, AutoAdd keeps the row's value even when the item is
                    // not used.
                    item.AutoAdd = alAdd;
                    item.beUsed = bel;
                    
                    try
                    {
                        item.MaxLength = Convert.ToInt32(dr["MaxLength"]);
                    }
                    catch
                    {
                        item.MaxLength = 300;
                    }
                    item.ValueConcrete = dr["ValueConcrete"].ToString();
                    item.EnumName = dr["EnumName"].ToString();
                    item.AllowEdit = Convert.ToBoolean(dr["AllowEdit"]);
                    //表头自定义项为都显示查询模式需增加DynPropertyString字段2011-01-26
                    item.DynPropertyString = "<Root><DynProp><Key>ShowMatchMode</Key><Value>true</Value></DynProp></Root>";
                    items.Add(item);
                }

                // After the save, the synchronization service is asked to rebuild its data for
                // "FreeItemHeadDTO".
                vouDService.SaveFreeItems(items, voucherInfo.ID.ToString());
                (ServiceFactory.getService() as ISyncDataCommonService).NewSingleArchiveSyncTableAllSolution("FreeItemHeadDTO");

                // Same visibility rule as SaveFreeItems: the tab's visibility is set only when the
                // earlier and the new used states differ.
                if (original != tbUsed)
                {
                    Ufida.T.EAP.SystemObject.TabInfo[] tabInfoList = voucherInfo.Tabs;
                    foreach (TabInfo item in tabInfoList)
                    {
                        if (item.Title == ResourceHelper.GetResourceValue("Voucher", "Voucher8008"))
                        {
                            vouService.SetTabVisible(item.ID, tbUsed);
                            break;
                        }
                    }
                }
                // The caches are cleared in sequence after the save (enums, voucher data, column
                // sets, the privilege cache for the current user's data source, then the session),
                // so later reads are rebuilt from the saved items.
                AjaxEnumService.Refresh();
                VoucherHelper.Refresh();
                //为了解决【数据】-【查询】-【数据视图】-【新建组合视图】-拉入自定义项-保存失败（或单据UPdate失败）问题
                //如果不刷新缓存，列服务（AndColumnSetCacheDecorator.GetColumnSetTable）获取到表结构时总是从缓存中取
                Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IColumnSetService>().ClearColumnSetCache();
                // Read from the context here because the page field is not set on this path.
                UserInfo user = TPContext.Current.User as UserInfo;
                (ServiceFactory.getService() as IPrivilegeCacheService).ClearPrivilegeCache(user.DataSource);
                vouDService.ClearCurSession();//清空CS缓存
                //记日志
                IOperationLogService optSrv = ServiceFactory.getService<IOperationLogService>();
                // Logged only after every step above succeeds; an exception skips the log entry
                // and returns 1.
                optSrv.AddLog(Ufida.T.EAP.CommonDTO.BringType.Manual, "SYS", "SYS0803", voucherInfo.Title + ResourceHelper.GetResourceValue("Voucher", "Voucher8017"),
                                                               Ufida.T.EAP.CommonDTO.Status.Success, "", ResourceHelper.GetResourceValue("Voucher", "Voucher8017") + ":" + voucherInfo.Title);
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 将从前台获得的JSON对象转为DataTable
        /// </summary>
        /// <param name="dtAjax"></param>
        /// <returns></returns>
        private DataTable ConvertJSONObjectToDataTable(AjaxPro.JavaScriptObject dtAjax)
        {
            // Delegates to the shared JSON converter and passes a list holding the single column
            // name "EditState".
            List<string> existClmName = new List<string>();
            existClmName.Add("EditState");
            return ConvertJSON.ConvertJSONObjectToDataTable(dtAjax, existClmName);
        }
        /// <summary>
        /// 查询指定单据名(VoucherName)的单据自定义项数据。
        /// </summary>
        /// <param name="voucherName">单据名</param>
        /// <returns>可供前台显示的单据自定义项数据。</returns>
        [AjaxPro.AjaxMethod]
        public Ufida.T.EAP.Data.UFTable GetFreeItemListData(string voucherName)
        {
            // Only "Inventory" loads data; type 10 is the same item type isApply reads. The
            // display columns are added to the loaded table before it is returned.
            if (voucherName == "Inventory")
            {
                user = TPContext.Current.User as UserInfo;
                int type = 10;
                FreeItems = vouDService.GetFreeItemInfoListTable(type);
                AddFreeCustomDataColumns(FreeItems.DataTable);
            }
            return FreeItems;
        }

        /// <summary>
        /// 互斥机制注册
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public string GetMutexError()
        {
            // Registers the function and then logs it out on both paths, so the call reports a
            // conflict without keeping the registration: it returns the mutex message when
            // registration fails and "" when it succeeds.
            IMutex MutexService = ServiceFactory.getService() as IMutex;
            try
            {
                MutexService.RegisterFunction("SM/FreeItem/CustomVoucherAdvanceDesign.aspx", "SYS0803");
            }
            catch (MutexException ex)
            {
                MutexService.LogoutFunction("SM/FreeItem/CustomVoucherAdvanceDesign.aspx", "SYS0803");
                return ex.MutexMessage;
            }
            MutexService.LogoutFunction("SM/FreeItem/CustomVoucherAdvanceDesign.aspx", "SYS0803");
            return "";
        }
        #endregion
        #endregion
    }
}
