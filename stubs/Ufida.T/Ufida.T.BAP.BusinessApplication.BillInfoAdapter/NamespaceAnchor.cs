// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.BillInfoAdapter, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.BillInfoAdapter
{
    internal static class NamespaceAnchor
    {
    }
}
