// Stand-in for Ufida.T.EAP.Excel.AspExcel, the platform's Excel export: a workbook whose sheets the caller fills, saved as a
// file.
namespace Ufida.T.EAP.Excel
{
    public class AspExcel
    {
        private readonly Aspose.Cells.Workbook book = new Aspose.Cells.Workbook();

        public Aspose.Cells.Worksheet AddSheet(string sheetName)
        {
            return book.Worksheets.Add(sheetName);
        }

        public void Save(string fileName)
        {
            book.Save(fileName);
        }
    }
}
