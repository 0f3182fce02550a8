// Stand-in for the namespace Ufida.T.UIP.RWS, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.RWS
{
    internal static class NamespaceAnchor
    {
    }
}
