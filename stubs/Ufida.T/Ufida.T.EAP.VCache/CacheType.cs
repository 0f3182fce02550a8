// Stand-in for Ufida.T.EAP.VCache.CacheType: where a cache lives.
namespace Ufida.T.EAP.VCache
{
    public enum CacheType
    {
        Memory
    }
}
