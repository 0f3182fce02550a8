/*
 * Serves a formula-picking dialog for report formulas, made of a search combo box, a lazily loaded
 * category tree, a hidden formula list with detail cells, a formula text area with operator
 * buttons, and a verify button. Control_PreLoad registers and styles the child controls. Page_Load
 * configures the search combo from the shared drop-down cache and fills in the localised captions.
 * RenderControl writes the page script and markup by hand, with the child client ids and
 * funcListJson embedded as text. The tree reaches the server through the AjaxPro methods
 * LoadTreeNodes and GetFormula, while category, search and verify requests go through
 * RaiseCallbackEvent and GetCallbackResult, which share the eventType and queryString fields and
 * pass the actual work to handlers the host page attaches.
 */
using System;
using System.Web;
using System.Text;
using System.Data;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using AjaxPro;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.TUFO.FormReport.Interface;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebController;
using DataCache = Ufida.T.EAP.DataStruct.DataCache.DataCache;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control
{
    /// <summary>
    /// The AjaxNamespace name is the client-side prefix for the server methods. Page script calls
    /// TFGuide.LoadTreeNodes and TFGuide.GetFormula, so renaming it breaks those calls.
    /// </summary>
    [AjaxNamespace("TFGuide")]
    public class TFGuide : PageAscx
    {
        /// <summary>
        /// Starting text of the table cell with id lblFunc. GetFuncDefinitionList copies the "func"
        /// column of the row marked select into it, and RenderControl writes it into the markup
        /// unchanged. The client script later replaces the cell text whenever another formula is
        /// shown.
        /// </summary>
        protected string lblFunc = string.Empty;
        /// <summary>
        /// Starting text of the lblFuncFormat cell. It is taken from the "format" column of the
        /// selected row and written into the markup by RenderControl.
        /// </summary>
        protected string lblFuncFormat = string.Empty;
        /// <summary>
        /// Starting text of the lblDes cell. It is taken from the "description" column of the
        /// selected row.
        /// </summary>
        protected string lblDes = string.Empty;
        protected string lblHelp = string.Empty;
        /// <summary>
        /// Starting text of the list item with id Example inside the example fieldset. It is taken
        /// from the "Example" column of the selected row.
        /// </summary>
        protected string lblExample = string.Empty;
        /// <summary>
        /// Caption written with a trailing colon in front of the search combo box. It stays empty
        /// when the resource lookups in Page_Load throw.
        /// </summary>
        protected string title97 = string.Empty;
        /// <summary>
        /// Value of the hidden button that also calls CallBack(). The lookup for this caption runs
        /// last, so a failure in any earlier lookup leaves it empty.
        /// </summary>
        protected string title1004 = string.Empty;
        /// <summary>
        /// title98, title99 and title100 are copied into the three caption labels txtFunc,
        /// txtFuncFormat and txtDes in Page_Load. They are not written into the markup directly.
        /// </summary>
        protected string title98 = string.Empty;
        protected string title99 = string.Empty;
        protected string title100 = string.Empty;
        protected string title101 = string.Empty;
        /// <summary>
        /// Caption of the verify button rendered beside OK and Cancel. Clicking that button runs
        /// the client function Call().
        /// </summary>
        protected string title102 = string.Empty;
        protected string visibleSet = string.Empty;
        /// <summary>
        /// JSON text of the current formula list. RenderControl embeds it as the script variable
        /// funcJson through JavaScriptStringEncode, which turns a null value into an empty string.
        /// With an empty funcJson, getFuncList returns null and Show returns before it touches any
        /// label.
        /// </summary>
        protected string funcListJson;
        /// <summary>
        /// Assigned from Page.ClientScript at the start of each Page_Load.
        /// </summary>
        protected ClientScriptManager ClientScript;
        /// <summary>
        /// Written into the hidden input __DefalutSelFormula. The tree's loadComplete reads it and
        /// looks the node up with FindNodeByValue, which compares whole node values
        /// case-insensitively. A category matches by its type id, but a formula node only matches
        /// when the value is given in its full "FormulaId#TypeID#" form. When the value is empty, a
        /// fixed node value in the script is used instead.
        /// </summary>
        protected string __DefalutSelFormula = string.Empty; //默认选择的函数
        protected string _NodeList = string.Empty;
        /// <summary>
        /// Registers the child controls with the base page and sets their client attributes. This
        /// has to run before Page_Load, because Page_Load configures the same controls and
        /// RenderControl later writes them out.
        /// </summary>
        protected override void Control_PreLoad()
        {
            // The child controls are created in their field initialisers and not in markup, so
            // each one is passed to base.AddControls here before it is rendered.
            base.AddControls(this.txtInputOrSelectCode);
            base.AddControls(this.rcbAccountList);
            //异步更新rcbAccountList时会用到clientid（异步方法id存在问题）
            if (rcbAccountList != null)
            {
                // The drop-down grid is refreshed by asynchronous calls that look it up by client
                // id. AutoID keeps that id in the form those calls expect.
                rcbAccountList.ClientIDMode = Lanmeria.EAP.TSystem.Web.UI.ClientIDMode.AutoID;
            }
            //覆盖下拉框式样
            this.funcDefinitionList.AddStyle("display:none;");
            // funcDefinitionList is hidden twice: once by its own display:none style and again by
            // the hidden span it is rendered in. The page script still clears, refills and reads
            // its selected option by client id.
            base.AddControls(this.funcDefinitionList);
            // The text area gets the inputFormula CSS class, and a double-click gives it focus
            // again.
            formulaBox.Attributes["class"]= "inputFormula";
            formulaBox.Attributes["ondblclick"] = "this.focus();";
            // On blur the text is trimmed first, and then validate runs on the trimmed value.
            // validate only warns when the text is over 10000 characters.
            formulaBox.Attributes["onblur"] = "this.value=new $T.Util().Trim(this.value);validate(this.value)";
            // The explicit style sets the visible size of the text area, whatever its Rows value
            // is.
            formulaBox.AddStyle("height: 140px;width: 444px");
            base.AddControls(this.formulaBox);
            // The three caption labels use a fixed 12px font so they line up with the detail cells
            // beside them.
            this.txtFunc.Font.Size = new FontUnit("12px");
            base.AddControls(this.txtFunc);
            this.txtFuncFormat.Font.Size = new FontUnit("12px");
            base.AddControls(this.txtFuncFormat);
            this.txtDes.Font.Size = new FontUnit("12px");
            base.AddControls(this.txtDes);
        }
        /// <summary>
        /// Public entry point so a host page can run the pre-load setup when it builds this control
        /// itself.
        /// </summary>
        public void NewPreLoad()
        {
            // Calls the same setup the base page calls. If it is called as well as the normal
            // pre-load step, the controls are passed to AddControls a second time.
            this.Control_PreLoad();
        }
        /// <summary>
        /// Only forwards to the base implementation. No extra work is done on load complete.
        /// </summary>
        protected override void Control_LoadComplete(PageLoadContext context)
        {
            base.Control_LoadComplete(context);
        }
        /// <summary>
        /// Raised for "Search" callbacks with the query text. It must return an array with at least
        /// two elements, and element 1 must be formula XML in the same form CreateXml builds, which
        /// is a formulas root with one formula element per formula.
        /// </summary>
        public event Formula_FuncSearchEventHandler_New funcSearchEventHandler;
        /// <summary>
        /// Raised for "Verify" callbacks with the whole formula text. It must return a non-null
        /// string. An empty string means the formula passed, and any other text is shown to the
        /// user as the error.
        /// </summary>
        public event Formula_VerifyFormulaEventHandler_New verifyFormulaEventHandler;
        /// <summary>
        /// Raised for "FuncType" callbacks with a category id. The returned formula XML goes
        /// through XmlToJson, so a null or empty return gives a null reply.
        /// </summary>
        public event Formula_ClickFuncTypeEventHandler_New clickFuncTypeEventHandler;
        /// <summary>
        /// Runs on every request. It wires the hidden list's client events, switches off caching,
        /// configures the search combo from the shared drop-down cache, fills the captions, and
        /// registers the AjaxPro methods.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // 客户端脚本管理器
            ClientScript = this.Page.ClientScript;
            // Show treats 'click' as display only. 'dbclick' also inserts the formula or operator
            // into the formula box.
            this.funcDefinitionList.Attributes["onchange"] = "Show(this,'click')";
            // In Show, a double-click with an empty box writes the formula format, or the operator
            // itself for + - * /. If the box ends with + - * / or (, the format is appended but an
            // operator is not. Otherwise only an operator is appended. For example, the box "A+"
            // plus SUM gives "A+" followed by the SUM format, "A" plus SUM stays "A", and "A" plus
            // '+' gives "A+".
            this.funcDefinitionList.Attributes["ondblclick"] = "Show(this,'dbclick')";
            // Caching is switched off before anything else is set up, so every request gets fresh
            // output.
            this.InitForm();
            // RefDataSource and RefObject name the reference object the drop-down lists. RefObject
            // also forms the cache key below, so changing it changes which column, match-mode and
            // sort settings are found.
            this.txtInputOrSelectCode.RefDataSource = "RefReportFormulaOtherDTO";
            // The drop-down button is shown and the separate reference-dialog button is hidden.
            // Picking happens through typing or the drop-down grid.
            this.txtInputOrSelectCode.ShowComboButton = true;
            this.txtInputOrSelectCode.ShowRefButton = false;
            this.txtInputOrSelectCode.RenderInitScript = true;
            this.txtInputOrSelectCode.RefObject = "ReportFormulaOtherDTO";
            // AllowAdd is off, so the combo only accepts existing entries and does not offer to
            // create new ones.
            this.txtInputOrSelectCode.AllowAdd = false;
            // AutoLoadData and RenderInitScript let the combo load its data and emit its own
            // start-up script when it renders.
            this.txtInputOrSelectCode.AutoLoadData = true;
            this.txtInputOrSelectCode.AddExtendAttribute("fieldType", "DTO");
            // Names the drop-down panel the combo box opens. The value has to match the client id
            // that rcbAccountList renders with.
            this.txtInputOrSelectCode.DropDownPanelID = "Guider_rcbAccountList";
            // DropDownList style makes the combo a pick list rather than free text.
            this.txtInputOrSelectCode.DropDownStyle = EnumDropDownStyle.DropDownList;
            // 425 matches the 425px width given to the combo in its field initialiser, so the grid
            // lines up with the box.
            this.txtInputOrSelectCode.AddExtendAttribute("RefDropDownGridWidth", "425");
            // Typed text is matched against both the formula name and the formula title.
            this.txtInputOrSelectCode.AddExtendAttribute("RefSearchField", "FormulaName,FormulaTitle");
            // Cache key for the column settings, always lower case. For example, RefObject
            // "ReportFormulaOtherDTO" gives "dropdowngrid_reportformulaotherdto".
            string dropDownGridCodeName = ("DropDownGrid_" + this.txtInputOrSelectCode.RefObject).ToLower();
            // The column caches are filled here, so the three cache lookups below must come after
            // this call.
            VoucherHelper.InitDropDownGridColumns();
            // The three dictionaries come from the shared DataCache and not from the request. They
            // are all looked up with the same lower-cased key built above.
            Dictionary<string, string> dropDownColumns = null;
            Dictionary<string, string> dropDownMatchMode = null;
            dropDownColumns = DataCache.DropDownColumnSetCache.RefDropDownColumns;
            dropDownMatchMode = DataCache.DropDownColumnSetCache.RefDropDownMatchModes;
            // When no column set is cached under the key, RefDropDownFields keeps its earlier
            // value, and the name list below is built from that value.
            if (dropDownColumns.ContainsKey(dropDownGridCodeName))
            {
                this.txtInputOrSelectCode.RefDropDownFields = dropDownColumns[dropDownGridCodeName];
            }
            // A match mode of "2" is never passed to the client. Every other cached mode is sent
            // as the dropDownGridMatchMode attribute.
            if (dropDownMatchMode.ContainsKey(dropDownGridCodeName) && dropDownMatchMode[dropDownGridCodeName] != "2")
            {
                // The cached mode is sent as text exactly as stored. Only the value "2" is
                // filtered out.
                this.txtInputOrSelectCode.AddExtendAttribute("dropDownGridMatchMode", dropDownMatchMode[dropDownGridCodeName]);
            }
            // RefDropDownFields is a comma list of "field:setting" entries. Only the field names
            // are kept, each followed by a comma.
            string dropDownFields = this.txtInputOrSelectCode.RefDropDownFields;
            // Starts empty. If RefDropDownFields is null or empty, the grid receives this empty
            // string unchanged.
            string refDropDownFieldString = string.Empty;
            if (!string.IsNullOrEmpty(dropDownFields))
            {
                // A name is skipped when ",name," is already in the string. For example,
                // "A:80,B:60,B:40" gives "A,B,".
                string[] dropDownFieldArr = dropDownFields.Split(',');
                foreach (string fieldItem in dropDownFieldArr)
                {
                    // Keeps the text before the first colon. An entry that has no colon is kept
                    // whole.
                    string item = fieldItem.Split(':')[0] + ",";
                    if (refDropDownFieldString.IndexOf("," + item) < 0)
                    {
                        refDropDownFieldString = refDropDownFieldString + item;
                    }
                }
            }

            // The grid gets the name-only list. If no column settings are cached, it gets an empty
            // string.
            this.rcbAccountList.AllRefDropDownFields = refDropDownFieldString;

            // Sort settings use the same lower-cased key, so all three caches must be filled under
            // the same naming.
            Dictionary<string, string> refSortFields = DataCache.DropDownColumnSetCache.RefSortFields;
            if (refSortFields.ContainsKey(dropDownGridCodeName))
            {
                // Sent only when a sort field is cached. Otherwise the combo gets no RefSortField
                // attribute.
                this.txtInputOrSelectCode.AddExtendAttribute("RefSortField", refSortFields[dropDownGridCodeName]);
            }
            // If any resource lookup throws, the titles keep their empty defaults and the labels
            // keep their built-in Chinese captions. Rendering goes ahead either way.
            try
            {
                #region "Revision by Deal For international Not Used Resource" //UIP  Country: zh-CN  FileName: TFGuide.ascx.cs  
                // GetGlobalResourceObject returns null for a missing key, so ToString throws here
                // and the catch below takes over.
                title97 = GetGlobalResourceObject("FormReport", "FP0097").ToString();
                title98 = GetGlobalResourceObject("FormReport", "FP0098").ToString();
                title99 = GetGlobalResourceObject("FormReport", "FP0099").ToString();
                title100 = GetGlobalResourceObject("FormReport", "FP0100").ToString();
                title101 = GetGlobalResourceObject("FormReport", "FP0101").ToString();
                title102 = GetGlobalResourceObject("FormReport", "FP0102").ToString();
                // The lookups run in order. If one key is missing, the titles before it keep their
                // values and this one and the ones after it stay empty.
                title1004 = GetGlobalResourceObject("FormReport","FPTool0004").ToString();
                // Each label caption is replaced only when its resource was found.
                this.txtFunc.Text = title98;
                // These three assignments are reached only when all seven lookups above succeed.
                // One failed lookup leaves all three labels on their initial captions.
                this.txtFuncFormat.Text = title99;
                this.txtDes.Text = title100;
                #endregion
            }
            catch (Exception)
            {
            }
            // The type has to be registered for AjaxPro on every load, or the client proxies used
            // by the tree script are not emitted.
            this.InitAjax();
        }
        /// <summary>
        /// Sets an expiry in the past plus no-cache, so the browser reloads the dialog each time it
        /// opens.
        /// </summary>
        protected void InitForm()
        {
            // Expires = -1 together with ExpiresAbsolute one second in the past make the response
            // count as already expired when the browser gets it.
            base.Response.Expires = -1;
            base.Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
            //页面不缓存
            base.Response.CacheControl = "no-cache";
        }
        /// <summary>
        /// A registration failure goes to the shared exception handler for the page. It is not
        /// rethrown.
        /// </summary>
        protected void InitAjax()
        {
            // Called at the end of Page_Load, after the controls are configured.
            try
            {
                // This class is passed, so its [AjaxMethod] members LoadTreeNodes and GetFormula
                // are the ones the page script reaches as TFGuide.LoadTreeNodes and
                // TFGuide.GetFormula.
                Utility_RWS.RegisterTypeForAjax(typeof(TFGuide));
            }
            catch (Exception ex)
            {
                 // The factory picks a handler for the exception and lets it act on the page.
                 // Page_Load then returns normally.
                 Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }
        /// <summary>
        /// Reads the "formulaType" table from FuncTypeXML. Rows with a non-empty "select" value are
        /// marked selected. The items built here are not added to any control.
        /// </summary>
        public void GetFuncTypeList()
        {
            // With no XML there is nothing to parse, so the method returns before CXmlToDataSet is
            // called.
            if (string.IsNullOrEmpty(this.FuncTypeXML))
            {
                // Returns without building any items when FuncTypeXML is null or empty.
                return;
            }
            // ReadXml names tables after the repeated element, so FuncTypeXML must contain
            // formulaType elements. Those elements must carry id and name attributes, and at least
            // one must carry select, so that those columns exist.
            DataTable dtFuncType = this.CXmlToDataSet(this.FuncTypeXML).Tables["formulaType"];
            for (int i = 0; i < dtFuncType.Rows.Count; i++)
            {
                // The category name is the item text and the category id is the item value.
                var item = new ListItem(dtFuncType.Rows[i]["name"].ToString(), dtFuncType.Rows[i]["id"].ToString());
                // A formulaType element without a select attribute gives DBNull in that column.
                // DBNull's ToString is empty, so the IsNullOrEmpty test is what leaves such rows
                // unselected.
                if (dtFuncType.Rows[i]["select"] != null && !string.IsNullOrEmpty(dtFuncType.Rows[i]["select"].ToString()))
                {
                    item.Selected = true;
                }
            }
        }
        /// <summary>
        /// Fills the hidden formula list from FuncDefinitionXML. It also fills the server-rendered
        /// purpose, format, description and example from the row marked "select".
        /// </summary>
        public void GetFuncDefinitionList()
        {
            // With no XML, both the list items and the label fields keep whatever they held
            // before.
            if (string.IsNullOrEmpty(this.FuncDefinitionXML))
            {
                return;
            }
            // The list is cleared only when XML is present. An empty FuncDefinitionXML leaves the
            // previous items in place.
            this.funcDefinitionList.Items.Clear();
            // A non-empty string never gives null here. It gives either the parsed data or an
            // empty DataSet.
            DataSet funcDefinition = this.CXmlToDataSet(this.FuncDefinitionXML);
            // CXmlToDataSet returns an empty DataSet for XML it cannot parse. In that case the
            // list is left empty and funcListJson is not set.
            if (funcDefinition.Tables.Count == 0)
            {
                return;
            }
            // The formula elements must carry title, name, id, select, referenceurl, func, format,
            // description and Example attributes (at least one element each), because the loop
            // reads each of those columns by name.
            DataTable dTFuncDefinition = funcDefinition.Tables["formula"];
            // Rows follow the order of the formula elements in the XML, so the list keeps that
            // order.
            for (int i = 0; i < dTFuncDefinition.Rows.Count; i++)
            {
                // The item text is "title[name]" and the value is the formula id. The client
                // script builds its options in the same format.
                ListItem listItem = new ListItem(dTFuncDefinition.Rows[i]["title"].ToString() + "[" + dTFuncDefinition.Rows[i]["name"] + "]", dTFuncDefinition.Rows[i]["id"].ToString());
                // The item is added before the select check, so even the selected formula appears
                // at its own position in the list.
                this.funcDefinitionList.Items.Add(listItem);
                // CreateXml writes select='1' only on the first formula, so that formula is the
                // one selected and shown.
                if (dTFuncDefinition.Rows[i]["select"] != null && !string.IsNullOrEmpty(dTFuncDefinition.Rows[i]["select"].ToString()))
                {
                    // This check has no effect on the list or on the labels.
                    if (dTFuncDefinition.Rows[i]["referenceurl"] != null)
                    {
                        string.IsNullOrEmpty(dTFuncDefinition.Rows[i]["referenceurl"].ToString());
                    }
                    // If more than one row carries select, each one is marked Selected, and the
                    // label fields end up holding the values of the last marked row.
                    listItem.Selected = true;
                    this.lblFunc = dTFuncDefinition.Rows[i]["func"].ToString();
                    this.lblFuncFormat = dTFuncDefinition.Rows[i]["format"].ToString();
                    this.lblDes = dTFuncDefinition.Rows[i]["description"].ToString();
                    this.lblExample = dTFuncDefinition.Rows[i]["Example"].ToString();
                }
            }
            // The same XML is turned into JSON for the client script, where it is embedded as
            // funcJson and looked up by formula id in Show.
            this.funcListJson = this.XmlToJson(this.FuncDefinitionXML);
        }
        /// <summary>
        /// Null input gives null. XML that fails to parse gives an empty DataSet. Callers that
        /// index Tables must allow for both.
        /// </summary>
        public DataSet CXmlToDataSet(string xmlStr)
        {
            // Null and the empty string both skip parsing and give null.
            if (!string.IsNullOrEmpty(xmlStr))
            {
                // Both readers are declared outside the try block so that the finally block can
                // close them.
                StringReader stringReader = null;
                XmlTextReader xmlReader = null;
                try
                {
                    DataSet result = new DataSet();
                    stringReader = new StringReader(xmlStr);
                    xmlReader = new XmlTextReader(stringReader);
                    // A null resolver stops the reader from fetching external DTDs or entities
                    // named in the XML.
                    xmlReader.XmlResolver = null;
                    // ReadXml infers the schema from the text. Each repeated element becomes a
                    // table named after it, and its attributes become string columns. For example,
                    // "<formulas><formula id='1' name='SUM'/></formulas>" gives a table named
                    // formula with the columns id and name.
                    result.ReadXml(xmlReader);
                    return result;
                }
                catch (Exception)
                {
                    // The parse error is dropped. Callers see the same empty DataSet they would
                    // get from XML with no elements.
                    return new DataSet();
                }
                finally
                {
                    // Both readers are closed only when the XmlTextReader was created. A
                    // StringReader created alone is left to the garbage collector.
                    if (xmlReader != null)
                    {
                        // The XmlTextReader is closed first, then the StringReader under it.
                        xmlReader.Close();
                        stringReader.Close();
                        stringReader.Dispose();
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null for empty input. Returns an empty string when there is no "formula" table,
        /// because DtToJSON handles a null table.
        /// </summary>
        public string XmlToJson(string funcXml)
        {
            string json = null;
            if (string.IsNullOrEmpty(funcXml))
            {
                return json;
            }
            // funcXml is non-empty here, so the result is either parsed data or an empty DataSet,
            // never null.
            DataSet dsXml = this.CXmlToDataSet(funcXml);
            // A DataSet without a formula table gives null, and DtToJSON turns that into an empty
            // string.
            DataTable dtXml = dsXml.Tables["formula"];
            json = this.DtToJSON(dtXml);
            return json;
        }
        /// <summary>
        /// Builds {"tableName":[{"col":"value",...},...]} with every value as a string. For
        /// example, one row with id 1 and name SUM gives {"formula":[{"id":"1","name":"SUM"}]}.
        /// </summary>
        public string DtToJSON(DataTable dt)
        {
            // Holds one cell value at a time and is overwritten for each column.
            string dtString = string.Empty;
            if (dt == null)
            {
                return string.Empty;
            }
            StringBuilder jsonBuilder = new StringBuilder();
            // The table name is written as it stands, so it has to be a plain identifier such as
            // "formula" for the result to read as JSON.
            jsonBuilder.Append("{\"");
            jsonBuilder.Append(dt.TableName.ToString());
            jsonBuilder.Append("\":[");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jsonBuilder.Append("{");
                // Columns are written in table order, which follows the order in which ReadXml
                // first met each attribute.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    jsonBuilder.Append("\"");
                    jsonBuilder.Append(dt.Columns[j].ColumnName);
                    jsonBuilder.Append("\":\"");
                    // A missing attribute is DBNull, whose ToString gives an empty string, so the
                    // client sees "" for it and never undefined.
                    dtString = dt.Rows[i][j].ToString();
                    // Values are HTML-encoded, so a double quote becomes &quot; and does not end
                    // the JSON string. The client decodes with htmlDecode before it shows the
                    // value.
                    dtString = HttpUtility.JavaScriptStringEncode(this.Server.HtmlEncode(dtString));
                    jsonBuilder.Append(dtString);
                    // Each value is closed with a quote and a comma. The comma after the last
                    // value is removed after the column loop.
                    jsonBuilder.Append("\",");
                }
                // Drops the comma after the last column of the row.
                jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
                jsonBuilder.Append("},");
            }
            // Drops the comma after the last row.
            jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
            jsonBuilder.Append("]");
            jsonBuilder.Append("}");
            // The client parses the result with eval and reads obj.formula, so the table has to be
            // named formula for the script to find its rows.
            return jsonBuilder.ToString();
        }

        /// <summary>
        /// Returns one level of the formula tree. "root" asks for the top categories, and any other
        /// value asks for the children of that type id.
        /// </summary>
        [AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string value, string data, string subSys)
        {
            ///提升bs中间层性能
            ///由于bs走webservice获取formulaType，与CFO_RWS中间层处理不同，导致每次bs无法获取DataCache导致调用webservice获取formulaType
            ///修改后直接通过服务获取，前台JS缓存
            
            ServiceFactory.getService();
            // Both services come from ServiceFactory. The formula-type service supplies categories
            // and the formula service supplies every formula, and both are merged below into one
            // flat list of type DTOs.
            IReportFormulaType reportFormulaType = ServiceFactory.getService() as IReportFormulaType;
            IReportFormula reportFormula = ServiceFactory.getService() as IReportFormula;
            // An empty data string with a non-empty subSys makes the list from the service. In
            // every other case the list stays empty and no nodes are returned.
            ReportSubSysDTO reportSubSys = default(ReportSubSysDTO);
            // The flat list holds categories and formula leaves side by side. IsEndNode tells them
            // apart: 0 for categories and 1 for leaves.
            List<ReportFormulaTypeDTO> listFormulaType = new List<ReportFormulaTypeDTO>();
            if (data == null)
            {
                // A null data string is handled like an empty one, so it also takes the branch
                // that builds the list.
                data = string.Empty;
            }
            // subSys must not be null here, because Length is read after only data was
            // null-checked.
            if (data.Length == 0 && subSys.Length > 0)
            {
                // Holds the trimmed ids of this subsystem's categories. Formulas are kept only
                // when their type is in this list.
                List<string> formulaTypeIds = new List<string>();
                try
                {
                    // Enum.Parse is case-sensitive. A name it does not recognise falls back to
                    // FormReport; the tree script passes 'GL'.
                    reportSubSys = (ReportSubSysDTO)Enum.Parse(typeof(ReportSubSysDTO), subSys);
                }
                catch (Exception)
                {
                    // The fallback keeps the tree working for an unknown subsystem name instead of
                    // ending the request with an error.
                    reportSubSys = ReportSubSysDTO.FormReport;
                }
                // The categories returned here stay in the list as category nodes. Formula leaves
                // are appended after them.
                listFormulaType = reportFormulaType.GetRefFormulaType(reportSubSys);
                foreach (ReportFormulaTypeDTO type in listFormulaType)
                {
                    // Type ids are trimmed here. Below, formula TypeIDs are lower-cased and
                    // trimmed, so a type id that has upper-case letters never matches.
                    formulaTypeIds.Add(type.TypeID.ToString().Trim());
                }
                // Each call fetches the full formula list. Formulas whose type is not one of this
                // subsystem's categories are dropped.
                foreach (ReportFormulaDTO item in reportFormula.GetRefFormulas())
                {
                    // For example, a category with TypeID "abc" and a formula with TypeID " ABC "
                    // match, because the formula side becomes "abc".
                    if (formulaTypeIds.Contains(item.TypeID.ToLower().Trim()))
                    {
                        // A type DTO is reused for the leaf, so categories and formulas can sit in
                        // one list and go through the same level filter below.
                        ReportFormulaTypeDTO itemType = new ReportFormulaTypeDTO();
                        // Formula leaves get the value "FormulaId#TypeID#". The client splits on
                        // '#' and uses element 0 as the formula id for GetFormula and for the
                        // search.
                        itemType.TypeID = item.FormulaId + "#" + item.TypeID +"#";
                        // The parent is the formula's TypeID, so these leaves come back when the
                        // client expands that category.
                        itemType.IdParent = item.TypeID;
                        // For example, FormulaTitle "Sum" and FormulaName "SUM" give the node text
                        // "Sum(SUM)".
                        itemType.TypeName = item.FormulaTitle + "(" + item.FormulaName + ")";
                        // IsEndNode = 1 keeps formula leaves out of the root level, which takes
                        // only IsEndNode == 0.
                        itemType.IsEndNode = 1;
                        // Leaves are appended after every category, so at any level the categories
                        // are listed before the formulas.
                        listFormulaType.Add(itemType);
                    }
                }
            }

            // Nodes for the requested level only. Deeper levels are fetched by later calls when
            // the client expands a node.
            List<TreeNodeInfo> nodeList = new List<TreeNodeInfo>();
            TreeNodeInfo node = null;

            // The tree sends "root" for its first request. Here that is turned into an empty value
            // so the top-level branch runs.
            if (value == "root")
            {
                value = string.Empty;
            }

            // Every call rebuilds the whole category and formula list from the services and then
            // keeps one level of it.
            foreach (ReportFormulaTypeDTO item in listFormulaType)
            {
                if (value == string.Empty)
                {
                    // Top level means a category with TypeLevel 0 or 1.
                    if (item.IsEndNode == 0 && item.TypeLevel <= 1)
                    {
                        node = new TreeNodeInfo();
                        node.Text = item.TypeName;
                        // For a category the value is its type id. For a formula it is
                        // "FormulaId#TypeID#", which the client splits before it calls GetFormula
                        // or LoadTreeNodes again.
                        node.Value = item.TypeID;
                        // IsLeafNode asks the service for every formula type on each call. That
                        // makes one service call per returned node.
                        node.IsLeaf = this.IsLeafNode(item.TypeID);
                        // Nodes keep the order of the flat list.
                        nodeList.Add(node);
                    }
                }
                else
                {
                    // Children are matched to their parent by exact, case-sensitive comparison.
                    if (item.IdParent == value)
                    {
                        // This branch serves both sub-categories, whose IdParent comes from the
                        // service, and formula leaves, whose IdParent is the formula's untrimmed
                        // TypeID.
                        node = new TreeNodeInfo();
                        node.Text = item.TypeName;
                        node.Value = item.TypeID;
                        node.IsLeaf = this.IsLeafNode(item.TypeID);
                        nodeList.Add(node);
                    }
                }
            }
            // An empty list is a valid answer. The client then marks the expanded non-root node as
            // a leaf and adds the leaf CSS class to it.
            return nodeList;
        }
        /// <summary>
        /// Plain field bag returned by GetFormula. AjaxPro serialises the fields under these names,
        /// and ActiveClick reads them by the same names.
        /// </summary>
        public class Formula
        {

            /// <summary>
            /// Shown in the Example cell. When it is empty, ActiveClick shows the format there
            /// instead.
            /// </summary>
            public string Example = string.Empty;
            public string FormulaCode = string.Empty;
            public string FormulaDescription = string.Empty;
            /// <summary>
            /// Inserted into the formula box on double-click after htmlDecode and HtmlDecode have
            /// run on it.
            /// </summary>
            public string FormulaFormat = string.Empty;
            /// <summary>
            /// Shown by ActiveClick in the lblFunc cell.
            /// </summary>
            public string FormulaHelp = string.Empty;
            public string FormulaId = string.Empty;
            /// <summary>
            /// When it is one of + - * /, a double-click inserts this name as an operator instead
            /// of the format.
            /// </summary>
            public string FormulaName = string.Empty;
            public string FormulaTitle = string.Empty;
            /// <summary>
            /// Passed to SetRefBtnState, which enables or disables the reference button btnInput.
            /// </summary>
            public bool IsHasReference = false;
            /// <summary>
            /// SetRefBtnState builds the dialog address as this value plus "&amp;FormulaName=" plus
            /// the formula name.
            /// </summary>
            public string ReferenceUrl = string.Empty;
            public int ShowIndex;
            public string TypeID = string.Empty;
        }

        /// <summary>
        /// Loads a single formula for the tree's click and double-click handlers. The id is the
        /// part of the node value before '#'.
        /// </summary>
        [AjaxMethod]
        public Formula GetFormula(string formulaId)
        {
            // The service is fetched on every call. Nothing is cached on the control between
            // requests.
            IReportFormula reportFormula = ServiceFactory.getService() as IReportFormula;
            // The result is used without a null check, so an id the service does not know fails
            // here.
            ReportFormulaDTO reportFormulaDto = reportFormula.GetRefFormulaByID(formulaId);
            // Every field is copied one to one into the nested Formula type, which is the type
            // AjaxPro returns to the client.
            Formula formula = new Formula()
            {
                Example = reportFormulaDto.Example,
                FormulaCode = reportFormulaDto.FormulaCode,
                FormulaDescription = reportFormulaDto.FormulaDescription,
                FormulaFormat = reportFormulaDto.FormulaFormat,
                FormulaHelp = reportFormulaDto.FormulaHelp,
                FormulaId = reportFormulaDto.FormulaId,
                FormulaName = reportFormulaDto.FormulaName,
                FormulaTitle = reportFormulaDto.FormulaTitle,
                IsHasReference = reportFormulaDto.IsHasReference,
                ReferenceUrl = reportFormulaDto.ReferenceUrl,
                ShowIndex = reportFormulaDto.ShowIndex,
                TypeID = reportFormulaDto.TypeID
            };
            return formula;
        }
        /// <summary>
        /// Builds the &lt;formulas&gt; XML that GetFuncDefinitionList and XmlToJson read. The
        /// attribute names must match the column names those readers look up.
        /// </summary>
        private string CreateXml(List<ReportFormulaDTO> formulaList)
        {
            // Formulas are written in list order inside one formulas root element, which is the
            // layout GetFuncDefinitionList and XmlToJson expect.
            StringBuilder result = new StringBuilder();
            result.Append("<formulas>");
            // Text values are XML-escaped, so a ' or < in one still gives XML that CXmlToDataSet parses.
            string formula = "<formula id='$id$' name='$name$' code='$code$' title='$title$' func='$func$' format='$format$' description='$description$'  select='$sel$' referenceurl='$referenceurl$' Example='$Example$' ></formula>";
            string sFormula = string.Empty;
            // Counts the formulas already written. Only the value 0 leads to select='1'.
            int index = 0;
            foreach (ReportFormulaDTO item in formulaList)
            {
                // Each placeholder is replaced with a plain string Replace over the template for
                // the current formula.
                sFormula = formula.Replace("$id$", item.FormulaId);
                sFormula = sFormula.Replace("$name$", System.Security.SecurityElement.Escape(item.FormulaName));
                sFormula = sFormula.Replace("$code$", System.Security.SecurityElement.Escape(item.FormulaCode));
                sFormula = sFormula.Replace("$title$", System.Security.SecurityElement.Escape(item.FormulaTitle));
                sFormula = sFormula.Replace("$format$", System.Security.SecurityElement.Escape(item.FormulaFormat));
                sFormula = sFormula.Replace("$description$", System.Security.SecurityElement.Escape(item.FormulaDescription));
                // The $func$ placeholder is filled from FormulaHelp, so the "func" column holds
                // the help text and not the code.
                sFormula = sFormula.Replace("$func$", System.Security.SecurityElement.Escape(item.FormulaHelp));
                // The Example value is escaped like the other text values before it is placed in
                // its single-quoted attribute.
                sFormula = sFormula.Replace("$Example$", System.Security.SecurityElement.Escape(item.Example));
                // Only the first formula gets select='1'. All the others get an empty select.
                if (index == 0)
                {
                    sFormula = sFormula.Replace("$sel$", "1");
                }
                else
                {
                    sFormula = sFormula.Replace("$sel$", string.Empty);
                }
                // referenceurl is filled only when the formula has a reference page. The client
                // enables the reference button only when this value is non-empty.
                if (item.IsHasReference == true)
                {
                    // Show and SetRefBtnState build the dialog address from this value plus
                    // "&FormulaName=" and the formula name.
                    sFormula = sFormula.Replace("$referenceurl$", item.ReferenceUrl);
                }
                else
                {
                    sFormula = sFormula.Replace("$referenceurl$",string.Empty);
                }
                // Each formula element is appended as soon as its placeholders are filled.
                result.Append(sFormula);
                index++;
            }
            result.Append("</formulas>");
            // An empty list gives "<formulas></formulas>". Parsed, that has no formula table, so
            // XmlToJson returns an empty string for it.
            return result.ToString();
        }
        /// <summary>
        /// A node is a leaf when its id is not the id of any formula type. Category ids therefore
        /// report false, even for a category with no children. Formula ids of the form "id#type#"
        /// always report true.
        /// </summary>
        private bool IsLeafNode(string typeID)
        {
            // Starts as true. It turns false only when the id is found among the formula types.
            bool isLeafNode = true;
            IReportFormulaType reportFormulaType = ServiceFactory.getService() as IReportFormulaType;
            // All formula types are fetched on every call, not only the subsystem's, so a category
            // from another subsystem still counts as non-leaf.
            List<ReportFormulaTypeDTO> typeList = reportFormulaType.GetAllFormulaType();
            foreach (ReportFormulaTypeDTO type in typeList)
            {
                // The comparison ignores case, so "ABC" and "abc" count as the same type id.
                if (string.Compare(type.TypeID, typeID, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    isLeafNode = false;
                    break;
                }
            }
            return isLeafNode;
        }
        /// <summary>
        /// True only when typeId equals the TemplateID of a FormReport template. An empty id
        /// returns false without calling the service.
        /// </summary>
        private bool IsTemplateNode(string typeId)
        {
            // Starts as false, so an id with no matching template reports false.
            bool isFormulaNode = false;
            // Only the empty string returns early. Any other value, null included, is compared
            // against the template list.
            if (typeId == string.Empty)
            {
                return isFormulaNode;
            }
            ITemplateInterface templateInf = ServiceFactory.getService() as ITemplateInterface;
            // Templates are always read for the FormReport subsystem, whatever subsystem the tree
            // was built for.
            List<ReportTemplateBasicDTO> templateList = templateInf.GetTemplateBasicByTable(ReportSubSysDTO.FormReport);
            foreach (ReportTemplateBasicDTO t in templateList)
            {
                // An exact, case-sensitive comparison. The first match ends the loop.
                if (t.TemplateID == typeId)
                {
                    isFormulaNode = true;
                    break;
                }
            }
            return isFormulaNode;
        }
        /// <summary>
        /// Source XML for GetFuncTypeList. It has to be set before that method is called.
        /// </summary>
        public string FuncTypeXML
        {
            get
            {
                return this._funcTypeXML;
            }
            set
            {
                this._funcTypeXML = value;
            }
        }
        /// <summary>
        /// Source XML for GetFuncDefinitionList. It has to be set before that method and before
        /// rendering if the list and labels should show data.
        /// </summary>
        public string FuncDefinitionXML
        {
            get
            {
                return this._funcDefinitionXML;
            }
            set
            {
                this._funcDefinitionXML = value;
            }
        }
        /// <summary>
        /// Reads and writes _NodeList.
        /// </summary>
        public string GetNodeList
        {
            get
            {
                return _NodeList;
            }
            set
            {
                _NodeList = value;
            }
        }
        /// <summary>
        /// Client id of the formula text area. Host pages read or set the text through this id.
        /// </summary>
        public string CurrentFormulaTextId
        {
            get
            {
                return this.formulaBox.ClientID;
            }
        }
        /// <summary>
        /// Reads and writes the text area's value. On a postback it holds the text the browser
        /// posted.
        /// </summary>
        public string FormulaText
        {
            get
            {
                return this.formulaBox.Value;
            }
            set
            {
                this.formulaBox.Value = value;
            }
        }
        /// <summary>
        /// It has to be set before RenderControl, because its value is written into the hidden
        /// __DefalutSelFormula input at render time.
        /// </summary>
        public string DefalutSelFormula
        {
            get
            {
                return __DefalutSelFormula;
            }
            set
            {
                __DefalutSelFormula = value;
            }
        }

        private string _funcTypeXML;
        private string _funcDefinitionXML;
        /// <summary>
        /// Query part of the last callback argument, written by RaiseCallbackEvent. It lives only
        /// as long as this control instance, so both callback methods must run on the same
        /// instance.
        /// </summary>
        private string queryString;
        /// <summary>
        /// Type part of the last callback argument, compared case-insensitively with the CallType
        /// names in GetCallbackResult.
        /// </summary>
        private string eventType;
        /// <summary>
        /// On a change, CallBack sends the selected item's Name as the search query. It then looks
        /// for the selected item's ID in the tree, matching it against the part of each node value
        /// before '#'. Only nodes that are already loaded are in the tree's allNodes list.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.RefComboBox txtInputOrSelectCode = new Ufida.T.EAP.WebControls.RefComboBox
        {
            ID = "txtInputOrSelectCode",
            Width = new Unit("425px"),
            OnRefChanged = "CallBack()"
        };
        private readonly Ufida.T.EAP.WebControls.DropDownGrid rcbAccountList = new Ufida.T.EAP.WebControls.DropDownGrid
        {
            ID = "rcbAccountList"
        };
        /// <summary>
        /// ReceiveServerData and ReceiveServerDataSecond build its options as "title[name]" with
        /// the formula id as value, which is the same format GetFuncDefinitionList uses.
        /// </summary>
        private readonly ListBox funcDefinitionList = new ListBox
        {
            ID = "funcDefinitionList",
            CssClass = "selectFun",
            Height = new Unit("87px"),
            Width = new Unit("400px")
        };
        /// <summary>
        /// ID and Name are both formulaBox. Script code addresses it through its rendered ClientID,
        /// which is embedded into the script text.
        /// </summary>
        private readonly HtmlTextArea formulaBox = new HtmlTextArea
        {
            Rows = 3,
            ID = "formulaBox",
            Name = "formulaBox"
        };
        private readonly Label txtFunc = new Label
        {
            ID = "txtFunc",
            Text = "函数功能:"
        };
        private readonly Label txtFuncFormat = new Label
        {
            ID = "txtFuncFormat",
            Text = "函数格式:"
        };
        private readonly Label txtDes = new Label
        {
            ID = "txtDes",
            Text = "函数说明:"
        };

        /// <summary>
        /// Answers the GetCallbackResult requests from the client. eventType and queryString must
        /// first be set by RaiseCallbackEvent.
        /// </summary>
        public string GetCallbackResult()
        {
            // FuncType returns the category's formulas as JSON, and ReceiveServerData reads it.
            if (string.Compare(this.eventType, CallType.FuncType.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The handler must be attached by the host page. If it is not, Invoke throws.
                return XmlToJson(this.clickFuncTypeEventHandler.Invoke(this.queryString));
            }
            else if (string.Compare(this.eventType, CallType.Search.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Search returns an array. Only element 1 is used, and it is the formula XML.
                // funcListJson is refreshed as well so that a later render matches the search
                // result.
                string[] searchValue = this.funcSearchEventHandler.Invoke(this.queryString);
                // Element 1 of the array is read without a length check, so the search handler
                // must always return at least two elements.
                this.funcListJson = XmlToJson(searchValue[1]);
                // The XML is parsed a second time here instead of returning funcListJson. Both
                // calls give the same text.
                return XmlToJson(searchValue[1]);
            }
            else if (string.Compare(this.eventType, CallType.Verify.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                // An empty message means the formula is valid and is reported as "true".
                // ReceiveValidate treats both "true" and an empty reply as success.
                string info = this.verifyFormulaEventHandler.Invoke(this.queryString);
                // For example, an empty message returns "true", and a message such as "unknown
                // function" is returned as it stands and shown by Talert on the client.
                if (info.Length < 1)
                {
                    return "true";
                }
                return info;
            }
            // An unknown event type returns null.
            return null;
        }

        /// <summary>
        /// Splits the argument at its first colon. For example, "Verify:A:B" gives the type
        /// "Verify" and the query "A:B", so formula text may contain colons.
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument)
        {
            // An empty argument, or one without a colon, leaves the type and query from the
            // previous call unchanged.
            if (eventArgument != string.Empty)
            {
                // Only the first colon counts. For example, "Search:SUM" gives the type "Search"
                // and the query "SUM".
                if (eventArgument.IndexOf(":") != -1)
                {
                    this.eventType = eventArgument.Substring(0, eventArgument.IndexOf(":"));
                    this.queryString = eventArgument.Substring(eventArgument.IndexOf(":") + 1);
                    // Returns once both fields are set. No value is computed here;
                    // GetCallbackResult produces the answer.
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the whole dialog by hand. The script comes first, so its functions exist before
        /// the markup that calls them in onclick. Client ids and funcListJson are written into the
        /// script as text, so the child controls must already have their ids when this runs.
        /// </summary>
        public override void RenderControl(HtmlTextWriter writer)
        {

            // Defines the SearchCss class ahead of the script and markup.
            writer.Write(@"
<style>
.SearchCss
{
    width:400px;
    height:30px;
}
</style>");

            // Writes the shared script. It contains the $F helpers, the tree classes that load
            // children through an expand callback, funcJson, and the client functions Show,
            // CallServer, CallBack, Call, Jump and SetSymbol. CallServer, CallBack and Call each
            // post {eventArgument: "Type:query"} synchronously to the form1 action, with {0}
            // replaced by GetCallbackResult and an X-AjaxPro-Method header. The FuncType, Search
            // and Verify prefixes must match the CallType names the server compares against.
            writer.Write(@"
<script type=""text/javascript"">
    var $F = $F || {};
    (function () {
        if (!document) return;
        var scripts = document.getElementsByTagName('script');
        var srcs = scripts[scripts.length - 1];
        if (!srcs) return;
        var src = srcs.src;
        if (!src) return;
        if (src.indexOf('UserFiles') >= 0) {
            $F.AppPath = src.substr(0, src.indexOf('UserFiles'));
            return;
        }
        var m = '/js/Challenger.js.*';
        if (src.match(new RegExp('^' + m, 'i'))) {
            $F.AppPath = '/';
        }
        else {
            if (src.indexOf('../') >= 0) {
                var n = src.match(/(\.\.\/)+/)[0].length / 3;
                var l = location.pathname;
                var arr = l.split('/');
                arr.pop();
                while (n-- > 0) {
                    arr.pop();
                }
                var vv = arr.pop();
                if (vv) {
                    $F.AppPath = '/' + vv + '/';
                }
                else {
                    $F.AppPath = '/';
                }
            }
            else {
                $F.AppPath = src.replace(new RegExp(m, 'i'), '/');
                if ($F.AppPath.indexOf('://') >= 0) {
                    $F.AppPath = $F.AppPath.replace(location.protocol + '//' + location.host, '');
                }
            }

        }
    })();

    Object.extend = function (dest, source, replace) {
        for (var prop in source) {
            if (replace == false && dest[prop] != null) { continue; }
            dest[prop] = source[prop];
        }
        return dest;
    };

    String.prototype.trim = function () {
        return this.replace(/^\s*/, '').replace(/\s*$/, '');
    }


    $F.ShadowCopy = function (dest, source) {
        for (var property in source)
            dest[property] = source[property];
        return dest;
    }

    function $A(iterable) {
        if (!iterable) return [];
        if (iterable.toArray) return iterable.toArray();
        var length = iterable.length, results = new Array(length);
        while (length--) results[length] = iterable[length];
        return results;
    }



    if (typeof addEvent == 'undefined')
        addEvent = function (o, evType, f, capture) {
            if (o == null) { return false; }
            if (o.addEventListener) {
                o.addEventListener(evType, f, capture);
                return true;
            } else if (o.attachEvent) {
                var r = o.attachEvent('on' + evType, f);
                return r;
            } else {
                try { o['on' + evType] = f; } catch (e) { }
            }
        };

    if (typeof removeEvent == 'undefined')
        removeEvent = function (o, evType, f, capture) {
            if (o == null) { return false; }
            if (o.removeEventListener) {
                o.removeEventListener(evType, f, capture);
                return true;
            } else if (o.detachEvent) {
                o.detachEvent('on' + evType, f);
            } else {
                try { o['on' + evType] = function () { }; } catch (e) { }
            }
        };


    Object.extend(Function.prototype, {
        getArguments: function () {
            var args = [];
            for (var i = 0; i < this.arguments.length; i++) {
                args.push(this.arguments[i]);
            }
            return args;
        }
    }, false);

    $F.Get = function (id) {
        return document.getElementById(id);
    }

    $F.NewDiv = function () {
        return document.createElement('div');
    }

    $F.ExecuteScript = function (script) {
        if (!script) return;
        var head = document.getElementsByTagName('head')[0] || document.documentElement,
				scriptEle = document.createElement('script');

        scriptEle.type = 'text/javascript';
        try {
            scriptEle.appendChild(document.createTextNode(script));
        }
        catch (exxx) {
            scriptEle.text = script;
        }

        head.insertBefore(scriptEle, head.firstChild);
        try {//增加控制，防止执行关闭页签后的执行错误
            head.removeChild(scriptEle);
        }
        catch (exxx) { }
    };

    (function () {
        var _init = false;

        $F.Object = function (prop) {
            var _base = this.prototype;
            _init = true;
            var proto = new this();
            _init = false;
            for (var name in prop) {
                proto[name] = typeof prop[name] == 'function' &&
            typeof _base[name] == 'function' ?
                (function (name, fn) {
                    return function () {
                        var tmp = this.base;
                        this.base = _base[name];
                        var ret = fn.apply(this, arguments);
                        this.base = tmp;
                        return ret;
                    };
                })(name, prop[name]) : prop[name];
            }

            function cls() {
                if (!_init && this.init)
                    this.init.apply(this, arguments);
            }
            cls.prototype = proto;
            cls.constructor = cls;
            cls.extend = arguments.callee;
            return cls;
        } .apply(Object, []);
    })();

    $F.Request = {
        rootPath: $F.AppPath,
        queryString: null,
        virtualPath: null,
        ParseUrl: function (url) {
            var result = {};
            var loc = url;
            if (loc.indexOf('?') > -1) {
                var l = loc.lastIndexOf('#') > -1 ? loc.lastIndexOf('#') : loc.length;
                var param_str = loc.substring(loc.indexOf('?') + 1, l);
                var params = param_str.split('&');
                for (var x = 0; x < params.length; x++) {
                    params[x] = params[x].split('=');
                    result[params[x][0]] = params[x][1];
                }
            }
            return result;
        },
        Get: function (key) {
            ///<summary>根据查询字符串中的键，获取其对应的值</summary>
            ///<param name='key' type='string'></param>
            ///<returns type='string'/>
            if (!this.queryString) {
                this.queryString = this.ParseUrl(location.href);
            }
            return this.queryString[key];
        }
    };

    $F.C = {};
    $F.C.UI = {};
    /*--------------------------树控件 开始----------------------*/

    $F.C.UI.Tree = $F.Object.extend({
        init: function (ct) {
            this.root;
            this.depth;
            this.container = typeof ct == 'string' ? document.getElementById(ct) : ct;
            this.allNodes = [];
            this.selectedNode;
            this.click;
            this.expandEvent;
            this.url;
            this.id;
            this.parentIcon;
            this.childIcon;
            this.hasRoot = true;
            this.multiCheck = false;
            this.events = {};
            this.container.style.overflow = 'auto';
            if(this.container.attachEvent) //update by devuser1 2014-6-13
            {
                this.container.attachEvent('onkeydown', (function (_) { return function () { _.KeyDown(); } })(this));
            }
            else
            {
                this.container.addEventListener('onkeydown', (function (_) { return function () { _.KeyDown(); } })(this));
            }
            this.container.ondragstart = function () { return false; }
        },
        AttachEvent: function (type, fn, ctx) {
            fn.ctx = ctx;
            this.events[type] = fn;
        },
        Clear: function () {
            for (var i = 0, len = this.allNodes.length; i < len; ++i) {
                var n = this.allNodes[i];
                n.Dispose();
            }
            this.allNodes = [];
        },
        Refresh: function () {
            this.allNodes = [];
            this.allNodes.push(this.root);
            this.selectedNode = this.root;
            this.root.Reload(this.Select);
            //this.Select();
        },
        Expand: function (innerLevel, value) {
            var levels = innerLevel.split('-');
            var d = levels.length - 1;
            this.ExpandRec(d, value, this.root, levels, 1);
        },
        ExpandRec: function (d, value, node, levels, l) {
            if (d == this.depth) {
                var sel = node.nodes[levels[l]];
                if (sel) {
                    sel.ItemClick();
                }
                else {
                    if (node.nodes.length > 0) {
                        sel = node.nodes[0];
                        sel.ItemClick();
                    }
                }
                return;
            }
            else {
                var n = node.nodes[levels[l]];
                if (n.isLeaf) {
                    n.ItemClick();
                    return;
                }
                n.Toggle(function () { this.ExpandRec(d, value, n, levels, l + 1); });
            }

        },
        AttachClick: function (fn) {
           this.click = fn;          
        },
        GetSelectedNode: function () {
            return this.selectedNode;
        },
        ExpandClick: function (fn) {
            this.expandEvent = fn;
        },
        SetUrl: function (url) {
            this.url = url;
        },
        GetUrl: function () {
            return this.url;
        },
        GetRoot: function () {
            return this.root;
        },
        SetRoot: function (txt, val) {
            this.depth = 0;
            this.root = new $F.C.UI.TreeNode(this, txt, 'root', false);
            this.root.SetLevel(0);
            this.root.innerLevel = '0';
        },
        LoadDataInternal: function (tree, node, data) {
            for (var i = 0, len = data.length; i < len; ++i) {
                var data1 = data[i];
                var n = new $F.C.UI.TreeNode(tree, data1.Text, data1.Value, data1.IsLeaf, data1.Attributes, data1.ImageUrl);
                node.AddChild(n);
                if (data1.Items && data1.Items.length > 0) {
                    this.LoadDataInternal(tree, n, data1.Items);
                }
            }
        },
        LazyLoad: function (node, fn) {
            var v = node.GetValue();
            var l = node.GetLevel();
            var that = this;
            var isRoot = v == 'root';
            var loadTreeNode = function (ret) {
                var o = ret.value;
                if (o && o.push) {
                    if (o.length > 0) {
                        that.LoadDataInternal(that, node, o);
                        node.RenderContent();
                        that.depth = l + 1;
                    }
                    if (node.value != 'root' && node.nodes.length == 0) {
                        node.isLeaf = true;
                        var m = node.domElement.firstChild.className;
                        if (m) { node.domElement.firstChild.className += ' t-tree-node-leaf'; }
                        else { node.domElement.firstChild.className = 't-tree-node-leaf'; }
                    }

                    if (!that.multiCheck) {
                        if (isRoot) that.Select();
                    }
                    if (fn) fn.call(that, node);
                    if (isRoot && that.events['loadComplete']) that.events['loadComplete'](that, node);
                }
            }
            if (this.expandEvent) {
                this.expandEvent(v, l, loadTreeNode, this);
            }
            else {            }
        },
        FindNodeByInnerLevel: function (innerLevel) {
            for (var i = 0, len = this.allNodes.length; i < len; ++i) {
                var node = this.allNodes[i];
                if (node.GetInnerLevel() == innerLevel) {
                    return node;
                }
            }
            return null;
        },
        FindNodeByValue: function (value) {
            for (var i = 0, len = this.allNodes.length; i < len; ++i) {
                var node = this.allNodes[i];
                if (node.GetValue().toLowerCase() == value.toLowerCase()) {
                    return node;
                }
            }
            return null;
        },
        //左侧树节点定位到搜索的公式id值
         FindNodeByFirstValue: function (value) {
            for (var i = 0, len = this.allNodes.length; i < len; ++i) {
                var node = this.allNodes[i];
                if (node.GetValue().toString().split('#')[0].toLowerCase() == value.toLowerCase()) {
                    return node;
                }
            }
            return null;
        },
        Render: function () {
            if (this.root) {
                var t = document.createElement('ul');
                t.className = 't-tree';
                if (this.hasRoot) {
                    this.root.RenderSelf(t);
                }
                else {
                    this.root.domElement = t;
                }
                this.container.appendChild(t);

            }
        },
        KeyDown: function () {
            var curNode = this.selectedNode;
            if (!curNode) return;
            if (!(curNode instanceof $F.C.UI.TreeNode)) return;
            if (event.keyCode == 40) { //下d
                var node = curNode.FindNext();

                if (node) {
                    node.Select();
                }
            }

            if (event.keyCode == 38) { //上
                var node = curNode.FindPrev();
                if (node) {
                    node.Select();
                }
            }

            if (event.keyCode == 39) { //右
                if (curNode.expanded) return;
                curNode.Toggle();
            }

            if (event.keyCode == 37) { //左
                if (!curNode.expanded) return;
                curNode.Toggle();
            }

            event.cancelBubble = true;
        },
        CollapseAllNodes: function () {
            for (var i = 0, len = this.allNodes.length; i < len; ++i) {
                var node = this.allNodes[i];
                if (node.value == 'root') continue;
                node.expanded = true;
                node.Toggle();
            }
        },
        Unselect: function () {
            for (var i = 0, len = this.allNodes.length; i < len; ++i) {
                var node = this.allNodes[i];
                var ele;
                if (node.value != 'root') {
                    var d = node.domElement;
                    if (!d) continue;
                    var f = d.firstChild;
                    if (f && f.childNodes.length > 2) {
                        ele = f.children(2);
                    }
                    else {
                        continue;
                    }
                }
                ele.className = ele.className.replace(' t-tree-node-el-selected', '');
            }
            if (this.multiCheck) {
                this.selectedNode = {};
            }
            else {
                this.selectedNode = null;
            }
            try {
                document.body.click();
            }
            catch (exc) { }
        },
        Select: function () {
            if (!this.hasRoot) {
                if (this.root.nodes.length == 0) return;
                this.root.nodes[0].Select();
            }
            else {
                this.root.Select();
            }
        }
    });


    $F.C.UI.TreeNode = $F.Object.extend({
        init: function (tree, txt, val, isLeaf, attrs, imgUrl) {
            this.nodes = [];
            this.tree = tree;
            this.text = txt;
            this.value = val;
            this.level;
            this.loaded;
            this.imgUrl = imgUrl;
            this.expanded = false;
            this.isLeaf = isLeaf;
            this.domElement;
            this.domChildren;
            this.innerLevel;
            this.parent;
            this.attrs = attrs;
            this.enable = true;
        },
        GetAttr: function (k) {
            return this.attrs[k];
        },
        GetParent: function () {
            return this.parent;
        },
        RemoveSelf: function () {
            var parent = this.domElement.parentNode;
            if (parent.childNodes.length == 1) {
                this.parent.isLeaf = true;
                this.parent.domElement.className = 't-tree-node-leaf';
            }

            parent.removeChild(this.domElement);

            //没有处理tree.allnodes
            this.tree.allNodes.pop(this);
        },
        AddChild: function (node) {
            var num = this.nodes.length;
            var lev = this.level + 1;
            this.nodes.push(node);
            this.tree.allNodes.push(node);
            node.SetLevel(lev);
            node.innerLevel = this.GetInnerLevel() + '-' + num;
            node.parent = this;
        },
        Reload: function (fn) {
            if (this.isLeaf) {
                this.isLeaf = false;
            }
            else {
                if (this.domChildren) {

                    var newAllNodes = [];

                    for (var i = 0, len = this.tree.allNodes.length; i < len; ++i) {
                        var node = this.tree.allNodes[i];
                        if (node.innerLevel.indexOf(this.innerLevel) <= 0 && node.level <= this.level) {
                            newAllNodes.push(node);
                        }

                    }
                    this.tree.allNodes = newAllNodes;
                    this.domChildren.innerHTML = '';
                    this.domChildren.parentNode.removeChild(this.domChildren);
                    this.expanded = false;
                    this.loaded = false;
                }
                else {
                    this.loaded = false;
                    this.expanded = false;
                }
            }
            this.nodes = [];
            this.Toggle(fn);
        },
        HasChildren: function () {
            return this.nodes.length > 0 ? true : false;
        },
        GetValue: function () {
            return this.value;
        },
        GetText: function () {
            return this.text;
        },
        GetLevel: function () {
            return this.level;
        },
        SetLevel: function (v) {
            this.level = v;
        },
        GetInnerLevel: function () {
            return this.innerLevel;
        },
        GetNodes: function () {
            return this.nodes;
        },
        Toggle: function (fn) {
            if (this.isLeaf) return;
            if (!this.enable) return;
            if (this.domElement.firstChild == null) {
                if (this.tree.selectedNode && this.parent) {
                    this.tree.selectedNode = null;
                    this.parent.Select();
                    return;
                }
            }
            if (this.expanded) {
                this.domElement.firstChild.className = this.domElement.firstChild.className.replace('t-tree-node-expand', 't-tree-node-collapse');
                if (this.domChildren) {
                    this.domChildren.style.display = 'none';
                }
            }
            else {
                if (this.loaded) {
                    if (this.domChildren) {
                        this.domChildren.style.display = 'block';
                    }
                }
                else {
                    if (this.nodes.length == 0) {
                        this.tree.LazyLoad(this, fn);
                    }
                    else {
                        this.RenderContent();
                        this.tree.depth = this.level + 1;
                        if (fn) fn.call(this.tree, this);
                    }
                    this.loaded = true;
                }
                if (this.domElement && this.domElement.firstChild) {
                    this.domElement.firstChild.className = this.domElement.firstChild.className.replace('t-tree-node-collapse', 't-tree-node-expand');
                }
            }

            this.expanded = !this.expanded;

        },
        ItemDblClick: function () {
            if (!this.enable) return;
            this.Toggle();
            if (this.tree.dblClick) {
                this.Select();
                this.Focus();
                this.tree.dblClick.call(this.tree, this);
            }
            else {
                this.ItemClick();
            }
        },
        ItemClick: function () {
            if (!this.enable) return;
            var oldNode = this.tree.selectedNode;

            this.Select();
            if (this.tree.click) {
                this.tree.click(this, oldNode);
            }
            this.Focus();
        },
        Select: function () {
            var el;
            if (!this.enable) return;
            if (this.tree.selectedNode && this.tree.selectedNode instanceof $F.C.UI.TreeNode) {
                el = this.tree.selectedNode.domElement.firstChild.children[2];
                if (el) {
                    el.className = el.className.replace(' t-tree-node-el-selected', '');
                }
            }
            el = this.domElement.firstChild.children[2];
            el.className = el.className + ' t-tree-node-el-selected';

            if (this.tree.multiCheck) {
                if (!this.checked) {
                    this.Check();
                }
                else {
                    this.Uncheck();
                }
            }
            else {
                this.tree.selectedNode = this;
            }







            this.Focus();
            var p = this.parent;
            while (p) {
                if (p.expanded == false && p.loaded == true) p.Toggle();
                p = p.parent;
            }
        },
        Focus: function () {
            var el = this.domElement.firstChild.children[2];
            try {
                el.focus();
            }
            catch (dd) { }
        },
        Dispose: function () {
        },
        FindNext: function (onlySibling) {
            if (this.innerLevel == '0') {
                if (this.nodes.length > 0) {
                    if (!onlySibling && this.expanded) return this.nodes[0];
                }
                return null;
            }
            if (!onlySibling && this.expanded) {
                return this.nodes[0];
            }

            var l = Number(this.innerLevel.match(/-(\d)+$/)[1]);
            if (l == this.parent.nodes.length - 1) {
                if (!onlySibling && this.expanded) {
                    return this.nodes[0];
                }
                return this.parent.FindNext(true);
            }
            l += 1;
            var level = this.innerLevel.replace(/-(\d)+$/, '-' + l);
            for (var i = 0, len = this.parent.nodes.length; i < len; ++i) {
                var node = this.parent.nodes[i];
                if (node.GetInnerLevel() == level) {
                    return node;
                }
            }
        },
        FindPrev: function () {
            if (this.innerLevel == '0') {
                return null;
            }
            var l = Number(this.innerLevel.match(/-(\d)+$/)[1]);
            if (l == 0) {
                if (this.parent) {
                    return this.parent;
                }
            }
            l -= 1;
            var level = this.innerLevel.replace(/-(\d)+$/, '-' + l);
            for (var i = 0, len = this.parent.nodes.length; i < len; ++i) {
                var node = this.parent.nodes[i];
                if (node.GetInnerLevel() == level) {
                    while (node.expanded) {
                        node = node.nodes[0];
                    }
                    return node;
                }
            }
        },
        IsCheck: function () {
            return this.checked;
        },
        Check: function () {
            if (this.checked) return;
            var nodes = this.tree.selectedNode;
            nodes[this.value] = this;

            this.checked = true;
            if (this.domElement != null) {
                this.domElement.firstChild.children[1].checked = true;
            }
            if (this.isLeaf) {
                var p = this.parent;
                while (p) {

                    if (p.value == 'root' && !this.tree.hasRoot) return;
                    var isParentCheck = true;
                    for (var i = 0, len = p.nodes.length; i < len; ++i) {
                        if (p.nodes[i].checked !== true) {
                            isParentCheck = false;
                            break;
                        }
                    }
                    if (isParentCheck) {
                        p.checked = true;
                        nodes[p.value] = this.parent;
                        if (p.domElement) {
                            p.domElement.firstChild.children[1].checked = true;
                        }
                    }
                    p = p.parent;
                }
            }
            else {
                if (this.nodes.length > 0) {

                    for (var i = 0, len = this.nodes.length; i < len; ++i) {
                        this.nodes[i].Check();
                    }
                }
                else {
                    this.Toggle(function (node) {
                        node.checked = false;
                        node.Check();
                    });
                }
            }
        },
        Uncheck: function () {
            if (!this.checked) return;
            var nodes = this.tree.selectedNode;
            delete nodes[this.value];
            this.checked = false;
            if (this.domElement) {
                this.domElement.firstChild.children[1].checked = false;
            }
            if (this.isLeaf) {
                var p = this.parent;

                while (p) {
                    if (p.checked === true) {
                        p.checked = false;
                        if (p.domElement) {
                            p.domElement.firstChild.children[1].checked = false;
                        }
                        delete nodes[p.value];
                    }
                    p = p.parent;
                }
            }
            else {
                if (this.nodes.length > 0) {
                    for (var i = 0, len = this.nodes.length; i < len; ++i) {
                        this.nodes[i].Uncheck();
                    }
                }
            }
        },
        Enable: function (v) {
            if (arguments.length > 0) {
                if (v) {
                    if (this.domElement) {
                        this.domElement.disabled = false;
                    }
                    this.enable = true;
                }
                else {
                    if (this.domElement) {
                        this.domElement.disabled = true;
                    }
                    this.enable = false;
                }
            }
            else {
                return this.enable;
            }
        },
        CheckClick: function () {
            if (this.domElement.firstChild.children(1).checked) {
                this.Check();
            }
            else {
                this.Uncheck();
            }
        },
        RenderSelf: function (ct) {
            var li = document.createElement('li');
            var lidiv = document.createElement('div');
            var sparrow = document.createElement('span');
            sparrow.className = 't-tree-arrow';

            sparrow.onmouseover = arrowMouseOver;
            sparrow.onmouseout = arrowMouseOut;

            if(sparrow.attachEvent){
               sparrow.attachEvent('onclick', (function (_) { return function () { _.Toggle(); } })(this));
             }
            else {
              sparrow.addEventListener('click', (function (_) { return function () { _.Toggle(); } })(this));
            }

            var spicon;

            if (!this.tree.multiCheck) {
                spicon = document.createElement('span');
                spicon.className = 't-tree-node-icon';

                if (this.tree.parentIcon) {
                    spicon.style.background = 'url(' + this.tree.parentIcon + ') no-repeat 0 0';
                }

            }
            else {
                spicon = document.createElement('input');
                spicon.type = 'checkbox';
                spicon.onclick = this.CheckClick.bind(this);

            }
            var spa = document.createElement('a');
            var spasp = document.createElement('span');
            spasp.onselectstart = function () { return false; }
            spasp.innerText = this.text;
            spa.href = 'javascript:void(0)';
            spa.className = 't-tree-node-link';

            spa.onmouseover = linkMouseOver;
            spa.onmouseout = linkMouseOut;
            
            if(spa.attachEvent) { //update by devuser1 2014-6-13
                spa.attachEvent('onclick', (function (_) { return function () { _.ItemClick(); } })(this));
                spa.attachEvent('ondblclick', (function (_) { return function () { _.ItemDblClick(); } })(this));
            }
            else{
                spa.addEventListener('click', (function (_) { return function () { _.ItemClick(); } })(this));
                spa.addEventListener('dblclick', (function (_) { return function () { _.ItemDblClick(); } })(this));
            }
            spa.appendChild(spasp);

            lidiv.className = 't-tree-node-el';

            if (this.isLeaf) {
                lidiv.className += ' t-tree-node-leaf';
                if (!this.tree.multiCheck) {
                    if (this.tree.childIcon) {
                        spicon.style.background = 'url(' + this.tree.childIcon + ') no-repeat 0 0';
                    }
                }
            }
            else {
                lidiv.className += ' t-tree-node-collapse';
            }
            if (!this.tree.multiCheck) {
                if (this.imgUrl) {
                    spicon.style.background = 'url(' + this.imgUrl + ') no-repeat 0 0';
                }
            }
            lidiv.appendChild(sparrow);
            lidiv.appendChild(spicon);
            lidiv.appendChild(spa);

            li.appendChild(lidiv);

            ct.appendChild(li);

            this.domElement = li;
            if (!this.enable) { this.Enable(false); }
            if (this.checked) { this.checked = false; this.Check(); }
        },
        StartEdit: function () {
            var link = this.domElement.firstChild.children(2);
            var sp = link.firstChild;
            var txt = sp.innerHTML;
            var input = document.createElement('input');
            input.type = 'text';
            input.style.border = '1px solid gray';
            var w = parseInt(sp.offsetWidth);
            var h = parseInt(sp.offsetHeight);

            input.style.width = w + 5 + 'px';
            input.style.height = h + 'px';
            input.style.fontSize = link.currentStyle.fontSize;
            input.value = txt;
            input.oldValue = txt;
            input.onfocusout = this.EndEdit.bind(this);
            input.onkeydown = this.OnKeyDown.bind(this);
            link.style.display = 'none';
            link.parentElement.appendChild(input);
            input.select();
        },
        OnKeyDown: function (e) {
            var evt = e || window.event;

            if (evt.keyCode == 13) {
                this.EndEdit();
                evt.cancelBubble = true;
                evt.returnValue = false;
            }
        },
        EndEdit: function () {
            var div = this.domElement.firstChild;
            var link = div.children(2);
            var input = div.children(3);
            var txt = input.value;
            var old = input.oldValue;
            link.firstChild.innerHTML = txt;
            link.style.display = '';
            div.removeChild(input);
            if (this.tree.afterEdit) {
                this.tree.afterEdit.apply(this, [txt, old]);
            }
        },
        RenderContent: function () {

            if (this.nodes.length == 0) return;

            var o = document.createElement('ul');
            o.className = 't-tree-ct';

            for (var i = 0, len = this.nodes.length; i < len; ++i) {
                this.nodes[i].RenderSelf(o);
            }

            this.domChildren = o;

            this.domElement.insertAdjacentElement('beforeEnd', o);


        }
    });



    function arrowMouseOver() {
        this.className += ' t-tree-arrow-hover';
    }

    function arrowMouseOut() {
        this.className = this.className.replace(' t-tree-arrow-hover', '');
    }

    function linkMouseOver() {
        this.className += ' t-tree-node-link-hover';
    }

    function linkMouseOut() {
        this.className = this.className.replace(' t-tree-node-link-hover', '');
    }

    $F.C.UI.Tree.Get = function (id) {
        return window[id + '_Tree'];
    }


    $F.C.UI.Tree.Create = function (ct, rt, rv, fn, url, expandFn) {
        var hasRoot, clickEvent, dblClick,
     id, chk, expandEvent, container,
      parentIcon, childIcon, loadComplete, afterEdit;
        if (typeof ct == 'object') {
            hasRoot = ct.hasRoot === false ? false : true;
            clickEvent = ct.click;
            id = ct.id;
            expandEvent = ct.expand;
            container = ct.renderTo;
            parentIcon = ct.parentIcon;
            childIcon = ct.childIcon;
            rt = ct.root;
            chk = ct.multiCheck;
            dblClick = ct.dblClick;
            loadComplete = ct.loadComplete;
            afterEdit = ct.afterEdit;
        }
        else {
            hasRoot = true;
            clickEvent = fn;
            container = ct;
            expandEvent = expandFn;
        }

        var o = new $F.C.UI.Tree(container);
        o.id = id;
        if (loadComplete) {
            if(o.AttachEvent)   //update by devuser1 2014-6-13
            {
                o.AttachEvent('loadComplete', loadComplete, o);
            }
            else
            {
                o.addEventListener('loadComplete', loadComplete, o);
            }
        }
        o.hasRoot = hasRoot;
        o.childIcon = childIcon;
        o.parentIcon = parentIcon;
        o.multiCheck = chk;
        o.dblClick = dblClick;
        o.afterEdit = afterEdit;
        if (chk) {
            o.selectedNode = {};
        }
        o.SetUrl(url);
        o.SetRoot(rt, rv);
        if (typeof clickEvent == 'string') {
            clickEvent = eval(clickEvent);
        }
        o.AttachClick(clickEvent);
        if (expandEvent) {
            if (typeof expandEvent == 'string') {
                expandEvent = eval(expandEvent);
            }
            o.ExpandClick(expandEvent);
        }
        if (id) {
            window[id + '_Tree'] = o;
        }
        else {
            window['TTreeInstance'] = o;
        }
        o.Render();
        o.GetRoot().Toggle(function () {
            if (o.depth == 0) {
                o.Select();
                return;
            }
            if ($F.Request.Get('TreeNodeLevel')) {
                var level = $F.Request.Get('TreeNodeLevel');
                var val = $F.Request.Get('TreeNodeValue');
                o.Expand(level, val);
            }
            else {
                //o.Select();
                //var fn = o.events['loadComplete'];
                //if (fn) {
                //    var ctx = fn.ctx || window;
                //    fn.call(ctx, o, o.GetRoot());
                //}
            }
        });
    }

   ///开始导航控件的脚本处理
   function CallType()
   {
        this._FuncType='FuncType';
        /// <summary>
        /// 查找
        /// </summary>
        this._Search='Search';
        /// <summary>
        /// 函数校验
        /// </summary>
        this._Verify='Verify';
   }
 
    var objCallType=new CallType();
       
    var funcJson = '" + HttpUtility.JavaScriptStringEncode(funcListJson) + @"';
    function getFuncList() {
        if (funcJson == '') {
            return null;
        }
        else {
            return eval('(' + funcJson + ')');
        }
    }
    var funcList = getFuncList();
    var Url = '',curFormulaName='';
    //回调函数
    function ReceiveServerData(rValue)
    {
        var res = rValue;
        var ddl = document.getElementById('" + this.funcDefinitionList.ClientID + @"');
        ddl.length = 0;
        
        if(res.length<1)
        return ;
        
        document.getElementById('temp').value=res;
        res='';
        res=document.getElementById('temp').value

        res=htmlEncode(res);
        res=htmlDecode(res);
        var obj = eval('(' + res + ')');
          
        funcJson=res
        
        try
        {
          funcList=getFuncList();
        }
        catch(ex)
        {
          ///
        }
            
        try
        {
            var obj = eval('(' +res+ ')');
            var item='';
            if (obj) 
            {
                //res是服务器返回的一个Json对象
                for (var i = 0; i < obj.formula.length; i++) 
                {
                    //从上面可以直接调用List<string>集合中的元素和它们的属性
                    //javascript: new Option(text, value)
                    item=obj.formula[i].title+'['+obj.formula[i].name+']';
                    ddl.options.add(new Option(item, obj.formula[i].id));
                }
            
            }
            var val=ddl.options[0].value;
            ddl.options[0].selected=true;
            
            //Show(val);
            Show(ddl);
        }
        catch(ex)
        {
           //alert(rValue);
        }
    }

    //响应公式分类列表点击事件
    function CallServer(id)
    {
        var str = objCallType._FuncType+':' + id;
        // ClientScript.GetCallbackEventReference(this, 'str', 'ReceiveServerData',null)
        var dest = $('#form1').attr('action');
        dest = dest.replace(/\{0\}/, 'GetCallbackResult');
        //debugger;
        $.ajax({
            url: dest,
            async: false,
            cache: false,
            method: 'post',
            dataType: 'json',
            data: JSON.stringify({'eventArgument':str}),
            headers: {
                'X-AjaxPro-Method': 'GetCallbackResult'
            }
        }).then(function (value) {
            //debugger;
            ReceiveServerData(value.value);
        });
    }

    //响应公式点击事件
    function Show(obj,flag)
    {
        var id='';
        
        if(obj!=null)
        {
          if(obj.selectedIndex>-1)
          {
            id=obj.options[obj.selectedIndex].value
          }
          else
          {
           if(obj.options.length>0)
             id=obj.options[0].value
          }
        }
        
        if(flag==undefined || flag==null)
          flag='click';
        
        var ret = funcList;
        if (ret == null) {
            return;
        }

        var objCurrent = [];
        for (var i = 0; i < ret.formula.length; i++) {
            if (ret.formula[i].id == id)
            {
                objCurrent = ret.formula[i];        
                break;
            }
        }
        objCurrent.format=htmlDecode(HtmlDecode(objCurrent.format));
        
        if (objCurrent != null || objCurrent != '' || objCurrent != undefined) {
            var lblFunc = document.getElementById('lblFunc');
            if(objCurrent.func==undefined)
            lblFunc.innerText = '';
            else
            lblFunc.innerText = htmlDecode(objCurrent.func);
            
            var lblFuncFormat = document.getElementById('lblFuncFormat');
            if(objCurrent.format==undefined)
            lblFuncFormat.innerText ='';
            else
            lblFuncFormat.innerText = htmlDecode(HtmlDecode(objCurrent.format));
           
            var lblDes = document.getElementById('lblDes');
            if(objCurrent.description==undefined)
            lblDes.innerText ='';
            else
            lblDes.innerText = htmlDecode(objCurrent.description);
            
            var example=document.getElementById('Example');
            if((objCurrent.Example==undefined)&&(objCurrent.format==undefined))
                example.innerText ='';
            else if((objCurrent.Example==undefined || objCurrent.Example=='')&&(objCurrent.format!=''))
                example.innerText =htmlDecode(HtmlDecode(objCurrent.format));
            else
                example.innerText =htmlDecode(HtmlDecode(objCurrent.Example));
        }
        if (objCurrent.referenceurl != '') {
            SetRefBtnState(true,objCurrent.referenceurl,objCurrent.name);
            Url = objCurrent.referenceurl+'&FormulaName='+objCurrent.name;
        } else 
        {
            SetRefBtnState(false,objCurrent.referenceurl,objCurrent.name);
        }
        
        var formulaText='',symbol='';
        if(objCurrent.name=='+' || objCurrent.name=='-' || objCurrent.name=='*' || objCurrent.name=='/')
        {  
           symbol=objCurrent.name;
        }
        

        formulaText=document.getElementById('" + this.formulaBox.ClientID + @"').value;
        curFormulaName=objCurrent.name;
        
        /********根据最新的人机要求，点击不显示公式************/
        if(flag.toLowerCase()=='dbclick')
        {
            if(formulaText.length==0)
            {
                if(symbol=='')
                {  
                  document.getElementById('" + this.formulaBox.ClientID + @"').value=objCurrent.format;
                }
                else
                {
                  document.getElementById('" + this.formulaBox.ClientID + @"').value=objCurrent.name;
                }
           }
           else
           {
               if(formulaText.charAt(formulaText.length-1)=='+' || formulaText.charAt(formulaText.length-1)=='-' || formulaText.charAt(formulaText.length-1)=='*' || formulaText.charAt(formulaText.length-1)=='/'|| formulaText.charAt(formulaText.length-1)=='(')
               {
                 if(symbol=='')
                   document.getElementById('" + this.formulaBox.ClientID + @"').value=formulaText+objCurrent.format;
               }
               else
               {
                  document.getElementById('" + this.formulaBox.ClientID + @"').value=formulaText+symbol;
               }
           }
       }
    }


    function HtmlDecode(text) 
    { 
       return text.replace(/amp;/g, ''); 
    }

    window.showModalDialog = function (url, obj, opt, fn, ctx) {
        if (top && top.showModal) {

            var width = opt.match(/dialogWidth:(\d+)px/)[1];
            var height = opt.match(/dialogHeight:(\d+)px/)[1];
            top.showModal(url, { width: width, height: height, cb: fn, ctx: ctx });
        }
    }

    function Jump() 
    {
      if(curFormulaName.length<1)
      {
        Talert('请选择公式!',5);
        return ;
      }
      var beforeDecodeUrl =HtmlDecode(unescape(decodeURI(Url)));
      //var ret = window.showModalDialog(beforeDecodeUrl,'',  'dialogHeight:520px;dialogWidth:500px;center:yes;resizable:yes;');
      var args = 'dialogHeight:420px;dialogWidth:600px;center:yes;resizable:yes;';
      window.showModalDialog(beforeDecodeUrl, null, args, function(ret){
          if(ret == '' || ret == undefined || ret == null)
          {
              return;
          }
      
          var curFormulaBox=document.getElementById('" + this.formulaBox.ClientID + @"').value;
     
          var val ='',orientFormula=curFormulaName+'()';
          if(curFormulaBox.length>0)
          {
              if(curFormulaBox.indexOf(orientFormula)>-1)
              {
                  curFormulaBox=curFormulaBox.replace(orientFormula,ret);
                  val=curFormulaBox;
              }
              else
              {
                  val=curFormulaBox+ret;
              }
          }
          else
          {
              val=ret;
          }
          document.getElementById('" + this.formulaBox.ClientID + @"').value = val;
          document.getElementById('" + this.formulaBox.ClientID + @"').focus();
      });
    }

    function ReceiveServerDataSecond(rValue)
    {
        var res = rValue;
        funcJson=res;
        try
        {
           funcList=getFuncList();
        }
        catch(ex)
        {
           ///
        }
        ///得到公式列表
        var ddl = document.getElementById('" + this.funcDefinitionList.ClientID + @"');
        ddl.length = 0;
        
        if(res.length<1)
        {
            ClearAll();
        }
        var funcTitle='';
        try
        {
            var obj = eval('(' + res + ')');
            if (obj) 
            {
               if(obj.formula.length>0)
               {
                for (var i = 0; i < obj.formula.length; i++) 
                {
                    funcTitle=obj.formula[i].title+'['+obj.formula[i].name+']';
                
                    ddl.options.add(new Option(funcTitle, obj.formula[i].id));
                    //如果select有值 显示高亮(选中)
                    if(obj.formula[i].select != '')
                    {
                        ddl.options[i].selected=true;
                        var lblFunc = document.getElementById('lblFunc');
                        if(obj.formula[i].func==undefined)
                        lblFunc.innerText = '';
                        else
                        lblFunc.innerText = htmlDecode(obj.formula[i].func);
                        
                        var lblFuncFormat = document.getElementById('lblFuncFormat');
                        if(obj.formula[i].format==undefined)
                        lblFuncFormat.innerText ='';
                        else
                        lblFuncFormat.innerText =htmlDecode(HtmlDecode(obj.formula[i].format));
                        
                        var lblDes = document.getElementById('lblDes');
                        if(obj.formula[i].description==undefined)
                        obj.formula[i].description='';
                        else
                        lblDes.innerText = htmlDecode(obj.formula[i].description);
                        
                        var example=document.getElementById('Example');
//                        if((obj.Example==undefined)&&(obj.format==undefined))
//                            example.innerText ='';
//                        else if((obj.Example=='')&&(obj.format!=''))
//                            example.innerText =htmlDecode(HtmlDecode(obj.format));
//                        else
//                            example.innerText =htmlDecode(HtmlDecode(obj.Example));
                        if(obj.formula[i].format==undefined)
                        example.innerText ='';
                        else
                        example.innerText =htmlDecode(HtmlDecode(obj.formula[i].format));
                    } 
                }
               }
               else
               {

               }
            }
          //设置默认选中项      
          DefaultSelect();
        }
        catch(ex)
        {
          ///
        }
    }

    function SetRefBtnState(state,referenceurl,name)
    {
        if(state==true)
        {
            document.getElementById('btnInput').disabled=false;
          Url = referenceurl+'&FormulaName='+name;
         }
        else
            document.getElementById('btnInput').disabled='Disabled';

          curFormulaName=name;
    }

    function ClearAll()
    {
        SetRefBtnState(false,'','');

        var lblFunc = document.getElementById('lblFunc');
        lblFunc.innerText = '';
        
        var lblFuncFormat = document.getElementById('lblFuncFormat');
        lblFuncFormat.innerText ='';

        lblDes.innerText ='';

        var example=document.getElementById('Example');
        example.innerText ='';   
    }
    ///查找
    function CallBack() 
    {  
        //var str = objCallType._Search +':'+ document.getElementById('" + this.txtInputOrSelectCode.ClientID + @"').value
        var SelectFormulaID;
        if(document.getElementById('" + this.txtInputOrSelectCode.ClientID + @"').prop('Value')!=null)
        {
            SelectFormulaID=document.getElementById('" + this.txtInputOrSelectCode.ClientID + @"').prop('Value').ID;
            var str = objCallType._Search +':'+ document.getElementById('" + this.txtInputOrSelectCode.ClientID + @"').prop('Value').Name;
            // ClientScript.GetCallbackEventReference(this, 'str', 'ReceiveServerDataSecond',null)
            var dest = $('#form1').attr('action');
            dest = dest.replace(/\{0\}/, 'GetCallbackResult');
            //debugger;
            $.ajax({
                url: dest,
                async: false,
                cache: false,
                method: 'post',
                dataType: 'json',
                data: JSON.stringify({'eventArgument':str}),
                headers: {
                'X-AjaxPro-Method': 'GetCallbackResult'
            }
            }).then(function (value) {
                //debugger;
                ReceiveServerDataSecond(value.value);
            });
        }
        //左侧树节点定位到搜索的公式id值
        var selNode;
        if (SelectFormulaID!=undefined&&SelectFormulaID.length > 1) {
            selNode = treeObj.FindNodeByFirstValue(SelectFormulaID);
        }
        if (selNode != null) {
            selNode.Select();
            selNode.ItemClick();
        }

    }

    var ToAlert=1;
    function ReceiveValidate(rValue)
    {   
        if(rValue == 'true' || rValue=='')
        {
            if(ToAlert==1)
            {
              Talert(UIPGetResouce('FormReport','FP0112'),5);
              clickok=function(){document.getElementById('" + this.formulaBox.ClientID + @"').focus();};
              ToAlert=1;
             }
             document.getElementById('" + this.formulaBox.ClientID + @"').focus();
            return true;
        }
        else
        {
            if(ToAlert==1)
            {
              Talert(rValue,5);//UIPGetResouce('FormReport','FP0113')
              clickok=function(){document.getElementById('" + this.formulaBox.ClientID + @"').focus();};
              ToAlert=1;
             }
            document.getElementById('" + this.formulaBox.ClientID + @"').focus();
            return false;
        }
    }

    ///公式校验
    function Call() 
    {    
        var temp=document.getElementById('" + this.formulaBox.ClientID + @"').value;
        if(temp.length<1)
        {
            Talert(UIPGetResouce('FormReport','FP0151'),5);
            clickok=function(){document.getElementById('" + this.formulaBox.ClientID + @"').focus();};
            return false;
        }
        else
        {
            var str = objCallType._Verify+':' + document.getElementById('" + this.formulaBox.ClientID + @"').value;
            if(str.length<1)
            {
              Talert(UIPGetResouce('FormReport','FP0151'),5);
              clickok=function(){document.getElementById('" + this.formulaBox.ClientID + @"').focus();};
              return false;
            }
            else
            {
                //var flag= ClientScript.GetCallbackEventReference(this, 'str', 'ReceiveValidate',null)
                var dest = $('#form1').attr('action');
                dest = dest.replace(/\{0\}/, 'GetCallbackResult');
                //debugger;
                $.ajax({
                    url: dest,
                    async: false,
                    cache: false,
                    method: 'post',
                    dataType: 'json',
                    data: JSON.stringify({'eventArgument':str}),
                    headers: {
                'X-AjaxPro-Method': 'GetCallbackResult'
            }
                }).then(function (value) {
                    //debugger;
                    ReceiveValidate(value.value);
                });
            }
        }
        
        document.getElementById('" + this.formulaBox.ClientID + @"').focus();
    }

    function SetSymbol(symbol)
    {
       var formulaObj='" + this.formulaBox.ClientID + @"';
       var formulaText=document.getElementById(formulaObj).value;
       try
       {
            if(!cursPos) TraceCursorPosition(formulaObj); // 获取光标位置
            
            if(cursPos.start!=0 && cursPos.end!=0)
            {
                formulaText= formulaText.slice(0, cursPos.start) + 
                    symbol + formulaText.slice(cursPos.end)
            }
            else
            {
                formulaText=formulaText.slice(cursPos.end)+symbol;
            }
          //formulaText=formulaText+symbol;
	      document.getElementById(formulaObj).value=formulaText;
       }
       catch(ex)
       {
          
       }
    }

    function htmlEncode (str)
    {
       var div = document.createElement('div');
       var text = document.createTextNode(str);
       div.appendChild(text);
       return div.innerHTML;
    }

    function htmlDecode (str)
    {
       var div = document.createElement('div');
       div.innerHTML = str;
       return div.innerText || div.textContent;
    }

     var cursPos; // 窗口全局变量，保存目标 TextBox 的最后一次活动光标位置

     // 跟踪光标位置
     function TraceCursorPosition(obj)
     {        
        //debugger;
        cursPos = $CursorPosition(obj);
     }

     // 返回光标所在位置
     function $CursorPosition(textBox)
     {        
        var start = 0, end = 0;
        //如果是Firefox(1.5)的话，方法很简单
        if(typeof(textBox.selectionStart) == 'number')
        {
            start = textBox.selectionStart;
            end = textBox.selectionEnd;
        }
        //下面是IE(6.0)的方法，麻烦得很，还要计算上'\n'
        else if(document.selection)
        {
            var range = document.selection.createRange();
            if(range.parentElement().id == textBox.id) 
            {
                // create a selection of the whole textarea
                var range_all = document.body.createTextRange();
                range_all.moveToElementText(textBox);
                //两个range，一个是已经选择的text(range)，一个是整个textarea(range_all)
                //range_all.compareEndPoints()比较两个端点，如果range_all比range更往左(further to the left)，则                
                //返回小于0的值，则range_all往右移一点，直到两个range的start相同。
                // calculate selection start point by moving beginning of range_all to beginning of range
                for (start=0; range_all.compareEndPoints('StartToStart', range) < 0; start++)
                    range_all.moveStart('character', 1);
                // get number of line breaks from textarea start to selection start and add them to start
                // 计算一下\n
                for (var i = 0; i <= start; i ++) 
                {
                    if (textBox.value.charAt(i) == '\n')
                        start++;
                }
                // create a selection of the whole textarea
                var range_all = document.body.createTextRange();
                range_all.moveToElementText(textBox);
                // calculate selection end point by moving beginning of range_all to end of range
                for (end = 0; range_all.compareEndPoints('StartToEnd', range) < 0; end ++) 
                {
                    range_all.moveStart('character', 1);
                }
                // get number of line breaks from textarea start to selection end and add them to end
                for (var i = 0; i <= end; i ++) 
                {
                    if (textBox.value.charAt(i) == '\n')
                        end ++;
                }
            }
       }
       return {'start': start, 'end': end, 'item': [start, end]};
     }
///导航控件的脚本处理结束
</script>
");


            // The search combo box and its drop-down grid are rendered straight after the label,
            // so the grid sits next to the box it serves.
            writer.Write(@"
<table width='676' border='0' cellpadding='0' cellspacing='0'>
    <tr>
        <td colspan='3' style='padding-left:50px' >
            " + title97 + @": &nbsp;");
            // The combo box raises CallBack() when its value changes (OnRefChanged). CallBack runs
            // the search and moves the tree to the formula found.
            this.txtInputOrSelectCode.RenderControl(writer);
            // The grid markup follows the combo box directly. The combo opens it through the
            // DropDownPanelID set in Page_Load.
            this.rcbAccountList.RenderControl(writer);
            // Closes the search row with the hidden CallBack button. The next row holds
            // treeContainer, a 200 by 500 pixel box that the tree script renders into, so its id
            // must stay as it is.
            writer.Write(@"&nbsp;&nbsp;&nbsp;            
            <input type='button'  style='display:none;' class='btn_normal' onmouseover=""this.className='btn_hover'""
                onmouseout=""this.className='btn_normal'"" onmousedown=""this.className='btn_normal'""
                value='" + title1004 + @"' onclick='CallBack()' />
        </td>
    </tr>
    <tr>
        <td colspan='3' style='height: 5px'>
        </td>
    </tr>
    <tr>
        <td width='200' valign='top' style='padding-left:10px' >
            <div id='pageContainer' style='margin-left: 1px; margin-right: 1px; margin-bottom: 1px;
                margin-top: 1px; z-index: -1;'>
                <div id='Guider_Panel1'><!--asp:Panel ID='Panel1' runat='server' Visible='true'-->
                    <table border='0' id='contanier' align='left' cellspacing='0' style='height: 98%;
                        width: 100%' cellpadding='0'>
                        <tr>
                            <td align='left' id='tdleft' valign='top' style='width: 200px;'>
                                <div style='border: solid 1px #c2d3df; height: 100%; width: 100%; background-color: White;
                                    overflow: hidden'>
                                    <div id='treeContainer' style='width:200px; height: 500px; overflow: hidden'>
                                    </div>
                                </div>
                            </td>
                        </tr>
                    </table>
                </div><!--asp:Panel-->
            </div>
        </td>
        <td width='476' colspan='2' valign='top' style='padding-left:10px' >
            <table width='100%' border='0' cellpadding='0' cellspacing='0'>
                <tr>
                    <td align='left' valign='top'>
                        <span style='border: 0px solid #F9F9F9; position: inherit; margin-left: 0px; float: left;
                            width: 476px; height: 81px; display:none;'>");
            // The list stays in the page inside a hidden span because the client callbacks fill it
            // and read its selection.
            this.funcDefinitionList.RenderControl(writer);
            // btnInput starts disabled until SetRefBtnState enables it. It calls Jump, which opens
            // the reference address and writes the dialog's return value into the box. For
            // example, with curFormulaName "SUM", the box "1+SUM()" and the return "SUM(A1)", the
            // box becomes "1+SUM(A1)". Without "SUM()" in the box, "1+" becomes "1+SUM(A1)". An
            // empty return leaves the box unchanged.
            writer.Write(@"
                        </span>
                    </td>
                </tr>
                <tr>
                    <td align='left' valign='top'>
                    <span>
                    
                       
                            <input type='button' id='btnInput' name='btnInput' value='参照输入' class='btn_normal'
                                onmouseover=""this.className='btn_hover'"" onmouseout=""this.className='btn_normal'""
                                onmousedown=""this.className='btn_normal'"" disabled='disabled' style='width: 70px;' onclick='Jump()' />
                        
                        
                            请选择运算符：<a style='cursor: hand' onclick=""SetSymbol('\+')""><input type='button' value='+'
                                style='width: 25px' class='btn_normal' /></a>&nbsp;<a style='cursor: hand' onclick=""SetSymbol('\-')""><input
                                    type='button' value='-' style='width: 25px' class='btn_normal' /></a>&nbsp;<a style='cursor: hand'
                                        onclick=""SetSymbol('\*')""><input type='button' value='*' style='width: 25px' class='btn_normal' /></a>&nbsp;<a
                                            style='cursor: hand' onclick=""SetSymbol('/')""><input type='button' value='/' style='width: 25px'
                                                class='btn_normal' /></a>&nbsp;<a style='cursor: hand' onclick=""SetSymbol('(')""><input
                                                    type='button' value='(' style='width: 25px' class='btn_normal' /></a>&nbsp;<a style='cursor: hand'
                                                        onclick=""SetSymbol(')')""><input type='button' value=')' style='width: 25px' class='btn_normal' /></a>
                    </span>
                    </td>
                </tr>
                <tr>
                    <td align='left' valign='top'>
                        <div style='margin-left: 6px; margin-top: 0px'>");
            // Put inside the table cell beneath the operator buttons. SetSymbol and the
            // double-click insert write into this box by its client id.
            this.formulaBox.RenderControl(writer);
            // The verify button calls Call. With an empty box, Call shows a message and sends
            // nothing. Otherwise it sends "Verify:" plus the text, and ReceiveValidate shows a
            // success message or the returned error. OK stores the result of btnOk() in
            // top.window.returnValue. Cancel sets an empty returnValue and closes the dialog
            // through $T.Util.
            writer.Write(@"
                        </div>
                    </td>
                </tr>
                <tr>
                    <td colspan='2' align='left' class='Border_F9'>
                        <input style='width: 70px; margin-right: 46PX' type='button' value='" + title102 + @"'
                            class='btn_normal' onmouseover=""this.className='btn_hover'"" onmouseout=""this.className='btn_normal'""
                            onmousedown=""this.className='btn_normal'"" onclick='Call()' />
                        <input type='button' id='btnOK' name='btnOK' value='确定' class='btn_normal' onmouseover=""this.className='btn_hover'""
                            onmouseout=""this.className='btn_normal'"" onmousedown=""this.className='btn_normal'""
                            onclick='top.window.returnValue=btnOk();'>&nbsp;&nbsp;&nbsp;&nbsp;
                        <input type='button' id='btnCancel' name='btnCancel' value='取消' class='btn_normal'
                            onmouseover=""this.className='btn_hover'"" onmouseout=""this.className='btn_normal'""
                            onmousedown=""this.className='btn_normal'"" onclick='onCancelClick()'>
                        &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;
                    </td>
                </tr>
                <tr>
                    <td><br /><br />
                        <table width='100%' style='height: 300px; overflow: hidden' border='0' cellpadding='0'
                            cellspacing='0'>
                            <tr style='height: 50px;' valign='top'>
                                <td align='left'>
                                    <table width='100%' border='0' cellpadding='0' cellspacing='0'>
                                        <tr>
                                            <td width='60' align='right' style='padding-top: 5px'>
                                                ");
                                                // Each caption label is followed by a cell with a
                                                // fixed id: lblFunc, lblFuncFormat, lblDes, and
                                                // Example further down. The client script replaces
                                                // the text of these cells, so the ids must not
                                                // change.
                                                this.txtFunc.RenderControl(writer);
                                                // Closes the caption cell and writes the lblFunc
                                                // cell with the text GetFuncDefinitionList prepared.
                                                // The tree's click and search handlers later replace
                                                // that text.
                                                writer.Write(@"
                                            </td>
                                            <td id='lblFunc' style='float: left; padding-right: 5px;'>
                                                " + lblFunc + @"
                                            </td>
                                        </tr>
                                    </table>
                                </td>
                            </tr>
                            <tr style='height: 50px;' valign='top'>
                                <td align='left'>
                                    <table width='100%' border='0' cellpadding='0' cellspacing='0'>
                                        <tr>
                                            <td width='60' align='right' style='padding-top: 5px'>");
                                            this.txtFuncFormat.RenderControl(writer);
                                            // Writes the lblFuncFormat cell with its starting text
                                            // from GetFuncDefinitionList.
                                            writer.Write(@"
                                            </td>
                                            <td id='lblFuncFormat' style='float: left; padding-right: 5px;'>
                                                " + lblFuncFormat + @"
                                            </td>
                                        </tr>
                                    </table>
                                </td>
                            </tr>
                            <tr style='height: 60px;' valign='top'>
                                <td align='left' style='vertical-align: top;'>
                                    <table width='100%' border='0' cellpadding='0' cellspacing='0'>
                                        <tr>
                                            <td width='60' valign='top' align='right' style='padding-top: 5px'>");
                                            this.txtDes.RenderControl(writer);
                                            // Writes lblDes, the Example item and the hidden
                                            // inputs. ReceiveServerData passes each reply through
                                            // the temp input before it parses it. FormulaString is
                                            // sent as the data argument of the root LoadTreeNodes
                                            // call and is rendered empty.
                                            writer.Write(@"
                                            </td>
                                            <td id='lblDes' style='float: left; padding-right: 5px;'>
                                                " + lblDes + @"
                                            </td>
                                        </tr>
                                    </table>
                                </td>
                            </tr>
                            <tr valign='top'>
                                <td align='left' style='vertical-align: top;' class='style1'>
                                    <fieldset style='border-color: #EEEEEE'>
                                        <legend style='font-weight: normal'>示例</legend>
                                        <li id='Example' style='float: left; padding-left: 5px'>
                                            " + lblExample + @"
                                        </li>
                                    </fieldset>
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>
            </table>
        </td>
    </tr>
</table>
<span style='border: 0px solid #F9F9F9; position: inherit; margin-left: 0px; float: left;
    margin-top: 0px'>
</span>
<div id='HiddenDomain'>
  <input type='hidden' id='temp' />
  <input type='hidden' id='FormulaString' value='' />
  <input type='hidden' id='__DefalutSelFormula' value='" + __DefalutSelFormula + @"' />
</div>");

            // Second script block. It comes after the markup because Tree.Create renders straight
            // into treeContainer, and after the first block because it uses $F, Show and
            // SetRefBtnState. Tree expansion calls TFGuide.LoadTreeNodes with subsystem 'GL' and
            // the tree callback. A click or double-click on a leaf calls ActiveClick in mode 0 or
            // 1, and ActiveClick gets the details synchronously through TFGuide.GetFormula.
            // loadComplete expands two levels and then selects the default formula node.
            writer.Write(@"
<script language='javascript' type='text/javascript'>
    function onCancelClick()
    {
        top.window.returnValue='';
        new $T.Util().Close();
    }
    var defaultFormula=document.getElementById('__DefalutSelFormula').value;

    function validate(formulas) {
        if (formulas.length > 10000) {
            Talert(UIPGetResouce('FormReport', 'FP0180'), 5);
            return;
        }
    }

    var FormulaItem =function() {
            var Example = '';
            var FormulaCode = '';
            var FormulaDescription = '';
            var  FormulaFormat = '';
            var FormulaHelp = '';
            var FormulaId = '';
            var FormulaName = '';
            var FormulaTitle = '';
            var IsHasReference =false;
            var ReferenceUrl = '';
            var ShowIndex = 0;
            var TypeID = '';
  }
    
    //mode 0单击 1双击
    function ActiveClick(id,mode) {
        var objCurrent = new FormulaItem();
        objCurrent = TFGuide.GetFormula(id).value;

        objCurrent.FormulaFormat = htmlDecode(HtmlDecode(objCurrent.FormulaFormat));
        if (objCurrent != null || objCurrent != '' || objCurrent != undefined) {
            var lblFunc = document.getElementById('lblFunc');
            if (objCurrent.FormulaDescription == undefined)
                lblFunc.innerText = '';
            else
                lblFunc.innerText = htmlDecode(objCurrent.FormulaHelp);

            var lblFuncFormat = document.getElementById('lblFuncFormat');
            if (objCurrent.FormulaFormat == undefined)
                lblFuncFormat.innerText = '';
            else
                lblFuncFormat.innerText = htmlDecode(HtmlDecode(objCurrent.FormulaFormat));

            var lblDes = document.getElementById('lblDes');
            if (objCurrent.FormulaDescription == undefined)
                lblDes.innerText = '';
            else
                lblDes.innerText = htmlDecode(objCurrent.FormulaDescription);

            var example = document.getElementById('Example');
            if ((objCurrent.Example == undefined) && (objCurrent.FormulaFormat == undefined))
                example.innerText = '';
            else if ((objCurrent.Example == undefined || objCurrent.Example == '') && (objCurrent.FormulaFormat != ''))
                example.innerText = htmlDecode(HtmlDecode(objCurrent.FormulaFormat));
            else
                example.innerText = htmlDecode(HtmlDecode(objCurrent.Example));

            ///开始设置公式
            var formulaText = '', symbol = '';
            if (objCurrent.FormulaName == '+' || objCurrent.FormulaName == '-' || objCurrent.FormulaName == '*' || objCurrent.FormulaName == '/') {
                symbol = objCurrent.FormulaName;
            }
            SetRefBtnState(objCurrent.IsHasReference, objCurrent.ReferenceUrl, objCurrent.FormulaName);
            if (mode == 1) {
                var formulaTextElement = document.getElementById('" + this.formulaBox.ClientID + @"');
                var formulaText = formulaTextElement.value;
                if (formulaText.length == 0) {
                    if (symbol == '') {
                        formulaTextElement.value = objCurrent.FormulaFormat;
                    }
                    else {
                        formulaTextElement.value = objCurrent.FormulaName;
                    }
                }
                else {
                    if (formulaText.charAt(formulaText.length - 1) == '+' || formulaText.charAt(formulaText.length - 1) == '-' || formulaText.charAt(formulaText.length - 1) == '*' || formulaText.charAt(formulaText.length - 1) == '/' || formulaText.charAt(formulaText.length - 1) == '(') {
                        if (symbol == '')
                            formulaTextElement.value = formulaText + objCurrent.FormulaFormat;
                    }
                    else {
                        formulaTextElement.value = formulaText + symbol;
                    }
                }
                // 光标聚焦在文本框未尾 add by devuser2 2012.3.12
                TextFocus.setCursorPosition(formulaTextElement, formulaTextElement.value.length);
               
            }
        }
    }
///加载树上的数据
    var treeObj, maxLevel = 0;
    $F.C.UI.Tree.Create({
        renderTo: 'treeContainer',
        hasRoot: false,
        //root: '总账',
        expand: function (nodeValue, nodeLevel, callback, tree) {
            if (treeObj == undefined) {
                treeObj = tree;
            }
            if (nodeValue == 'root') {
                var data = document.getElementById('FormulaString').value;
                TFGuide.LoadTreeNodes(nodeValue, data, 'GL', callback);
            }
            else {
                TFGuide.LoadTreeNodes(nodeValue.split('#')[0], data, 'GL', callback);
            }
            var node = tree.GetSelectedNode();

        },
        click: function (node) {
            //点击树后事件
            //NodeClicked(node);
            if (node.isLeaf == true) {
                ActiveClick(node.value.split('#')[0],0);
            }
        },
        dblClick: function (node) {
            //alert(2);
            if (node.isLeaf == true) {
                ActiveClick(node.value.split('#')[0],1);
            }
        },
        loadComplete: function (tree, root) {
            if (tree.root.nodes.length > 0) {
                for (var i = 0; i < tree.root.nodes.length; i++) {
                    root.GetNodes()[i].Toggle(function (node) {
                        for (var j = 0; j < node.GetNodes().length; j++) {
                            //node.ItemClick();
                            if (node.GetNodes()[j] != undefined)
                                if (node.GetNodes()[j].isLeaf == false) {
                                    node.GetNodes()[j].Toggle(function (node) {
                                        var selNode;
                                        if (defaultFormula.length < 1) {
                                            //selNode = treeObj.FindNodeByValue('9957AADE-81C1-490E-90D9-ADC574860EAA');//guid总账函数
                                            selNode = treeObj.FindNodeByValue('9'); //总账函数
                                        }
                                        else {
                                            selNode = treeObj.FindNodeByValue(defaultFormula);
                                        }
                                        if (selNode != null) {
                                            selNode.Select();
                                            selNode.ItemClick();
                                        }
                                        //maxLevel = node.GetNodes()[0].level;
                                    });
                                }
                        }
                    });
                }
            }
        },
        Select: function () {
        }
    });

    ///初始数据加载
    void function () 
    {
        if (document.readyState == 'complete') {
            DefaultSelect();
        }
        else {
            document.onreadystatechange = function () {
                if (document.readyState == 'complete') {
                    DefaultSelect();
                }
            }
        }
    } ();

    function DefaultSelect() {
        //var t = setTimeout(SelectNode, T) 
    }
</script>

<script type='text/javascript'>
    //add by devuser2 2012.3.12
    var TextFocus = {

        /*
        * 获取光标位置
        * @Method getCursorPosition
        * @param t element
        * @return number
        */
        getCursorPosition: function (t) {
            if (document.selection) {
                t.focus();
                var ds = document.selection;
                var range = ds.createRange();
                var stored_range = range.duplicate();
                stored_range.moveToElementText(t);
                stored_range.setEndPoint('EndToEnd', range);
                t.selectionStart = stored_range.text.length - range.text.length;
                t.selectionEnd = t.selectionStart + range.text.length;
                return t.selectionStart;
            } else return t.selectionStart
        },


        /*
        * 设置光标位置
        * @Method setCursorPosition
        * @param t element
        * @param p number
        * @return
        */
        setCursorPosition: function (t, p) {
            this.sel(t, p, p);
        },

        /*
        * 插入到光标后面
        * @Method add
        * @param t element
        * @param txt String
        * @return
        */
        add: function (t, txt) {
            var val = t.value;
            if (document.selection) {
                t.focus()
                document.selection.createRange().text = txt;
            } else {
                var cp = t.selectionStart;
                var ubbLength = t.value.length;
                var s = t.scrollTop;
                //    document.getElementById('aaa').innerHTML += s + '<br/>';
                t.value = t.value.slice(0, t.selectionStart) + txt + t.value.slice(t.selectionStart, ubbLength);
                this.setCursorPosition(t, cp + txt.length);
                //    document.getElementById('aaa').innerHTML += t.scrollTop + '<br/>';
                firefox = navigator.userAgent.toLowerCase().match(/firefox\/([\d\.]+)/) && setTimeout(function () {
                    if (t.scrollTop != s) t.scrollTop = s;
                }, 0)

            };
        },


        /*
        * 删除光标 前面或者后面的 n 个字符
        * @Method del
        * @param t element
        * @param n number  n>0 后面 n<0 前面
        * @return
        * 重新设置 value 的时候 scrollTop 的值会被清0
        */
        del: function (t, n) {
            var p = this.getCursorPosition(t);
            var s = t.scrollTop;
            var val = t.value;
            t.value = n > 0 ? val.slice(0, p - n) + val.slice(p) :
                        val.slice(0, p) + val.slice(p - n);
            this.setCursorPosition(t, p - (n < 0 ? 0 : n));
            firefox = navigator.userAgent.toLowerCase().match(/firefox\/([\d\.]+)/) && setTimeout(function () {
                if (t.scrollTop != s) t.scrollTop = s;
            }, 10)
        },

        /*
        * 选中 s 到 z 位置的文字
        * @Method sel
        * @param t element
        * @param s number
        * @param z number
        * @return
        */
        sel: function (t, s, z) {
            if (document.selection) {
                var range = t.createTextRange();
                range.moveEnd('character', -t.value.length);
                range.moveEnd('character', z);
                range.moveStart('character', s);
                range.select();
            } else {
                t.setSelectionRange(s, z);
                t.focus();
            }

        },


        /*
        * 选中一个字符串
        * @Method sel
        * @param t element
        * @param s String
        * @return
        */
        selString: function (t, s) {
            var index = t.value.indexOf(s);
            index != -1 ? this.sel(t, index, index + s.length) : false;
        }

    }
</script>");
        }
    }
}
