// Stand-in for Ufida.T.EAP.Aop.SyncType, which no part holds: what a cache synchronisation message asks for.
namespace Ufida.T.EAP.Aop
{
    public enum SyncType
    {
        Clear,
        RemoveCacheByKey,
        RemovePrefixCache
    }
}
