// Stand-in for the namespace Ufida.T.UA.MP.IntendSaleOrder.HistoryData, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.IntendSaleOrder.HistoryData
{
    internal static class NamespaceAnchor
    {
    }
}
