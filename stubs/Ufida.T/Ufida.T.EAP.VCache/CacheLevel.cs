// Stand-in for Ufida.T.EAP.VCache.CacheLevel: where a cached value is kept (the cache service's level).
namespace Ufida.T.EAP.VCache
{
    public enum CacheLevel
    {
        Server,
        Session,
        Session_Level,
        All,
        USER,
        L,
        GlobalLong,
        Default,
        WebSession,
        L1,
        L2CacheAndL1Cache
    }
}
