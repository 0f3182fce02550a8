// Stand-in for Ufida.T.EAP.DataStruct.Context.LinkColumn, which no part holds: a link column of the platform's grid (a TongColumn, as the pages cast it), written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class LinkColumn : global::Ufida.T.EAP.WebControls.Grid.TongColumn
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

        /// <summary>Runs the action on the column (a page sets its captions so); the column itself.</summary>
        public LinkColumn Fluent(System.Action<LinkColumn> p0)
        {
            p0(this);
            return this;
        }

        public dynamic EditMode { get; set; }
        public string ColumnType { get; set; }
    }
}
