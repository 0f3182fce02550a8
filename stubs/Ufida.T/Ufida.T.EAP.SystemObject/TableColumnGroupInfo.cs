// Stand-in for Ufida.T.EAP.SystemObject.TableColumnGroupInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.SystemObject
{
    public class TableColumnGroupInfo : Ufida.T.EAP.SystemObject.TongGrid.TableColumnGroupInfo
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public string Title { get; set; }
        public bool IsLeafColumn { get; set; }
        public TableColumnInfo Column { get; set; }

        public System.Collections.Generic.List<TableColumnGroupInfo> ColumnGroups { get; set; }
        public dynamic Parent { get; set; }
        public int ColIndex { get; set; }
        public bool Visible { get; set; }
        public object ParentGroupID { get; set; }
        public dynamic ColumnID { get; set; }

        public object GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, int p1)
        {
            throw new NotImplementedException();
        }
    }
}
