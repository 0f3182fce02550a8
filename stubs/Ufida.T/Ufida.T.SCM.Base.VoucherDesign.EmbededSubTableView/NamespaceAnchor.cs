// Stand-in for the namespace Ufida.T.SCM.Base.VoucherDesign.EmbededSubTableView, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Base.VoucherDesign.EmbededSubTableView
{
    internal static class NamespaceAnchor
    {
    }
}
