// Stand-in for Ufida.T.EAP.SystemObject.TongGrid.TableInfo, a grid's table layout, which no part holds: written from its callers. Ufida.T.EAP.SystemObject.TableInfo (a voucher table's layout) derives from it, as its callers convert it.

namespace Ufida.T.EAP.SystemObject.TongGrid
{
    public class TableInfo : Ufida.T.EAP.Domains.DTO
    {
        public System.Collections.Generic.IList<TableColumnGroupInfo> ColumnGroups { get; set; }
        public System.Collections.Generic.IList<TableColumnInfo> Columns { get; set; }

        public string ParentFieldName { get; set; }

        public string DtoName { get; set; }
        public string Title { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public string Name { get; set; }
        public System.Collections.Generic.Dictionary<string, Ufida.T.EAP.WebControls.Grid.GridButtonInfo> AssistGridButton { get; set; }

        public bool AllowAdd { get; set; }
        public bool AllowCopyNew { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowInsert { get; set; }
        public int EmptyRowCount { get; set; }
        public string OnEnterRow { get; set; }
        public string OnRowAdding { get; set; }
        public string OnRefCboClick { get; set; }

        public bool IsSumDetail { get; set; }
        public bool Visible { get; set; }
        public string SumFrom { get; set; }
        public string TableType { get; set; }
        public string ParentTable { get; set; }
        public dynamic DynPropertyString { get; set; }
        public bool EnableSeparate { get; set; }
        public dynamic VoucherID { get; set; }
        public object OriginalTitle { get; set; }

        public void SaveDynPropertyToField(string p0)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>The column of the name, or null.</summary>
        public dynamic FindColumn(string p0)
        {
            foreach (TableColumnInfo column in Columns ?? new System.Collections.Generic.List<TableColumnInfo>())
            {
                if (string.Equals(System.Convert.ToString(column.Name), p0, System.StringComparison.OrdinalIgnoreCase))
                {
                    return column;
                }
            }
            return null;
        }

        public bool AllowCopy { get; set; }
        public bool TotalRowVisible { get; set; }
        public bool ReadOnly { get; set; }

        public int TabIndex { get; set; }
        public string ChildFieldName { get; set; }
    }
}
