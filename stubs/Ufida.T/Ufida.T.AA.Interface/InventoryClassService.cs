// Stand-in for the inventory class service (IInventoryClassService), which no part holds: the inventory classes are the rows
// of AA_InventoryClass (a tree by idparent); the condition on the classes that the signed-in user may pick: no data rights
// are set up in this program, so every class.
using System;

namespace Ufida.T.AA.Interface
{
    public class InventoryClassService : IInventoryClassService
    {
        /// <summary>The inventory classes (AA_InventoryClass) that meet the condition, as a table of the fields asked for,
        /// each column named as asked.</summary>
        public Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1)
        {
            string[] fields = (p0 ?? string.Empty).Split(',');
            foreach (string field in fields)
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(field.Trim(), "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    throw new ArgumentException("Not a field of the inventory class: " + field);
                }
            }
            var table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(
                "select " + string.Join(",", fields) + " from AA_InventoryClass where " + (string.IsNullOrWhiteSpace(p1) ? "1=1" : p1));
            for (int i = 0; i < fields.Length; i++)
            {
                table.Columns[i].ColumnName = fields[i].Trim();
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>The rights condition on InventoryClassDTO's rows (PrivilegeManager's).</summary>
        public string GetInventoryClassRefWhere(bool p0)
        {
            return new Ufida.T.UIP.Privilege.PrivilegeManager().GetDataAuthSql("InventoryClassDTO");
        }
    }
}
