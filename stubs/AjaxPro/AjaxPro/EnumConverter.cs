// Stand-in for AjaxPro.EnumConverter: AjaxPro's converter of enum values to JSON (their number), for the types that it names.
using System;
using System.Text;

namespace AjaxPro
{
    public class EnumConverter
    {
        public virtual Type[] SerializableTypes
        {
            get { return new Type[] { typeof(Enum) }; }
        }

        public virtual void Serialize(object o, StringBuilder sb)
        {
            sb.Append(Convert.ToInt64(o));
        }
    }
}
