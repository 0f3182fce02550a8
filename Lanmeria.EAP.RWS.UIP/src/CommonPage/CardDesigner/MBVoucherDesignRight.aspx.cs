/*
 * Serves a web page for editing per-field display settings, such as shown or hidden, caption,
 * width, negative-number style, group, record and sort order, and moves those settings to and from
 * IMBVoucherDesignService. On the first request Page_Load reads the query string into sourceName,
 * parameterName, parameterValue and the Show* flags. SetControls then has GridsDateBind build one
 * TongGrid, whose columns depend on parameterName and those flags, and places it in a tab and a
 * page view. The grid's rows are filled later through the AjaxPro methods. These turn service data
 * into tables shaped by newMBColSetDataTable or newMBVouCtrlDataTable and swap stored codes for
 * display texts through the colIsNegativeFormat, colRowWidth and colGroup lookups. The save
 * methods reverse those swaps on the table the client posts back, so each method that translates
 * texts refills the lookups before converting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AjaxPro;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base;
using ControlEAP = Lanmeria.EAP.TSystem.Web.UI.Control;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Core;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.MetaInfo;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.UFWeb.UI.AjaxPro;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.UIP.Tools;
using Ufida.T.EAP.Utils;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using WebControl = Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// The attribute sets the client-side namespace under which AjaxPro exposes this class's
    /// [AjaxMethod] members. Page_Load registers the type so the client script can call them.
    /// </summary>
    [AjaxNamespace("CommonPage_CardDesigner_MBVoucherDesignRight")]
    public class MBVoucherDesignRight : BasePage
    {
        /// <summary>
        /// One shared drop-down panel: SeparatorComboBox and PrinterTypeComboBox both point at it
        /// through DropDownPanelID, so its ID must stay "DropDownComboList1".
        /// </summary>
        readonly DropDownComboList DropDownComboList1 = new DropDownComboList()
                                                            {
                                                                ID = "DropDownComboList1",
                                                                ShowAddButton = false
                                                            };

        /// <summary>
        /// Read-only title box; on the first request Page_Load fills it with the URL-decoded
        /// mbNodeTitleShow query value.
        /// </summary>
        readonly TextBox TxtTitle = new TextBox
                                        {
                                            ID = "TxtTitle",
                                            Width = new Unit("160px"),
                                            MaxLength = 30,
                                            ReadOnly = true
                                        };

        readonly Label LabTitle = new Label
                                      {
                                          ID = "LabTitle",
                                          Text = "当前模板"
                                      };

        /// <summary>
        /// Linked to RadMultiPage1 by MultiPageID, so tab index N shows page view N. SetControls
        /// adds exactly one tab per grid, except for unrecognised parameter names. The client
        /// handlers tgSumSelectedTab and AllDataCheck run on tab selection.
        /// </summary>
        readonly TabStrip RadTabStrip1 = new TabStrip
                                             {
                                                 ID = "RadTabStrip1",
                                                 MultiPageID = "RadMultiPage1",
                                                 OnClientTabSelected = "tgSumSelectedTab",
                                                 OnClientTabSelecting = "AllDataCheck",
                                                 SelectedIndex = 0,
                                                 Skin = "Ufida",
                                                 Align = TabStripAlign.Left,
                                                 Width = new Unit("100%"),
                                                 MustRenderHtml = true
                                             };

        readonly MultiPage RadMultiPage1 = new MultiPage
                                               {
                                                   ID = "RadMultiPage1",
                                                   SelectedIndex = 0,
                                                   Width = new Unit("810px"),
                                                   MustRenderHtml = true
                                               };

        readonly Label Label2 = new Label
                                    {
                                        ID = "Label2",
                                        Text = "标题分隔符:"
                                    };

        /// <summary>
        /// Hidden on the first request unless the ShowSplit flag is set; its value reaches the
        /// server as the separator argument of SaveMBColumnSetMetaData.
        /// </summary>
        readonly RefComboBox SeparatorComboBox = new RefComboBox
                                                     {
                                                         ID = "SeparatorComboBox",
                                                         Width = new Unit("100px"),
                                                         DropDownPanelID = "DropDownComboList1",
                                                         RefObject = "",
                                                         AutoHover = false
                                                     };

        /// <summary>
        /// Shown only when ShowEmptyNoDisplay is set. For parameterName "mbprint" its text is
        /// replaced, and on the first request it gets a client OnChange handler calling
        /// CheckChanged.
        /// </summary>
        readonly CheckBox MustSelectCheck = new CheckBox
                                                {
                                                    ID = "MustSelectCheck",
                                                    Text = "内容为空字段不显示"
                                                };

        readonly Label PrinterType = new Label
                                         {
                                             ID = "PrinterType",
                                             Text = "打印机类型:"
                                         };

        /// <summary>
        /// Shown together with the print count and print title boxes only when parameterName is
        /// "mbprint" (case-insensitive).
        /// </summary>
        readonly RefComboBox PrinterTypeComboBox = new RefComboBox
                                                       {
                                                           ID = "PrinterTypeComboBox",
                                                           Width = new Unit("100px"),
                                                           DropDownPanelID = "DropDownComboList1",
                                                           RefObject = "",
                                                           AutoHover = false
                                                       };

        readonly Label PrintCount = new Label
                                        {
                                            ID = "PrintCount",
                                            Text = "打印次数:"
                                        };

        readonly TextBox PrintCountTxt = new TextBox
                                             {
                                                 ID = "PrintCountTxt",
                                                 Width = new Unit("100px"),
                                                 MaxLength = 30
                                             };

        readonly Label PrintTitle = new Label
                                        {
                                            ID = "PrintTitle",
                                            Text = "小票名称:"
                                        };

        readonly TextBox PrintTitleTxt = new TextBox
                                             {
                                                 ID = "PrintTitleTxt",
                                                 Width = new Unit("100px")
                                             };

        /// <summary>
        /// The click never posts back. The script returns false while the document is still
        /// loading, and otherwise calls the client SaveData and returns false, so saving happens
        /// only through client code.
        /// </summary>
        readonly Button btnSave = new Button
                                      {
                                          CssClass = "btn_normal big",
                                          ID = "btnSave",
                                          TabIndex = 1,
                                          OnClientClick = "if (document.readyState != 'complete') return false; SaveData(); return false;"
                                      };

        /// <summary>
        /// Like btnSave, it returns false so no postback occurs; closing is left to the client
        /// CloseConfirm function.
        /// </summary>
        readonly Button btnCancel = new Button
                                        {
                                            CssClass = "btn_normal big",
                                            ID = "btnCancel",
                                            TabIndex = 2,
                                            OnClientClick = "CloseConfirm();return false;"
                                        };

         readonly TongGrid TongGrid1 = new TongGrid
                                    {
                                        ID = "TongGrid1",
                                        Height = new Unit("0px"),
                                        Width = new Unit("0px")
                                    };

         readonly PlaceHolder plhMove = new PlaceHolder
                                             {
                                                 ID = "plhMove"
                                             };


         /// <summary>
         /// ServiceFactory.getService() is cast with "as", so each field is null when the returned
         /// service does not implement that interface.
         /// </summary>
         private IVoucherService vouService = ServiceFactory.getService() as IVoucherService;
         private IVoucherDesignService vouDesService = ServiceFactory.getService() as IVoucherDesignService;
         /// <summary>
         /// The design service used by GridsDateBind's group combo and by every Ajax method except
         /// GetGridShowTitleSetting, which fetches its own instance.
         /// </summary>
         private IMBVoucherDesignService mbVouDesService = ServiceFactory.getService() as IMBVoucherDesignService;
        /// <summary>
        /// Holds the grids built by GridsDateBind. SetControls places them on the page and
        /// getScript lists their client IDs; on a postback nothing refills it, so it stays empty.
        /// </summary>
        public IList<TongGrid> Grids = new List<TongGrid>();

        private DataTable dtMBColSetSchema;
        private DataTable dtMBVouCtrlSchema;
        private TableInfo tbTemplate;
        /// <summary>
        /// Column-visibility flags read from the query string on every request. GridsDateBind,
        /// InitVouGridColumns, InitColGridColumns and InitTableRowWidthItem use them to show or
        /// hide grid columns.
        /// </summary>
        private bool ShowTitle;
        private bool ShowNegativeFormat;
        private bool ShowGroup;
        private bool ShowRecord;
        private bool ShowEmptyNoDisplay;
        private bool ShowSplit;
        private bool ShowRowWidth;
        private bool ShowReadOnly;
        private bool ShowSetNone;
        private bool ShowSetTitle;
        private bool ShowOrderMode;
        private bool ShowScan;
        private bool ShowDisplayList;

        /// <summary>
        /// Query-string context read on every request. parameterName selects the grid layout and is
        /// always compared lower-cased, parameterValue becomes the grid ID and the key for saved
        /// title settings, and sourceName selects the group list.
        /// </summary>
        private string sourceName = string.Empty;
        private string parameterName = string.Empty;
        private string parameterValue = string.Empty;
        private string mbNodeTitle = string.Empty;
        /// <summary>
        /// Text/value lookups: Add takes a display text and a stored value, GetTextByValue maps
        /// stored value to text when loading, and the indexer maps text to value when saving. They
        /// are empty until InitCollection or the group-collection methods fill them.
        /// </summary>
        private MbCol colIsNegativeFormat = new MbCol();
        private MbCol colRowWidth = new MbCol();
        /// <summary>
        /// Group lookup (title to ID). InitVouGroupCollection or InitColGroupCollection refills it,
        /// and PreVoucherDataTable and GetTableMetaDataFromMBColumnSol read it.
        /// </summary>
        private MbCol colGroup = new MbCol();

        /// <summary>
        /// Adds every fixed control in a set order, and sets the save and exit button texts and
        /// tooltips from the Common resources before those buttons are added.
        /// </summary>
        protected override void Page_PreLoad()
        {
            //添加页面控件
            AddControls(LabTitle);
            AddControls(DropDownComboList1);
            AddControls(TxtTitle);
            AddControls(RadTabStrip1);
            // Caps the multipage height so a long grid scrolls inside it instead of stretching the
            // page.
            this.RadMultiPage1.AddStyle("height:90%;max-height:620px;");
            AddControls(RadMultiPage1);
            AddControls(Label2);
            AddControls(SeparatorComboBox);

            AddControls(MustSelectCheck);

            AddControls(PrinterType);
            AddControls(PrinterTypeComboBox);
            AddControls(PrintCount);
            AddControls(PrintCountTxt);
            AddControls(PrintTitle);
            AddControls(PrintTitleTxt);
            this.btnSave.Text = this.GetGlobalResourceObject("Common", "CommonSave");
            this.btnSave.ToolTip = this.GetGlobalResourceObject("Common", "CommonSaveTip");
            AddControls(btnSave);
            this.btnCancel.Text = this.GetGlobalResourceObject("Common", "CommonExit");
            this.btnCancel.ToolTip = this.GetGlobalResourceObject("Common", "CommonExit");
            AddControls(btnCancel);
            AddControls(plhMove);
        }

        /// <summary>
        /// Each result pairs a literal Id string with localized text; the Ids, including the ones
        /// shaped like resource expressions, are matched as exact text, so any change must be made
        /// on both sides. The base implementation runs last, after all results are added.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult { Id = "Resources.Voucher.Voucher8119", Text = GetGlobalResourceObject("Voucher", "Voucher8119") });
            context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8013\")", Text = GetGlobalResourceObject("Voucher", "Voucher8013") });
            context.AddResults(new ReplaceTextResult { Id = "ThemeName", Text = ThemeName });
            context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8014\")", Text = GetGlobalResourceObject("Voucher", "Voucher8014") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonSaveTip", Text = GetGlobalResourceObject("Common", "CommonSaveTip") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonExit", Text = GetGlobalResourceObject("Common", "CommonExit") });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only when the query has sys=1 is ExportTableDataToSQL also registered for AjaxPro;
            // this page's own type is registered on every request.
            if (HttpGetter.GetString("sys") == "1")
            {
                Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(ExportTableDataToSQL));
            }
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(MBVoucherDesignRight));

            sourceName = HttpGetter.GetString("SourceName");
            parameterName = HttpGetter.GetString("ParameterName");
            parameterValue = HttpGetter.GetString("ParameterValue");
            mbNodeTitle = HttpGetter.GetString("mbNodeTitle");

            // GetInt yields a number and Convert.ToBoolean turns 0 into false and any other value
            // into true, so ShowTitle=1 or ShowTitle=2 both show the column.
            ShowTitle = Convert.ToBoolean(HttpGetter.GetInt("ShowTitle"));
            ShowNegativeFormat = Convert.ToBoolean(HttpGetter.GetInt("ShowNegativeFormat"));
            ShowGroup = Convert.ToBoolean(HttpGetter.GetInt("ShowGroup"));
            ShowRecord = Convert.ToBoolean(HttpGetter.GetInt("ShowRecord"));
            ShowEmptyNoDisplay = Convert.ToBoolean(HttpGetter.GetInt("ShowEmptyNoDisplay"));
            ShowSplit = Convert.ToBoolean(HttpGetter.GetInt("ShowSplit"));
            ShowRowWidth = Convert.ToBoolean(HttpGetter.GetInt("ShowRowWidth"));
            ShowReadOnly = Convert.ToBoolean(HttpGetter.GetInt("ShowReadOnly"));
            ShowSetNone = Convert.ToBoolean(HttpGetter.GetInt("ShowSetNone"));
            ShowSetTitle = Convert.ToBoolean(HttpGetter.GetInt("ShowSetTitle"));
            ShowOrderMode = Convert.ToBoolean(HttpGetter.GetInt("ShowOrderMode"));
            ShowScan = Convert.ToBoolean(HttpGetter.GetInt("ShowScan"));
            ShowDisplayList = Convert.ToBoolean(HttpGetter.GetInt("ShowDisplayList"));
            var mbNodeTitleShow = Server.UrlDecode(HttpGetter.GetString("mbNodeTitleShow"));
            // Each schema table is created once per page instance.
            if (dtMBColSetSchema == null)
            {
                dtMBColSetSchema = newMBColSetDataTable();
            }
            if (dtMBVouCtrlSchema == null)
            {
                dtMBVouCtrlSchema = newMBVouCtrlDataTable();
            }
            // The controls and the grid are built only on the first request; a postback keeps the
            // view state and skips rebuilding, which leaves Grids empty for getScript.
            if (!IsPostBack)
            {
                // InitCollection runs before SetControls so the value lookups are filled while the
                // grid is being built.
                InitCollection();
                SetControls();
                // All optional controls are hidden first; the checks below switch back on only the
                // ones the flags or parameterName ask for.
                SeparatorComboBox.Visible = false;
                Label2.Visible = false;

                PrinterType.Visible = false;
                PrinterTypeComboBox.Visible = false;
                PrintCount.Visible = false;
                PrintCountTxt.Visible = false;
                PrintTitle.Visible = false;
                PrintTitleTxt.Visible = false;
                TxtTitle.Text = mbNodeTitleShow;
                if (ShowSplit)
                {
                    SeparatorComboBox.Visible = true;
                    Label2.Visible = true;
                }
                else
                {
                    SeparatorComboBox.Visible = false;
                    Label2.Visible = false;
                }

                if (ShowEmptyNoDisplay)
                {
                    MustSelectCheck.Visible = true;
                }
                else
                {
                    MustSelectCheck.Visible = false;
                }
                // Print mode is chosen by an exact, case-insensitive match on parameterName; only
                // then do the printer controls appear and the checkbox gets the print-specific
                // wording.
                if (parameterName.ToLower().Equals("mbprint"))
                {
                    PrinterType.Visible = true;
                    PrinterTypeComboBox.Visible = true;
                    PrintCount.Visible = true;
                    PrintCountTxt.Visible = true;
                    PrintTitle.Visible = true;
                    PrintTitleTxt.Visible = true;
                    MustSelectCheck.Text = "内容为空不打印";
                }
                MustSelectCheck.Attributes.Add("OnChange", "CheckChanged(this)");
            }
            // The script is built after SetControls so getScript sees the grids just created. The
            // "prepare" key keeps it from being registered twice in one response.
            string scriptstring = "<script language='javascript'> ";
            scriptstring += getScript();
            scriptstring += "</script>";
            if (!Page.ClientScript.IsClientScriptBlockRegistered("prepare"))
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "prepare", scriptstring);
        }

        /// <summary>
        /// Clear runs first so repeated calls, one per Ajax method, never add duplicate entries.
        /// Loading maps a stored value to its text, for example "50.00" to "1/2行", and saving maps
        /// it back, for example "1行" to "100.00".
        /// </summary>
        void InitCollection()
        {
            colIsNegativeFormat.Clear();
            colIsNegativeFormat.Add("显示红字", "true");
            colIsNegativeFormat.Add("正常显示", "false");

            colRowWidth.Clear();
            colRowWidth.Add("1行", "100.00");
            colRowWidth.Add("1/2行", "50.00");
        }
        /// <summary>
        /// Emits JavaScript text: a GridNames string of comma-joined client IDs and a
        /// prepareGridData function that calls prepareData on each grid's "&lt;ID&gt;_div" element.
        /// With one grid of ID and ClientID "X" the result is GridNames='X'; followed by a function
        /// body that fetches X_div and calls prepareData on it.
        /// </summary>
        string getScript()
        {
            string scriptstring = "GridNames=";
            if (Grids != null)
            {
                if (Grids.Count > 0)
                {
                    scriptstring = scriptstring + "'";
                    foreach (TongGrid grid in Grids)
                    {
                        // Each ID is escaped with JavaScriptStringEncode so quotes or backslashes
                        // cannot break out of the single-quoted literal. The trailing comma is
                        // removed after the loop.
                        scriptstring = scriptstring + global::System.Web.HttpUtility.JavaScriptStringEncode(grid.ClientID) + ",";
                    }
                    scriptstring = scriptstring.Remove(scriptstring.Length - 1) + "';";
                }
                else
                {
                    scriptstring = scriptstring + "'';";
                }
            }
            else
            {
                scriptstring = scriptstring + "'';";
            }
            scriptstring = scriptstring + " function prepareGridData(){ ";
            foreach (TongGrid grid in Grids)
            {
                // Adding string.Empty turns a null ID into "", so grids with a null or empty ID
                // get no prepareData call. The div lookup uses ID while GridNames uses ClientID.
                if (grid.ID + string.Empty != string.Empty)
                {
                    scriptstring = scriptstring + "var gridDiv =document.getElementById('" + global::System.Web.HttpUtility.JavaScriptStringEncode(grid.ID) + "_div');";
                    scriptstring = scriptstring + "gridDiv.prepareData(); ";
                }
            }
            scriptstring = scriptstring + "}";
            return scriptstring;
        }

        /// <summary>
        /// 初始化表结构
        /// </summary>
        public DataTable newMBColSetDataTable()
        {
            DataTable newData = new DataTable();
            DataColumn coldId = new DataColumn("ID", typeof(int));
            DataColumn coldField = new DataColumn("Field", typeof(string));
            DataColumn coldCaption = new DataColumn("Caption", typeof(string));

            DataColumn coldShowCaption = new DataColumn("ShowCaption", typeof(string));
            DataColumn coldFieldType = new DataColumn("FieldType", typeof(string));
            DataColumn coldColPos = new DataColumn("ColPos", typeof(int));
            DataColumn coldIsSelected = new DataColumn("IsSelected", typeof(bool));
            DataColumn coldRowWidth = new DataColumn("RowWidth", typeof(string));
            DataColumn coldIsNegativeFormat = new DataColumn("IsNegativeFormat", typeof(string));
            DataColumn coldAllowSetTitle = new DataColumn("AllowSetTitle", typeof(bool));
            DataColumn coldIsTitle = new DataColumn("IsTitle", typeof(bool));
            DataColumn coldStatus = new DataColumn("Status", typeof(int));
            DataColumn coldAllowSelect = new DataColumn("AllowSelect", typeof(bool));
            DataColumn coldGroupid = new DataColumn("GroupID", typeof(string));
            DataColumn coldAllowRecord = new DataColumn("AllowRecord", typeof(bool));
            DataColumn coldIsRecord = new DataColumn("IsRecord", typeof(bool));
            DataColumn coldAllowSetWidth = new DataColumn("AllowSetWidth", typeof(bool));
            DataColumn coldAllowSetGroup = new DataColumn("AllowSetGroup", typeof(bool));

            DataColumn colAllowScan = new DataColumn("AllowScan", typeof(bool));
            DataColumn colAllowSetScan = new DataColumn("AllowSetScan", typeof(bool));
            DataColumn colAllowDisplayListCart = new DataColumn("AllowDisplayList", typeof(bool));
            DataColumn colAllowSetDisplayListCart = new DataColumn("AllowSetDisplayList", typeof(bool));

            newData.Columns.Add(coldId);
            newData.Columns.Add(coldField);
            newData.Columns.Add(coldCaption);

            newData.Columns.Add(coldShowCaption);
            newData.Columns.Add(coldFieldType);
            newData.Columns.Add(coldColPos);
            newData.Columns.Add(coldIsSelected);
            newData.Columns.Add(coldRowWidth);
            newData.Columns.Add(coldIsNegativeFormat);
            newData.Columns.Add(coldAllowSetTitle);
            newData.Columns.Add(coldIsTitle);
            newData.Columns.Add(coldStatus);
            newData.Columns.Add(coldAllowSelect);
            newData.Columns.Add(coldGroupid);
            newData.Columns.Add(coldAllowRecord);
            newData.Columns.Add(coldIsRecord);
            newData.Columns.Add(coldAllowSetWidth);
            newData.Columns.Add(coldAllowSetGroup);

            newData.Columns.Add(colAllowScan);
            newData.Columns.Add(colAllowSetScan);
            newData.Columns.Add(colAllowDisplayListCart);
            newData.Columns.Add(colAllowSetDisplayListCart);

            return newData;
        }
        /// <summary>
        /// 设立表格表头列
        /// </summary>
        public DataTable newMBVouCtrlDataTable()
        {
            DataTable newData = new DataTable();

            DataColumn coldId = new DataColumn("ID", typeof(int));
            DataColumn coldName = new DataColumn("Name", typeof(string));
            DataColumn coldTitle = new DataColumn("Title", typeof(string));
            DataColumn coldShowTitle = new DataColumn("ShowTitle", typeof(string));
            DataColumn coldFieldType = new DataColumn("FieldType", typeof(string));
            DataColumn coldCtlIndex = new DataColumn("CtlIndex", typeof(int));
            DataColumn coldIsSelected = new DataColumn("IsSelected", typeof(bool));
            DataColumn coldRowWidth = new DataColumn("RowWidth", typeof(string));
            DataColumn coldIsNegativeFormat = new DataColumn("IsNegativeFormat", typeof(string));
            DataColumn coldGroupID = new DataColumn("GroupID", typeof(string));
            DataColumn coldStatus = new DataColumn("Status", typeof(int));
            DataColumn coldAllowSelect = new DataColumn("AllowSelect", typeof(bool));
            DataColumn coldAllowSetTitle = new DataColumn("AllowSetTitle", typeof(bool));
            DataColumn coldIsTitle = new DataColumn("IsTitle", typeof(bool));
            DataColumn coldAllowRecord = new DataColumn("AllowRecord", typeof(bool));
            DataColumn coldIsRecord = new DataColumn("IsRecord", typeof(bool));
            DataColumn coldAllowSetWidth = new DataColumn("AllowSetWidth", typeof(bool));
            DataColumn coldReadOnly = new DataColumn("ReadOnly", typeof(bool));
            DataColumn coldAllowSetReadonly = new DataColumn("AllowSetReadOnly", typeof(bool));
            DataColumn coldAllowNone = new DataColumn("AllowNone", typeof(bool));
            DataColumn coldAllowSetNone = new DataColumn("AllowSetNone", typeof(bool));
            DataColumn coldAllowSetGroup = new DataColumn("AllowSetGroup", typeof(bool));
            DataColumn coldOrdermode = new DataColumn("OrderMode", typeof(string));
            DataColumn coldAllowSetOrdermode = new DataColumn("AllowSetOrderMode", typeof(bool));

            DataColumn colAllowScan = new DataColumn("AllowScan", typeof(bool));
            DataColumn colAllowSetScan = new DataColumn("AllowSetScan", typeof(bool));
            DataColumn colAllowDisplayListCart = new DataColumn("AllowDisplayList", typeof(bool));
            DataColumn colAllowSetDisplayListCart = new DataColumn("AllowSetDisplayList", typeof(bool));


            newData.Columns.Add(coldId);
            newData.Columns.Add(coldName);
            newData.Columns.Add(coldTitle);
            newData.Columns.Add(coldShowTitle);
            newData.Columns.Add(coldFieldType);
            newData.Columns.Add(coldCtlIndex);
            newData.Columns.Add(coldIsSelected);
            newData.Columns.Add(coldRowWidth);
            newData.Columns.Add(coldIsNegativeFormat);
            newData.Columns.Add(coldGroupID);
            newData.Columns.Add(coldStatus);
            newData.Columns.Add(coldAllowSelect);
            newData.Columns.Add(coldAllowSetTitle);
            newData.Columns.Add(coldIsTitle);
            newData.Columns.Add(coldAllowRecord);
            newData.Columns.Add(coldIsRecord);
            newData.Columns.Add(coldAllowSetWidth);
            newData.Columns.Add(coldReadOnly);
            newData.Columns.Add(coldAllowSetReadonly);
            newData.Columns.Add(coldAllowNone);
            newData.Columns.Add(coldAllowSetNone);
            newData.Columns.Add(coldAllowSetGroup);
            newData.Columns.Add(coldOrdermode);
            newData.Columns.Add(coldAllowSetOrdermode);

            newData.Columns.Add(colAllowScan);
            newData.Columns.Add(colAllowSetScan);
            newData.Columns.Add(colAllowDisplayListCart);
            newData.Columns.Add(colAllowSetDisplayListCart);

            return newData;
        }

        /// <summary>
        /// 设立表格表头列
        /// </summary>
        void GridsDateBind()
        {
            Grids.Clear();
            var grid = new TongGrid();
            grid.EmptyRowCount = 0;
            grid.ID = parameterValue;
            grid.ParentFieldName = "列表";

            // Exact, case-insensitive matches on parameterName; "mbprint" and "search" share the
            // field-list layout with the plain column and table names.
            if (parameterName.ToLower().Equals("mbcolumn") || parameterName.ToLower().Equals("mbcolumnsplit") ||
                parameterName.ToLower().Equals("column") || parameterName.ToLower().Equals("tab") ||
                parameterName.ToLower().Equals("table")
                || parameterName.ToLower().Equals("mbprint") || parameterName.ToLower().Equals("search"))
            {
                InitColGridColumns(grid);
                InitTableRowWidthItem(grid);
                if (ShowNegativeFormat)
                {
                    InitTableComboxColumnItem(grid, true);
                }
                else
                {
                    InitTableComboxColumnItem(grid, false);
                }
                if (ShowRecord)
                {
                    InitRecordColumnItem(grid, true);
                }
                else
                {
                    InitRecordColumnItem(grid, false);
                }

                if (ShowGroup)
                {
                    InitColGroupColumnItem(grid, true);
                }
                else
                {
                    InitColGroupColumnItem(grid, false);
                }

            }
            else if (parameterName.ToLower().Equals("mbtab") || parameterName.ToLower().Equals("mbtabgroup")
                                    || parameterName.ToLower().Equals("mbtable") || parameterName.ToLower().Equals("mbtablegroup"))
            {
                InitVouGridColumns(grid);
                InitTableRowWidthItem(grid);

                if (ShowNegativeFormat)
                {
                    InitTableComboxColumnItem(grid, true);
                }
                else
                {
                    InitTableComboxColumnItem(grid, false);
                }
                if (ShowRecord)
                {
                    InitRecordColumnItem(grid, true);
                }
                else
                {
                    InitRecordColumnItem(grid, false);
                }

                // Stored ReadOnly and AllowNone are inverted when loaded in
                // GetTableMetaDataFromMBVouInfo, so these checkboxes tick for a stored 0.
                var isReadonly = new CheckBoxColumn("ReadOnly", "可改") { Width = 100, Visible = false };
                if (ShowReadOnly)
                {
                    isReadonly.Visible = true;
                }
                grid.Columns.Add(isReadonly);
                var isNone = new CheckBoxColumn("AllowNone", "必录") { Width = 100, Visible = false };
                if (ShowSetNone)
                {
                    isNone.Visible = true;
                }
                grid.Columns.Add(isNone);

                var allowDisplayListCart = new CheckBoxColumn("AllowDisplayList", "购物车可见") { Width = 120, Visible = false };
                if (ShowDisplayList)
                {
                    allowDisplayListCart.Visible = true;
                }
                grid.Columns.Add(allowDisplayListCart);

                // The group list is read for head controls by default; "mbtable" and
                // "mbtablegroup" switch it to the table-column groups.
                bool ishead = true;
                if (parameterName.ToLower().Equals("mbtablegroup") || parameterName.ToLower().Equals("mbtable"))
                {
                    ishead = false;
                }
                if (ShowGroup)
                {
                    InitTableVouGroupColumnItem(grid, ishead, true);
                }
                else
                {
                    InitTableVouGroupColumnItem(grid, ishead, false);
                }

                if (ShowOrderMode)
                {
                    InitVouOrderModeColumnItem(grid, true);
                }
                else
                {
                    InitVouOrderModeColumnItem(grid, false);
                }

            }

            // Rows cannot be added, deleted or sorted in the grid; the client handlers
            // myOnRowClicked and myOnValueChange react to row clicks and edits.
            grid.ReadOnly = false;
            grid.RowHeaderVisible = true;
            grid.ColumnSizeable = true;
            grid.ColumnForSaveOrder = string.Empty;
            grid.AllowAdd = false;
            grid.AllowDelete = false;
            grid.AllowSorting = false;
            grid.OnRowClicked = "myOnRowClicked";
            grid.OnValueChange = "myOnValueChange";

            // The saved settings supply a title and a position for each field, keyed by the
            // "field" column; "colpos" must hold an int, since it is cast directly.
            DataTable dt = GetGridShowTitleSetting(parameterValue);

            Dictionary<string, string> fieldTitleDict = new Dictionary<string, string>();
            Dictionary<string, int> fieldPosDict = new Dictionary<string, int>();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string fieldName = row["field"].ToString();
                    string title = row["title"].ToString();
                    int colPos = (int)row["colpos"];
                    // When a field appears more than once, only its first row's title and position
                    // are kept.
                    if (!fieldTitleDict.ContainsKey(fieldName))
                    {
                        fieldTitleDict.Add(fieldName, title);
                    }
                    if (!fieldPosDict.ContainsKey(fieldName))
                    {
                        fieldPosDict.Add(fieldName, colPos);
                    }
                }
                var colDict = new SortedDictionary<int, List<SmartGridColumn>>();

                // Matched columns are removed from the grid and collected by their saved position.
                // They are then appended after every unmatched column in ascending colpos order.
                // The index only advances when nothing is removed, because RemoveAt shifts the
                // next column into slot i. Fields sharing one colpos keep their grid order.
                for (int i = 0; i < grid.Columns.Count;)
                {
                    SmartGridColumn col = grid.Columns[i];
                    var columnName = grid.Columns[i].ColumnName;
                    if (fieldTitleDict.ContainsKey(columnName))
                    {
                        grid.Columns[i].HeaderText = fieldTitleDict[columnName];
                        grid.Columns[i].Visible = true;
                        // A matched column gets 25 units of width per character of its saved
                        // title, for example a 4-character title gives 100. Example of the
                        // reorder: for columns [A,B,C,D] with saved B at position 2 and D at
                        // position 1, the result is [A,C,D,B].
                        grid.Columns[i].Width = grid.Columns[i].HeaderText.Length * 25;
                        int pos = fieldPosDict[columnName];
                        if (!colDict.ContainsKey(pos))
                        {
                            colDict.Add(pos, new List<SmartGridColumn>());
                        }
                        colDict[pos].Add(grid.Columns[i]);
                        grid.Columns.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                // A SortedDictionary yields its keys in ascending order, so lower saved positions
                // come first.
                foreach (List<SmartGridColumn> cols in colDict.Values)
                {
                    foreach (SmartGridColumn col in cols)
                    {
                        grid.Columns.Add(col);
                    }
                }
            }
            Grids.Add(grid);
        }

        /// <summary>
        /// Adds the control-grid columns in display order. MBVoucherID and EditState exist only in
        /// the grid and have no column in the newMBVouCtrlDataTable schema. The IsTitle column is
        /// created early but added last, after AllowSetOrderMode. GridsDateBind then appends the
        /// width, negative format, record, read-only, required, display-list, group and sort
        /// columns.
        /// </summary>
        void InitVouGridColumns(TongGrid grid)
        {
            var gridColumn1 = new TextBoxColumn("ID", "ID") { Visible = false };
            grid.Columns.Add(gridColumn1);
            var gridColumn0 = new CheckBoxColumn("IsSelected", "显示") { Width = 100 };
            grid.Columns.Add(gridColumn0);
            var gridColumn2 = new TextBoxColumn("Name", "名称") { Visible = false };
            grid.Columns.Add(gridColumn2);
            var gridColumn3 = new TextBoxColumn("FieldType", "字段类型") { Visible = false };
            grid.Columns.Add(gridColumn3);
            var gridColumn4 = new TextBoxColumn("Title", "字段名称") { Width = 120, ReadOnly = true };
            grid.Columns.Add(gridColumn4);
            // The display-result caption column is editable but hidden unless ShowSetTitle is set.
            var gridColumn5 = new TextBoxColumn("ShowTitle", "显示结果") { Width = 120, Visible = false };
            if (ShowSetTitle)
            {
                gridColumn5.Visible = true;
            }
            grid.Columns.Add(gridColumn5);
            var gridColumn10 = new CheckBoxColumn("AllowScan", "扫描") { Width = 120, Visible = false };
            if (ShowScan)
            {
                gridColumn10.Visible = true;
            }
            grid.Columns.Add(gridColumn10);
            var gridColumn6 = new TextBoxColumn("CtlIndex", "显示顺序") { Visible = false };
            grid.Columns.Add(gridColumn6);
            var gridColumn7 = new TextBoxColumn("MBVoucherID", "MBVoucherID") { Visible = false };
            grid.Columns.Add(gridColumn7);
            var gridColumn8 = new TextBoxColumn("EditState", "EditState") { Visible = false, DataType = "string" };
            grid.Columns.Add(gridColumn8);
            var gridColumn9 = new CheckBoxColumn("AllowSelect", "允许设置显示与否") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn9);
            var gridColumn11 = new CheckBoxColumn("AllowSetTitle", "允许设置为标题") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn11);
            var gridColumn12 = new CheckBoxColumn("AllowSetScan", "允许设置为扫描") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn12);
            var gridColumn13 = new CheckBoxColumn("AllowSetDisplayList", "允许设置为列表显示") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn13);
            var gridColumn14 = new CheckBoxColumn("IsTitle", "显示成标题样式") { Width = 100, Visible = false };
            if (ShowTitle)
            {
                gridColumn14.Visible = true;
            }
            var gridColumn15 = new CheckBoxColumn("AllowRecord", "允许设置显示与否") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn15);
            var gridColumn16 = new CheckBoxColumn("AllowSetWidth", "允许设置宽度") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn16);
            var gridColumn17 = new CheckBoxColumn("AllowSetReadOnly", "允许设置可改") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn17);
            var gridColumn18 = new CheckBoxColumn("AllowSetNone", "允许设置必录") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn18);
            var gridColumn19 = new CheckBoxColumn("AllowSetGroup", "允许设置分组") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn19);
            var gridColumn20 = new CheckBoxColumn("AllowSetOrderMode", "允许设置排序") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn20);

            grid.Columns.Add(gridColumn14);
        }

        /// <summary>
        /// Adds the field-list grid columns. Caption is read-only and ShowCaption holds the user's
        /// text. ColPos and EditState stay hidden, and the AllowX columns are hidden flags that
        /// travel with each row.
        /// </summary>
        void InitColGridColumns(TongGrid grid)
        {
            var gridColumn1 = new TextBoxColumn("ID", "ID") { Visible = false };
            grid.Columns.Add(gridColumn1);
            var gridColumn2 = new TextBoxColumn("Field", "名称") {ReadOnly = false, Visible = false, Width = 100};
            grid.Columns.Add(gridColumn2);
            var gridColumn3 = new TextBoxColumn("FieldType", "字段类型") { Visible = false };
            grid.Columns.Add(gridColumn3);

            var gridColumn0 = new CheckBoxColumn("IsSelected", "显示") { Width = 100 };
            grid.Columns.Add(gridColumn0);

            var gridColumn4 = new TextBoxColumn("Caption", "字段名称") {ReadOnly = true, DataType = "string", Width = 120};
            grid.Columns.Add(gridColumn4);

            var gridColumn5 = new TextBoxColumn("ShowCaption", "显示结果") { ReadOnly = false, DataType = "string", Width = 120, Visible = false };
            // ShowCaption is always shown in print mode, regardless of the ShowSetTitle flag.
            if (parameterName.ToLower().Equals("mbprint") || ShowSetTitle)
            {
                gridColumn5.Visible = true;
            }
            grid.Columns.Add(gridColumn5);

            var gridColumn14 = new CheckBoxColumn("IsTitle", "显示成标题样式") { Width = 160, Visible = false };
            if (ShowTitle)
            {
                gridColumn14.Visible = true;
            }
            grid.Columns.Add(gridColumn14);
            var gridColumn10 = new TextBoxColumn("ColPos", "显示顺序") { Visible = false };
            grid.Columns.Add(gridColumn10);
            var gridColumn11 = new TextBoxColumn("EditState", "EditState") { Visible = false, DataType = "string" };
            grid.Columns.Add(gridColumn11);
            var gridColumn12 = new CheckBoxColumn("AllowSelect", "允许设置显示与否") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn12);
            var gridColumn13 = new CheckBoxColumn("AllowSetTitle", "允许设置为标题") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn13);

            var gridColumn16 = new CheckBoxColumn("AllowRecord", "允许设置显示与否") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn16);
            var gridColumn17 = new CheckBoxColumn("AllowSetWidth", "允许设置宽度") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn17);
            var gridColumn18 = new CheckBoxColumn("AllowSetGroup", "允许设置分组") { Width = 100, Visible = false };
            grid.Columns.Add(gridColumn18);
        }

        /// <summary>
        /// Returns the saved title and position rows for one grid ID; GridsDateBind reads the
        /// "field", "title" and "colpos" columns from them.
        /// </summary>
        private DataTable GetGridShowTitleSetting(string Parametervalue)
        {
            return (ServiceFactory.getService() as IMBVoucherDesignService).GetGridShowTitleSetting(Parametervalue);
        }



        /// <summary>
        /// The combo's item values are "True" and "False", while the rows hold the display text
        /// produced by colIsNegativeFormat; the save methods map that text back to lower-case
        /// "true" or "false".
        /// </summary>
        void InitTableComboxColumnItem(TongGrid grid, bool visible)
        {
            var gridColumn1 = new ComboColumn
            {
                Title = "负数显示方式",
                Name = "IsNegativeFormat",
                Width = new Unit(160),
                ReadOnly = false,
                Visible = visible
            };
            gridColumn1.Items.Add(new ListItem("显示红字", "True"));
            gridColumn1.Items.Add(new ListItem("正常显示", "False"));
            grid.Columns.Add(gridColumn1);
        }


        void InitRecordColumnItem(TongGrid grid, bool visible)
        {
            var gridColumn1 = new CheckBoxColumn("IsRecord", "记忆") { Width = 100, Visible = visible };
            grid.Columns.Add(gridColumn1);

        }

        /// <summary>
        /// Lists the groups for the current source and grid as Title/ID pairs. Adding string.Empty
        /// turns DBNull cells into empty strings.
        /// </summary>
        void InitTableVouGroupColumnItem(TongGrid grid, bool ishead, bool visible)
        {
            var gridColumn1 = new ComboColumn
            {
                Title = "所属分组",
                Name = "GroupID",
                Width = new Unit(100),
                ReadOnly = false,
                Visible = visible
            };
            foreach (DataRow row in mbVouDesService.GetMBVouGroupDT(sourceName, parameterValue, ishead).Rows)
            {
                gridColumn1.Items.Add(new ListItem(row["Title"] + string.Empty, row["ID"] + string.Empty));
            }
            grid.Columns.Add(gridColumn1);
        }

        /// <summary>
        /// The "no sort" item has an empty value, which matches the empty OrderMode that
        /// SaveMBVouMetaData stores for any text other than ascending or descending.
        /// </summary>
        void InitVouOrderModeColumnItem(TongGrid grid, bool visible)
        {
            var gridColumn1 = new ComboColumn
            {
                Title = "排序",
                Name = "OrderMode",
                Width = new Unit(100),
                ReadOnly = false,
                Visible = visible
            };
            gridColumn1.Items.Add(new ListItem("升序", "ASC"));
            gridColumn1.Items.Add(new ListItem("降序", "DESC"));
            gridColumn1.Items.Add(new ListItem("无排序", ""));
            grid.Columns.Add(gridColumn1);
        }

        /// <summary>
        /// Refills colGroup from the voucher's group list so PreVoucherDataTable can turn group IDs
        /// into titles; the ID becomes the lookup value as a string.
        /// </summary>
        void InitVouGroupCollection(string sourceName)
        {
            var solDTO = mbVouDesService.GetMBVouInfo(sourceName);
            colGroup.Clear();
            foreach (var item in solDTO.VouGroups)
            {
                colGroup.Add(item.Title, item.ID.ToString());
            }
        }

        /// <summary>
        /// The group combo is read-only, and its items are fetched only when it is visible, so a
        /// hidden column makes no service call.
        /// </summary>
        void InitColGroupColumnItem(TongGrid grid, bool visible)
        {
            var gridColumn1 = new ComboColumn
            {
                Title = "所属分组",
                Name = "GroupID",
                ReadOnly = true,
                Width = new Unit(100),
                Visible = visible
            };

            if (visible)
            {
                var solDTO = mbVouDesService.GetMBColSolDTO(sourceName);
                foreach (var item in solDTO.ColGroups)
                {
                    gridColumn1.Items.Add(new ListItem(item.Title, item.ID.ToString()));
                }
            }

            grid.Columns.Add(gridColumn1);
        }

        /// <summary>
        /// Same refill as InitVouGroupCollection, but the groups come from the column-set solution.
        /// </summary>
        void InitColGroupCollection(string sourceName)
        {
            var solDTO = mbVouDesService.GetMBColSolDTO(sourceName);
            colGroup.Clear();
            foreach (var item in solDTO.ColGroups)
            {
                colGroup.Add(item.Title, item.ID.ToString());
            }
        }

        /// <summary>
        /// Hidden unless ShowRowWidth is set. Its item values are "100.0" and "50.0", while the
        /// rows carry the display texts from colRowWidth.
        /// </summary>
        void InitTableRowWidthItem(TongGrid grid)
        {
            var gridColumn1 = new ComboColumn
            {
                Title = "列宽",
                Name = "RowWidth",
                Width = new Unit(100),
                ReadOnly = false,
                Visible = false
            };
            if (ShowRowWidth)
            {
                gridColumn1.Visible = true;
            }
            gridColumn1.Items.Add(new ListItem("1行", "100.0"));
            gridColumn1.Items.Add(new ListItem("1/2行", "50.0"));
            grid.Columns.Add(gridColumn1);
        }



        /// <summary>
        /// 设置控件的DataSource
        /// </summary>
        void SetControls()
        {
            RadTabStrip1.Tabs.Clear();
            RadMultiPage1.PageViews.Clear();
            GridsDateBind();
            foreach (TongGrid grid in Grids)
            {
                if (parameterName.ToLower().Equals("mbcolumn") || parameterName.ToLower().Equals("mbcolumnsplit") || parameterName.ToLower().Equals("tab") || parameterName.ToLower().Equals("table")
                    || parameterName.ToLower().Equals("column") || parameterName.ToLower().Equals("mbprint") || parameterName.ToLower().Equals("search"))
                {
                    RadTabStrip1.Tabs.Add(new Tab("列表", grid.ID));
                }
                else if (parameterName.ToLower().IndexOf("mbtab") > -1 || parameterName.ToLower().IndexOf("mbtable") > -1)
                {
                    RadTabStrip1.Tabs.Add(new Tab("详情", grid.ID));
                }
                var pageView = new PageView();
                RadMultiPage1.PageViews.Add(pageView);
                pageView.Controls.Add(grid);
            }
            // GridsDateBind always adds one grid, so Grids[0] exists here. The client LoadData
            // function runs after that grid loads.
            Grids[0].AfterLoadGrid = "LoadData";
        }

        #region AjaxMethod

        /// <summary>
        /// Fills the value lookups and the column groups before converting, because
        /// GetTableMetaDataFromMBColumnSol translates through all three. ToTable copies the default
        /// view, which has no sort, so rows keep the solution's order.
        /// </summary>
        [AjaxMethod]
        public DataTable GetMBColumnSet(string mbColSolName)
        {
            InitCollection();
            InitColGroupCollection(mbColSolName);
            MBColumnSetSolutionDTO colSolSet = null;
            colSolSet = mbVouDesService.GetMBColSolDTO(mbColSolName);
            return GetTableMetaDataFromMBColumnSol(colSolSet).DefaultView.ToTable();
        }

        /// <summary>
        /// Converts the raw column set and sorts by ColPos ascending, for example positions 3, 1, 2
        /// come back as 1, 2, 3.
        /// </summary>
        [AjaxMethod]
        public DataTable GetColumnset(string solName, string type)
        {
            DataTable columnSets = null;
            columnSets = mbVouDesService.GetColumnSets(solName,type);
            DataTable newCol = GetTableMetaDataFromColumnSet(columnSets);
            newCol.DefaultView.Sort = "ColPos";
            return newCol.DefaultView.ToTable();
        }

        /// <summary>
        /// Search items are returned sorted by ColPos, which GetTableMetaDataFromSearchItems fills
        /// from OrderNum.
        /// </summary>
        [AjaxMethod]
        public DataTable GetSearchItems(string SearchName)
        {
            DataTable searchItemsDT = null;
            searchItemsDT = mbVouDesService.GetSearchItems(SearchName);
            DataTable newCol = GetTableMetaDataFromSearchItems(searchItemsDT);
            newCol.DefaultView.Sort = "ColPos";
            return newCol.DefaultView.ToTable();
        }

        /// <summary>
        /// Skips system columns. The negative format becomes display text only when the column
        /// allows negatives, for example IsNegativeFormat true gives "true" and then "显示红字";
        /// otherwise it stays empty. A width with no matching text falls back to "1/2行". Status is
        /// 0, AllowRecord and IsRecord are false, and AllowSetWidth is true.
        /// </summary>
        DataTable GetTableMetaDataFromMBColumnSol(MBColumnSetSolutionDTO mbColSolDTO)
        {
            DataTable newCol = newMBColSetDataTable();
            newCol.Clear();
            foreach (MBColumnSetDTO col in mbColSolDTO.MBColumnSetDTOs)
            {
                if (!col.IsSystem)
                {
                    string isNegativeFormat = string.Empty;
                    string groupid = string.Empty;
                    if (col.CanNegative)
                    {
                        isNegativeFormat = colIsNegativeFormat.GetTextByValue(col.IsNegativeFormat ? "true" : "false");
                    }
                    groupid = colGroup.GetTextByValue(col.Groupid.ToString()+string.Empty);
                    string rowWidth = colRowWidth.GetTextByValue(col.RowWidth.ToString());
                    if (string.IsNullOrWhiteSpace(rowWidth))
                    {
                        rowWidth = "1/2行";
                    }

                    newCol.Rows.Add(col.ID, col.Field, col.Caption, col.ShowCaption, col.FieldType, col.ColPos,
                                    col.IsSelected, rowWidth, isNegativeFormat, col.AllowSetTitle,
                                    col.IsTitle, 0, col.AllowSelect, groupid, false, false, true, col.AllowSetGroup);
                }
            }
            return newCol;
        }

        /// <summary>
        /// Skips the field named "id" in any letter case. Caption fills both Caption and
        /// ShowCaption, Display fills IsSelected, and the remaining settings take fixed defaults,
        /// with AllowSelect the only one set to true.
        /// </summary>
        DataTable GetTableMetaDataFromColumnSet(DataTable columnSet)
        {
            DataTable newCol = newMBColSetDataTable();
            newCol.Clear();
            foreach (DataRow row in columnSet.Rows)
            {
                if (!(row["Field"].ToString().ToLower()=="id"))
                {
                    newCol.Rows.Add(row["ID"], row["Field"], row["Caption"], row["Caption"], row["FieldType"], row["ColPos"],
                                row["Display"], 0, false, false, false, 0, true, 0,
                                false, false, false, false);
                }
            }
            return newCol;
        }

        /// <summary>
        /// Skips "id" and maps FieldName, FieldTitle and OrderNum to Field, Caption and
        /// ShowCaption, and ColPos. An item counts as selected only when PlanItemID is non-null and
        /// above 0, for example 5 gives true while 0 or DBNull gives false. Null AllowRecord and
        /// IsRecord become false.
        /// </summary>
        DataTable GetTableMetaDataFromSearchItems(DataTable searchItemsDT)
        {
            DataTable newCol = newMBColSetDataTable();
            newCol.Clear();
            foreach (DataRow row in searchItemsDT.Rows)
            {
                if (!(row["FieldName"].ToString().ToLower() == "id"))
                {
                    var isSelected = row["PlanItemID"] == DBNull.Value
                        ? false
                        : (Convert.ToInt32(row["PlanItemID"]) > 0 ? true : false);
                    newCol.Rows.Add(row["ID"], row["FieldName"], row["FieldTitle"], row["FieldTitle"], "", row["OrderNum"],
                                isSelected, 0, false, false, 0,
                                0, true, 0,
                                row["AllowRecord"] == DBNull.Value?false:row["AllowRecord"], row["IsRecord"] == DBNull.Value ? false : row["IsRecord"], false, false);
                }
            }
            return newCol;
        }

        /// <summary>
        /// Loads head controls (ishead true, index from CtlIndex). The lookups and voucher groups
        /// are filled first because PreVoucherDataTable then swaps GroupID and RowWidth values for
        /// their texts.
        /// </summary>
        [AjaxMethod]
        public DataTable GetMBVoucherControls(string mbVoucherName, string type, bool hasGroup)
        {
            InitCollection();
            InitVouGroupCollection(mbVoucherName);
            DataTable controls = null;
            controls = mbVouDesService.GetMBVouCtrls(mbVoucherName, type, hasGroup);
            DataTable newCol = GetTableMetaDataFromMBVouInfo(controls, true);
            newCol = newCol.DefaultView.ToTable();
            return PreVoucherDataTable(newCol);
        }

        /// <summary>
        /// Loads table columns (ishead false). The index comes from ColIndex, and sort-order
        /// settings are read as well.
        /// </summary>
        [AjaxMethod]
        public DataTable GetMBVoucherTableCols(string mbVoucherName, string mbTableName, bool hasGroup)
        {
            InitCollection();
            InitVouGroupCollection(mbVoucherName);
            DataTable controls = null;
            controls = mbVouDesService.GetMBVouTableCols(mbVoucherName, mbTableName, hasGroup);
            DataTable newCol = GetTableMetaDataFromMBVouInfo(controls, false);
            newCol = newCol.DefaultView.ToTable();
            return PreVoucherDataTable(newCol);
        }

        /// <summary>
        /// Copies each non-"id" row into the control schema in column order. IsSelected,
        /// AllowSelect, ReadOnly, AllowNone and, when negatives are allowed, IsNegativeFormat are
        /// cast straight to int, so those cells must be non-null integers; the other flags treat
        /// DBNull as false.
        /// </summary>
        DataTable GetTableMetaDataFromMBVouInfo(DataTable mbdata, bool ishead)
        {
            DataTable newCol = newMBVouCtrlDataTable();
            newCol.Clear();
            foreach (DataRow row in mbdata.Rows)
            {
                if (!(row["Name"].ToString().ToLower() == "id"))
                {
                    string isNegativeFormat = string.Empty;
                    if ((row["CanNegative"] == DBNull.Value ? false : (bool)row["CanNegative"]))
                    {

                        // A stored 1 means "true", which maps to the red-text option; any other
                        // integer maps to "false".
                        isNegativeFormat = colIsNegativeFormat.GetTextByValue((int)row["IsNegativeFormat"] == 1 ? "true" : "false");
                    }
                    var ordermode = string.Empty;
                    bool allowSetOrdermode = false;
                    if (!ishead)
                    {
                        // Only table columns carry a sort order: "Asc" becomes "asc" and then
                        // "升序", and DBNull or any unknown value becomes "无排序". Head controls keep
                        // an empty order and AllowSetOrderMode false.
                        switch (row["OrderMode"] == DBNull.Value ? string.Empty : row["OrderMode"].ToString().ToLower())
                        {
                            case "asc":
                                ordermode = "升序";
                                break;
                            case "desc":
                                ordermode = "降序";
                                break;
                            default:
                                ordermode = "无排序";
                                break;
                        }
                        allowSetOrdermode = row["AllowSetOrderMode"] != DBNull.Value && (bool)row["AllowSetOrderMode"];
                    }

                    // RowWidth DBNull becomes "50.00". ReadOnly and AllowNone are inverted, so a
                    // stored 0 yields true and 1 yields false. GroupID and RowWidth stay raw here
                    // and are translated afterwards by PreVoucherDataTable.
                    newCol.Rows.Add(row["ID"], row["Name"], row["Title"], row["ShowTitle"], row["FieldType"],
                                    ishead ? row["CtlIndex"] : row["ColIndex"], (int)row["IsSelected"] == 1 ? true : false, row["RowWidth"] == DBNull.Value ? "50.00" : row["RowWidth"].ToString(), isNegativeFormat, row["GroupID"].ToString(), 0, (int)row["AllowSelect"] == 1 ? true : false,
                                    row["AllowSetTitle"] == DBNull.Value ? false : row["AllowSetTitle"], row["IsTitle"] == DBNull.Value ? false : row["IsTitle"], row["AllowRecord"] == DBNull.Value ? false : row["AllowRecord"], row["IsRecord"] == DBNull.Value ? false : row["IsRecord"],
                                    row["AllowSetWidth"] == DBNull.Value ? false : row["AllowSetWidth"], (int)row["ReadOnly"] == 0 ? true : false, row["AllowSetReadOnly"] == DBNull.Value ? false : row["AllowSetReadOnly"], (int)row["AllowNone"] == 0 ? true : false,
                                    row["AllowSetNone"] == DBNull.Value ? false : row["AllowSetNone"], row["AllowSetGroup"] == DBNull.Value ? false : row["AllowSetGroup"], ordermode, allowSetOrdermode, row["AllowScan"] == DBNull.Value ? false : row["AllowScan"], row["AllowSetScan"] == DBNull.Value ? false : row["AllowSetScan"], row["AllowDisplayList"]==DBNull.Value?false:row["AllowDisplayList"], row["AllowSetDisplayList"]==DBNull.Value?false:row["AllowSetDisplayList"]);
                }
            }
            return newCol;
        }

        /// <summary>
        /// Replaces each row's stored GroupID and RowWidth with their display texts in place, for
        /// example RowWidth "50.00" becomes "1/2行" and a group ID becomes that group's title. It
        /// relies on colGroup and colRowWidth already being filled.
        /// </summary>
        DataTable PreVoucherDataTable(DataTable dt)
        {
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["GroupID"] != null)
                    {
                        dt.Rows[i]["GroupID"] = colGroup.GetTextByValue(dt.Rows[i]["GroupID"].ToString());
                    }
                    if (dt.Rows[i]["RowWidth"] != null)
                    {
                        dt.Rows[i]["RowWidth"] = colRowWidth.GetTextByValue(dt.Rows[i]["RowWidth"].ToString());

                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Converts the posted rows and maps the display texts back to stored values: negative
        /// format "正常显示" becomes "false" and width "1行" becomes "100.00". Empty cells are left
        /// alone. Only the service call is inside the try, so a failure while mapping propagates
        /// instead of returning false.
        /// </summary>
        [AjaxMethod]
        public bool SaveMBColumnSetMetaData(string mbColSolName, JavaScriptObject dtAjax,
                                            string separator, bool mustSelect)
        {
            InitCollection();
            DataTable newCol = ConvertJSONObjectToMBColDataTable(dtAjax);
            bool hasRowWidth = newCol.Columns.Contains("RowWidth");
            if (newCol.Rows.Count > 0)
            {
                foreach (DataRow row in newCol.Rows)
                {
                    if (!string.IsNullOrEmpty(row["IsNegativeFormat"] + string.Empty))
                    {
                        row["IsNegativeFormat"] = colIsNegativeFormat[row["IsNegativeFormat"] + string.Empty].ToLower();
                    }
                    if (hasRowWidth)
                    {
                        if (!string.IsNullOrEmpty(row["RowWidth"] + string.Empty))
                        {
                            row["RowWidth"] = colRowWidth[row["RowWidth"] + string.Empty];
                        }
                    }
                }
            }
            try
            {
                mbVouDesService.SaveMBColSolDTO(mbColSolName, newCol, separator, mustSelect);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only RowWidth is mapped back; IsNegativeFormat and the other fields go to the service as
        /// posted. Here the mapping is inside the try, so any failure, conversion included, returns
        /// false.
        /// </summary>
        [AjaxMethod]
        public bool SaveMBPrintColumnSetMetaData(string mbColSolName, JavaScriptObject dtAjax, string printParas)
        {
            InitCollection();
            DataTable newCol = ConvertJSONObjectToMBColDataTable(dtAjax);

            try
            {
                if (newCol.Rows.Count > 0)
                {
                    if (newCol.Columns.Contains("RowWidth"))
                    {
                        foreach (DataRow row in newCol.Rows)
                        {
                            if (!string.IsNullOrEmpty(row["RowWidth"] + string.Empty))
                            {
                                row["RowWidth"] = colRowWidth[row["RowWidth"] + string.Empty];
                            }
                        }
                    }
                }
                mbVouDesService.SaveMBPrintColSolDTO(mbColSolName, newCol, printParas);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// The sourceName and parameterValue parameters hide the page fields of the same names. The
        /// group lookup is rebuilt from the service on each call, mapping title to ID, because the
        /// posted GroupID holds the title shown in the combo.
        /// </summary>
        [AjaxMethod]
        public bool SaveMBVouMetaData(string sourceName, string parameterValue, JavaScriptObject dtAjax, string type, bool mustSelect)
        {
            InitCollection();
            DataTable newCol = ConvertJSONObjectToVouDataTable(dtAjax);
            bool ishead = true;
            if (type.ToLower().Equals("mbtable"))
            {
                ishead = false;
            }

            DataTable MBVouGroupDT = mbVouDesService.GetMBVouGroupDT(sourceName, parameterValue, ishead);
            MbCol coGroupID = new MbCol();
            coGroupID.Clear();
            foreach (DataRow row in MBVouGroupDT.Rows)
            {
                coGroupID.Add(row["Title"] + string.Empty, row["ID"] + string.Empty);
            }

            if (newCol.Rows.Count > 0)
            {
                foreach (DataRow row in newCol.Rows)
                {
                    if (!string.IsNullOrEmpty(row["IsNegativeFormat"] + string.Empty))
                    {
                        row["IsNegativeFormat"] = colIsNegativeFormat[row["IsNegativeFormat"] + string.Empty].ToLower();
                    }
                    if (!string.IsNullOrEmpty(row["RowWidth"] + string.Empty))
                    {
                        row["RowWidth"] = colRowWidth[row["RowWidth"] + string.Empty];
                    }

                    if (!string.IsNullOrEmpty(row["GroupID"] + string.Empty))
                    {

                        row["GroupID"] = coGroupID[row["GroupID"] + string.Empty];
                    }
                    // Only table columns have a sort order: "升序" becomes "ASC", "降序" becomes
                    // "DESC", and anything else, including empty, becomes "". ReadOnly and
                    // AllowNone are sent in the grid's inverted sense, since nothing here reverses
                    // them.
                    if (!ishead)
                    {
                        var temp = row["OrderMode"] + string.Empty;
                        switch (temp)
                        {
                            case "升序":
                                temp = "ASC";
                                break;
                            case "降序":
                                temp = "DESC";
                                break;
                            default:
                                temp = "";
                                break;
                        }
                        row["OrderMode"] = temp;
                    }
                }

            }
            try
            {
                // Saving depends on type, case-insensitive: "mbtab" saves head controls and
                // "mbtable" saves table columns. Any other type saves nothing yet still returns
                // true.
                if (type.ToLower().Equals("mbtab"))
                {
                    mbVouDesService.SaveMBVouCtrls(newCol, mustSelect, parameterValue, sourceName);
                }
                else if (type.ToLower().Equals("mbtable"))
                {
                    mbVouDesService.SaveMBVouTableCols(newCol, mustSelect, parameterValue, sourceName);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// No lookup translation happens here, so the posted values reach SaveColSolDTO exactly as
        /// the grid holds them; any exception becomes false.
        /// </summary>
        [AjaxMethod]
        public bool SaveColumnSetMetaData(string sourceName, string parameterName, JavaScriptObject dtAjax, bool mustSelect)
        {
            DataTable newCol = ConvertJSONObjectToMBColDataTable(dtAjax);
            try
            {
                mbVouDesService.SaveColSolDTO(newCol, parameterName, sourceName, mustSelect);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Posted search-item rows are saved unchanged; any exception from the service becomes
        /// false.
        /// </summary>
        [AjaxMethod]
        public bool SaveSearchItemMetaData(string searchName, JavaScriptObject dtAjax)
        {
            DataTable newCol = ConvertJSONObjectToMBColDataTable(dtAjax);
            try
            {
                mbVouDesService.SaveSearchItems(searchName, newCol);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null for a null or empty name without calling the service.
        /// </summary>
        [AjaxMethod]
        public MBColumnSetSolutionDTO GetMbColSolDTO(string mbColSolName)
        {
            if (string.IsNullOrEmpty(mbColSolName))
            {
                return null;
            }
            return mbVouDesService.GetMBColSolDTO(mbColSolName);
        }

        [AjaxMethod]
        public bool IsMustSelect(string parameterName, string parameterValue, string sourceName)
        {
            return mbVouDesService.IsMustSelect(parameterName, parameterValue, sourceName);
        }


        /// <summary>
        /// Reads the first row only, so the service must return at least one row, and PrintCount
        /// must convert to an int. The anonymous object reaches the client with PrinterType,
        /// PrintCount and PrintTitle properties.
        /// </summary>
        [AjaxMethod]
        public object GetMbPrintParas(string sourceName)
        {
            var dt = mbVouDesService.GetMbPrintParas(sourceName);
            string printerType = dt.Rows[0]["PrinterType"].ToString();
            int printCount = Convert.ToInt32(dt.Rows[0]["PrintCount"]);
            string printTitle = dt.Rows[0]["PrintTitle"].ToString();
            return new
            {
                PrinterType = printerType,
                PrintCount = printCount,
                PrintTitle = printTitle
            };
        }

        /// <summary>
        /// Fills a fresh field-list schema table from the posted JSON and skips the Status field,
        /// so Status never reaches the save calls.
        /// </summary>
        DataTable ConvertJSONObjectToMBColDataTable(JavaScriptObject dtAjax)
        {
            DataTable dt = newMBColSetDataTable();
            List<String> ignoreFields = new List<string> { "Status" };
            return ConvertJSON.ConvertJSONObjectToDataTable(dt, dtAjax, ignoreFields);
        }

        /// <summary>
        /// Same conversion into the control schema used by SaveMBVouMetaData, again skipping
        /// Status.
        /// </summary>
        DataTable ConvertJSONObjectToVouDataTable(JavaScriptObject dtAjax)
        {
            DataTable dt = newMBVouCtrlDataTable();
            List<String> ignoreFields = new List<string> { "Status" };
            return ConvertJSON.ConvertJSONObjectToDataTable(dt, dtAjax, ignoreFields);
        }

        #endregion
    }
}
