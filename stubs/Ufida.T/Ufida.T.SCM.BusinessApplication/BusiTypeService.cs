// Stand-in for the business type archive's service (IBusiTypeService), which no part holds: reads a business type from
// the table AA_BusiType (db/schema.sql), which the user fills.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SCM.BusinessApplication
{
    public class BusiTypeService : IBusiTypeService
    {
        /// <summary>The business type of the ID, or null.</summary>
        public Ufida.T.AA.DTO.BusiTypeDTO FindById(object idBusinessType)
        {
            long id;
            if (!long.TryParse(Convert.ToString(idBusinessType), out id))
            {
                return null;
            }
            DataTable table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession()
                .findTable("select id, code, name from AA_BusiType where id = @id", new Dictionary<string, object> { { "@id", id } }).DataTable;
            if (table.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = table.Rows[0];
            return new Ufida.T.AA.DTO.BusiTypeDTO { ID = Convert.ToInt32(row["id"]), Code = Convert.ToString(row["code"]), Name = Convert.ToString(row["name"]) };
        }
    }
}
