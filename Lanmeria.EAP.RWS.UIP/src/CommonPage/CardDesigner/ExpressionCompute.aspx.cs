/*
 * Backs two expression-editor pages. On load, each page reads its query-string parameters and
 * writes the raw expression, the encoded expression and the formula into a client script block.
 * ExpressionCompute also fills the seldeflst drop-down with pickable operands from one of three
 * sources: voucher metadata from IVoucherService, an enum from IEnumService, or a "value~title"
 * string list kept in session. Its AJAX method isValid decodes a submitted expression and hands it
 * to the voucher service for checking. ExpressionComputeBusinessSubjects does the same parameter
 * reading and script output, but builds no list and instead shows a caption span. SCollSum is a
 * small text/value list of SSumItem entries.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;

using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.SystemObject;
using System.Web.UI.WebControls;



using Ufida.T.EAP.Metadata.Interface;
using Ufida.T.EAP.Domains;

using AjaxPro;
using Ufida.T.EAP.Aop.Encrypt;
using System.Text;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.UIP.App_Code;

using Ufida.T.EAP.DataStruct.SystemVo;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// Holds a table's name, title, type, sum source and its rows as a DataTable; it has only
    /// public fields and no behavior.
    /// </summary>
    public class SyncInfoTable
    {
        public bool isSumDetail;
        public string name;
        public string title;
        public string sumFrom;
        public string tableType;
        public DataTable dtInfo;
    }

    /// <summary>
    /// 求和单项
    /// </summary>
    public struct SSumItem
    {
        /// <summary>
        /// SSumItem is a struct, so each Add stores a copy, and equality (used by Remove) compares
        /// both Text and Value field by field.
        /// </summary>
        public string Text;
        public string Value;
        public SSumItem(string text, string value)
        { Text = text; Value = value; }
    }

    /// <summary>
    /// 求和集合
    /// </summary>
    public class SCollSum : System.Collections.CollectionBase
    {
        /// <summary>
        /// CollectionBase applies no uniqueness check, so adding the same text twice keeps both
        /// entries.
        /// </summary>
        public void Add(string txt, string val)
        { base.List.Add(new SSumItem(txt, val)); }
        public void Add(SSumItem sItem)
        { base.List.Add(sItem); }
        /// <summary>
        /// Removes only the first stored item whose Text and Value both equal those of sItem,
        /// because struct equality compares every field.
        /// </summary>
        public void Remove(SSumItem sItem)
        { base.List.Remove(sItem); }
        public void Remove(string txt)
        {
            // Walks backwards so that RemoveAt never shifts an index that has not been visited
            // yet. For the items A, B, A, removing "A" deletes index 2 and then index 0, which
            // leaves B.
            for (int i = base.List.Count - 1; i >= 0; i--)
                if (((SSumItem)base.List[i]).Text == txt)
                    base.List.RemoveAt(i);
        }
        /// <summary>
        /// Returns the Text of the first item with this Value. An empty string comes back when
        /// there is no match, so a caller cannot tell "not found" from an item whose text is empty.
        /// </summary>
        public string GetTextByValue(string value)
        {
            foreach (SSumItem sItem in base.List)
                if (sItem.Value == value)
                    return sItem.Text;
            return string.Empty;
        }
        /// <summary>
        /// Read-only lookup keyed by Text: it returns the first match's Value, or an empty string
        /// when nothing matches.
        /// </summary>
        public string this[string txt]
        {
            get
            {
                foreach (SSumItem sItem in base.List)
                    if (sItem.Text == txt)
                        return sItem.Value;
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// The client-side proxy exposes the [AjaxMethod] members under this name once Page_Load
    /// registers the type.
    /// </summary>
    [AjaxPro.AjaxNamespace("ExpressionCompute")]
    public class ExpressionCompute : BasePage
    {
        /// <summary>
        /// Static, so it is resolved once at type initialization and shared by every request;
        /// BindFieldListByDTO reads it, while isValid fetches its own service instance.
        /// </summary>
        public static IVoucherService vouService = (IVoucherService)ServiceFactory.getService();
        /// <summary>
        /// Cleared and refilled by exactly one of the three Bind methods, chosen by DataType in
        /// Page_Load.
        /// </summary>
        readonly HtmlSelect seldeflst = new HtmlSelect() { Name = "seldeflst", ID = "seldeflst" };

        // 舍弃小数、四舍五入按钮
        private readonly HtmlInputButton btnAbandon = new HtmlInputButton() { ID = "btnAbandon", Value = "舍弃小数", Name = "btnAbandon" };
        /// <summary>
        /// Both buttons are always made visible in Page_Load, because showButton is never false
        /// there.
        /// </summary>
        private readonly HtmlInputButton btnFourFive = new HtmlInputButton() { ID = "btnFourFive", Value = "四舍五入", Name = "btnFourFive" };

        // 单据信息
        VoucherInfo voucherInfo;

        // VO信息
        DTOInfo dtoInfo;

        #region 传入参数
        /// <summary>
        /// 单据定义名称
        /// </summary>
        public string strVoucherName = "SaleOrder";

        /// <summary>
        /// VO名称
        /// </summary>
        public string strDTOName = "SaleOrderDTO";

        /// <summary>
        /// 子表字段标志
        /// </summary>
        public string strType = "false";

        /// <summary>
        /// 原始内容
        /// </summary>
        public string ctExp = string.Empty;

        /// <summary>
        ///  加密后的内容
        /// </summary>
        public string cctExp = string.Empty;

        /// <summary>
        /// 字段名称：子表有Id字段时，公式设计使用
        /// </summary>
        public string strFieldName = string.Empty;

        /// <summary>
        /// 时间范围时给页面附加disabled属性
        /// </summary>
        public string strDateFunction = "disabled='disabled'";

        /// <summary>
        /// 参数说明：2007-10-08 表单引擎新表达式编辑器增加参数传递
        /// </summary>
        public string strFormula = string.Empty;

        /// <summary>
        /// 例子：依子表中，“物料名称‘大字段不可见”：strExceptTitles=大字段
        /// </summary>
        public string strExceptTitles = string.Empty;

        #endregion

        #region 页面事件
        /// <summary>
        /// Puts the list and the two buttons on the page, giving the buttons the btn_normal CSS
        /// class; Page_Load later fills the list and sets the buttons' visibility.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(seldeflst);
            btnAbandon.Attributes["class"] = "btn_normal";
            this.AddControls(btnAbandon);
            btnFourFive.Attributes["class"] = "btn_normal";
            this.AddControls(btnFourFive);
        }

        //将资源类替换为多语版本
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Each result pairs a placeholder Id taken verbatim from the page markup with
            // localized text. An Id that differs from the markup by even one character leaves that
            // placeholder unreplaced.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.Voucher.Voucher8051", Text = GetGlobalResourceObject("Voucher", "Voucher8051") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8052\")", Text = GetGlobalResourceObject("Voucher", "Voucher8052") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8053\")", Text = GetGlobalResourceObject("Voucher", "Voucher8053") });
            // Uses the strDateFunction value that Page_Load settled on, so this replacement
            // depends on Page_Load having run before load-complete.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "strDateFunction", Text = strDateFunction });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Vouche\", \"Voucher8054\")", Text = GetGlobalResourceObject("Voucher", "Voucher8054") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonOK\")", Text = GetGlobalResourceObject("Common", "CommonOK") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")", Text = GetGlobalResourceObject("Common", "CommonCancel_Tip") });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")", Text = GetGlobalResourceObject("Common", "CommonCancel") });
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //初始化 Ajax调用方式
            Utility_RWS.RegisterTypeForAjax(GetType());
            // A negative expiry makes the response stale at once, so the browser fetches a fresh
            // copy instead of reusing a cached one.
            Response.Expires = -1;
            // 页面标题
            Page.Header.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8051");
            // This default is overwritten by the DataType query value a few lines below.
            string strDataType = "0";
            string strDataName = string.Empty;
            bool showButton = true;
            btnAbandon.Visible = showButton;
            btnFourFive.Visible = showButton;

            #region 加载处理枚举内容
            strDataType = HttpGetter.GetString("DataType");
            strDataName = HttpGetter.GetString("DataName");
            FilterInfo.FilterParameter(strDataName);
            #endregion

            #region 保存为VO,枚举时页面传进需要过滤的Title
            // A comma-separated list matched exactly, with no trimming: "A,B" excludes "A" and
            // "B", but "A, B" excludes " B" rather than "B".
            strExceptTitles = HttpGetter.GetString("ExceptTitles");
            #endregion

            #region 加载时间范围
            // An empty DateFunction keeps the disabled default. "1", after trimming, enables the
            // date controls, and any other non-empty value disables them. DataType "0" clears the
            // attribute again further down, whatever DateFunction said.
            if (HttpGetter.GetString("DateFunction").Length > 0)
            {
                try
                {
                    if (HttpGetter.GetString("DateFunction").Trim() == "1")
                        strDateFunction = string.Empty;
                    else
                        strDateFunction = "disabled='disabled'";
                }
                catch
                {
                    strDateFunction = "disabled='disabled'";
                }
            }
            #endregion
            #region 加载公式内容
            // Both values pass unchanged into RegisterScript, which writes them into the page as
            // JavaScript variables.
            ctExp = HttpGetter.GetString("ctExp");
            cctExp = HttpGetter.GetString("cctExp");
            #endregion

            // 获值及加载数据
            strVoucherName = HttpGetter.GetString("VoucherName");
            FilterInfo.FilterParameter(strVoucherName);
            strDTOName = HttpGetter.GetString("DTOName");
            FilterInfo.FilterParameter(strDTOName);
            strFieldName = HttpGetter.GetString("fieldName");
            FilterInfo.FilterParameter(strFieldName);
            strType = HttpGetter.GetString("Type");
            strFormula = HttpGetter.GetString("formula");

            // "0" builds the list from voucher metadata, "1" from an enum and "2" from session.
            // Any other DataType leaves the list empty, but the script block is still registered.
            if (strDataType == "0")
            {
                strDateFunction = string.Empty;
                BindFieldListByDTO();
            }
            else if (strDataType == "1")
                BindFieldListByEnum(strDataName);
            else if (strDataType == "2")
                BindFieldListBySession(strDataName);
            RegisterScript();
        }

        #endregion

        #region 加载公式列表项
        /// <summary>
        /// Refreshes the enum's cache first and then reads the enum again, so the list is built
        /// from the refreshed copy. An item is skipped when its Name is in ExceptTitles, when
        /// CustomUse is set, or when IsDelete equals 1; the rest become Code/Name options.
        /// </summary>
        private void BindFieldListByEnum(string EnumName)
        {
            IEnumService enumObj = (IEnumService)(ServiceFactory.getService());
            enumObj.RefreshEnumCache(enumObj.getEnumByName(EnumName));


            EnumObj EObj = enumObj.getEnumByName(EnumName);
            seldeflst.Items.Clear();
            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem li;

            foreach (EnumItem eType in EObj.Items)
            {
                if (!strExceptTitles.Split(',').Contains(eType.Name))
                {
                    if (!eType.CustomUse)
                    {
                        if (eType.IsDelete != 1)
                        {
                            li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                            li.Value = eType.Code;
                            li.Text = eType.Name;
                            seldeflst.Items.Add(li);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each session entry is split on '~' into a value and a title, so "qty~Quantity" becomes
        /// value "qty" with text "Quantity". Text after a second '~' is ignored, and an entry
        /// without '~' has no index 1 and throws. Exclusion here matches on the value, whereas the
        /// enum list excludes by name.
        /// </summary>
        private void BindFieldListBySession(string SessionID)
        {
            seldeflst.Items.Clear();
            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem li;
            foreach (string strItem in (IList<string>)Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session[SessionID])
            {
                IList<string> strUnExpect = strExceptTitles.Split(',');
                string strValue = strItem.Split('~')[0];
                string strTitle = strItem.Split('~')[1];
                if (!strUnExpect.Contains(strValue))
                {
                    li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
                    li.Value = strValue;
                    li.Text = strTitle;
                    seldeflst.Items.Add(li);
                }
            }
        }
        /// <summary>
        /// Runs only on a first request with a non-empty voucher name. Header fields come first,
        /// then body fields when Type is "true", and a final pass drops excluded titles.
        /// </summary>
        private void BindFieldListByDTO()
        {
            if (!IsPostBack && strVoucherName != string.Empty)
            {

                voucherInfo = vouService.getVoucherInfo(strVoucherName);
                // When the service finds no voucher, an empty VoucherInfo takes its place and the
                // method returns before the list is cleared.
                if (voucherInfo == null)
                {
                    voucherInfo = new VoucherInfo();
                    return;
                }

                seldeflst.Items.Clear();
                string userdefQuantityFormula = Request.QueryString["userdefQuantityFormula"];

                //获取表头属性
                Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem li;
                foreach (LabelControlInfo lControl in voucherInfo.LabelControls)
                {
                    // A header field qualifies only when both ShowSysField and AllowUserDef are
                    // true. DateTime fields are added with a "[D]" text prefix, Decimal, Double
                    // and Int fields are added plain, and all other types are skipped.
                    if (lControl.ShowSysField && lControl.AllowUserDef)
                    {
                        if (lControl.ShowSysField && lControl.FieldType == "DateTime")
                        {
                            li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();

                            // Dots in the DTO path become underscores under a "voucher." prefix,
                            // so a DtoProp of "Partner.Name" gives "voucher.Partner_Name".
                            li.Value = "voucher." + lControl.DtoProp.Replace('.', '_');

                            // The text is the tab title, a full-width colon and the field title.
                            // If no tab matches TabPageName, the text begins with the colon.
                            li.Text = GetTabTitle(voucherInfo, lControl.TabPageName) + "：" + lControl.Title;
                            li.Text = "[D]" + li.Text;

                            seldeflst.Items.Add(li);
                        }
                        else if (lControl.ShowSysField)
                        {
                            if (lControl.FieldType == "Decimal" || lControl.FieldType == "Double" || lControl.FieldType == "Int")
                            {
                                li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();

                                li.Value = "voucher." + lControl.DtoProp.Replace('.', '_');

                                li.Text = GetTabTitle(voucherInfo, lControl.TabPageName) + "：" + lControl.Title;

                                seldeflst.Items.Add(li);
                            }
                        }
                    }
                }

                //获取表体属性
                if (strType == "true")
                {
                    // Records DtoNames already processed so each matching table is read once.
                    // Tables named AfterShapeDetails (any case) are read even when their DtoName
                    // is already recorded, and only tables whose DtoName equals strDTOName
                    // contribute.
                    IList<string> dtonames = new List<string>();
                    foreach (TableInfo itableInfo in voucherInfo.Tables)
                    {
                        if (!dtonames.Contains(itableInfo.DtoName) || itableInfo.Name.Equals("AfterShapeDetails", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (string.Equals(itableInfo.DtoName, strDTOName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                dtonames.Add(itableInfo.DtoName);
                                foreach (TableColumnInfo tcInfo in itableInfo.Columns)
                                {
                                    // Skips the column whose Name equals strFieldName, ignoring
                                    // case, as well as any column lacking ShowSysField or
                                    // AllowUserDef.
                                    if (tcInfo.ShowSysField && tcInfo.AllowUserDef && tcInfo.Name.ToLower() != strFieldName.ToLower())
                                    {
                                        if (tcInfo.ShowSysField && tcInfo.FieldType == "DateTime")
                                        {
                                            li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();

                                            // Strips everything up to and including the parent
                                            // field name and its dot. With ParentFieldName
                                            // "Details", "Order.Details.Quantity" becomes
                                            // "Quantity". If ParentFieldName is empty, the search
                                            // is for "." alone, and the path is cut after its
                                            // first dot.
                                            string setValue = tcInfo.DtoProp;
                                            if ((setValue.IndexOf((itableInfo.ParentFieldName + ".")) > -1))
                                            {
                                                setValue = setValue.Substring(setValue.IndexOf(itableInfo.ParentFieldName + ".") + itableInfo.ParentFieldName.Length + 1);
                                            }
                                            // For columns whose Name contains '_', ".FieldName"
                                            // becomes "_FieldName": with FieldName "Code",
                                            // "Inventory.Code" becomes "Inventory_Code".
                                            if (tcInfo.Name.Contains("_"))
                                            {
                                                setValue = setValue.Replace("." + tcInfo.FieldName, "_" + tcInfo.FieldName);
                                            }
                                            li.Value = setValue;

                                            // Body items show the table title, a full-width colon
                                            // and the column title; DateTime columns also get the
                                            // "[D]" prefix.
                                            li.Text = itableInfo.Title + "：" + tcInfo.Title;
                                            li.Text = "[D]" + li.Text;

                                            seldeflst.Items.Add(li);
                                        }
                                        else if (tcInfo.ShowSysField && (tcInfo.FieldType == "Decimal" || tcInfo.FieldType == "Double" || tcInfo.FieldType == "Int"))
                                        {
                                            li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();

                                            string setValue = tcInfo.DtoProp;
                                            if ((setValue.IndexOf((itableInfo.ParentFieldName + ".")) > -1))
                                            {
                                                setValue = setValue.Substring(setValue.IndexOf(itableInfo.ParentFieldName + ".") + itableInfo.ParentFieldName.Length + 1);
                                            }
                                            if (tcInfo.Name.Contains("_"))
                                            {
                                                setValue = setValue.Replace("." + tcInfo.FieldName, "_" + tcInfo.FieldName);
                                            }
                                            li.Value = setValue;

                                            li.Text = itableInfo.Title + "：" + tcInfo.Title;

                                            seldeflst.Items.Add(li);
                                        }
                                        else if (tcInfo.ShowSysField && string.Compare(tcInfo.FieldType, "String", true) == 0 && tcInfo.Name.IndexOf("freeitem", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                        {
                                            li = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();

                                            string setValue = tcInfo.DtoProp;
                                            if ((setValue.IndexOf((itableInfo.ParentFieldName + ".")) > -1))
                                            {
                                                setValue = setValue.Substring(setValue.IndexOf(itableInfo.ParentFieldName + ".") + itableInfo.ParentFieldName.Length + 1);
                                            }
                                            if (tcInfo.Name.Contains("_"))
                                            {
                                                setValue = setValue.Replace("." + tcInfo.FieldName, "_" + tcInfo.FieldName);
                                            }
                                            li.Value = setValue.ToLower();

                                            li.Text = itableInfo.Title + "：" + tcInfo.Title;

                                            seldeflst.Items.Add(li);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Exclusion here compares the full composed text, so an entry must include any
                // "[D]" prefix and the "title：field" form to match. The items are copied with
                // ToList first, so removing from seldeflst does not disturb the loop.
                System.Collections.Generic.IList<string> exceptTitles = strExceptTitles.Split(',');
                foreach (Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem li2 in seldeflst.Items.Cast<Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem>().ToList())
                {
                    if (exceptTitles.Contains(li2.Text))
                    {
                        seldeflst.Items.Remove(li2);
                    }
                }
            }
        }

        /// <summary>
        /// 获取表头属性标题
        /// </summary>  
        private String GetTabTitle(VoucherInfo voucherInfo, string tabPageName)
        {
            foreach (TabInfo iTableInfo in voucherInfo.Tabs)
            {
                if (iTableInfo.Name == tabPageName)
                {
                    return iTableInfo.Title;
                }
            }
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// 注册公式内容
        /// </summary>
        private void RegisterScript()
        {
            // JavaScriptStringEncode escapes quotes and backslashes, so each value can sit safely
            // inside a single-quoted JavaScript literal.
            string reStrScript = "<script language='javascript'> ";
            reStrScript += "var cctExp='" + System.Web.HttpUtility.JavaScriptStringEncode(cctExp) + "';";
            reStrScript += "var ctExp='" + System.Web.HttpUtility.JavaScriptStringEncode(ctExp) + "';";
            reStrScript += "var strFormula='" + System.Web.HttpUtility.JavaScriptStringEncode(strFormula) + "';";
            reStrScript += "</script>";
            // The block is registered under the key "cctExp", and this check skips registering
            // when that key is already present.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("cctExp"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "cctExp", reStrScript);
            }
        }

        #region AJAX异常函数
        /***********************************************************************
		 * 功能说明：验证公式的正确性
		 * 输入：   vouchername、sValue为签单名称和验证表达式
		 * 返回值   isValid为验证正确后得到的表达式
		 * *********************************************************************/
        [AjaxMethod]
        public string isValid(string vouchername, string sValue)
        {
            // The input is URL-decoded as UTF-8 and then Base64-decoded, so the client must
            // Base64-encode the expression first and URL-encode the result second.
            string exp = EncryptUtils.DecodeBase64(System.Web.HttpUtility.UrlDecode(sValue, System.Text.Encoding.UTF8));

            // Stays empty unless CheckExpression assigns a value through its out parameter;
            // whatever it holds is returned to the client unchanged.
            string isValid = string.Empty;

            IVoucherService service = (IVoucherService)ServiceFactory.getService();
            service.CheckExpression(vouchername, exp, out isValid);
            return isValid;
        }
        #endregion
    }


    /// <summary>
    /// 业务主题属性设置公式编辑框
    /// </summary>
    [AjaxPro.AjaxNamespace("ExpressionComputeBusinessSubjects")]
    public class ExpressionComputeBusinessSubjects : BasePage
    {
        public static IVoucherService vouService = (IVoucherService)ServiceFactory.getService();
        /// <summary>
        /// Shows the CurItemName query value followed by a full-width colon; InnerText HTML-encodes
        /// the value before output.
        /// </summary>
        private readonly HtmlGenericControl ColNameComment = new HtmlGenericControl("span") { ID = "ColNameComment" };

        // 单据信息
        VoucherInfo voucherInfo;

        // VO信息
        DTOInfo dtoInfo;

        #region 传入参数
        /// <summary>
        /// 单据定义名称
        /// </summary>
        public string strVoucherName = "SaleOrder";

        /// <summary>
        /// VO名称
        /// </summary>
        public string strDTOName = "SaleOrderDTO";

        /// <summary>
        /// 子表字段标志
        /// </summary>
        public string strType = "false";

        /// <summary>
        /// 原始内容
        /// </summary>
        public string ctExp = string.Empty;

        /// <summary>
        ///  加密后的内容
        /// </summary>
        public string cctExp = string.Empty;

        /// <summary>
        /// 字段名称：子表有Id字段时，公式设计使用
        /// </summary>
        public string strFieldName = string.Empty;

        /// <summary>
        /// 时间范围时给页面附加disabled属性
        /// </summary>
        public string strDateFunction = "disabled='disabled'";

        /// <summary>
        /// 参数说明：2007-10-08 表单引擎新表达式编辑器增加参数传递
        /// </summary>
        public string strFormula = string.Empty;

        /// <summary>
        /// 例子：依子表中，“物料名称‘大字段不可见”：strExceptTitles=大字段
        /// </summary>
        public string strExceptTitles = string.Empty;

        /// <summary>
        /// 当前列显示内容 表达式编辑器.aspx页面显示“ColNameComment”控件
        /// </summary>
        public string CurItemName = string.Empty;
        #endregion

        #region 页面事件
        /// <summary>
        /// Adds only the caption span, styled with the Titlespan class; this page has no operand
        /// list and no rounding buttons.
        /// </summary>
        protected override void Page_PreLoad()
        {
            ColNameComment.Attributes["class"] = "Titlespan";
            this.AddControls(ColNameComment);
        }

        //将资源类替换为多语版本
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // The same placeholders as ExpressionCompute, except that this page maps CommonSave
            // where the other maps CommonOK.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.Voucher.Voucher8051", Text = GetGlobalResourceObject("Voucher", "Voucher8051") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8052\")", Text = GetGlobalResourceObject("Voucher", "Voucher8052") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8053\")", Text = GetGlobalResourceObject("Voucher", "Voucher8053") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "strDateFunction", Text = strDateFunction });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8054\")", Text = GetGlobalResourceObject("Voucher", "Voucher8054") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonSave\")", Text = GetGlobalResourceObject("Common", "CommonSave") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")", Text = GetGlobalResourceObject("Common", "CommonCancel_Tip") });

            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")", Text = GetGlobalResourceObject("Common", "CommonCancel") });
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //初始化 Ajax调用方式
            Utility_RWS.RegisterTypeForAjax(GetType());
            Response.Expires = -1;

            #region 加载处理枚举内容
            // DataType and DataName are read here, but this page never builds a list from them, so
            // strDateFunction depends on DateFunction alone.
            string strDataType = HttpGetter.GetString("DataType");
            string strDataName = HttpGetter.GetString("DataName");
            FilterInfo.FilterParameter(strDataName);
            #endregion

            #region 保存为VO,枚举时页面传进需要过滤的Title
            strExceptTitles = HttpGetter.GetString("ExceptTitles");
            #endregion

            #region 加载时间范围
            if (HttpGetter.GetString("DateFunction").Length > 0)
            {
                try
                {
                    if (HttpGetter.GetString("DateFunction").Trim() == "1")
                        strDateFunction = string.Empty;
                    else
                        strDateFunction = "disabled='disabled'";
                }
                catch
                {
                    strDateFunction = "disabled='disabled'";
                }
            }
            #endregion
            #region 加载公式内容
            ctExp = HttpGetter.GetString("ctExp");
            cctExp = HttpGetter.GetString("cctExp");
            #endregion

            // An empty CurItemName leaves the caption showing only the colon.
            CurItemName = HttpGetter.GetString("CurItemName");
            ColNameComment.InnerText = CurItemName + "：";

            // 获值及加载数据
            strVoucherName = HttpGetter.GetString("VoucherName");
            FilterInfo.FilterParameter(strVoucherName);
            strDTOName = HttpGetter.GetString("DTOName");
            FilterInfo.FilterParameter(strDTOName);
            strFieldName = HttpGetter.GetString("fieldName");
            FilterInfo.FilterParameter(strFieldName);
            strType = HttpGetter.GetString("Type");
            strFormula = HttpGetter.GetString("formula");

            // Emits the same three JavaScript variables as ExpressionCompute, with the same
            // encoding and the same "cctExp" key.
            RegisterScript();
        }

        #endregion

        /// <summary>
        /// 注册公式内容
        /// </summary>
        private void RegisterScript()
        {
            string reStrScript = "<script language='javascript'> ";
            reStrScript += "var cctExp='" + System.Web.HttpUtility.JavaScriptStringEncode(cctExp) + "';";
            reStrScript += "var ctExp='" + System.Web.HttpUtility.JavaScriptStringEncode(ctExp) + "';";
            reStrScript += "var strFormula='" + System.Web.HttpUtility.JavaScriptStringEncode(strFormula) + "';";
            reStrScript += "</script>";
            if (!Page.ClientScript.IsClientScriptBlockRegistered("cctExp"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "cctExp", reStrScript);
            }
        }
    }
}
