// Stand-in for Aspose.Cells.Cell: one cell of a sheet.
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Cell
    {
        private readonly IXLCell cell;

        internal Cell(IXLCell cell)
        {
            this.cell = cell;
        }

        public void PutValue(object value)
        {
            cell.Value = value;
        }
    }
}
