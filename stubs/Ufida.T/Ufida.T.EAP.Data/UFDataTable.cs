// Stand-in for Ufida.T.EAP.Data.UFDataTable, which no part holds: the rows that a query selects (DBSession.search).
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.EAP.Data
{
    public class UFDataTable
    {
        private readonly List<UFDataRow> rows = new List<UFDataRow>();

        public UFDataTable()
        {
        }

        public UFDataTable(DataTable table)
        {
            rows = table.Rows.Cast<DataRow>().Select(row => new UFDataRow(row)).ToList();
        }

        public int Count
        {
            get { return rows.Count; }
        }

        public List<UFDataRow> getRows()
        {
            return rows;
        }

        public List<UFDataRow> getRowsArray()
        {
            return rows;
        }
    }
}
