// Stand-in for the namespace Ufida.T.SCM.BusinessApplication.BillAuth, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.BusinessApplication.BillAuth
{
    internal static class NamespaceAnchor
    {
    }
}
