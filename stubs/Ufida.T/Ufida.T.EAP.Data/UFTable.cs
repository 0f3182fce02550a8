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

        /// <summary>A table over the rows of another.</summary>
        public UFTable(UFTable table)
        {
            DataTable = table == null ? null : table.DataTable;
        }

        public DataTable DataTable { get; set; }

        public int Count
        {
            get { return DataTable == null ? 0 : DataTable.Rows.Count; }
        }

        /// <summary>The row at the index, its columns by name or position.</summary>
        public dynamic this[int index]
        {
            get
            {
                return DataTable.Rows[index];
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>The column's value in the first row; null where the table has no row.</summary>
        public object this[string column]
        {
            get { return Count == 0 ? null : DataTable.Rows[0][column]; }
        }

        /// <summary>The inventories that the table's DTO column holds.</summary>
        public System.Collections.Generic.List<Ufida.T.AA.DTO.InventoryDTO> getDTOs(Ufida.T.AA.DTO.InventoryDTO rInventory, int p1)
        {
            var list = new System.Collections.Generic.List<Ufida.T.AA.DTO.InventoryDTO>();
            foreach (DataRow row in DataTable.Rows)
            {
                list.Add((Ufida.T.AA.DTO.InventoryDTO)row["DTO"]);
            }
            return list;
        }

        /// <summary>The voucher types that the table's DTO column holds.</summary>
        public System.Collections.IList getDTOs(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO type, int p1)
        {
            var list = new System.Collections.Generic.List<Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO>();
            foreach (DataRow row in DataTable.Rows)
            {
                list.Add((Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO)row["DTO"]);
            }
            return list;
        }

        /// <summary>The DTOs that the table's DTO column holds.</summary>
        public System.Collections.IList getDTOs(Ufida.T.EAP.Domains.DTO type, int p1)
        {
            var list = new System.Collections.ArrayList();
            foreach (DataRow row in DataTable.Rows)
            {
                list.Add(row["DTO"]);
            }
            return list;
        }

        /// <summary>The inventory classes of the table's rows (its ID, Name and Idparent columns).</summary>
        public System.Collections.IList getDTOs(Ufida.T.AA.DTO.InventoryClassDTO p0)
        {
            var list = new System.Collections.Generic.List<Ufida.T.AA.DTO.InventoryClassDTO>();
            foreach (DataRow row in DataTable.Rows)
            {
                list.Add(new Ufida.T.AA.DTO.InventoryClassDTO
                {
                    ID = row["ID"],
                    Name = row["Name"],
                    Idparent = row["Idparent"] == System.DBNull.Value ? null : row["Idparent"]
                });
            }
            return list;
        }

        public object getDTO_Ext(object p0, int p1)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>The print directory of the row, filled into the DTO given (ID, Name, Title columns).</summary>
        public object getDTO(Ufida.T.EAP.Print.DTO.PrintDirDTO p0, int p1, int p2)
        {
            DataRow row = DataTable.Rows[p1];
            p0.ID = row["ID"];
            p0.Name = (string)row["Name"];
            p0.Title = (string)row["Title"];
            return p0;
        }

        public System.Collections.IList getDTOs(Ufida.T.SA.DTO.IntelligentRecDetailDTO p0)
        {
            throw new System.NotImplementedException();
        }

        public object getDTO(Ufida.T.SA.DTO.IntelligentRecDetailDTO p0, int p1)
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }
    }
}
