// Stand-in for Smart.Web.UI.WebControls.SmartGridColumn, which no part holds: written from its callers.
using System;

namespace Smart.Web.UI.WebControls
{
    public class SmartGridColumn
    {
        public string ColumnName { get; set; }

        public bool Visible { get; set; }
    }
}
