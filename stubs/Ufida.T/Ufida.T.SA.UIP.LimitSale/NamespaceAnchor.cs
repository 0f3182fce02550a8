// Stand-in for the namespace Ufida.T.SA.UIP.LimitSale, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.UIP.LimitSale
{
    internal static class NamespaceAnchor
    {
    }
}
