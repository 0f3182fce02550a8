// Stand-in for the namespace Ufida.T.SA.UIP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.UIP
{
    internal static class NamespaceAnchor
    {
    }
}
