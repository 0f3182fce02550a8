// Stand-in for the namespace Ufida.T.Core.BillService.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Core.BillService.BE
{
    internal static class NamespaceAnchor
    {
    }
}
