// Stand-in for the namespace Ufida.T.Voucher.UIP.Controls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Voucher.UIP.Controls
{
    internal static class NamespaceAnchor
    {
    }
}
