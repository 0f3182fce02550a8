// Stand-in for the namespace Ufida.T.UIP.UIData, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.UIData
{
    internal static class NamespaceAnchor
    {
    }
}
