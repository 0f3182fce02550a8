// Stand-in for Ufida.T.EAP.WebControls.Grid.TongGrid, the platform's grid, which no part holds: holds its data as a table
// (a bound list becomes one, a column a property) and renders it as an HTML table, a hidden column as hidden cells.
// A web control, as its callers cast it: its width and height are the web control's.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class TongGrid : global::Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl, IPostBackDataHandler
    {
        /// <summary>Takes the rows that the browser posts for the grid (JSON) as its data, in the columns of
        /// the table that it holds where it holds one, as a postback gives them.</summary>
        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (string.IsNullOrEmpty(posted))
            {
                return false;
            }
            // The rows alone (an array, as GridHelper reads them) or ConvertJSON's object of columns and rows.
            var token = Newtonsoft.Json.Linq.JToken.Parse(posted);
            var rows = AjaxPro.JavaScriptObject.From(token as Newtonsoft.Json.Linq.JObject ?? new Newtonsoft.Json.Linq.JObject { { "Rows", token } });
            DataTable postedTable = dataSource != null ? Ufida.T.EAP.UIP.ConvertJSON.ConvertJSONObjectToDataTable(dataSource, rows, null)
                : Ufida.T.EAP.UIP.ConvertJSON.ConvertJSONObjectToDataTable(rows, null);
            dataSource = AutoKeepDtoState && dataSource != null ? KeepRowStates(dataSource, postedTable, rows) : postedTable;
            return true;
        }

        /// <summary>A grid that keeps its rows' state: the rows that it holds take the posted values, row by row in order
        /// (a row posted beyond them is added); a row whose values the post changes is Modified, the others Unchanged.</summary>
        private static DataTable KeepRowStates(DataTable kept, DataTable posted, AjaxPro.JavaScriptObject rows)
        {
            kept.AcceptChanges();
            object[] postedRows = rows.ContainsKey("Rows") ? rows["Rows"] as object[] ?? new object[0] : new object[0];
            object[] columns = rows.ContainsKey("Columns") ? rows["Columns"] as object[] ?? new object[0] : new object[0];
            for (int i = 0; i < posted.Rows.Count; i++)
            {
                DataRow row = i < kept.Rows.Count ? kept.Rows[i] : kept.Rows.Add();
                var members = i < postedRows.Length ? postedRows[i] as AjaxPro.JavaScriptObject : null;
                foreach (DataColumn column in posted.Columns)
                {
                    bool given = members != null ? members.ContainsKey(column.ColumnName)
                        : columns.Any(c => string.Equals(Convert.ToString(c), column.ColumnName, StringComparison.OrdinalIgnoreCase));
                    if (given && !Equals(row[column.ColumnName], posted.Rows[i][column]))
                    {
                        row[column.ColumnName] = posted.Rows[i][column];
                    }
                }
            }
            return kept;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }

        public new AttributeCollection Attributes { get; set; } = new AttributeCollection(new StateBag());
        public string OnValueChange { get; set; }
        public string OnEnterRow { get; set; }
        public List<dynamic> Columns { get; set; } = new List<dynamic>();
        private DataTable dataSource;

        /// <summary>The grid's data: a table as given, or a list of objects as a table of their properties.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value as DataTable ?? ToTable(value as IEnumerable); }
        }

        public bool RowHeaderVisible { get; set; }
        public bool ReadOnly { get; set; }
        public bool FillMargins { get; set; }
        public new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        public new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }
        public System.Drawing.Color ActiveCellColor { get; set; }
        public string ClientRuntimePath { get; set; }
        public string ContainerID { get; set; }
        public string CssPath { get; set; }
        public string CurrentColumnName { get; set; }
        public int CurrentRowIndex { get; set; }
        public string FrozenAlternatingCellStyleName { get; set; }
        public string FrozenAlternatingRowStyleName { get; set; }
        public string FrozenCellStyleName { get; set; }
        public string FrozenMultirowHeaderXml { get; set; }
        public string FrozenRowStyleName { get; set; }
        public string FrozenTotalCellStyleName { get; set; }
        public string FrozenTotalRowStyleName { get; set; }
        public string ImgPath { get; set; }
        public string MouseOverRowStyleName { get; set; }
        public string SelectedRowStyleName { get; set; }
        public bool StatusBarVisible { get; set; }
        public int PageSize { get; set; }
        public bool ShowRowCheckBox { get; set; }
        public bool ColumnSizeable { get; set; }
        public bool AutoSelect { get; set; }
        public bool AddCopyData { get; set; }
        public bool AllowCopyNew { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowSorting { get; set; }
        public object SelectionMode { get; set; }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
        }

        private static DataTable ToTable(IEnumerable items)
        {
            if (items == null)
            {
                return null;
            }
            var table = new DataTable();
            System.ComponentModel.PropertyDescriptorCollection properties = null;
            foreach (object item in items)
            {
                if (properties == null)
                {
                    properties = System.ComponentModel.TypeDescriptor.GetProperties(item);
                    foreach (System.ComponentModel.PropertyDescriptor property in properties)
                    {
                        table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
                    }
                }
                DataRow row = table.NewRow();
                foreach (System.ComponentModel.PropertyDescriptor property in properties)
                {
                    row[property.Name] = property.GetValue(item) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // A grid given no columns (the column-set engine, which would give them, isn't here) shows its data's columns.
            List<dynamic> Columns = this.Columns.Count > 0 || dataSource == null ? this.Columns
                : dataSource.Columns.Cast<DataColumn>().Select(c => (dynamic)new TongColumn(c.ColumnName, c.ColumnName)).ToList();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (object c in Columns)
            {
                var column = c as TongColumn;
                if (column != null)
                {
                    if (!column.Visible)
                    {
                        writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
                    }
                    writer.AddAttribute("data-column", column.ColumnName);
                    writer.RenderBeginTag(HtmlTextWriterTag.Th);
                    writer.WriteEncodedText(column.HeaderText ?? string.Empty);
                    writer.RenderEndTag();
                }
            }
            writer.RenderEndTag();
            if (dataSource != null)
            {
                foreach (DataRow row in dataSource.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    foreach (object c in Columns)
                    {
                        var column = c as TongColumn;
                        if (column != null)
                        {
                            object value = column.ColumnName != null && dataSource.Columns.Contains(column.ColumnName) ? row[column.ColumnName] : null;
                            column.RenderCell(writer, value == DBNull.Value ? null : value);
                        }
                    }
                    writer.RenderEndTag();
                }
            }
            writer.RenderEndTag();
        }

        public void setCellEnable(int p0, string p1, bool p2)
        {
            throw new NotImplementedException();
        }

        /// <summary>Shows or hides the grid's column of the name; a grid without that column is left as it is.</summary>
        public void SetColumnVisible(string p0, bool p1)
        {
            TongColumn column = ColumnFromName(p0);
            if (column != null)
            {
                column.Visible = p1;
            }
        }

        public bool IsRenderDefaultRow { get; set; }
        public bool ColumnMovable { get; set; }
        public bool TotalRowVisible { get; set; }
        public bool AutoKeepDtoState { get; set; }
        public object SortOption { get; set; }
        public int RowHeaderStartIndex { get; set; }
        public string AfterLoadGrid { get; set; }
        public bool AllowPaging { get; set; }
        public string OnColumnResize { get; set; }
        public Ufida.T.EAP.SystemObject.TongGrid.TableInfo TableInfo { get; set; }

        /// <summary>The grid's column of the name; null where it has none.</summary>
        public TongColumn ColumnFromName(string p0)
        {
            foreach (object c in Columns)
            {
                var column = c as TongColumn;
                if (column != null && column.ColumnName == p0)
                {
                    return column;
                }
            }
            return null;
        }

        /// <summary>Keeps the table layout and makes the grid's columns of its columns (one each, shown and editable as the
        /// layout says), in place of those it had.</summary>
        public void LoadTableInfo(Ufida.T.EAP.SystemObject.TongGrid.TableInfo infoDetail)
        {
            TableInfo = infoDetail;
            Columns.Clear();
            foreach (var column in infoDetail.Columns ?? new List<Ufida.T.EAP.SystemObject.TongGrid.TableColumnInfo>())
            {
                // A voucher column (SystemObject's) holds its name in a member of its own: the field's name is the same.
                Columns.Add(new TongColumn(Convert.ToString(column.Name ?? column.FieldName), column.Title) { Visible = column.Visible, ReadOnly = column.ReadOnly });
            }
        }

        /// <summary>Puts the column in at the index.</summary>
        public void InsertColumn(int p0, CheckBoxColumn checkbox)
        {
            Columns.Insert(p0, checkbox);
        }

        /// <summary>Lets the user edit the grid's column of the name, or not; a grid without that column is left as it is.</summary>
        public void SetColumnEnabled(string columnName, bool p1)
        {
            TongColumn column = ColumnFromName(columnName);
            if (column != null)
            {
                column.ReadOnly = !p1;
            }
        }

        public bool AutoGenerateColumns { get; set; }
        public System.Web.UI.WebControls.Unit RowHeight { get; set; }
        public int EmptyRowCount { get; set; }
        public string OnRowClick { get; set; }
        public string ColumnForSaveOrder { get; set; }
        public new bool Enabled { get; set; }
        public int ScrollBarRowCount { get; set; }
        public string OnRowClicked { get; set; }
        public string OnRowDblClicked { get; set; }
        public bool ShowPopToolBar { get; set; }
        public string OnRowDeleting { get; set; }
        public dynamic FrozenColumns { get; set; }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        /// <summary>Adds a column after the grid's others.</summary>
        public void AddColumn(object colSelect)
        {
            Columns.Add(colSelect);
        }

        public string OnRowDataCheck { get; set; }
        public string ParentFieldName { get; set; }
        public string IndentedColumn { get; set; }
        public string IndentedLevelColumn { get; set; }
        public int IndentedStartIndex { get; set; }
        public string AfterClientDTOBind { get; set; }
        public bool FrozenMultiSelect { get; set; }
        public string OnRowReturnKeyStroked { get; set; }
        public string OnComboClick { get; set; }

        /// <summary>The cells (row, column) that the page made not editable.</summary>
        public HashSet<KeyValuePair<int, string>> DisabledCells { get; } = new HashSet<KeyValuePair<int, string>>();

        /// <summary>Makes the cell of the row and column editable or not.</summary>
        public void setEnableCell(int i, string p1, bool p2)
        {
            if (p2)
            {
                DisabledCells.Remove(new KeyValuePair<int, string>(i, p1));
            }
            else
            {
                DisabledCells.Add(new KeyValuePair<int, string>(i, p1));
            }
        }

        /// <summary>As for a grid's layout, from a voucher table's columns (where it has its own, else the grid layout's).</summary>
        public void LoadTableInfo(Ufida.T.EAP.SystemObject.TableInfo tbTemplate)
        {
            LoadTableInfo((Ufida.T.EAP.SystemObject.TongGrid.TableInfo)tbTemplate);
            if (tbTemplate.Columns != null)
            {
                Columns.Clear();
                foreach (var column in tbTemplate.Columns)
                {
                    Columns.Add(new TongColumn(column.Name, column.Title) { Visible = column.Visible, ReadOnly = column.ReadOnly });
                }
            }
        }

        /// <summary>The grid's columns, as the platform's columns.</summary>
        public IEnumerable<TongColumn> TongColumns
        {
            get { return System.Linq.Enumerable.OfType<TongColumn>(Columns); }
        }

        public bool EnableFreeItem { get; set; }
        public bool QuickSum { get; set; }

        public string MultirowHeaderXml { get; set; }

        /// <summary>Drops the grid's columns and data.</summary>
        public void Clear()
        {
            Columns.Clear();
            dataSource = null;
        }

        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit RowHeaderWidth { get; set; }
        public new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit BorderWidth { get; set; }
        public bool AllowCustomPaging { get; set; }

        public int RowCount { get; set; }
        public string OnRefClick { get; set; }
        public new int TabIndex { get; set; }

        public bool AllowCopy { get; set; }
        public string OnRowCopied { get; set; }

        public bool GridSizeable { get; set; }

        /// <summary>The rows that the user selected in the grid.</summary>
        public System.Data.DataRow[] SelectedRows { get; set; } = new System.Data.DataRow[0];
        public System.Drawing.Color MouseOverCellColor { get; set; }
        public dynamic TableID { get; set; }
        public string BeforeCellEdit { get; set; }

        public System.Drawing.Color SelectedCellColor { get; set; }
        public string OnCellDataCheck { get; set; }
    }
}
