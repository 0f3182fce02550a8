// Stand-in for the namespace Ufida.T.EAP.Domains.Vouchers, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Domains.Vouchers
{
    internal static class NamespaceAnchor
    {
    }
}
