// Stand-in for the namespace Ufida.T.EAP.VoucherExt.DTO.VO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.VoucherExt.DTO.VO
{
    internal static class NamespaceAnchor
    {
    }
}
