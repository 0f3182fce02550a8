// Stand-in for Ufida.T.EAP.VCache.CacheInstance, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.VCache
{
    public class CacheInstance
    {
        public static EnumCache EnumCache { get; set; } = new EnumCache();
    }
}
