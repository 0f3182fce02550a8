// Stand-in for Ufida.T.EAP.Aop.JsonHelper, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class JsonHelper
    {
        public static List<object> DeSerializeList<T>(string jsonStr)
        {
            throw new NotImplementedException();
        }
    }
}
