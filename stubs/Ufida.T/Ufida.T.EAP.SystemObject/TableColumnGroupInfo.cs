// Stand-in for Ufida.T.EAP.SystemObject.TableColumnGroupInfo, which no part holds: written from its callers; the grid's column group, with the voucher's column and child groups.
namespace Ufida.T.EAP.SystemObject
{
    public class TableColumnGroupInfo : Ufida.T.EAP.SystemObject.TongGrid.TableColumnGroupInfo
    {
        public new string Name { get; set; }
        public new string ID { get; set; }
        public bool IsLeafColumn { get; set; }
        public new TableColumnInfo Column { get; set; }

        public new System.Collections.Generic.List<TableColumnGroupInfo> ColumnGroups { get; set; }
        public dynamic Parent { get; set; }
        public dynamic ColumnID { get; set; }
    }
}
