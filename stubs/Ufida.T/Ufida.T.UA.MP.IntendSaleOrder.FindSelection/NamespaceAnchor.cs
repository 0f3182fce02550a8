// Stand-in for the namespace Ufida.T.UA.MP.IntendSaleOrder.FindSelection, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.IntendSaleOrder.FindSelection
{
    internal static class NamespaceAnchor
    {
    }
}
