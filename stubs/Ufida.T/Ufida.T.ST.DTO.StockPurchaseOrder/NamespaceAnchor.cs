// Stand-in for the namespace Ufida.T.ST.DTO.StockPurchaseOrder, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ST.DTO.StockPurchaseOrder
{
    internal static class NamespaceAnchor
    {
    }
}
