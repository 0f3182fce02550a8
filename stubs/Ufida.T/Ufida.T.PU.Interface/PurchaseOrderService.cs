// Stand-in for the purchase order service (IPurchaseOrder), which no part holds: the purchase orders are the rows of
// PU_PurchaseOrder and their lines those of PU_PurchaseOrder_b, which the purchase module (not here) would write. There is
// no OQL engine here: the tracking's conditions name the order (PurchaseOrder), its line (PurchaseOrderDetailDTO), the
// vendor (PurchaseOrder.Partner, AA_Partner) and the inventory (Inventory, AA_Inventory) by their fields, which become
// those tables' columns; the values stay as the page wrote them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ufida.T.PU.Interface
{
    public class PurchaseOrderService : IPurchaseOrder
    {
        private static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "PurchaseOrderDetailDTO", "d" },
            { "PurchaseOrder", "h" }, { "PurchaseOrderDetailDTO.PurchaseOrder", "h" },
            { "PurchaseOrder.Partner", "p" }, { "PurchaseOrderDetailDTO.PurchaseOrder.Partner", "p" },
            { "Inventory", "i" }, { "PurchaseOrderDetailDTO.Inventory", "i" },
        };

        /// <summary>The condition's field names ([a.b].c or a.b.c) as the columns of the tables; quoted values stay.</summary>
        private static string ToSql(string oql)
        {
            string[] parts = Regex.Split(oql ?? string.Empty, "('(?:[^']|'')*')");
            for (int k = 0; k < parts.Length; k += 2)
            {
                parts[k] = Regex.Replace(parts[k].Replace("[", string.Empty).Replace("]", string.Empty), @"\b[A-Za-z_]\w*(?:\.[A-Za-z_]\w*)+", m => Column(m.Value));
            }
            return string.Concat(parts);
        }

        private static string Column(string path)
        {
            int dot = path.LastIndexOf('.');
            string alias;
            if (!Aliases.TryGetValue(path.Substring(0, dot), out alias))
            {
                throw new NotSupportedException("The purchase order's tracking doesn't know the field " + path + ".");
            }
            return alias + "." + path.Substring(dot + 1);
        }

        /// <summary>The lines of the audited orders (voucher state 189, as the sale order's tracking takes it) that are not
        /// closed and meet the condition; unless the executed ones are asked for too, only those not received to their end.
        /// A column for each field asked for, named by its path ('.' as '_'), and the order's code; with no voucher details,
        /// one row per order, its line's fields empty.</summary>
        public dynamic FindDetailTableForPurchaseOrderTrack(string selectFields, string whereOql, string orderSqlWithCreateTime, bool bExecuted, bool nIsNotShowVoucherDetail)
        {
            var fields = (selectFields ?? string.Empty).Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).ToList();
            if (!fields.Contains("PurchaseOrder.Code", StringComparer.OrdinalIgnoreCase))
            {
                fields.Insert(0, "PurchaseOrder.Code");
            }
            string order = ToSql(orderSqlWithCreateTime).Trim();
            DataTable table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(
                "select " + string.Join(", ", fields.Select(f => ToSql(f) + " as \"" + f.Replace('.', '_') + "\""))
                + " from PU_PurchaseOrder_b d join PU_PurchaseOrder h on h.id = d.idPurchaseOrderDTO"
                + " left join AA_Partner p on p.id = h.idpartner left join AA_Inventory i on i.id = d.idinventory"
                + " where (" + (string.IsNullOrWhiteSpace(whereOql) ? "1=1" : ToSql(whereOql)) + ") and h.voucherstate = 189 and coalesce(d.isclose, 0) = 0"
                + (bExecuted ? string.Empty : " and coalesce(d.executedquantity, 0) < d.quantity")
                + " " + (order.Length > 0 ? order : "order by h.voucherdate, h.code, d.id"));
            if (nIsNotShowVoucherDetail)
            {
                var orders = new HashSet<string>();
                foreach (DataRow row in table.Rows.Cast<DataRow>().ToList())
                {
                    if (!orders.Add(Convert.ToString(row["PurchaseOrder_Code"])))
                    {
                        table.Rows.Remove(row);
                        continue;
                    }
                    foreach (DataColumn column in table.Columns)
                    {
                        if (new[] { "PurchaseOrderDetailDTO", "Project", "Inventory", "Unit" }.Any(column.ColumnName.Contains))
                        {
                            row[column] = DBNull.Value;
                        }
                    }
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        public dynamic ConvertFromCollaborate(Dictionary<string, string> p0)
        {
            throw new NotImplementedException();
        }
    }
}
