// Stand-in for the namespace Ufida.T.Voucher.UIP.RefComps, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Voucher.UIP.RefComps
{
    internal static class NamespaceAnchor
    {
    }
}
