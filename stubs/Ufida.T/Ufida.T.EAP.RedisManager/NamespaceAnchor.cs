// Stand-in for the namespace Ufida.T.EAP.RedisManager, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.RedisManager
{
    internal static class NamespaceAnchor
    {
    }
}
