// Stand-in for Ufida.T.EAP.WebControls.Grid.TextBoxColumn: a text column of the platform's grid.
using System;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class TextBoxColumn : TongColumn
    {
        public bool AllowZero { get; set; }
        public bool AllowEdit { get; set; }
        public string MaxValue { get; set; }
        public string MinValue { get; set; }
        public string OnValueChange { get; set; }
        public string RefDataSource { get; set; }
        public string RefLinkField { get; set; }

        public TextBoxColumn()
        {
        }

        public TextBoxColumn(string columnName, string headerText) : base(columnName, headerText)
        {
        }

        public string Format { get; set; }
        public string UserPrompt { get; set; }

        public int MaxLength { get; set; }
        public bool AllowNull { get; set; }

        public bool AllowSorting { get; set; }
        public object EditMode { get; set; }
            public int Precision { get; set; }

        public string FieldName { get; set; }
        public bool IsMergeColumn { get; set; }

        /// <summary>Runs the action on the column (a page sets its captions so); the column itself.</summary>
        public TextBoxColumn Fluent(System.Action<TextBoxColumn> p0)
        {
            p0(this);
            return this;
        }
    }
}
