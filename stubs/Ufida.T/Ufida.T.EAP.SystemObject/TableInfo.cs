// Stand-in for Ufida.T.EAP.SystemObject.TableInfo, a voucher table's layout (its columns), which no part holds: the grid's TableInfo, with the voucher's columns and column groups.
namespace Ufida.T.EAP.SystemObject
{
    public class TableInfo : Ufida.T.EAP.SystemObject.TongGrid.TableInfo
    {
        public new System.Collections.Generic.IList<TableColumnGroupInfo> ColumnGroups { get; set; }
        public new System.Collections.Generic.IList<TableColumnInfo> Columns { get; set; }
    }
}
