// Stand-in for Ufida.T.EAP.DataStruct.DataCache.DataCache, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.DataCache
{
    public class DataCache
    {
        public static dynamic DropDownColumnSetCache { get; set; }
    }
}
