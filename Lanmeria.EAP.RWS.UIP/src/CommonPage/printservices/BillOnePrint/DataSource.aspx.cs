/*
 * Serves the print designer's data-source page, which shows a tree of voucher or report fields
 * that can be placed on a template. Page_PreLoad adds the button panel, Page_Load picks the
 * voucher name from a template id or a voucher name in the request, and Page_LoadComplete adds
 * text replacements to the output. The client then expands the tree through LoadTreeNodes;
 * SetDataSource builds PrintProperty lists, and PrintPropertyTOTree turns them recursively into
 * TreeNodeInfo. setMustShow saves per-field visibility overrides, and isNodeShowInTree reads the
 * same three codes: -1 hide, 0 default, 1 show.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using System.Xml.Serialization;
using Ufida.T.BAP.Web.Base;

using Ufida.T.EAP.Print.DTO;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Report.Interface;
namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices.BillOnePrint
{
    [AjaxPro.AjaxNamespace("DataSource")]
    public class DataSource : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {

        private static ILog log = LogManager.GetLogger("PrintDataSource");

        IPrintService printService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IPrintService;
        IVoucherService vouService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IVoucherService;
        IReportPrint reportService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IReportPrint;
        string voucherName = string.Empty;
        /// <summary>
        /// 按钮容器
        /// </summary>
        private readonly Panel pnlTreeBtns = new Panel { ID = "pnlTreeBtns" };

        /// <summary>
        /// 页面载入作加入处理控件的 PreLoad 事件中
        /// </summary>
        protected override void Page_PreLoad()
        {
            //加入控件树  
            //按钮容器
            AddControls(pnlTreeBtns);
        }

        /// <summary>
        /// 页面附加的载入完成相关信息加入 Page_LoadComplete 事件中
        /// </summary>
        /// <param name="context"></param>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            //词组汇总字典加入页面输出结果中
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "GetGlobalResourceObject(\"Voucher\", \"Voucher_PrintDesignFields\")", Text = GetGlobalResourceObject("Voucher", "Voucher_PrintDesignFields") } });
            // The literal placeholder text is replaced with the application root URL. Results are
            // added before the base call runs.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Page.ResolveUrl(\"~\")", Text = Page.ResolveUrl("~") } });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// 单据名称
        /// </summary>
        public string VoucherName
        {

            get
            {
                return voucherName;
            }
            set
            {
                this.voucherName = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //在此处添加您的操作以初始化此页
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(DataSource));

            if (!Page.IsPostBack)
            {
                string templateid = Request.Params["templateid"];
                // The tree button panel is visible only in system print setup (sys=1).
                this.pnlTreeBtns.Visible = this.isSystemSetup;
                PrintTemplateDTO pt = null;
                //type print打印 design 设计 add 添加 copy复制
                string action = Request["action"]; //默认为设计
                //从页面获得单据名称
                string vouchername = Request["vouchername"];
                // A template id takes priority and supplies the voucher name. Otherwise the
                // voucher name from the request is used, and its default template's ID becomes
                // templateid.
                if (templateid + string.Empty != string.Empty)
                {
                    voucherName = printService.GetVoucherNameByTemplateID(templateid);
                }
                else if (vouchername + string.Empty != string.Empty)
                {
                    try
                    {
                        voucherName = vouchername;

                        pt = printService.GetDefaultTemplateByName(voucherName);
                        if (pt != null)
                        {
                            templateid = pt.ID.ToString();
                        }
                         
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }

        }

        /// <summary>
        /// 判断当前是否是系统打印设置，系统打印系统设置默认都展示出来
        /// </summary>
        private bool isSystemSetup
        {
            get
            {
                // Only the exact query value "1" counts as system setup.
                return this.Request.QueryString["sys"] == "1";
            }
        }

        /// <summary>
        /// 字段设置后，是否显示在树节点，
        /// A、如果是在系统打印设置中则所有展示的节点都展示；
        /// B、如果是在单据打印设置中
        ///   1 如果已经设置了值，则优先显示已经设置的值
        ///   2 如未设置值，则按数据字典配置的是否系统字段 来设定
        /// </summary>
        /// <param name="MustShow"></param>
        /// <param name="ShowSysField"></param>
        /// <returns></returns>
        private bool isNodeShowInTree(int MustShow, bool ShowSysField)
        {
            // In system setup every node is shown. Otherwise MustShow 0 defers to ShowSysField, -1
            // hides and 1 shows; any other code leaves the default true.
            bool res = true;

            if (isSystemSetup)
            {
                return true;
            }

            if (MustShow == 0)
            {
                res = ShowSysField;
            }
            else if (MustShow == -1)
            {
                res = false;
            }
            else if (MustShow == 1)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Same rules as the overload above, but the system-setup flag comes from the caller
        /// instead of the query string.
        /// </summary>
        private bool isNodeShowInTree(int MustShow, bool ShowSysField, bool isSys)
        {
            bool res = true;

            if (isSys)
            {
                return true;
            }

            if (MustShow == 0)
            {
                res = ShowSysField;
            }
            else if (MustShow == -1)
            {
                res = false;
            }
            else if (MustShow == 1)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Returns the visibility of the first gridcombobox column whose DropDownPanelID matches
        /// childTableName, ignoring case; if no column matches, it returns false.
        /// </summary>
        private bool isShowChildTable(TableInfo ptInfo, string childTableName)
        {

            foreach (TableColumnInfo cInfo in ptInfo.Columns)
            {
                bool res = isNodeShowInTree(cInfo.MustShow, cInfo.ShowSysField);
                if (cInfo.ColumnType.ToLower() == "gridcombobox" && cInfo.DropDownPanelID.ToLower() == childTableName.ToLower())
                {
                    return res;
                }
            }
            return false;
        }

        private bool isShowChildTable(TableInfo ptInfo, string childTableName, bool isSys)
        {
            foreach (TableColumnInfo cInfo in ptInfo.Columns)
            {
                bool res = isNodeShowInTree(cInfo.MustShow, cInfo.ShowSysField, isSys);
                if (cInfo.ColumnType.ToLower() == "gridcombobox" && cInfo.DropDownPanelID.ToLower() == childTableName.ToLower())
                {
                    return res;
                }
            }
            return false;
        }

        // 1 报表 0单据
        private int PrintDirType
        {
            get
            {
                // Query type "report" or "1" gives 1 (report); any other value, including none,
                // gives 0 (voucher).
                if (Request.QueryString["type"] == "report" || Request.QueryString["type"] == "1")
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        [AjaxPro.AjaxMethod]
        public string GetPrintTemplateType(string templateid)
        {
            return printService.GettemplateType(templateid);
        }

        [AjaxPro.AjaxMethod]
        public int setMustShow(string printDirName, string fieldName, int mustShowCode)
        {
            //红蓝质量补充        
            if(fieldName.Split(':').Length > 0)
                fieldName = fieldName.Split(':')[0].ToString();
            // Code 0 deletes the stored override, so the field falls back to its dictionary
            // default. Any other code stores the flag mustShowCode == 1, so -1 stores false. The
            // method always returns 1.
            if (mustShowCode == 0)
            {
                printService.DeleteDesignField(printDirName, fieldName);
            }
            else
            {
                printService.UpdateDesignField(printDirName, fieldName, mustShowCode == 1);
            }

            return 1;
        }

        /// <summary>
        /// 处理树
        /// </summary>
        /// <param name="nodeValue"></param>
        /// <param name="voucherName"></param>
        /// <param name="templetaID"></param>
        /// <param name="printDirType"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string nodeValue, string voucherName, string templetaID, string printDirType, bool isSys, string taskSessionID)
        {
            try
            {
                // Any voucher name containing "invbarcodesolution", in any case, uses the
                // Inventory field tree.
                if (voucherName.ToLower().IndexOf("invbarcodesolution") > -1)
                {
                    voucherName = "Inventory";
                }

                // "root" requests the top level; any other value names the node being expanded.
                // Errors are logged and then rethrown to the script caller.
                if (nodeValue == "root")
                {
                    var list = new List<TreeNodeInfo>();
                    var rootList = Ufida.T.EAP.Print.Controller.SetDataSource.GetRootNode1(voucherName, templetaID, printDirType, isSys, taskSessionID, true);
                    var rootNodeList = PrintPropertyTOTree(rootList, list);
                    return rootNodeList;

                }
                else
                {
                    var items = Ufida.T.EAP.Print.Controller.SetDataSource.GetNodeItems1(nodeValue, voucherName, templetaID, printDirType, isSys, taskSessionID);
                    var childNodeList = new List<TreeNodeInfo>();                    
                    var rootNodeList = PrintPropertyTOTree(items, childNodeList);
                    return rootNodeList;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
                throw ex;
            }
        }

        /// <summary>
        /// 将PrintProperty列表转换为树节点
        /// </summary>
        /// <param name="PProperty"></param>
        /// <param name="listtrees"></param>
        /// <returns></returns>
        private List<TreeNodeInfo> PrintPropertyTOTree(IList<Ufida.T.EAP.Print.Controller.PrintProperty> PProperty, List<TreeNodeInfo> listtrees)
        {
            // Empty source strings are skipped, so the node keeps its defaults and those
            // attributes are left out. Child Items are converted recursively into fresh lists, and
            // the results are appended to listtrees, which is also returned.
            foreach (var voterInfo in PProperty)
            {
                var _TreeNodeInfo = new TreeNodeInfo();
                if (!string.IsNullOrEmpty(voterInfo.Text))
                {
                    _TreeNodeInfo.Text = voterInfo.Text;
                }
                if (!string.IsNullOrEmpty(voterInfo.Value))
                {
                    _TreeNodeInfo.Value = voterInfo.Value;
                }
                _TreeNodeInfo.IsLeaf = true;
                // The earlier true is always replaced by the source's IsLeaf.
                _TreeNodeInfo.IsLeaf = voterInfo.IsLeaf;
                if (!string.IsNullOrEmpty(voterInfo.Category))
                {
                    _TreeNodeInfo.Attributes["Category"] = voterInfo.Category;
                }
                if (!string.IsNullOrEmpty(voterInfo.TableItem))
                {
                    _TreeNodeInfo.Attributes["tableItem"] = voterInfo.TableItem;
                }
                if (!string.IsNullOrEmpty(voterInfo.Notitle))
                {
                    _TreeNodeInfo.Attributes["notitle"] = voterInfo.Notitle;
                }
                if (!string.IsNullOrEmpty(voterInfo.ImageUrl))
                {
                    _TreeNodeInfo.ImageUrl = voterInfo.ImageUrl;
                }
                if (!string.IsNullOrEmpty(voterInfo.BodyVar))
                {
                    _TreeNodeInfo.Attributes["BodyVar"] = voterInfo.BodyVar;
                }

                //获取递归数据
                if (voterInfo.Items != null && voterInfo.Items.Count > 0)
                {
                    _TreeNodeInfo.Items = PrintPropertyTOTree(voterInfo.Items, new List<TreeNodeInfo>());
                }
                listtrees.Add(_TreeNodeInfo);
            }
            return listtrees;
        }


        /// <summary>
        /// 根据单据名称获取表头的名称
        /// </summary>
        /// <param name="vouchername"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public string GetVoucherMainDetailName(string vouchername)
        {
            return printService.GetVoucherMainDetailName(vouchername);
        }

        #region 打印选项上的条码设计

        /// <summary>
        /// 获取当前系统装载的条码Dll
        /// </summary>
        /// <returns>BarCodeLicence</returns>
        [AjaxPro.AjaxMethod]
        public string[] GetGSLabelPrintLicenceArray()
        {
            return printService.GetGSLabelPrintLicenceArray();
        }
        #endregion

        #region 打印参数不再使用代码和添加列字段时候限制使用图层

        [AjaxPro.AjaxMethod]
        public bool IsImageColumn(string vouchername, string filedName)
        {
            return printService.IsUserDevImageColumn(vouchername, filedName);
        }

        [AjaxPro.AjaxMethod]
        public bool IsReport(string reportName)
        {
            return printService.IsReport(reportName);
        }

    #endregion
    }
}
