// Stand-in for the platform's department service (IDepartmentService), which no part holds: the department archive's
// records (AA_Department).
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface
{
    public class DepartmentService : IDepartmentService
    {
        /// <summary>The department of the ID, from the department archive, or null; none for an ID that isn't a number.</summary>
        public dynamic FindById(object departmentID)
        {
            long id;
            if (!long.TryParse(Convert.ToString(departmentID), out id))
            {
                return null;
            }
            var table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select id, code, name, disabled from AA_Department where id = @id",
                new Dictionary<string, object> { { "@id", id } }).DataTable;
            if (table.Rows.Count == 0)
            {
                return null;
            }
            System.Data.DataRow row = table.Rows[0];
            var department = new Ufida.T.AA.DTO.DepartmentDTO { ID = row["id"], Disabled = row["disabled"] != DBNull.Value && Convert.ToInt32(row["disabled"]) != 0 };
            department.Code = Convert.ToString(row["code"]);
            department.Name = Convert.ToString(row["name"]);
            return department;
        }
    }
}
