// Stand-in for the namespace Ufida.T.EAP.Service.VoucherCheckZZP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Service.VoucherCheckZZP
{
    internal static class NamespaceAnchor
    {
    }
}
