// Stand-in for Ufida.T.EAP.Cache.Interface.CacheLevel: where a cached value is kept.
namespace Ufida.T.EAP.Cache.Interface
{
    public enum CacheLevel
    {
        Server
    }
}
