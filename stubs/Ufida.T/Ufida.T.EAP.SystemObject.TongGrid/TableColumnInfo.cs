// Stand-in for Ufida.T.EAP.SystemObject.TongGrid.TableColumnInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.SystemObject.TongGrid
{
    public class TableColumnInfo
    {
        public bool ShowSysField { get; set; }
        public bool AllowUserDef { get; set; }
        public string FieldType { get; set; }
        public string DtoProp { get; set; }
        public string FieldName { get; set; }
        public string Title { get; set; }
        public string OriginalTitle { get; set; }
        public object ID { get; set; }
        public int ColIndex { get; set; }
        public object Name { get; set; }
        public bool Visible { get; set; }
        public bool AllowNull { get; set; }
        public bool ReadOnly { get; set; }
        public object DefaultValue { get; set; }
        public object Width { get; set; }
        public object SortDirection { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }

        public void SetFieldValue(string p0, bool p1)
        {
            throw new NotImplementedException();
        }

        public bool getAllowDefineProp(string p0)
        {
            throw new NotImplementedException();
        }

        public dynamic GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
