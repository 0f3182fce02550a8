// Stand-in for Ufida.T.EAP.WebControls.Grid.NumTextColumn: a number column of the platform's grid.
namespace Ufida.T.EAP.WebControls.Grid
{
    public class NumTextColumn : TongColumn
    {
        public bool AllowNull { get; set; }
        public string FieldType { get; set; }

        public NumTextColumn()
        {
        }

        public NumTextColumn(string columnName, string headerText) : base(columnName, headerText)
        {
        }
    }
}
