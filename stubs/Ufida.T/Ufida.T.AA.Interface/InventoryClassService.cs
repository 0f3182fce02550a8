// Stand-in for the inventory class service (IInventoryClassService), which no part holds: the condition on the inventory
// classes that the signed-in user may pick; no data rights are set up in this program, so every class.
using System;

namespace Ufida.T.AA.Interface
{
    public class InventoryClassService : IInventoryClassService
    {
        /// <summary>The inventory classes, as a table of the fields asked for: no inventory class archive is kept here (no
        /// page of this program creates a class), so none.</summary>
        public Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1)
        {
            var table = new System.Data.DataTable();
            foreach (string field in (p0 ?? string.Empty).Split(','))
            {
                if (field.Trim().Length > 0)
                {
                    table.Columns.Add(field.Trim(), typeof(object));
                }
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
