// Stand-in for the namespace Ufida.T.CU.UIP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CU.UIP
{
    internal static class NamespaceAnchor
    {
    }
}
