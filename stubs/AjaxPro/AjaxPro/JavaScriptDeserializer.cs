// Stand-in for AjaxPro.JavaScriptDeserializer, which no part holds: reads a value from JSON (Newtonsoft.Json).
using System;
using Newtonsoft.Json;

namespace AjaxPro
{
    public class JavaScriptDeserializer
    {
        public static T DeserializeFromJson<T>(string param)
        {
            return JsonConvert.DeserializeObject<T>(param);
        }

        public static object DeserializeFromJson(string param, Type p1)
        {
            return JsonConvert.DeserializeObject(param, p1);
        }
    }
}
