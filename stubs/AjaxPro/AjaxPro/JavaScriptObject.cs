// Stand-in for AjaxPro.JavaScriptObject: a JSON object that the client posted, as its members by name, in the order
// that they came (written from its callers, which hand it to ConvertJSON to become a DataTable).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace AjaxPro
{
    /// <summary>A posted JSON object's members: a value is a string, bool, long, double or null, an object a
    /// JavaScriptObject, an array an object[] of such values.</summary>
    public class JavaScriptObject : Dictionary<string, object>
    {
        public JavaScriptObject()
            : base(System.StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>The object's members, read from its JSON.</summary>
        public static JavaScriptObject From(JObject json)
        {
            var result = new JavaScriptObject();
            foreach (JProperty member in json.Properties())
            {
                result[member.Name] = Value(member.Value);
            }
            return result;
        }

        private static object Value(JToken token)
        {
            if (token is JObject)
            {
                return From((JObject)token);
            }
            if (token is JArray)
            {
                return ((JArray)token).Select(Value).ToArray();
            }
            return token is JValue ? ((JValue)token).Value : null;
        }
    }
}
