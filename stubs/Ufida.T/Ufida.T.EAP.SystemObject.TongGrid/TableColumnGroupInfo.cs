// Stand-in for Ufida.T.EAP.SystemObject.TongGrid.TableColumnGroupInfo: a grid's column group (its column, or its child groups), the name under which the grid pages know Ufida.T.EAP.SystemObject.TableColumnGroupInfo (which derives from it).
namespace Ufida.T.EAP.SystemObject.TongGrid
{
    public class TableColumnGroupInfo : Ufida.T.EAP.Domains.DTO
    {
        public TableColumnInfo Column { get; set; }
        public System.Collections.Generic.IList<TableColumnGroupInfo> ColumnGroups { get; set; }
        public string Title { get; set; }
        public int ColIndex { get; set; }
        public int ColumnLevel { get; set; }
        public bool Visible { get; set; }
        public object ParentGroupID { get; set; }
    }
}
