// Stand-in for the namespace Ufida.T.DistributedCache.CacheAdapter, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DistributedCache.CacheAdapter
{
    internal static class NamespaceAnchor
    {
    }
}
