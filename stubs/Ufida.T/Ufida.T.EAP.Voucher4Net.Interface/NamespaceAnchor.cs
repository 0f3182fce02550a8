// Stand-in for the namespace Ufida.T.EAP.Voucher4Net.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Voucher4Net.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
