// Stand-in for the namespace Ufida.T.DTS.UIP.Common, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DTS.UIP.Common
{
    internal static class NamespaceAnchor
    {
    }
}
