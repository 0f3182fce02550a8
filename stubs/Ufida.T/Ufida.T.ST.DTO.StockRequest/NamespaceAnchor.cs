// Stand-in for the namespace Ufida.T.ST.DTO.StockRequest, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ST.DTO.StockRequest
{
    internal static class NamespaceAnchor
    {
    }
}
