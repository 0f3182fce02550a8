// Stand-in for the namespace Ufida.T.UAP.UIP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UAP.UIP
{
    internal static class NamespaceAnchor
    {
    }
}
