/*
 * Makes AjaxPro serialize GroupedFieldType and DateFieldGroupStyle values to JSON as strings
 * holding their enum member names.
 */
using AjaxPro;
using System;
using System.Text;
using Ufida.T.EAP.QueryExt.DTO;

namespace Ufida.T.EAP.SearchControl
{
    /// <summary>
    /// 将分组字段类型和日期分组样式枚举按名称序列化
    /// </summary>
    public class MyEnumConverter : EnumConverter
    {
        private static Type[] _SerializableTypes = new Type[] { typeof(GroupedFieldType), typeof(DateFieldGroupStyle) };

        public override Type[] SerializableTypes
        {
            get { return _SerializableTypes; }
        }

        public override void Serialize(object o, StringBuilder sb)
        {
            // o.ToString() gives the member name, which is then written as a JSON string literal.
            JavaScriptSerializer.Serialize(o.ToString(), sb);
        }
    }
}
