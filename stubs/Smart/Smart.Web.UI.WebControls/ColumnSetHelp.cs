// Stand-in for Smart.Web.UI.WebControls.ColumnSetHelp, which no part holds: written from its callers.
using System;

namespace Smart.Web.UI.WebControls
{
    public class ColumnSetHelp
    {
        public static void SetGridColumns(object gridDoc1, string p1, string p2, string p3, string p4, string p5, string p6)
        {
            throw new NotImplementedException();
        }
    }
}
