/*
 * Fills the seldeflst drop-down with the fields a user can pick when building a string expression,
 * and copies query-string settings into public fields. Page_Load reads each parameter only when it
 * is present and non-empty, and removes the TString( or 字符串连接( wrapper from the two expression
 * parameters. On the first request, a non-empty TabName sends the work to GetFormulaItems, which
 * lists formula field titles from the voucher service. Otherwise the list gets the voucher's
 * header label controls and, when Type is "true", the columns of the table whose DTO matches
 * DTOName. The LoadChildren, TableLoadChildren and LoadPartner helpers build items for referenced
 * DTOs and contacts. Page_LoadComplete replaces resource placeholders with localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Collections;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Lanmeria.EAP.RWS.UIP.Common;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    public class StringExpressionCompute : BasePage
    {
        /// <summary>
        /// Static, so it is resolved once when the type is initialized and then shared by every
        /// request and page instance.
        /// </summary>
        public static IVoucherService vouService = (IVoucherService)ServiceFactory.getService();

        /// <summary>
        /// The defaults here and below stay in effect when the matching query-string parameter is
        /// missing or empty.
        /// </summary>
        public string strVoucherName = "SaleOrder";
        public string strDTOName = "SaleOrderDTO";
        /// <summary>
        /// Kept as a string and compared with "true" exactly, so values such as "True" do not
        /// switch on the detail columns.
        /// </summary>
        public string strType = "false";
        public string strTabName = string.Empty;
        public string strmethodAliName = string.Empty;
        public string ctExp = string.Empty;
        public string cctExp = string.Empty;
        public string strFieldName = string.Empty;

        private VoucherInfo voucherInfo;	
        private DTOInfo dtoInfo;
        /// <summary>
        /// ID and Name are both "seldeflst". The control is added in Page_PreLoad and its items are
        /// filled in Page_Load.
        /// </summary>
        readonly HtmlSelect seldeflst = new HtmlSelect() { Name = "seldeflst", ID = "seldeflst" };
        protected override void Page_PreLoad()
        {
            this.AddControls(seldeflst);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each result pairs a placeholder Id, which is the literal text found in the page,
            // with the resource value that replaces it.
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult { Id = "Resources.Voucher.Voucher8051",Text=this.GetGlobalResourceObject("Voucher", "Voucher8051")},
            });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8052\")",Text=this.GetGlobalResourceObject("Voucher", "Voucher8052")},
            });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonOK\")",Text=this.GetGlobalResourceObject("Common", "CommonOK")},
            });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")",Text=this.GetGlobalResourceObject("Common", "CommonCancel_Tip")},
            });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")",Text=this.GetGlobalResourceObject("Common", "CommonCancel")},
            });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8054\")",Text=this.GetGlobalResourceObject("Voucher", "Voucher8054")},
            });

            // The base call runs after all replacements are registered on the context.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A negative Expires marks the response as already expired, so browsers fetch a fresh
            // copy instead of reusing a cached one.
            Response.Expires = -1;
            Page.Header.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8051");

            // Each parameter block below swallows its own exception, so a failure leaves that
            // field at its default or at the value it had reached.
            if (Request.QueryString["ctExp"] != null && Request.QueryString["ctExp"] != string.Empty)
            {
                try
                {
                    ctExp = Request.QueryString["ctExp"].Trim();
                    // Removes the "TString(" wrapper and its closing ")" so that only the inner
                    // arguments are kept. For example, "TString(a,b)" becomes "a,b".
                    if (ctExp.StartsWith("TString(") && ctExp.EndsWith(")"))
                        ctExp = ctExp.Substring("TString(".Length, ctExp.Length - "TString(".Length - 1);
                }
                catch { }
            }
            if (Request.QueryString["cctExp"] != null && Request.QueryString["cctExp"] != string.Empty)
            {
                try
                {
                    cctExp = Request.QueryString["cctExp"].Trim();
                    // Same unwrapping with the 字符串连接( prefix. For example, "字符串连接(x,y)" becomes
                    // "x,y", while a value without both the prefix and the closing bracket is kept
                    // as trimmed.
                    if (cctExp.StartsWith("字符串连接(") && cctExp.EndsWith(")"))
                        cctExp = cctExp.Substring("字符串连接(".Length, cctExp.Length - "字符串连接(".Length - 1);
                }
                catch { }
            }
            if (Request.QueryString["VoucherName"] != null && Request.QueryString["VoucherName"] != string.Empty)
            {
                try
                {
                    strVoucherName = Request.QueryString["VoucherName"].Trim();
                }
                catch { }
            }
            if (Request.QueryString["DTOName"] != null && Request.QueryString["DTOName"] != string.Empty)
            {
                try
                {
                    strDTOName = Request.QueryString["DTOName"].Trim();
                }
                catch { }
            }
            if (Request.QueryString["fieldName"] != null && Request.QueryString["fieldName"] != string.Empty)
            {
                try
                {
                    strFieldName = Request.QueryString["fieldName"].Trim();
                }
                catch { }
            }
            if (Request.QueryString["Type"] != null && Request.QueryString["Type"] != string.Empty)
            {
                try
                {
                    strType = Request.QueryString["Type"].Trim();
                }
                catch { }
            }
            if (Request.QueryString["TabName"] != null && Request.QueryString["TabName"] != string.Empty)
            {
                try
                {
                    strTabName = Request.QueryString["TabName"].Trim();
                }
                catch { }
            }

            if (Request.QueryString["MethodAliName"] != null && Request.QueryString["MethodAliName"] != string.Empty)
            {
                try
                {
                    strmethodAliName = Request.QueryString["MethodAliName"].Trim();
                }
                catch { }
            }


            // Items are built only on the first request and not on postbacks.
            if (!IsPostBack)
            {
                // A TabName takes precedence: the formula items replace the list and the return
                // skips the voucher field listing.
                if (!string.IsNullOrWhiteSpace(strTabName))
                {
                    seldeflst.Items.Clear();
                    GetFormulaItems();
                    return;
                }

                if (!string.IsNullOrWhiteSpace(strVoucherName))
                {
                    voucherInfo = vouService.getVoucherInfo(strVoucherName);
                    // For an unknown voucher, an empty VoucherInfo is stored and the method
                    // returns before the list is cleared or filled.
                    if (voucherInfo == null)
                    {
                        voucherInfo = new VoucherInfo();
                        return;
                    }
                    seldeflst.Items.Clear();
                    ListItem itemp;
                    foreach (LabelControlInfo lc in voucherInfo.LabelControls)
                    {
                        // Header controls must be shown and user-definable. Bool fields, Line
                        // controls and the VoucherState field (matched without regard to case) are
                        // then left out.
                        if (lc.ShowSysField && lc.AllowUserDef)
                        {
                            itemp = new ListItem();
                            if (lc.FieldType != "Bool" && lc.ControlType != "Line" && string.Compare(lc.FieldName, "VoucherState", true) != 0)
                            {
                                // Dots become underscores behind a "voucher." prefix. For example,
                                // a DtoProp of "Customer.Name" gives the value
                                // "voucher.Customer_Name".
                                itemp.Value = "voucher." + lc.DtoProp.Replace('.', '_');

                                // The text is the tab title, a full-width colon, and the control
                                // title. A control whose tab is not found gets an empty tab title
                                // before the colon.
                                itemp.Text = GetTabTitle(voucherInfo, lc.TabPageName) + "：" + lc.Title;
                                seldeflst.Items.Add(itemp);
                            }
                        }
                    }
                    if (strType == "true")
                    {
                        IList<string> dtonames = new List<string>();
                        foreach (TableInfo ti in voucherInfo.Tables)
                        {
                            // Only tables whose DtoName equals DTOName, ignoring case, are used.
                            // The dtonames list stops a second table with the same DtoName from
                            // adding its columns again.
                            if ((!dtonames.Contains(ti.DtoName)) && (string.Equals(ti.DtoName, strDTOName, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                dtonames.Add(ti.DtoName);
                                foreach (TableColumnInfo lc in ti.Columns)
                                {
                                    // Skips the field being edited (name compared without regard
                                    // to case), Bool and image columns, and columns that are not
                                    // shown or not user-definable.
                                    if (lc.Name.ToLower() == strFieldName.ToLower() || lc.FieldType == "Bool" || lc.ColumnType == "ImageColumn" || !lc.ShowSysField || !lc.AllowUserDef)
                                        continue;

                                    itemp = new ListItem();
                                    string dtoProp = lc.DtoProp;
                                    // Free-item columns use the column Name instead of their
                                    // DtoProp.
                                    if (dtoProp.IndexOf("freeItem") > -1)
                                    {
                                        dtoProp = lc.Name;
                                    }

                                    // Removes everything up to and including the parent field and
                                    // its dot, then turns ".FieldName" into "_FieldName". With
                                    // parent "Details", DtoProp "Details.Inventory.Code" and
                                    // FieldName "Code", the value becomes "Inventory_Code". Unlike
                                    // header items, detail values get no "voucher." prefix.
                                    if (dtoProp.IndexOf(ti.ParentFieldName + ".") > -1)
                                    {
                                        dtoProp = dtoProp.Substring(dtoProp.IndexOf(ti.ParentFieldName + ".") + ti.ParentFieldName.Length + 1);
                                    }
                                    dtoProp = dtoProp.Replace("." + lc.FieldName, "_" + lc.FieldName);
                                    itemp.Value = dtoProp;

                                    itemp.Text = ti.Title + "：" + lc.Title;
                                    seldeflst.Items.Add(itemp);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists the fields of the voucher referenced by a header control. The referenced voucher
        /// is looked up by its RefDtoName with every "DTO" removed, so "PartnerDTO" gives
        /// "Partner".
        /// </summary>
        private void LoadChildren(LabelControlInfo lc)
        {
            VoucherInfo vchInfo = vouService.getSimpleVoucherInfo(lc.GetFieldValue("RefDtoName").ToString().Replace("DTO", string.Empty));

            if (vchInfo == null)
                return;

            foreach (LabelControlInfo lc2 in vchInfo.LabelControls)
            {
                // Uses the same filter as the header list, with two additions: the referenced
                // DTO's own Name field is also left out, as is the field being edited.
                if (lc2.Name.ToLower() == strFieldName.ToLower() || lc2.FieldType == "Bool" || lc2.ControlType == "Line"
                    || string.Compare(lc2.FieldName, "VoucherState", true) == 0 || string.Compare(lc2.FieldName, "Name", true) == 0
                    || !lc2.ShowSysField || !lc2.AllowUserDef)
                    continue;


                ListItem itemp = new ListItem();
                // A plain field, whose Name equals its FieldName and which has no RefLinkField, is
                // addressed by FieldName. Any other field is addressed by its DtoProp. In both
                // cases dots become underscores, the result follows the header control's Name, and
                // "voucher." goes in front.
                if (lc2.Name.ToLower() == lc2.FieldName.ToLower() && string.IsNullOrEmpty(lc2.RefLinkField))
                    itemp.Value = lc.Name + "." + lc2.FieldName.Replace('.', '_');
                else
                    itemp.Value = lc.Name + "." + lc2.DtoProp.Replace('.', '_');
                itemp.Value = "voucher." + itemp.Value;

                itemp.Text = "表头：" + lc.Title + ":" + lc2.Title;
                seldeflst.Items.Add(itemp);
            }
            // For a partner reference, the partner's contact columns are added after its own
            // fields.
            if (lc.GetFieldValue("RefDtoName").ToString() == "PartnerDTO")
            {
                LoadPartner(lc, vchInfo);
            }
        }

        /// <summary>
        /// Adds the contact columns from the first table of the partner voucher. Each value has the
        /// form "voucher." + header FieldName + ".Partner." + column Name, and each text is marked
        /// as a header contact.
        /// </summary>
        private void LoadPartner(LabelControlInfo lc, VoucherInfo voucherInfo)
        {
            if (voucherInfo.Tables[0] == null)
                return;

            foreach (TableColumnInfo lc2 in voucherInfo.Tables[0].Columns)
            {
                if (lc2.Name.ToLower() == strFieldName.ToLower() || lc2.FieldType == "Bool" || lc2.ColumnType == "ImageColumn"
                    || !lc2.ShowSysField || !lc2.AllowUserDef)
                    continue;

                ListItem itemp = new ListItem();
                string dtoProp = lc2.DtoProp;
                dtoProp = lc.FieldName + ".Partner." + lc2.Name;
                itemp.Value = "voucher." + dtoProp;

                itemp.Text = "表头：" + lc.Title + ":联系人:" + lc2.Title;
                seldeflst.Items.Add(itemp);
            }
        }

        /// <summary>
        /// The detail-column version of the partner listing. It builds the same FieldName +
        /// ".Partner." + Name values, but without the "voucher." prefix and with detail text.
        /// </summary>
        private void LoadPartner(TableColumnInfo lc, VoucherInfo voucherInfo)
        {
            if (voucherInfo.Tables[0] == null)
                return;

            foreach (TableColumnInfo lc2 in voucherInfo.Tables[0].Columns)
            {
                if (lc2.Name.ToLower() == strFieldName.ToLower() || lc2.FieldType == "Bool" || lc2.ColumnType == "ImageColumn"
                    || !lc2.ShowSysField || !lc2.AllowUserDef)
                    continue;

                ListItem itemp = new ListItem();
                string dtoProp = lc2.DtoProp;
                dtoProp = lc.FieldName + ".Partner." + lc2.Name;
                itemp.Value = dtoProp;

                itemp.Text = "明细：" + lc.Title + ":联系人:" + lc2.Title;
                seldeflst.Items.Add(itemp);
            }
        }

        /// <summary>
        /// Works like LoadChildren but for a detail column: item values have no "voucher." prefix
        /// and item texts start with the detail label.
        /// </summary>
        private void TableLoadChildren(VoucherInfo vch, TableColumnInfo lc)
        {

            VoucherInfo vchInfo = vouService.getSimpleVoucherInfo(lc.GetFieldValue("RefDtoName").ToString().Replace("DTO", string.Empty));

            if (vchInfo == null)
                return;

            foreach (LabelControlInfo lc2 in vchInfo.LabelControls)
            {
                if (lc2.Name.ToLower() == strFieldName.ToLower() || lc2.FieldType == "Bool" || lc2.ControlType == "Line"
                    || string.Compare(lc2.FieldName, "VoucherState", true) == 0 || string.Compare(lc2.FieldName, "Name", true) == 0
                    || !lc2.ShowSysField || !lc2.AllowUserDef)
                    continue;

                ListItem itemp = new ListItem();
                if (lc2.Name.ToLower() == lc2.FieldName.ToLower() && string.IsNullOrEmpty(lc2.RefLinkField))
                    itemp.Value = lc.Name + "." + lc2.FieldName.Replace('.', '_');
                else
                    itemp.Value = lc.Name + "." + lc2.DtoProp.Replace('.', '_');

                itemp.Text = "明细：" + lc.Title + ":" + lc2.Title;
                seldeflst.Items.Add(itemp);
            }
            if (lc.GetFieldValue("RefDtoName").ToString() == "PartnerDTO")
            {
                LoadPartner(lc, vchInfo);
            }
        }
        /// <summary>
        /// Returns the title of the first tab whose name matches exactly, case included, or an
        /// empty string when no tab matches.
        /// </summary>
        private string GetTabTitle(VoucherInfo voucherInfo, string tabPageName)
        {
            foreach (TabInfo ti in voucherInfo.Tabs)
            {
                if (ti.Name == tabPageName)
                {
                    return ti.Title;
                }
            }
            return string.Empty;
        }

        private void GetFormulaItems()
        {
            // The dictionary's keys become the item values and its entries become the visible
            // titles, added in the dictionary's enumeration order. A null result leaves the list
            // empty.
            Dictionary<string, string> result = vouService.GetVoucherFormulaFieldTitleDic(strVoucherName, strDTOName, strTabName, strmethodAliName, strFieldName);
            if (result != null)
            {
                foreach (string eclIndex in result.Keys)
                {
                    seldeflst.Items.Add(new ListItem() { Text = result[eclIndex], Value = eclIndex });
                }
            }
        }
    }
}
