// Stand-in for the namespace Ufida.T.EAP.Voucher.DTO.Action, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Voucher.DTO.Action
{
    internal static class NamespaceAnchor
    {
    }
}
