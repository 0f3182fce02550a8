// Stand-in for the namespace Ufida.T.EAP.Excel.Excel, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Excel.Excel
{
    internal static class NamespaceAnchor
    {
    }
}
