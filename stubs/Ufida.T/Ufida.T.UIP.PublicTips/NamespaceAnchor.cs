// Stand-in for the namespace Ufida.T.UIP.PublicTips, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.PublicTips
{
    internal static class NamespaceAnchor
    {
    }
}
