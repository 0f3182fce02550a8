/*
 * Prepares a card-designer page for composing string expressions: it reads the expression being
 * edited and the voucher, DTO, field and mode from the query string, then fills a drop-down with
 * the voucher's user-definable fields. The constructor builds the hidden isBaseFile input and the
 * seldeflst select with defaults. Page_PreLoad registers both controls, Page_Load replaces the
 * defaults from the request and fills the list on first load, and Page_LoadComplete passes
 * localized texts to the load context. LoadChildren and LoadPartner add fields of a referenced
 * voucher, prefixing each value with the parent control's name.
 */
using System;
using System.Web;
using System.Web.UI;

using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Util;
using Ufida.T.EAP.Util.Helper;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    public class StringExpressionComputeHeader : BasePage
    {
        #region Fields
        /// <summary>
        /// Static, so one service instance, obtained once when the type initializes, is shared by
        /// every page instance and request.
        /// </summary>
        public static IVoucherService vouService = (IVoucherService)ServiceFactory.getService();

        /// <summary>
        /// Tells the client whether the voucher carries the Base style bit; it stays "true" when
        /// the voucher lookup returns null.
        /// </summary>
        private readonly HtmlInputHidden isBaseFile;
        /// <summary>
        /// Drop-down of selectable fields; each item value is a dotted or underscored field path
        /// and each text is a display title.
        /// </summary>
        private readonly HtmlSelect seldeflst;
        private VoucherInfo voucherInfo;
        private DTOInfo dtoInfo;
        public string strVoucherName;
        public string strDTOName;
        /// <summary>
        /// Compared with the literal "false" in Page_Load; any other value leaves the field list
        /// empty.
        /// </summary>
        public string strType;
        /// <summary>
        /// Holds the inner text of the incoming expression once its wrapping function call has been
        /// stripped.
        /// </summary>
        public String ctExp;
        public String cctExp;
        public string strFieldName;
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Adds both constructor-built controls in the pre-load phase, before Page_Load sets their
        /// values and items.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(this.isBaseFile);
            this.AddControls(this.seldeflst);
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Each result pairs an Id string with the text looked up from the global resource files;
        /// the first Id is a plain dotted key, while the others are built as the literal text of a
        /// ResourceHelper.GetResourceValue call.
        /// </summary>
        protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.Voucher.Voucher8051",
                Text = (this.GetGlobalResourceObject("Voucher", "Voucher8051"))
            });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = string.Format("ResourceHelper.GetResourceValue(\"{0}\", \"{1}\")", "Voucher", "Voucher8052"),
                Text = (this.GetGlobalResourceObject("Voucher", "Voucher8052"))
            });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = string.Format("ResourceHelper.GetResourceValue(\"{0}\", \"{1}\")", "Voucher", "Voucher8053"),
                Text = (this.GetGlobalResourceObject("Voucher", "Voucher8053"))
            });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = string.Format("ResourceHelper.GetResourceValue(\"{0}\", \"{1}\")", "Voucher", "Voucher8054"),
                Text = (this.GetGlobalResourceObject("Voucher", "Voucher8054"))
            });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = string.Format("ResourceHelper.GetResourceValue(\"{0}\", \"{1}\")", "Common", "CommonOK"),
                Text = (this.GetGlobalResourceObject("Common", "CommonOK"))
            });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = string.Format("ResourceHelper.GetResourceValue(\"{0}\", \"{1}\")", "Common", "CommonCancel_Tip"),
                Text = (this.GetGlobalResourceObject("Common", "CommonCancel_Tip"))
            });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = string.Format("ResourceHelper.GetResourceValue(\"{0}\", \"{1}\")", "Common", "CommonCancel"),
                Text = (this.GetGlobalResourceObject("Common", "CommonCancel"))
            });

            // The base implementation runs only after all seven results have been added to the
            // context.
            base.Page_LoadComplete(context);

        }
        /// <summary>
        /// These defaults apply whenever a query parameter is missing or empty; with no parameters
        /// the page works on the SaleOrder voucher in list mode.
        /// </summary>
        public StringExpressionComputeHeader()
        {
            HtmlInputHidden tempVar = new HtmlInputHidden();
            tempVar.ID = "isBaseFile";
            tempVar.Value = "true";
            this.isBaseFile = tempVar;
            this.seldeflst = new HtmlSelect();
            this.seldeflst.Name = "seldeflst";
            this.seldeflst.ID = "seldeflst";
            this.strVoucherName = "SaleOrder";
            this.strDTOName = "SaleOrderDTO";
            this.strType = "false";
            this.ctExp = string.Empty;
            this.cctExp = string.Empty;
            this.strFieldName = string.Empty;
        }
        #endregion

        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // A negative expiry makes the response already expired, so the browser fetches the
            // page again instead of reusing a cached copy.
            this.Response.Expires = -1;
            this.Page.Header.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8051");
            // Each parameter below overrides its default only when present and non-empty; every
            // value is trimmed.
            if (this.Request.QueryString["ctExp"] != null && this.Request.QueryString["ctExp"] != string.Empty)
            {
                try
                {
                    ctExp = this.Request.QueryString["ctExp"].Trim();
                    // Strips one outer wrapper, e.g. "TString(a+b)" has length 12, so Substring(8,
                    // 12 - 8 - 1) gives "a+b"; text without both the prefix and a closing ")" is
                    // kept as is.
                    ctExp = ctExp.StartsWith("TString(", StringComparison.Ordinal) && ctExp.EndsWith(")", StringComparison.Ordinal) ? ctExp.Substring("TString(".Length, ctExp.Length - "TString(".Length - 1) : ctExp;
                }
                catch
                {
                }
            }
            if (this.Request.QueryString["cctExp"] != null && this.Request.QueryString["cctExp"] != string.Empty)
            {
                try
                {
                    cctExp = this.Request.QueryString["cctExp"].Trim();
                    // Same unwrapping as for ctExp, but with this expression's own prefix; its
                    // length is taken from the literal, so changing the prefix changes the offsets
                    // too.
                    cctExp = cctExp.StartsWith("字符串连接(", StringComparison.Ordinal) && cctExp.EndsWith(")", StringComparison.Ordinal) ? cctExp.Substring("字符串连接(".Length, cctExp.Length - "字符串连接(".Length - 1) : cctExp;
                }
                catch
                {
                }
            }
            if (this.Request.QueryString["VoucherName"] != null && this.Request.QueryString["VoucherName"] != string.Empty)
            {
                try
                {
                    strVoucherName = this.Request.QueryString["VoucherName"].Trim();
                }
                catch
                {
                }
            }
            if (this.Request.QueryString["DTOName"] != null && this.Request.QueryString["DTOName"] != string.Empty)
            {
                try
                {
                    strDTOName = this.Request.QueryString["DTOName"].Trim();
                }
                catch
                {
                }
            }
            if (this.Request.QueryString["fieldName"] != null && this.Request.QueryString["fieldName"] != string.Empty)
            {
                try
                {
                    strFieldName = this.Request.QueryString["fieldName"].Trim();
                }
                catch
                {
                }
            }
            if (this.Request.QueryString["Type"] != null && this.Request.QueryString["Type"] != string.Empty)
            {
                try
                {
                    strType = this.Request.QueryString["Type"].Trim();
                }
                catch
                {
                }
            }
            // The empty check matters only when VoucherName was all whitespace and trimmed to "".
            // Items are built only on the first request, so postbacks depend on state kept from
            // that request.
            if (!IsPostBack && strVoucherName != string.Empty)
            {
                voucherInfo = vouService.getVoucherInfo(strVoucherName);

                // When no voucher exists, an empty VoucherInfo is stored and the method returns,
                // leaving isBaseFile at "true" and the list without items.
                if (voucherInfo == null)
                {
                    voucherInfo = new VoucherInfo();
                    return;
                }

                // A bitwise test, so the Base flag is detected even when VoucherStyle combines it
                // with other style bits.
                if ((voucherInfo.VoucherStyle & (int)GenericVoucherStyles.Base) == (int)GenericVoucherStyles.Base)
                {
                    isBaseFile.Value = "true";
                }
                else
                {
                    isBaseFile.Value = "false";
                }
                seldeflst.Items.Clear();
                // Clearing the items first means the list holds only this voucher's fields, even
                // if it already had items.
                if (this.strType == "false")
                {
                    //初始化
                    foreach (LabelControlInfo lc in voucherInfo.LabelControls)
                    {
                        // Leaves out the field being edited (a case-insensitive name match, so an
                        // expression cannot point at itself), boolean fields, line controls and
                        // the VoucherState field.
                        if (lc.Name.ToLower() == strFieldName.ToLower() || lc.FieldType == "Bool" || lc.ControlType == "Line" || string.Compare(lc.FieldName, "VoucherState", true) == 0)
                        {
                            continue;
                        }

                        if (lc.ShowSysField && lc.AllowUserDef)
                        {
                            ListItem li = new ListItem();
                            // A control whose name matches its field and that has no RefLinkField
                            // uses its field name; otherwise its DtoProp is used, so
                            // "Customer.Code" becomes "Customer_Code".
                            if (lc.Name.ToLower() == lc.FieldName.ToLower() && string.IsNullOrEmpty(lc.RefLinkField))
                            {
                                li.Value = lc.FieldName.Replace('.', '_');
                            }
                            else
                            {
                                li.Value = lc.DtoProp.Replace('.', '_');
                            }

                            li.Text = lc.Title;
                            seldeflst.Items.Add(li);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the fields of the voucher that a reference control points to, using the same
        /// filters as Page_Load plus one that drops each child's Name field.
        /// </summary>
        private void LoadChildren(LabelControlInfo lc)
        {
            // Replace removes every "DTO" in the reference name, so "PartnerDTO" looks up
            // "Partner".
            VoucherInfo refDto = vouService.getSimpleVoucherInfo(lc.GetFieldValue("RefDtoName").ToString().Replace("DTO", string.Empty));
            if (refDto == null)
            {
                return;
            }
            foreach (LabelControlInfo llc in refDto.LabelControls)
            {
                if (llc.Name.ToLower() == strFieldName.ToLower() || llc.FieldType == "Bool" || llc.ControlType == "Line")
                {
                    continue;
                }
                // Compared case-insensitively, so "name" or "NAME" is left out too.
                if (string.Compare(llc.FieldName, "VoucherState", true) == 0 || string.Compare(llc.FieldName, "Name", true) == 0)
                {
                    continue;
                }
                if (llc.ShowSysField && llc.AllowUserDef)
                {
                    ListItem li = new ListItem();
                    if (llc.Name.ToLower() == llc.FieldName.ToLower() && string.IsNullOrEmpty(llc.RefLinkField))
                    {
                        // The parent name stays separated by a real dot, while dots inside the
                        // child path become underscores, e.g. parent "Customer" and child
                        // "Dept.Code" give "Customer.Dept_Code".
                        li.Value = lc.Name + "." + llc.FieldName.Replace('.', '_');
                    }
                    else
                    {
                        li.Value = lc.Name + "." + llc.DtoProp.Replace('.', '_');
                    }
                    // Joins the parent title and the child title with a full-width colon.
                    li.Text = lc.Title + "：" + llc.Title;
                    seldeflst.Items.Add(li);
                }
            }
            // The reference name is compared exactly here, so only "PartnerDTO" brings in the
            // partner's first-table columns.
            if (lc.GetFieldValue("RefDtoName").ToString() == "PartnerDTO")
            {
                LoadPartner(lc, refDto);
            }
        }

        /// <summary>
        /// Lists the columns of the first table of the referenced voucher as further choices under
        /// the parent control.
        /// </summary>
        private void LoadPartner(LabelControlInfo lc, VoucherInfo voucherInfo)
        {
            // The check covers a null entry at index 0; it assumes the Tables collection has at
            // least one entry.
            if (voucherInfo.Tables[0] == null)
            {
                return;
            }

            foreach (TableColumnInfo column in voucherInfo.Tables[0].Columns)
            {
                if (column.Name.ToLower() == strFieldName.ToLower() || column.FieldType == "Bool" || column.ColumnType == "ImageColumn")
                {
                    continue;
                }
                if (column.ShowSysField && column.AllowUserDef)
                {
                    ListItem li = new ListItem();
                    string value = column.DtoProp;
                    // The value is always rebuilt from the parent's FieldName, ".Partner." and the
                    // column name, e.g. "Customer.Partner.Phone".
                    value = lc.FieldName + ".Partner." + column.Name;
                    li.Value = value;
                    // The text joins the parent title, a fixed label and the column title.
                    li.Text = lc.Title + "：联系人:" + column.Title;
                    seldeflst.Items.Add(li);
                }
            }

        }
        #endregion

    }
}
