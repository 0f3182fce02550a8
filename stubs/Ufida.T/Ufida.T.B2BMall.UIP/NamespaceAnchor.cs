// Stand-in for the namespace Ufida.T.B2BMall.UIP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.B2BMall.UIP
{
    internal static class NamespaceAnchor
    {
    }
}
