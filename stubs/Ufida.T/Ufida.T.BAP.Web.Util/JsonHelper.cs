// Stand-in for Ufida.T.BAP.Web.Util.JsonHelper: the platform's JSON helper, handed on to Newtonsoft.Json (one class; Aop named it too, its callers all import this namespace).
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Util
{
    public class JsonHelper
    {
        /// <summary>The list of T that the JSON array holds.</summary>
        public static List<T> DeSerializeList<T>(string jsonStr)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<T>>(jsonStr);
        }

        /// <summary>The object of the given type that the JSON text holds.</summary>
        public static object AjaxProDeSerialize(string jsonStr, Type type)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject(jsonStr, type);
        }
    }
}
