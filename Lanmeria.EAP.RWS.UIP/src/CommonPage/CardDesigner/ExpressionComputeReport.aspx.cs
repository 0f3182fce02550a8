/*
 * Serves the expression editor page for report cards. Page_Load reads the query string, sets which
 * checkboxes are shown, and fills the seldeflst dropdown from one of three sources chosen by
 * DataType: voucher metadata, an enum, or a string list held in session. RegisterScript hands the
 * incoming expressions ctExp, cctExp and formula to client script. The browser checks a typed
 * expression through the Ajax method isValid, which passes it to the report service. Page_PreLoad
 * adds the controls that Page_Load later configures, and Page_LoadComplete swaps resource text
 * into placeholder ids before the base handler runs.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Report.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.UIP.Base;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// The Ajax namespace is the client-side name under which isValid is exposed once Page_Load
    /// registers this type.
    /// </summary>
    [global::AjaxPro.AjaxNamespace("ExpressionComputeReport")]
    public class ExpressionComputeReport : BasePage
    {
        /// <summary>
        /// Adds the dropdown and the three checkboxes to the page before load; each checkbox gets
        /// its fixed 88px width before it is added.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(new Control[]
            {
                this.seldeflst
            });
            this.btnAbandon.AddStyle("width: 88px");
            this.AddControls(new Control[]
            {
                this.btnAbandon
            });
            this.btnFourFive.AddStyle("width: 88px");
            this.AddControls(new Control[]
            {
                this.btnFourFive
            });
            this.btnMultiUnitComposition.AddStyle("width: 88px");
            this.AddControls(new Control[]
            {
                this.btnMultiUnitComposition
            });
        }

        /// <summary>
        /// Queues text replacements: each result pairs a placeholder Id with a string from the
        /// global resource files. The base handler runs only after all of them are queued.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "Resources.Voucher.Voucher8051",
                    Text = base.GetGlobalResourceObject("Voucher", "Voucher8051")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8052\")",
                    Text = base.GetGlobalResourceObject("Voucher", "Voucher8052")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8053\")",
                    Text = base.GetGlobalResourceObject("Voucher", "Voucher8053")
                }
            });
            // This placeholder is filled from strDateFunction, which holds either an empty string
            // or the literal disabled='disabled' attribute text, as Page_Load decides.
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "strDateFunction",
                    Text = this.strDateFunction
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8054\")",
                    Text = base.GetGlobalResourceObject("Voucher", "Voucher8054")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonOK\")",
                    Text = base.GetGlobalResourceObject("Common", "CommonOK")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")",
                    Text = base.GetGlobalResourceObject("Common", "CommonCancel_Tip")
                }
            });
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult
                {
                    Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")",
                    Text = base.GetGlobalResourceObject("Common", "CommonCancel")
                }
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page type with AjaxPro so the browser can call isValid; Expires -1
            // marks the response as already expired so it is not served from cache.
            global::AjaxPro.Utility_RWS.RegisterTypeForAjax(base.GetType());
            base.Response.Expires = -1;
            this.Page.Header.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8051");
            // dataType starts as "0", but it is overwritten from the DataType query value further
            // down before it is tested.
            string dataType = "0";
            string dataName = string.Empty;
            bool showQtyFormula = false;
            bool controlPrecision = false;
            // Both checkboxes start hidden. If ShowQtyFormula is present it drives both together;
            // otherwise ShowAbandonDecimal and ShowFourToFive each drive one. Only the exact text
            // true after trimming counts, so True or 1 leave a box hidden.
            this.btnAbandon.Visible = showQtyFormula;
            this.btnFourFive.Visible = showQtyFormula;
            if (base.Request.QueryString["ShowQtyFormula"] != null)
            {
                showQtyFormula = (base.Request.QueryString["ShowQtyFormula"].Trim() == "true");
                this.btnAbandon.Visible = showQtyFormula;
                this.btnFourFive.Visible = showQtyFormula;
            }
            else
            {
                bool showAbandonDecimal = false;
                if (base.Request.QueryString["ShowAbandonDecimal"] != null)
                {
                    showAbandonDecimal = (base.Request.QueryString["ShowAbandonDecimal"].Trim() == "true");
                }
                this.btnAbandon.Visible = showAbandonDecimal;
                bool showFourToFive = false;
                if (base.Request.QueryString["ShowFourToFive"] != null)
                {
                    showFourToFive = (base.Request.QueryString["ShowFourToFive"].Trim() == "true");
                }
                this.btnFourFive.Visible = showFourToFive;
            }
            if (base.Request.QueryString["isControlPrecision"] != null)
            {
                controlPrecision = (base.Request.QueryString["isControlPrecision"].Trim() == "true");
            }
            // With isControlPrecision=true, the two checkboxes get their values reassigned to the
            // same literal captions their field initializers set.
            if (controlPrecision)
            {
                this.btnAbandon.Value = "舍弃小数";
                this.btnFourFive.Value = "四舍五入";
            }
            dataType = HttpGetter.GetString("DataType");
            dataName = HttpGetter.GetString("DataName");
            this.strExceptTitles = HttpGetter.GetString("ExceptTitles");
            string disabledAttribute = "disabled='disabled'";
            // strDateFunction keeps its disabled default unless DateFunction is supplied. The
            // value 1 clears it, and any other non-empty value keeps it disabled. For DataType 0
            // it is cleared again below regardless.
            if (HttpGetter.GetString("DateFunction").Length > 0)
            {
                try
                {
                    if (HttpGetter.GetString("DateFunction").Trim() == "1")
                    {
                        this.strDateFunction = string.Empty;
                    }
                    else
                    {
                        this.strDateFunction = disabledAttribute;
                    }
                }
                catch (Exception)
                {
                    this.strDateFunction = disabledAttribute;
                }
            }
            // bool.Parse accepts only true or false, in any case and with surrounding spaces, and
            // throws for anything else. ctExp arrives as Base64-encoded UTF-8 text and is decoded
            // here, so an invalid Base64 value throws FormatException. cctExp and formula are kept
            // as received.
            this.btnMultiUnitComposition.Visible = bool.Parse(HttpGetter.GetString("enableMUCExp"));
            this.ctExp = Encoding.UTF8.GetString(Convert.FromBase64String(HttpGetter.GetString("ctExp")));
            this.cctExp = HttpGetter.GetString("cctExp");
            this.strVoucherName = HttpGetter.GetString("VoucherName");
            this.strDTOName = HttpGetter.GetString("DTOName");
            this.strFieldName = HttpGetter.GetString("fieldName");
            this.strType = HttpGetter.GetString("Type");
            this.strFormula = HttpGetter.GetString("formula");
            // DataType selects the dropdown source. 0 uses voucher metadata and always enables
            // date functions, 1 uses the enum items named by DataName, and 2 uses a string list
            // stored in session under DataName. Any other value leaves the dropdown unbound.
            if (dataType == "0")
            {
                this.strDateFunction = string.Empty;
                this.BindFieldListByDTO();
            }
            else if (dataType == "1")
            {
                this.BindFieldListByEnum(dataName);
            }
            else if (dataType == "2")
            {
                this.BindFieldListBySession(dataName);
            }
            // Runs for every DataType, so the client script always receives the three expression
            // variables.
            this.RegisterScript();
        }

        /// <summary>
        /// Ajax entry point: the client sends the expression Base64-encoded as UTF-8. It is decoded
        /// and passed to the report service's syntax check, and that check's out message is
        /// returned as is. An invalid Base64 string throws before the service is called.
        /// </summary>
        [global::AjaxPro.AjaxMethod]
        public string isValid(string sValue)
        {
            sValue = Encoding.UTF8.GetString(Convert.FromBase64String(sValue));
            string result = string.Empty;
            (ServiceFactory.getService() as IReportService).ExpressionSyntaxCheck(sValue, out result);
            return result;
        }

        /// <summary>
        /// Refreshes the enum's cache entry, then looks the enum up again so the list is built from
        /// the refreshed data. An item is listed, with value Code and text Name, unless its Name
        /// appears in ExceptTitles, it is marked CustomUse, or IsDelete is 1.
        /// </summary>
        private void BindFieldListByEnum(string EnumName)
        {
            IEnumService enumService = ServiceFactory.getService<IEnumService>();
            enumService.RefreshEnumCache(enumService.getEnumByName(EnumName));
            EnumObj enumByName = enumService.getEnumByName(EnumName);
            this.seldeflst.Items.Clear();
            foreach (EnumItem enumItem in enumByName.Items)
            {
                // Exclusion here matches the item Name exactly. An empty ExceptTitles splits into
                // one empty entry and so excludes only items with an empty Name.
                if (!this.strExceptTitles.Split(',').Contains(enumItem.Name) && !enumItem.CustomUse && enumItem.IsDelete != 1)
                {
                    Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem listItem = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                    listItem.Value = enumItem.Code;
                    listItem.Text = enumItem.Name;
                    this.seldeflst.Items.Add(listItem);
                }
            }
        }

        /// <summary>
        /// Each session entry is one string of the form value~text; for example, amount~Amount
        /// gives value amount and text Amount. Exclusion is tested against the value part, unlike
        /// the enum and voucher lists, which test the displayed text. An entry with no ~ makes the
        /// index 1 access throw IndexOutOfRangeException.
        /// </summary>
        private void BindFieldListBySession(string SessionID)
        {
            this.seldeflst.Items.Clear();
            foreach (string item in ServiceFactory.getService<IReportService>().GetObjFromSession<IList<string>>(SessionID))
            {
                IList<string> exceptTitles = this.strExceptTitles.Split(',');
                string itemValue = item.Split('~')[0];
                string itemText = item.Split('~')[1];
                if (!exceptTitles.Contains(itemValue))
                {
                    Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem listItem = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                    listItem.Value = itemValue;
                    listItem.Text = itemText;
                    this.seldeflst.Items.Add(listItem);
                }
            }
        }

        /// <summary>
        /// Builds the list only on the first request and only when a voucher name is set; on
        /// postback the dropdown keeps what it already holds. Header fields come first, then the
        /// columns of the detail table named by DTOName when Type is true. The ExceptTitles filter
        /// is applied last, to the finished list.
        /// </summary>
        private void BindFieldListByDTO()
        {
            if (!base.IsPostBack && this.strVoucherName != string.Empty)
            {
                this.voucherInfo = ExpressionComputeReport.vouService.getVoucherInfo(this.strVoucherName);
                // When the voucher is unknown, an empty VoucherInfo is stored and the method
                // returns before the list is cleared, so any existing items remain.
                if (this.voucherInfo == null)
                {
                    this.voucherInfo = new VoucherInfo();
                    return;
                }
                this.seldeflst.Items.Clear();
                foreach (LabelControlInfo labelControlInfo in this.voucherInfo.LabelControls)
                {
                    // Header fields must be both shown and user-definable. Only DateTime and the
                    // numeric types Decimal, Double and Int are offered, and date fields get a [D]
                    // text prefix. A value is voucher. plus DtoProp with dots turned into
                    // underscores, so DtoProp Tax.Rate gives voucher.Tax_Rate.
                    if (labelControlInfo.ShowSysField && labelControlInfo.AllowUserDef)
                    {
                        if (labelControlInfo.ShowSysField && labelControlInfo.FieldType == "DateTime")
                        {
                            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem listItem = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                            listItem.Value = "voucher." + labelControlInfo.DtoProp.Replace('.', '_');
                            // The text is the tab title, a full-width colon, then the field title.
                            // When no tab matches, GetTabTitle returns empty and the text starts
                            // with the colon.
                            listItem.Text = this.GetTabTitle(this.voucherInfo, labelControlInfo.TabPageName) + "：" + labelControlInfo.Title;
                            listItem.Text = "[D]" + listItem.Text;
                            this.seldeflst.Items.Add(listItem);
                        }
                        else if (labelControlInfo.ShowSysField && (labelControlInfo.FieldType == "Decimal" || labelControlInfo.FieldType == "Double" || labelControlInfo.FieldType == "Int"))
                        {
                            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem listItem = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                            listItem.Value = "voucher." + labelControlInfo.DtoProp.Replace('.', '_');
                            listItem.Text = this.GetTabTitle(this.voucherInfo, labelControlInfo.TabPageName) + "：" + labelControlInfo.Title;
                            this.seldeflst.Items.Add(listItem);
                        }
                    }
                }
                // Detail columns are added only when Type is exactly true.
                if (this.strType == "true")
                {
                    IList<string> handledDtoNames = new List<string>();
                    foreach (Ufida.T.EAP.SystemObject.TableInfo tableInfo in this.voucherInfo.Tables)
                    {
                        Ufida.T.EAP.SystemObject.TongGrid.TableInfo tongGridInfo = tableInfo;
                        // handledDtoNames records each processed DtoName, and a table whose
                        // DtoName is already recorded is skipped; this check is case-sensitive,
                        // while the match against DTOName ignores case.
                        if (!handledDtoNames.Contains(tongGridInfo.DtoName))
                        {
                            if (string.Equals(tongGridInfo.DtoName, this.strDTOName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                handledDtoNames.Add(tongGridInfo.DtoName);
                                foreach (Ufida.T.EAP.SystemObject.TableColumnInfo columnInfo in tableInfo.Columns)
                                {
                                    Ufida.T.EAP.SystemObject.TongGrid.TableColumnInfo tableColumnInfo = columnInfo;
                                    // Skips columns that are not shown or not user-definable, and
                                    // the column whose Name equals fieldName, ignoring case.
                                    if (tableColumnInfo.ShowSysField && tableColumnInfo.AllowUserDef && !(((DTO)columnInfo).Name.ToLower() == this.strFieldName.ToLower()))
                                    {
                                        if (tableColumnInfo.ShowSysField && tableColumnInfo.FieldType == "DateTime")
                                        {
                                            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem listItem = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                                            // Path trimming, repeated in all three branches.
                                            // Everything up to and including ParentFieldName plus
                                            // a dot is removed. Then, if the column Name contains
                                            // an underscore, the dot before FieldName becomes an
                                            // underscore. DtoProp Details.Product.Price, with
                                            // ParentFieldName Details and FieldName Price, gives
                                            // Product.Price, then Product_Price. Unlike header
                                            // items, no voucher. prefix is added.
                                            string columnPath = tableColumnInfo.DtoProp;
                                            if (columnPath.IndexOf(tongGridInfo.ParentFieldName + ".") > -1)
                                            {
                                                columnPath = columnPath.Substring(columnPath.IndexOf(tongGridInfo.ParentFieldName + ".") + tongGridInfo.ParentFieldName.Length + 1);
                                            }
                                            if (((DTO)columnInfo).Name.Contains("_"))
                                            {
                                                columnPath = columnPath.Replace("." + tableColumnInfo.FieldName, "_" + tableColumnInfo.FieldName);
                                            }
                                            listItem.Value = columnPath;
                                            listItem.Text = tongGridInfo.Title + "：" + tableColumnInfo.Title;
                                            listItem.Text = "[D]" + listItem.Text;
                                            this.seldeflst.Items.Add(listItem);
                                        }
                                        else if (tableColumnInfo.ShowSysField && (tableColumnInfo.FieldType == "Decimal" || tableColumnInfo.FieldType == "Double" || tableColumnInfo.FieldType == "Int"))
                                        {
                                            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem listItem = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                                            string columnPath = tableColumnInfo.DtoProp;
                                            if (columnPath.IndexOf(tongGridInfo.ParentFieldName + ".") > -1)
                                            {
                                                columnPath = columnPath.Substring(columnPath.IndexOf(tongGridInfo.ParentFieldName + ".") + tongGridInfo.ParentFieldName.Length + 1);
                                            }
                                            if (((DTO)columnInfo).Name.Contains("_"))
                                            {
                                                columnPath = columnPath.Replace("." + tableColumnInfo.FieldName, "_" + tableColumnInfo.FieldName);
                                            }
                                            listItem.Value = columnPath;
                                            listItem.Text = tongGridInfo.Title + "：" + tableColumnInfo.Title;
                                            this.seldeflst.Items.Add(listItem);
                                        }
                                        else if (tableColumnInfo.ShowSysField && string.Compare(tableColumnInfo.FieldType, "String", true) == 0 && ((DTO)columnInfo).Name.IndexOf("freeitem", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                        {
                                            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem listItem = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                                            string columnPath = tableColumnInfo.DtoProp;
                                            if (columnPath.IndexOf(tongGridInfo.ParentFieldName + ".") > -1)
                                            {
                                                columnPath = columnPath.Substring(columnPath.IndexOf(tongGridInfo.ParentFieldName + ".") + tongGridInfo.ParentFieldName.Length + 1);
                                            }
                                            if (((DTO)columnInfo).Name.Contains("_"))
                                            {
                                                columnPath = columnPath.Replace("." + tableColumnInfo.FieldName, "_" + tableColumnInfo.FieldName);
                                            }
                                            listItem.Value = columnPath;
                                            listItem.Text = tongGridInfo.Title + "：" + tableColumnInfo.Title;
                                            this.seldeflst.Items.Add(listItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Exclusion compares against the final displayed text, including any [D] prefix
                // and tab title. The items are copied to a list first, so removing them does not
                // change the collection being enumerated.
                IList<string> exceptTitles = this.strExceptTitles.Split(',');
                foreach (Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem listItem2 in this.seldeflst.Items.Cast<Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem>().ToList())
                {
                    if (exceptTitles.Contains(listItem2.Text))
                    {
                        this.seldeflst.Items.Remove(listItem2);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the title of the first tab whose Name equals tabPageName exactly, or an empty
        /// string when none matches.
        /// </summary>
        private string GetTabTitle(VoucherInfo voucherInfo, string tabPageName)
        {
            foreach (TabInfo tabInfo in voucherInfo.Tabs)
            {
                if (((DTO)tabInfo).Name == tabPageName)
                {
                    return tabInfo.Title;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Emits one script block that defines cctExp, ctExp and strFormula as single-quoted
        /// JavaScript strings. JavaScriptStringEncode escapes quotes, backslashes and control
        /// characters in the values. The block is skipped when one keyed cctExp is already reported
        /// as registered.
        /// </summary>
        private void RegisterScript()
        {
            string text = "<script language='javascript'> ";
            text = text + "var cctExp='" + global::System.Web.HttpUtility.JavaScriptStringEncode(this.cctExp) + "';";
            text = text + "var ctExp='" + global::System.Web.HttpUtility.JavaScriptStringEncode(this.ctExp) + "';";
            text = text + "var strFormula='" + global::System.Web.HttpUtility.JavaScriptStringEncode(this.strFormula) + "';";
            text += "</script>";
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("cctExp"))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(base.GetType(), "cctExp", text);
            }
        }

        public ExpressionComputeReport()
        {
        }

        /// <summary>
        /// Dropdown of insertable fields, filled by whichever bind method DataType selects.
        /// </summary>
        private readonly HtmlSelect seldeflst = new HtmlSelect
        {
            Name = "seldeflst",
            ID = "seldeflst"
        };

        /// <summary>
        /// Rounding checkbox; Page_Load sets its visibility from the query string.
        /// </summary>
        private readonly HtmlInputCheckBox btnAbandon = new HtmlInputCheckBox
        {
            ID = "btnAbandon",
            Value = "舍弃小数",
            Name = "btnAbandon"
        };

        private readonly HtmlInputCheckBox btnFourFive = new HtmlInputCheckBox
        {
            ID = "btnFourFive",
            Value = "四舍五入",
            Name = "btnFourFive"
        };

        /// <summary>
        /// Visibility is set from the enableMUCExp query value.
        /// </summary>
        private readonly HtmlInputCheckBox btnMultiUnitComposition = new HtmlInputCheckBox
        {
            ID = "btnMultiUnitComposition",
            Value = "多计量组合",
            Name = "btnMultiUnitComposition"
        };

        /// <summary>
        /// Set only by BindFieldListByDTO, and replaced with an empty VoucherInfo when the lookup
        /// returns null.
        /// </summary>
        private VoucherInfo voucherInfo;

        private DTOInfo dtoInfo;

        /// <summary>
        /// These defaults are overwritten in Page_Load by the VoucherName, DTOName and Type query
        /// values.
        /// </summary>
        public string strVoucherName = "SaleOrder";

        public string strDTOName = "SaleOrderDTO";

        public string strType = "false";

        public string ctExp = string.Empty;

        public string cctExp = string.Empty;

        public string strFieldName = string.Empty;

        /// <summary>
        /// The default keeps the date function disabled; the value is substituted into the page
        /// through the strDateFunction placeholder.
        /// </summary>
        public string strDateFunction = "disabled='disabled'";

        public string strFormula = string.Empty;

        /// <summary>
        /// Comma-separated entries to omit from the dropdown; each bind method decides whether the
        /// value or the text is compared.
        /// </summary>
        public string strExceptTitles = string.Empty;

        /// <summary>
        /// Obtained once when the class is first initialized and shared by every page instance.
        /// </summary>
        public static IVoucherService vouService = ServiceFactory.getService<IVoucherService>();
    }
}
