// Stand-in for the namespace Ufida.T.EAP.Voucher4Net.VoucherWebComponent, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Voucher4Net.VoucherWebComponent
{
    internal static class NamespaceAnchor
    {
    }
}
