// Stand-in for the namespace Ufida.T.EAP.Voucher.WebController, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Voucher.WebController
{
    internal static class NamespaceAnchor
    {
    }
}
