// Stand-in for the namespace Ufida.T.EAP.VoucherExt.UDPLocal, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.VoucherExt.UDPLocal
{
    internal static class NamespaceAnchor
    {
    }
}
