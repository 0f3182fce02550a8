// Stand-in for the namespace Ufida.T.EAP.MCCE.VoucherObject, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MCCE.VoucherObject
{
    internal static class NamespaceAnchor
    {
    }
}
