// Stand-in for the namespace Ufida.T.EAP.Reports.WinExcel, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Reports.WinExcel
{
    internal static class NamespaceAnchor
    {
    }
}
