// Stand-in for the namespace Ufida.T.Voucher.UIP.Controls.Web, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Voucher.UIP.Controls.Web
{
    internal static class NamespaceAnchor
    {
    }
}
