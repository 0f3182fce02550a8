// Stand-in for Ufida.T.EAP.SystemObject.TableInfo, a voucher table's layout (its columns), which no part holds.
namespace Ufida.T.EAP.SystemObject
{
    public class TableInfo : Ufida.T.EAP.Domains.DTO
    {
        public System.Collections.Generic.List<dynamic> ColumnGroups { get; set; }
        public System.Collections.Generic.List<dynamic> Columns { get; set; }

        public dynamic ID { get; set; }
        public bool IsSumDetail { get; set; }
        public bool Visible { get; set; }
        public string Name { get; set; }
        public string SumFrom { get; set; }
        public string DtoName { get; set; }
        public string TableType { get; set; }
        public string ParentTable { get; set; }
        public dynamic DynPropertyString { get; set; }
        public string ParentFieldName { get; set; }
        public bool EnableSeparate { get; set; }
        public dynamic VoucherID { get; set; }
        public string Title { get; set; }
        public object OriginalTitle { get; set; }

        public object GetDynamicFieldValue(string p0)
        {
            throw new System.NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, object p1)
        {
            throw new System.NotImplementedException();
        }

        public void SaveDynPropertyToField(string p0)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveDynamicFieldValue(string p0)
        {
            throw new System.NotImplementedException();
        }

        public dynamic FindColumn(string p0)
        {
            throw new System.NotImplementedException();
        }

        public int TabIndex { get; set; }
        public string ChildFieldName { get; set; }
    }
}
