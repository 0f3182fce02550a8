/*
 * Serves a voucher design page where a user edits how the header, footer and body fields of one
 * voucher are titled, shown, required, ordered and summed. On first load, Page_Load reads the
 * voucher and GridsDateBind builds one TongGrid for each visible tab and body table. SetControls
 * then places each grid on its own tab page, and the client fills the grids through the Ajax
 * readers, which turn voucher metadata into rows shaped like the static dtSchema. Edits come back
 * either through the Ajax SaveVoucherMetaData call or the btnSave_Click postback; both write
 * through the voucher design services and then call VoucherHelper.ResetVoucher. The static fields
 * (dtSchema, tbTemplate, the CollSum lookups and the services) are shared by every request, while
 * voucherInfo is reloaded on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.UIP;
using AjaxPro;
using Ufida.T.UIP.Base;
using System.Text.RegularExpressions;
using System.Xml;
using Ufida.T.EAP.Interface.DTO;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.SM.DTO.VoucherSetting;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.Domains;
using Lanmeria.EAP.RWS.UIP.App_Code;
using LinkColumn = Ufida.T.EAP.DataStruct.Context.LinkColumn;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// 单据右边的表头表尾区域，主要展示与表头表尾有关的信息
    /// </summary>
    [AjaxNamespace("CommonPage_CardDesigner_VoucherDesignRight")]
    public class VoucherDesignRight : BasePage
    {
        #region 页面初始化函数
        #region 页面用到的控件
        /// <summary>
        /// 页面头部的Div
        /// </summary>
        private readonly HtmlHead Head1 = new HtmlHead()
        {
            ID = "Head1"
        };

        /// <summary>
        /// 页面显示的单据标题区域(常量)
        /// </summary>
        private readonly Label LabTitle = new Label()
        {
            ID = "LabTitle"
        };

        /// <summary>
        /// 单据标题文本框
        /// </summary>
        private readonly TextBox TxtTitle = new TextBox()
        {
            ID = "TxtTitle",
            Width = new Unit("160px"),
            MaxLength = 30,
            ReadOnly = true
        };

        /// <summary>
        /// 复制按钮
        /// </summary>
        private readonly Button btnCopy = new Button()
        {
            CssClass = "btn_normal",
            ID = "btnCopy",
            OnClientClick = "return CopyVoucher();",
            Text = "复制"
        };

        /// <summary>
        /// 删除按钮
        /// </summary>
        private readonly Button btnDel = new Button()
        {
            CssClass = "btn_normal",
            ID = "btnDel",
            OnClientClick = "return DelVoucher();",
            Text = "删除"
        };

        /// <summary>
        /// 页签管理按钮
        /// </summary>
        private readonly Button btnVoucherTabManage = new Button()
        {
            CssClass = "btn_normal",
            ID = "btnVoucherTabManage",
            OnClientClick = "return VoucherTabManage();",
            Text = "页签管理"
        };

        /// <summary>
        /// 按表单据的表名
        /// </summary>
        private readonly TextBox txtLocation = new TextBox()
        {
            ID = "txtLocation",
            CssClass = "textbox_normal"
        };

        /// <summary>
        /// 其他移动按钮
        /// </summary>
        private readonly Button btnLocation = new Button()
        {
            UseSubmitBehavior = false,
            ID = "btnLocation",
            CssClass = "btn_normal",
            OnClientClick = "Location();return false"
        };

        /// <summary>
        /// 表体属性页
        /// </summary>
        private readonly TabStrip RadTabStrip1 = new TabStrip()
        {
            ID = "RadTabStrip1",
            MultiPageID = "RadMultiPage1",
            OnClientTabSelected = "tgSumSelectedTab",
            OnClientTabSelecting = "AllDataCheck",
            SelectedIndex = 0,
            Skin = "Ufida",
            Align = TabStripAlign.Justify,
            Width = new Unit("100%"),
            MustRenderHtml = true
        };

        /// <summary>
        /// 表体属性页面
        /// </summary>
        private readonly MultiPage RadMultiPage1 = new MultiPage()
        {
            ID = "RadMultiPage1",
            SelectedIndex = 0,
            Width = new Unit("830px"),
            MustRenderHtml = true
        };

        /// <summary>
        /// 移动到区域
        /// </summary>
        private readonly PlaceHolder plhMove = new PlaceHolder()
        {
            ID = "plhMove"
        };

        /// <summary>
        /// 汇总明细关闭提示
        /// </summary>
        private readonly HtmlGenericControl sumSelectTip = new HtmlGenericControl("span")
        {
            ID = "sumSelectTip",
            Visible = false
        };

        /// <summary>
        /// 表体区大小不能向下扩展
        /// </summary>
        private readonly CheckBox IsNotDownInternal = new CheckBox()
        {
            ID = "IsNotDownInternal",
            Text = "表体区大小固定"
        };

        /// <summary>
        /// 列布局高级设置按钮
        /// </summary>
        private readonly Button btnAdvanceSet = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btnAdvanceSet",
            TabIndex = 5,
            OnClientClick = "if (document.readyState != 'complete') return false;this.disabled='disabled'; ShowDialog('AdvanceSetWindow');return false;"
        };

        /// <summary>
        /// 引用基础档案属性按钮
        /// </summary>
        private readonly Button btnRefBaseFileProp = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btnRefBaseFileProp",
            TabIndex = 5,
            OnClientClick = "if (document.readyState != 'complete') return false;this.disabled='disabled';ShowRefBaseFilePropWindow();return false;",
            Text = "引用基础档案属性",
            ToolTip = "引用基础档案属性"
        };

        /// <summary>
        /// 保存按钮
        /// </summary>
        private readonly Button btnSave = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btnSave",
            TabIndex = 1,
            OnClientClick = "if (document.readyState != 'complete') return false;if(AllDataCheck()==false || CheckSumValidate() == false)return false; SaveData(); return false;"
        };

        /// <summary>
        /// 退出按钮
        /// </summary>
        private readonly Button btnCancel = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btnCancel",
            TabIndex = 2,
            OnClientClick = "CloseConfirm();return false;"
        };

        /// <summary>
        /// 网格控件1
        /// </summary>
        private readonly TongGrid TongGrid1 = new TongGrid()
        {
            ID = "TongGrid1",
            Height = new Unit("0px"),
            Width = new Unit("0px")
        };
        #endregion

        /// <summary>
        /// 向页面添加控件并设置资源文本
        /// </summary>
        protected override void Page_PreLoad()
        {
            // GetGlobalResourceObject is an instance member, so the resource-backed texts cannot
            // sit in the field initializers above. They are assigned here instead, just before
            // each control is handed to AddControls, one control per call.
            AddControls(new Control[] { Head1 });
            LabTitle.Text = GetGlobalResourceObject("Voucher", "Voucher8047");
            AddControls(new Control[] { LabTitle });
            AddControls(new Control[] { TxtTitle });
            AddControls(new Control[] { btnCopy });
            AddControls(new Control[] { btnDel });
            AddControls(new Control[] { btnVoucherTabManage });
            // Inline widths and alignment go in through AddStyle just before registration.
            // txtLocation and btnLocation make up the move-to box whose client handler is
            // Location(), and btnLocation takes its caption from a Voucher resource.
            txtLocation.AddStyle("width: 150px;");
            AddControls(new Control[] { txtLocation });
            btnLocation.AddStyle("vertical-align: top");
            btnLocation.Text = GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_MoveToName");
            AddControls(new Control[] { btnLocation });
            AddControls(new Control[] { RadTabStrip1 });
            // The height is capped at 620px so a long list of fields scrolls inside the page view
            // instead of stretching the whole page.
            RadMultiPage1.AddStyle("height:95%;max-height:620px;");
            AddControls(new Control[] { RadMultiPage1 });
            AddControls(new Control[] { plhMove });
            // The tip gets the "warm" CSS class and a left indent, but stays hidden unless
            // GridsDateBind meets a table with IsSumDetail set.
            sumSelectTip.Attributes["class"] = "warm";
            sumSelectTip.AddStyle("padding-left:65px;");
            AddControls(new Control[] { sumSelectTip });
            // Added for every voucher; SetControlsStatus then hides it, together with the
            // advanced-set and reference buttons, when the voucher lacks IsAllowUDI.
            AddControls(new Control[] { IsNotDownInternal });
            btnAdvanceSet.AddStyle("width:110px;");
            // The caption and the tooltip both come from the same Voucher resource key, so both
            // show the same text.
            btnAdvanceSet.Text = GetGlobalResourceObject("Voucher", "Voucher8016");
            btnAdvanceSet.ToolTip = GetGlobalResourceObject("Voucher", "Voucher8016");
            AddControls(new Control[] { btnAdvanceSet });
            btnRefBaseFileProp.AddStyle("width:138px;");
            AddControls(new Control[] { btnRefBaseFileProp });
            // Save and exit take their captions from the Common resource set rather than the
            // Voucher set used by the other buttons.
            btnSave.Text = GetGlobalResourceObject("Common", "CommonSave");
            btnSave.ToolTip = GetGlobalResourceObject("Common", "CommonSaveTip");
            AddControls(new Control[] { btnSave });
            btnCancel.Text = GetGlobalResourceObject("Common", "CommonExit");
            btnCancel.ToolTip = GetGlobalResourceObject("Common", "CommonExit");
            AddControls(new Control[] { btnCancel });
            // The grid is zero pixels wide and high, so it is on the page without taking any
            // visible space.
            AddControls(new Control[] { TongGrid1 });
        }

        /// <summary>
        /// 页面加载完成后替换页面中的资源文本
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Each call pairs a placeholder exactly as it appears in the page template text (a
            // literal ResourceHelper call or a Resources:Set,Key marker) with the resolved
            // resource value. The placeholder string must match the template character for
            // character, or that text is left unreplaced.
            AddReplaceText(context, "Resources.Voucher.Voucher8119", GetGlobalResourceObject("Voucher", "Voucher8119"));
            AddReplaceText(context, "ResourceHelper.GetResourceValue(\"Voucher\", \"VoucherDesignToTop\")", GetGlobalResourceObject("Voucher", "VoucherDesignToTop"));
            // The ThemeName token is swapped for the base page's current theme, so theme-relative
            // paths in the template follow the user's theme.
            AddReplaceText(context, "ThemeName", base.ThemeName);
            AddReplaceText(context, "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8013\")", GetGlobalResourceObject("Voucher", "Voucher8013"));
            AddReplaceText(context, "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8156\")", GetGlobalResourceObject("Voucher", "Voucher8156"));
            AddReplaceText(context, "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8014\")", GetGlobalResourceObject("Voucher", "Voucher8014"));
            AddReplaceText(context, "Resources:Voucher,Voucher8016", GetGlobalResourceObject("Voucher", "Voucher8016"));
            AddReplaceText(context, "Resources:Common,CommonSaveTip", GetGlobalResourceObject("Common", "CommonSaveTip"));
            AddReplaceText(context, "Resources:Common,CommonExit", GetGlobalResourceObject("Common", "CommonExit"));
            AddReplaceText(context, "ResourceHelper.GetResourceValue(\"Voucher\", \"VoucherDesignToBottom\")", GetGlobalResourceObject("Voucher", "VoucherDesignToBottom"));
            AddReplaceText(context, "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher801501\")", GetGlobalResourceObject("Voucher", "Voucher801501"));
            AddReplaceText(context, "Resources:Voucher,Voucher_FieldNameHolder", GetGlobalResourceObject("Voucher", "Voucher_FieldNameHolder"));
            // The base call runs only after every replacement has been queued on the context.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Wraps one id/text pair in a single-element ReplaceTextResult array, because
        /// context.AddResults takes an array.
        /// </summary>
        private static void AddReplaceText(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context, string id, object text)
        {
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]
            {
                new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = id, Text = text }
            });
        }
        #endregion
        #region 用到的变量
        /// <summary>
        /// Per-instance copy of the voucher being designed. Page_Load, btnSave_Click and the Ajax
        /// readers and savers each overwrite it with a fresh load, and GetDetailVisibleForSum and
        /// the title queue read whatever the latest load left here.
        /// </summary>
        private VoucherInfo voucherInfo;
        /// <summary>
        /// Holds the grid of a tab flagged FootTab. GridsDateBind keeps that grid out of Grids
        /// while looping and appends it afterwards, so it becomes the final tab. With several foot
        /// tabs, only the last one seen is kept.
        /// </summary>
        public TongGrid footTongGrid;
        /// <summary>
        /// Used by InitTableComboxColumnItem, GetIsCanParticipatedInVchCode and
        /// IsUserDefItemInCodePrefix to record service failures that are swallowed rather than
        /// shown.
        /// </summary>
        private Ufida.T.EAP.Logging.ILog log = Ufida.T.EAP.Logging.LogManager.GetLogger("VoucherDesignRight");
        /// <summary>
        /// Ordered list of grids, one per tab page: non-foot header tabs first, then body tables,
        /// then popup tables, then child tables, then the foot tab. SetControls, getScript and
        /// SetControlsStatus all rely on this order.
        /// </summary>
        public IList<TongGrid> Grids = new List<TongGrid>();
        /// <summary>
        /// The default is replaced in Page_Load by the VoucherName query string value before
        /// anything reads it.
        /// </summary>
        protected string strVoucherName = "PurchaseArrivalPeriodStart";
        protected string strDTOName = string.Empty;
        protected string strLoadJavaScript = string.Empty;//后面载入的javscript代码

        /// <summary>
        /// Queue of title edits. getLabelControlInfo, getVoucherInfo and SaveVoucherTableMetaData
        /// add an entry whenever a row's title differs from the stored one, and each save path
        /// sends every queued entry to AllUpdateTitleAndVisable.
        /// </summary>
        public IList<UpdateTitleInfo> lstUpdateTitle = new List<UpdateTitleInfo>();
        /// <summary>
        /// Text shown by the success alert that btnSave_Click registers; ReadResources sets it on
        /// every load.
        /// </summary>
        private string SaveSuccess = "SaveSuccess";
        #endregion

        #region 初始化单据右边表头和表尾
        #region 设置资源信息
        /// <summary>
        /// 设置资源信息
        /// </summary>
        private void ReadResources()
        {
            // A fixed literal is used here, not a resource lookup, so this message does not follow
            // the resource files.
            SaveSuccess = "保存成功";
        }
        #endregion
        #region 初始化数据
        //合计设置
        private void InitCollection()
        {
            // 汇总顺序和汇总顺序
            collSumOrder.Clear();
            // Maps each sum-order caption to its stored code "1", "2" or "3". The CollSum objects
            // are static and shared, so each collection is cleared first; otherwise every first
            // load would add the entries again.
            collSumOrder.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8140"), "1");
            collSumOrder.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8141"), "2");
            collSumOrder.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8160"), "3");

            collSumType.Clear();
            // An empty text/value pair comes first so that a column with no sum type maps blank to
            // blank in both directions (PreDealDataTable going out, the indexer coming back).
            collSumType.Add(string.Empty, string.Empty);
            collSumType.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8142"), "1");
            collSumType.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8143"), "2");
            collSumType.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8144"), "3");
            collSumType.Add(ResourceHelper.GetResourceValue("Voucher", "Voucher8145"), "4");

            collTabPages.Clear();
            // Only two tab pages are known, with the fixed names TabHead1 and TabFoot1.
            // getLabelControlInfo turns the grid text back into one of these names, and
            // GetVoucherTabMetaData turns the name into text. A label on a tab page with any other
            // name has no entry here.
            collTabPages.Add("表头", "TabHead1");
            collTabPages.Add("表尾", "TabFoot1");
        }
        #endregion
        #region 页面函数

        /// <summary>
        /// 页面管理首先调用
        /// 注：AJAX:注册Ajax页面无模板脚本
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The export type is registered for Ajax only when the request carries sys=1;
            // otherwise its methods are not exposed to this page.
            if (Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("sys") == "1")
            {
                AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(Ufida.T.EAP.UIP.Tools.ExportTableDataToSQL));
            }
            // Registers this page type with AjaxPro so the client script can call the [AjaxMethod]
            // members below.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(VoucherDesignRight));
            //检查登录状态
            try
            {
                // If the current user is not a UserInfo, the as-cast gives null and the resulting
                // exception lands in the same catch, so a missing session and a wrong user type
                // are handled the same way.
                if (!(Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo).IsLogin)
                {
                    throw new SessionException();
                }
            }
            catch (Exception ex)
            {
                // The exception handler deals with the response and the return stops the load, so
                // no grid or script is prepared for a logged-out user.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return;
            }
            ReadResources();
            #region 获得单据名称 初始化 dataTable
            // The voucher name comes from the query string and drives every later lookup on this
            // request.
            strVoucherName = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("VoucherName");
            // dtSchema is static, so the schema is built once by the first request that reaches
            // here and then shared. GetVoucherTabMetaData and the other readers clone it, and
            // ConvertJSONObjectToDataTable uses it directly.
            if (dtSchema == null)
            {
                dtSchema = newDataTable();
            }
            #endregion

            #region 获得单据信息， 并且获得单据中指定的列表
            // Any failure while loading the voucher is handed to the exception handler and the
            // load stops before the controls are bound.
            try
            {
                //强制访问数据库，重置单据
                voucherInfo = VoucherHelper.getVoucherInfo(strVoucherName, null);
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return;
            }

            #endregion

            // Runs only on the first request. On postbacks the lookups, grids and title are not
            // rebuilt here, and the static CollSum collections keep what the last first load put
            // into them.
            if (!IsPostBack)
            {
                InitCollection();
                //绑定grid网格数据
                SetControls(voucherInfo);
                TxtTitle.Text = voucherInfo.Title;
            }
            #region 外挂了表体区大小不能向下扩展选项
            // Runs on every request, so button visibility and the read-only title follow the
            // voucher flags even after a postback.
            SetControlsStatus();
            #endregion

            // Wraps the GridNames variable and the prepareGridData function from getScript in a
            // script block for the browser.
            string script = "<script language='javascript'> ";
            script += getScript();
            script += "</script>";
            // The "prepare" key is registered at most once per page. btnSave_Click tries the same
            // key with its own copy, and whichever registration comes first is kept.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("prepare"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "prepare", script);
            }
        }

        //组合获取js代码
        private string getScript()
        {
            // Builds client script text from Grids. For grids with ClientIDs TabHead1 and Entrys,
            // the result starts with GridNames='TabHead1,Entrys'; and then defines
            // prepareGridData.
            string str = "GridNames=";

            if (Grids != null)
            {
                if (Grids.Count > 0)
                {
                    str += "'";
                    foreach (var tg in Grids)
                    {
                        str += tg.ClientID + ",";
                    }
                    // Drops the trailing comma left by the loop and closes the quoted list, e.g.
                    // 'TabHead1,Entrys,' becomes 'TabHead1,Entrys';.
                    str = str.Remove(str.Length - 1) + "';";
                }
                else
                {
                    // An empty or null grid list still declares GridNames, as an empty string, so
                    // the client variable always exists.
                    str += "'';";
                }
            }
            else
            {
                str += "'';";
            }
            // prepareGridData calls prepareData on each grid's client object in Grids order; the
            // function body is empty when there are no grids.
            str += " function prepareGridData(){ ";

            foreach (TongGrid tg in Grids)
            {
                // Appending string.Empty turns a null ID into "", so grids with no ID get no
                // client line.
                if (tg.ID + string.Empty != string.Empty)
                {
                    // Uses the server ID, not the ClientID used in GridNames, and expects an
                    // element named ID_div, e.g. TabHead1_div.
                    str += "var " + tg.ID + " =document.getElementById('" + tg.ID + "_div');";
                    str += tg.ID + ".prepareData(); ";
                }
            }
            str += "}";
            return str;
        }
        #endregion
        #region ajax方法

        /// <summary>
        /// 返回gridData为空的dataTable
        /// </summary>
        /// <returns></returns>
        public DataTable newDataTable()
        {
            // Builds the 34-column row shape shared by all metadata tables. The readers add rows
            // as positional object arrays, so the value order in GetVoucherTabMetaData and the
            // column readers must follow this column order exactly; inserting or moving a column
            // shifts every array.
            DataTable targetTable = new DataTable();
            DataColumn dtColID = new DataColumn("ID", Type.GetType("System.Int32"));
            DataColumn dtColParent = new DataColumn("Parent", Type.GetType("System.String"));
            DataColumn dtColCtlIndex = new DataColumn("CtlIndex", Type.GetType("System.Int32"));
            DataColumn dtColCtlGroupIndex = new DataColumn("CtlGroupIndex", Type.GetType("System.Int32"));

            DataColumn dtColName = new DataColumn("Name", Type.GetType("System.String"));
            DataColumn dtColOriginalTitle = new DataColumn("OriginalTitle", Type.GetType("System.String"));
            DataColumn dtColTitle = new DataColumn("Title", Type.GetType("System.String"));
            DataColumn dtColVisible = new DataColumn("Visible", Type.GetType("System.Boolean"));
            // The columns prefixed with "o" (oVisible, oAllowNull, oEditReadOnly) hold whether the
            // user may change the matching flag. The readers fill them from getAllowDefineProp, or
            // force them true for user-defined fields.
            DataColumn dtColoVisible = new DataColumn("oVisible", Type.GetType("System.Boolean"));
            DataColumn dtColAllowNull = new DataColumn("AllowNull", Type.GetType("System.Boolean"));
            DataColumn dtColoAllowNull = new DataColumn("oAllowNull", Type.GetType("System.Boolean"));
            // RecordValue carries the label's RecordValue flag, and AllowRecordValue says whether
            // the user may change it. Body-table rows always get false for both.
            DataColumn dtColRecordValue = new DataColumn("RecordValue", Type.GetType("System.Boolean"));
            DataColumn dtColAllowRecordValue = new DataColumn("AllowRecordValue", Type.GetType("System.Boolean"));

            // EditReadOnly holds the inverse of the stored read-only flag (editable = true), and
            // AllowNull likewise holds the inverse of the stored AllowNone/AllowNull; the save
            // paths invert both back.
            DataColumn dtColEditReadOnly = new DataColumn("EditReadOnly", Type.GetType("System.Boolean"));
            DataColumn dtColoEditReadOnly = new DataColumn("oEditReadOnly", Type.GetType("System.Boolean"));
            DataColumn dtColWidth = new DataColumn("Width", Type.GetType("System.Int32"));
            DataColumn dtColEnable = new DataColumn("Enable", Type.GetType("System.Boolean"));
            DataColumn dtColAllowUserDef = new DataColumn("AllowUserDef", Type.GetType("System.Boolean"));

            DataColumn dtColIsSumColumn = new DataColumn("IsSumColumn", Type.GetType("System.Boolean"));
            DataColumn dtColSumOrder = new DataColumn("SumOrder", Type.GetType("System.String"));
            DataColumn dtColSumType = new DataColumn("SumType", Type.GetType("System.String"));
            DataColumn dtColFieldType = new DataColumn("FieldType", Type.GetType("System.String"));
            DataColumn dtColTop = new DataColumn("Top", Type.GetType("System.Int32"));

            DataColumn dtColLeft = new DataColumn("Left", Type.GetType("System.Int32"));
            DataColumn dtColTabIndex = new DataColumn("TabIndex", Type.GetType("System.Int32"));
            // Filled with 1 or 0 by GetDetailVisibleForSum, telling whether the same-named column
            // in the sum's source table is visible.
            DataColumn dtColIsDetailVisible = new DataColumn("IsDetailVisible", Type.GetType("System.Int32"));
            DataColumn dtColStatus = new DataColumn("Status", Type.GetType("System.Int32"));
            // For column-group rows, ParentColumn holds the parent group ID as text, HasChild is
            // true for group rows, and LevelColumn is the nesting depth used for indentation.
            DataColumn dtColParentColumn = new DataColumn("ParentColumn", Type.GetType("System.String"));
            DataColumn dtColHasChild = new DataColumn("HasChild", Type.GetType("System.Boolean"));
            DataColumn dtColLevelColumn = new DataColumn("LevelColumn", Type.GetType("System.Int32"));
            // Holds the display text from collTabPages, not the tab page name; getLabelControlInfo
            // maps it back on save.
            DataColumn dtTabPageName = new DataColumn("TabPageName", Type.GetType("System.String"));
            DataColumn dtIsInVchCode = new DataColumn("IsInVchCode", Type.GetType("System.Boolean"));
            DataColumn dtColAllowIsInVchCode = new DataColumn("AllowIsInVchCode", Type.GetType("System.Boolean"));
            // The plain column reader puts a fixed label here for the AuxiliaryItems column; the
            // other readers leave it unset.
            DataColumn dtColSetFormula = new DataColumn("SetFormula", Type.GetType("System.String"));

            targetTable.Columns.Add(dtColID);
            targetTable.Columns.Add(dtColParent);
            targetTable.Columns.Add(dtColCtlIndex);
            targetTable.Columns.Add(dtColCtlGroupIndex);
            targetTable.Columns.Add(dtColName);

            targetTable.Columns.Add(dtColOriginalTitle);
            targetTable.Columns.Add(dtColTitle);
            targetTable.Columns.Add(dtColVisible);
            targetTable.Columns.Add(dtColoVisible);
            targetTable.Columns.Add(dtColAllowNull);

            targetTable.Columns.Add(dtColoAllowNull);
            targetTable.Columns.Add(dtColRecordValue);
            targetTable.Columns.Add(dtColAllowRecordValue);
            targetTable.Columns.Add(dtColEditReadOnly);
            targetTable.Columns.Add(dtColoEditReadOnly);

            targetTable.Columns.Add(dtColWidth);
            targetTable.Columns.Add(dtColEnable);
            targetTable.Columns.Add(dtColAllowUserDef);
            targetTable.Columns.Add(dtColIsSumColumn);
            targetTable.Columns.Add(dtColSumOrder);

            targetTable.Columns.Add(dtColSumType);
            targetTable.Columns.Add(dtColFieldType);
            targetTable.Columns.Add(dtColTop);
            targetTable.Columns.Add(dtColLeft);
            targetTable.Columns.Add(dtColTabIndex);

            targetTable.Columns.Add(dtColIsDetailVisible);
            targetTable.Columns.Add(dtColStatus);
            targetTable.Columns.Add(dtColParentColumn);
            targetTable.Columns.Add(dtColHasChild);
            targetTable.Columns.Add(dtColLevelColumn);

            targetTable.Columns.Add(dtTabPageName);
            targetTable.Columns.Add(dtIsInVchCode);
            targetTable.Columns.Add(dtColAllowIsInVchCode);
            targetTable.Columns.Add(dtColSetFormula);

            return targetTable;
        }
        #endregion

        #region 根据单据信息 绑定数据

        /// <summary>
        /// 根据单据信息，绑定数据
        /// </summary>
        private void GridsDateBind(VoucherInfo vinfo)
        {
            // Builds Grids in tab order from the voucher. Visible header and footer tabs come
            // first, then visible body tables grouped by TableType, and the foot tab last. Every
            // grid gets its column layout from InitTableByTableInfo.
            IList<TongGrid> gridsPopup = new List<TongGrid>();//再定义一个集合存储弹出表数据
            IList<TongGrid> gridsChild = new List<TongGrid>();//再定义一个集合存储包含弹出表数据
            Grids.Clear();
            #region 加载表头和表尾
            // The flag turns false at the first visible tab with AutoReDeploy off and stays false.
            // For tabs A(on), B(off), C(on) in that order, A's grid is built with true and B's and
            // C's with false.
            bool AutoReDeploy = true;
            foreach (TabInfo tinfo in vinfo.Tabs)
            {
                if (tinfo.Visible)
                {
                    if (!tinfo.AutoReDeploy)
                    {
                        AutoReDeploy = false;
                    }
                    //汇总项目是固定布局所以不需要在表头显示
                    if (tinfo.Title == ResourceHelper.GetResourceValue("Voucher", "Voucher8007") || tinfo.Title.Contains(ResourceHelper.GetResourceValue("Voucher", "Voucher8008")))
                    {
                        // Tabs whose title equals one resource text or contains another are left
                        // out; the existing comment says these hold sum items with a fixed layout.
                        continue;
                    }
                    // EmptyRowCount 0 keeps the grid from showing blank rows beyond the metadata
                    // rows.
                    TongGrid tgrid = new TongGrid();
                    tgrid.EmptyRowCount = 0;
                    // Positional flags for tabs: isSumDetail false, isDefaultChk true (RecordValue
                    // column shown), isTab true. isHeadTab is true when the tab name contains
                    // TabHead. The grid's ParentFieldName is set only after this call, so moving
                    // these lines changes what tbTemplate.ParentFieldName receives.
                    InitTableByTableInfo(vinfo, null, tgrid, false, true, true, AutoReDeploy, tinfo.Name.Contains("TabHead"));
                    tgrid.ID = tinfo.Name;
                    tgrid.ParentFieldName = tinfo.Title;
                    // The Type, DtoName and TabPageName attributes travel with the grid.
                    // getVoucherInfo and SetControlsStatus read Type and TabPageName to tell tab
                    // grids from table grids.
                    tgrid.Attributes.Add("Type", "TabInfo");
                    tgrid.Attributes.Add("DtoName", vinfo.DtoName);
                    tgrid.Attributes.Add("TabPageName", tinfo.Name);
                    // A foot tab is held apart and appended after all tables; any other tab goes
                    // straight into Grids.
                    if (tinfo.FootTab)
                    {
                        footTongGrid = tgrid;
                    }
                    else
                    {
                        Grids.Add(tgrid);
                    }

                }
            }
            // The move-to area shows only while no visible tab has turned automatic layout off.
            plhMove.Visible = AutoReDeploy;
            #endregion
            #region 加载表体
            foreach (TableInfo tinfo in vinfo.Tables)
            {
                // Tables whose ID renders as "316" are never given a grid.
                if (String.Equals(tinfo.ID.ToString(), "316", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // A sum-detail table is kept even when marked invisible and turns on the closing
                // tip; other invisible tables are skipped.
                if (tinfo.IsSumDetail)
                {
                    sumSelectTip.Visible = true;
                }
                else if (!tinfo.Visible)
                {
                    continue;
                }
                TongGrid tgrid = new TongGrid();
                tgrid.EmptyRowCount = 0;
                // The sum attributes (IsSumDetail, SumName, SumFrom) and TableID go to the client
                // with the grid, alongside the same Type and DtoName attributes the tab grids
                // carry.
                tgrid.Attributes.Add("IsSumDetail", tinfo.IsSumDetail.ToString());
                tgrid.Attributes.Add("SumName", tinfo.Name);
                tgrid.Attributes.Add("SumFrom", tinfo.SumFrom);
                tgrid.ID = tinfo.Name;
                tgrid.ParentFieldName = tinfo.Title;
                tgrid.Attributes.Add("Type", "TableInfo");
                tgrid.Attributes.Add("DtoName", tinfo.DtoName);
                tgrid.Attributes.Add("TableDtoName", tinfo.DtoName);
                tgrid.Attributes.Add("TableID", tinfo.ID.ToString());
                // Tells the client whether the table has column groups; for grouped tables,
                // GetVoucherTableMetaData returns the nested group rows.
                tgrid.Attributes.Add("IsTableColumnGroup", HasColumnGroup(tinfo).ToString());
                // Titles are indented by the LevelColumn value, so nested column groups appear as
                // a tree starting at level 0.
                tgrid.IndentedColumn = "OriginalTitle";
                tgrid.IndentedLevelColumn = "LevelColumn";
                tgrid.IndentedStartIndex = 0;
                
                // For tables, isDefaultChk and isTab are false and AutoReDeploy is forced true, so
                // the RecordValue column and the tab-page column stay hidden.
                InitTableByTableInfo(vinfo, tinfo, tgrid, tinfo.IsSumDetail,false, false,true);

                // Only the TableTypes Table, PopupTable, ChildTable and PopupChildTable get a
                // place; a table of any other type is built but never added.
                if (tinfo.TableType == "Table")
                {
                    Grids.Add(tgrid);
                }
                else if (tinfo.TableType == "PopupTable")
                {
                    gridsPopup.Add(tgrid);
                }
                else if (tinfo.TableType == "ChildTable" || tinfo.TableType == "PopupChildTable") //含有弹出表的主表信息 子表信息放在最后
                {
                    gridsChild.Add(tgrid);
                }
            }
            #endregion
            //将有弹出表的主子表放在最后  上下布局
            foreach (TongGrid tgrid in gridsPopup)
            {
                // Popup grids follow the plain tables, and child grids follow them, giving the
                // top-to-bottom order the existing comment describes.
                Grids.Add(tgrid);
            }
            foreach (TongGrid tgrid in gridsChild)
            {
                Grids.Add(tgrid);
            }
            // The foot tab grid, when present, always becomes the last tab page.
            if (footTongGrid != null)
            {
                Grids.Add(footTongGrid);
            }

        }
        #endregion
        #region 绑定控件

        /// <summary>
        /// 绑定控件及表格数据 根据单据的标志设定是否允许复制、删除及修改标题
        /// </summary>
        private void SetControlsStatus()
        {
            // The user-defined-item tools (advanced set, base-file reference, fixed body size)
            // show only when the voucher allows user-defined items.
            btnAdvanceSet.Visible = voucherInfo.IsAllowUDI;
            btnRefBaseFileProp.Visible = voucherInfo.IsAllowUDI;
            IsNotDownInternal.Visible = voucherInfo.IsAllowUDI;
            if (voucherInfo.IsAllowUDI)
            {
                // A RefBaseFilePropEnabled dynamic value of "false" (in any case) disables the
                // button outright; any other value or none defers to IsRefBaseFileBtnEnable.
                object orefB = voucherInfo.GetDynamicFieldValue("RefBaseFilePropEnabled");
                if (orefB != null && orefB.ToString().ToLower() == "false")
                {
                    btnRefBaseFileProp.Enabled = false;
                }
                else
                {
                    // Asks about the first grid in Grids, i.e. the first tab in the order
                    // GridsDateBind builds.
                    btnRefBaseFileProp.Enabled = IsRefBaseFileBtnEnable(voucherInfo.Name, Grids[0].ID, Grids[0].Attributes["Type"]);
                }
                
            }
            // Copy, delete and tab management follow the voucher's own permission flags on every
            // request.
            btnCopy.Visible = voucherInfo.IsAllowCopy;
            btnDel.Visible = voucherInfo.IsAllowDel;
            btnVoucherTabManage.Visible = voucherInfo.IsAllowEditTabs;
            // The title box is editable only when IsAllowEditTitle is set; otherwise it stays
            // read-only as initialized.
            TxtTitle.ReadOnly = voucherInfo.IsAllowEditTitle ? false : true;
        }

        /// <summary>
        /// 绑定右边表头表尾的grids网格
        /// </summary>
        /// <param name="vinfo">单据对象</param>
        private void SetControls(VoucherInfo vinfo)
        {
            // A null voucher leaves the tabs and grids as they are.
            if (vinfo == null)
            {
                return;
            }

            // Tabs and page views are cleared before GridsDateBind refills Grids, so tab i and
            // page view i are added together and always refer to the same grid.
            RadTabStrip1.Tabs.Clear();
            RadMultiPage1.PageViews.Clear();
            GridsDateBind(vinfo);
            foreach (TongGrid tgrid in Grids)//添加几个grid就表示几个Tab即几个选项卡
            {
                string text = tgrid.ParentFieldName;
                // Titles over 10 characters are cut to 7 plus "...", so a 12-character title shows
                // as 10 characters; titles of 10 or fewer are kept whole.
                text = text.Length > 10 ? text.Substring(0, 7) + "..." : text;
                RadTabStrip1.Tabs.Add(new Tab(text, tgrid.ID));

                // Each grid sits alone in its page view, which getVoucherInfo relies on when it
                // reads Controls[0] of every page view.
                PageView pg = new PageView();
                RadMultiPage1.PageViews.Add(pg);
                pg.Controls.Add(tgrid);
            }
            // Only the first grid gets the LoadData callback after loading. An empty Grids list
            // makes this index throw ArgumentOutOfRangeException.
            Grids[0].AfterLoadGrid = "LoadData";//加载第一个grid的时候调用LoadData方法
        }

        /// <summary>
        /// Returns the first index at or above newIndex that is not yet taken. With taken indexes
        /// {3, 4}, asking for 3 recurses to 4 and then 5, and returns 5.
        /// </summary>
        private int getCurControlIndex(IList<int> hidCtlIndexs, int newIndex)
        {
            if (hidCtlIndexs.Contains(newIndex))
            {
                return getCurControlIndex(hidCtlIndexs, newIndex + 1);
            }
            else
                return newIndex;
        }
        #endregion
        #region String&DataRow 转换对象
        /// <summary>
        /// 根据传入的表格行对象实例化labelControlInfo
        /// </summary>
        /// <param name="vinfo"></param>
        /// <param name="dr"></param>
        /// <param name="hidCtlIndexs"></param>
        /// <returns></returns>
        public LabelControlInfo getLabelControlInfo(VoucherInfo vinfo, DataRow dr, IList<int> hidCtlIndexs)
        {
            // Finds the label control whose ID matches the row's ID (case-insensitive text
            // compare), copies the row's edits onto it, and returns it. It returns null when no
            // label matches.
            LabelControlInfo lcinfo = null;
            foreach (LabelControlInfo linfo in vinfo.LabelControls)
            {
                // Errors while comparing one label are swallowed, so a bad entry is passed over
                // and the search goes on with the next one.
                try
                {
                    if (dr["ID"].ToString().Equals(linfo.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        lcinfo = linfo;
                        break;
                    }
                }
                catch { }
            }
            if (lcinfo == null)
            {
                return null;
            }
            // The row's CtlIndex is taken as is, unlike the table path in getVoucherInfo, which
            // moves a taken index up with getCurControlIndex.
            int curCtlIndex = Convert.ToInt32(dr["CtlIndex"]);

            lcinfo.CtlIndex = curCtlIndex;
            // Marks the index as taken in the caller's list, which grows as the caller walks
            // through the rows.
            hidCtlIndexs.Add(lcinfo.CtlIndex);
            lcinfo.Name = dr["Name"].ToString();
            // A changed title queues an UpdateTitleInfo using the voucher's DtoName and the
            // property path from OverrideDtoProp, before the new title overwrites lcinfo.Title.
            if (lcinfo.Title != dr["Title"].ToString())
            {
                UpdateTitleInfo uptinfo = new UpdateTitleInfo();
                uptinfo.VoucherName = vinfo.Name;
                uptinfo.DtoName = vinfo.DtoName;
                uptinfo.Title = dr["Title"].ToString();
                uptinfo.DTOProp = OverrideDtoProp(lcinfo);
                lstUpdateTitle.Add(uptinfo);
            }
            lcinfo.Title = dr["Title"].ToString();
            // The grid's EditReadOnly and AllowNull columns hold editable/required flags, so they
            // are inverted back here; the one grid value sets both EditReadOnly and AddReadOnly.
            lcinfo.EditReadOnly = !Convert.ToBoolean(dr["EditReadOnly"]);
            lcinfo.AddReadOnly = !Convert.ToBoolean(dr["EditReadOnly"]);
            lcinfo.AllowNone = !Convert.ToBoolean(dr["AllowNull"]);
            lcinfo.RecordValue = Convert.ToBoolean(dr["RecordValue"]);
            lcinfo.Top = Convert.ToInt32(dr["Top"]);
            lcinfo.Left = Convert.ToInt32(dr["Left"]);
            lcinfo.Visible = Convert.ToBoolean(dr["Visible"]);
            lcinfo.TabIndex = Convert.ToInt32(dr["TabIndex"]);
            string tabPageName = dr["TabPageName"].ToString();
            // The grid holds the tab page caption; collTabPages maps it back to the tab page name,
            // such as TabHead1.
            lcinfo.TabPageName = collTabPages[tabPageName];

            // Only fields whose names match the user-defined pattern of IsUDIbyFieldName carry the
            // IsInVchCode setting, both as a dynamic field value and inside the DynPropertyString
            // XML text.
            if (dr["IsInVchCode"] != null && IsUDIbyFieldName(lcinfo.FieldName))
            {
                lcinfo.SetDynamicFieldValue("IsInVchCode", dr["IsInVchCode"].ToString());//允许参加单据前缀
                if (lcinfo.DynPropertyString == null)
                {
                    lcinfo.DynPropertyString = string.Empty;
                }
                else//移除原有动态属性
                {
                    // Looks for an existing IsInVchCode entry by its exact opening text, so that
                    // entry can be removed before the new one is appended.
                    int keyIndex = lcinfo.DynPropertyString.IndexOf("<DynProp><Key>IsInVchCode");

                    // Only a match after position 0 is removed, so an entry at the very start of
                    // the string is left in place.
                    if (keyIndex > 0)
                    {
                        string beforeKey = lcinfo.DynPropertyString.Substring(0, keyIndex);
                        string fromKey = lcinfo.DynPropertyString.Substring(keyIndex);
                        string endStr = "</DynProp>";
                        // Cuts from the key to the end of its first closing DynProp tag, removing
                        // exactly that one entry and keeping the text before and after it.
                        string afterProp = fromKey.Substring((fromKey.IndexOf(endStr) + endStr.Length)); //移除此dynProp
                        lcinfo.DynPropertyString = beforeKey + afterProp;
                    }
                }

                // The new entry is built with its value as the row's text, e.g. "True", and closes
                // the root again at the end.
                StringBuilder sb = new StringBuilder();
                sb.Append("<DynProp>");
                sb.Append("<Key>IsInVchCode</Key>");
                sb.Append("<Value>" + dr["IsInVchCode"].ToString() + "</Value>");
                sb.Append("</DynProp>");
                sb.Append(@"</Root>");
                // A blank string is replaced by an empty root so the splice below has a closing
                // Root tag to cut at.
                if (string.IsNullOrWhiteSpace(lcinfo.DynPropertyString))
                {
                    lcinfo.DynPropertyString = @"<Root></Root>";
                }
                // Cuts at the last closing Root tag and appends the new entry plus that tag. For
                // example, "<Root><DynProp>…</DynProp></Root>" becomes
                // "<Root><DynProp>…</DynProp><DynProp><Key>IsInVchCode</Key><Value>True</Value></DynProp></Root>".
                // A non-blank string without "</Root>" must not reach here, since Substring would
                // get -1.
                lcinfo.DynPropertyString = lcinfo.DynPropertyString.Substring(0, lcinfo.DynPropertyString.LastIndexOf(@"</Root>"))
                   + sb.ToString();
            }

            return lcinfo;
        }

        /// <summary>
        /// 隐藏不显示汇总的页签
        /// </summary>
        private void HiddeSumTabPage(VoucherInfo vinfo)
        {
            // Makes each sum-detail table visible exactly when at least one of its columns is both
            // a sum column and visible; a sum table with none becomes hidden. Other tables are
            // left alone.
            foreach (TableInfo tableInfo in vinfo.Tables)
            {
                if (tableInfo.IsSumDetail)
                {
                    //循环查看汇总项目是否全部隐藏
                    bool isHidde = false;
                    foreach (TableColumnInfo tableColumn in tableInfo.Columns)
                    {
                        if (tableColumn.IsSumColumn && tableColumn.Visible)
                        {
                            isHidde = true;
                            break;
                        }
                    }
                    // Despite the variable name, true here means a visible sum column was found,
                    // so the table is shown.
                    if (isHidde)
                    {
                        tableInfo.Visible = true;
                    }
                    else
                    {
                        tableInfo.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// 设置不显示汇总页面表体显示的列
        /// </summary>
        /// <param name="vinfo"></param>
        private void SetSumTabPageDispalyColumn(VoucherInfo vinfo)
        {
            // For sum-detail tables, sets the visibility of each column the user may customize:
            // visible when it is a sum column or has a sum type, hidden otherwise. btnSave_Click
            // runs this before HiddeSumTabPage, whose outcome depends on these flags.
            foreach (TableInfo tableInfo in vinfo.Tables)
            {
                if (tableInfo.IsSumDetail)
                {
                    foreach (TableColumnInfo tableColumn in tableInfo.Columns)
                    {
                        // System columns the user may not customize keep their visibility
                        // untouched.
                        if (tableColumn.ShowSysField && tableColumn.AllowUserDef)//系统属性并且允许定制
                        {
                            // A column with only a SumType, e.g. IsSumColumn false and SumType
                            // "2", still counts and is made visible.
                            if (tableColumn.IsSumColumn || !string.IsNullOrEmpty(tableColumn.SumType))//需要参加汇总计算的
                            {
                                if (!tableColumn.Visible)
                                {
                                    tableColumn.Visible = true;
                                }
                            }
                            else
                            {
                                if (tableColumn.Visible)
                                {
                                    tableColumn.Visible = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the property path used to update titles for a header/footer label. For a
        /// FieldName with "userdef" after position 0, e.g. "pubuserdefnvc1", named
        /// "X_pubuserdefnvc1" with RefLinkField "R", the result is "R.pubuserdefnvc1". Without a
        /// link field it is the bare FieldName, and any other field returns DtoProp.
        /// </summary>
        private string OverrideDtoProp(LabelControlInfo lcinfo)
        {
            string s = lcinfo.FieldName;
            if (s.IndexOf("userdef") > 0)
            {
                // The underscore must come after position 1 and RefLinkField must be non-empty;
                // otherwise the bare field name is returned.
                if (lcinfo.Name.IndexOf("_") > 1 && lcinfo.RefLinkField != null && lcinfo.RefLinkField != string.Empty)
                {
                    s = lcinfo.RefLinkField + "." + s;
                }
            }
            else
            {
                s = lcinfo.DtoProp;
            }
            return s;
        }

        /// <summary>
        /// Returns the property path for a body column. Non-user-defined fields return DtoProp.
        /// User-defined fields are prefixed step by step with the link field, the parent field name
        /// and, for popup child tables, the parent table, each joined with a dot.
        /// </summary>
        private string OverrideDtoProp(TableColumnInfo tc)
        {
            string s = tc.FieldName;
            if (s.IndexOf("userdef") > 0)
            {
                // An underscore after position 1 marks a field reached through a related record
                // (the existing comment says a base-file sub-table), so the link field is
                // prefixed.
                int num = tc.Name.IndexOf("_");
                if (num > 1)
                {
                    //关联基础档案从表中获取，而不是从子表中获取
                    if (tc.RefLinkField != null && tc.RefLinkField != string.Empty)
                    {
                        // E.g. RefLinkField "R" and FieldName "priuserdefdecm2" give
                        // "R.priuserdefdecm2", before any table prefixes.
                        s = tc.RefLinkField + "." + s;
                    }
                    if (tc.Table != null)
                    {
                        if (tc.Table.ParentFieldName != string.Empty)
                        {
                            // With ParentFieldName "Details", the path so far gains that prefix,
                            // e.g. "Details.R.priuserdefdecm2".
                            s = tc.Table.ParentFieldName + "." + s;
                        }
                        if (tc.Table.TableType == "PopupChildTable")
                        {
                            // For a popup child table, the parent table name goes in front of
                            // everything built so far.
                            s = tc.Table.ParentTable + '.' + s;
                        }
                    }
                }
                else
                {
                    if (tc.Table != null)
                    {
                        if (tc.Table.ParentFieldName != string.Empty)
                        {
                            s = tc.Table.ParentFieldName + "." + s;
                        }
                        if (tc.Table.TableType == "PopupChildTable")
                        {
                            s = tc.Table.ParentTable + "." +s;
                        }
                    }
                    // Without the underscore, the result is the bare field name, a comma, then the
                    // prefixed path. For example, "priuserdefnvc1" in a table with ParentFieldName
                    // "Details" gives "priuserdefnvc1,Details.priuserdefnvc1".
                    s = tc.FieldName + "," + s;
                }
            }
            else
            {
                // Fields outside the user-defined pattern use the column's stored DtoProp
                // unchanged.
                s = tc.DtoProp;
            }
            return s;
        }

        /// <summary>
        /// Copies the title box and every grid's rows back onto vinfo and returns it. Tab grids
        /// update label controls through getLabelControlInfo, and table grids update their
        /// TableColumnInfo entries in place. Each page view must hold its grid as Controls[0].
        /// </summary>
        public VoucherInfo getVoucherInfo(VoucherInfo vinfo)
        {
            vinfo.Title = TxtTitle.Text;
            foreach (PageView pageview in RadMultiPage1.PageViews)
            {
                // Only the first control of each page view is examined; pages whose first control
                // is not a TongGrid are skipped.
                Control ctl = pageview.Controls[0];
                if (ctl is TongGrid)
                {
                    TongGrid tgrid = (TongGrid)ctl;
                    //防止顺序的变化没有重新绑定数据源
                    DataTable dt = (DataTable)tgrid.DataSource;

                    // Rows come from the grid's current DataSource table. The Type attribute set
                    // in GridsDateBind decides whether they update label controls (TabInfo) or
                    // table columns.
                    if (tgrid.Attributes["Type"] == "TabInfo")
                    {
                        // Indexes of labels on this tab that the user cannot see or customize are
                        // collected first, so the rows are placed with those indexes already
                        // taken. A label failing both tests is listed twice, which does not change
                        // any lookup.
                        IList<int> hidCtlIndexs = new List<int>();


                        foreach (LabelControlInfo linfo in vinfo.LabelControls)
                        {
                            if (linfo.TabPageName != tgrid.Attributes["TabPageName"])
                                continue;
                            if (linfo.ShowSysField == false)
                                hidCtlIndexs.Add(linfo.CtlIndex);
                            if (linfo.AllowUserDef == false)
                                hidCtlIndexs.Add(linfo.CtlIndex);


                        }

                        // The returned label is not used here; getLabelControlInfo changes the
                        // shared vinfo objects directly.
                        foreach (DataRow dr in dt.Rows)
                        {
                            getLabelControlInfo(vinfo, dr, hidCtlIndexs);
                        }

                    }
                    else
                    {
                        TableInfo tbinfo = null;
                        // The grid ID was set to the table name, so the table is found by name; a
                        // grid whose table no longer exists is skipped.
                        foreach (TableInfo tinfo in vinfo.Tables)
                        {
                            if (tinfo.Name == tgrid.ID)
                            {
                                tbinfo = tinfo;
                                break;
                            }
                        }
                        if (tbinfo == null)
                        {
                            continue;
                        }
                        // Columns the user cannot see or customize keep their ColIndex; their
                        // indexes are listed as taken before the edited rows are placed.
                        IList<int> hidColIndexs = new List<int>();
                        foreach (TableColumnInfo tcinfo in tbinfo.Columns)
                        {
                            if (tcinfo.ShowSysField == false)
                                hidColIndexs.Add(tcinfo.ColIndex);
                            if (tcinfo.AllowUserDef == false)
                                hidColIndexs.Add(tcinfo.ColIndex);
                        }

                        foreach (DataRow dr in dt.Rows)
                        {
                            TableColumnInfo tc = null;
                            // Matches the row to a column by ID text, ignoring case; rows with no
                            // matching column are skipped.
                            foreach (TableColumnInfo tinfo in tbinfo.Columns)
                            {
                                if (dr["ID"].ToString().Equals(tinfo.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                {
                                    tc = tinfo;
                                    break;
                                }
                            }
                            if (tc == null)
                            {
                                continue;
                            }
                            // The requested index moves up past taken ones. With {2, 3} taken and
                            // a row asking for 2, the column gets 4, which is then marked taken
                            // for the following rows.
                            int curCtlIndex = Convert.ToInt32(dr["CtlIndex"]);
                            tc.ColIndex = getCurControlIndex(hidColIndexs, curCtlIndex);
                            hidColIndexs.Add(tc.ColIndex);
                            tc.Name = dr["Name"].ToString();
                            // The grid's editable flag is inverted into ReadOnly.
                            tc.ReadOnly = !Convert.ToBoolean(dr["EditReadOnly"]);

                            tc.Width = Convert.ToInt32(dr["Width"]);
                            tc.Visible = Convert.ToBoolean(dr["Visible"]);
                            // An empty required cell is read as not required (AllowNull false);
                            // otherwise the required flag is inverted.
                            if (dr["AllowNull"] == DBNull.Value)
                            {
                                tc.AllowNull = false;
                            }
                            else
                            {
                                tc.AllowNull = !Convert.ToBoolean(dr["AllowNull"]);
                            }
                            // Title changes on sum-detail tables are never queued, so only
                            // ordinary tables feed AllUpdateTitleAndVisable.
                            if (tc.Title != dr["Title"].ToString()
                                && !tbinfo.IsSumDetail)
                            {
                                UpdateTitleInfo uptinfo = new UpdateTitleInfo();
                                uptinfo.VoucherName = voucherInfo.Name;
                                uptinfo.DtoName = voucherInfo.DtoName;
                                uptinfo.Title = dr["Title"].ToString();
                                uptinfo.DTOProp = OverrideDtoProp(tc);
                                lstUpdateTitle.Add(uptinfo);
                            }
                            tc.Title = dr["Title"].ToString();
                            tc.IsSumColumn = Convert.ToBoolean(dr["IsSumColumn"]);

                            //汇总页签表体区显示列
                            if (tbinfo.IsSumDetail)
                            {
                                // In a sum-detail table, a column's visibility follows
                                // IsSumColumn, overriding the Visible cell read above.
                                tc.Visible = tc.IsSumColumn;
                            }

                            // The grid holds the captions that PreDealDataTable produced from the
                            // stored codes; the indexers map them back to codes, and a null cell
                            // is read as empty text.
                            tc.SumOrder = collSumOrder[(dr["SumOrder"] ?? string.Empty).ToString()];
                            tc.SumType = collSumType[(dr["SumType"] ?? string.Empty).ToString()];
                        }

                    }
                }
            }
            // Returns the same object it was given, now carrying the edits.
            return vinfo;
        }
        #endregion

        #region 保存测试事件
        /// <summary>
        /// 保存单据对象
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The voucher is reloaded from vouService before the edits are applied, so the save
            // starts from the stored state rather than what Page_Load read. A load failure is
            // handled and the save is skipped.
            try
            {
                //强制访问数据库，重置单据
                voucherInfo = vouService.getVoucherInfo(strVoucherName);
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return;
            }

            try
            {
                // The order matters: grid edits first, then sum column visibility, then sum tab
                // visibility, which depends on those columns, then layout, then the save.
                voucherInfo = getVoucherInfo(voucherInfo);
                SetSumTabPageDispalyColumn(voucherInfo);
                HiddeSumTabPage(voucherInfo);
                //修改单据信息的时候就需要根据表头表尾位置进行自动调整
                Ufida.T.EAP.Voucher.WebController.VoucherDesignHelper.AutoLayer(voucherInfo);
                // The voucher is saved before the queued title updates are sent, so those updates
                // run against the saved design.
                vouService.SaveVoucherInfo(voucherInfo);

                //更新列名
                if (lstUpdateTitle != null && lstUpdateTitle.Count > 0)
                {
                    // Each queued title change is sent with its property path, DTO name and
                    // voucher name.
                    foreach (UpdateTitleInfo info in lstUpdateTitle)
                    {
                        vouDesService.AllUpdateTitleAndVisable(info.DTOProp, info.DtoName, info.VoucherName, info.Title);
                    }
                }
                // The reset runs only after the save and title updates succeed; a MutexException
                // skips it.
                VoucherHelper.ResetVoucher(voucherInfo.Name);
            }
            catch (MutexException mutexEx)
            {
                // On a lock conflict the client script is still registered, so the grids keep
                // working, and the handler reports the conflict; the reload below does not run.
                // Other exceptions are not caught here.
                string script = "<script language='javascript'> ";
                script += getScript();
                script += "</script>";
                if (!Page.ClientScript.IsClientScriptBlockRegistered("prepare"))
                {
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "prepare", script);
                }
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(mutexEx).Handle(this);
                return;
            }
            #region 保存的时候重新刷新原来

            // Reloads after a successful save so voucherInfo holds what was written.
            voucherInfo = vouService.getVoucherInfo(strVoucherName);
            #endregion
            // Same script block as in Page_Load, registered only if no "prepare" block exists yet.
            string script2 = "<script language='javascript'> ";
            script2 += getScript();
            script2 += "</script>";
            if (!Page.ClientScript.IsClientScriptBlockRegistered("prepare"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "prepare", script2);
            }

            // Clears the client's changed flag and shows the success text; the final true asks the
            // script manager to add the script tags.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "SaveSuccess", "bChanged=false;TalertOnServer('" + SaveSuccess + "',5);", true);
        }
        #endregion
        #endregion
        #region 界面布局

        /// <summary>
        /// The services are static, resolved once when the type initializes and shared by all
        /// instances and requests. Each cast picks the interface that the page calls.
        /// </summary>
        public static IVoucherService vouService = (IVoucherService)ServiceFactory.getService();
        public static IVoucherDesignService vouDesService = (IVoucherDesignService)ServiceFactory.getService();
        public static IDTODictService dtoDictService = (IDTODictService)ServiceFactory.getService();
        public static IUserDefineExtendService defItemExendSvc = (IUserDefineExtendService)ServiceFactory.getService();
        public static IUserDefineService userDefItemSvc = (IUserDefineService)ServiceFactory.getService();
        public static IVoucherTypeService voucherTypeService = (IVoucherTypeService)ServiceFactory.getService();

        /// <summary>
        /// Row schema shared across requests. It is built lazily in Page_Load; the readers clone it
        /// and ConvertJSONObjectToDataTable uses it directly.
        /// </summary>
        private static DataTable dtSchema = null;
        /// <summary>
        /// Column template for every settings grid, fetched once and then changed in place before
        /// each LoadTableInfo call, so its state is whatever the last grid build left.
        /// </summary>
        private static TableInfo tbTemplate = null;
        #region 初始化Grid数据及界面
        /// <summary>
        /// Static text/value lookups for sum order, sum type and tab page, refilled by
        /// InitCollection on first loads and read when loading and saving grid rows.
        /// </summary>
        private static CollSum collSumOrder = new CollSum();
        private static CollSum collSumType = new CollSum();
        private static CollSum collTabPages = new CollSum();

        /// <summary>
        /// 获取汇总来源表中同名列是否显示
        /// </summary>
        /// <param name="tcName">列名</param>
        /// <param name="sumTab">汇总表</param>
        /// <returns>显示为1，否则为0</returns>
        private int GetDetailVisibleForSum(string tcName, TableInfo sumTab)
        {
            // Returns 1 when the table named by sumTab.SumFrom has a customizable column named
            // tcName that is visible, and 0 otherwise. An empty SumFrom, no such table, or no such
            // column all give 0. It reads the voucherInfo field, which the calling reader has just
            // reloaded.
            if (string.IsNullOrEmpty(sumTab.SumFrom))
            {
                return 0;
            }
            // Each table whose name equals SumFrom is searched; the first matching column ends the
            // lookup.
            foreach (TableInfo tableInfo in voucherInfo.Tables)
            {
                if (tableInfo.Name != sumTab.SumFrom)
                {
                    continue;
                }
                foreach (TableColumnInfo column in tableInfo.Columns)
                {
                    // The column must be both shown and customizable to count, mirroring the
                    // filters the readers apply to rows.
                    if (column.ShowSysField && column.AllowUserDef && column.Name == tcName)
                    {
                        return column.Visible ? 1 : 0;
                    }
                }
            }
            return 0;
        }

        private void InitTableByTableInfo(VoucherInfo voucherInfo, TableInfo tableInfo, TongGrid grid,
            bool isSumDetail, bool isDefaultChk, bool isTab = false, bool AutoReDeploy = true ,bool isHeadTab = false)
        {
            // The template table is fetched once per app domain and reused for every grid.
            if (tbTemplate == null)
            {
                tbTemplate = vouService.GetTableInfo("voucherSettingTemplate", "voucherSettingTemplate");
            }
            // The template carries the grid's parent field name into LoadTableInfo.
            tbTemplate.ParentFieldName = grid.ParentFieldName;
            // Sum-detail grids hide the required, editable and visible columns and show
            // IsSumColumn; ordinary grids show the reverse. After each change the column reloads
            // its dynamic properties.
            tbTemplate.FindColumn("AllowNull").Visible = !isSumDetail;
            tbTemplate.FindColumn("AllowNull").LoadDynPropertyFromField();
            tbTemplate.FindColumn("EditReadOnly").Visible = !isSumDetail;
            tbTemplate.FindColumn("EditReadOnly").LoadDynPropertyFromField();
            tbTemplate.FindColumn("IsSumColumn").Visible = isSumDetail;
            tbTemplate.FindColumn("IsSumColumn").LoadDynPropertyFromField();
            // Only grids built with isDefaultChk (the tab grids) show the RecordValue column, at
            // width 78.
            if (isDefaultChk)
            {
                tbTemplate.FindColumn("RecordValue").Width = 78;
                tbTemplate.FindColumn("RecordValue").Visible = true;
                tbTemplate.FindColumn("RecordValue").LoadDynPropertyFromField();


            }
            else
            {
                tbTemplate.FindColumn("RecordValue").Visible = false;
                tbTemplate.FindColumn("RecordValue").LoadDynPropertyFromField();
            }
            tbTemplate.FindColumn("Visible").Width = 78;
            tbTemplate.FindColumn("Visible").Visible = !isSumDetail;
            tbTemplate.FindColumn("Visible").LoadDynPropertyFromField();
            // Titles are read-only in sum-detail grids, which matches getVoucherInfo never queuing
            // title changes for those tables.
            tbTemplate.FindColumn("Title").ReadOnly = isSumDetail;
            tbTemplate.EnableSeparate = false;
            // LoadTableInfo builds the base columns from the template; the sum, tab-page, coding
            // and formula columns are then appended by InitTableComboxColumnItem.
            grid.LoadTableInfo(tbTemplate);
            InitTableComboxColumnItem(voucherInfo, tableInfo, grid, isSumDetail, isTab, AutoReDeploy, isHeadTab);
            // The grid is editable, but rows can be neither added nor deleted, so every row stays
            // tied to an existing field.
            grid.ReadOnly = false;
            grid.AllowAdd = false;
            grid.AllowDelete = false;
            grid.Height = new Unit("100%");
            grid.ColumnSizeable = true;
            // An empty ColumnForSaveOrder turns off the grid's own order saving; the existing
            // comment says ordering through it was faulty.
            grid.ColumnForSaveOrder = string.Empty;  //所有结构都不用这种方式，排序有问题
            grid.RowHeaderVisible = true;
            grid.SkinID = "Ufida";
            // Row and value events are routed to client functions of these names, which the page
            // script must define.
            grid.OnRowClicked = "myOnRowClicked";
            grid.OnRowClick = "myOnRowClick";
            grid.OnValueChange = "myOnValueChange";
            grid.OnRowDataCheck = "GridRowDataCheck";
        }

        private void InitTableComboxColumnItem(VoucherInfo voucherInfo, TableInfo tabInfo, TongGrid grid, bool isSumDetail, bool isVouTab = false, bool AutoReDeploy = true , bool isHeadTab = false)
        {
            // Adds the extra columns to every settings grid. Sum order and sum type show only on
            // sum-detail grids, and the tab-page column shows only on tab grids with automatic
            // layout. The coding column shows when the voucher has code settings, and the formula
            // link shows only for GLDoc Entrys.
            ComboColumn cccSumOrder = new ComboColumn();
            cccSumOrder.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8147");
            cccSumOrder.Name = "SumOrder";
            cccSumOrder.Width = new Unit(80);
            cccSumOrder.ReadOnly = true;
            // Sum order can be picked from the list but not typed, unlike sum type, which is not
            // read-only.
            cccSumOrder.Visible = isSumDetail;

            // List items come from the static lookups, so the lookups must be filled by
            // InitCollection before grids are built.
            foreach (SumItem item in collSumOrder)
            {
                cccSumOrder.Items.Add(new ListItem(item.Text, item.Value));
            }
            grid.Columns.Add(cccSumOrder);

            ComboColumn cccSumType = new ComboColumn();
            cccSumType.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8148");
            cccSumType.Name = "SumType";
            cccSumType.Width = new Unit(80);
            cccSumType.Visible = isSumDetail;

            foreach (SumItem item in collSumType)
            {
                cccSumType.Items.Add(new ListItem(item.Text, item.Value));
            }
            grid.Columns.Add(cccSumType);

            ComboColumn cccTabs = new ComboColumn();
            cccTabs.Title = "页签";
            cccTabs.Name = "TabPageName";
            cccTabs.Width = new Unit(80);
            // The tab-page column shows only for tab grids under automatic layout.
            cccTabs.Visible = isVouTab && AutoReDeploy;
            // Any voucher whose name contains "newvoucher" (ignoring case) always hides the
            // tab-page column.
            if (strVoucherName.ToLower().Contains("newvoucher"))
            {
                cccTabs.Visible = false;  //不知道为什么表头没有正确的隐藏，这边强制隐藏一下。
            }

            foreach (SumItem item in collTabPages)
            {
                cccTabs.Items.Add(new ListItem(item.Text, item.Value));
            }
            grid.Columns.Add(cccTabs);

            #region 是否参与编码
            //表头获取是否允许参与
            bool isHasVoucherCodeSet = false;
            // Only header tab grids ask whether the voucher has code settings; body and footer
            // grids keep the coding column hidden.
            if (isVouTab && isHeadTab && voucherInfo != null)
            {
                try
                {
                    isHasVoucherCodeSet = voucherTypeService.IsHasVoucherCodeSet(voucherInfo.Name);
                }
                catch (Exception ex)
                {
                    // A service failure is logged and the coding column stays hidden rather than
                    // breaking the page.
                    log.Error("获取是否参与编码列异常 异常信息：" + ex.Message + " 异常堆栈：" + ex.StackTrace);
                }
            }

            // The coding checkbox column binds to IsInVchCode, which getLabelControlInfo writes
            // into the label's dynamic properties on save.
            CheckBoxColumn participateEncoding = new CheckBoxColumn() { Title = "参与编码", Name = "IsInVchCode" };
            participateEncoding.Width = new Unit(80);
            participateEncoding.Visible = isHasVoucherCodeSet;
            grid.Columns.Add(participateEncoding);

            // Carries the per-row permission for the coding checkbox; it is always hidden and
            // binds to AllowIsInVchCode.
            ComboColumn isCanParticipateEncoding = new ComboColumn() { Title = "是否允许勾选参与编码", Name = "AllowIsInVchCode" };
            isCanParticipateEncoding.Visible = false;
            grid.Columns.Add(isCanParticipateEncoding);
            #endregion

            //设置合计是否显示、显示公式设置链接
            bool isOpenSetFormulaColVisible = voucherInfo != null && voucherInfo.Name != null && voucherInfo.Name.Equals("GLDoc", StringComparison.OrdinalIgnoreCase) 
                && tabInfo != null && tabInfo.Name != null && tabInfo.Name.Equals("Entrys", StringComparison.OrdinalIgnoreCase); //凭证默认打开"设置公式"链接
            // The formula link binds to the SetFormula column and calls the client SetFormula
            // function when clicked.
            LinkColumn lnkSetFormula = new LinkColumn() { Title = "公式设置", Name = "SetFormula" };
            lnkSetFormula.Width = new Unit(80); 
            lnkSetFormula.Visible = isOpenSetFormulaColVisible;
            lnkSetFormula.OnClientClick = "SetFormula";
            lnkSetFormula.LinkText = "设置公式";
            grid.Columns.Add(lnkSetFormula);
        }
        #endregion
        #region ajax取值赋值方法
        /// <summary>
        /// 根据单据名称，表名以及表的类型获取MetaData
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <param name="tabName">表名</param>
        /// <param name="tabType">表的类型</param>
        /// <returns></returns>
        [AjaxMethod]
        public DataTable GetVoucherMetaData(string voucherName, string tabName, string tabType)
        {
            // Returns rows for one tab or table, chosen by tabType. Any tabType other than
            // "TabInfo" or "TableInfo" leaves dt null, and PreDealDataTable passes the null
            // through.
            DataTable dt = null;
            if (tabType == "TabInfo")
            {
                dt = GetVoucherTabMetaData(voucherName, tabName);
            }
            else if (tabType == "TableInfo")
            {
                dt = GetVoucherTableMetaData(voucherName, tabName);
            }
            // Stored sum codes are turned into captions before the table goes to the client.
            dt = PreDealDataTable(dt);
            return dt;
        }

        [AjaxMethod]
        public List<DataTable> GetVoucherMetaDataList(string voucherName, string tabNameList, string tabTypeList)
        {
            // The names and types are parallel comma lists: "TabHead1,Entrys" with
            // "TabInfo,TableInfo" gives two tables. The type list needs at least as many entries
            // as the name list.
            List<DataTable> dtList = new List<DataTable>();
            string[] tabNames = tabNameList.Split(',');
            string[] tabTypes = tabTypeList.Split(',');
            for (int i = 0; i < tabNames.Length; i++)
            {
                // Empty names, such as from a trailing comma, are skipped and add no table.
                if (!String.IsNullOrEmpty(tabNames[i]))
                {
                    DataTable dt = GetVoucherMetaData(voucherName, tabNames[i], tabTypes[i]);
                    dtList.Add(dt);
                }
            }
            return dtList;
        }

        [AjaxMethod]
        public bool IsRefBaseFileBtnEnable(string voucherName, string tabName, string tabType)
        {
            // Decides whether the base-file property button works for a tab or table. A few
            // voucher/tab pairs and sum tables are excluded outright; otherwise the answer comes
            // from the service.
            bool flag = false;
            //表头和表体才需要处理【IsAllowUDI】   
            if (string.Equals(voucherName, "PraVoucher", StringComparison.OrdinalIgnoreCase) && !string.Equals(tabName, "TabHead1", StringComparison.OrdinalIgnoreCase))
            {
                return flag;
            }

            // MRP10, MRP15 and MRP20 each exclude one named suggestion table (case-insensitive),
            // so the button is off there.
            if ((string.Equals(voucherName, "MRP10", StringComparison.OrdinalIgnoreCase) && string.Equals(tabName, "MrpDetails_SuggestionPU", StringComparison.OrdinalIgnoreCase)) ||
                     (string.Equals(voucherName, "MRP15", StringComparison.OrdinalIgnoreCase) && string.Equals(tabName, "MrpDetails_SuggestionMP", StringComparison.OrdinalIgnoreCase)) ||
                        (string.Equals(voucherName, "MRP20", StringComparison.OrdinalIgnoreCase) && string.Equals(tabName, "MrpDetails_SuggestionOM", StringComparison.OrdinalIgnoreCase)))
            {
                return flag;
            }
            // Loads the voucher only when this instance has none yet; otherwise it reuses what
            // Page_Load loaded.
            if (voucherInfo == null)
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            }
            // The voucher-wide "false" switch overrides every per-table check below.
            object orefB = voucherInfo.GetDynamicFieldValue("RefBaseFilePropEnabled");
            if (orefB != null && orefB.ToString().ToLower() == "false")
            {
                return false;
            }

            DTOInfo dtoInfo = dtoDictService.getDtoByName(voucherInfo.DtoName);
            // A sum-detail table with the given name turns the button off.
            foreach (TableInfo tinfo in voucherInfo.Tables)
            {
                if (string.Equals(tabName, tinfo.Name, StringComparison.OrdinalIgnoreCase) && tinfo.IsSumDetail)
                {
                    return flag;//汇总项目的表体和表尾不启用引用基础档案属性功能
                }
            }
            // The service is asked whether the named tab or table has base-file properties.
            IRefBaseFilePropService refBaseFilePropService = ServiceFactory.getService() as IRefBaseFilePropService;

            flag = refBaseFilePropService.hasRefBaseFileProperties(voucherName, tabName);
            return flag;
        }

        [AjaxMethod]
        public bool IsAdvanceSetBtnEnable(string voucherName, string tabName, string tabType)
        {
            // Decides whether the advanced settings button works for a tab or table. It requires
            // IsAllowUDI, and the owning DTO must have priuserdefdecm1 or pubuserdefdecm1; tables
            // face extra exclusions.
            bool flag = false;
            // Reuses this instance's voucher when present, just as IsRefBaseFileBtnEnable does.
            if (voucherInfo == null)
            {
                voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            }
            // Vouchers that disallow user-defined items never enable the button.
            if (!voucherInfo.IsAllowUDI)
            {
                return flag;
            }
            //实现表头和表尾的高级设置的控制
            foreach (TabInfo tinfo in voucherInfo.Tabs)
            {
                // A matching tab is enabled only if it is not the foot tab and the voucher's DTO
                // has one of the first decimal user-defined properties; the tables are not checked
                // after a tab match.
                if (string.Equals(tabName, tinfo.Name, StringComparison.OrdinalIgnoreCase))
                {
                    DTOInfo dtoInfo = dtoDictService.getDtoByName(voucherInfo.DtoName);
                    if (dtoInfo != null)
                    {
                        if (dtoInfo.FindPropertyByName("priuserdefdecm1") != null || dtoInfo.FindPropertyByName("pubuserdefdecm1") != null)
                        {
                            if (!tinfo.FootTab)
                            {
                                return true;
                            }
                        }
                    }
                    // A matching tab that fails any of those checks returns false right away.
                    return flag;
                }
            }

            //实现表身的高级设置用户自定义项的控制
            foreach (TableInfo tinfo in voucherInfo.Tables)
            {
                if (string.Equals(tabName, tinfo.Name, StringComparison.OrdinalIgnoreCase))
                {
                    // Each break leaves flag false and ends the search, so the first table
                    // matching the name decides the result.
                    if (tinfo.IsSumDetail)
                    {
                        break;//汇总表体和表尾不启用高级设置按钮   
                    }
                    
                    // A table that is not listed in MultiDetailsUDI must be a plain "Table"; popup
                    // and child tables are excluded.
                    if (!isMultiDetail(voucherInfo, tinfo.ID.ToString()))
                    {
                        if (tinfo.TableType != "Table")
                        {
                            break;//不允许修改
                        }
                    }
                    // A UserDefineSettingVisible value other than "true" (any case) turns the
                    // button off; a missing value does not.
                    object o = tinfo.GetDynamicFieldValue("UserDefineSettingVisible");
                    if (o != null && o.ToString().ToLower() != "true")
                    {
                        break;//不允许修改
                    }
                    // Names ending in "_Sum" are treated as sum tables and excluded.
                    if (tinfo.Name.EndsWith("_Sum", StringComparison.OrdinalIgnoreCase))
                    {
                        break;//汇总表不启用高级设置按钮   
                    }
                    
                    // Unlike tabs, the table's own DTO is checked, not the voucher's.
                    DTOInfo dtoInfo = dtoDictService.getDtoByName(tinfo.DtoName);
                    if (dtoInfo != null)
                    {
                        if (dtoInfo.FindPropertyByName("priuserdefdecm1") != null || dtoInfo.FindPropertyByName("pubuserdefdecm1") != null)
                        {
                            flag = true;
                            break;
                        }
                    }
                }
            }
            // False also when no tab or table has the given name.
            return flag;
        }

        /// <summary>
        /// 判断是否是多参照
        /// </summary>
        /// <param name="voucherInfo"></param>
        /// <param name="tableID"></param>
        /// <returns></returns>
        private bool isMultiDetail(VoucherInfo voucherInfo, string tableID)
        {
            // Returns true when MultiDetailsUDI, loaded from the voucher's DynPropertyString,
            // lists a TableID equal to tableID, ignoring case.
            bool flag = false;
            // Dynamic properties are loaded first, so GetFieldValue can return the MultiDetailsUDI
            // node.
            voucherInfo.LoadDynPropertyFromField("DynPropertyString", true);
            XmlNode xnMultiDetailsUDI = voucherInfo.GetFieldValue("MultiDetailsUDI") as XmlNode;
            if (xnMultiDetailsUDI != null)
            {
                // Expects the node's first child to hold the entries, each with at least one
                // TableID element; a missing part throws.
                foreach (XmlNode item in xnMultiDetailsUDI.ChildNodes[0].ChildNodes)
                {
                    // string.Compare with ignoreCase true returns 0 on an equal match, ending the
                    // search.
                    if (string.Compare(item.SelectNodes("TableID")[0].InnerText, tableID, true) == 0)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 处理下grid中的合计和合计类型显示
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private DataTable PreDealDataTable(DataTable dt)
        {
            // A null table is returned unchanged.
            if (dt != null)
            {
                // Only DefaultView is sorted by CtlIndex; dt.Rows keeps the order the reader added
                // them in.
                dt.DefaultView.Sort = "CtlIndex";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Replaces each stored code with its caption, e.g. "2" becomes the second
                    // sum-order text; a null cell is looked up as empty text.
                    dt.Rows[i]["SumOrder"] = collSumOrder.GetTextByValue((dt.Rows[i]["SumOrder"] ?? string.Empty).ToString());
                    dt.Rows[i]["SumType"] = collSumType.GetTextByValue((dt.Rows[i]["SumType"] ?? string.Empty).ToString());
                }
            }
            return dt;
        }
        #endregion
        #region ajax取值
        /// <summary>
        /// 按照单据表头名获取单据数据
        /// </summary>
        /// <returns></returns>
        private DataTable GetVoucherTabMetaData(string voucherName, string tabName)
        {
            //强制访问数据库，重置单据
            voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            // Each call starts from a copy of the shared schema, so rows never land in dtSchema
            // itself.
            DataTable dt = dtSchema.Clone();
            #region 添加RecordValue栏
            // newDataTable already defines RecordValue and AllowRecordValue, so on a schema made
            // there these branches are skipped.
            if (dt.Columns["RecordValue"] == null)
            {
                DataColumn recordValue = new DataColumn("RecordValue", Type.GetType("System.Boolean"));
                dt.Columns.Add(recordValue);
            }
            #endregion

            #region 添加AllowRecordValue栏
            if (dt.Columns["AllowRecordValue"] == null)
            {
                DataColumn allowRecordValue = new DataColumn("AllowRecordValue", Type.GetType("System.Boolean"));
                dt.Columns.Add(allowRecordValue);
            }
            #endregion

            // Clone copies structure only, so the Clear leaves the table as it was.
            dt.Clear();
            // Only the tab named tabName yields rows.
            foreach (TabInfo tabInfo in voucherInfo.Tabs)
            {
                if (tabInfo.Name != tabName)
                {
                    continue;
                }
                // The voucher's user-defined items are fetched once per matching tab, for the
                // coding-permission lookups below.
                IList<UserDefineItemInfo> lstUserDefineItem = userDefItemSvc.GetUserDefineItems(voucherInfo, voucherInfo.DtoName);
                foreach (LabelControlInfo lInfo in voucherInfo.LabelControls)
                {
                    if (lInfo.TabPageName != tabInfo.Name)
                    {
                        continue;
                    }
                    // Labels that are hidden from the system view or not customizable produce no
                    // row, matching the indexes that the save paths mark as taken.
                    if (lInfo.ShowSysField == false)
                    {
                        continue;
                    }
                    if (lInfo.AllowUserDef == false)
                    {
                        continue;
                    }

                    bool allowDefVisible = false;
                    // Each permission lookup falls back to false if getAllowDefineProp throws, so
                    // a missing definition locks that flag.
                    try
                    {
                        allowDefVisible = lInfo.getAllowDefineProp("Visible");
                    }
                    catch
                    {
                        allowDefVisible = false;
                    }
                    bool allowDefAllowNone = false;
                    try
                    {
                        allowDefAllowNone = lInfo.getAllowDefineProp("AllowNone");
                    }
                    catch
                    {
                        allowDefAllowNone = false;
                    }
                    bool allowDefEditReadOnly = false;
                    try
                    {
                        allowDefEditReadOnly = lInfo.getAllowDefineProp("EditReadOnly");
                    }
                    catch
                    {
                        allowDefEditReadOnly = false;
                    }
                    bool allowDefAllowRecordValue = false;
                    try
                    {
                        // The record-value permission is asked only when SysPropValue names
                        // AllowRecordValue; otherwise it is false.
                        if (lInfo.SysPropValue != null && lInfo.SysPropValue.Contains("AllowRecordValue"))
                        {
                            allowDefAllowRecordValue = lInfo.getAllowDefineProp("AllowRecordValue");
                        }
                        else
                        {
                            allowDefAllowRecordValue = false;
                        }
                    }
                    catch
                    {
                        allowDefAllowRecordValue = false;
                    }
                    bool allowRefIsInvCode = false;
                    bool isInVchCode = false;
                    // User-defined fields with no underscore in their name are fully customizable,
                    // and their coding flags come from the item's value source and the stored
                    // IsInVchCode value.
                    if (IsUDIbyFieldName(lInfo.FieldName)&&lInfo.Name.IndexOf("_")<=-1)
                    {
                        //可以参与业务编码式的自定义项，显示名称和值类型为：参照、枚举、自定义
                        allowRefIsInvCode = GetIsCanParticipatedInVchCode(lstUserDefineItem,lInfo.FieldName);
                        allowDefVisible = true;
                        allowDefAllowNone = true;
                        allowDefEditReadOnly = true;
                        // A stored value that is missing or not a boolean leaves isInVchCode
                        // false.
                        object oIsInVchCode = lInfo.GetDynamicFieldValue("IsInVchCode");
                        if (oIsInVchCode != null)
                        {
                            bool.TryParse(oIsInVchCode.ToString(), out isInVchCode);
                        }
                    }
                    // The tab page name is shown as its caption; names not in collTabPages map to
                    // whatever GetTextByValue returns for them.
                    string tabChName = collTabPages.GetTextByValue(lInfo.TabPageName);
                    // Positional row matching newDataTable: CtlIndex fills both index columns,
                    // AllowNull and EditReadOnly are stored inverted, sum fields are null, and
                    // SetFormula is left unset because only 33 values are given.
                    dt.Rows.Add(new object[] { lInfo.ID, lInfo.TabPageName, lInfo.CtlIndex, lInfo.CtlIndex, lInfo.Name, lInfo.OriginalTitle, lInfo.Title, 
                                                    lInfo.Visible, allowDefVisible, !lInfo.AllowNone, allowDefAllowNone, lInfo.RecordValue,allowDefAllowRecordValue,  !lInfo.EditReadOnly, allowDefEditReadOnly,  
				                                    lInfo.Width, lInfo.Enable, lInfo.AllowUserDef, false,null,null, lInfo.FieldType, lInfo.Top, lInfo.Left,
                                                    lInfo.TabIndex, 0, 0, string.Empty, false, 0,tabChName,isInVchCode,allowRefIsInvCode });
                }


            }
            return dt;
        }


        private bool GetIsCanParticipatedInVchCode(IList<UserDefineItemInfo> userDefineItems, string fieldName)
        {
            // Returns true when the user-defined item with this field name takes its values from a
            // reference ("refdto"), an enum or a custom list, compared in lower case.
            bool result = false;
            try
            {
                // The first item whose FieldName equals fieldName, ignoring case, is used; with no
                // match the result stays false.
                UserDefineItemInfo item = userDefineItems.FirstOrDefault(c => c.FieldName.Equals(fieldName, StringComparison.OrdinalIgnoreCase));
                if (item != null && item.ValueFrom != null)
                {
                    string valueFrom = item.ValueFrom.ToLower();
                    //参照、枚举、自定义
                    if (valueFrom == "refdto" || valueFrom == "enum" || valueFrom == "custom")
                    {
                        // Only these three value sources allow the field to take part in voucher
                        // coding.
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a list item with a null FieldName, is logged as a warning
                // and reported as false.
                log.Warn("获取当前自定义项是否允许参与编码 字段名称：" + fieldName + " 异常信息：" + ex.Message + " 异常堆栈：" + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// 按照单据表体名获取单据数据
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private DataTable GetVoucherTableMetaData(string voucherName, string tableName)
        {
            //强制访问数据库，重置单据
            voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            // Starts with an empty copy so an unknown table name returns an empty table, not null.
            DataTable dt = dtSchema.Clone();
            dt.Clear();
            // If several tables share the name, the last one's rows are returned.
            foreach (TableInfo tableInfo in voucherInfo.Tables)
            {
                if (tableInfo.Name != tableName)
                {
                    continue;
                }
                //1、如果是分组表头，那么从分组表头里面拿数据
                //2、如果是原来的表头，就从原来的表头里面拿数据
                if (this.HasColumnGroup(tableInfo) == true)
                {
                    // Grouped tables return nested group and column rows; other tables return one
                    // row per customizable column.
                    dt = GetVoucherTableMetaDataFromVoucherTableColumnGroup(tableInfo);
                }
                else
                {
                    dt = GetVoucherTableMetaDataFromVoucherTableColumn(tableInfo);
                }
            }
            return dt;
        }

        /// <summary>
        /// 判断tableInfo中是否有分组功能
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <returns></returns>
        private bool HasColumnGroup(TableInfo tableInfo)
        {
            // True when the table has at least one column group.
            bool result = false;
            if (tableInfo.ColumnGroups.Count > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 通过VoucherTableColumnGroup表获得界面显示内容
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <returns></returns>
        private DataTable GetVoucherTableMetaDataFromVoucherTableColumnGroup(TableInfo tableInfo)
        {
            // Flattens the column-group tree into rows in depth-first order. Group rows (no
            // Column) carry HasChild true, and column rows carry the column's settings; both
            // record their depth in LevelColumn and their parent group ID.
            DataTable dt = dtSchema.Clone();
            dt.Clear();
            foreach (TableColumnGroupInfo vouTabColumnGroupInfo in tableInfo.ColumnGroups)
            {
                //如果没有上级就是第一层表头
                if (vouTabColumnGroupInfo.Parent == null)
                {
                    // A top-level group is kept only if it wraps a column itself or has a
                    // customizable column somewhere below it.
                    if (vouTabColumnGroupInfo.Column != null || HasChildColumn(vouTabColumnGroupInfo))
                    {
                        IList<TableColumnGroupInfo> tableVoucherTableColumnGroupInfoList = new List<TableColumnGroupInfo>();
                        //首先标记第一项
                        vouTabColumnGroupInfo.SetDynamicFieldValue("LevelColumn", 0);
                        // The root, tagged level 0, goes in first, then its descendants in
                        // depth-first order with levels 1, 2 and so on.
                        tableVoucherTableColumnGroupInfoList.Add(vouTabColumnGroupInfo);
                        GetChildTableColumnGroupInfoListByParent(vouTabColumnGroupInfo, ref tableVoucherTableColumnGroupInfoList);

                        foreach (TableColumnGroupInfo vouTabColumnGroupInfo_each in tableVoucherTableColumnGroupInfoList)
                        {
                            #region 分组创建数据行 Column为空
                            // Group rows show only ID, name, index, title, visibility and tree
                            // position; the other flags are false or zero, so they cannot be
                            // edited as fields.
                            if (vouTabColumnGroupInfo_each.Column == null)
                            {
                                // Group rows use the group name as Parent and carry HasChild true;
                                // TabPageName is null.
                                dt.Rows.Add(new object[] { vouTabColumnGroupInfo_each.ID, vouTabColumnGroupInfo_each.Name, vouTabColumnGroupInfo_each.ColIndex, 
                                                                vouTabColumnGroupInfo_each.ColIndex, vouTabColumnGroupInfo_each.Name, vouTabColumnGroupInfo_each.Title, 
                                                                vouTabColumnGroupInfo_each.Title, vouTabColumnGroupInfo_each.Visible, false, false,false,
			                                                    false, false, false, false,
			                                                    0, false, false, false,string.Empty,string.Empty, string.Empty, 0, 0,
                                                                0, 0, 0, ((vouTabColumnGroupInfo_each.ParentGroupID == null) ? string.Empty : (vouTabColumnGroupInfo_each.ParentGroupID.ToString())), true, Convert.ToInt32(vouTabColumnGroupInfo_each.GetDynamicFieldValue("LevelColumn")),null,false,false});
                            }
                            #endregion
                            #region 列创建数据行 Column不为空
                            else if (vouTabColumnGroupInfo_each.Column.ShowSysField && vouTabColumnGroupInfo_each.Column.AllowUserDef)
                            {
                                // Only customizable columns inside a group become rows; the others
                                // are skipped though their groups remain.
                                bool allowDefVisible = false;
                                try
                                {
                                    allowDefVisible = vouTabColumnGroupInfo_each.Column.getAllowDefineProp("Visible");
                                }
                                catch
                                {
                                    allowDefVisible = false;
                                }
                                bool allowDefAllowNone = false;
                                try
                                {
                                    allowDefAllowNone = vouTabColumnGroupInfo_each.Column.getAllowDefineProp("AllowNull");
                                }
                                catch
                                {
                                    allowDefAllowNone = false;
                                }
                                bool allowDefEditReadOnly = false;
                                try
                                {
                                    allowDefEditReadOnly = vouTabColumnGroupInfo_each.Column.getAllowDefineProp("ReadOnly");
                                }
                                catch
                                {
                                    allowDefEditReadOnly = false;
                                }
                                // User-defined columns may always change visibility, required and
                                // editable, overriding the definitions.
                                if (IsUDIbyFieldName(vouTabColumnGroupInfo_each.Column.FieldName))
                                {
                                    allowDefVisible = true;
                                    allowDefAllowNone = true;
                                    allowDefEditReadOnly = true;
                                }
                                // Row order here is CtlIndex from the column and CtlGroupIndex
                                // from the group, so both positions reach the client.
                                int detailVisible = GetDetailVisibleForSum(vouTabColumnGroupInfo_each.Column.Name, tableInfo);

                                // Enable receives the column's ReadOnly flag, while EditReadOnly
                                // receives its inverse, as in the plain column reader.
                                dt.Rows.Add(new object[] { vouTabColumnGroupInfo_each.Column.ID, vouTabColumnGroupInfo_each.Column.Name, vouTabColumnGroupInfo_each.Column.ColIndex,
                                    vouTabColumnGroupInfo_each.ColIndex, vouTabColumnGroupInfo_each.Column.Name, vouTabColumnGroupInfo_each.Column.OriginalTitle, 
                                    vouTabColumnGroupInfo_each.Column.Title, vouTabColumnGroupInfo_each.Column.Visible, allowDefVisible, !vouTabColumnGroupInfo_each.Column.AllowNull, allowDefAllowNone, false,false,
			                        !vouTabColumnGroupInfo_each.Column.ReadOnly,allowDefEditReadOnly,vouTabColumnGroupInfo_each.Column.Width,
			                        vouTabColumnGroupInfo_each.Column.ReadOnly, vouTabColumnGroupInfo_each.Column.AllowUserDef, vouTabColumnGroupInfo_each.Column.IsSumColumn,vouTabColumnGroupInfo_each.Column.SumOrder,vouTabColumnGroupInfo_each.Column.SumType, vouTabColumnGroupInfo_each.Column.FieldType, 0, 0,
                                    0, detailVisible, 0, ((vouTabColumnGroupInfo_each.ParentGroupID == null) ? string.Empty : (vouTabColumnGroupInfo_each.ParentGroupID.ToString())),false,Convert.ToInt32(vouTabColumnGroupInfo_each.GetDynamicFieldValue("LevelColumn")),null ,false,false});
                            }
                            #endregion
                        }
                    }
                }
            }
            return dt;
        }


        private void GetChildTableColumnGroupInfoListByParent(TableColumnGroupInfo parent, ref IList<TableColumnGroupInfo> tableColumnGroupInfoList)
        {
            foreach (TableColumnGroupInfo vouTabColumnGroupInfo_each in parent.ColumnGroups)
            {
                //标记层级
                vouTabColumnGroupInfo_each.SetDynamicFieldValue("LevelColumn", Convert.ToInt32(parent.GetDynamicFieldValue("LevelColumn")) + 1);
                // Each child is tagged one level below its parent and listed before its own
                // children, giving a pre-order walk: A(0), A1(1), A1a(2), A2(1).
                tableColumnGroupInfoList.Add(vouTabColumnGroupInfo_each);
                GetChildTableColumnGroupInfoListByParent(vouTabColumnGroupInfo_each, ref tableColumnGroupInfoList);
            }
        }

        private bool HasChildColumn(TableColumnGroupInfo parent)
        {
            // True when any descendant group, at any depth, holds a column that is shown and
            // customizable; the search stops at the first one.
            bool result = false;
            foreach (TableColumnGroupInfo vouTabColumnGroupInfo_each in parent.ColumnGroups)
            {
                if (vouTabColumnGroupInfo_each.Column != null)
                {
                    if (vouTabColumnGroupInfo_each.Column.ShowSysField && vouTabColumnGroupInfo_each.Column.AllowUserDef)
                    {
                        result = true;
                        break;
                    }
                }
                // The recursion covers nested groups, so a customizable column three levels down
                // still counts.
                if (this.HasChildColumn(vouTabColumnGroupInfo_each) == true)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 通过VoucherTableColumn表获得界面显示内容
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <returns></returns>
        private DataTable GetVoucherTableMetaDataFromVoucherTableColumn(TableInfo tableInfo)
        {
            // One row per column that is shown and customizable, in the table's column order;
            // CtlIndex and CtlGroupIndex both take ColIndex.
            DataTable dt = dtSchema.Clone();
            dt.Clear();
            foreach (TableColumnInfo curTable in tableInfo.Columns)
            {
                // Hidden or non-customizable columns produce no row, matching the indexes the save
                // paths mark as taken.
                if (curTable.ShowSysField == false)
                {
                    continue;
                }
                if (curTable.AllowUserDef == false)
                {
                    continue;
                }
                // A permission whose lookup throws is treated as not allowed.
                bool allowDefVisible = false;
                try
                {
                    allowDefVisible = curTable.getAllowDefineProp("Visible");
                }
                catch
                {
                    allowDefVisible = false;
                }
                bool allowDefAllowNone = false;
                try
                {
                    allowDefAllowNone = curTable.getAllowDefineProp("AllowNull");
                }
                catch
                {
                    allowDefAllowNone = false;
                }

                bool allowDefEditReadOnly = false;
                try
                {
                    allowDefEditReadOnly = curTable.getAllowDefineProp("ReadOnly");
                }
                catch
                {
                    allowDefEditReadOnly = false;
                }
                // Sum tables get 1 or 0 from the source table; tables without SumFrom always get
                // 0.
                int detailVisible = GetDetailVisibleForSum(curTable.Name, tableInfo);

                string msg = string.Empty;
                // Only the AuxiliaryItems column, compared ignoring case, puts a fixed label into
                // the SetFormula column; every other column gets empty text.
                if (curTable != null && curTable.Name != null && curTable.Name.Equals("AuxiliaryItems", StringComparison.OrdinalIgnoreCase))
                {
                    msg = "公式计算";
                }
                // Uses 34 values, so SetFormula is set, unlike the tab and group readers; Enable
                // carries ReadOnly and EditReadOnly its inverse.
                dt.Rows.Add(new object[] { curTable.ID, curTable.Name, curTable.ColIndex, curTable.ColIndex, curTable.Name, curTable.OriginalTitle, 
                                                    curTable.Title, curTable.Visible, allowDefVisible, !curTable.AllowNull, allowDefAllowNone, false,false,
			                                        !curTable.ReadOnly,allowDefEditReadOnly,curTable.Width,
			                                        curTable.ReadOnly, curTable.AllowUserDef, curTable.IsSumColumn,curTable.SumOrder,curTable.SumType, curTable.FieldType, 0, 0,
                                                    0, detailVisible, 0, string.Empty,false,0,null,false,false,msg});
            }
            return dt;
        }

        #endregion
        #region 按照单据直接打开的方式
        /// <summary>
        /// 是否是由用户自定义
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private bool IsUDIbyFieldName(string fieldName)
        {
            // Matches pri or pub, then userdef, then nvc or decm, then one or two digits, as a
            // whole word. "priuserdefnvc1", "pubuserdefdecm12" and "R.priuserdefnvc1" match;
            // "x_priuserdefnvc1" and "pubuserdefdecm123" do not.
            Regex reg = new Regex(@"\b((pri)|(pub))(userdef)((nvc)|(decm))[\d]{1,2}\b");
            // Match searches anywhere in the text, so a dotted path containing such a field name
            // also counts.
            if (!reg.Match(fieldName).Success)
            {
                return false;
            }
            return true;
        }
        #endregion
        #region 保存信息
        /// <summary>
        /// 将JSONObject对象转换为DataTable对象
        /// </summary>
        /// <param name="dtAjax"></param>
        /// <returns></returns>
        private DataTable ConvertJSONObjectToDataTable(JavaScriptObject dtAjax)
        {
            // Unlike the readers, this works on dtSchema itself, not a clone, so any column added
            // below stays in the shared schema for later clones.
            DataTable dt = dtSchema;
            #region 添加RecordValue栏
            // Each block adds a column only when the schema lacks it; newDataTable already defines
            // all six, so on a schema made there the branches are skipped.
            if (dt.Columns["RecordValue"] == null)
            {
                DataColumn recordValue = new DataColumn("RecordValue", Type.GetType("System.Boolean"));
                dt.Columns.Add(recordValue);
            }
            #endregion

            #region 添加AllowRecordValue栏
            if (dt.Columns["AllowRecordValue"] == null)
            {
                DataColumn allowRecordValue = new DataColumn("AllowRecordValue", Type.GetType("System.Boolean"));
                dt.Columns.Add(allowRecordValue);
            }
            #endregion

            #region 添加ParentColumn栏
            if (dt.Columns["ParentColumn"] == null)
            {
                // Typed as Guid here, while newDataTable types ParentColumn as String.
                DataColumn parentColumn = new DataColumn("ParentColumn", Type.GetType("System.Guid"));
                dt.Columns.Add(parentColumn);
            }
            #endregion

            #region 添加HasChild栏
            if (dt.Columns["HasChild"] == null)
            {
                DataColumn hasChild = new DataColumn("HasChild", Type.GetType("System.Boolean"));
                dt.Columns.Add(hasChild);
            }
            #endregion

            #region 添加LevelColumn栏
            if (dt.Columns["LevelColumn"] == null)
            {
                DataColumn levelColumn = new DataColumn("LevelColumn", Type.GetType("System.Int32"));
                dt.Columns.Add(levelColumn);
            }
            #endregion

            #region 添加IsInVchCode栏 参与编码列
            if (dt.Columns["IsInVchCode"] == null)
            {
                DataColumn isInVchCode = new DataColumn("IsInVchCode", Type.GetType("System.Boolean"));
                dt.Columns.Add(isInVchCode);
            }
            #endregion

            #region 添加AllowIsInVchCode栏  是否允许参与编码
            if (dt.Columns["AllowIsInVchCode"] == null)
            {
                DataColumn allowIsInVchCode = new DataColumn("AllowIsInVchCode", Type.GetType("System.Boolean"));
                dt.Columns.Add(allowIsInVchCode);
            }
            #endregion

            // The Status key in the client rows is skipped when the JSON rows are copied into the
            // table.
            List<string> ignoreKeys = new List<string>();

            ignoreKeys.Add("Status");

            // The library call converts the client JSON rows against the schema; its result
            // replaces dt.
            dt = Ufida.T.EAP.UIP.ConvertJSON.ConvertJSONObjectToDataTable(dt, dtAjax, ignoreKeys);

            return dt;
        }

        /// <summary>
        /// 根据单据信息，保存表头表尾或者表身信息
        /// </summary>
        /// <param name="voucherName">单据名称</param>
        /// <param name="tabName">表名</param>
        /// <param name="tabType">表的类型</param>
        /// <param name="dtAjax"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string SaveVoucherMetaData(string voucherName, string tabName, string tabType, JavaScriptObject dtAjax, bool isdownInternal = false)
        {
            try
            {
                // The body fixed-size flag is stored first and stays stored even if the metadata
                // save below fails.
                vouService.SetGridDownInternal(voucherName, isdownInternal);
                bool flag = false;
                DataTable dt = ConvertJSONObjectToDataTable(dtAjax);
                // Zero rows count as success without any save, but still reset the voucher.
                if (dt.Rows.Count == 0)
                {
                    flag = true;
                }
                else if (tabType == "TabInfo")
                {
                    flag = SaveVoucherTabMetaData(voucherName, tabName, dt);
                }
                else if (tabType == "TableInfo")
                {
                    flag = SaveVoucherTableMetaData(voucherName, tabName, dt);
                }
                // Success resets the voucher and returns "1"; an unknown tabType leaves flag false
                // and returns "0".
                if (flag)
                {
                    VoucherHelper.ResetVoucher(voucherName);
                    return "1";
                }
                return "0";
            }
            catch (MutexException mutexEx)
            {
                // A lock conflict returns the mutex message instead of "0", so the client can show
                // it.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(mutexEx).Handle(this);
                return mutexEx.MutexMessage;
            }
            catch (Exception ex)
            {
                // Any other failure goes to the handler and the client gets "0".
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return "0";
            }
        }
        /// <summary>
        /// 表头表尾的修改信息
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="tabName"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private bool SaveVoucherTabMetaData(string voucherName, string tabName, DataTable dt)
        {
            //强制访问数据库，重置单据 保存后重置单据
            voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            // Reloads the voucher, applies each row to its label control on the named tab, saves
            // the labels and the coding flags, then sends the queued title changes. It returns
            // true whenever no exception is thrown.
            TabInfo tbHeadTabInfo = null;
            List<LabelControlInfo> lstLabelControlInfo = new List<LabelControlInfo>();
            // If no tab has this name, tbHeadTabInfo stays null and an empty list is passed to
            // UpdateVoucherInfo.
            foreach (TabInfo tabInfo in voucherInfo.Tabs)
            {
                if (tabInfo.Name == tabName)
                {
                    tbHeadTabInfo = tabInfo;
                    #region  表头主要添加了该add是用来防止输入的X坐标与控件冲突
                    // Indexes of hidden or non-customizable labels on this tab are marked as
                    // taken, as in getVoucherInfo.
                    IList<int> hidCtlIndexs = new List<int>();
                    foreach (LabelControlInfo linfo in voucherInfo.LabelControls)
                    {
                        if (linfo.TabPageName != tabName)
                            continue;
                        if (linfo.ShowSysField == false)
                        {
                            hidCtlIndexs.Add(linfo.CtlIndex);
                        }
                        if (linfo.AllowUserDef == false)
                        {
                            hidCtlIndexs.Add(linfo.CtlIndex);
                        }
                    }

                    // Rows are applied in the order the client sent them; each call also adds the
                    // row's index to hidCtlIndexs.
                    foreach (DataRow dr in dt.Rows)
                    {
                        LabelControlInfo lcinfo = getLabelControlInfo(voucherInfo, dr, hidCtlIndexs);
                        
                        // A row whose ID matches no label adds null to the list.
                        lstLabelControlInfo.Add(lcinfo);

                    }
                    #endregion
                }
            }
            //保存表头信息
            vouDesService.UpdateVoucherInfo(tbHeadTabInfo, lstLabelControlInfo);
            // The coding flags written by getLabelControlInfo are saved after the labels.
            vouDesService.UpdateIsCanParticipatedInVchCode(voucherName, lstLabelControlInfo);

            //更新列名
            if (lstUpdateTitle != null && lstUpdateTitle.Count > 0)
            {
                // Sends every entry in lstUpdateTitle, including any queued earlier on this
                // instance.
                foreach (UpdateTitleInfo info in lstUpdateTitle)
                {
                    vouDesService.AllUpdateTitleAndVisable(info.DTOProp, info.DtoName, info.VoucherName, info.Title);
                }
            }
            // The method has no failing return; errors reach SaveVoucherMetaData as exceptions.
            return true;
        }
        /// <summary>
        /// 表身的保存信息
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="tableName"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private bool SaveVoucherTableMetaData(string voucherName, string tableName, DataTable dt)
        {
            //强制访问数据库，重置单据 保存后重置单据
            voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            // Reloads the voucher, finds the named table, applies each row to its column, and
            // saves the columns. Grouped tables also save their group entries, and the queued
            // title changes are sent last.
            TableInfo tbTableInfo = null;

            foreach (TableInfo tableInfo in voucherInfo.Tables)
            {
                if (tableInfo.Name == tableName)
                {
                    tbTableInfo = tableInfo;
                    break;
                }

            }
            //若传回来的tab已经隐藏了，那么tbTableInfo为空
            if (tbTableInfo == null)
            {
                // A missing table is not an error; the existing comment says it happens when the
                // tab was hidden.
                return true;
            }
            #region 添加索引列修改时不出问题
            // Hidden and non-customizable columns are listed as taken here, though the loop below
            // assigns CtlIndex directly rather than through getCurControlIndex.
            IList<int> hidColIndexs = new List<int>();
            foreach (TableColumnInfo tcinfo in tbTableInfo.Columns)
            {
                if (tcinfo.ShowSysField == false)
                {
                    hidColIndexs.Add(tcinfo.ColIndex);
                }
                if (tcinfo.AllowUserDef == false)
                {
                    hidColIndexs.Add(tcinfo.ColIndex);
                }
            }
            #endregion
            List<TableColumnInfo> lstTableInfo = new List<TableColumnInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                TableColumnInfo tc = null;
                // A row is matched to its column by ID text, ignoring case; rows with no match are
                // skipped and saved nowhere.
                foreach (TableColumnInfo tinfo in tbTableInfo.Columns)
                {
                    if (dr["ID"].ToString().Equals(tinfo.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        tc = tinfo;
                        break;
                    }
                }
                if (tc == null)
                {
                    continue;
                }
                #region 以下是又添加的索引更改
                // The row's CtlIndex becomes ColIndex unchanged, so two rows asking for the same
                // index keep it.
                int curCtlIndex = Convert.ToInt32(dr["CtlIndex"]);
                tc.ColIndex = curCtlIndex;
                hidColIndexs.Add(tc.ColIndex);
                tc.ReadOnly = !Convert.ToBoolean(dr["EditReadOnly"]);
                tc.Visible = Convert.ToBoolean(dr["Visible"]);
                if (dr["AllowNull"] == DBNull.Value)
                {
                    tc.AllowNull = false;
                }
                else
                {
                    tc.AllowNull = !Convert.ToBoolean(dr["AllowNull"]);
                }
                #endregion
                if (tc.Title != dr["Title"].ToString()
                && !tbTableInfo.IsSumDetail)
                {
                    UpdateTitleInfo uptinfo = new UpdateTitleInfo();
                    uptinfo.VoucherName = voucherInfo.Name;
                    // The DTO name here joins the voucher's and the table's with a comma, e.g.
                    // "VoucherDto,DetailDto", unlike the tab path, which sends only the voucher's.
                    uptinfo.DtoName = voucherInfo.DtoName + "," + tbTableInfo.DtoName;
                    uptinfo.Title = dr["Title"].ToString();
                    uptinfo.DTOProp = OverrideDtoProp(tc);
                    lstUpdateTitle.Add(uptinfo);
                }
                tc.Title = dr["Title"].ToString();
                tc.IsSumColumn = Convert.ToBoolean(dr["IsSumColumn"]);
                if (tbTableInfo.IsSumDetail)
                {
                    // As in getVoucherInfo, a sum-detail column is visible exactly when it is a
                    // sum column.
                    tc.Visible = tc.IsSumColumn;
                }
                // Sum captions from the grid are mapped back to codes; a null cell is looked up as
                // empty text.
                tc.SumOrder = collSumOrder[(dr["SumOrder"] ?? string.Empty).ToString()];
                tc.SumType = collSumType[(dr["SumType"] ?? string.Empty).ToString()];
                lstTableInfo.Add(tc);

            }

            // A table without a VoucherID takes the reloaded voucher's ID before the update.
            if (tbTableInfo.VoucherID == null)
            {
                tbTableInfo.VoucherID = voucherInfo.ID;
            }

            //变更保存列信息方法
            vouDesService.UpdateVoucherInfo(tbTableInfo, lstTableInfo);
            //检测当前表头是否存在模板分组表
            if (this.HasColumnGroup(tbTableInfo) == true)
            {
                // Group entries are saved after the columns, using the same rows.
                SaveVoucherTableColumnGroupMetaData(tbTableInfo, dt, vouDesService);
            }
            //更新列名
            if (lstUpdateTitle != null && lstUpdateTitle.Count > 0)
            {
                // Every queued title change is sent after the table is saved.
                foreach (UpdateTitleInfo info in lstUpdateTitle)
                {
                    vouDesService.AllUpdateTitleAndVisable(info.DTOProp, info.DtoName, info.VoucherName, info.Title);
                }
            }

            return true;
        }

        /// <summary>
        /// 保存模板的分组表头信息
        /// </summary>
        /// <param name="tbinfo"></param>
        /// <param name="dt"></param>
        /// <param name="vouDesService"></param>
        private bool SaveVoucherTableColumnGroupMetaData(TableInfo tbinfo, DataTable dt, IVoucherDesignService vouDesService)
        {
            // Copies CtlGroupIndex and Visible from each row onto its matching group entry and
            // saves them together. A row ID that matches nothing raises an exception, and the
            // result is always true otherwise.
            bool flag = true;
            List<TableColumnGroupInfo> lstUpdateTableColumnGroup = new List<TableColumnGroupInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                //通过ID判断哪个数据删除了
                if (dr["ID"] + string.Empty != string.Empty)
                {
                    // Rows with an empty or null ID are skipped.
                    try
                    {
                        // The row ID may be either a group ID or the ID of the column inside a
                        // group; both are searched through the whole tree.
                        TableColumnGroupInfo tabColumnGroupInfo = getTableColumnGroupInfoByIdOrColumnId(tbinfo.ColumnGroups, dr["ID"].ToString());
                        if (tabColumnGroupInfo == null)
                        {
                            // A row that cannot be matched stops the whole group save.
                            throw new Exception("没有找到对应的TableColumnGroupInfo对象");
                        }
                        // Groups take their position from CtlGroupIndex, not CtlIndex, so
                        // reordering within a group survives.
                        int curCtlGroupIndex = Convert.ToInt32(dr["CtlGroupIndex"]);
                        tabColumnGroupInfo.ColIndex = curCtlGroupIndex;
                        tabColumnGroupInfo.Visible = Convert.ToBoolean(dr["Visible"]);
                        lstUpdateTableColumnGroup.Add(tabColumnGroupInfo);
                    }
                    catch (Exception ex)
                    {
                        // The exception is rethrown with the same message, losing its original
                        // type and stack.
                        throw new Exception(ex.Message);
                    }
                }
            }
            // The group update is skipped when no row matched a group.
            if (lstUpdateTableColumnGroup.Count > 0)
            {
                vouDesService.UpdateVoucherInfo(tbinfo, lstUpdateTableColumnGroup);
            }
            return flag;
        }

        private TableColumnGroupInfo getTableColumnGroupInfoByIdOrColumnId(IList<TableColumnGroupInfo> tableColumnGroupInfoList, string id)
        {
            // Searches the group tree depth-first for a group whose own ID or ColumnID equals id,
            // ignoring case, and returns null when none matches.
            TableColumnGroupInfo tableColumnGroupInfo = null;
            foreach (TableColumnGroupInfo each in tableColumnGroupInfoList)
            {
                // A direct hit by group ID or column ID stops the loop at once.
                if (id.Equals(each.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                    tableColumnGroupInfo = each;
                    break;
                }
                else if (each.ColumnID != null && id.Equals(each.ColumnID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                    tableColumnGroupInfo = each;
                    break;
                }
                else if (tableColumnGroupInfo == null && each.ColumnGroups.Count > 0)
                {
                    // Children are searched only while nothing is found yet. After a nested match,
                    // later siblings are still tested by ID and ColumnID, and a hit there replaces
                    // it.
                    tableColumnGroupInfo = this.getTableColumnGroupInfoByIdOrColumnId(each.ColumnGroups, id);
                }
            }
            return tableColumnGroupInfo;
        }

        /// <summary>
        /// 保存表头信息.
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="voucherTitle"></param>
        /// <returns>保存成功否/发生错误</returns>
        [AjaxMethod]
        public string SaveVoucherTitle(string voucherName, string voucherTitle)
        {
            // The voucher is loaded before the checks, so the current title can be compared.
            voucherInfo = vouService.getVoucherInfo(voucherName);
            // A blank title returns the resource error text instead of "1".
            if (string.IsNullOrWhiteSpace(voucherTitle))
            {
                return ResourceHelper.GetResourceValue("Voucher", "Voucher_VoucherSetting_VoucherTitleIsNullErr");
            }
            // An unchanged title returns "1" without checking whether it exists elsewhere.
            if (voucherInfo.Title == voucherTitle)
            {
                return "1";
            }
            // A title already used by another voucher is refused with the resource error text.
            if (vouService.IsVoucherTitleExist(voucherTitle))
            {
                return ResourceHelper.GetResourceValue("Voucher", "Voucher_VoucherSetting_VoucherTitleIsExistErr");
            }
            try
            {
                // The update and the reset run together; any failure returns the exception
                // message.
                vouService.UpdateVoucherTitle(voucherName, voucherTitle);
                VoucherHelper.ResetVoucher(voucherName);
            }
            catch (Exception ex)
            {
                // The client tells success from failure by whether the reply is exactly "1".
                return ex.Message;
            }
            return "1";
        }
        #endregion
        #region 自动布局

        /// <summary>
        /// 自动布局
        /// </summary>
        public static void AutoLayer(VoucherInfo vinfo, bool isTab)
        {
            // Lays out controls on a 230px by 25px grid. With isTab, it places the label controls
            // of each automatic-layout tab row by row and sets the voucher width; otherwise it
            // sorts each table's columns by ColIndex.
            int ctlWidth = 230; //默认的宽度
            int _boxWidth = 220;//默认的宽度
            int ctlHeight = 25;
            // ColCount is the number of 230px slots in one row of the layout.
            int ColCount = vinfo.ColCount;
            ColCount = vinfo.ColCount;
            //表体是表格
            if (isTab)
            {
                #region 自动布局
                // Only tabs with AutoReDeploy set are laid out; the others keep their stored Left
                // and Top.
                foreach (TabInfo ti in vinfo.Tabs)
                {
                    if (ti.AutoReDeploy)
                    {
                        IList<LabelControlInfo> clist = new List<LabelControlInfo>();
                        //查询单据的最小和最大值
                        int minCtlIndex = 1000;
                        // minCtlIndex starts at 1000, so when every index on the tab is above 1000
                        // the scan still starts at 1000.
                        int maxCtlIndex = 0;
                        foreach (LabelControlInfo lc in vinfo.LabelControls)
                        {
                            if (lc.TabPageName != ti.Name)
                            {
                                continue;
                            }
                            if (lc.CtlIndex < minCtlIndex)
                            {
                                minCtlIndex = lc.CtlIndex;
                            }
                            if (lc.CtlIndex > maxCtlIndex)
                            {
                                maxCtlIndex = lc.CtlIndex;
                            }
                        }
                        // Collects the tab's labels in ascending CtlIndex order; labels sharing an
                        // index keep their LabelControls order.
                        for (int ctlIndex = minCtlIndex; ctlIndex <= maxCtlIndex; ctlIndex++)
                        {
                            foreach (LabelControlInfo lc in vinfo.LabelControls)
                            {
                                if (lc.TabPageName != ti.Name)
                                {
                                    continue;
                                }
                                if (lc.CtlIndex == ctlIndex)
                                {
                                    clist.Add(lc);
                                }
                            }
                        }

                        // CounterRaw is the slot in the current row and LayerRaw is the row
                        // number.
                        int CounterRaw = 0;	//控件计数器
                        int LayerRaw = 0;	//控件层数
                        foreach (LabelControlInfo ctl in clist)
                        {
                            // Wider controls take more slots: over 230px takes 2, over 460px takes
                            // 3, over 690px takes 4.
                            int ItemWidth = 1;
                            if (ctl.Width > ctlWidth)
                            {
                                ItemWidth++;
                            }
                            if (ctl.Width > ctlWidth * 2)
                            {
                                ItemWidth++;
                            }
                            if (ctl.Width > ctlWidth * 3)
                            {
                                ItemWidth++;
                            }

                            // A control that would not fit in the rest of the row starts a new row
                            // at slot 0.
                            if (CounterRaw + ItemWidth > ColCount)
                            {
                                LayerRaw++;
                                CounterRaw = 0;
                            }
                            // Example with ColCount 3 and vinfo at Left 0, Top 0, widths 200, 300,
                            // 200: the first control goes to (10, 10) and the second, taking 2
                            // slots, to (240, 10). The row is then full, so the third goes to (10,
                            // 35).
                            int newLeft = vinfo.Left + 10 + CounterRaw * ctlWidth;
                            int newTop = vinfo.Top + 10 + LayerRaw * ctlHeight;
                            ctl.Left = newLeft; ctl.Top = newTop;
                            // The slot counter advances by the control's slot count.
                            CounterRaw++;
                            if (ctl.Width > ctlWidth)
                            {
                                CounterRaw++;
                            }
                            if (ctl.Width > ctlWidth * 2)
                            {
                                CounterRaw++;
                            }
                            if (ctl.Width > ctlWidth * 3)
                            {
                                CounterRaw++;
                            }
                            // Taller controls push the next row down: over 25px by one extra row,
                            // over 50px by two.
                            if (ctl.Height > ctlHeight)
                            {
                                LayerRaw++;
                            }
                            if (ctl.Height > ctlHeight * 2)
                            {
                                LayerRaw++;
                            }
                            // A filled row wraps to slot 0 of the next row.
                            if (CounterRaw > (ColCount - 1))
                            {
                                CounterRaw = 0;
                                LayerRaw++;
                            }

                        }
                    }
                }
                // Width is ColCount boxes of 220px, plus 20px, plus the 10px gap between
                // neighbouring slots; ColCount 3 gives 660 + 20 + 20 = 700.
                vinfo.Width = _boxWidth * vinfo.ColCount + 20 + (ctlWidth - _boxWidth) * (vinfo.ColCount - 1);
                #endregion

            }
            else
            {
                // Body tables are re-sorted by ColIndex through repeated selection of the smallest
                // index.
                foreach (TableInfo curTableInfo in vinfo.Tables)
                {
                    IList<TableColumnInfo> tmplist = new List<TableColumnInfo>();
                    // Each pass takes the column with the lowest ColIndex (the first one on ties)
                    // and removes it, until the list is empty.
                    while (curTableInfo.Columns.Count > 0)
                    {
                        TableColumnInfo tctmpMin = null;
                        foreach (TableColumnInfo tc in curTableInfo.Columns)
                        {
                            if (tctmpMin == null)
                            {
                                tctmpMin = tc;
                            }
                            if (tc.ColIndex < tctmpMin.ColIndex)
                            {
                                tctmpMin = tc;
                            }
                        }
                        tmplist.Add(tctmpMin);
                        curTableInfo.Columns.Remove(tctmpMin);
                    }
                    // The emptied list is cleared and replaced by the sorted copy.
                    curTableInfo.Columns.Clear();
                    curTableInfo.Columns = tmplist;
                }
            }
        }
        #endregion
        #region 获得单据的公式算法
        /// <summary>
        /// Gets the name of the voucher quitity formula.
        /// </summary>
        /// <param name="voucherName">Name of the voucher.</param>
        /// <returns></returns>
        [AjaxMethod]
        public string GetVoucherQutityFormula(string voucherName)
        {

            // The stored ShowQutityFormula value is returned as text; when it is absent the answer
            // is "true".
            object o = vouService.getVoucherInfo(voucherName).GetDynamicFieldValue("ShowQutityFormula");
            if (o != null)
                return o.ToString();
            else
                return "true";
        }

        /// <summary>
        /// 按业务类型删除单据
        /// </summary>
        /// <param name="voucherName"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string DeleteVoucher(string voucherName)
        {
            try
            {
                // Returns "false" when the drop reports failure, the mutex message on a lock
                // conflict, and "true" otherwise; other exceptions are not caught.
                if (!vouService.DropVoucherInfo(vouService.getVoucherInfo(voucherName)))
                {
                    return "false";
                }
            }
            catch (MutexException mutexEx)
            {
                // The lock conflict is both handled on the page and returned to the caller.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(mutexEx).Handle(this);
                return mutexEx.MutexMessage;
            }
            return "true";
        }



        /// <summary>
        /// 是否显示自定义项管理菜单
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public int IsDefItemsExtending()
        {
            // Passes through the service's integer answer unchanged.
            return defItemExendSvc.IsDefItemsExtending();
        }

        /// <summary>
        /// 获取单据是否是向内向下
        /// </summary>
        /// <param name="voucherName"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool GetIsDownInternal(string voucherName)
        {
            // Reads the body fixed-size flag that SaveVoucherMetaData stores through
            // SetGridDownInternal.
            return vouService.IsDownInternal(voucherName);
        }

        [AjaxMethod]
        public string IsUserDefItemInCodePrefix(string voucherName, string fieldName)
        {
            // Returns an empty string when the field is not part of any voucher's code prefix, and
            // otherwise a message naming those vouchers. Bad input or failures return a fixed
            // error message instead.
            string result = string.Empty;
            try
            {
                // A blank voucher or field name returns an error message that echoes both values.
                if (string.IsNullOrWhiteSpace(voucherName) || string.IsNullOrWhiteSpace(fieldName))
                {
                    return "获取自定义项是否参与编码请求数据有误,voucherName:" + voucherName + ",fieldName:" + fieldName;
                }

                // By default only the given voucher is checked.
                GetInCodePrefixNamesParaDTO param = new GetInCodePrefixNamesParaDTO() { VoucherNames = new List<string>() { voucherName }, FieldName = fieldName };
                // For public user-defined fields, the voucher list is replaced by every voucher in
                // the item's VoucherIDs, each ID mapped to its name. The given voucher is then
                // checked only if it appears there.
                if (fieldName.Contains("pubuserdef"))
                {
                    // Looks up the item with the flag 1, which the existing comment marks as
                    // public-only.
                    UserDefineItemInfo userDefineItem = userDefItemSvc.GetUserDefineItemInfoByName(fieldName, 1);//目前都只支持公共
                    if (userDefineItem != null && userDefineItem.VoucherIDs != null)
                    {
                        param.VoucherNames = new List<string>();
                        userDefineItem.VoucherIDs.Split(',').ForEach(c =>
                        {
                            param.VoucherNames.Add(vouService.getVoucherNameById(c));
                        });
                    }
                }
                // The service returns the names of the vouchers in which the field takes part in
                // coding.
                List<string> voucherNames = voucherTypeService.GetInCodePrefixNames(param);
                if (voucherNames != null && voucherNames.Count > 0)
                {
                    // The names are joined with commas into the message, e.g. "A,B".
                    result = "该项已在" + string.Join(",", voucherNames) + "中参与单据编码";
                }
                else
                {
                    result = string.Empty;
                }

            }
            catch (Exception ex)
            {
                // Any failure returns a message naming the field and logs the voucher, field and
                // stack.
                result = "获取自定义项" + fieldName + "是否参与编码异常";
                log.Error("获取自定义项是否参与编码异常 单据：" + voucherName + " 字段：" + fieldName + " 异常信息：" + ex.Message + " 异常堆栈：" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// 设置某个字段是否可以设置公式
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="tabName"></param>
        /// <param name="methodAliName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool GetIsFieldCanSetFormula(string voucherName, string tabName, string methodAliName, string fieldName)
        {
            // Passes the question straight to the voucher service with the voucher, tab, method
            // alias and field name.
            return vouService.GetIsFieldCanSetFormula(voucherName, tabName, methodAliName, fieldName);
        }

        /// <summary>
        /// 获取某个字段的公式设置
        /// </summary>
        /// <param name="voucherName"></param>
        /// <param name="tabName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        [AjaxMethod]
        public Dictionary<string, object> GetCurrentTabFieldFormula(string voucherName, string tabName, string fieldName)
        {
            // Returns the service's formula settings for one field as a key/value map for the
            // client.
            return vouService.GetFieldFormula(voucherName, tabName, fieldName);
        }

        /// <summary>
        /// 设置某个字段的公式设置
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool SetCurrentTabFieldFormula(string json)
        {
            // The JSON text from the client is handed to the service unchanged, and its boolean
            // result is returned as is.
            return vouService.SetFieldFormula(json);
        }
        #endregion
        #endregion
    }
}
