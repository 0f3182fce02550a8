// Stand-in for the namespace Ufida.T.EAP.Cache.StaticCache, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Cache.StaticCache
{
    internal static class NamespaceAnchor
    {
    }
}
