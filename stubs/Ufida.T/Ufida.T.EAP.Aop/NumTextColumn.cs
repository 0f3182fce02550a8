// Stand-in for Ufida.T.EAP.Aop.NumTextColumn, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class NumTextColumn
    {
        public string ColumnName { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }
        public string Name { get; set; }
        public bool AllowNull { get; set; }
        public string HeaderText { get; set; }
        public string Title { get; set; }
        public bool AllowZero { get; set; }

        public NumTextColumn()
        {
        }

        public NumTextColumn(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public string FieldType { get; set; }
        public int Precision { get; set; }
        public string DataType { get; set; }
        public dynamic MLength { get; set; }
        public bool ReadOnly { get; set; }
    }
}
