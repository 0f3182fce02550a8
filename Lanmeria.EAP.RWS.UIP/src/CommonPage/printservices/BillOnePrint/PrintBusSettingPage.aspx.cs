/*
 * Builds the page where a user picks print options for a voucher template and saves them per user
 * and template. On the first request, Page_Load reads the option rows from the print service and
 * the user's saved values, renders a checkbox per option and a dropdown per select option across
 * div0 to div5, fills the group-field dropdown from the voucher header table, and writes page
 * values into client script variables. Client script then calls the AjaxPro method ok_Click, which
 * merges the submitted values into the saved settings, stores them as key=value pairs joined by
 * "&", and caches them in session.
 */
using System;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices.BillOnePrint {

    using System.Collections;
    using System.Collections.Generic;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Ufida.T.EAP.DataStruct;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.Interface;
    using Ufida.T.EAP.Print.DTO.BusSetting;
    using CheckBox = Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox;
    using Literal = Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal;
    using AjaxPro;
    using Ufida.T.EAP.Print.Interface;
    using System.Xml;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Ufida.T.EAP.SystemObject;
    using Ufida.T.EAP.Aop;
    using System.Data;
    using System.Linq;
    using Newtonsoft.Json;
    using System.Diagnostics;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Client script reaches the AjaxPro methods of this class under this namespace name.
    /// </summary>
    [AjaxPro.AjaxNamespace("PrintBusSettingPage")]
    public class PrintBusSetting : PageAspx

    {
        #region 变量定义

        /// <summary>
        /// Filled in Page_Load from the current user and the query string on every request;
        /// instance fields do not carry over between requests.
        /// </summary>
        string voucherName;
        string userid;
        //添加模板ID
        string templateid;

        /// <summary>
        /// Saved group-by value; Page_Load sets it before FillGroupField, which uses it to choose
        /// the selected dropdown item.
        /// </summary>
        string groupword;

        /// <summary>
        /// Both services come from an as-cast, so a factory result of another type leaves the field
        /// null.
        /// </summary>
        IVoucherService vouService = ServiceFactory.getService() as IVoucherService;
        IPrintService printService = ServiceFactory.getService() as IPrintService;

        /// <summary>
        /// (control id, default value) pairs for select-type option rows, collected in Page_Load
        /// and turned into dropdowns by AddSelectPrintBusSeting.
        /// </summary>
        List<Tuple<string, string>> SelectTable = new List<Tuple<string, string>>();
        /// <summary>
        /// IDs of the dropdowns AddSelectPrintBusSeting creates, joined with commas into the client
        /// variable selectArray.
        /// </summary>
        List<string> SelectTableIds = new List<string>();

        string printClass; //打印

        #endregion

        #region 页面及控件事件

        /// <summary>
        /// Only div0 to div5 receive option controls through divList; div6 is only hidden in some
        /// cases.
        /// </summary>
        readonly HtmlGenericControl div0 = new HtmlGenericControl ( "div" ) { ID = "div0" };
        readonly HtmlGenericControl div1 = new HtmlGenericControl ( "div" ) { ID = "div1" };
        readonly HtmlGenericControl div2 = new HtmlGenericControl ( "div" ) { ID = "div2" };
        readonly HtmlGenericControl div3 = new HtmlGenericControl ( "div" ) { ID = "div3" };
        readonly HtmlGenericControl div4 = new HtmlGenericControl ( "div" ) { ID = "div4" };
        readonly HtmlGenericControl div5 = new HtmlGenericControl ( "div" ) { ID = "div5" };
        readonly HtmlGenericControl div6 = new HtmlGenericControl ( "div" ) { ID = "div6" };


        readonly Button IDD_OK = new Button { ID = "IDD_OK", CssClass = "btn_normal" };
        readonly DropDownList IDD_dpGroupField = new DropDownList { ID="IDD_dpGroupField"};
        /// <summary>
        /// Built only on the first request; on a postback it stays null.
        /// </summary>
        protected List<HtmlGenericControl> divList;
        /// <summary>
        /// Each container gets the same top margin, then the OK button and the group-field dropdown
        /// are added to the page.
        /// </summary>
        protected override void Page_PreLoad ( ) {
            div0.AddStyle ( "margin-top: 15px;" );
            this.AddControls ( div0 );

            div1.AddStyle ( "margin-top: 15px;" );
            this.AddControls ( div1 );

            div2.AddStyle ( "margin-top: 15px;" );
            this.AddControls ( div2 );

            div3.AddStyle ( "margin-top: 15px;" );
            this.AddControls ( div3 );

            div4.AddStyle ( "margin-top: 15px;" );
            this.AddControls ( div4 );

            div5.AddStyle ( "margin-top: 15px;" );
            this.AddControls ( div5 );

            div6.AddStyle ( "margin-top: 15px;" );
            this.AddControls ( div6 );


            this.AddControls(IDD_OK);
            this.AddControls(IDD_dpGroupField);
        }

        protected override void Page_LoadComplete(PageLoadContext context) {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(Object sender, EventArgs e) {
            // The response is marked as already expired and not storable, so the browser fetches
            // current option values each time.
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();

            IDD_OK.Text = GetGlobalResourceObject("BAP", "OK").ToString();

            // Registers this type with AjaxPro so the page's script can call ok_Click.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(PrintBusSetting));

            UserInfo ui = TPContext.Current.User as UserInfo;
            userid = ui.UserID;
            voucherName = Request.QueryString["voucherName"];
            templateid = Request.QueryString["templateid"];

            printClass = Request.QueryString["PrintClass"];

            if (!IsPostBack) {
                this.divList = new List<HtmlGenericControl>();
                this.divList.Add(div0);
                this.divList.Add(div1);
                this.divList.Add(div2);
                this.divList.Add(div3);
                this.divList.Add(div4);
                this.divList.Add(div5);

                // Keys are lowercased option names; a saved value overrides the row's default
                // below.
                Dictionary<string, string> userPbus = ReadUserPrintBusSetting(userid, templateid);
               
                DataTable dt = printService.GetVoucherAllPrintBusOpt(voucherName, printClass);

                string allctrls = string.Empty;

                // div6 is hidden for SnAccount, for the voucherlabelprint print class and for
                // GLDoc; the last two comparisons ignore case.
                if (voucherName == "SnAccount"|| printClass?.ToLower() == "voucherlabelprint".ToLower() || voucherName.ToLower() == "GLDoc".ToLower()) {
                    this.div6.Visible = false;
                }

                for (int i = 0; i < dt.Rows.Count; i++) {
                    DataRow dr = dt.Rows[i];
                    // Select rows are only recorded here; their dropdowns are built later, once
                    // all rows are seen.
                    if (String.Equals(dr["controlType"]?.ToString(),"select",StringComparison.OrdinalIgnoreCase)) {
                        SelectTable.Add(new Tuple <string, string>( dr["id"].ToString(), dr["val"].ToString()));
                        continue;
                    }                   

                    CheckBox chk = new CheckBox ( );       
                    var chkname = dr["name"].ToString().ToLower();
                 
                    if (chkname == "groupbycustom") {
                        continue;
                    }
                    else {
                        chk.Text = dr["title"].ToString();
                        // The ID uses the lowercased name, so allctrls lists entries such as
                        // "IDD_showprice;" that ok_Click later matches against.
                        chk.ID = "IDD_" + chkname;
                        allctrls = allctrls + chk.ID + ";";
                        if (userPbus.ContainsKey(chkname)) {
                            // Convert.ToBoolean accepts only "true" or "false", ignoring case; any
                            // other stored string throws FormatException.
                            chk.Checked = Convert.ToBoolean(userPbus[chkname]);
                        }
                        else {
                            chk.Checked = Convert.ToBoolean(dr["defval"]);
                        }
                        // Row index i picks the container and is capped at the last one: with 8
                        // rows, rows 0 to 4 go to div0 to div4 and rows 5 to 7 all go to div5.
                        // Skipped and select rows still use up an index, so some divs can stay
                        // empty.
                        divList[Math.Min(i, divList.Count - 1)] .Controls.Add(chk);
                    }                                      
                }

                // Keeps the rendered checkbox list for postbacks.
                this.ViewState["allctrls"] = allctrls;

                if (userPbus.ContainsKey("groupword")) {
                    groupword = userPbus["groupword"];
                }

                // Must run after the row loop has filled SelectTable and before selectArray is
                // built from SelectTableIds.
                AddSelectPrintBusSeting();
                var selectArray = string.Join(",",SelectTableIds.ToArray());

                // Exposes page values to client script, which passes them back to ok_Click.
                Page.ClientScript.RegisterStartupScript ( GetType ( ), "PrintBusSetting", "var groupword = '" + System.Web.HttpUtility.JavaScriptStringEncode(groupword) + "';var userid = '" + System.Web.HttpUtility.JavaScriptStringEncode(userid) + "';var voucherName='" + System.Web.HttpUtility.JavaScriptStringEncode(voucherName) + "';var templateid='" + System.Web.HttpUtility.JavaScriptStringEncode(templateid) + "'; var allctrls='" + allctrls + "' ; var selectArray = '" + selectArray + "';var printClass = '" + System.Web.HttpUtility.JavaScriptStringEncode(printClass) + "'");
                // Runs after groupword is read so the saved group field can be preselected.
                FillGroupField ( );
   
            }
        }
        #endregion
        #region 自定义方法
        // AJAX调用
        [AjaxPro.AjaxMethod]
        public void ok_Click ( string userId, string voucherName, string templateid, string pageCtrls, string checkString, string printClass ) {
            // Builds a lowercase name-to-value map from checkString, overlays it on the saved
            // settings for every option row that was submitted, sets groupword from the group
            // dropdown, then saves the result and copies it to session.
            string busOptString = string.Empty;
            UserInfo ui = TPContext.Current.User as UserInfo;                                  
            Dictionary<string, string> dictPageVal = new Dictionary<string, string>();
           
            // checkString holds "id,value" pairs split by ";", for example "IDD_a,on;IDD_b,". Both
            // parts are lowercased, entries with an empty id are dropped, and a repeated id makes
            // Add throw.
            if (checkString != null && checkString.Length > 0) {
                foreach (string checkbox in checkString.Split(';')) {
                    string[] chkItem = checkbox.Split(',');
                    if (!string.IsNullOrEmpty(chkItem[0])) {
                        dictPageVal.Add(chkItem[0].ToLower(), chkItem[1].ToLower());
                    }
                }
            }                     
            // 查询已有用户配置数据
            
            Dictionary<string, string> userPbus = ReadUserPrintBusSetting(ui.UserID, templateid);
            // 查询单据下功能性控件
            DataTable dt = printService.GetVoucherAllPrintBusOpt(voucherName, printClass);
            for (int i = 0; i < dt.Rows.Count; i++) {
                DataRow dr = dt.Rows[i];
                
                var tempName = dr["name"].ToString().ToLower();
                var chkName = ("IDD_" + tempName).ToLower();

                // Options missing from the submission keep their saved value and get no default.
                if (dictPageVal.ContainsKey(chkName)) {

                    var dbUserVal = dictPageVal[chkName];
                    if (!string.Equals("select", dr["controlType"].ToString(), StringComparison.OrdinalIgnoreCase)) {
                        if (!string.IsNullOrEmpty(dbUserVal)) {
                            // For checkbox rows a non-empty value means checked only when it is
                            // "on"; any other non-empty value is stored as "false".
                            dbUserVal = dbUserVal == "on" ? "true" : "false";
                        }

                        else if (pageCtrls.Contains(tempName + ";")) {
                            // An empty checkbox value counts as unchecked only when the option's
                            // lowercased name followed by ";" appears in pageCtrls; otherwise
                            // dbUserVal stays empty.
                            dbUserVal = "false";
                        }
                    }
                    
                    // Select rows keep the submitted lowercased value as it is.
                    if (!string.IsNullOrEmpty(dbUserVal)) {
                        
                        if (userPbus.ContainsKey(tempName)) {
                            userPbus[tempName] = dbUserVal;
                        }
                        else {
                            userPbus.Add(tempName, dbUserVal);
                        }
                    }
                    else {
                        // With no usable value, the row's default is stored only if the user has
                        // nothing saved for it.
                        if (!userPbus.ContainsKey(tempName)) {
                            userPbus.Add(tempName, dr["defval"].ToString());
                        }
                    }
                }
                               
            }

           
            // The group dropdown value is stored under "groupword" as submitted, which can be an
            // empty string.
            if (dictPageVal.ContainsKey("IDD_dpGroupField".ToLower())) {
                //因为这块是用list做的，直接由ID获取，有的时候没选中，获取到的是undifined;
                var dpGroup = dictPageVal["IDD_dpGroupField".ToLower()];
                if (userPbus.ContainsKey("groupword")) {
                    userPbus["groupword"] = dpGroup;
                }
                else {
                    userPbus.Add("groupword", dpGroup);
                }
            }
          
           
            // Serializes the map, for example {a: true, groupword: x} becomes
            // "a=true&groupword=x&"; the trailing "&" is removed below.
            foreach (var key in userPbus.Keys) {
                var value = userPbus[key];
                busOptString = busOptString + key + "=" + value + "&";
            }
            // With no entries, nothing is saved and the session entry is left as it was.
            if (busOptString.Length > 0) {
                busOptString = busOptString.Remove(busOptString.Length - 1);
                printService.SaveAndSetPurePrintBussetting(ui.UserID, templateid, string.Empty, busOptString);
                //保存完打印参数信息，需要将打印参数信息保存到session中
                TPContext.Current.Session[ui.UserID.ToString() + "_" + voucherName + "_printbusset"] = new Hashtable(userPbus);
            }
        }

        // 读取打印业务配置信息
        private Dictionary<string, string> ReadUserPrintBusSetting ( string userid, string templateid ) {
            // Returns an empty map when nothing is saved; otherwise the stored string is parsed as
            // XML.
            Dictionary<string, string> userPbus = new Dictionary<string, string> ( );
            string busOptString = printService.ReadPurePrintBussetting ( userid, templateid, string.Empty );

            if (string.IsNullOrEmpty ( busOptString )) {
                return userPbus;
            }

            // A saved setting string may hold a bare "&", which XmlDocument rejects. The lookahead
            // turns every "&" not already starting "&amp;" into "&amp;", so existing escapes are
            // not doubled. For example, "a&b&amp;c" becomes "a&amp;b&amp;c".
            if (busOptString.IndexOf("&") > -1) {                
                Regex h = new Regex("&(?!amp;)");
                busOptString = h.Replace(busOptString, "&amp;");
            }
            
            XmlDocument document = new XmlDocument ( );
            document.LoadXml ( busOptString );
            // Each child of the root is one setting: its first child's text is the key,
            // lowercased, and its last child's text is the value.
            foreach (XmlNode node in document.DocumentElement.ChildNodes) {
                string key = node.FirstChild.InnerText.ToLower();
                string value = node.LastChild.InnerText;
                // The "id" entry is not an option and is left out; any other repeated key makes
                // Add throw.
                if (key == "id") {
                    continue;
                }
                userPbus.Add ( key, value );
            }
            return userPbus;
        }

        /// <summary>
        /// Does nothing when no select rows were found. For each select row it builds a dropdown
        /// from that control's option list and preselects the user's saved value, or else the row's
        /// default.
        /// </summary>
        private void AddSelectPrintBusSeting() {
            if (this.SelectTable.Count > 0) {
                Dictionary<string, string> userPbus = ReadUserPrintBusSetting(userid, templateid);
                                 
                var allOptions = printService.GetSelectPintOption(voucherName,printClass);

                for (int i = 0; i < SelectTable.Count; i++) {                    
                    var tuple = SelectTable[i];
                    // The row id must be an integer string, otherwise int.Parse throws.
                    var idWebControl = int.Parse(tuple.Item1);
                    var val = tuple.Item2;

                    // Rows with no matching option definition get no dropdown.
                    var option = allOptions.Where(o => o.IdEap_VoucherWebControls == idWebControl).FirstOrDefault();
                    if (option == null) {
                        continue;
                    }

                    if (userPbus.ContainsKey(option.Name.ToLower())) {
                        val = userPbus[option.Name.ToLower()];
                    }
                    // The ID keeps the option name's original case; ok_Click lowercases submitted
                    // ids before matching.
                    DropDownList temp = new DropDownList { ID = "IDD_" + option.Name };
                    SelectTableIds.Add(temp.ID);
                    var title = option.Title;
                    // Values is a JSON list of entries, each with a Title shown to the user and a
                    // Name used as the item value.
                    var items = JsonConvert.DeserializeObject<List<SelectOption>>(option.Values);
                    items.ForEach(o => {
                        var item = new ListItem(o.Title, o.Name);
                        // Matching ignores case. With no value, nothing is preselected, so the
                        // list shows its first item.
                        if (!string.IsNullOrEmpty(val) && string.Equals(val, o.Name, StringComparison.OrdinalIgnoreCase)) {
                            item.Selected = true;
                        }
                        temp.Items.Add(item);
                    });
                    // Here i counts select rows only, so the first dropdown goes into div0 beside
                    // any checkboxes there, with its title as a label.
                    divList[Math.Min(i, divList.Count - 1)].Controls.Add(new Literal { Text = title + "  :" });
                    divList[Math.Min(i, divList.Count - 1)].Controls.Add(temp);
                }
            }
        }

        /// <summary>
        /// Fills the group-field dropdown from the columns of the voucher's first visible header
        /// table. With no voucher info, no tables or no such table, the dropdown and div6 are
        /// hidden.
        /// </summary>
        private void FillGroupField ( ) {
            VoucherInfo vouInfo = vouService.getVoucherInfo(voucherName);

            // 插旗单据 条码打印无汇总头
            if (vouInfo == null || vouInfo.Tables == null) {
                div6.Visible = false;
                IDD_dpGroupField.Visible = false;
                return;
            }

            TableInfo tbInfo = null;
            foreach (TableInfo tableInfo in vouInfo.Tables) {
                // 单据头
                if (tableInfo.Visible && tableInfo.TableType == "Table" && tableInfo.IsSumDetail == false) {
                    tbInfo = tableInfo;
                    break;
                }
            }

            // 结算单头表是不可见的
            if (tbInfo == null) {
                div6.Visible = false;
                IDD_dpGroupField.Visible = false;
                return;
            }

            // Leading item with an empty value, meaning no grouping.
            IDD_dpGroupField.Items.Add(new ListItem("请选择", ""));

            // Each item value has the form "table:path:type". For example, table "Head" with
            // reference column Partner of type Partner gives "Head:Partner.Name:Partner".
            foreach (TableColumnInfo column in tbInfo.Columns) {
                string result = string.Empty;
                // A column with this title is skipped unless it references AssetDTO; Bom and image
                // columns are always skipped.
                if (column.Title == "条形码"  && column.RefDtoName != "AssetDTO") {
                    continue;
                }                
                if (column.Name == "Bom" || column.ColumnType == "ImageColumn") {
                    continue;
                }
                // Link fields build their path from RefLinkField followed by FieldName.
                if (!string.IsNullOrEmpty ( column.RefLinkField ) && column.IsLinkField) {
                    result = tbInfo.Name + ":" + column.RefLinkField + "." + column.FieldName + ":" + column.FieldType;
                    Trace.WriteLine ( "DBG:" + result );
                    IDD_dpGroupField.Items.Add ( new ListItem ( column.Title, result ) );
                }
                else if (!string.IsNullOrEmpty ( column.EnumName ) && column.FieldType . ToLower() != "string") {
                    continue;
                }
                else if (!string.IsNullOrEmpty ( column.RefDtoName ) && column.FieldType . ToLower() != "string") {
                    result = tbInfo.Name + ":" + column.FieldName + ".Name:" + column.FieldType;
                    // Asset and Member references shown by Code use ".Code" instead of ".Name".
                    if (column.RefShowField == "Code") {
                        if (column.FieldName == "Asset" || column.FieldName =="Member") {
                            result = tbInfo.Name + ":" + column.FieldName + "." + column.RefShowField + ":" + column.FieldType;
                        }                       
                    }
                    Trace.WriteLine ( "DBG:" + result );
                    IDD_dpGroupField.Items.Add ( new ListItem ( column.Title, result ) );
                }
                else {
                    result = tbInfo.Name + ":" + column.FieldName + ":" + column.FieldType;
                    Trace.WriteLine ( "DBG:" + result );
                    IDD_dpGroupField.Items.Add ( new ListItem ( column.Title, result ) );
                }
            }
            if (IDD_dpGroupField != null && IDD_dpGroupField.Items != null && IDD_dpGroupField.Items.Count > 0) {
                // A case-insensitive match replaces groupword with the item's own value, so the
                // assignment below gets the exact casing. Without a match, groupword stays
                // unchanged.
                for (int i = 0; i < IDD_dpGroupField.Items.Count; i++) {
                    if (string.Equals ( IDD_dpGroupField.Items [i].Value , groupword ,StringComparison.OrdinalIgnoreCase)) {
                        groupword = IDD_dpGroupField.Items [i].Value;
                        break;
                    }
                }
            }
            IDD_dpGroupField.SelectedValue = groupword;
        }
        #endregion
    }

    /// <summary>
    /// Plain holder of four public string fields with no behavior.
    /// </summary>
    public class PrintBusPropItem {
        public string name;
        public string title;
        public string defvalue;
        public string value;
    }

}
