// Stand-in for Aspose.Cells.Worksheet: a sheet and its cells.
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Worksheet
    {
        internal Worksheet(IXLWorksheet sheet)
        {
            Name = sheet.Name;
            Cells = new Cells(sheet);
        }

        public string Name { get; private set; }

        public Cells Cells { get; private set; }

    }
}
