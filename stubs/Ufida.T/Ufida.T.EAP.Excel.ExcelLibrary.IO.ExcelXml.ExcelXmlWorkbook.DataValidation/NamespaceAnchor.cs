// Stand-in for the namespace Ufida.T.EAP.Excel.ExcelLibrary.IO.ExcelXml.ExcelXmlWorkbook.DataValidation, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Excel.ExcelLibrary.IO.ExcelXml.ExcelXmlWorkbook.DataValidation
{
    internal static class NamespaceAnchor
    {
    }
}
