// Stand-in for the namespace Ufida.T.SA.DTO.StockDispatch, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.StockDispatch
{
    internal static class NamespaceAnchor
    {
    }
}
