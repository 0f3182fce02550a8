// Stand-in for the namespace Ufida.T.EAP.Excel.ExcelLibrary.SpreadSheet, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Excel.ExcelLibrary.SpreadSheet
{
    internal static class NamespaceAnchor
    {
    }
}
