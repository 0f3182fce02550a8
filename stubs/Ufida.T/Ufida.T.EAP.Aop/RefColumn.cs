// Stand-in for Ufida.T.EAP.Aop.RefColumn, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class RefColumn
    {
        public RefColumn()
        {
        }

        public RefColumn(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public bool ReadOnly { get; set; }
        public bool Visible { get; set; }
        public string DataType { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }

        public bool AllowNull { get; set; }
        public bool AllowEdit { get; set; }
    }
}
