// Stand-in for Ufida.T.EAP.Domains.DTO: the base of the platform's entity DTOs, with their ID.
namespace Ufida.T.EAP.Domains
{
    public class DTO
    {
        public dynamic ID { get; set; }

        public dynamic AliName { get; set; }
        public dynamic Code { get; set; }
        public dynamic Name { get; set; }
        public bool Disabled { get; set; }

        // Fields that the DTO's class does not declare, by name.
        private readonly System.Collections.Generic.Dictionary<string, object> dynamicFields = new System.Collections.Generic.Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);

        public object GetDynamicFieldValue(string p0)
        {
            object value;
            return dynamicFields.TryGetValue(p0, out value) ? value : null;
        }

        public void SetDynamicFieldValue(string p0, System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>> returnResult)
        {
            dynamicFields[p0] = returnResult;
        }

        /// <summary>The value of the property of the name, else of the dynamic field.</summary>
        public object GetFieldValue(string p0)
        {
            System.Reflection.PropertyInfo property = Property(p0);
            return property != null ? property.GetValue(this, null) : GetDynamicFieldValue(p0);
        }

        private System.Reflection.PropertyInfo Property(string name)
        {
            return System.Linq.Enumerable.FirstOrDefault(GetType().GetProperties(), p => string.Equals(p.Name, name, System.StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
        }

        public object Clone()
        {
            throw new System.NotImplementedException();
        }

        public void SetFieldValue(string p0, string p1)
        {
            SetFieldValue(p0, (object)p1);
        }

        /// <summary>Sets the property of the name, else the dynamic field.</summary>
        public void SetFieldValue(string p0, object isAutoNewCode)
        {
            System.Reflection.PropertyInfo property = Property(p0);
            if (property != null && property.CanWrite)
            {
                property.SetValue(this, isAutoNewCode, null);
            }
            else
            {
                dynamicFields[p0] = isAutoNewCode;
            }
        }

        public dynamic Status { get; set; }
        public System.Collections.Generic.List<string> ChangedProperty { get; set; }

        public void SetDynamicFieldValue(string p0, object p1)
        {
            dynamicFields[p0] = p1;
        }

        public bool IsSingleUnit { get; set; }
        public bool IsBatch { get; set; }
        public dynamic IsMadeSelf { get; set; }
        public dynamic IsMadeRequest { get; set; }

        public string WeakTypeDtoName { get; set; }
    }
}
