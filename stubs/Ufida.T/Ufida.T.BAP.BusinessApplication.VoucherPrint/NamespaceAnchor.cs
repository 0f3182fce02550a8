// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.VoucherPrint, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.VoucherPrint
{
    internal static class NamespaceAnchor
    {
    }
}
