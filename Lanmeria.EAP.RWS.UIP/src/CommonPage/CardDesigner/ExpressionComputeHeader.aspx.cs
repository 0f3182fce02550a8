/*
 * Serves a page for composing a computed expression over a voucher's fields, and exposes an
 * AjaxPro method that checks such an expression on the server. Page_PreLoad adds the hidden flag,
 * the field select and two rounding buttons. Page_Load then reads query-string parameters into the
 * public fields at the end of the class, sets which buttons show, and on a first request fills the
 * select from the voucher's label controls and table columns. It finishes by writing the ctExp and
 * cctExp strings into a script block. Page_LoadComplete registers localized replacements for
 * placeholder text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using AjaxPro;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Encrypt;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    [AjaxNamespace("ExpressionComputeHeader")]
    public class ExpressionComputeHeader : BasePage
    {
        #region 成员变量
        /// <summary>
        /// Starts as "true" and is rewritten in Page_Load from the loaded voucher's VoucherStyle
        /// flag.
        /// </summary>
        private readonly HtmlInputHidden isBaseFile = new HtmlInputHidden {ID = "isBaseFile", Value = "true"};
        /// <summary>
        /// Option values are field paths or SUM(...) terms, and option texts are titles shown to
        /// the user; it is cleared and refilled only on a non-postback request with a voucher
        /// loaded.
        /// </summary>
        private readonly HtmlSelect seldeflst = new HtmlSelect {Name="seldeflst",ID="seldeflst"};
        private readonly HtmlInputButton btnAbandon = new HtmlInputButton {ID="btnAbandon",Value="舍弃小数",Name="btnAbandon"};
        private readonly HtmlInputButton btnFourFive = new HtmlInputButton { ID = "btnFourFive", Value = "四舍五入", Name = "btnFourFive" };
        /// <summary>
        /// Assigned only on a first, non-postback load; on postbacks it stays unassigned.
        /// </summary>
        private VoucherInfo voucherInfo;
        private DTOInfo dtoInfo;
        /// <summary>
        /// Static, so one service instance is created when the type initializes and shared by every
        /// page instance and request.
        /// </summary>
        public static IVoucherService vouService=(IVoucherService)ServiceFactory.getService();
        #endregion

        #region 页面方法
        /// <summary>
        /// Controls are added here, before Page_Load, so that Page_Load can set their visibility
        /// and items. Both buttons get the same CSS class and 86px width.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(isBaseFile);
            AddControls(seldeflst);
            btnAbandon.Attributes["class"] = "btn_normal";
            btnAbandon.AddStyle("width: 86px" );
            AddControls(btnAbandon);
            btnFourFive.Attributes["class"] = "btn_normal";
            btnFourFive.AddStyle("width: 86px");
            AddControls(btnFourFive);
        }

        /// <summary>
        /// Each result pairs an Id string, kept exactly as written (some look like call
        /// expressions), with text fetched by GetGlobalResourceObject. The base call comes after
        /// all seven are added.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            /*替换字符串开始*/
            context.AddResults(
                              new ReplaceTextResult()
                              {
                                  Id = "Resources.Voucher.Voucher8051",
                                  Text = GetGlobalResourceObject("Voucher", "Voucher8051")
                              });
            
            context.AddResults(
                       new ReplaceTextResult()
                       {
                           Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8054\")",
                           Text = GetGlobalResourceObject("Voucher", "Voucher8054")

                       });
              context.AddResults(
                        new ReplaceTextResult()
                        {
                            Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8052\")",
                            Text = GetGlobalResourceObject("Voucher", "Voucher8052")

                        });
               context.AddResults(
                           new ReplaceTextResult()
                           {
                               Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8053\")",
                               Text = GetGlobalResourceObject("Voucher", "Voucher8053")

                           });
               context.AddResults(
                         new ReplaceTextResult()
                         {
                             Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonOK\")",
                             Text = GetGlobalResourceObject("Common", "CommonOK")

                         });
               context.AddResults(
                         new ReplaceTextResult()
                         {
                             Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")",
                             Text = GetGlobalResourceObject("Common", "CommonCancel_Tip")

                         });
               context.AddResults(
                         new ReplaceTextResult()
                         {
                             Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")",
                             Text = GetGlobalResourceObject("Common", "CommonCancel")

                         });
            /*替换字符串结束*/
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this type with AjaxPro so that the client can call isValid.
            Utility_RWS.RegisterTypeForAjax(GetType());
            // A negative Expires value makes the response count as already expired, so the browser
            // refetches the page.
            Response.Expires = -1;
            this.Page.Header.Title =ResourceHelper.GetResourceValue("Voucher", "Voucher8051");
            // Each parameter overrides its default field below only when present and non-empty,
            // and is trimmed first, so surrounding spaces never reach the voucher lookup or the
            // generated script.
            if (Request.QueryString["ctExp"] != null && Request.QueryString["ctExp"] != String.Empty)
            {
                try
                {
                    ctExp = Request.QueryString["ctExp"].Trim();
                }
                catch
                {
                }
            }
            if (Request.QueryString["cctExp"] != null && Request.QueryString["cctExp"] != String.Empty)
            {
                try
                {
                    cctExp = Request.QueryString["cctExp"].Trim();
                }
                catch
                {
                }
            }
            if (Request.QueryString["VoucherName"] != null && Request.QueryString["VoucherName"] != String.Empty)
            {
                try
                {
                    strVoucherName = Request.QueryString["VoucherName"].Trim();
                }
                catch
                {
                }
            }
            if (Request.QueryString["DTOName"] != null && Request.QueryString["DTOName"] != String.Empty)
            {
                try
                {
                    strDTOName = Request.QueryString["DTOName"].Trim();
                }
                catch
                {
                }
            }
            if (Request.QueryString["fieldName"] != null && Request.QueryString["fieldName"] != String.Empty)
            {
                try
                {
                    strFieldName = Request.QueryString["fieldName"].Trim();
                }
                catch
                {
                }
            }
            if (Request.QueryString["Type"] != null && Request.QueryString["Type"] != String.Empty)
            {
                try
                {
                    strType = Request.QueryString["Type"].Trim();
                }
                catch
                {
                }
            }
            //默认不显示
            bool showBtn = false;
            btnAbandon.Visible = showBtn;
            btnFourFive.Visible = showBtn;
            // ShowQtyFormula, when present, decides both buttons at once, and the two individual
            // flags are then ignored. The comparison is exact and case-sensitive: "true" shows the
            // buttons, while "True" or "1" hides them.
            if (Request.QueryString["ShowQtyFormula"]!=null)
            {
                showBtn = (Request.QueryString["ShowQtyFormula"].Trim() == "true");
                btnAbandon.Visible = showBtn;
                btnFourFive.Visible = showBtn;
            }
            else
            {
                // Without ShowQtyFormula, ShowAbandonDecimal controls btnAbandon and
                // ShowFourToFive controls btnFourFive, each on its own.
                bool showBtn1 = false;
                if (Request.QueryString["ShowAbandonDecimal"] != null)
                {
                    showBtn1 = (Request.QueryString["ShowAbandonDecimal"].Trim() == "true");
                }
                btnAbandon.Visible = showBtn1;

                bool showBtn2= false;
                if (Request.QueryString["ShowFourToFive"] != null)
                {
                    showBtn2 = (Request.QueryString["ShowFourToFive"].Trim() == "true");
                }
                btnFourFive.Visible = showBtn2;
            }
            // strVoucherName defaults to "SaleOrder", so this block also runs when no VoucherName
            // parameter is given.
            if(!IsPostBack && strVoucherName != string.Empty)
            {
                voucherInfo = vouService.getVoucherInfo(strVoucherName);
                if (voucherInfo == null)
                {
                    voucherInfo = new VoucherInfo();
                    return;
                }
                if ((voucherInfo.VoucherStyle & VoucherStyle.Voucher) == VoucherStyle.Voucher)
                {
                    isBaseFile.Value = "true";
                }
                else
                {
                    isBaseFile.Value = "false";
                }

                seldeflst.Items.Clear();
                // strType defaults to "false", so label controls are listed unless a Type
                // parameter with another value is passed.
                if(strType=="false")
                {
                foreach(LabelControlInfo item in voucherInfo.LabelControls)
                {
                    
                    // Skips hidden or non-user-definable controls and the field currently being
                    // edited (case-insensitive), so a field cannot appear in its own expression.
                    if (item.ShowSysField == false || item.AllowUserDef == false||item.Name.ToLower()==strFieldName.ToLower())
                        continue;
                    // DateTime fields get a "[D]" prefix on their display text; their values are
                    // built in the same way as the numeric entries below.
                    if (item.ShowSysField && item.FieldType == "DateTime")
                    {
                        ListItem l = new ListItem();
                        // When Name and FieldName match case-insensitively, FieldName is the
                        // value; otherwise DtoProp is used with dots turned into underscores, e.g.
                        // "A.B" becomes "A_B".
                        if (item.Name.ToLower() == item.FieldName.ToLower())
                        {
                            l.Value = item.FieldName;
                        }
                        else
                        {
                            l.Value = item.DtoProp.Replace(".","_");
                        }
                        if ((voucherInfo.VoucherStyle & VoucherStyle.Voucher) == VoucherStyle.Voucher)
                        {
                            l.Text = item.Title;
                        }
                        else
                        {
                            // On non-Voucher styles the title is prefixed with its tab title and a
                            // full-width colon; an unmatched tab yields an empty title, so the
                            // text starts with the colon.
                            l.Text = GetTabTitle(voucherInfo, item.TabPageName) + "：" + item.Title;
                        }
                        l.Text = "[D]" + l.Text;
                        seldeflst.Items.Add(l);
                    }
                    if (item.ShowSysField)
                    {
                        // Only Decimal, Double and Int types qualify here, compared
                        // case-sensitively.
                        if (item.FieldType == "Decimal" || item.FieldType == "Double" || item.FieldType == "Int")
                        {

                            ListItem l = new ListItem();
                            if (item.Name.ToLower() == item.FieldName.ToLower())
                            {
                                l.Value = item.FieldName;
                            }
                            else
                            {
                                l.Value = item.DtoProp.Replace(".", "_");
                            }
                            if ((voucherInfo.VoucherStyle & VoucherStyle.Voucher) == VoucherStyle.Voucher)
                            {
                                l.Text = item.Title;
                            }
                            else
                            {
                                l.Text = GetTabTitle(voucherInfo, item.TabPageName) + "：" + item.Title;
                            }

                            seldeflst.Items.Add(l);
                        }
                    }
                    // TaxRate is the one Enum-typed field offered, presumably because it holds a
                    // numeric rate; any other Enum is left out.
                    if (item.ShowSysField && item.FieldName == "TaxRate" && item.FieldType == "Enum")
                    {
                        ListItem l = new ListItem();
                        if (item.Name.ToLower() == item.FieldName.ToLower())
                        {
                            l.Value = item.FieldName;
                        }
                        else
                        {
                            l.Value = item.DtoProp.Replace(".", "_");
                        }
                        if ((voucherInfo.VoucherStyle & VoucherStyle.Voucher) == VoucherStyle.Voucher)
                        {
                            l.Text = item.Title;
                        }
                        else
                        {
                            l.Text = GetTabTitle(voucherInfo, item.TabPageName) + "：" + item.Title;
                        }
                        seldeflst.Items.Add(l);
                    }
                }
                }

                // Only non-Voucher styles add table columns, each as a SUM(...) aggregate. These
                // are added whatever strType is.
                if ((voucherInfo.VoucherStyle & VoucherStyle.Voucher) != VoucherStyle.Voucher)
                {
                    IList<string> dtovlist = new List<string>();//收集那些已经添加的Dto
                    foreach (TableInfo ti in voucherInfo.Tables)
                    {
                        // A Dto is recorded only when its table has TableType "Table", so later
                        // tables sharing that Dto are skipped. The AfterShapeDetails table
                        // (case-insensitive match) is processed even if its Dto was already seen.
                        if (!dtovlist.Contains(ti.DtoName) || ti.Name.Equals("AfterShapeDetails", StringComparison.CurrentCultureIgnoreCase))//合并表不排除重复的
                        {
                            if (ti.TableType == "Table")
                            {
                                dtovlist.Add(ti.DtoName);
                                foreach (TableColumnInfo tci in ti.Columns)
                                {
                                    if (tci.ShowSysField == false || tci.AllowUserDef == false || tci.ShowSysField == false)
                                        continue;
                                    if (tci.FieldType == "Decimal" || tci.FieldType == "Double" || tci.FieldType == "Int")
                                    {

                                        ListItem l = new ListItem();
                                        l.Value = tci.DtoProp;
                                        if (tci.Name.Contains("_"))
                                        {
                                            l.Value = l.Value.Replace("." + tci.FieldName, "_" + tci.FieldName);
                                        }
                                        l.Text = ti.Title + "：" + tci.Title;
                                        l.Value = "SUM(" + l.Value + ")";

                                        seldeflst.Items.Add(l);


                                    }
                                }
                            }
                        }
                    }
                }
            }
            RegisterScript();
        }
        #endregion
        #region 辅助方法
        /// <summary>
        /// Returns the title of the first tab whose Name equals tabPageName exactly
        /// (case-sensitive), or an empty string when none matches.
        /// </summary>
        private String GetTabTitle(VoucherInfo voucherInfo, string tabPageName)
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


        /// <summary>
        /// Emits the two expression strings as global JavaScript variables. JavaScriptStringEncode
        /// escapes quotes and control characters, so each value stays inside its single-quoted
        /// literal.
        /// </summary>
        private void RegisterScript()
        {
            string args="<script language='javascript'> ";
            args += "var cctExp='" + HttpUtility.JavaScriptStringEncode(cctExp) + "';";
                        args += "var ctExp='" + HttpUtility.JavaScriptStringEncode(ctExp) + "';";
            args += "</script>";
            // The block is keyed by this page type and "cctExp", so it is added at most once per
            // request.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("cctExp"))
            {
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "cctExp", args);
            }
        }
        #endregion
        #region
        /// <summary>
        /// Callable from the client through AjaxPro under the ExpressionComputeHeader namespace; it
        /// uses a fresh service instance rather than the static one.
        /// </summary>
        [AjaxMethod()]
        public string isValid(string vouchername, string sValue)
        {
            IVoucherService vouSer = (IVoucherService)ServiceFactory.getService();
            // The client must send sValue URL-encoded around a string that DecodeBase64 accepts.
            // It is URL-decoded as UTF-8 first, then base64-decoded, before being checked.
            string sValueDecode= EncryptUtils.DecodeBase64(HttpUtility.UrlDecode(sValue, Encoding.UTF8));
            string errmsg = string.Empty;
            // Whatever message CheckExpression writes to its out parameter is returned to the
            // caller unchanged; errmsg starts out as an empty string.
            vouSer.CheckExpression(vouchername,sValueDecode, out errmsg);
            return errmsg;
        }
        #endregion
        /// <summary>
        /// These defaults apply whenever the matching query-string parameter is missing or empty;
        /// ctExp and cctExp default to empty strings, so the script still declares both variables.
        /// </summary>
        public string strVoucherName = "SaleOrder";
        public string strDTOName = "SaleOrderDTO";
        public string strType = "false";
        public string ctExp = string.Empty;
        public string cctExp = string.Empty;
        public string strFieldName = string.Empty;
    }
}
