// Stand-in for Ufida.T.EAP.SystemObject.TableColumnInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.SystemObject
{
    public class TableColumnInfo : Ufida.T.EAP.Domains.DTO
    {
        public string ColumnType { get; set; }
        public string EnumName { get; set; }
        public string FieldType { get; set; }
        public string DefaultValue { get; set; }
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string ID { get; set; }
        public int MaxLength { get; set; }
        public string Title { get; set; }
        public int Precision { get; set; }
        public bool ReadOnly { get; set; }
        public bool Sizeable { get; set; }
        public bool AllowTotal { get; set; }

        public int Width { get; set; }
        public dynamic DynPropertyString { get; set; }
        public bool IsSumColumn { get; set; }
        public bool Visible { get; set; }
        public bool ShowSysField { get; set; }
        public bool AllowUserDef { get; set; }
        public string SumType { get; set; }
        public string RefLinkField { get; set; }
        public dynamic Table { get; set; }
        public string DtoProp { get; set; }
        public int ColIndex { get; set; }
        public bool AllowNull { get; set; }
        public string SumOrder { get; set; }
        public System.Collections.Generic.List<dynamic> SysPropValue { get; set; }
        public object OriginalTitle { get; set; }
        public int MustShow { get; set; }
        public string DropDownPanelID { get; set; }
        public string RefDtoName { get; set; }
        public bool IsLinkField { get; set; }
        public string RefShowField { get; set; }

        public object GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void SaveDynPropertyToField(string p0)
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

        public System.Collections.Generic.List<dynamic> Expression { get; set; }

        public string DropDownWhere { get; set; }
        public string RefWhere { get; set; }
    }
}
