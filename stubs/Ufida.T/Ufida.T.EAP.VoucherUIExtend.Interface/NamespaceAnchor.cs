// Stand-in for the namespace Ufida.T.EAP.VoucherUIExtend.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.VoucherUIExtend.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
