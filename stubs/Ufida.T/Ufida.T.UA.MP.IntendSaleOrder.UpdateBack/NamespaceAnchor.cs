// Stand-in for the namespace Ufida.T.UA.MP.IntendSaleOrder.UpdateBack, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.IntendSaleOrder.UpdateBack
{
    internal static class NamespaceAnchor
    {
    }
}
