/*
 * Lets a user edit a voucher's field settings: for each header tab and each table, which fields
 * are visible, required, editable, how they are titled and summed, plus layout options for ledger
 * documents. On the first request Page_Load reads VoucherName, BackUrl and mId from the query
 * string, loads VoucherInfo, builds one TongGrid per shown tab or table inside TabStrip1 and
 * MultiPage1, and registers a script that names the grids. Grid rows are then loaded and saved
 * through AjaxPro methods. These reload VoucherInfo themselves, keyed by Session["MenuCode"] when
 * it is set, and every save that writes through vouDesService ends with
 * VoucherHelper.ResetVoucher. Static sum maps filled by InitCollection turn stored sum codes into
 * display texts and back.
 */
using System;
using System.Web;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.VCache;
using AjaxPro;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// 自定义单据界面设置
    /// </summary>
    [AjaxNamespace("DragDesign_CustomVoucherDesign")]
    public class CustomVoucherDesign : App_Code.BasePage
    {
        /// <summary>
        /// isGLDocClassDiv 是否显示机制科目分录行排序方式设置div
        /// </summary>
        private readonly HtmlGenericControl isGLDocClassDiv = new HtmlGenericControl("span") { ID = "isGLDocClassDiv", Visible = false };

        /// <summary>
        /// isVoucherTitleDiv 是否表头标题设置
        /// </summary>
        private readonly HtmlGenericControl isVoucherTitleDiv = new HtmlGenericControl("span") { ID = "isVoucherTitleDiv", Visible = false };

        /// <summary>
        /// displaySolution 是否页面显示方案设置
        /// </summary>
        private readonly HtmlGenericControl displaySolution = new HtmlGenericControl("span") { ID = "displaySolution", Visible = false };

        /// <summary>
        /// LabTitle
        /// </summary>
        private readonly Label LabTitle = new Label() { ID = "LabTitle" };

        /// <summary>
        /// txtLocation
        /// </summary>
        private readonly TextBox txtLocation = new TextBox { ClientIDMode = ClientIDMode.Static, ID = "txtLocation", CssClass = "textbox_normal" };

        /// <summary>
        /// btnLocation
        /// </summary>
        private readonly Button btnLocation = new Button { ClientIDMode = ClientIDMode.Static, UseSubmitBehavior = false, ID = "btnLocation", CssClass = "btn_normal", OnClientClick = "Location();return false;" };

        /// <summary>
        /// 单据标签页
        /// </summary>
        private readonly TabStrip TabStrip1 = new TabStrip() { ID = "TabStrip1", MultiPageID = "MultiPage1", OnClientTabSelected = "tgSumSelectedTab", OnClientTabSelecting = "AllDataCheck", SelectedIndex = 0, Skin = "Ufida", Align = TabStripAlign.Left, Width = Unit.Percentage(100), MustRenderHtml = true };

        /// <summary>
        /// 表格表身
        /// </summary>
        private readonly MultiPage MultiPage1 = new MultiPage() { ID = "MultiPage1", SelectedIndex = 0, MustRenderHtml = true };

        /// <summary>
        /// plhMove
        /// </summary>
        private readonly PlaceHolder plhMove = new PlaceHolder() { ID = "plhMove" };

        //更改文档停靠方式
        /// <summary>
        /// ckDockStyle
        /// </summary>
        private readonly HtmlInputCheckBox ckDockStyle = new HtmlInputCheckBox() { ID = "ckDockStyle", Value = "0" };

        /// <summary>
        /// lbDockStyle
        /// </summary>
        private readonly Label lbDockStyle = new Label() { ID = "lbDockStyle" };

        /// <summary>
        /// ckLineDisplay
        /// </summary>
        private readonly HtmlInputCheckBox ckLineDisplay = new HtmlInputCheckBox() { ID = "ckLineDisplay", Value = "0" };

        /// <summary>
        /// lbLineDisplay
        /// </summary>
        private readonly Label lbLineDisplay = new Label() { ID = "lbLineDisplay" };

        /// <summary>
        /// hfckDockStyle
        /// </summary>
        private readonly HtmlInputHidden hfckDockStyle = new HtmlInputHidden() { ID = "hfckDockStyle", Value = "" };

        /// <summary>
        /// hfckLineDisplay
        /// </summary>
        private readonly HtmlInputHidden hfckLineDisplay = new HtmlInputHidden() { ID = "hfckLineDisplay", Value = "" };

        //更改表头标签
        /// <summary>
        /// ckVoucherTitle
        /// </summary>
        private readonly HtmlInputCheckBox ckVoucherTitle = new HtmlInputCheckBox() { ID = "ckVoucherTitle", Value = "0" };

        /// <summary>
        /// lbVoucherTitle
        /// </summary>
        private readonly Label lbVoucherTitle = new Label() { ID = "lbVoucherTitle" };

        //字体方案设置
        /// <summary>
        /// lbDisplaySolution
        /// </summary>
        private readonly Label lbDisplaySolution = new Label() { ID = "lbDisplaySolution" };

        /// <summary>
        /// dpDisplaySolution
        /// </summary>
        private readonly DropDownList dpDisplaySolution = new DropDownList() { ID = "dpDisplaySolution" };

        /// <summary>
        /// 合计提示
        /// </summary>
        private readonly HtmlGenericControl sumSelectTip = new HtmlGenericControl("span") { ID = "sumSelectTip", Visible = false };

        /// <summary>
        /// txtColumnNumber
        /// </summary>
        private readonly TextBox txtColumnNumber = new TextBox { ClientIDMode = ClientIDMode.Static, ID = "txtColumnNumber", CssClass = "textbox_normal" };

        /// <summary>
        /// btnMoveToRow
        /// </summary>
        private readonly Button btnMoveToRow = new Button { ClientIDMode = ClientIDMode.Static, UseSubmitBehavior = false, ID = "btnMoveToRow", CssClass = "btn_normal", OnClientClick = "toInputRow();return false" };

        /// <summary>
        /// 辅助核算设置按钮
        /// </summary>
        private readonly Button btnAdvanceSet = new Button() { CssClass = "btn_normal big", ID = "btnAdvanceSet", OnClientClick = "if (document.readyState != 'complete') return false;ShowDialog('AdvanceSetWindow');return false;", Visible = true, TabIndex = 5 };

        /// <summary>
        /// 辅助核算引用设置
        /// </summary>
        private readonly Button btnAuxAccountingSet = new Button() { CssClass = "btn_normal big", ID = "btnAuxAccountingSet", OnClientClick = "if (document.readyState != 'complete') return false;ShowDialogAuxAccounting('AuxAccountingSet');return false;", Width = Unit.Parse("92px") };

        /// <summary>
        /// btnSave
        /// </summary>
        private readonly Button btnSave = new Button() { CssClass = "btn_normal  big", ID = "btnSave", TabIndex = 1, OnClientClick = "if (document.readyState != 'complete') return false;prepareGridData();if(AllDataCheck()==false || CheckSumValidate() == false) return false;this.disabled='disabled';SaveData();return false;" };

        /// <summary>
        /// 取消
        /// </summary>
        private readonly Button btnCancel = new Button() { CssClass = "btn_normal big", ID = "btnCancel", TabIndex = 2, OnClientClick = "if (document.readyState != 'complete') return false;prepareGridData();CloseConfirm();return false;" };

        /// <summary>
        /// Hidden on the page by a display:none style set in Page_PreLoad. Unlike the other
        /// buttons, it has no client click script.
        /// </summary>
        private readonly Button btnRefresh = new Button() { CssClass = "btn_normal big", ID = "btnRefresh", Text = "refresh" };
        /// <summary> 单据定义 </summary>
        public static IVoucherService vouService = (IVoucherService)ServiceFactory.getService();
        /// <summary> 单据定义 </summary>
        public static IVoucherDesignService vouDesService = (IVoucherDesignService)ServiceFactory.getService();

        /// <summary>
        /// 单据列架构
        /// </summary>
        private static DataTable dtSchema = null;

        /// <summary> 单据信息 </summary>
        private VoucherInfo voucherInfo = null;

        /// <summary> 停靠方式 </summary>
        private string DockStyle = "0";

        /// <summary> 数量行出现方式 </summary>
        private string LineDisplay = "0";

        /// <summary> 页面上的表格 </summary>
        public IList<TongGrid> Grids = new List<TongGrid>();

        /// <summary> 表尾表格 </summary>
        public TongGrid footTongGrid;

        /// <summary>
        /// Return address. It stays "#" unless the BackUrl query value passes the parameter check.
        /// When BackUrl is absent, a value left in Session["RawUrl"] is taken instead, and that
        /// session entry is cleared after the one read.
        /// </summary>
        public string strBackUrl = "#";

        /// <summary>
        /// Current voucher name. Page_Load replaces this default from the VoucherName query value,
        /// or with an empty string when the check throws. The Ajax metadata and save methods assign
        /// their voucherName argument first, because newDataTable and InitTableComboxColumnItem
        /// read this field to decide whether to add the download-mode columns.
        /// </summary>
        public string strVoucherName = "SaleOrder";

        /// <summary>
        /// Client script built up by SetGridDataSource, which appends one ColumnSetInit call for
        /// each grid it binds. It starts empty on each page instance.
        /// </summary>
        protected string strLoadJavaScript = string.Empty;

        /// <summary>
        /// Trimmed title of the loaded voucher, left empty when reading the title throws. getScript
        /// writes it into the page as a JavaScript-encoded string variable of the same name.
        /// </summary>
        public string strVoucherTitle = string.Empty;

        /// <summary>
        /// Menu code from the mId query value. Page_Load also stores it in Session["MenuCode"],
        /// which the Ajax methods read so they load the voucher with the same menu code.
        /// </summary>
        public string strMenuCode = string.Empty;

        /// <summary>
        /// Help page path. Page_Load sets it by VoucherStyle, and Page_LoadComplete sends it to the
        /// page as the replacement text for the strHelpPath Id.
        /// </summary>
        public string strHelpPath = "SYS/BasicFileSetting/FileSetting.htm";

        /// <summary> 需要同步更新的标题 </summary>
        public IList<UpdateTitleInfo> lstUpdateTitle = new List<UpdateTitleInfo>();

        /// <summary>
        /// 合计顺序
        /// </summary>
        private static SCollSum collSumOrder = new SCollSum();

        /// <summary>
        /// 合计类型
        /// </summary>
        private static SCollSum collSumType = new SCollSum();

        /// <summary>
        /// Settings-grid template, fetched once from vouService on first use. Because the field is
        /// static, the template is kept for all page instances. InitTableByTableInfo changes its
        /// ParentFieldName, column visibility and Title read-only flag before each LoadTableInfo
        /// call, so each grid must be loaded right after those assignments.
        /// </summary>
        private static TableInfo tbTemplate = null;

        /// <summary>
        /// _downloadVoucherNames
        /// 需要控制档案下发方式的单据
        /// 客户/供应商、部门、项目档案
        /// </summary>
        private static List<string> _downloadVoucherNames = new List<string> { "Partner", "Department", "Project" };

        /// <summary>
        /// _downloadVoucherDic
        /// 需要控制档案下发方式的单据对应的制单节点；
        /// </summary>
        private static Dictionary<string, string> _downloadVoucherDic = new Dictionary<string, string>
        {
            {"Partner", "AA1003"},
            {"Department","AA1001"},
            {"Project","AA1027"}
        };
        #region 页面初始化
        /// <summary>
        /// 页面加载事件的预处理方法
        /// </summary>
        protected override void Page_PreLoad()
        {
            //是否显示机制科目分录行排序方式设置div
            this.isGLDocClassDiv.AddStyle("padding-left: 5px;padding-top: 3px");
            // The three option spans start with Visible = false from their initializers. Page_Load
            // and SetGLDocOptionSetting switch on only the ones that apply to the loaded voucher.
            this.AddControls(this.isGLDocClassDiv);

            //是否表头标题设置
            this.isVoucherTitleDiv.AddStyle("padding-left: 5px; padding-top: 3px");
            this.AddControls(this.isVoucherTitleDiv);

            //是否页面显示方案设置
            this.displaySolution.AddStyle("padding-left: 5px;padding-top: 3px");
            this.AddControls(this.displaySolution);

            // Hidden with a CSS rule rather than Visible = false, so the label is still rendered
            // with its resource text.
            this.LabTitle.AddStyle("display: none;");
            this.LabTitle.Text = this.GetGlobalResourceObject("Voucher", "Voucher8047");
            this.AddControls(this.LabTitle);

            // The field-name box works with btnLocation. The button only runs the client
            // Location() function and returns false, so it never posts back.
            this.txtLocation.Attributes["placeholder"] = this.GetGlobalResourceObject("Voucher", "Voucher_FieldNameHolder");
            this.txtLocation.AddStyle("width: 150px; margin-left:5px;");
            this.AddControls(this.txtLocation);

            this.btnLocation.AddStyle("vertical-align: top");
            this.btnLocation.Text = this.GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_MoveToName");

            this.AddControls(this.btnLocation);//定位

            // TabStrip1 is tied to MultiPage1 through MultiPageID. SetControls adds tabs and page
            // views in the same order, so each tab selects the page that holds its grid.
            this.TabStrip1.AddStyle("height: auto;");
            this.AddControls(this.TabStrip1);

            // Fixed 322px height with hidden overflow. The grids built later are 310px high, so
            // each fits inside a page view.
            this.MultiPage1.AddStyle("height: 322px;overflow: hidden; ");
            this.AddControls(this.MultiPage1);

            //拖动控制按钮
            this.AddControls(this.plhMove);

            //更改文档停靠方式
            this.AddControls(this.ckDockStyle);
            // Labels take their text from the Voucher resource set. The checkbox Values start as
            // "0", and SetGLDocOptionSetting may overwrite them from the stored settings when the
            // voucher is GLDoc.
            this.lbDockStyle.Text = this.GetGlobalResourceObject("Voucher", "Voucher8165");
            this.AddControls(this.lbDockStyle);//文档停靠方式
            this.ckLineDisplay.AddStyle("margin-top:0px;");
            this.AddControls(this.ckLineDisplay);
            this.lbLineDisplay.Text = this.GetGlobalResourceObject("Voucher", "Voucher8166");
            this.AddControls(this.lbLineDisplay);//数量行出现方式

            // Hidden fields that carry the dock-style and amount-line values.
            // SetGLDocOptionSetting copies the checkbox values into them and tags each one with a
            // tabName attribute naming the table it belongs to.
            this.AddControls(this.hfckDockStyle);
            this.AddControls(this.hfckLineDisplay);

            this.ckVoucherTitle.AddStyle("margin-top:0px;");
            this.AddControls(this.ckVoucherTitle);
            this.lbVoucherTitle.Text = this.GetGlobalResourceObject("Voucher", "Voucher8201");
            this.AddControls(this.lbVoucherTitle);//标题
            this.lbDisplaySolution.Text = this.GetGlobalResourceObject("Voucher", "Voucher8202");
            this.AddControls(this.lbDisplaySolution);//字体方案设置
            this.AddControls(this.dpDisplaySolution);

            //合计提示
            this.sumSelectTip.AddStyle("padding-left: 68px;");
            // The sum hint stays hidden unless GridsDateBind meets a sum-detail table.
            this.AddControls(this.sumSelectTip);

            // Column-number box for btnMoveToRow. That button's client click runs toInputRow() and
            // returns false without posting back.
            this.txtColumnNumber.Attributes["placeholder"] = this.GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_MoveColumn");
            this.txtColumnNumber.AddStyle("width: 80px;");
            this.AddControls(this.txtColumnNumber);
            this.btnMoveToRow.AddStyle("vertical-align: top");
            this.btnMoveToRow.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            this.AddControls(this.btnMoveToRow);//移动行

            // btnAdvanceSet is visible by default. Page_Load may hide it later, depending on the
            // voucher and on the UserDefine query value.
            this.btnAdvanceSet.Text = this.GetGlobalResourceObject("Voucher", "Voucher8016");
            this.btnAdvanceSet.ToolTip = this.GetGlobalResourceObject("Voucher", "Voucher8016");
            this.btnAdvanceSet.AddStyle("width:110px;");
            this.AddControls(this.btnAdvanceSet);//辅助核算设置

            // btnAuxAccountingSet is added here, but every branch of the button check in Page_Load
            // sets it invisible.
            this.btnAuxAccountingSet.Text = this.GetGlobalResourceObject("Voucher", "Voucher8150");
            this.btnAuxAccountingSet.ToolTip = this.GetGlobalResourceObject("Voucher", "Voucher8150");
            this.AddControls(this.btnAuxAccountingSet);//辅助核算引用设置

            // The save button's client script returns at once while the document is still loading.
            // Otherwise it runs prepareGridData, which getScript generates, and stops if
            // AllDataCheck or CheckSumValidate returns false. Only after both pass does it disable
            // itself and call SaveData.
            this.btnSave.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            this.btnSave.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip");
            this.AddControls(this.btnSave);

            // Cancel runs the same prepareGridData step before CloseConfirm.
            this.btnCancel.Text = this.GetGlobalResourceObject("Common", "CommonCancel");
            this.btnCancel.ToolTip = this.GetGlobalResourceObject("Common", "CommonCancel_Tip");
            this.AddControls(this.btnCancel);

            // Added last, after every visible control, with only a style and no text taken from
            // resources.
            this.btnRefresh.AddStyle("display: none");
            this.AddControls(this.btnRefresh);
        }

        /// <summary>
        /// Queues text replacements for the rendered page. Each ReplaceTextResult pairs an Id,
        /// written as the literal expression text, with a value resolved at this point.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
             // Running at load complete means strHelpPath already holds the path Page_Load chose
             // by voucher style.
             context.AddResults(new ReplaceTextResult { Id = "strHelpPath", Text = this.strHelpPath  });
             context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8012\")", Text = this.GetGlobalResourceObject("Voucher", "Voucher8012") });
             context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"VoucherDesignToTop\")", Text = this.GetGlobalResourceObject("Voucher", "VoucherDesignToTop") });
             // SetRootBySession yields the Session["Skin"] value, or an empty string when no skin
             // is stored.
             context.AddResults(new ReplaceTextResult { Id = "SetRootBySession", Text = this.SetRootBySession });

             context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8013\")", Text = this.GetGlobalResourceObject("Voucher", "Voucher8013") });
             context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8014\")", Text = this.GetGlobalResourceObject("Voucher", "Voucher8014") });
             context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"VoucherDesignToBottom\")", Text = this.GetGlobalResourceObject("Voucher", "VoucherDesignToBottom") });
             context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8015\")", Text = this.GetGlobalResourceObject("Voucher", "Voucher8015") });
             context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8156\")", Text = this.GetGlobalResourceObject("Voucher", "Voucher8156") });
             
             // All results are added to the context before the base handler receives it.
             base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 初始化合计顺序与合计类型集合
        /// </summary>
        private void InitCollection()
        {
            // Both maps are static, so they are cleared before refilling. A repeated first-time
            // load then starts from empty maps instead of adding to the entries of an earlier
            // load.
            collSumOrder.Clear();
            // Sum-order texts map to the codes "1", "2" and "3". GetTextByValue turns a stored
            // code into the shown text, and the map indexer is used in the other direction when
            // saving.
            collSumOrder.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8140"), "1");
            collSumOrder.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8141"), "2");
            collSumOrder.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8160"), "3");

            collSumType.Clear();
            // An empty text with an empty code comes first, so a column without a sum type shows
            // and saves as empty. The four typed entries use the codes "1" to "4".
            collSumType.Add(string.Empty, string.Empty);
            collSumType.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8142"), "1");
            collSumType.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8143"), "2");
            collSumType.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8144"), "3");
            collSumType.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8145"), "4");
        }

        /// <summary>
        /// Loads every voucher through getAllVoucher(-1, empty) and compares titles with ==, so a
        /// match must be exact and case-sensitive. It returns "1" on the first match and "0" when
        /// nothing matches or the list is null.
        /// </summary>
        [AjaxMethod]
        public string CheckHasVoucher(string strVoucherTitle)
        {
            IList<VoucherInfo> lstVoucher = vouService.getAllVoucher(-1, string.Empty);
            for (int i = 0; lstVoucher != null && i < lstVoucher.Count; i++)
            {

                if (lstVoucher[i].Title == strVoucherTitle)
                {
                    return "1"; //说明单据标题重合
                }

            }

            return "0"; //说明单据没有重合，OK
        }

        /// <summary> 页面加载。 </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件参数。</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page type for Ajax calls through a helper that takes the type, so the
            // client can call the [AjaxMethod] members.
            Utility_RWS.RegisterTypeForAjax(typeof(CustomVoucherDesign));

            try
            {
                // A session that is not logged in raises SessionException. That exception, and any
                // other failure in this block, goes to the exception handler, and the method
                // returns before any setup, so the page has no grids.
                TPContext context = TPContext.Current;
                UserInfo user = context.User as UserInfo;

                if (!user.IsLogin)
                {
                    throw new Ufida.T.EAP.ErrorInfo.SessionException();
                }

            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return;
            }

            // Expires = -1 marks the response as already expired, so the browser does not reuse a
            // cached copy of the settings page.
            Response.Expires = -1;
            btnAdvanceSet.Visible = true;
            Utility_RWS.RegisterTypeForAjax(typeof(CustomVoucherDesign));

            if (Request.QueryString["VoucherName"] != null && Request.QueryString["VoucherName"] != string.Empty)
            {
                try
                {
                    // The name is trimmed and passed to FilterParameter. If that call throws, the
                    // name becomes empty instead of keeping the unchecked text, and the later
                    // steps run with an empty voucher name.
                    strVoucherName = Request.QueryString["VoucherName"].Trim();
                    Ufida.T.EAP.DataStruct.SystemVo.FilterInfo.FilterParameter(strVoucherName);
                }
                catch
                {
                    strVoucherName = string.Empty;
                }
            }

            if (Request.QueryString["BackUrl"] != null && Request.QueryString["BackUrl"] != string.Empty)
            {
                try
                {
                    // The same check is applied to BackUrl, and a rejected value falls back to
                    // "#".
                    strBackUrl = Request.QueryString["BackUrl"].Trim();
                    Ufida.T.EAP.DataStruct.SystemVo.FilterInfo.FilterParameter(strBackUrl);
                }
                catch
                {
                    strBackUrl = "#";
                }
            }
            else
            {
                // Without BackUrl, the address left in Session["RawUrl"] is used. The entry is set
                // to null in either case, so it serves only one page load.
                if (TPContext.Current.Session["RawUrl"] != null)
                {
                    strBackUrl = TPContext.Current.Session["RawUrl"].ToString();
                }
                TPContext.Current.Session["RawUrl"] = null;
            }

            // dtSchema is built only after strVoucherName is set, because newDataTable decides the
            // download-mode columns from that field.
            dtSchema = newDataTable();

            try
            {
                if (Request.QueryString["mId"] != null && Request.QueryString["mId"] != string.Empty)
                {
                    // The menu code is saved in Session["MenuCode"] so that later Ajax methods,
                    // which read it from the session, pass the same code to
                    // VoucherHelper.getVoucherInfo.
                    strMenuCode = Request.QueryString["mId"].Trim();
                    TPContext.Current.Session["MenuCode"] = strMenuCode;
                    voucherInfo = VoucherHelper.getVoucherInfo(strVoucherName, TPContext.Current.Session["MenuCode"].ToString());
                }
                else
                {
                    // Without mId the voucher is loaded with a null menu code. A session value
                    // left by an earlier page is not cleared here, so Ajax methods may still use
                    // it.
                    voucherInfo = VoucherHelper.getVoucherInfo(strVoucherName, null);
                }
            }
            catch (Exception ex)
            {
                // Loading failures are handled and page setup stops.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return;
            }

            // 6 基础档案字段设置
            if (voucherInfo.VoucherStyle == 6)
            {
                // Style 6 takes its own fixed page title and help path. Every other style shares
                // the second pair. These strings are literals, not resource values.
                Title = "基础档案设置";
                strHelpPath = "SYS/BasicFileSetting/FileSetting.htm";
            }
            else
            {
                Title = "栏目设置";
                strHelpPath = "PO/Subject/Cote.htm";
            }
            
            try
            {
                // Title may be null. The exception from Trim is swallowed, and strVoucherTitle
                // stays empty.
                strVoucherTitle = voucherInfo.Title.Trim();
            }
            catch
            {

            }

            //碰到下面的几类单据不为UDI设置按钮
            if (strVoucherName == "Account" || strVoucherName == "GL0150")
            {
                // Both setting buttons are hidden for Account, GL0150 and SaleExpenseAllocation,
                // and for any voucher whose IsAllowUDI is false, whatever the query string says.
                btnAdvanceSet.Visible = false;
                btnAuxAccountingSet.Visible = false;
            }
            else if (strVoucherName == "SaleExpenseAllocation")
            {
                btnAdvanceSet.Visible = false;
                btnAuxAccountingSet.Visible = false;
            }
            else if (voucherInfo.IsAllowUDI == false)
            {
                btnAdvanceSet.Visible = false;
                btnAuxAccountingSet.Visible = false;
            }
            else
            {
                // For the remaining vouchers, UserDefine decides btnAdvanceSet. The value "0"
                // hides it, any other non-empty value shows it, and a missing or empty value keeps
                // the visible state set earlier in this method.
                if (Request.QueryString["UserDefine"] != null && Request.QueryString["UserDefine"] != string.Empty)
                {
                    try
                    {
                        if (Request.QueryString["UserDefine"].Trim() == "1")
                        {
                            btnAdvanceSet.Visible = true;
                        }
                        else if (Request.QueryString["UserDefine"].Trim() == "0")
                        {
                            btnAdvanceSet.Visible = false;
                        }
                        else
                        {
                            btnAdvanceSet.Visible = true;
                        }
                    }
                    catch
                    {	
                    }
                }
                // btnAuxAccountingSet ends hidden in this branch, as in the three branches above.
                btnAuxAccountingSet.Visible = false;
            }

            if (!IsPostBack)
            {
                // InitCollection must run before SetControls, because the grid combo columns copy
                // their items from the static sum maps while they are built.
                InitCollection();
                SetControls(voucherInfo);
                // SetGLDocOptionSetting reads the same voucherInfo and changes controls only when
                // the voucher name is GLDoc.
                SetGLDocOptionSetting();

                // getScript needs Grids, which SetControls has just filled, so this order matters.
                // The block is registered under the key "prepare" only if no block with that key
                // is registered yet.
                string scriptStr = "<script type='text/javascript'>";
                scriptStr += getScript();
                scriptStr += "</script>";

                if (!this.Page.ClientScript.IsClientScriptBlockRegistered("prepare"))
                {
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "prepare", scriptStr);
                }

                #region 代码为设定是否为单据显示表头
                if (voucherInfo.GetDynamicFieldValue("TitleInfo") != null)
                {
                    // The title option appears only when the voucher has a TitleInfo value. It
                    // starts checked when a VoucherTitle value exists, which
                    // SaveVoucherOptionSetting creates by copying TitleInfo.
                    isVoucherTitleDiv.Visible = true;
                    ckVoucherTitle.Checked = false;
                    if (voucherInfo.GetDynamicFieldValue("VoucherTitle") != null)
                    {
                        ckVoucherTitle.Checked = true; 
                    }
                }
                #endregion

                #region  页面显示方案设置
                // Font and RowHeigh hold ';'-separated lists with at least three entries, and each
                // option's value joins one font size and one row height by position. With Font
                // "12;14;16" and RowHeigh "24;30;36", the first option's value is
                // "font-size:12px;24".
                object voucherHeadFont = voucherInfo.GetDynamicFieldValue("Font");
                object rowHeigh = voucherInfo.GetDynamicFieldValue("RowHeigh");

                if (voucherHeadFont != null && rowHeigh != null)
                {
                    displaySolution.Visible = true;
                    string[] arrVoucherHeadFont = voucherHeadFont.ToString().Split(new char[] { ';' });
                    string[] arrRowHeigh = rowHeigh.ToString().Split(new char[] { ';' });
                    this.dpDisplaySolution.Items.Add(new ListItem("小", "font-size:" + arrVoucherHeadFont[0] + "px;" + arrRowHeigh[0]));
                    this.dpDisplaySolution.Items.Add(new ListItem("中", "font-size:" + arrVoucherHeadFont[1] + "px;" + arrRowHeigh[1]));
                    this.dpDisplaySolution.Items.Add(new ListItem("大", "font-size:" + arrVoucherHeadFont[2] + "px;" + arrRowHeigh[2]));

                    // The current choice comes from the first table's HeaderFont. The text after
                    // the first ':' is cut at the first 'p', so "font-size:14px" gives "14", and
                    // the option whose font entry equals that text is selected. With no match, the
                    // drop-down keeps its default selection.
                    object headerFont = voucherInfo.Tables[0].GetDynamicFieldValue("HeaderFont");
                    if (headerFont != null)
                    {
                        string value = headerFont.ToString().Split(new char[] { ':' })[1].Split(new char[] { 'p' })[0];
                        for (int i = 0; i < arrVoucherHeadFont.Length; i++)
                        {
                            if (arrVoucherHeadFont[i] == value)
                            {
                                this.dpDisplaySolution.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// 初始化表格并设置默认值
        /// </summary>
        /// <param name="grid">grid</param>
        /// <param name="isSumDetail">isSumDetail</param>
        private void InitTable(TongGrid grid, bool isSumDetail)
        {
            // Builds the settings columns by hand. It adds hidden key and bookkeeping columns, a
            // read-only original title and an editable title, then checkbox and combo columns
            // whose visibility depends on isSumDetail. Grids built in GridsDateBind use
            // InitTableByTableInfo instead.
            TextBoxColumn idItem = new TextBoxColumn("ID", "id") { Visible = false, DataType = typeof(Int32).FullName };
            grid.Columns.Add(idItem);

            TextBoxColumn parentItem = new TextBoxColumn("Parent", "Parent") { Visible = false };
            grid.Columns.Add(parentItem);

            TextBoxColumn ctlIndexItem = new TextBoxColumn("CtlIndex", ResourceHelper.GetResourceValue("Voucher", "Voucher8001")) { Width = 60, Visible = false };
            grid.Columns.Add(ctlIndexItem);

            TextBoxColumn CtlIndexItem = new TextBoxColumn("CtlIndex", ResourceHelper.GetResourceValue("Voucher", "Voucher8001")) { Width = 60, Visible = false };
            grid.Columns.Add(CtlIndexItem);

            TextBoxColumn nameItem = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("Voucher", "Voucher8021")) { ReadOnly = true, Visible = false };
            grid.Columns.Add(nameItem);

            TextBoxColumn fieldTypeItem = new TextBoxColumn("FieldType", "FieldType") { ReadOnly = true, Visible = false };
            grid.Columns.Add(fieldTypeItem);

            TextBoxColumn originalTitleItem = new TextBoxColumn("OriginalTitle", ResourceHelper.GetResourceValue("Voucher", "Voucher8002"))
            {
                DataType = typeof(String).ToString(),
                MaxLength = 50,
                ReadOnly = true,
                Width = 150
            };
            grid.Columns.Add(originalTitleItem);


            TextBoxColumn titleItem = new TextBoxColumn("Title", ResourceHelper.GetResourceValue("Voucher", "Voucher8022"))
            {
                DataType = typeof(String).ToString(),
                MaxLength = 50,
                AllowNull = false,
                Width = 150
            };
            // Title is locked for voucher styles 1 and 6 and editable for every other style.
            if (voucherInfo.VoucherStyle == 1 ||
              voucherInfo.VoucherStyle == 6)
            {
                titleItem.ReadOnly = true;
            }
            else
            {
                titleItem.ReadOnly = false;
            }
            grid.Columns.Add(titleItem);

            CheckBoxColumn allowNullItem = new CheckBoxColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8003"),
                Name = "AllowNull",
                Width = 80,
                Visible = false
            };
            grid.Columns.Add(allowNullItem);

            CheckBoxColumn oallowNullItem = new CheckBoxColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8004"),
                Name = "oAllowNull",
                Width = 60,
                Visible = false
            };
            grid.Columns.Add(oallowNullItem);

            // 默认记录列是否显示
            CheckBoxColumn recordValueItem = new CheckBoxColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8187"),
                Name = "RecordValue",
                Width = 78,
                Visible = !isSumDetail
            };
            // The RecordValue and Visible checkboxes show on ordinary grids only, while
            // IsSumColumn, SumOrder and SumType show on sum-detail grids only. The remaining
            // checkbox columns are always hidden.
            grid.Columns.Add(recordValueItem);

            // 默认记录列是否允许控制显示
            CheckBoxColumn allowrecordValueItem = new CheckBoxColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8187"),
                Name = "AllowRecordValue",
                Width = 60,
                Visible = false
            };
            grid.Columns.Add(allowrecordValueItem);

            CheckBoxColumn editReadOnlyItem = new CheckBoxColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8044"),
                Name = "EditReadOnly",
                Width = 80,
                Visible = false
            };
            grid.Columns.Add(editReadOnlyItem);

            CheckBoxColumn oEditReadOnlyItem = new CheckBoxColumn()
            {
                Visible = false,
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8045"),
                Name = "oEditReadOnly",
                Width = 60
            };
            grid.Columns.Add(oEditReadOnlyItem);

            CheckBoxColumn visibleItem = new CheckBoxColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8005"),
                Name = "Visible",
                Width = 80,
                Visible = !isSumDetail
            };
            grid.Columns.Add(visibleItem);

            CheckBoxColumn oVisibleItem = new CheckBoxColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8006"),
                Name = "oVisible",
                Width = 60,
                Visible = false
            };
            grid.Columns.Add(oVisibleItem);

            TextBoxColumn defaultValueItem = new TextBoxColumn("DefaultValue", ResourceHelper.GetResourceValue("Voucher", "Voucher8116"))
            {
                DataType = typeof(String).ToString(),
                MaxLength = 50,
                Visible = false
            };
            grid.Columns.Add(defaultValueItem);

            TextBoxColumn widthColumn = new TextBoxColumn("Width", ResourceHelper.GetResourceValue("Voucher", "Voucher8127"))
            {
                AllowNull = false,
                DataType = typeof(Int32).ToString(),
                Width = Unit.Pixel(60),
                MinValue = "1",
                MaxValue = "880",
                Visible = false
            };
            // Width must be a non-empty integer from 1 to 880, even though the column itself is
            // hidden.
            grid.Columns.Add(widthColumn);

            ComboColumn cWidthColumn = new ComboColumn("cWidth", ResourceHelper.GetResourceValue("Voucher", "Voucher8128"))
            {
                ReadOnly = false,
                Visible = false,
                DataType = typeof(string).ToString(),
                Width = Unit.Pixel(60),
                Name = "cWidth",
                IDColumn = "Width"
            };
            // The cWidth options grow with ColCount: 220 always, then 445, 670 and 895 for the
            // second, third and fourth columns. For example, ColCount 3 offers 220, 445 and 670.
            // IDColumn ties the chosen value to the Width column.
            cWidthColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8121"), "220"));
            if (voucherInfo.ColCount > 1)
                cWidthColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8122"), "445"));
            if (voucherInfo.ColCount > 2)
                cWidthColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8123"), "670"));
            if (voucherInfo.ColCount > 3)
                cWidthColumn.Items.Add(new ListItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8124"), "895"));
            grid.Columns.Add(cWidthColumn);

            CheckBoxColumn enableColumn = new CheckBoxColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8129"),
                Visible = false,
                Name = "Enable",
                Width = 60
            };
            grid.Columns.Add(enableColumn);

            CheckBoxColumn allowUserDefItem = new CheckBoxColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8046"),
                Name = "AllowUserDef",
                Width = 60,
                Visible = false
            };
            grid.Columns.Add(allowUserDefItem);

            CheckBoxColumn isSumColumnItem = new CheckBoxColumn()
            {
                ColumnType = "CheckBox",
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8146"),
                Name = "IsSumColumn",
                Width = 80,
                Visible = isSumDetail
            };
            grid.Columns.Add(isSumColumnItem);

            ComboColumn sumOrderItem = new ComboColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8147"),
                Name = "SumOrder",
                Width = 80,
                ReadOnly = true,
                Visible = isSumDetail
            };

            // Combo items are copied from the static sum maps, so InitCollection must already have
            // filled them.
            foreach (SSumItem item in collSumOrder)
                sumOrderItem.Items.Add(new ListItem(item.Text, item.Value));

            grid.Columns.Add(sumOrderItem);

            ComboColumn sumTypeItem = new ComboColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8148"),
                Name = "SumType",
                Width = 80,
                Visible = isSumDetail
            };

            foreach (SSumItem item in collSumType)
                sumTypeItem.Items.Add(new ListItem(item.Text, item.Value));

            grid.Columns.Add(sumTypeItem);

            TextBoxColumn TopItem = new TextBoxColumn("Top", "Top")
            {
                Visible = false,
                ReadOnly = true
            };
            grid.Columns.Add(TopItem);

            TextBoxColumn LeftItem = new TextBoxColumn("Left", "Left")
            {
                Visible = false,
                ReadOnly = true
            };

            grid.Columns.Add(LeftItem);

            TextBoxColumn TabIndexItem = new TextBoxColumn("TabIndex", "TabIndex")
            {
                Visible = false,
                ReadOnly = true
            };

            grid.Columns.Add(TabIndexItem);

            TextBoxColumn EditStateItem = new TextBoxColumn("EditState", "EditState")
            {
                Visible = false,
                ReadOnly = true
            };

            grid.Columns.Add(EditStateItem);

            // Rows cannot be added or deleted, so only the existing field rows are edited. Row
            // clicks, value changes and row checks go to the named client functions.
            grid.ReadOnly = false;
            grid.AllowAdd = false;
            grid.AllowDelete = false;
            grid.Height = Unit.Pixel(310);
            grid.Width = Unit.Pixel(570);
            grid.ColumnSizeable = true;
            grid.RowHeaderVisible = true;
            grid.SkinID = "Ufida";
            grid.OnRowClicked = "myOnRowClicked";
            grid.OnValueChange = "myOnValueChange";
            grid.OnRowDataCheck = "GridRowDataCheck";
        }

        /// <summary>
        /// 初始化表格的数据结构
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable newDataTable()
        {
            // Defines the column layout shared by every settings DataTable. The tab and table
            // builders add rows by position, so this order is a contract. It runs: ID, CtlIndex,
            // CtlGroupIndex, Name, OriginalTitle, Title; the AllowNull, EditReadOnly and Visible
            // pairs with their o-prefixed flags; AllowUserDef; the three sum columns; FieldType,
            // Top, Left, TabIndex, IsDetailVisible, Status; the two record-value flags; then
            // ParentColumn, HasChild and LevelColumn. Changing the order or the count means
            // changing every Rows.Add call.
            DataTable dataTable = new DataTable();
            DataColumn dataColumnId = new DataColumn("ID", typeof(Int32));
            dataTable.Columns.Add(dataColumnId);

            DataColumn dataColumnCtlIndex = new DataColumn("CtlIndex", typeof(Int32));
            dataTable.Columns.Add(dataColumnCtlIndex);

            DataColumn dataColumnCtlGroupIndex = new DataColumn("CtlGroupIndex", typeof(Int32));
            dataTable.Columns.Add(dataColumnCtlGroupIndex);

            DataColumn dataColumnName = new DataColumn("Name", typeof(String));
            dataTable.Columns.Add(dataColumnName);

            DataColumn dataColumnOriginalTitle = new DataColumn("OriginalTitle", typeof(String));
            dataTable.Columns.Add(dataColumnOriginalTitle);

            DataColumn dataColumnTitle = new DataColumn("Title", typeof(String));
            dataTable.Columns.Add(dataColumnTitle);

            // AllowNull and EditReadOnly hold the inverse of the stored flags. The builders write
            // !AllowNone or !AllowNull and !ReadOnly, and the save paths invert them back, so a
            // checked AllowNull box means the stored AllowNone or AllowNull flag is false.
            DataColumn dataColumnAllowNull = new DataColumn("AllowNull", typeof(Boolean));
            dataTable.Columns.Add(dataColumnAllowNull);

            // Each o-prefixed column holds the getAllowDefineProp result for the matching
            // property. SetGridDataSource uses it to enable or disable the editable cell.
            DataColumn dataColumnoAllowNull = new DataColumn("oAllowNull", typeof(Boolean));
            dataTable.Columns.Add(dataColumnoAllowNull);

            DataColumn dataColumnEditReadOnly = new DataColumn("EditReadOnly", typeof(Boolean));
            dataTable.Columns.Add(dataColumnEditReadOnly);

            DataColumn dataColumnoEditReadOnly = new DataColumn("oEditReadOnly", typeof(Boolean));
            dataTable.Columns.Add(dataColumnoEditReadOnly);

            DataColumn dataColumnVisible = new DataColumn("Visible", typeof(Boolean));
            dataTable.Columns.Add(dataColumnVisible);

            DataColumn dataColumnoVisible = new DataColumn("oVisible", typeof(Boolean));
            dataTable.Columns.Add(dataColumnoVisible);

            DataColumn dataColumnAllowUserDef = new DataColumn("AllowUserDef", typeof(Boolean));
            dataTable.Columns.Add(dataColumnAllowUserDef);

            // Sum settings and the field type. SetGridDataSource compares FieldType with "decimal"
            // when deciding whether SumType is editable.
            DataColumn dataColumnIsSumColumn = new DataColumn("IsSumColumn", typeof(Boolean));
            DataColumn dataColumnSumOrder = new DataColumn("SumOrder", typeof(String));
            DataColumn dataColumnSumType = new DataColumn("SumType", typeof(String));
            DataColumn dataColumnFieldType = new DataColumn("FieldType", typeof(String));
            dataTable.Columns.Add(dataColumnIsSumColumn);
            dataTable.Columns.Add(dataColumnSumOrder);
            dataTable.Columns.Add(dataColumnSumType);
            dataTable.Columns.Add(dataColumnFieldType);

            DataColumn dataColumnTop = new DataColumn("Top", typeof(Int32));
            DataColumn dataColumnLeft = new DataColumn("Left", typeof(Int32));
            DataColumn dataColumnTabIndex = new DataColumn("TabIndex", typeof(Int32));
            // For sum tables, IsDetailVisible holds whether the same-named field is visible in the
            // source table, as 1 or 0. Status is listed as not updated when posted rows are
            // converted.
            DataColumn dataColumnIsDetailVisible = new DataColumn("IsDetailVisible", typeof(Int32));
            DataColumn dataColumnStatus = new DataColumn("Status", typeof(Int32));
            dataTable.Columns.Add(dataColumnTop);
            dataTable.Columns.Add(dataColumnLeft);
            dataTable.Columns.Add(dataColumnTabIndex);
            dataTable.Columns.Add(dataColumnIsDetailVisible);
            dataTable.Columns.Add(dataColumnStatus);

            DataColumn dataColumnRecordValue = new DataColumn("RecordValue", typeof(Boolean));
            dataTable.Columns.Add(dataColumnRecordValue);

            DataColumn dataColumnAllowRecordValue = new DataColumn("AllowRecordValue", typeof(Boolean));
            dataTable.Columns.Add(dataColumnAllowRecordValue);

            // ParentColumn, HasChild and LevelColumn describe the column-group tree. The group
            // builder fills them, while the other builders write an empty string, false and 0.
            DataColumn dataColumnParentColumn = new DataColumn("ParentColumn", typeof(String));
            dataTable.Columns.Add(dataColumnParentColumn);

            DataColumn dataColumnHasChild = new DataColumn("HasChild", typeof(Boolean));
            dataTable.Columns.Add(dataColumnHasChild);

            DataColumn dataColumnLevelColumn = new DataColumn("LevelColumn", typeof(Int32));
            dataTable.Columns.Add(dataColumnLevelColumn);

            // 需要控制档案下发方式时增加对应的列
            if (IsControlVoucherDownload(this.strVoucherName))
            {
                // The three download-mode columns are appended only when IsControlVoucherDownload
                // holds for strVoucherName. Those tables have 30 columns and the others 27. For
                // the listed voucher names, that check queries the authorization and
                // account-option services on every call.
                DataColumn dataColumnShowDownloadMode = new DataColumn("ShowDownloadMode", typeof(Boolean));
                dataTable.Columns.Add(dataColumnShowDownloadMode);

                DataColumn dataColumnDownloadModeId = new DataColumn("DownloadMode", typeof(String));
                dataTable.Columns.Add(dataColumnDownloadModeId);

                DataColumn dataColumnDownloadModeName = new DataColumn("DownloadModeName", typeof(String));
                dataTable.Columns.Add(dataColumnDownloadModeName);
            }

            return dataTable;
        }

        /// <summary>
        /// 绑定表格
        /// </summary>
        /// <param name="vinfo">VoucherInfo</param>
        private void GridsDateBind(VoucherInfo vinfo)
        {
            // Orders the grids. Tab grids come first in tab order, then tables of type Table, then
            // PopupTable, then ChildTable and PopupChildTable, and the footer tab grid last.
            // popGrids and childGrids hold the later groups until the table loop ends.
            IList<TongGrid> popGrids = new List<TongGrid>();
            IList<TongGrid> childGrids = new List<TongGrid>();

            Grids.Clear();

            // isDispatch stays true only when every visible tab has AutoReDeploy, or when no tab
            // is visible. It decides whether the move-control placeholder is shown.
            bool isDispatch = true;

            foreach (TabInfo tabInfo in vinfo.Tabs)
            {
                if (tabInfo.Visible && !tabInfo.AutoReDeploy)
                    isDispatch = false;

                // A tab gets a grid only when it is visible and its title neither equals resource
                // Voucher8007 nor contains Voucher8008.
                if (tabInfo.Visible && tabInfo.Title != ResourceHelper.GetResourceValue("Voucher", "Voucher8007") && !tabInfo.Title.Contains(ResourceHelper.GetResourceValue("Voucher", "Voucher8008")))
                {
                    TongGrid grid = new TongGrid();
                    grid.ID = tabInfo.Name;
                    grid.ParentFieldName = tabInfo.Title;
                    // Tab grids are built with isDefaultChk true, which shows the RecordValue
                    // column. Table grids pass false.
                    InitTableByTableInfo(grid, false, true);
                    if (voucherInfo.VoucherStyle == 6)
                    {
                        ((Smart.Web.UI.WebControls.SmartGridColumn)grid.ColumnFromName("AllowNull")).Visible = true;
                    }
                    grid.Attributes.Add("Type", "TabInfo");
                    grid.Attributes.Add("DtoName", vinfo.DtoName);
                    grid.Attributes.Add("TabPageName", tabInfo.Name);
                    // Only one footer grid is kept. If several visible tabs are footer tabs, the
                    // last one replaces the earlier ones.
                    if (tabInfo.FootTab)
                        footTongGrid = grid;
                    else
                        Grids.Add(grid);
                }
            }

            //整单拖动就需显示拖动区域块
            if (isDispatch)
                plhMove.Visible = true;
            else
                plhMove.Visible = false;

            foreach (TableInfo tableInfo in vinfo.Tables)
            {

                //固费单据id标识
                if (string.Equals(tableInfo.ID.ToString(), "316", StringComparison.OrdinalIgnoreCase))
                {
                    // The table whose ID text is "316" never gets a grid.
                    continue;
                }

                // Ordinary tables are skipped when not visible. Sum-detail tables always get a
                // grid and reveal the sum hint, even when they are hidden.
                if (tableInfo.IsSumDetail == false)
                {
                    if (!tableInfo.Visible)//默认显示
                        continue;
                }
                else //汇总表格合计选项
                {
                    sumSelectTip.Visible = true;
                }


                TongGrid grid = new TongGrid();
                grid.EmptyRowCount = 0;
                // These attributes carry table facts to the client. Type holds "TableInfo" here
                // and "TabInfo" for tab grids, the same strings GetVoucherMetaData and
                // SaveVoucherMetaData branch on.
                grid.Attributes.Add("IsSumDetail", tableInfo.IsSumDetail.ToString());
                grid.Attributes.Add("SumName", tableInfo.Name);
                grid.Attributes.Add("SumFrom", tableInfo.SumFrom);
                grid.ID = tableInfo.Name;
                grid.ParentFieldName = tableInfo.Title;
                grid.Attributes.Add("Type", "TableInfo");
                grid.Attributes.Add("DtoName", tableInfo.DtoName);
                grid.Attributes.Add("TableID", tableInfo.ID.ToString());
                // IsTableColumnGroup tells whether the table has column groups, the case in which
                // GetVoucherTableMetaData fills LevelColumn. Rows are indented on OriginalTitle by
                // that level.
                grid.Attributes.Add("IsTableColumnGroup", HasColumnGroup(tableInfo).ToString());
                grid.IndentedColumn = "OriginalTitle";
                grid.IndentedLevelColumn = "LevelColumn";
                grid.IndentedStartIndex = 0;
                InitTableByTableInfo(grid, tableInfo.IsSumDetail, false);
                if (voucherInfo.VoucherStyle == 6)
                {
                    ((Smart.Web.UI.WebControls.SmartGridColumn)grid.ColumnFromName("AllowNull")).Visible = true;
                }

                // A table whose type is none of the four listed builds a grid that is never added
                // to Grids.
                if (tableInfo.TableType == "Table")
                    Grids.Add(grid);
                else if (tableInfo.TableType == "PopupTable")
                    popGrids.Add(grid);
                else if (tableInfo.TableType == "ChildTable" || tableInfo.TableType == "PopupChildTable")
                    childGrids.Add(grid);
            }


            // Popup grids, then child grids, follow the Table grids in the order their tables
            // appear in vinfo.Tables.
            foreach (TongGrid g in popGrids)
            {
                Grids.Add(g);
            }

            foreach (TongGrid g in childGrids)
            {
                Grids.Add(g);
            }

            // The footer grid, if there is one, is appended last.
            if (footTongGrid != null)
                Grids.Add(footTongGrid);
        }

        /// <summary>
        /// 添加标签
        /// </summary>
        /// <param name="vinfo">VoucherInfo</param>
        private void SetControls(VoucherInfo vinfo)
        {
            // A null voucher leaves the tab strip and pages untouched.
            if (vinfo == null)
                return;

            // Clearing first, then adding one Tab and one PageView per grid, keeps the tab index,
            // page index and Grids index equal. Each page view holds exactly one grid as its first
            // control, which SetGridDataSource and getVoucherInfo rely on.
            this.TabStrip1.Tabs.Clear();
            this.MultiPage1.PageViews.Clear();
            GridsDateBind(vinfo);
            foreach (TongGrid myTongGrid in Grids)
            {   
                // Each tab shows the grid's ParentFieldName, which holds the tab or table title,
                // and uses the grid ID as its value.
                Tab tab = new Tab(myTongGrid.ParentFieldName, myTongGrid.ID);
                this.TabStrip1.Tabs.Add(tab);

                PageView p = new PageView();
                this.MultiPage1.PageViews.Add(p);
                p.Controls.Add(myTongGrid);
            }
            
            // Only the first grid gets the LoadData client callback after it loads.
            Grids[0].AfterLoadGrid = "LoadData";

        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="GridID">GridID</param>
        /// <param name="dt">dt</param>
        private void SetGridDataSource(string GridID, DataTable dt)
        {
            // Finds the page view whose first control is the grid with this ID, binds the table to
            // it and sets cell editability row by row. The loop stops after the first match.
            foreach (PageView pv in this.MultiPage1.PageViews)
            {

                Control con = pv.Controls[0];
                if (con is TongGrid)
                {
                    TongGrid myGrid = (TongGrid)con;
                    if (GridID == myGrid.ID)
                    {
                        myGrid.DataSource = dt;
                        //基础档案
                        if (voucherInfo.VoucherStyle == 6)
                        {
                            // 设置[基础档案设置]的记账列可见
                            ((Smart.Web.UI.WebControls.SmartGridColumn)myGrid.ColumnFromName("AllowNull")).Visible = true;
                        }

                        for (int i = 0; i < dt.Rows.Count; ++i)
                        {
                            // CtlIndex is renumbered 1, 2, 3 and so on by row position. The stored
                            // sum codes are replaced with their display texts, so a row with
                            // SumType "2" shows the text of the second typed entry.
                            dt.Rows[i]["CtlIndex"] = (i + 1).ToString();
                            dt.Rows[i]["SumOrder"] = collSumOrder.GetTextByValue(dt.Rows[i]["SumOrder"] + string.Empty);
                            dt.Rows[i]["SumType"] = collSumType.GetTextByValue(dt.Rows[i]["SumType"] + string.Empty);

                            // The o-prefixed flags decide whether AllowNull, Visible and
                            // EditReadOnly can be edited in that row.
                            myGrid.setEnableCell(i, "AllowNull", Convert.ToBoolean(dt.Rows[i]["oAllowNull"]));
                            myGrid.setEnableCell(i, "Visible", Convert.ToBoolean(dt.Rows[i]["oVisible"]));
                            myGrid.setEnableCell(i, "EditReadOnly", Convert.ToBoolean(dt.Rows[i]["oEditReadOnly"]));

                            //自由项名称和可为空,禁止编辑
                            if (dt.Rows[i]["Name"].ToString().ToLower().IndexOf("freeitem") != -1)
                            {
                                // Field names containing "freeitem", in any case, lock Title,
                                // AllowNull and EditReadOnly regardless of their permission flags.
                                myGrid.setEnableCell(i, "Title", false);
                                myGrid.setEnableCell(i, "AllowNull", false);
                                myGrid.setEnableCell(i, "EditReadOnly", false);
                            }

                            // For visible rows, a sum column gets an editable SumOrder and a
                            // locked SumType. A non-sum column gets a locked SumOrder and a
                            // SumType that is editable only when FieldType is decimal. For
                            // example, a visible decimal field that is not summed can pick a sum
                            // type but not an order.
                            if (Convert.ToBoolean(dt.Rows[i]["Visible"]))
                            {
                                //自由项名称和可为空,禁止编辑
                                if (dt.Rows[i]["Name"].ToString().ToLower().IndexOf("freeitem") != -1)
                                {
                                    myGrid.setEnableCell(i, "Title", false);
                                    myGrid.setEnableCell(i, "AllowNull", false);
                                    myGrid.setEnableCell(i, "EditReadOnly", false);
                                }
                                if (dt.Rows[i]["FieldType"].ToString().ToLower() != "decimal")
                                    myGrid.setCellEnable(i, "SumType", false);

                                if (Convert.ToBoolean(dt.Rows[i]["IsSumColumn"]))
                                {
                                    myGrid.setCellEnable(i, "SumOrder", true);
                                    myGrid.setCellEnable(i, "SumType", false);
                                }
                                else
                                {
                                    myGrid.setCellEnable(i, "SumOrder", false);
                                    if (dt.Rows[i]["FieldType"].ToString().ToLower() == "decimal")
                                        myGrid.setEnableCell(i, "SumType", true);
                                    else
                                        myGrid.setEnableCell(i, "SumType", false);
                                }
                            }
                            else
                            {
                                // Hidden rows cannot be summed, so all three sum cells are locked.
                                myGrid.setCellEnable(i, "IsSumColumn", false);
                                myGrid.setCellEnable(i, "SumOrder", false);
                                myGrid.setCellEnable(i, "SumType", false);
                            }
                        }
                        //为单据界面添加初始化java脚本
                        strLoadJavaScript += "ColumnSetInit('" + myGrid.ClientID + "');";
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化机制凭证设置
        /// </summary>
        private void SetGLDocOptionSetting()
        {
            //如果是GLDoc则显示机制凭证设置div,但是保存的时候又得设置一下传入的VoucherName
            //避免“在新标签页中打开栏目设置”时，保存参数不能辨别当前单据是什么是GLDoc还是GLReferenceDoc
            if (strVoucherName.CompareTo("GLDoc") == 0)
            {
                // Only GLDoc shows the option span and hides the dock-style checkbox and label.
                // Every other voucher returns here without reading any table settings.
                isGLDocClassDiv.Visible = true;
                this.ckDockStyle.Visible = false;
                this.lbDockStyle.Visible = false;
            }
            else
            {
                isGLDocClassDiv.Visible = false;
                return;
            }

            foreach (TableInfo mytables in voucherInfo.Tables)
            {
                if (!String.IsNullOrEmpty(mytables.ParentTable))
                {
                    // The first table with a ParentTable supplies the dock setting.
                    // ChildGridAncherType 3 checks the box, while any other value or no value
                    // unchecks it. Int16.Parse is used, so a stored value must be a whole number.
                    object objType = mytables.GetDynamicFieldValue("ChildGridAncherType");
                    if (objType == null)
                    {
                        this.ckDockStyle.Checked = false;
                    }
                    else
                    {
                        //设定默认的checkbox属性
                        this.ckDockStyle.Checked = (Int16.Parse(objType.ToString()) == 3) ? true : false;
                    }
                    // The checkbox value is "0" when checked and "1" otherwise, and the hidden
                    // field copies it. SaveGLDocOptionSetting turns "0" back into anchor type 3
                    // and anything else into 4, so checked corresponds to 3 in both directions.
                    this.ckDockStyle.Value = this.ckDockStyle.Checked ? "0" : "1";
                    this.hfckDockStyle.Value = this.ckDockStyle.Value;

                    this.hfckDockStyle.Attributes.Add("tabName", mytables.Name);
                    break;
                }
            }

            foreach (TableInfo mytables in voucherInfo.Tables)
            {
                if (string.Compare("Entrys", mytables.Name, true) == 0)
                {
                    foreach (TableColumnInfo cols in mytables.Columns)
                    {
                        //AmountCr 借方金额 AmountDr贷方金额
                        if (((string.Compare("AmountCr", cols.FieldName, true) == 0)) || (string.Compare("AmountDr", cols.FieldName, true) == 0))
                        {
                            // In the Entrys table, the first AmountCr or AmountDr column decides
                            // the amount-line box. "true" in any case checks it, any other text
                            // unchecks it, and no value keeps the unchecked default.
                            object obj = cols.GetDynamicFieldValue("ShowAmountLine");

                            if (obj != null)
                            {
                                //obj不为"空"的时候，有2种情况，需要细分
                                if (obj.ToString() == "false")
                                    this.ckLineDisplay.Checked = false;
                                else
                                    this.ckLineDisplay.Checked = (string.Compare("true", obj.ToString(), true) == 0) ? true : false;
                            }

                            // As with docking, "0" means checked. The save path turns "0" into
                            // ShowAmountLine "True".
                            this.ckLineDisplay.Value = this.ckLineDisplay.Checked ? "0" : "1";
                            this.hfckLineDisplay.Value = this.ckLineDisplay.Value;

                            this.hfckLineDisplay.Attributes.Add("tabName", mytables.Name);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存机制科目分录行排序方式设置数据
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <param name="extendParas">额外的参数如：停靠方式,机制凭证界面上借方金额与贷方金额后显示斜线</param>
        /// <returns></returns>
        [AjaxMethod]
        public bool SaveGLDocOptionSetting(string voucherName, string extendParas)
        {
            // Ajax entry point. It reloads the voucher by name, using the session menu code when
            // present, instead of using the page's voucherInfo.
            strVoucherName = voucherName;
            string strFont = string.Empty;
            int rowHeigh = -1;
            if (TPContext.Current.Session["MenuCode"] != null && TPContext.Current.Session["MenuCode"].ToString() != string.Empty)
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, TPContext.Current.Session["MenuCode"].ToString());
            }
            else
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            }

            // Vouchers other than GLDoc, GLReferenceDoc and GLTempDoc return true without saving
            // anything.
            if (strVoucherName.CompareTo("GLDoc") != 0
                && strVoucherName.CompareTo("GLReferenceDoc") != 0
                && strVoucherName.CompareTo("GLTempDoc") != 0)
            {
                return true;
            }

            if (strVoucherName.CompareTo("GLDoc") == 0
                || strVoucherName.CompareTo("GLReferenceDoc") == 0
                || strVoucherName.CompareTo("GLTempDoc") == 0)
            {
                // extendParas must have at least three comma-separated parts: the dock value after
                // the first ':', the line value after the first ':', and an optional
                // "font;rowHeight" pair. For "d:0,l:1,14;36" this gives DockStyle "0", LineDisplay
                // "1", font "14" and row height 36. A part without ':' is used whole.
                string[] arrExtendParas = extendParas.Split(new char[] { ',' });
                this.DockStyle = arrExtendParas[0].Substring(arrExtendParas[0].IndexOf(':') + 1);
                this.LineDisplay = arrExtendParas[1].Substring(arrExtendParas[1].IndexOf(':') + 1);

                if (arrExtendParas[2] + string.Empty != string.Empty)
                {
                    //提取出单据的字体（大，中，小）
                    strFont = arrExtendParas[2].Split(new char[] { ';' })[0];
                    // rowHeigh stays -1 when the third part is empty. That skips the font update
                    // below and selects the default column width later.
                    rowHeigh = Convert.ToInt32(arrExtendParas[2].Split(new char[] { ';' })[1]);
                }
            }   

            // Tables are walked in order. The first table with a ParentTable receives the anchor
            // type and ends the loop, so font settings reach only the Entrys or Entrys_Sum tables
            // that come before it.
            foreach (TableInfo mytables in voucherInfo.Tables)
            {
                if (!String.IsNullOrEmpty(mytables.ParentTable))
                {
                    if (this.DockStyle == "0")
                        mytables.SetDynamicFieldValue("ChildGridAncherType", "3");
                    else
                        mytables.SetDynamicFieldValue("ChildGridAncherType", "4");

                    // Dynamic properties are serialized into DynPropertyString before the service
                    // writes that single field for the table.
                    mytables.SaveDynPropertyToField("DynPropertyString");
                    vouDesService.UpdateVoucherTableInfo(mytables.ID.ToString(), "DynPropertyString", mytables.DynPropertyString);
                    break;
                }
                else if (strFont + string.Empty != string.Empty && rowHeigh > -1)
                {
                    if (string.Compare("Entrys", mytables.Name, true) == 0 || string.Compare("Entrys_Sum", mytables.Name, true) == 0)
                    {
                        // Row height and the detail, header and total-row fonts all come from the
                        // one font and height pair.
                        mytables.SetDynamicFieldValue("RowHeightString", rowHeigh);
                        mytables.SetDynamicFieldValue("DetailFont", strFont);
                        mytables.SetDynamicFieldValue("HeaderFont", strFont);
                        mytables.SetDynamicFieldValue("TotalRowFont",strFont);
                        
                        mytables.SaveDynPropertyToField("DynPropertyString");
                        vouDesService.UpdateVoucherTableInfo(mytables.ID.ToString(), "DynPropertyString", mytables.DynPropertyString);
                    }
                }
            }

            foreach (TableInfo mytables in voucherInfo.Tables)
            {
                if (string.Compare("Entrys", mytables.Name, true) == 0)
                {
                    foreach (TableColumnInfo cols in mytables.Columns)
                    {
                        //AmountCr 借方金额 AmountDr 贷方金额
                        if (((string.Compare("AmountCr", cols.FieldName, true) == 0)) || (string.Compare("AmountDr", cols.FieldName, true) == 0))
                        {
                            // Each AmountCr and AmountDr column in Entrys gets ShowAmountLine
                            // "True" for line value "0" and "False" for any other value.
                            if (this.LineDisplay == "0")
                                cols.SetDynamicFieldValue("ShowAmountLine", "True");
                            else
                                cols.SetDynamicFieldValue("ShowAmountLine", "False");

                            cols.SaveDynPropertyToField("DynPropertyString");

                            // Column width follows row height: 36 gives 272, 48 gives 350 and 30
                            // gives 246. Any other value, including -1 when no font pair was sent,
                            // gives 272.
                            if (rowHeigh == 36)
                            {
                                cols.Width = 272;
                            }
                            else if (rowHeigh == 48)
                            {
                                cols.Width = 350;
                            }
                            else if (rowHeigh == 30)
                            {
                                cols.Width = 246;
                            }
                            else
                            {
                                cols.Width = 272;
                            }

                            // Width and DynPropertyString are written as two separate column
                            // updates.
                            vouDesService.UpdateTableColumnInfo(cols.ID.ToString(), "Width", cols.Width);
                            vouDesService.UpdateTableColumnInfo(cols.ID.ToString(), "DynPropertyString", cols.DynPropertyString);
                        }
                    }
                }
            }



            // ResetVoucher is called by voucher name once every update has been sent.
            VoucherHelper.ResetVoucher(voucherInfo.Name);
            return true;
        }

        /// <summary>
        /// 保存栏目设置数据
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <param name="dic">界面设置属性的字典键值对(键分别为"isVoucherTitleDiv"、"isVoucherFont"、"isRowHeightDiv")</param>
        [AjaxMethod]
        public void SaveVoucherOptionSetting(string voucherName, Dictionary<Object, Object> dic)
        {
            // Ajax entry point for the title, font and row-height options. It reloads the voucher
            // itself, using the session menu code when present.
            strVoucherName = voucherName;
            if (TPContext.Current.Session["MenuCode"] != null && TPContext.Current.Session["MenuCode"].ToString() != string.Empty)
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, TPContext.Current.Session["MenuCode"].ToString());
            }
            else
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            }

            // The keys are read from a clone, so removing entries inside the loop does not affect
            // the list being enumerated. Every key containing "refselectfields" (case-sensitive)
            // is dropped.
            foreach (string each in (System.Collections.ArrayList)voucherInfo.DynamicPropertyKeys.Clone())
            {
                if (each.Contains("refselectfields"))
                {
                    voucherInfo.RemoveDynamicFieldValue(each);
                }
            }

            if (dic.ContainsKey("isVoucherTitleDiv"))
            {
                // Only the exact text "True" turns the title on, by copying TitleInfo into
                // VoucherTitle. Any other value removes VoucherTitle. A missing key leaves the
                // stored setting unchanged.
                if (dic["isVoucherTitleDiv"].ToString() == "True")
                {
                    object temp = voucherInfo.GetDynamicFieldValue("TitleInfo");
                    voucherInfo.SetDynamicFieldValue("VoucherTitle", temp);
                    voucherInfo.SaveDynPropertyToField("DynPropertyString");
                }
                else
                {
                    voucherInfo.RemoveDynamicFieldValue("VoucherTitle");
                    voucherInfo.SaveDynPropertyToField("DynPropertyString");
                }
            }

            if (dic.ContainsKey("isVoucherFont"))
            {
                // A non-empty font sets VoucherHeadFont, and an empty one removes it.
                if (!string.IsNullOrEmpty(dic["isVoucherFont"].ToString()))
                {
                    voucherInfo.SetDynamicFieldValue("VoucherHeadFont", dic["isVoucherFont"]);
                    voucherInfo.SaveDynPropertyToField("DynPropertyString");
                }
                else
                {
                    voucherInfo.RemoveDynamicFieldValue("VoucherHeadFont");
                    voucherInfo.SaveDynPropertyToField("DynPropertyString");
                }
            }
            
            // The voucher row is written only when one of its own settings was sent.
            if (dic.ContainsKey("isVoucherTitleDiv") || dic.ContainsKey("isVoucherFont"))
                vouDesService.UpdateVoucherInfo(voucherInfo.ID.ToString(), "DynPropertyString", voucherInfo.DynPropertyString);

            // Each table gets the same font in HeaderFont, DetailFont and TotalRowFont, and the
            // row height in RowHeightString. Empty values remove those properties, and a table is
            // written only when a font or row-height key was sent.
            foreach (TableInfo mytables in voucherInfo.Tables)
            {
                if (dic.ContainsKey("isVoucherFont"))
                {
                    if (!string.IsNullOrEmpty(dic["isVoucherFont"].ToString()))
                    {
                        mytables.SetDynamicFieldValue("HeaderFont", dic["isVoucherFont"]);
                        mytables.SetDynamicFieldValue("DetailFont", dic["isVoucherFont"]);
                        mytables.SetDynamicFieldValue("TotalRowFont", dic["isVoucherFont"]);
                        mytables.SaveDynPropertyToField("DynPropertyString");
                    }
                    else
                    {
                        mytables.RemoveDynamicFieldValue("HeaderFont");
                        mytables.RemoveDynamicFieldValue("DetailFont");
                        mytables.RemoveDynamicFieldValue("TotalRowFont");
                        mytables.SaveDynPropertyToField("DynPropertyString");
                    }
                }

                if (dic.ContainsKey("isRowHeightDiv"))
                {
                    if (!string.IsNullOrEmpty(dic["isRowHeightDiv"].ToString()))
                    {
                        mytables.SetDynamicFieldValue("RowHeightString", dic["isRowHeightDiv"]);
                        mytables.SaveDynPropertyToField("DynPropertyString");
                    }
                    else
                    {
                        mytables.RemoveDynamicFieldValue("RowHeightString");
                        mytables.SaveDynPropertyToField("DynPropertyString");
                    }
                }

                if (dic.ContainsKey("isVoucherFont") || dic.ContainsKey("isRowHeightDiv"))
                    vouDesService.UpdateVoucherTableInfo(mytables.ID.ToString(), "DynPropertyString", mytables.DynPropertyString);
            }

            VoucherHelper.ResetVoucher(voucherInfo.Name);
        }

        /// <summary>
        /// 表体变化后更新汇总表格数据
        /// </summary>
        /// <param name="dtList">需要更新数据的表体列表</param>
        private void SynDetailTableInfoToSumTable(List<SyncInfoTable> dtList)
        {
            // Splits the posted tables into three groups: sum tables, detail tables of type Table,
            // and the rest. The rest are bound at once, while each detail table first pushes its
            // Visible values onto its sum table.
            List<SyncInfoTable> detailDtList = new List<SyncInfoTable>();
            List<SyncInfoTable> sumDtList = new List<SyncInfoTable>();

            foreach (SyncInfoTable dt in dtList)
            {
                if (dt.isSumDetail == true)//汇总表格用于处理汇总列
                {
                    sumDtList.Add(dt);
                    continue;
                }
                else if (dt.tableType == "Table")//表体详细表格
                {
                    detailDtList.Add(dt);
                    continue;
                }
                else//其他的表格表头、弹出表等，直接保存
                {
                    SetGridDataSource(dt.name, dt.dtInfo);
                    continue;
                }
            }


            foreach (SyncInfoTable detailTableInfo in detailDtList)
            {
                SyncInfoTable sumTable = GetRelateSumTable(detailTableInfo, sumDtList);

                //有对应的合计子表时
                if (sumTable != null)
                {
                    // Sum rows are matched to detail rows by Name. The Select filter doubles
                    // single quotes, so the name O'Neil becomes Name = 'O''Neil'. Rows with no
                    // match, or with the same Visible value, are left as they are.
                    for (int i = 0; i < sumTable.dtInfo.Rows.Count; ++i)
                    {
                        DataRow sumRow = sumTable.dtInfo.Rows[i];

                        //在表体详细中找到同名的那一行数据
                        DataRow[] detailRow = detailTableInfo.dtInfo.Select("Name = '" + sumRow["Name"].ToString().Replace("'", "''") + "'");
                        if (detailRow.Length == 0 || sumRow["Visible"].ToString() == detailRow[0]["Visible"].ToString())
                            continue;
                        else
                            sumRow["Visible"] = detailRow[0]["Visible"];
                    }
                    // The sum table is bound before its detail table. Detail tables without a sum
                    // table are bound alone.
                    SetGridDataSource(sumTable.name, sumTable.dtInfo);
                }

                SetGridDataSource(detailTableInfo.name, detailTableInfo.dtInfo);
            }
        }

        /// <summary>
        /// 查找对应表体详细的合计子表
        /// </summary>
        /// <param name="dtDetail"></param>
        /// <param name="dtSumList"></param>
        /// <returns></returns>
        private SyncInfoTable GetRelateSumTable(SyncInfoTable dtDetail, List<SyncInfoTable> dtSumList)
        {
            // Returns the first sum table whose sumFrom equals the detail table's name, or null
            // when there is none.
            foreach (SyncInfoTable dtSum in dtSumList)
            {
                if (dtSum.sumFrom == dtDetail.name)
                    return dtSum;
            }

            return null;
        }

        /// <summary>
        /// 隐藏汇总数据标签页
        /// </summary>
        /// <param name="vinfo">VoucherInfo</param>
        private void HiddeSumTabPage(VoucherInfo vinfo)
        {
            //校验需要显示合计选项卡
            foreach (TableInfo tableInfo in vinfo.Tables)
            {
                // A sum table stays visible only when at least one of its columns is both a sum
                // column and visible. Otherwise it is hidden.
                if (tableInfo.IsSumDetail == false)
                    continue;

                bool isSum = false;
                foreach (TableColumnInfo column in tableInfo.Columns)
                {
                    if (column.IsSumColumn && column.Visible == true)
                    {
                        isSum = true;
                        break;
                    }
                }

                // 需要显示合计表
                if (isSum)
                {
                    tableInfo.Visible = true;
                }
                else
                {
                    //需要限制汇总数据标签页
                    tableInfo.Visible = false;
                }
            }
        }

        /// <summary>
        /// 设置汇总表格默认展示列(去除默认为非汇总列的展示)
        /// </summary>
        /// <param name="vinfo">VoucherInfo</param>
        private void SetSumTabPageDispalyColumn(VoucherInfo vinfo)
        {
            // Only columns shown to users and marked user-definable are changed. A column with
            // IsSumColumn or a non-empty SumType becomes visible, and every other such column
            // becomes hidden.
            foreach (TableInfo tableInfo in vinfo.Tables)
            {
                if (tableInfo.IsSumDetail == false)
                    continue;

                foreach (TableColumnInfo column in tableInfo.Columns)
                {
                    if (column.ShowSysField && column.AllowUserDef == true)
                    {
                        //需要汇总列
                        if (column.IsSumColumn || string.IsNullOrEmpty(column.SumType) == false)
                        {
                            if (!column.Visible)//默认显示 1.用户没"调整字段"时，按默认来分析；
                                column.Visible = true;
                        }
                        else //取消不需要显示的列 2.用户选择"调整字段"便以用户选择的为准了
                        {
                            if (column.Visible)//默认不显示
                                column.Visible = false;
                        }
                        
                    }
                }
            }
        }


        /// <summary>
        /// 得到LabelControl状态
        /// </summary>
        /// <param name="vinfo"></param>
        /// <param name="dr"></param>
        /// <param name="hidCtlIndexs"></param>
        /// <returns></returns>
        public LabelControlInfo getLabelControlInfo(VoucherInfo vinfo, DataRow dr, IList<int> hidCtlIndexs)
        {
            // Finds the label control whose ID text equals the row's ID, ignoring case. An
            // exception during the comparison skips that control, and null is returned when none
            // matches.
            LabelControlInfo thisLC = null;
            foreach (LabelControlInfo l in vinfo.LabelControls)
            {
                try
                {
                    if (dr["ID"].ToString().Equals(l.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        thisLC = l;
                        break;
                    }
                }
                catch
                {
                    ;
                }
            }

            if (thisLC == null)
                return null;

            // CtlIndex is taken from the row unchanged and added to hidCtlIndexs. The row needs
            // non-null CtlIndex, Visible, AllowNull, Top, Left, TabIndex and RecordValue values,
            // or Convert throws.
            int newindex = Convert.ToInt32(dr["CtlIndex"]);
            thisLC.CtlIndex = newindex;
            hidCtlIndexs.Add(thisLC.CtlIndex);
            thisLC.Name = dr["Name"].ToString();
            thisLC.Visible = Convert.ToBoolean(dr["Visible"]);
            // The old title is compared before it is replaced, so a change queues an
            // UpdateTitleInfo whose DTOProp comes from OverrideDtoProp. The save methods later
            // send every queued title change.
            if (thisLC.Title != dr["Title"].ToString())
            {
                UpdateTitleInfo u = new UpdateTitleInfo();
                u.VoucherName = this.voucherInfo.Name;
                u.DtoName = this.voucherInfo.DtoName;
                u.Title = dr["Title"].ToString();
                u.DTOProp = OverrideDtoProp(thisLC);

                lstUpdateTitle.Add(u);
            }
            thisLC.Title = dr["Title"].ToString();
            // AllowNone is the inverse of the row's AllowNull box.
            thisLC.AllowNone = !Convert.ToBoolean(dr["AllowNull"]);
            thisLC.Top = Convert.ToInt32(dr["Top"]);
            thisLC.Left = Convert.ToInt32(dr["Left"]);
            thisLC.TabIndex = Convert.ToInt32(dr["TabIndex"]);
            thisLC.RecordValue = Convert.ToBoolean(dr["RecordValue"]);

            return thisLC;
        }

        /// <summary>
        /// Returns the first index at or after newIndex that is not in hidCtlIndexs, found by
        /// recursion. With {3, 4} taken, 3 yields 5.
        /// </summary>
        private int getCurControlIndex(IList<int> hidCtlIndexs, int newIndex)
        {
            if (hidCtlIndexs.Contains(newIndex))
                return getCurControlIndex(hidCtlIndexs, newIndex + 1);
            else
                return newIndex;
        }

        /// <summary>
        /// Builds the property path used for title updates. A FieldName containing "userdef" after
        /// its first character keeps FieldName. It is prefixed with RefLinkField and a dot when
        /// Name has '_' at position 2 or later and RefLinkField is set. Any other field uses
        /// DtoProp. Example: FieldName "priuserdef1", Name "ab_c" and RefLinkField "Ref" give
        /// "Ref.priuserdef1".
        /// </summary>
        string OverrideDtoProp(LabelControlInfo lcinfo)
        {
            //  一但控件定义了ALLOWUSERDEF属性为false，那么这些控件的栏目设置界面不用重置DTO字段,VoucherInfoBuilder中的dtoProp就是正确的了
            string ret = lcinfo.FieldName;
            if (ret.IndexOf("userdef") > 0)
            {
                if (lcinfo.Name.IndexOf("_") > 1)
                {
                    if (lcinfo.RefLinkField != null && lcinfo.RefLinkField != string.Empty)
                    {
                        ret = lcinfo.RefLinkField + "." + ret;
                    }
                }
            }
            else
                ret = lcinfo.DtoProp;

            return ret;
        }

        /// <summary>
        /// Column version, for a FieldName with "userdef" past its start. If Name has '_' at
        /// position 2 or later, RefLinkField, the table's ParentFieldName and, for PopupChildTable,
        /// its ParentTable are prefixed in that order. Otherwise the same table prefixes apply and
        /// the result becomes FieldName, a comma and the path. Example: FieldName "detuserdef1",
        /// Name "col", ParentFieldName "Lines" and type Table give "detuserdef1,Lines.detuserdef1".
        /// Other fields use DtoProp.
        /// </summary>
        string OverrideDtoProp(TableColumnInfo tc)
        {

            //  一但控件定义了ALLOWUSERDEF属性为false，那么这些控件的栏目设置界面不用重置DTO字段,VoucherInfoBuilder中的dtoProp就是正确的了
            string ret = tc.FieldName;
            if (ret.IndexOf("userdef") > 0)
            {
                if (tc.Name.IndexOf("_") > 1)
                {
                    if (tc.RefLinkField != null && tc.RefLinkField != string.Empty)
                    {
                        ret = tc.RefLinkField + "." + ret;
                    }
                    if (tc.Table != null)
                    {
                        if (tc.Table.ParentFieldName != string.Empty)
                        {
                            ret = tc.Table.ParentFieldName + "." + ret;
                        }
                        //表体，，，特别处理 （关于 业务员的币种问题）
                        if (tc.Table.TableType == "PopupChildTable")
                        {
                            ret = tc.Table.ParentTable + "." + ret;
                        }
                    }
                }
                else
                {
                    if (tc.Table != null)
                    {
                        if (tc.Table.ParentFieldName != string.Empty)
                        {
                            ret = tc.Table.ParentFieldName + "." + ret;
                        }
                        //表体，，，特别处理 （关于 业务员的币种问题）
                        if (tc.Table.TableType == "PopupChildTable")
                        {
                            ret = tc.Table.ParentTable + "." + ret;
                        }
                    }
                    ret = tc.FieldName + "," + ret;

                }

            }
            else
                ret = tc.DtoProp;

            return ret;
        }

        /// <summary>
        /// 得到单据状态
        /// </summary>
        /// <param name="vinfo"></param>
        /// <returns></returns>
        public VoucherInfo getVoucherInfo(VoucherInfo vinfo)
        {
            // Copies every bound grid's rows back onto vinfo. Tab grids update label controls
            // through getLabelControlInfo, and table grids update the table whose Name equals the
            // grid ID. Grids without a DataSource are skipped, and vinfo is changed in place and
            // returned.
            foreach (PageView pv in this.MultiPage1.PageViews)
            {
                Control con = pv.Controls[0];
                if (con is TongGrid)
                {
                    TongGrid myGrid = (TongGrid)con;
                    DataTable dt = (DataTable)myGrid.DataSource;
                    if (dt != null)
                    {
                        //有字段栏目表情况
                        if (myGrid.Attributes["Type"] == "TabInfo")
                        {
                            // hidCtlIndexs starts with the indexes of controls on this tab that
                            // users may not see or define. A control that is both hidden and not
                            // user-definable is added twice.
                            IList<int> hidCtlIndexs = new List<int>();

                            foreach (LabelControlInfo cols in vinfo.LabelControls)
                            {
                                //判断标签页中包含了这个表格才对
                                if (cols.TabPageName != myGrid.Attributes["TabPageName"])
                                    continue;

                                //把不允许显示在栏目中的删除
                                if (!cols.ShowSysField)
                                {
                                    hidCtlIndexs.Add(cols.CtlIndex);
                                }

                                //把不允许扩展字段允许设置在栏目中的删除
                                if (!cols.AllowUserDef)
                                {
                                    hidCtlIndexs.Add(cols.CtlIndex);
                                }
                            }

                            //设置卡片单据选中的状态
                            foreach (DataRow dr in dt.Rows)
                            {
                                getLabelControlInfo(vinfo, dr, hidCtlIndexs);
                            }
                        }
                        else
                        {
                            TableInfo thisTable = null;
                            foreach (TableInfo tb in vinfo.Tables)
                            {
                                if (tb.Name == myGrid.ID)
                                {
                                    thisTable = tb;
                                    break;
                                }
                            }

                            if (thisTable != null)
                            {
                                IList<int> hidColumns = new List<int>();

                                foreach (TableColumnInfo tbcol in thisTable.Columns)
                                {
                                    //把不允许显示在栏目中的删除
                                    if (!tbcol.ShowSysField)
                                    {
                                        hidColumns.Add(tbcol.ColIndex);
                                    }

                                    //把不允许扩展字段允许设置在栏目中的删除
                                    if (!tbcol.AllowUserDef)
                                    {
                                        hidColumns.Add(tbcol.ColIndex);
                                    }
                                }

                                //访问表格状态
                                foreach (DataRow dr in dt.Rows)
                                {
                                    //判断表格里包含了这个表格字段
                                    //表格调整页面只处理了当前页面控件
                                    TableColumnInfo thisTC = null;
                                    foreach (TableColumnInfo tc in thisTable.Columns)
                                    {
                                        if (dr["ID"].ToString().Equals(tc.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            thisTC = tc;
                                            break;
                                        }
                                    }
                                    if (thisTC != null)
                                    {
                                        int newindex = Convert.ToInt32(dr["CtlIndex"]);
                                        // The column index is moved past any index already taken,
                                        // which SaveVoucherTableMetaData does not do. With {2}
                                        // taken, a row with CtlIndex 2 becomes 3, and 3 is then
                                        // taken too.
                                        thisTC.ColIndex = getCurControlIndex(hidColumns, newindex);
                                        hidColumns.Add(thisTC.ColIndex);
                                        thisTC.Name = dr["Name"].ToString();
                                        thisTC.Visible = Convert.ToBoolean(dr["Visible"]);

                                        //当AllowNull=""时，不做更新
                                        if (dr["AllowNull"] == DBNull.Value)
                                        {
                                            // An empty AllowNull cell sets AllowNull to false.
                                            // Otherwise the box value is inverted.
                                            thisTC.AllowNull = false;
                                        }
                                        else
                                        {
                                            thisTC.AllowNull = !Convert.ToBoolean(dr["AllowNull"]);
                                        }

                                        // On sum-detail tables a title change is applied but not
                                        // queued.
                                        if (thisTC.Title != dr["Title"].ToString() && !thisTable.IsSumDetail)
                                        {
                                            UpdateTitleInfo u2 = new UpdateTitleInfo();
                                            u2.VoucherName = this.voucherInfo.Name;
                                            u2.DtoName = this.voucherInfo.DtoName;
                                            u2.Title = dr["Title"].ToString();
                                           
                                            u2.DTOProp = OverrideDtoProp(thisTC);

                                            lstUpdateTitle.Add(u2);
                                        }

                                        thisTC.Title = dr["Title"].ToString();

                                        //动态属性
                                        thisTC.IsSumColumn = Convert.ToBoolean(dr["IsSumColumn"]);

                                        // Display texts are turned back into stored codes through
                                        // the static map indexers.
                                        thisTC.SumOrder = collSumOrder[dr["SumOrder"] + string.Empty];
                                        thisTC.SumType = collSumType[dr["SumType"] + string.Empty];
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return vinfo;
        }

        //脚本
        private string getScript()
        {
            // Emits GridNames as a quoted comma list of grid client IDs, or an empty string when
            // there are none. With client IDs X and Y, the script starts GridNames='X,Y';. Grids
            // is filled by SetControls, which runs before this method.
            string script = "GridNames=";
            if (Grids != null)
            {
                if (Grids.Count > 0)
                {
                    script += "'";
                    foreach (TongGrid g in Grids)
                    {
                        script += g.ClientID + ",";
                    }

                    // Remove drops the trailing comma left by the loop before the closing quote is
                    // added.
                    script = script.Remove(script.Length - 1) + "';";
                }
                else
                {
                    script += "'';";
                }
            }
            else
            {
                script += "'';";
            }

            script += " function prepareGridData(){ ";
            foreach (TongGrid g in Grids)
            {
                if (g.ID + string.Empty != string.Empty)
                {
                    // prepareGridData finds each element by server ID plus "_div", not by client
                    // ID, and calls its prepareData. Grids with an empty ID are skipped.
                    script += "var " + g.ID + " =document.getElementById('" + g.ID + "_div');";
                    script += g.ID + ".prepareData(); ";
                }
            }
            script += "}";

            // The title is JavaScript-encoded before it goes inside single quotes, so quotes in
            // the title do not end the string.
            script += " var strVoucherTitle =" + "'" + System.Web.HttpUtility.JavaScriptStringEncode(strVoucherTitle) + "'";
            return script;
        }

        public string SetRootBySession
        {
            get
            {
                if (TPContext.Current.Session["Skin"] != null)
                {
                    return TPContext.Current.Session["Skin"].ToString();
                }
                return "";
            }
        }

        [AjaxMethod]
        public DataTable GetVoucherMetaData(string voucherName, string tabName, string tabType)
        {
            // Ajax entry point that returns one settings table. "TabInfo" reads a header tab and
            // "TableInfo" reads a table. Any other type returns null, which PreDealDataTable
            // passes through.
            DataTable dt = null;
            strVoucherName = voucherName;
            if (tabType == "TabInfo")
            {
                dt = GetVoucherTabMetaData(voucherName, tabName);
            }
            else if (tabType == "TableInfo")
            {
                dt = GetVoucherTableMetaData(voucherName, tabName);
            }

            dt = PreDealDataTable(dt); //对DataTable类型数据进行预处理

            return dt;
        }

        [AjaxMethod]
        public List<DataTable> GetVoucherMetaDataList(string voucherName, string tabNameList, string tabTypeList)
        {
            List<DataTable> dtList = new List<DataTable>();
            // Names and types are paired by index, so tabTypeList needs at least as many parts as
            // tabNameList. Empty names are skipped, and the results keep the order of the
            // remaining names.
            string[] tabNameArray = tabNameList.Split(',');
            string[] tabTypeArray = tabTypeList.Split(',');

            for (int i = 0; i < tabNameArray.Length; ++i)
            {
                if (string.IsNullOrEmpty(tabNameArray[i]))
                    continue;

                DataTable dt = GetVoucherMetaData(voucherName, tabNameArray[i], tabTypeArray[i]);
                dtList.Add(dt);
            }
            return dtList;
        }

        /// <summary>
        /// 根据行号排序后转换字段数据显示  合计类型数据转换 及 合计顺序数据处理
        /// </summary>
        /// <param name="dt"></param>
        private DataTable PreDealDataTable(DataTable dt)
        {
            if (dt != null)
            {
                // The sort applies to DefaultView only, and the loop below walks Rows in their
                // original order. Sum codes become display texts, which the save path turns back
                // into codes.
                dt.DefaultView.Sort = "CtlIndex"; //按行号升序排序
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    dt.Rows[i]["SumOrder"] = collSumOrder.GetTextByValue(dt.Rows[i]["SumOrder"] + string.Empty);
                    dt.Rows[i]["SumType"] = collSumType.GetTextByValue(dt.Rows[i]["SumType"] + string.Empty);
                }
            }

            return dt;
        }

        #region VoucherInfo表头表格栏目设置方式数据获取
        /// <summary>
        ///  表头栏目设置数据处理程序
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="tabName"></param>
        /// <returns></returns>
        private DataTable GetVoucherTabMetaData(string voucherName, string tabName)
        {
            // Reloads voucherInfo, replacing the field, and builds one row per label control on
            // the named tab that users may see and define.
            if (TPContext.Current.Session["MenuCode"] != null && TPContext.Current.Session["MenuCode"].ToString() != string.Empty)
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, TPContext.Current.Session["MenuCode"].ToString());
            }
            else
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            }
            DataTable dt = newDataTable();
            dt.Clear();

            foreach (TabInfo tabInfo in voucherInfo.Tabs)
            {
                if (tabInfo.Name != tabName)
                    continue;

                foreach (LabelControlInfo labelControlInfo in voucherInfo.LabelControls)
                {
                    if (labelControlInfo.TabPageName != tabInfo.Name)
                        continue;

                    //处理代码
                    if (!labelControlInfo.ShowSysField) //系统不允许显示的属性列隐藏
                        continue;
                    if (!labelControlInfo.AllowUserDef) //不允许用户自定义的不显示
                        continue;

                    // Each permission read that throws counts as false, except ShowDownloadMode,
                    // which defaults to true.
                    bool visible = false;
                    try
                    {
                        visible = labelControlInfo.getAllowDefineProp("Visible");
                    }
                    catch
                    {
                        visible = false;
                    }

                    bool allowNoll = false;
                    try
                    {
                        allowNoll = labelControlInfo.getAllowDefineProp("AllowNone");
                    }
                    catch
                    {
                        allowNoll = false;
                    }

                    bool readonly_edit = false;
                    try
                    {
                        readonly_edit = labelControlInfo.getAllowDefineProp("EditReadOnly");//设置只读打开编辑
                    }
                    catch
                    {
                        readonly_edit = false;
                    }

                    bool allowrecordValueItem = false;
                    try
                    {
                        // 备注：系统一旦内置了某个属性，就必然会起作用，无论注掉或者还是保留系统定义的xml文件....
                        if (labelControlInfo.SysPropValue.Contains("AllowRecordValue")) // 备注：系统存放所有定义的属性源头是xml文件
                        {
                            // AllowRecordValue is read only when SysPropValue names it. Otherwise
                            // it is false.
                            allowrecordValueItem = labelControlInfo.getAllowDefineProp("AllowRecordValue"); // 设置默认记录上次的录入信息 栏目设置默认记录下次录入列
                        }
                        else
                        {
                            allowrecordValueItem = false;
                        }                        
                    }
                    catch
                    {
                        allowrecordValueItem = false;
                    }

                    // ShowDownloadMode is read only when SysPropValue names it, and it stays true
                    // when it is absent or the read throws.
                    bool showDownloadModeItem = true;
                    try
                    {
                        if (labelControlInfo.SysPropValue.Contains("ShowDownloadMode")) // 备注：系统存放所有定义的属性源头是xml文件
                        {
                            showDownloadModeItem = labelControlInfo.getAllowDefineProp("ShowDownloadMode");
                        }
                    }
                    catch
                    {
                        showDownloadModeItem = true;
                    }

                    // 控制基础档案单据中是否要做档案下发方式的控制
                    if (IsControlVoucherDownload(voucherName))
                    {
                        object objDownloadMode = labelControlInfo.GetDynamicFieldValue("DownloadMode");
                        string downloadModeId = "";
                        string downloadModeName = GetDownloadModeName(objDownloadMode, ref downloadModeId);
                        // Positional rows must follow newDataTable's column order, and the
                        // 30-value form adds the three download columns. CtlIndex fills both index
                        // columns, AllowNone and EditReadOnly are inverted, the sum fields are
                        // false or null, and IsDetailVisible and Status are 0.
                        dt.Rows.Add(labelControlInfo.ID, labelControlInfo.CtlIndex, labelControlInfo.CtlIndex, labelControlInfo.Name, labelControlInfo.OriginalTitle, labelControlInfo.Title, !labelControlInfo.AllowNone, allowNoll, !labelControlInfo.EditReadOnly, readonly_edit, labelControlInfo.Visible, visible, labelControlInfo.AllowUserDef, false, null, null, labelControlInfo.FieldType, labelControlInfo.Top, labelControlInfo.Left, labelControlInfo.TabIndex, 0, 0, labelControlInfo.RecordValue, allowrecordValueItem, String.Empty, false, 0, showDownloadModeItem, downloadModeId, downloadModeName);
                    }
                    else
                    {
                        dt.Rows.Add(labelControlInfo.ID, labelControlInfo.CtlIndex, labelControlInfo.CtlIndex, labelControlInfo.Name, labelControlInfo.OriginalTitle, labelControlInfo.Title, !labelControlInfo.AllowNone, allowNoll, !labelControlInfo.EditReadOnly, readonly_edit, labelControlInfo.Visible, visible, labelControlInfo.AllowUserDef, false, null, null, labelControlInfo.FieldType, labelControlInfo.Top, labelControlInfo.Left, labelControlInfo.TabIndex, 0, 0, labelControlInfo.RecordValue, allowrecordValueItem, String.Empty, false, 0);
                    }
                }
            }
            return dt;
        }

        private string GetDownloadModeName(object enumId, ref string downloadModeId)
        {
            // Resets downloadModeId, and returns an empty name when the ArchivesDownloadMode enum
            // is missing or has no items.
            downloadModeId = "";
            // 取档案下发方式的枚举
            EnumObj eo = CacheInstance.EnumCache.getEnum("ArchivesDownloadMode");
            if (eo == null || eo.Items == null || eo.Items.Count < 1)
                return "";

            // A null enumId falls back to the fixed id "57935". The id is returned through
            // downloadModeId even when no item matches, and the name is then empty.
            string id = enumId == null ? "57935" : enumId.ToString();
            var item = eo.Items.FirstOrDefault(x => x.Id == id);
            string downloadModeName = item == null ? "" : item.Name;
            downloadModeId = id;

            return downloadModeName;
        }

        private Boolean HasColumnGroup(TableInfo tableInfo)
        {
            Boolean result = false;

            if (tableInfo.ColumnGroups.Count > 0)
                result = true;

            return result;
        }

        private void GetChildTableColumnGroupInfoListByParent(TableColumnGroupInfo parent, ref IList<TableColumnGroupInfo> tableColumnGroupInfoList)
        {
            // Walks the group tree depth first. Each child gets its parent's LevelColumn plus one
            // and is listed before its own children, so a root at 0 yields children at 1 and
            // grandchildren at 2. The parent's level must be set first.
            foreach (var tablecolumngroupinfo in parent.ColumnGroups)
            {
                tablecolumngroupinfo.SetDynamicFieldValue("LevelColumn", Convert.ToInt32(parent.GetDynamicFieldValue("LevelColumn")) + 1);

                tableColumnGroupInfoList.Add(tablecolumngroupinfo);
                GetChildTableColumnGroupInfoListByParent(tablecolumngroupinfo, ref tableColumnGroupInfoList);
            }
        }

        private Boolean HasChildColumn(TableColumnGroupInfo parent)
        {
            Boolean result = false;

            // Returns true when any descendant group, at any depth, has a column users may see and
            // define.
            foreach (TableColumnGroupInfo tablecolumngroupinfo in parent.ColumnGroups)
            {
                if (tablecolumngroupinfo.Column != null && tablecolumngroupinfo.Column.ShowSysField && tablecolumngroupinfo.Column.AllowUserDef)
                {
                    result = true;
                    break;
                }

                if (HasChildColumn(tablecolumngroupinfo))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 表体栏目设置数据获取程序（通过VoucherTableColumnInfo）
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <param name="voucherName"></param>
        /// <returns></returns>
        private DataTable GetVoucherTableMetaDataFromVoucherTableColumn(TableInfo tableInfo, string voucherName = "")
        {
            // Builder for tables without column groups. It makes one row per column users may see
            // and define, with ColIndex in both index columns, and sets the position fields to 0.
            // IsDetailVisible comes from GetDetailVisibleForSum, which matches by column Name in
            // the SumFrom table.
            DataTable dt = newDataTable();
            dt.Clear();

            foreach (TableColumnInfo tableColumnInfo in tableInfo.Columns)
            {
                //处理代码
                if (!tableColumnInfo.ShowSysField)
                    continue;
                if (!tableColumnInfo.AllowUserDef)
                    continue;

                bool visible = false;
                try
                {
                    visible = tableColumnInfo.getAllowDefineProp("Visible");
                }
                catch
                {
                    visible = false;
                }

                bool allowNoll = false;
                try
                {
                    allowNoll = tableColumnInfo.getAllowDefineProp("AllowNull");
                }
                catch
                {
                    allowNoll = false;
                }

                bool readonly_edit = false;
                try
                {
                    readonly_edit = tableColumnInfo.getAllowDefineProp("ReadOnly");
                }
                catch
                {
                    readonly_edit = false;
                }

                bool showDownloadModeItem = true;
                try
                {
                    if (tableColumnInfo.SysPropValue.Contains("ShowDownloadMode")) // 备注：系统存放所有定义的属性源头是xml文件
                    {
                        showDownloadModeItem = tableColumnInfo.getAllowDefineProp("ShowDownloadMode");
                    }
                }
                catch
                {
                    showDownloadModeItem = true;
                }

                //如果明确该单据字段和合计子表同名也有问题，这样的前提下需要获取Name同，且TabelID也得一样，否则Name一样可多余出几条相同的数据
                //这样取还是有风险的
                int Visibility = GetDetailVisibleForSum(tableColumnInfo.Name, tableInfo);

                // Download-mode values come from the column's DownloadMode dynamic property,
                // mapped to an id and a name by GetDownloadModeName.
                if (IsControlVoucherDownload(voucherName))
                {
                    object objDownloadMode = tableColumnInfo.GetDynamicFieldValue("DownloadMode");
                    string downloadModeId = "";
                    string downloadModeName = GetDownloadModeName(objDownloadMode, ref downloadModeId);

                    dt.Rows.Add(tableColumnInfo.ID, tableColumnInfo.ColIndex, tableColumnInfo.ColIndex, tableColumnInfo.Name, tableColumnInfo.OriginalTitle, tableColumnInfo.Title, !tableColumnInfo.AllowNull, allowNoll, !tableColumnInfo.ReadOnly, readonly_edit, tableColumnInfo.Visible, visible, tableColumnInfo.AllowUserDef, tableColumnInfo.IsSumColumn, tableColumnInfo.SumOrder, tableColumnInfo.SumType, tableColumnInfo.FieldType, 0, 0, 0, Visibility, 0, false, false, String.Empty, false, 0, showDownloadModeItem, downloadModeId, downloadModeName);
                }
                else
                {
                    dt.Rows.Add(tableColumnInfo.ID, tableColumnInfo.ColIndex, tableColumnInfo.ColIndex, tableColumnInfo.Name, tableColumnInfo.OriginalTitle, tableColumnInfo.Title, !tableColumnInfo.AllowNull, allowNoll, !tableColumnInfo.ReadOnly, readonly_edit, tableColumnInfo.Visible, visible, tableColumnInfo.AllowUserDef, tableColumnInfo.IsSumColumn, tableColumnInfo.SumOrder, tableColumnInfo.SumType, tableColumnInfo.FieldType, 0, 0, 0, Visibility, 0, false, false, String.Empty, false, 0);
                }
            }
            return dt;
        }

        /// <summary>
        /// Column-group builder. Only root groups that hold a column, or have a user-visible column
        /// below them, are expanded. Each root is flattened depth first with LevelColumn set, so
        /// rows come out in tree order.
        /// </summary>
        private DataTable GetVoucherTableMetaDataFromVoucherTableColumnGroup(TableInfo tableInfo)
        {
            DataTable dt = newDataTable();
            dt.Clear();

            foreach (TableColumnGroupInfo tablecolumngroupinfo in tableInfo.ColumnGroups)
            {
                if (tablecolumngroupinfo.Parent != null)
                    continue;

                if (!(tablecolumngroupinfo.Column != null || HasChildColumn(tablecolumngroupinfo)))
                    continue;

                IList<TableColumnGroupInfo> tableColumnGroupInfoList = new List<TableColumnGroupInfo>();
                tablecolumngroupinfo.SetDynamicFieldValue("LevelColumn", 0);
                tableColumnGroupInfoList.Add(tablecolumngroupinfo);
                GetChildTableColumnGroupInfoListByParent(tablecolumngroupinfo, ref tableColumnGroupInfoList);
                foreach (var tablecolumnInfo1 in tableColumnGroupInfoList)
                {
                    Boolean visible = false;
                    Boolean allowNoll = false;
                    Boolean readonly_edit = false;

                    if (tablecolumnInfo1.Column == null)
                    {

                        // A group without its own column becomes a header row. The row holds the
                        // group's ID, its Title in both title columns, HasChild true, ParentColumn
                        // set to ParentGroupID or empty, and its LevelColumn.
                        dt.Rows.Add(tablecolumnInfo1.ID, tablecolumnInfo1.ColIndex, tablecolumnInfo1.ColIndex,
                                                          tablecolumnInfo1.Name, tablecolumnInfo1.Title,
                                                          tablecolumnInfo1.Title, false, false, false, false,
                                                          tablecolumnInfo1.Visible, visible, false, false,
                                                          string.Empty, string.Empty, string.Empty, 0, 0, 0,
                                                          false, 0, false, false, tablecolumnInfo1.ParentGroupID == null ? (object)String.Empty : tablecolumnInfo1.ParentGroupID, true, Convert.ToInt32(tablecolumnInfo1.GetDynamicFieldValue("LevelColumn")));
                    }
                    else
                    {
                        // Column groups whose column users may not see or define produce no row,
                        // while the header rows of groups above them remain.
                        if (!(tablecolumnInfo1.Column.ShowSysField && tablecolumnInfo1.Column.AllowUserDef))
                        {
                            continue;
                        }

                        try
                        {
                            visible = tablecolumnInfo1.Column.getAllowDefineProp("Visible");
                        }
                        catch
                        {
                            visible = false;
                        }

                        
                        try
                        {
                            allowNoll = tablecolumnInfo1.Column.getAllowDefineProp("AllowNull");
                        }
                        catch
                        {
                            allowNoll = false;
                        }

                        try
                        {
                            readonly_edit = tablecolumnInfo1.Column.getAllowDefineProp("ReadOnly");
                        }
                        catch
                        {
                            readonly_edit = false;
                        }

                        int Visibility = GetDetailVisibleForSum(tablecolumnInfo1.Column.Name, tableInfo);

                        // Column rows use the column's ID and ColIndex but put the group's
                        // ColIndex in CtlGroupIndex, which SaveVoucherTableColumnGroupMetaData
                        // reads back. HasChild is false.
                        dt.Rows.Add(tablecolumnInfo1.Column.ID, tablecolumnInfo1.Column.ColIndex,
                                                              tablecolumnInfo1.ColIndex,
                                                              tablecolumnInfo1.Column.Name,
                                                              tablecolumnInfo1.Column.OriginalTitle,
                                                              tablecolumnInfo1.Column.Title,
                                                              !tablecolumnInfo1.Column.AllowNull, allowNoll,
                                                              !tablecolumnInfo1.Column.ReadOnly, readonly_edit,
                                                              tablecolumnInfo1.Column.Visible, visible,
                                                              tablecolumnInfo1.Column.AllowUserDef,
                                                              tablecolumnInfo1.Column.IsSumColumn,
                                                              tablecolumnInfo1.Column.SumOrder,
                                                              tablecolumnInfo1.Column.SumType,
                                                              tablecolumnInfo1.Column.FieldType, 0,
                                                              0, 0, Visibility, 0, false,
                                                              false,
                                                              tablecolumnInfo1.ParentGroupID == null ? (object)String.Empty : tablecolumnInfo1.ParentGroupID, false, Convert.ToInt32(tablecolumnInfo1.GetDynamicFieldValue("LevelColumn")));


                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// 表体栏目设置数据获取程序
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private DataTable GetVoucherTableMetaData(string voucherName, string tableName)
        {

            // Reloads voucherInfo and picks a builder depending on whether the named table has
            // column groups. If several tables share the name, the last one wins. If none has it,
            // an empty table with the full schema is returned.
            if (TPContext.Current.Session["MenuCode"] != null && TPContext.Current.Session["MenuCode"].ToString() != string.Empty)
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, TPContext.Current.Session["MenuCode"].ToString());
            }
            else
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            }
            DataTable dt = newDataTable();
            dt.Clear();

            foreach (TableInfo tableInfo in voucherInfo.Tables)
            {
                if (tableInfo.Name != tableName)
                    continue;

                if (HasColumnGroup(tableInfo))
                    dt = GetVoucherTableMetaDataFromVoucherTableColumnGroup(tableInfo);
                else
                    dt = GetVoucherTableMetaDataFromVoucherTableColumn(tableInfo, voucherName);
            }

            return dt;
        }



        #endregion

        #region 可用于VoucherInfo表头表格栏目设置方式数据获取的函数
        private int GetDetailVisibleForSum(string tcName, TableInfo sumTab)
        {
            // Returns 1 when the same-named column users may see and define in the SumFrom table
            // is visible, and 0 otherwise. It reads the voucherInfo field, so a voucher must
            // already be loaded.
            if (string.IsNullOrEmpty(sumTab.SumFrom))
                return 0;

            foreach (TableInfo tableInfo in voucherInfo.Tables)
            {
                if (tableInfo.Name != sumTab.SumFrom)
                    continue;

                foreach (TableColumnInfo tableColumnInfo in tableInfo.Columns)
                {
                    if (tableColumnInfo.ShowSysField && tableColumnInfo.AllowUserDef)
                    {
                        if (tableColumnInfo.Name == tcName)
                        {
                            return tableColumnInfo.Visible ? 1 : 0;
                        }
                    }
                }
            }

            return 0;
        }

        private void InitTableByTableInfo(TongGrid grid, bool isSumDetail, bool isDefaultChk)
        {
            // The template is fetched once, kept in the static field and reused by later calls.
            if (tbTemplate == null)
                tbTemplate = vouService.GetTableInfo("voucherSettingTemplate", "voucherSettingTemplate");

            //临时将Tabinfo的ParentFieldName传递给TableInfo的ParentFieldName;便于用于在构造TableInfo表格的列上显示州标题使用；相应的下面哪里要修改成其它在使用........
            tbTemplate.ParentFieldName = grid.ParentFieldName;

            // Each column change is followed by LoadDynPropertyFromField, which reloads that
            // column's dynamic properties from its stored string.
            tbTemplate.FindColumn("AllowNull").Visible = false;
            tbTemplate.FindColumn("AllowNull").LoadDynPropertyFromField("DynPropertyString");

            tbTemplate.FindColumn("EditReadOnly").Visible = false;
            tbTemplate.FindColumn("EditReadOnly").LoadDynPropertyFromField("DynPropertyString");

            //汇总表格 IsSumColumn和Visible属性应当保持一致,IsSumColumn就等于Visible；

            //settingSumItem
            tbTemplate.FindColumn("IsSumColumn").Visible = isSumDetail;
            // IsSumColumn shows on sum grids and Visible on the others. RecordValue shows only
            // when isDefaultChk is true.
            tbTemplate.FindColumn("IsSumColumn").LoadDynPropertyFromField("DynPropertyString");

            tbTemplate.FindColumn("RecordValue").Visible = isDefaultChk ? true : false;
            tbTemplate.FindColumn("RecordValue").LoadDynPropertyFromField("DynPropertyString");

            //settingSumItem
            tbTemplate.FindColumn("Visible").Visible = !isSumDetail;
            tbTemplate.FindColumn("Visible").LoadDynPropertyFromField("DynPropertyString");

            if (voucherInfo.VoucherStyle == 2 ||
               voucherInfo.VoucherStyle == 6)
            {
                // Title is locked for voucher styles 2 and 6. For other styles it is locked only
                // on sum grids.
                tbTemplate.FindColumn("Title").ReadOnly = true;
            }
            else
            {
                tbTemplate.FindColumn("Title").ReadOnly = isSumDetail;
            }
            tbTemplate.EnableSeparate = false;

            // LoadTableInfo runs after all the template changes, so this grid gets the settings
            // set above. The combo columns are appended afterwards.
            grid.LoadTableInfo(tbTemplate);

            //自定义列ComboColumn类型的Item
            this.InitTableComboxColumnItem(grid, isSumDetail);

            grid.ReadOnly = false;
            grid.AllowAdd = false;
            grid.AllowDelete = false;
            grid.Height = Unit.Pixel(310);
            grid.Width = Unit.Pixel(570);
            grid.ColumnSizeable = true;

            //调整编辑合计子表还是按英文名称排序的方式
            grid.ColumnForSaveOrder = string.Empty;

            grid.RowHeaderVisible = true;
            grid.SkinID = "Ufida";
            grid.OnRowClicked = "myOnRowClicked";
            grid.OnValueChange = "myOnValueChange";
            grid.OnRowDataCheck = "GridRowDataCheck";
        }

        private void InitTableComboxColumnItem(TongGrid grid, bool isSumDetail)
        {
            //settingSumItem
            ComboColumn sumOrderItem = new ComboColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8147"),
                Name = "SumOrder",
                Width = 80,
                ReadOnly = true,
                Visible = isSumDetail
            };
            //settingSumItem
            foreach (SSumItem item in collSumOrder)
                sumOrderItem.Items.Add(new ListItem(item.Text, item.Value));

            // SumOrder is a read-only combo shown on sum grids only. Both combos copy their items
            // from the static maps.
            grid.Columns.Add(sumOrderItem);

            //settingSumItem
            ComboColumn sumTypeItem = new ComboColumn()
            {
                Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8148"),
                Name = "SumType",
                Width = 80,
                Visible = isSumDetail
            };
            //settingSumItem
            foreach (SSumItem item in collSumType)
                sumTypeItem.Items.Add(new ListItem(item.Text, item.Value));

            grid.Columns.Add(sumTypeItem);

            // 控制基础档案单据中是否要做档案下发方式的控制
            if (IsControlVoucherDownload(this.strVoucherName))
            {
                // 获取系统配置的档案下发方式的枚举选项
                EnumObj eo = CacheInstance.EnumCache.getEnum("ArchivesDownloadMode");
                // Download columns are added only for controlled vouchers and only when the enum
                // exists: two hidden columns, and a combo tied to DownloadMode through IDColumn.
                // Its drop-down gets one item per enum entry, with the name as text and the id as
                // value.
                if (eo != null)
                {
                    TongColumn showDownloadMode = new TongColumn("ShowDownloadMode",string.Empty) { Visible = false };
                    grid.Columns.Add(showDownloadMode);

                    TongColumn downloadMode = new TongColumn("DownloadMode", string.Empty) { Visible = false };
                    grid.Columns.Add(downloadMode);

                    ComboColumn downloadModeName = new ComboColumn("DownloadModeName", "档案下发方式")
                    {
                        ReadOnly = false,
                        DataType = typeof(String).ToString(),
                        Width = Unit.Pixel(100),
                        IDColumn = "DownloadMode"
                    };
                    grid.Columns.Add(downloadModeName);

                    DropDownList ddl = downloadModeName.ControlEditor as DropDownList;
                    foreach (EnumItem item in eo.Items)
                    {
                        ddl.Items.Add(new ListItem(item.Name, item.Id));
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 是否需要控制单据的档案下发方式
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <returns>是否控制</returns>
        private bool IsControlVoucherDownload(string voucherName)
        {
            // Returns true only when all of these hold: the name is Partner, Department or
            // Project; IsSetupMarketOrgan returns true; the IsEnableBaseInfoDownLoad account
            // option is "1"; and the current user holds the DownLoadSetting right on the node
            // mapped to that name. The checks run in that order, so names that are not listed
            // return without any service call.
            if (string.IsNullOrWhiteSpace(voucherName))
                return false;

            if (!_downloadVoucherDic.ContainsKey(voucherName))
                return false;

            IFunctionAuthService functionAuthService = (IFunctionAuthService)ServiceFactory.getService();
            IAccountOptionService accountOptionService = (IAccountOptionService)ServiceFactory.getService();
            bool isSetupMarketOrgan = functionAuthService.IsSetupMarketOrgan();
            bool isEnableDownload = accountOptionService.GetAccValue(typeof(string), "IsEnableBaseInfoDownLoad").ToString() == "1";
            if (!isSetupMarketOrgan || !isEnableDownload)
                return false;

            IHoldFunctionAuthService holdFunctionAuthService = (IHoldFunctionAuthService)ServiceFactory.getService();
            UserInfo user = TPContext.Current.User as UserInfo;
            if (!holdFunctionAuthService.IsHasAuth(user.UserID, _downloadVoucherDic[voucherName], "DownLoadSetting"))
                return false;

            return true;
        }

        /// <summary>
        /// 设置根据VoucherInfo存储的文字字段和合计顺序的值转换为对应的数字进行对DataTable数据更新保存配置
        /// </summary>
        /// <param name="dtAjax"></param>
        /// <returns></returns>
        private System.Data.DataTable ConvertJSONObjectToDataTable(AjaxPro.JavaScriptObject dtAjax)
        {
            // The converted table takes its shape from the blank schema of newDataTable, so
            // strVoucherName must already be set for the download columns to be included. Status
            // is passed in the list of columns whose values are not updated.
            DataTable jsonDataTable = newDataTable();

            List<string> noNeedUpdateValueColumnNames = new List<string>();
            noNeedUpdateValueColumnNames.Add("Status");

            return Ufida.T.EAP.UIP.ConvertJSON.ConvertJSONObjectToDataTable(jsonDataTable, dtAjax, noNeedUpdateValueColumnNames);
        }

        /// <summary>
        /// 保存单据栏目设置数据处理
        /// </summary>
        /// <param name="voucherName">单据的名称</param>
        /// <param name="tabName">标签页或表格对应的名称</param>
        /// <param name="tabType">标签类型如是表头或</param>
        /// <param name="dtAjax">要保存的单据元数据</param>
        /// <returns></returns>
        [AjaxMethod]
        public bool SaveVoucherMetaData(string voucherName, string tabName, string tabType, JavaScriptObject dtAjax)
        {
            try
            {
                // strVoucherName is set before conversion so that newDataTable, inside
                // ConvertJSONObjectToDataTable, builds the right schema.
                strVoucherName = voucherName;
                DataTable dt = ConvertJSONObjectToDataTable(dtAjax);
                if (tabType == "TabInfo")
                {
                    return SaveVoucherTabMetaData(voucherName, tabName, dt);
                }
                else if (tabType == "TableInfo")
                {
                    return SaveVoucherTableMetaData(voucherName, tabName, dt);
                }
                // An unknown tabType saves nothing and still returns true.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is handled and reported to the caller as false.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);

                return false;
            }
        }

        #region 表头栏目设置数据处理

        /// <summary>
        /// 保存表头栏目数据
        /// </summary>
        /// <param name="voucherName">voucherName</param>
        /// <param name="tabName">tabName</param>
        /// <param name="dt">dt</param>
        /// <returns>结果</returns>
        private bool SaveVoucherTabMetaData(string voucherName, string tabName, DataTable dt)
        {
            // Reloads the voucher, finds the named tab and collects its hidden indexes. Each
            // posted row is then applied to its label control through getLabelControlInfo, and
            // matched controls are gathered in lbinfo for one service update.
            TabInfo tabInfo = null;
            List<LabelControlInfo> lbinfo = new List<LabelControlInfo>();


            if (TPContext.Current.Session["MenuCode"] != null && TPContext.Current.Session["MenuCode"].ToString() != string.Empty)
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, TPContext.Current.Session["MenuCode"].ToString());
            }
            else
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            }

            foreach (TabInfo tb in voucherInfo.Tabs)
            {
                if (tb.Name == tabName)
                {
                    tabInfo = tb;
                    IList<int> hidCtlIndexs = new List<int>();

                    foreach (LabelControlInfo cols in voucherInfo.LabelControls)
                    {
                        //判断标签页中包含了这个表格才对
                        if (cols.TabPageName != tabName)
                            continue;

                        //把不允许显示在栏目中的删除
                        if (!cols.ShowSysField)
                        {
                            hidCtlIndexs.Add(cols.CtlIndex);
                        }

                        //把不允许扩展字段允许设置在栏目中的删除
                        if (!cols.AllowUserDef)
                        {
                            hidCtlIndexs.Add(cols.CtlIndex);
                        }
                    }

                    foreach (DataRow dr in dt.Rows)
                    {
                        LabelControlInfo thisLC = getLabelControlInfo(voucherInfo, dr, hidCtlIndexs);
                        if (thisLC != null)
                        {
                            // 控制基础档案单据中是否要做档案下发方式的控制
                            if (IsControlVoucherDownload(voucherName))
                            {
                                // For controlled vouchers, each matched control's DownloadMode
                                // dynamic property is set from the row and serialized.
                                string downloadMode = dr["DownloadMode"] == null ? "0" : dr["DownloadMode"].ToString();
                                thisLC.SetDynamicFieldValue("DownloadMode", downloadMode);
                                thisLC.SaveDynPropertyToField("DynPropertyString");
                            }

                            lbinfo.Add(thisLC);
                        }
                    }
                    break;
                }
            }

            // The tab and its changed controls go to UpdateVoucherInfo. Dynamic properties are
            // written separately only for controlled vouchers that have changed controls.
            vouDesService.UpdateVoucherInfo(tabInfo, lbinfo);
            if (lbinfo != null && lbinfo.Count > 0 && IsControlVoucherDownload(voucherName))
            {
                vouDesService.UpdateLabelControlInfoDynProperty(lbinfo);
            }

            // Queued title changes are sent one at a time after the field settings, and then the
            // voucher is reset.
            if (lstUpdateTitle != null && lstUpdateTitle.Count > 0)
            {
                foreach (var item in lstUpdateTitle)
                {
                    vouDesService.AllUpdateTitleAndVisable(item.DTOProp, item.DtoName, item.VoucherName, item.Title);
                }
            }

            VoucherHelper.ResetVoucher(voucherName);
            return true;
        }
        #endregion
        /// <summary>
        /// 保存表体栏目数据
        /// </summary>
        /// <param name="voucherName">voucherName</param>
        /// <param name="tableName">tableName</param>
        /// <param name="dt">dt</param>
        /// <returns>结果</returns>
        private bool SaveVoucherTableMetaData(string voucherName, string tableName, DataTable dt)
        {
            // Saves one table's posted rows. It reloads the voucher, finds the table by name,
            // applies each row to its column and writes all changed columns in one update.
            if (TPContext.Current.Session["MenuCode"] != null && TPContext.Current.Session["MenuCode"].ToString() != string.Empty)
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, TPContext.Current.Session["MenuCode"].ToString());
            }
            else
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            }
            TableInfo tabInfo = null;
            foreach (TableInfo tb in voucherInfo.Tables)
            {
                if (tb.Name == tableName)
                {
                    tabInfo = tb;
                    break;
                }
            }

            if (tabInfo == null)
            {
                // A table name that is not in the voucher saves nothing and returns true.
                return true; //在点击确定时，会出现明细表没有保存上，表格还没有访问出来的现象。
            }

            IList<int> hidCtlIndexs = new List<int>();
            foreach (TableColumnInfo col in tabInfo.Columns)
            {
                //把不允许显示在栏目中的删除
                if (!col.ShowSysField)
                {
                    hidCtlIndexs.Add(col.ColIndex);
                }

                //把不允许扩展字段允许设置在栏目中的删除
                if (!col.AllowUserDef)
                {
                    hidCtlIndexs.Add(col.ColIndex);
                }
            }


            List<Ufida.T.EAP.SystemObject.TableColumnInfo> modifyTableColumnInfos=new List<TableColumnInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                //判断表格里包含了这个表格字段
                //表格调整页面只处理了当前页面控件
                TableColumnInfo thisTC = null;
                // A row without an ID ends the save at once and returns true. Rows before it are
                // not written either, because all writes happen after the loop.
                if (dr["ID"] == DBNull.Value)
                {
                    return true;
                }
                
                foreach (TableColumnInfo tc in tabInfo.Columns)
                {
                    if (dr["ID"].ToString().Equals(tc.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        thisTC = tc;
                        break;
                    }
                }
                if (thisTC != null)
                {
                    int newindex = Convert.ToInt32(dr["CtlIndex"]);
                    // The posted CtlIndex is used directly as ColIndex, without skipping indexes
                    // already taken.
                    thisTC.ColIndex = newindex;
                    hidCtlIndexs.Add(thisTC.ColIndex);
                    // ReadOnly is the inverse of the EditReadOnly box.
                    thisTC.ReadOnly = !Convert.ToBoolean(dr["EditReadOnly"]);

                    thisTC.Visible = Convert.ToBoolean(dr["Visible"]);

                    //当AllowNull=""时，不做更新
                    if (dr["AllowNull"] == DBNull.Value)
                    {
                        thisTC.AllowNull = false;
                    }
                    else
                    {
                        thisTC.AllowNull = !Convert.ToBoolean(dr["AllowNull"]);
                    }

                    if (thisTC.Title != dr["Title"].ToString() && !tabInfo.IsSumDetail)
                    {
                        UpdateTitleInfo updateTitle = new UpdateTitleInfo();
                        updateTitle.VoucherName = this.voucherInfo.Name;
                        // For tables, the DtoName sent with a title change joins the voucher's and
                        // the table's DtoName with a comma.
                        updateTitle.DtoName = this.voucherInfo.DtoName + "," + tabInfo.DtoName;
                        updateTitle.Title = dr["Title"].ToString();
                        
                        
                        updateTitle.DTOProp = OverrideDtoProp(thisTC);

                        lstUpdateTitle.Add(updateTitle);
                    }

                    thisTC.Title = dr["Title"].ToString();

                    //设置动态属性
                    thisTC.IsSumColumn = Convert.ToBoolean(dr["IsSumColumn"]);
                    
                    // On sum-detail tables, Visible is overwritten with IsSumColumn, so the posted
                    // Visible value is ignored there.
                    if(tabInfo.IsSumDetail == true)//子汇总表时Visible属性和IsSumColumn属性一致
                        thisTC.Visible = thisTC.IsSumColumn;

                    thisTC.SumOrder = collSumOrder[dr["SumOrder"] + string.Empty];
                    thisTC.SumType = collSumType[dr["SumType"] + string.Empty];

                    // 控制基础档案单据中是否要做档案下发方式的控制
                    if (IsControlVoucherDownload(voucherName))
                    {
                        string downloadMode = dr["DownloadMode"] == null ? "0" : dr["DownloadMode"].ToString();
                        thisTC.SetDynamicFieldValue("DownloadMode", downloadMode);
                        thisTC.SaveDynPropertyToField("DynPropertyString");
                    }

                    modifyTableColumnInfos.Add(thisTC);
                }
            }

            // A table without a VoucherID takes the voucher's ID before the update.
            if (tabInfo.VoucherID == null)
            {
                tabInfo.VoucherID = voucherInfo.ID;
            }

            vouDesService.UpdateVoucherInfo(tabInfo, modifyTableColumnInfos);
            if (modifyTableColumnInfos != null && modifyTableColumnInfos.Count > 0 && IsControlVoucherDownload(voucherName))
            {
                vouDesService.UpdatTableColumnInfoDynProperty(modifyTableColumnInfos);
            }

            // Column-group settings are saved after the columns, from the same posted rows.
            if (HasColumnGroup(tabInfo))
                SaveVoucherTableColumnGroupMetaData(tabInfo, dt, vouDesService);

            if (lstUpdateTitle != null && lstUpdateTitle.Count > 0)
            {
                foreach (var item in lstUpdateTitle)
                {
                    vouDesService.AllUpdateTitleAndVisable(item.DTOProp, item.DtoName, item.VoucherName, item.Title);
                }
            }

            VoucherHelper.ResetVoucher(voucherName);
            return true;
        }

        /// <summary>
        /// Each posted row must match a group by group ID or column ID anywhere in the tree. A miss
        /// throws, and the catch rethrows a plain Exception with the same message. Matched groups
        /// get CtlGroupIndex and Visible and are written in one update when there are any. The
        /// method returns true unless it throws.
        /// </summary>
        private bool SaveVoucherTableColumnGroupMetaData(TableInfo tbinfo, DataTable dt, IVoucherDesignService vouDesService)
        {
            Boolean result = true;

            List<TableColumnGroupInfo> modifyTableColumnGroupInfoList = new List<TableColumnGroupInfo>();

            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    TableColumnGroupInfo tableColumnGroupInfo = getTableColumnGroupInfoByIdOrColumnId(tbinfo.ColumnGroups, dr["ID"].ToString());

                    if (tableColumnGroupInfo == null)
                        throw new Exception("没有找到对应的TableColumnGroupInfo对象");

                    Int32 newindex = Convert.ToInt32(dr["CtlGroupIndex"]);
                    tableColumnGroupInfo.ColIndex = newindex;
                    tableColumnGroupInfo.Visible = Convert.ToBoolean(dr["Visible"]);

                    modifyTableColumnGroupInfoList.Add(tableColumnGroupInfo);
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }


            }

            if (modifyTableColumnGroupInfoList.Count > 0)
            {
                vouDesService.UpdateVoucherInfo(tbinfo, modifyTableColumnGroupInfoList);
            }

            return result;
        }

        /// <summary>
        /// Depth-first search that compares id, ignoring case, with each group's ID and then its
        /// ColumnID. A node with no direct match has its children searched. Returns null when
        /// nothing matches.
        /// </summary>
        private TableColumnGroupInfo getTableColumnGroupInfoByIdOrColumnId(IList<TableColumnGroupInfo> tableColumnGroupInfoList, string id)
        {
            TableColumnGroupInfo tableColumnGroupInfo = null;
            foreach (var t in tableColumnGroupInfoList)
            {
                if (id.Equals(t.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                    tableColumnGroupInfo = t;
                    break;
                }

                if (t.ColumnID != null && id.Equals(t.ColumnID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                    tableColumnGroupInfo = t;
                    break;
                }

                if (tableColumnGroupInfo == null && t.ColumnGroups.Count > 0)
                {
                    tableColumnGroupInfo = getTableColumnGroupInfoByIdOrColumnId(t.ColumnGroups, id);
                }
            }

            return tableColumnGroupInfo;
        }

        /// <summary>
        /// Recomputes positions for tabs marked AutoReDeploy, sorts every table's columns by
        /// ColIndex, then sets the voucher width. Layout uses cells 230 wide and rows 25 high,
        /// starting 10 pixels inside vinfo.Left and vinfo.Top.
        /// </summary>
        public static void AutoLayer(VoucherInfo vinfo)
        {
            int widthper = 230;
            int defaltwidth = 220;
            int Heightper = 25;

            int maxcol = vinfo.ColCount;
            maxcol = vinfo.ColCount;

            foreach (TabInfo tabInfo in vinfo.Tabs)  //处理标签页
            {
                if (!tabInfo.AutoReDeploy)
                {
                    continue;
                }

                IList<LabelControlInfo> thisTabLCsort = new List<LabelControlInfo>(); //排序后以后的物件
                // minindex starts at 1000 and maxindex at 0. A tab with no controls leaves min
                // above max, so its ordering loop does not run.
                int minindex = 1000;
                int maxindex = 0;
                foreach (LabelControlInfo l in vinfo.LabelControls)
                {
                    if (l.TabPageName != tabInfo.Name)
                    {
                        continue;
                    }
                    else
                    {
                        if (l.CtlIndex < minindex)
                        {
                            minindex = l.CtlIndex;
                        }
                        if (l.CtlIndex > maxindex)
                        {
                            maxindex = l.CtlIndex;
                        }
                    }
                }

                //这个排序方式有问题.不应该重新排序位置
                for (int i = minindex; i <= maxindex; i++)
                {
                    // Controls are gathered by scanning every index from minindex to maxindex.
                    // Controls that share an index keep their list order.
                    foreach (LabelControlInfo l in vinfo.LabelControls)
                    {
                        if (l.TabPageName != tabInfo.Name)
                        {
                            continue;
                        }
                        else
                        {
                            if (l.CtlIndex == i) //按行号从小到大顺序添加到
                                thisTabLCsort.Add(l);
                        }
                    }
                }

                int curcol = 0;
                int rowindex = 0;

                foreach (LabelControlInfo lcolinfo in thisTabLCsort) //处理标签页下的控件
                {
                    // A control spans one cell, plus one more for each of 230, 460 and 690 that
                    // its width exceeds. If that span does not fit in the remaining columns, the
                    // row wraps first.
                    int thissplit = 1;

                    if (lcolinfo.Width > widthper)
                        thissplit = thissplit + 1;
                    if (lcolinfo.Width > widthper * 2)
                        thissplit = thissplit + 1;
                    if (lcolinfo.Width > widthper * 3)
                        thissplit = thissplit + 1;

                    if (curcol + thissplit > maxcol)
                    {
                        rowindex = rowindex + 1;
                        curcol = 0;
                    }


                    // Example with ColCount 3 and widths 220, 300 and 220. The first control goes
                    // at column 0, and the second spans columns 1 and 2 at Left + 240. The counter
                    // then passes the last column and wraps, so the third goes to column 0 of row
                    // 1 at Top + 35.
                    int left = vinfo.Left + 10 + curcol * widthper;
                    int top = vinfo.Top + 10 + rowindex * Heightper;

                    //修改该字段对应的元数据的位置信息
                    lcolinfo.Left = left;
                    lcolinfo.Top = top;
                    curcol = curcol + 1;
                    if (lcolinfo.Width > widthper)
                        curcol = curcol + 1;
                    if (lcolinfo.Width > widthper * 2)
                        curcol = curcol + 1;
                    if (lcolinfo.Width > widthper * 3)
                        curcol = curcol + 1;


                    // A control taller than 25 adds one extra row, and one taller than 50 adds
                    // two.
                    if (lcolinfo.Height > Heightper)
                    {
                        rowindex = rowindex + 1;
                    }

                    if (lcolinfo.Height > 2 * Heightper)
                    {
                        rowindex = rowindex + 1;
                    }


                    if (curcol > maxcol - 1)
                    {
                        curcol = 0;
                        rowindex = rowindex + 1;
                    }
                }

            }

            foreach (TableInfo tbinfo in vinfo.Tables)
            {
                IList<TableColumnInfo> colsSort = new List<TableColumnInfo>();

                // Selection sort. The column with the smallest ColIndex, taking the first one on
                // ties, is moved to colsSort until Columns is empty. The sorted list then replaces
                // Columns.
                while (tbinfo.Columns.Count > 0)
                {
                    TableColumnInfo mincol = null;
                    foreach (TableColumnInfo tbcininfo in tbinfo.Columns)
                    {
                        if (mincol == null)
                            mincol = tbcininfo;

                        if (tbcininfo.ColIndex < mincol.ColIndex)
                        {
                            mincol = tbcininfo;
                        }
                    }
                    colsSort.Add(mincol);
                    tbinfo.Columns.Remove(mincol);
                }

                tbinfo.Columns.Clear();
                tbinfo.Columns = colsSort;
            }

            // Width is 220 per column, plus 20, plus 10 for each gap between columns. ColCount 3
            // gives 660 + 20 + 20 = 700.
            vinfo.Width = defaltwidth * vinfo.ColCount + 20 + (widthper - defaltwidth) * (vinfo.ColCount - 1);
        }
    }
}
