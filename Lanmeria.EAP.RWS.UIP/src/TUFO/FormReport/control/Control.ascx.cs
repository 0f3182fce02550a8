/*
 * Builds the server side of a formula picker: a search box, a list of function types, a list of
 * function definitions, caption labels and a formula textarea. The host sets FuncTypeXML,
 * FuncDefinitionXML and CanFuncTypeVisible before Page_Load. Page_Load then turns that XML into
 * list items and detail text through CXmlToDataSet, and into the funcListJson string through
 * XmlToJson and DtToJSON. RenderControl in the other part writes these fields and the children's
 * ClientIDs into markup and script. GetCallbackResult reuses XmlToJson to answer the client's
 * type, search and verify requests, while FormulaText and CurrentFormulaTextId give the host the
 * textarea's value and client id.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control
{
	[RwsControl(typeof(ControlContext))]
    public partial class Control : PageAscx
    {
        /// <summary>
        /// Search box whose value the client CallBack script sends as 'Search:' plus the text; at
        /// most 20 characters can be typed.
        /// </summary>
        private readonly TextBox txtInputOrSelectCode = new TextBox { ID = "txtInputOrSelectCode", CssClass = "search", MaxLength = 20 };
        /// <summary>
        /// Type list; each option value is a type id that the client CallServer function posts as
        /// 'FuncType:' plus the id.
        /// </summary>
        private readonly ListBox funcTypeList = new ListBox { ID = "funcTypeList", CssClass = "selectType" };
        /// <summary>
        /// Definition list; option text is 'title[name]' and the value is the row id, which the
        /// client Show function looks up in funcList.
        /// </summary>
        private readonly ListBox funcDefinitionList = new ListBox { ID = "funcDefinitionList", CssClass = "selectFun" };
        /// <summary>
        /// Default captions, replaced in Page_Load by resource strings only when all seven resource
        /// lookups there succeed.
        /// </summary>
        private readonly Label txtFunc = new Label { ID = "txtFunc", Text = "函数功能:" };
        private readonly Label txtFuncFormat = new Label { ID = "txtFuncFormat", Text = "函数格式:" };
        private readonly Label txtDes = new Label { ID = "txtDes", Text = "函数说明:" };
        /// <summary>
        /// Formula input; its posted Value backs FormulaText and its ClientID is embedded in every
        /// script that reads or writes the formula.
        /// </summary>
        private readonly HtmlTextArea formulaBox = new HtmlTextArea { Rows = 3, ID = "formulaBox", Name = "formulaBox" };
        /// <summary>
        /// JSON form of the definition XML, written into the client variable funcJson; it stays
        /// null when there is no definition XML, which the script receives as an empty string and
        /// treats as no list.
        /// </summary>
        protected string funcListJson;
        /// <summary>
        /// Details of the selected definition row, copied into the lblFunc, lblFuncFormat, lblDes
        /// and Example cells at first render; the script overwrites those cells afterwards.
        /// </summary>
        protected string lblFunc = string.Empty;
        protected string lblFuncFormat = string.Empty;
        protected string lblDes = string.Empty;
        protected string lblHelp = string.Empty;
        protected string lblExample = string.Empty;
        protected Lanmeria.EAP.TSystem.Web.UI.ClientScriptManager ClientScript;
        /// <summary>
        /// Captions read from the FormReport resources in Page_Load: title97 labels the search row,
        /// title1004 the search button and title102 the verify button. Each stays empty when its
        /// own lookup, or any lookup before it, fails.
        /// </summary>
        protected string title97 = string.Empty;
        protected string title1004 = string.Empty;
        protected string title98 = string.Empty;
        protected string title99 = string.Empty;
        protected string title100 = string.Empty;
        protected string title101 = string.Empty;
        protected string title102 = string.Empty;
        /// <summary>
        /// Raw attribute text inserted into the opening tag of each of the three cells in the list
        /// row, so it must stay valid markup.
        /// </summary>
        protected string visibleSet = string.Empty;
        /// <summary>
        /// Backing fields for FuncTypeXML, FuncDefinitionXML and CanFuncTypeVisible.
        /// </summary>
        private string _funcTypeXML;
        private string _funcDefinitionXML;
        private bool _visible;
        /// <summary>
        /// Registers the children with AddControls before load so they take part in the page; the
        /// textarea also gets its client handlers here.
        /// </summary>
        protected override void Control_PreLoad()
        {
            AddControls(txtInputOrSelectCode);
            AddControls(funcTypeList);
            AddControls(funcDefinitionList);
            AddControls(txtFunc);
            AddControls(txtFuncFormat);
            AddControls(txtDes);
            formulaBox.Attributes["class"] = "inputFormula";
            // On blur the text is trimmed and handed to validate, which warns when it exceeds
            // 10000 characters.
            formulaBox.Attributes["onblur"] = "this.value=new $T.Util().Trim(this.value);validate(this.value)";
            // Every focus, key, click, select and mouse event records the caret through
            // TraceCursorPosition into the global cursPos, which SetSymbol uses to insert an
            // operator at the caret.
            formulaBox.Attributes["onfocus"] = "TraceCursorPosition(this)";
            formulaBox.Attributes["onkeyup"] = "TraceCursorPosition(this)";
            formulaBox.Attributes["onclick"] = "TraceCursorPosition(this)";
            formulaBox.Attributes["onselect"] = "TraceCursorPosition(this)";
            formulaBox.Attributes["onmouseover"] = "TraceCursorPosition(this)";
            formulaBox.Attributes["onmousedown"] = "TraceCursorPosition(this)";
            formulaBox.AddStyle("height: 80px; width: 600px");
            AddControls(formulaBox);
        }
        /// <summary>
        /// Public way to run Control_PreLoad from outside the class.
        /// </summary>
        public void NewPreLoad()
        {
            Control_PreLoad();
        }
        protected override void Control_LoadComplete(PageLoadContext context)
        {
            base.Control_LoadComplete(context);
        }

        /// <summary>
        /// 点击函数类型
        /// </summary>
        public event Formula_FuncSearchEventHandler funcSearchEventHandler;

        /// <summary>
        /// 点击校验
        /// </summary>
        public event Formula_VerifyFormulaEventHandler verifyFormulaEventHandler;

        /// <summary>
        /// 点击查找
        /// </summary> 
        public event Formula_ClickFuncTypeEventHandler clickFuncTypeEventHandler;

        /// <summary>
        /// Reads the host-set properties, so FuncTypeXML, FuncDefinitionXML and CanFuncTypeVisible
        /// must be assigned before this runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ClientScript = Page.ClientScript;
            // With the type column shown, the cells get a fixed size and border class and the type
            // list is filled; otherwise the list is sized to zero and the cells get a zero width.
            if (_visible == true)
            {
                visibleSet = "style=\"width: 168px; height: 300px\"  class=\"typetd Border_EE\"";
                GetFuncTypeList();
            }
            else
            {
                funcTypeList.Width = 0;
                funcTypeList.Height = 0;
                visibleSet = " style=\"width:0px;\" ";
            }

            // Runs regardless of visibility, filling the definition list, the detail fields and
            // funcListJson.
            GetFuncDefinitionList();
            // Picking or double-clicking a type fetches its definitions by callback; picking a
            // definition shows its details, and a double-click ('dbclick') also inserts it into
            // the formula.
            funcTypeList.Attributes["onchange"] = "CallServer(this.options[selectedIndex].value)";
            funcTypeList.Attributes["ondblclick"] = "CallServer(this.options[selectedIndex].value)";
            funcDefinitionList.Attributes["onchange"] = "Show(this,'click')";
            funcDefinitionList.Attributes["ondblclick"] = "Show(this,'dbclick')";

            // GetGlobalResourceObject returns null for a missing key, so ToString throws; the
            // empty catch keeps the captions assigned so far and leaves the labels at their
            // default text.
            try
            {
                title97 = GetGlobalResourceObject("FormReport", "FP0097").ToString();
                title98 = GetGlobalResourceObject("FormReport", "FP0098").ToString();
                title99 = GetGlobalResourceObject("FormReport", "FP0099").ToString();
                title100 = GetGlobalResourceObject("FormReport", "FP0100").ToString();
                title101 = GetGlobalResourceObject("FormReport", "FP0101").ToString();
                title102 = GetGlobalResourceObject("FormReport", "FP0102").ToString();
                title1004 = GetGlobalResourceObject("FormReport", "FPTool0004").ToString();

                txtFunc.Text = title98;
                txtFuncFormat.Text = title99;
                txtDes.Text = title100;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 得到函数类型
        /// </summary>
        public void GetFuncTypeList()
        {
            // Empty XML returns before clearing, so the list keeps any items it already had.
            if (string.IsNullOrEmpty(FuncTypeXML))
            {
                return;
            }
            //清空
            funcTypeList.Items.Clear();
            // Non-empty XML yields a DataSet, empty if parsing failed, so only a missing
            // formulaType table needs a check.
            DataSet set = CXmlToDataSet(FuncTypeXML);
            DataTable dt = set.Tables["formulaType"];
            if (dt == null)
            {
                return;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each formulaType row becomes one item with name as text and id as value; the
                // table must have name, id and select columns.
                ListItem item = new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["id"].ToString());
                funcTypeList.Items.Add(item);
                // A non-empty select value marks the item; a DBNull cell gives an empty string and
                // is left unselected.
                if (dt.Rows[i]["select"] != null && !string.IsNullOrEmpty(dt.Rows[i]["select"].ToString()))
                {
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// 得到函数定义
        /// </summary>
        public void GetFuncDefinitionList()
        {
            // Fills the definition list from the formula table, copies the details of selected
            // rows into the lbl fields and rebuilds funcListJson.
            if (string.IsNullOrEmpty(FuncDefinitionXML))
            {
                return;
            }
            //清空
            funcDefinitionList.Items.Clear();
            DataSet formulaSet = CXmlToDataSet(FuncDefinitionXML);
            // No table at all, from empty or unparsable XML, returns after clearing and leaves
            // funcListJson as it was.
            if (formulaSet.Tables.Count == 0)
            {
                return;
            }
            // Any parsed set is expected to hold a formula table with title, name, id, select,
            // referenceurl, func, format, description and Example columns.
            DataTable dt = formulaSet.Tables["formula"];
            string item = string.Empty;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Display text matches what the client script builds; for example, title Sum and
                // name SUM give 'Sum[SUM]'.
                item = dt.Rows[i]["title"] + "[" + dt.Rows[i]["name"] + "]";
                ListItem itemList = new ListItem(item, dt.Rows[i]["id"].ToString());
                funcDefinitionList.Items.Add(itemList);
                // Each row with a non-empty select is selected and its details copied, so when
                // several rows qualify the last one's details remain.
                if (dt.Rows[i]["select"] != null && !string.IsNullOrEmpty(dt.Rows[i]["select"].ToString()))
                {
                    if (dt.Rows[i]["referenceurl"] != null)
                    {
                        string.IsNullOrEmpty(dt.Rows[i]["referenceurl"].ToString());
                    }
                    itemList.Selected = true;
                    lblFunc = dt.Rows[i]["func"].ToString();
                    lblFuncFormat = dt.Rows[i]["format"].ToString();
                    lblDes = dt.Rows[i]["description"].ToString();
                    lblExample = dt.Rows[i]["Example"].ToString();
                }
            }
            // Parses the same XML a second time to build the JSON the client uses for detail
            // lookups.
            funcListJson = XmlToJson(FuncDefinitionXML);
        }

        /// <summary>
        ///  函数类型XML
        /// </summary>
        public string FuncTypeXML { get { return _funcTypeXML; } set { _funcTypeXML = value; } }

        /// <summary>
        /// 函数定义XML
        /// </summary>
        public string FuncDefinitionXML { get { return _funcDefinitionXML; } set { _funcDefinitionXML = value; } }

        /// <summary>
        /// 是否显示函数分类
        /// </summary>
        public bool CanFuncTypeVisible { get { return _visible; } set { _visible = value; } }

        /// <summary>
        /// Parses XML into a DataSet, letting ReadXml infer tables from repeated elements, so
        /// &lt;formula&gt; elements become table formula. Returns null for null or empty input and
        /// an empty DataSet when reading fails.
        /// </summary>
        public DataSet CXmlToDataSet(string xmlStr)
        {
            if (!string.IsNullOrEmpty(xmlStr))
            {
                StringReader StrReader = null;
                XmlTextReader Xmlreader = null;
                try
                {
                    DataSet ds = new DataSet();
                    StrReader = new StringReader(xmlStr);
                    Xmlreader = new XmlTextReader(StrReader);
                    // Prohibit makes any DOCTYPE throw, which the catch turns into an empty
                    // DataSet.
                    Xmlreader.DtdProcessing = DtdProcessing.Prohibit;
                    ds.ReadXml(Xmlreader);
                    return ds;
                }
                catch (Exception)
                {
                    return new DataSet();
                }
                finally
                {
                    // Runs on both the return path and the failure path; StrReader is always set
                    // whenever Xmlreader is.
                    if (Xmlreader != null)
                    {
                        Xmlreader.Close();
                        StrReader.Close();
                        StrReader.Dispose();
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///XML转JSON
        /// </summary>
        /// <param name="funcXml"></param>
        /// <returns></returns>
        public string XmlToJson(string funcXml)
        {
            string funcJson = null;
            if (string.IsNullOrEmpty(funcXml))
            {
                return funcJson;
            }
            DataSet formulaSet = CXmlToDataSet(funcXml);
            DataTable dt = formulaSet.Tables["formula"];
            funcJson = DtToJSON(dt);
            return funcJson;
        }

        /// <summary>
        ///Datatable转化为JSON
        /// </summary>
        /// <param name="dt">表名</param>
        /// <returns></returns>
        public string DtToJSON(DataTable dt)
        {
            string val = string.Empty;
            if (dt == null)
            {
                return string.Empty;
            }

            //以“{”开始
            System.Text.StringBuilder jsonBuilder = new System.Text.StringBuilder();
            jsonBuilder.Append("{\"");
            jsonBuilder.Append(dt.TableName.ToString());
            jsonBuilder.Append("\":[");
            // Every value is followed by a comma; the inner Remove drops the last one in each row,
            // and the outer Remove drops the comma after the last row.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jsonBuilder.Append("{");
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    jsonBuilder.Append("\"");
                    jsonBuilder.Append(dt.Columns[j].ColumnName);
                    jsonBuilder.Append("\":\"");

                    val = dt.Rows[i][j].ToString();
                    // HtmlEncode turns markup characters and quotes into entities, which the
                    // client's htmlDecode and HtmlDecode calls read back. JavaScriptStringEncode
                    // then escapes backslashes and control characters so a value cannot end its
                    // JSON string early.
                    val = HttpUtility.JavaScriptStringEncode(Server.HtmlEncode(val));
                    jsonBuilder.Append(val);

                    jsonBuilder.Append("\",");
                }
                //移除{字符数组最后一个元素(一个小括号)
                jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
                jsonBuilder.Append("},");
            }
            //移除[字符数组最后一个元素(一个小括号)
            jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
            //"}"结束
            jsonBuilder.Append("]");
            jsonBuilder.Append("}");
            return jsonBuilder.ToString();
        }
        /// <summary>
        /// 获取当前公式文本域id
        /// </summary>
        public string CurrentFormulaTextId
        {
            // Client id of the textarea, for host script that needs to reach the formula box.
            get
            {
                return formulaBox.ClientID;
            }
        }


        /// <summary>
        /// 公式文本
        /// </summary>
        public string FormulaText
        {
            // Value posted by the textarea on postback; setting it fills the box on the next
            // render.
            get
            {
                return formulaBox.Value;
            }
            set
            {
                formulaBox.Value = value;
            }
        }
    }
}
