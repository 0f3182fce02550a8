// Stand-in for Aspose.Cells.WorksheetCollection: the sheets of a workbook.
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class WorksheetCollection
    {
        private readonly XLWorkbook book;

        internal WorksheetCollection(XLWorkbook book)
        {
            this.book = book;
        }

        public Worksheet Add(string sheetName)
        {
            return new Worksheet(book.Worksheets.Add(sheetName));
        }
    }
}
