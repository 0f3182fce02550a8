// Stand-in for the namespace Ufida.T.SCM.BusinessApplication.Voucher, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.BusinessApplication.Voucher
{
    internal static class NamespaceAnchor
    {
    }
}
