// Stand-in for Ufida.T.EAP.Data.UFTable: the platform's table of query results, around a DataTable.
using System.Data;

namespace Ufida.T.EAP.Data
{
    public class UFTable
    {
        public UFTable()
        {
        }

        public UFTable(DataTable dataTable)
        {
            DataTable = dataTable;
        }

        public DataTable DataTable { get; set; }

        public int Count
        {
            get { return DataTable == null ? 0 : DataTable.Rows.Count; }
        }

        public dynamic this[int index]
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        public System.Collections.Generic.List<Ufida.T.AA.DTO.InventoryDTO> getDTOs(Ufida.T.AA.DTO.InventoryDTO rInventory, int p1)
        {
            throw new System.NotImplementedException();
        }
    }
}
