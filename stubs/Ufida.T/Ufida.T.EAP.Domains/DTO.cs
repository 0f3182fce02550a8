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

        /// <summary>The field's value as T; T's default where the field holds none.</summary>
        public T GetFieldValue<T>(string name)
        {
            object value = GetFieldValue(name);
            return value == null ? default(T) : (T)System.Convert.ChangeType(value, typeof(T));
        }

        private System.Reflection.PropertyInfo Property(string name)
        {
            return System.Linq.Enumerable.FirstOrDefault(GetType().GetProperties(), p => string.Equals(p.Name, name, System.StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
        }

        /// <summary>A copy of the DTO, its dynamic fields and its lists of DTOs (each item copied); other references are shared.</summary>
        public object Clone()
        {
            DTO copy = (DTO)MemberwiseClone();
            System.Reflection.FieldInfo fields = typeof(DTO).GetField("dynamicFields", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            fields.SetValue(copy, new System.Collections.Generic.Dictionary<string, object>(dynamicFields, System.StringComparer.OrdinalIgnoreCase));
            foreach (System.Reflection.PropertyInfo property in GetType().GetProperties())
            {
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0 || !property.PropertyType.IsGenericType)
                {
                    continue;
                }
                System.Collections.IList items = property.GetValue(this, null) as System.Collections.IList;
                System.Type itemType = property.PropertyType.GetGenericArguments()[0];
                System.Type listType = typeof(System.Collections.Generic.List<>).MakeGenericType(itemType);
                if (items == null || !typeof(DTO).IsAssignableFrom(itemType) || !property.PropertyType.IsAssignableFrom(listType))
                {
                    continue;
                }
                System.Collections.IList copies = (System.Collections.IList)System.Activator.CreateInstance(listType);
                foreach (object item in items)
                {
                    copies.Add(item == null ? null : ((DTO)item).Clone());
                }
                property.SetValue(copy, copies, null);
            }
            return copy;
        }

        /// <summary>Removes the dynamic field of the name.</summary>
        public void RemoveDynamicFieldValue(string name)
        {
            dynamicFields.Remove(name);
        }

        public void SetFieldValue(string p0, string p1)
        {
            SetFieldValue(p0, (object)p1);
        }

        /// <summary>Sets the property of the name (a value of another simple type converted to the property's: "12" to an
        /// int), else the dynamic field.</summary>
        public void SetFieldValue(string p0, object isAutoNewCode)
        {
            System.Reflection.PropertyInfo property = Property(p0);
            if (property != null && property.CanWrite)
            {
                System.Type type = System.Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (isAutoNewCode is System.IConvertible && type.IsPrimitive && !type.IsInstanceOfType(isAutoNewCode))
                {
                    isAutoNewCode = System.Convert.ChangeType(isAutoNewCode, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                property.SetValue(this, isAutoNewCode, null);
            }
            else
            {
                dynamicFields[p0] = isAutoNewCode;
            }
        }

        public dynamic Status { get; set; }
        public System.Collections.Generic.List<string> ChangedProperty { get; set; } = new System.Collections.Generic.List<string>();

        public void SetDynamicFieldValue(string p0, object p1)
        {
            dynamicFields[p0] = p1;
        }

        public bool IsSingleUnit { get; set; }
        public bool IsBatch { get; set; }
        public dynamic IsMadeSelf { get; set; }
        public dynamic IsMadeRequest { get; set; }

        public string WeakTypeDtoName { get; set; }

        public System.Collections.Generic.List<dynamic> GetChildList(string parentFieldName)
        {
            throw new System.NotImplementedException();
        }
    }
}
