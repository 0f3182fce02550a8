/*
 * Builds a page with a multi-select grid that lists vouchers, or voucher sub-tables, that can be
 * referenced. On the first request Page_Load defines the grid columns. Client script later calls
 * GetVoucherList through AjaxPro and gets the rows back as a DataTable whose columns match
 * newDataTable and the grid columns from InitTable. GetVoucherList stores its arguments in the
 * instance fields that DtoHasThisFieldName reads, and it drops names held in the two static hidden
 * lists. Its type argument chooses between whole-voucher rows ("false") and sub-table rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.WebControls.Grid;
using System.Xml;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using AjaxPro;
using Ufida.T.EAP.WebController;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// AjaxPro exposes the AjaxMethod members of this class to client script under the
    /// DragDesign_RefVoucherList namespace.
    /// </summary>
    [AjaxNamespace("DragDesign_RefVoucherList")]
    public class RefVoucherList : BasePage
    {
        /// <summary>
        /// Both services are resolved once, when the type is initialized, and every request of this
        /// page shares them.
        /// </summary>
        static public IVoucherService vouService = ServiceFactory.getService() as IVoucherService;
        static public IDTODictService dtoDictService = ServiceFactory.getService() as IDTODictService;
        /// <summary>
        /// Both lists are static, so all requests share them; they start empty and the
        /// HiddenVoucher and HiddenVoucherDetail getters fill them on first read.
        /// </summary>
        static List<string> hiddenVoucher = new List<string>(); //单据级别隐藏的单据
        static List<string> hiddenVoucherDetail = new List<string>(); //子表级别隐藏的单据
        /// <summary>
        /// GetVoucherList sets these per-instance fields and DtoHasThisFieldName reads them;
        /// strType "false" selects whole-voucher mode and any other value selects sub-table mode.
        /// </summary>
        public String strVoucherName = "SaleOrder";
        public String strFieldName = String.Empty;
        public String strType = "false";

        protected override void Page_PreLoad()
        {
            // Each control must be passed to AddControls to become part of the page; the
            // meta:resourcekey attribute links the grid to its resource entries.
            this.sgRefSelect.Attributes["meta:resourcekey"] = "sgRefSelectResource1";
            this.AddControls(this.sgRefSelect);
            this.btnOK.Text = GetGlobalResourceObject("Common", "CommonOK");
            this.btnOK.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            this.AddControls(this.btnOK);
            this.btnCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
            this.btnCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            this.AddControls(this.btnCancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Supplies localized text for the placeholder with this Id before the base class
            // completes the load.
            context.AddResults(
                new ReplaceTextResult() { Id = "Resources.Voucher.Voucher8094", Text = this.GetGlobalResourceObject("Voucher", "Voucher8094") }
            );
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// The grid shows the rows returned by GetVoucherList, and ExtendedMultiple lets the user
        /// select several of them.
        /// </summary>
        private readonly TongGrid sgRefSelect = new TongGrid
        {
            ID = "sgRefSelect",
            Width = new Unit("298"),
            Height = new Unit("316px"),
            SelectionMode = Smart.Web.UI.WebControls.SelectionMode.ExtendedMultiple,
            ActiveCellColor = System.Drawing.ColorTranslator.FromHtml("LightSteelBlue"),
            ClientRuntimePath = "",
            ContainerID = "",
            CssPath = "",
            CurrentColumnName = "",
            CurrentRowIndex = -1,
            FillMargins = false,
            FrozenAlternatingCellStyleName = "frozenCellStyle",
            FrozenAlternatingRowStyleName = "frozenRowStyle",
            FrozenCellStyleName = "frozenCellStyle",
            FrozenMultirowHeaderXml = "",
            FrozenRowStyleName = "frozenRowStyle",
            FrozenTotalCellStyleName = "frozenCellStyle",
            FrozenTotalRowStyleName = "frozenRowStyle",
            ImgPath = "",
            MouseOverRowStyleName = "",
            SelectedRowStyleName = "",
            StatusBarVisible = false,
        };

        /// <summary>
        /// Both buttons only run client script; the trailing "return false" stops the postback.
        /// </summary>
        private readonly Button btnOK = new Button()
        {
            ID = "btnOK",
            CssClass = "btn_normal",
            OnClientClick = "btOkClick(); return false;",
        };
        private readonly Button btnCancel = new Button()
        {
            ID = "btnCancel",
            CssClass = "btn_normal",
            OnClientClick = "Exit_Click();return false;"
        };

        public static List<String> HiddenVoucher
        {
            get
            {
                // An empty list is the not-yet-filled test, so the names are added on the first
                // read and the same list is returned afterwards; GetVoucherList skips these names
                // in both modes.
                if (hiddenVoucher.Count == 0)
                {
                    hiddenVoucher.Add("SaleExpenseAllocation"); //销售费用分摊
                    hiddenVoucher.Add("ShareExpenseVoucher"); //分摊费用单
                    hiddenVoucher.Add("PurchaseSettleVoucher"); //采购票流结算单
                    hiddenVoucher.Add("GLDoc"); //财务记账凭证
                }
                return hiddenVoucher;
            }
        }

        public static List<String> HiddenVoucherDetail
        {
            get
            {
                // GetVoucherList checks this list only in sub-table mode.
                if (hiddenVoucherDetail.Count == 0)
                {
                    hiddenVoucherDetail.Add("PraVoucher"); //核价单
                }
                return hiddenVoucherDetail;
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, so client script can always
            // reach the AjaxMethod calls.
            Utility_RWS.RegisterTypeForAjax(typeof(RefVoucherList));
            // The columns and client hooks are set only on the first request.
            if (!IsPostBack)
            {
                InitTable();
                this.sgRefSelect.OnRowReturnKeyStroked = "onMyRetrunKeyStroked";
                // Publishes the grid's client ID as the client array sgRefSelectControl so that
                // script can locate the grid.
                this.Page.ClientScript.RegisterArrayDeclaration("sgRefSelectControl", this.sgRefSelect.ClientID);
                this.sgRefSelect.ShowRowCheckBox = true;
            }
        }

        /// <summary>
        /// Reports whether the DTO holds a property named strFieldName. In "false" mode it checks
        /// only the DTO named by voucher.DtoName and returns false when that DTO is not found. In
        /// the other mode it reloads the voucher by name and returns true at the first qualifying
        /// table whose DTO has the field.
        /// </summary>
        private bool DtoHasThisFieldName(VoucherInfo voucher)
        {
            if (this.strType == "false")
            {
                DTOInfo dtoInfo = dtoDictService.getDtoByName(voucher.DtoName);// dtoInfo 会为空  
                if (dtoInfo == null || dtoInfo.FindPropertyByName(this.strFieldName) == null)
                    return false;
                else
                    return true;
            }
            else
            {
                // The argument is replaced by a freshly loaded voucher, so the Tables list comes
                // from VoucherHelper and not from the caller's object.
                voucher = VoucherHelper.getVoucherInfo(voucher.Name, null);
                string dtoName = string.Empty;
                bool result = false;
                if (voucher.Tables == null)
                {
                    return result;
                }
                foreach (TableInfo ti in voucher.Tables)
                {
                    if (ti.Title == ResourceHelper.GetResourceValue("Voucher", "Voucher8007") || ti.Title == ResourceHelper.GetResourceValue("Voucher", "Voucher8008")) //子表显示的是子表1子表2，则不能应用
                        continue;

                    dtoName = ti.DtoName;
                    DTOInfo dtoInfo = dtoDictService.getDtoByName(dtoName); //dtoInfo会为空
                    if (dtoInfo != null && dtoInfo.FindPropertyByName(this.strFieldName) != null)
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Columns are added in the same order and under the same names as the DataTable from
        /// newDataTable. Only Title is visible; ID, Name, DtoName and IdType travel hidden for
        /// client script.
        /// </summary>
        private void InitTable()
        {
            TextBoxColumn id = new TextBoxColumn("ID", "ID");
            id.ReadOnly = true;
            id.Visible = false;
            TextBoxColumn col = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("Voucher", "Voucher8002"));
            col.ReadOnly = true;
            col.Width = new Unit(90);
            col.Visible = false;
            TextBoxColumn title = new TextBoxColumn("Title", ResourceHelper.GetResourceValue("Voucher", "Voucher8095"));
            title.Width = new Unit(160);
            title.ReadOnly = true;
            TextBoxColumn dtoName = new TextBoxColumn("DtoName", "DtoName");
            dtoName.Visible = false;
            TextBoxColumn idType = new TextBoxColumn("IdType", "IdType");
            idType.Visible = false;
            sgRefSelect.Columns.Add(id);
            sgRefSelect.Columns.Add(col);
            sgRefSelect.Columns.Add(title);
            sgRefSelect.Columns.Add(dtoName);
            sgRefSelect.Columns.Add(idType);
        }

        /// <summary>
        /// Each row that GetVoucherList adds supplies its five values in this column order.
        /// </summary>
        public DataTable newDataTable()
        {
            DataTable dt = new DataTable();
            //创建列
            DataColumn id = new DataColumn("ID", typeof(string));
            dt.Columns.Add(id);
            DataColumn name = new DataColumn("Name", typeof(string));
            dt.Columns.Add(name);
            DataColumn title = new DataColumn("Title", typeof(string));
            dt.Columns.Add(title);
            DataColumn dtoName = new DataColumn("DtoName", typeof(string));
            dt.Columns.Add(dtoName);
            DataColumn idType = new DataColumn("IdType", typeof(string));
            dt.Columns.Add(idType);

            return dt;
        }

        /******客户端主动调用***********/
        /// <summary>
        /// 获取单据或者单据子表tabname
        /// </summary>
        /// <param name="type"></param>
        /// <param name="voucherName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        [AjaxMethod]
        public DataTable GetVoucherList(String type, String voucherName, String fieldName)
        {
            // These fields are set so that DtoHasThisFieldName, which reads them, sees the values
            // of the current call.
            this.strType = type;
            this.strVoucherName = voucherName;
            this.strFieldName = fieldName;
            IList<VoucherInfo> vouList = null;
            // The second argument is 0 for "false" and 1 for any other type string; a null list
            // leaves the table empty.
            vouList = vouService.getAllFromVoucherTree(fieldName, type == "false" ? 0 : 1);
            //给datatable添加列//
            DataTable dt = newDataTable();
            for (int i = 0; (vouList != null && i < vouList.Count); i++)
            {
                //判断一下是否该单据是单据级禁用的
                if (HiddenVoucher.Contains(vouList[i].Name)) continue;
                // This test uses type != "false", while the next one compares with "true" and
                // ignores case. As a result a type such as "TRUE" takes the sub-table branch, and
                // any other value that is not "false" skips detail-hidden names but still gets one
                // IdType 1 row.
                if (type != "false" && HiddenVoucherDetail.Contains(vouList[i].Name)) continue; //子表引用不能引用如核价单的父子表合并视图
                if (string.Compare(type, "true", true) == 0)//子表
                {
                    //让动态属性集
                    vouList[i].LoadDynPropertyFromField("DynPropertyString", true);
                    //按照我们自己的来  节省效率 @//
                    XmlNode xmlNode = (XmlNode)vouList[i].GetFieldValue("MultiDetailsUDI");
                    // If the voucher defines several detail tables, one row is added per shown
                    // table; otherwise the voucher gets a single row.
                    if (xmlNode != null)
                    {
                        VoucherInfo vi = vouService.getVoucherInfo(vouList[i].Name);
                        // Only the children of the first child node are read, and each one is
                        // expected to hold TableID and Title elements.
                        foreach (XmlNode node in xmlNode.ChildNodes[0].ChildNodes)
                        {
                            var tableId = node.SelectNodes("TableID")[0].InnerText;
                            if (string.IsNullOrWhiteSpace(tableId))
                                continue;
                            var isShow = true;
                            // A table is hidden only when vi.Tables has a table with the same ID
                            // whose Visible is false; a TableID with no matching table is still
                            // shown.
                            foreach (TableInfo t in vi.Tables)
                            {
                                if (t.ID.ToString().Equals(tableId) && !t.Visible)
                                {
                                    isShow = false;
                                    break;
                                }
                            }
                            if (isShow)
                            {
                                // This is a sub-table row. ID is the TableID, and Title joins the
                                // voucher title with the table title, so "Order" and "Lines" give
                                // "Order(Lines)". IdType 2 marks the row as a sub-table.
                                dt.Rows.Add(new object[] { node.SelectNodes("TableID")[0].InnerText ,vouList[i].Name,vouList[i].Title +"("+node.SelectNodes("Title")[0].InnerText+")",vouList[i].DtoName,2});
                            }
                        }
                    }
                    else
                    {
                        // IdType 1 marks a whole-voucher row keyed by the voucher ID.
                        dt.Rows.Add(new object[] { vouList[i].ID, vouList[i].Name, vouList[i].Title, vouList[i].DtoName, 1});
                    }
                }
                else
                {
                    // Outside sub-table mode, each voucher that is not hidden yields exactly one
                    // IdType 1 row.
                    dt.Rows.Add(new object[] { vouList[i].ID, vouList[i].Name, vouList[i].Title, vouList[i].DtoName, 1});
                }
            }
            return dt;
        }
    }
}
