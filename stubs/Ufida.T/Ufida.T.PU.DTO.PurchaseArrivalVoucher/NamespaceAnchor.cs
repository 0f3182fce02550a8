// Stand-in for the namespace Ufida.T.PU.DTO.PurchaseArrivalVoucher, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PU.DTO.PurchaseArrivalVoucher
{
    internal static class NamespaceAnchor
    {
    }
}
