// Stand-in for AjaxPro.JavaScriptDeserializer, which no part holds: written from its callers.
using System;

namespace AjaxPro
{
    public class JavaScriptDeserializer
    {
        public static T DeserializeFromJson<T>(string param)
        {
            throw new NotImplementedException();
        }

        public static object DeserializeFromJson(string param, Type p1)
        {
            throw new NotImplementedException();
        }
    }
}
