// Stand-in for the namespace Ufida.T.EAP.Voucher.WebComponent_RWS, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Voucher.WebComponent_RWS
{
    internal static class NamespaceAnchor
    {
    }
}
