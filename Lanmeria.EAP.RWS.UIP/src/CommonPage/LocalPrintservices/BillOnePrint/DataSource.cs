/*
 * Supports a page that shows print data source fields as a tree. On the first request Page_Load
 * works out the voucher name from a template id or a voucher name in the request. LoadTreeNodes
 * then serves the root level and later the children of an expanded node, converting PrintProperty
 * results into TreeNodeInfo objects recursively. Visibility helpers decide whether a field or
 * child table appears, and the system setup view shows everything. The other Ajax methods forward
 * to the print service.
 */
namespace Lanmeria.EAP.RWS.UIP.CommonPage.LocalPrintservices.BillOnePrint {
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Configurations;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.TSystem.Web;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Smart.Web.UI.WebControls.SmartGrid;
    using System;
    using System.Collections.Generic;
    using System.Xml.XPath;
    using Ufida.T.DB;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.DataStruct.Web.Meta.Page;
    using Ufida.T.EAP.SystemObject;
    using Ufida.T.EAP.SystemObject.TransferObject;
    using Ufida.T.EAP.Voucher;
    using Ufida.T.EAP.Voucher.WebControls;
    using Ufida.T.EAP.Voucher.Xml;
    using Ufida.T.Print;
    using Ufida.T.EAP.Interface;
    using Ufida.T.EAP.Report.Interface;
    using Ufida.T.EAP.Print.Controller;
    using Ufida.T.EAP.Print.DTO;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.Print.Interface;
    using Ufida.T.EAP.Logging;
    using Ufida.T.EAP.Report.Controller;
    
    
    [AjaxPro.AjaxNamespaceAttribute("DataSource")]
    public class DataSource: PageAspx {
        
        public string VoucherName {
            get {
                return this.voucherName;
            }
            set {
                this.voucherName = value;
            }
        }
        
        /// <summary>
        /// Tree button panel; Page_Load shows it only in the system setup view.
        /// </summary>
        private readonly Panel pnlTreeBtns = new Panel() {ID = "pnlTreeBtns"};
        private IPrintService printService = ServiceFactory.getService() as IPrintService;
        
        private IVoucherService vouService = ServiceFactory.getService() as IVoucherService;
        
        private IReportPrint reportService = ServiceFactory.getService() as IReportPrint;
        
        /// <summary>
        /// Backing field for VoucherName, set in Page_Load on the first request only.
        /// </summary>
        private string voucherName = string.Empty;
        
        /// <summary>
        /// Static logger shared across requests; LoadTreeNodes logs failures to it before
        /// rethrowing.
        /// </summary>
        static ILog log = LogManager.GetLogger("PrintDataSource");
        
        protected override void Page_PreLoad() {
            this.AddControls(new Control[] {
                        this.pnlTreeBtns});
        }
        
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context) {
            // Pairs each literal expression text with its evaluated value: the
            // Voucher_PrintDesignFields resource and the application root URL.
            context.AddResults(new ReplaceTextResult[] {
                        new ReplaceTextResult() {
                            Id = "GetGlobalResourceObject(\"Voucher\", \"Voucher_PrintDesignFields\")", 
                            Text = this.GetGlobalResourceObject("Voucher", "Voucher_PrintDesignFields")}});
            context.AddResults(new ReplaceTextResult[] {
                        new ReplaceTextResult() {
                            Id = "Page.ResolveUrl(\"~\")", 
                            Text = this.Page.ResolveUrl("~")}});
            base.Page_LoadComplete(context);
        }
        
        /// <summary>
        ///是否为系统的打印模版设置界面
        ///</summary>
        private bool isSystemSetup {
            get {
                return (base.Request.QueryString["sys"] == "1");
            }
        }
        
        /// <summary>
        /// 是否显示节点
        /// </summary>
        private bool isNodeShowInTree(int MustShow, bool ShowSysField) {
            // MustShow 1 shows a node, -1 hides it, and 0 defers to ShowSysField; any other
            // MustShow value leaves it visible. The system setup view (query "sys=1") overrides
            // all of these and shows every node.
            bool isShow = true;
            if (isSystemSetup) {
                return true;
            }
            if (MustShow == 0) {
                isShow = ShowSysField;
            }
            else if (MustShow == -1) {
                isShow = false;
            }
            else if (MustShow == 1) {
                isShow = true;
            }
            return isShow;
        }
        
        /// <summary>
        /// Same rules, but the override comes from the isSys argument instead of the query string,
        /// so Ajax callers can supply it.
        /// </summary>
        private bool isNodeShowInTree(int MustShow, bool ShowSysField, bool isSys) {
            bool isShow = true;
            if (isSys) {
                return true;
            }
            if (MustShow == 0) {
                isShow = ShowSysField;
            }
            else if (MustShow == -1) {
                isShow = false;
            }
            else if (MustShow == 1) {
                isShow = true;
            }
            return isShow;
        }
        
        /// <summary>
        /// 判断子表显示
        /// </summary>
        private bool isShowChildTable(TableInfo ptInfo, string childTableName) {
            // The first column of type "gridcombobox" whose DropDownPanelID matches the child
            // table name, both compared in lower case, decides: the child table is shown when that
            // column would be. With no such column the child table is hidden.
            foreach (TableColumnInfo ptField in ptInfo.Columns) {
                bool isShow = isNodeShowInTree(ptField.MustShow, ptField.ShowSysField);
                if (((ptField.ColumnType.ToLower() == "gridcombobox") 
                            && (ptField.DropDownPanelID.ToLower() == childTableName.ToLower()))) {
                    return isShow;
                }
            }
            return false;
        }
        
        /// <summary>
        /// 判断子表显示
        /// </summary>
        private bool isShowChildTable(TableInfo ptInfo, string childTableName, bool isSys) {
            // Same lookup, using the isSys overload of the visibility rule.
            foreach (TableColumnInfo ptField in ptInfo.Columns) {
                bool isShow = isNodeShowInTree(ptField.MustShow, ptField.ShowSysField, isSys);
                if (((ptField.ColumnType.ToLower() == "gridcombobox") 
                            && (ptField.DropDownPanelID.ToLower() == childTableName.ToLower()))) {
                    return isShow;
                }
            }
            return false;
        }
        
        private int PrintDirType {
            // Query "type=report" or "type=1" gives 1; anything else, including a missing value,
            // gives 0.
            get {
                if (((Request.QueryString["type"] == "report") 
                            || (Request.QueryString["type"] == "1"))) {
                    return 1;
                }
                return 0;
            }
        }
        
        protected void Page_Load(object sender, System.EventArgs e) {
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(DataSource));
            // The work below runs on the first request only, not on postbacks.
            if ((this.Page.IsPostBack == false)) {
                string templateid = Request.Params["templateid"];
                this.pnlTreeBtns.Visible = isSystemSetup;
                PrintTemplateDTO printTemplate = null;
                string action = Request["action"];
                string vouchername = Request["vouchername"];
                // A template id takes priority: the voucher name comes from that template, and any
                // vouchername parameter is ignored.
                if (((templateid + string.Empty) != string.Empty)) {
                    //从模板ID获取单据名称
                    this.voucherName = this.printService.GetVoucherNameByTemplateID(templateid);
                }
                else {
                    if ((vouchername + string.Empty) != string.Empty) {
                        // 获取参数中的单据名称，并设置默认的打印模板
                        try {
                            this.voucherName = vouchername;
                            // Without a template id, the voucher's default template supplies one;
                            // if the voucher has no default template, templateid stays empty.
                            printTemplate = this.printService.GetDefaultTemplateByName(voucherName);
                            if ((printTemplate != null)) {
                                templateid = printTemplate.ID.ToString();
                            }
                        }
                        catch (Exception ex) {
                            throw ex;
                        }
                    }
                }
            }
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string GetPrintTemplateType(string templateid) {
            return printService.GettemplateType(templateid);
        }
        
        /// <summary>
        /// Code 0 deletes the field's design entry, 1 updates it with true, and any other code
        /// updates it with false; 1 is returned in every case that does not throw.
        /// </summary>
        [AjaxPro.AjaxMethodAttribute]
        public int setMustShow(string printDirName, string fieldName, int mustShowCode) {
            // String.Split never returns an empty array, so the field name is always cut to the
            // part before the first colon, e.g. "Code:Inventory" gives "Code".
            if ((fieldName.Split(new char[] {
                            ':'}).Length != 0)) {
                fieldName = fieldName.Split(new char[] {
                            ':'})[0].ToString();
            }
            // delete
            if ((mustShowCode == 0)) {
                printService.DeleteDesignField(printDirName, fieldName);
            }
            else {
                printService.UpdateDesignField(printDirName, fieldName, (mustShowCode == 1));
            }
            return 1;
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public List<Ufida.T.BAP.Web.Base.TreeNodeInfo> LoadTreeNodes(string nodeValue, string voucherName, string templetaID, string printDirType, bool isSys, string taskSessionID) {
            try {
                // Any voucher name containing "invbarcodesolution", in any case, loads the
                // Inventory fields instead.
                if (voucherName.ToLower().IndexOf("invbarcodesolution") > -1) {
                    voucherName = "Inventory";
                }
                // "root" requests the top level; any other value is taken as a parent node whose
                // children are loaded.
                if ((nodeValue == "root")) {
                    IList<PrintProperty> PPProperties = SetDataSource.GetRootNode1(voucherName, templetaID, printDirType, isSys, taskSessionID, true);
                    List<Ufida.T.BAP.Web.Base.TreeNodeInfo> treeNodes = new List<Ufida.T.BAP.Web.Base.TreeNodeInfo>();
                    List<Ufida.T.BAP.Web.Base.TreeNodeInfo> treeNodeinfos = new List<Ufida.T.BAP.Web.Base.TreeNodeInfo>();
                    treeNodeinfos = PrintPropertyTOTree(PPProperties, treeNodes);
                    return treeNodeinfos;
                }
                else {
                    IList<PrintProperty> PPProperties = SetDataSource.GetNodeItems1(nodeValue, voucherName, templetaID, printDirType, isSys, taskSessionID);
                    List<Ufida.T.BAP.Web.Base.TreeNodeInfo> treeNodes = new List<Ufida.T.BAP.Web.Base.TreeNodeInfo>();
                    List<Ufida.T.BAP.Web.Base.TreeNodeInfo> treeNodeinfos = new List<Ufida.T.BAP.Web.Base.TreeNodeInfo>();
                    treeNodeinfos = PrintPropertyTOTree(PPProperties, treeNodes);
                    return treeNodeinfos;
                }
            }
            catch (Exception ex) {
                // The exception is logged before it goes back to the Ajax caller.
                log.Error(ex.Message, ex);
                throw ex;
            }
        }
        
        /// <summary>
        /// Appends one TreeNodeInfo per PrintProperty to listtrees and returns that same list.
        /// Empty text, value, image and attribute strings are skipped, so those parts keep their
        /// defaults. Children are converted by recursion into a new list only when the property has
        /// at least one child item.
        /// </summary>
        private List<Ufida.T.BAP.Web.Base.TreeNodeInfo> PrintPropertyTOTree(IList<PrintProperty> PProperty, List<Ufida.T.BAP.Web.Base.TreeNodeInfo> listtrees) {
            foreach (PrintProperty InfoPP1 in PProperty) {
                Ufida.T.BAP.Web.Base.TreeNodeInfo treeInfo = new Ufida.T.BAP.Web.Base.TreeNodeInfo();
                if (!string.IsNullOrEmpty(InfoPP1.Text)) {
                    treeInfo.Text = InfoPP1.Text;
                }
                if (!string.IsNullOrEmpty(InfoPP1.Value)) {
                    treeInfo.Value = InfoPP1.Value;
                }
                treeInfo.IsLeaf = true;
                // This replaces the value set just above; the node keeps the property's IsLeaf.
                treeInfo.IsLeaf = InfoPP1.IsLeaf;
                // These casts need Attributes to be a Dictionary<string, object> at runtime; any
                // other type throws InvalidCastException.
                if (!string.IsNullOrEmpty(InfoPP1.Category)) {
                    ((Dictionary<string, object>)(treeInfo.Attributes))["Category"] = InfoPP1.Category;
                }
                if (!string.IsNullOrEmpty(InfoPP1.TableItem)) {
                    ((Dictionary<string, object>)(treeInfo.Attributes))["tableItem"] = InfoPP1.TableItem;
                }
                if (!string.IsNullOrEmpty(InfoPP1.Notitle)) {
                    ((Dictionary<string, object>)(treeInfo.Attributes))["notitle"] = InfoPP1.Notitle;
                }
                if (!string.IsNullOrEmpty(InfoPP1.ImageUrl)) {
                    treeInfo.ImageUrl = InfoPP1.ImageUrl;
                }
                if (!string.IsNullOrEmpty(InfoPP1.BodyVar)) {
                    ((Dictionary<string, object>)(treeInfo.Attributes))["BodyVar"] = InfoPP1.BodyVar;
                }
                if (((InfoPP1.Items != null) 
                            && (InfoPP1.Items.Count > 0))) {
                    treeInfo.Items = PrintPropertyTOTree(InfoPP1.Items, new List<Ufida.T.BAP.Web.Base.TreeNodeInfo>());
                }
                listtrees.Add(treeInfo);
            }
            return listtrees;
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string GetVoucherMainDetailName(string vouchername) {
            return this.printService.GetVoucherMainDetailName(vouchername);
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string[] GetGSLabelPrintLicenceArray() {
            return this.printService.GetGSLabelPrintLicenceArray();
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public bool IsImageColumn(string vouchername, string filedName) {
            return this.printService.IsUserDevImageColumn(vouchername, filedName);
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public bool IsReport(string reportName) {
            return this.printService.IsReport(reportName);
        }
    }
}
