// Stand-in for the namespace Ufida.T.FI.FA.UIP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.FA.UIP
{
    internal static class NamespaceAnchor
    {
    }
}
