// Stand-in for the namespace Ufida.T.EAP.VoucherAttach.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.VoucherAttach.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
