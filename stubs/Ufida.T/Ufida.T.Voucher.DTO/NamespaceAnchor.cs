// Stand-in for the namespace Ufida.T.Voucher.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Voucher.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
