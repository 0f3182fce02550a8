// Stand-in for Aspose.Cells.Workbook: a workbook of sheets, written as an xlsx file by ClosedXML.
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Workbook
    {
        private readonly XLWorkbook book = new XLWorkbook();

        public Workbook()
        {
            Worksheets = new WorksheetCollection(book);
        }

        public WorksheetCollection Worksheets { get; private set; }

        public void Save(string fileName)
        {
            book.SaveAs(fileName);
        }
    }
}
