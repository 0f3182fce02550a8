// Stand-in for Ufida.T.EAP.VCache.SessionCacheHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.VCache
{
    public class SessionCacheHelper
    {
        public static object UserCache { get; set; }
    }
}
