// Stand-in for Ufida.T.EAP.Aop.LabelControlInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class LabelControlInfo : Ufida.T.EAP.Domains.DTO
    {
        public string FieldName { get; set; }
        public bool ShowSysField { get; set; }
        public string DropDownWhere { get; set; }

        public void SetFieldValue(string p0, bool p1)
        {
            throw new NotImplementedException();
        }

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

        public bool getAllowDefineProp(string p0)
        {
            throw new NotImplementedException();
        }

        public object GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, string downloadMode)
        {
            throw new NotImplementedException();
        }

        public void SaveDynPropertyToField(string p0)
        {
            throw new NotImplementedException();
        }

        public dynamic GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public string MaxLength { get; set; }
        public string Format { get; set; }

        public void SetFieldValue(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
