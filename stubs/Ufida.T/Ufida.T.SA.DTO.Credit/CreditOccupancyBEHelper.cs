// Stand-in for Ufida.T.SA.DTO.Credit.CreditOccupancyBEHelper, which no part holds: keeps each customer's or clerk's
// credit occupancy in SA_CreditOccupancy (db/schema.sql), where the given SQL (CreditOccupancyBP.UpdateCreditValue)
// adds to its amounts. Finder reads the rows back and runs the OQL where over them (OqlQuery).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Ufida.T.SA.DTO;

namespace Ufida.T.SA.DTO.Credit
{
    public class CreditOccupancyBEHelper
    {
        // The amounts, each kept in the column of its name.
        private static readonly PropertyInfo[] Amounts = typeof(CreditOccupancyDTO).GetProperties().Where(p => p.PropertyType == typeof(decimal?)).ToArray();

        public CreditOccupancyBEHelper()
        {
        }

        public CreditOccupancyBEHelper(CreditOccupancyDTO p0)
        {
            creditOccupancyDTO = p0;
        }

        public CreditOccupancyDTO creditOccupancyDTO { get; set; }

        /// <summary>Finds the kept occupancies (FindList).</summary>
        public static CreditOccupancyBEHelper Finder { get; } = new CreditOccupancyBEHelper();

        /// <summary>The kept occupancies that meet the OQL where (CreditOccupancyDTO.idcustomer in (...)), each whole.</summary>
        public IList FindList(string fields, string whereOql)
        {
            var rows = new List<object[]>();
            foreach (DataRow row in Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select * from SA_CreditOccupancy", new Dictionary<string, object>()).DataTable.Rows)
            {
                var dto = new CreditOccupancyDTO { ID = row["id"], Idcustomer = Value(row["idcustomer"]), Idclerk = Value(row["idclerk"]) };
                foreach (PropertyInfo amount in Amounts)
                {
                    amount.SetValue(dto, Value(row[amount.Name]), null);
                }
                rows.Add(new object[] { dto });
            }
            return new Ufida.T.EAP.Domains.OqlQuery(null, whereOql).Filter(rows).Select(r => r[0]).ToList();
        }

        private static object Value(object cell)
        {
            return cell is DBNull ? null : cell;
        }

        /// <summary>Writes the occupancy as a new row (its ID is its customer's or clerk's).</summary>
        public CreditOccupancyDTO Create()
        {
            Write("insert into SA_CreditOccupancy(id, idcustomer, idclerk, " + string.Join(", ", Amounts.Select(a => a.Name)) + ") values (@id, @idcustomer, @idclerk, "
                + string.Join(", ", Amounts.Select(a => "@" + a.Name)) + ")");
            return creditOccupancyDTO;
        }

        /// <summary>Writes the occupancy's amounts over its row.</summary>
        public void Update()
        {
            Write("update SA_CreditOccupancy set idcustomer = @idcustomer, idclerk = @idclerk, " + string.Join(", ", Amounts.Select(a => a.Name + " = @" + a.Name)) + " where id = @id");
        }

        public void Delete()
        {
            Write("delete from SA_CreditOccupancy where id = @id");
        }

        private void Write(string sql)
        {
            var parameters = new List<System.Data.SqlClient.SqlParameter>
            {
                new System.Data.SqlClient.SqlParameter("@id", creditOccupancyDTO.ID ?? DBNull.Value),
                new System.Data.SqlClient.SqlParameter("@idcustomer", creditOccupancyDTO.Idcustomer ?? DBNull.Value),
                new System.Data.SqlClient.SqlParameter("@idclerk", creditOccupancyDTO.Idclerk ?? DBNull.Value)
            };
            parameters.AddRange(Amounts.Select(a => new System.Data.SqlClient.SqlParameter("@" + a.Name, a.GetValue(creditOccupancyDTO, null) ?? DBNull.Value)));
            Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().executeNonQuery(sql, parameters.ToArray());
        }

        /// <summary>The occupancy given, or a new one.</summary>
        public CreditOccupancyDTO GetInstance()
        {
            return creditOccupancyDTO ?? new CreditOccupancyDTO();
        }
    }
}
