// Stand-in for Ufida.T.EAP.Aop.JsonHelper: the platform's JSON helper, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class JsonHelper
    {
        /// <summary>The list of T that the JSON array holds.</summary>
        public static List<T> DeSerializeList<T>(string jsonStr)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<T>>(jsonStr);
        }

        public static object AjaxProDeSerialize(string jsonStr, Type p1)
        {
            throw new NotImplementedException();
        }
    }
}
