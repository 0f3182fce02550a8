// Stand-in for the namespace Ufida.T.EAP.NetJoin.Utility, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.NetJoin.Utility
{
    internal static class NamespaceAnchor
    {
    }
}
