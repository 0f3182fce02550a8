// Stand-in for Ufida.T.EAP.SystemObject.TongGrid.TableColumnInfo, a grid column's layout, which no part holds: written from its callers. Ufida.T.EAP.SystemObject.TableColumnInfo derives from it, as its callers convert it.
using System;

namespace Ufida.T.EAP.SystemObject.TongGrid
{
    public class TableColumnInfo : Ufida.T.EAP.Domains.DTO
    {
        public bool ShowSysField { get; set; }
        public bool AllowUserDef { get; set; }
        public string FieldType { get; set; }
        public string DtoProp { get; set; }
        public string FieldName { get; set; }
        public string Title { get; set; }
        public string OriginalTitle { get; set; }
        public new object ID { get; set; }
        public int ColIndex { get; set; }
        public new object Name { get; set; }
        /// <summary>Whether the column shows: unless set otherwise, it does (a page adds columns without setting it).</summary>
        public bool Visible { get; set; } = true;
        public bool AllowNull { get; set; }
        public bool ReadOnly { get; set; }
        public object DefaultValue { get; set; }
        public object Width { get; set; }
        public object SortDirection { get; set; }
        public new Ufida.T.EAP.Domains.DTOStatus Status { get; set; }

        public void SetFieldValue(string p0, bool p1)
        {
            SetFieldValue(p0, (object)p1);
        }

        public string ShowRefButton { get; set; }
        public string ShowComboButton { get; set; }
        public string RefDataSource { get; set; }

        /// <summary>Whether the user may set the column's property (p0: Visible, AllowNull, ReadOnly): where the column is
        /// open to the user's definition; no layout here fixes a single property.</summary>
        public bool getAllowDefineProp(string p0)
        {
            return AllowUserDef;
        }

        /// <summary>Loads the column's settings kept as XML (in its field p0, DynPropertyString where none is named): a column
        /// here keeps its settings as its properties, so there is nothing to load.</summary>
        public void LoadDynPropertyFromField(string p0)
        {
        }

        public void LoadDynPropertyFromField()
        {
            LoadDynPropertyFromField("DynPropertyString");
        }

        public new dynamic GetFieldValue(string p0)
        {
            return base.GetFieldValue(p0);
        }
    }
}
