// Stand-in for Ufida.T.EAP.Aop.LabelControlInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class LabelControlInfo : Ufida.T.EAP.Domains.DTO
    {
        public string FieldName { get; set; }
        public bool ShowSysField { get; set; }
        public string DropDownWhere { get; set; }

        private readonly System.Collections.Generic.Dictionary<string, object> fieldValues = new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Sets a setting of the label control: its property of the name, else a setting kept by name.</summary>
        public void SetFieldValue(string p0, bool p1)
        {
            var property = GetType().GetProperty(p0);
            if (property != null && property.PropertyType == typeof(bool))
            {
                property.SetValue(this, p1, null);
            }
            else
            {
                fieldValues[p0] = p1;
            }
        }

        /// <summary>The enumeration whose items a combo box offers.</summary>
        public string EnumName { get; set; }

        /// <summary>The archive (DTO) that a reference combo box refers to.</summary>
        public string RefObject { get; set; }

        /// <summary>The group of a radio button.</summary>
        public string GroupName { get; set; }

        public object ID { get; set; }
        public int CtlIndex { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public string Title { get; set; }
        public bool AllowNone { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }
        public int TabIndex { get; set; }
        public bool RecordValue { get; set; }
        public string RefLinkField { get; set; }
        public string DtoProp { get; set; }
        public string TabPageName { get; set; }
        public bool AllowUserDef { get; set; }
        public System.Collections.Generic.List<dynamic> SysPropValue { get; set; }
        public string OriginalTitle { get; set; }
        public bool EditReadOnly { get; set; }
        public string FieldType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string ControlType { get; set; }
        public bool AddReadOnly { get; set; }
        public string DynPropertyString { get; set; }
        public object Enable { get; set; }

        /// <summary>Whether a user may change the property of the name (the layout lists it in SysPropValue).</summary>
        public bool getAllowDefineProp(string p0)
        {
            return SysPropValue != null && SysPropValue.Contains(p0);
        }

        public new object GetDynamicFieldValue(string p0)
        {
            object value;
            return fieldValues.TryGetValue(p0, out value) ? value : null;
        }

        /// <summary>Keeps a setting of the label control by name (GetDynamicFieldValue reads it).</summary>
        public void SetDynamicFieldValue(string p0, string downloadMode)
        {
            fieldValues[p0] = downloadMode;
        }

        public void SaveDynPropertyToField(string p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>A setting of the label control: its property of the name, else the setting kept by name (null where none).</summary>
        public dynamic GetFieldValue(string p0)
        {
            var property = GetType().GetProperty(p0);
            object value;
            return property != null ? property.GetValue(this, null) : fieldValues.TryGetValue(p0, out value) ? value : null;
        }

        public string MaxLength { get; set; }
        public string Format { get; set; }

        /// <summary>Sets a setting of the label control: its string property of the name, else a setting kept by name.</summary>
        public void SetFieldValue(string p0, string p1)
        {
            var property = GetType().GetProperty(p0);
            if (property != null && property.PropertyType == typeof(string))
            {
                property.SetValue(this, p1, null);
            }
            else
            {
                fieldValues[p0] = p1;
            }
        }

        public string ControlID { get; set; }
        public string RefShowField { get; set; }
        public string RefDTOName { get; set; }
    }
}
