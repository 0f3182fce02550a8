// Stand-in for the namespace Ufida.T.MA.BillInfoAdapter, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MA.BillInfoAdapter
{
    internal static class NamespaceAnchor
    {
    }
}
