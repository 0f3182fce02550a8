// Stand-in for the namespace Ufida.T.SA.DTO.FutureGrossProfitVoucher, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.FutureGrossProfitVoucher
{
    internal static class NamespaceAnchor
    {
    }
}
