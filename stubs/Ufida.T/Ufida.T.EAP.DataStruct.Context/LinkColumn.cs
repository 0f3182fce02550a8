// Stand-in for Ufida.T.EAP.DataStruct.Context.LinkColumn, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class LinkColumn
    {
        public LinkColumn()
        {
        }

        /// <summary>A column of the field name, headed by the text.</summary>
        public LinkColumn(string p0, string p1)
        {
            ColumnName = Name = FieldName = p0;
            HeaderText = Title = p1;
        }

        public string LinkText { get; set; }
        public string OnClientClick { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }
        public string ColumnName { get; set; }
        public bool AllowZero { get; set; }
        public string MaxValue { get; set; }
        public string MinValue { get; set; }
        public string Name { get; set; }
        public bool ReadOnly { get; set; }
        public string RefDataSource { get; set; }
        public string RefLinkField { get; set; }

        /// <summary>Runs the action on the column (a page sets its captions so); the column itself.</summary>
        public LinkColumn Fluent(System.Action<LinkColumn> p0)
        {
            p0(this);
            return this;
        }

        public string FieldName { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign HorizontalAlign { get; set; }
        public bool Visible { get; set; }

        public dynamic EditMode { get; set; }
        public string ColumnType { get; set; }

        public string HeaderText { get; set; }
        public string Title { get; set; }
    }
}
