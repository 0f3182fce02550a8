// Stand-in for Ufida.T.EAP.WebControls.Grid.TongColumn: a column of the platform's grid, bound to a column of its data; a Smart grid column, as the pages cast it.
using System.Web.UI;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class TongColumn : Smart.Web.UI.WebControls.SmartGridColumn
    {
        public TongColumn()
        {
            Visible = true;
        }

        public TongColumn(string columnName, string headerText)
        {
            ColumnName = columnName;
            Visible = true;
            HeaderText = headerText;
        }

        public string HeaderText { get; set; }
        public bool ReadOnly { get; set; }
        public System.Web.UI.WebControls.Unit Width { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign HorizontalAlign { get; set; }

        /// <summary>The type of the column's values, by its full name.</summary>
        public string DataType { get; set; }

        /// <summary>The most characters that can be typed in.</summary>
        public int MLength { get; set; }

        /// <summary>The decimal places of the column's numbers.</summary>
        public int Precision { get; set; }

        /// <summary>Writes a cell holding the value; a hidden column's cell is hidden.</summary>
        public virtual void RenderCell(HtmlTextWriter writer, object value)
        {
            if (!Visible)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            }
            writer.AddAttribute("data-column", ColumnName);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            RenderValue(writer, value);
            writer.RenderEndTag();
        }

        protected virtual void RenderValue(HtmlTextWriter writer, object value)
        {
            writer.WriteEncodedText(value == null ? string.Empty : value.ToString());
        }

        public string FieldName { get; set; }
        public bool AllowZero { get; set; }
        public string MaxValue { get; set; }
        public string MinValue { get; set; }
        /// <summary>The column's name: the data column that it is bound to (ColumnName), as the pages set it.</summary>
        public string Name
        {
            get { return ColumnName; }
            set { ColumnName = value; }
        }

        public string RefDataSource { get; set; }
        public string RefLinkField { get; set; }
        /// <summary>The column's title: its header (HeaderText), as the pages set it.</summary>
        public string Title
        {
            get { return HeaderText; }
            set { HeaderText = value; }
        }

        public bool AllowSorting { get; set; }

        public int MaxLength { get; set; }
        public string Format { get; set; }
    }
}
