// Stand-in for Ufida.T.EAP.WebControls.Grid.CheckBoxColumn: a check-box column of the platform's grid; its Name and Title
// are the grid column's.
using System;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class CheckBoxColumn : TongColumn
    {
        public CheckBoxColumn()
        {
        }

        public CheckBoxColumn(string columnName, string headerText) : base(columnName, headerText)
        {
        }

        public bool AllowEdit { get; set; }
        public bool AllowZero { get; set; }
        public string MaxValue { get; set; }
        public string MinValue { get; set; }
        public string RefDataSource { get; set; }
        public string RefLinkField { get; set; }
        public object EditMode { get; set; }
        public string OnClientClick { get; set; }
        public bool AllowSorting { get; set; }
        public string ColumnType { get; set; }
        public int MaxLength { get; set; }
        public string UserPrompt { get; set; }


        /// <summary>Runs the action on the column (a page sets its captions so); the column itself.</summary>
        public CheckBoxColumn Fluent(System.Action<CheckBoxColumn> p0)
        {
            p0(this);
            return this;
        }

        public string FieldName { get; set; }
        public string ExtendedProperties { get; set; }
        public dynamic VerticalAlign { get; set; }
        public bool HiddenNullValue { get; set; }

        protected override void RenderValue(System.Web.UI.HtmlTextWriter writer, object value)
        {
            writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Type, "checkbox");
            if (value is bool ? (bool)value : string.Equals(System.Convert.ToString(value), "true", System.StringComparison.OrdinalIgnoreCase))
            {
                writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Checked, "checked");
            }
            if (ReadOnly)
            {
                writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Disabled, "disabled");
            }
            writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }

        public bool Disabled { get; set; }
    }
}