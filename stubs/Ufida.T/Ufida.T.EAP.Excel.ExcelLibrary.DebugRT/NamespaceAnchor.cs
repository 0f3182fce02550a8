// Stand-in for the namespace Ufida.T.EAP.Excel.ExcelLibrary.DebugRT, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Excel.ExcelLibrary.DebugRT
{
    internal static class NamespaceAnchor
    {
    }
}
