// Stand-in for Ufida.T.EAP.DataStruct.ResourceHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct
{
    public class ResourceHelper
    {
        public static string GetResourceValue(string p0, string errorCode)
        {
            throw new NotImplementedException();
        }
    }
}
