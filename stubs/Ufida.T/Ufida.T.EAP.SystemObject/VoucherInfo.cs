// Stand-in for Ufida.T.EAP.SystemObject.VoucherInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.SystemObject
{
    public class VoucherInfo : Ufida.T.EAP.Domains.DTO
    {
        public System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableInfo> Tables { get; set; }
        public System.Collections.Generic.List<Ufida.T.EAP.Aop.LabelControlInfo> LabelControls { get; set; }

        public string OnValueChange { get; set; }

        /// <summary>The head's label control of the name, or null.</summary>
        public Ufida.T.EAP.Aop.LabelControlInfo FindLabelControl(string p0)
        {
            return (LabelControls ?? new System.Collections.Generic.List<Ufida.T.EAP.Aop.LabelControlInfo>()).Find(c => string.Equals(c.Name, p0, StringComparison.OrdinalIgnoreCase));
        }

        public string Title { get; set; }
        public string Name { get; set; }
        public int VoucherStyle { get; set; }
        public bool IsAllowUDI { get; set; }
        public bool IsAllowCopy { get; set; }
        public bool IsAllowDel { get; set; }
        public bool IsAllowEditTabs { get; set; }
        public bool IsAllowEditTitle { get; set; }
        public int ColCount { get; set; }
        public Ufida.T.EAP.SystemObject.TabInfoList Tabs { get; set; }
        public string DtoName { get; set; }
        public System.Collections.ArrayList DynamicPropertyKeys { get; set; }
        public object ID { get; set; }
        public dynamic DynPropertyString { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public dynamic Width { get; set; }

        public new object GetDynamicFieldValue(string p0)
        {
            return base.GetDynamicFieldValue(p0);
        }

        public new void RemoveDynamicFieldValue(string each)
        {
            base.RemoveDynamicFieldValue(each);
        }

        public new void SetDynamicFieldValue(string p0, object temp)
        {
            base.SetDynamicFieldValue(p0, temp);
        }

        public void SaveDynPropertyToField(string p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>Loads the dynamic properties kept as XML in the field (p0): each element under the root becomes the
        /// dynamic field of its name, holding the element; a field that holds none loads nothing.</summary>
        public void LoadDynPropertyFromField(string p0, bool p1)
        {
            string xml = base.GetFieldValue(p0) as string;
            if (string.IsNullOrWhiteSpace(xml))
            {
                return;
            }
            var document = new System.Xml.XmlDocument();
            document.LoadXml(xml);
            foreach (System.Xml.XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node.NodeType == System.Xml.XmlNodeType.Element)
                {
                    base.SetDynamicFieldValue(node.Name, node);
                }
            }
        }

        /// <summary>The field's value where it is XML (a dynamic property loaded by LoadDynPropertyFromField), else null.</summary>
        public new System.Xml.XmlNode GetFieldValue(string p0)
        {
            return base.GetFieldValue(p0) as System.Xml.XmlNode;
        }

        public System.Collections.Generic.IList<Ufida.T.EAP.WebController.WebControlInfo> WebControls { get; set; }

        public string OnRefChanged { get; set; }
        public string OnRefClick { get; set; }

        public bool IsAllowUDIForMultiTabs { get; set; }
    }
}
