// Stand-in for Ufida.T.EAP.SystemObject.TableColumnInfo, a voucher column's layout, which no part holds: written from its callers; the grid's TableColumnInfo, with the voucher's own members.
using System;

namespace Ufida.T.EAP.SystemObject
{
    public class TableColumnInfo : Ufida.T.EAP.SystemObject.TongGrid.TableColumnInfo
    {
        public string ColumnType { get; set; }
        public string EnumName { get; set; }
        public new string DefaultValue { get; set; }
        public new string Name { get; set; }
        public new string ID { get; set; }
        public int MaxLength { get; set; }
        public int Precision { get; set; }
        public bool Sizeable { get; set; }
        public bool AllowTotal { get; set; }

        public new int Width { get; set; }
        public dynamic DynPropertyString { get; set; }
        public bool IsSumColumn { get; set; }
        public string SumType { get; set; }
        public string RefLinkField { get; set; }
        public dynamic Table { get; set; }
        public string SumOrder { get; set; }
        public System.Collections.Generic.List<dynamic> SysPropValue { get; set; }
        public int MustShow { get; set; }
        public string DropDownPanelID { get; set; }
        public string RefDtoName { get; set; }
        public bool IsLinkField { get; set; }
        public string RefShowField { get; set; }

        public void SaveDynPropertyToField(string p0)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.List<dynamic> Expression { get; set; }

        public string DropDownWhere { get; set; }
        public string RefWhere { get; set; }
    }
}
