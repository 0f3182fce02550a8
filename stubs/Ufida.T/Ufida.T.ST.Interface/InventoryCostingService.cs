// Stand-in for the stock module's costing service (IInventoryCosting), which no part holds: the warehouses (AA_Warehouse) and
// the product receipts (ST_RDRecord of voucher type ST1002) that a costing run goes through, in the order that each account
// set saved (kept in memory). The costing itself (valuing the stock records again) is an engine that is not rebuilt: a
// run, its check and a delivery's costing are refused.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ufida.T.ST.Interface
{
    public class InventoryCostingService : IInventoryCosting
    {
        private const string NotRebuilt = "The stock module's costing (valuing the stock records again) is not rebuilt here.";

        // Each account set's (data source's) saved order: "index,id" pairs, warehouses below 3001, product receipts from it.
        private static readonly Dictionary<string, string> Orders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private static string DataSource()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user == null ? string.Empty : user.DataSource ?? string.Empty;
        }

        /// <summary>The ids that the account set's saved order holds of one kind (warehouses or product receipts), in order.</summary>
        private static List<string> Saved(bool receipts)
        {
            string order;
            lock (Orders)
            {
                Orders.TryGetValue(DataSource(), out order);
            }
            string[] parts = (order ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var pairs = new List<Tuple<int, string>>();
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                pairs.Add(Tuple.Create(int.Parse(parts[i]), parts[i + 1].Trim()));
            }
            return pairs.Where(p => (p.Item1 >= 3001) == receipts).OrderBy(p => p.Item1).Select(p => p.Item2).ToList();
        }

        /// <summary>The rows in the saved order (ticked), the others after them (unticked), in their own order.</summary>
        private static DataTable InOrder(DataTable rows, string idColumn, List<string> saved)
        {
            DataTable table = rows.Clone();
            table.Columns.Add("isNeedAudit_b", typeof(bool));
            foreach (DataRow row in rows.Rows.Cast<DataRow>().OrderBy(r => saved.Contains(Convert.ToString(r[idColumn])) ? saved.IndexOf(Convert.ToString(r[idColumn])) : int.MaxValue))
            {
                DataRow copy = table.Rows.Add(row.ItemArray);
                copy["isNeedAudit_b"] = saved.Contains(Convert.ToString(row[idColumn]));
            }
            return table;
        }

        /// <summary>The warehouses in use, in the account set's costing order.</summary>
        public DataTable GetWarehouse()
        {
            return InOrder(Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable("select id as \"warehouseID\", code as \"warehouseCode\","
                + " name as \"warehouseName\" from AA_Warehouse where coalesce(disabled, 0) = 0 order by code"), "warehouseID", Saved(false));
        }

        /// <summary>The warehouses of the quoted ids ('5','9'), in the order given; all where none is given.</summary>
        public DataTable GetWarehouse(string warids)
        {
            var ids = (warids ?? string.Empty).Split(',').Select(i => i.Trim().Trim('\'')).Where(i => i.Length > 0).ToList();
            DataTable all = GetWarehouse();
            if (ids.Count == 0)
            {
                return all;
            }
            DataTable table = all.Clone();
            foreach (string id in ids)
            {
                foreach (DataRow row in all.Rows.Cast<DataRow>().Where(r => Convert.ToString(r["warehouseID"]) == id))
                {
                    table.Rows.Add(row.ItemArray)["isNeedAudit_b"] = true;
                }
            }
            return table;
        }

        /// <summary>The product receipts that meet the condition on the record (dto), with the record's fields asked for (dto.x),
        /// in the account set's costing order.</summary>
        public DataTable GetProdcutCost(string finOWhere, string finWhereOQL)
        {
            var fields = (finOWhere ?? string.Empty).Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).ToList();
            if (fields.Any(f => !Regex.IsMatch(f, @"^dto\.\w+$", RegexOptions.IgnoreCase)))
            {
                throw new NotSupportedException("Not a field of the stock record: " + finOWhere);
            }
            return InOrder(Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable("select dto.id as voucherid, dto.code, dto.voucherdate"
                + string.Concat(fields.Select(f => ", " + f)) + " from ST_RDRecord dto join SM_VoucherType VoucherType on VoucherType.id = dto.idvouchertype"
                + " where VoucherType.code = 'ST1002' and (" + (string.IsNullOrWhiteSpace(finWhereOQL) ? "1=1" : finWhereOQL) + ") order by dto.voucherdate, dto.code"),
                "voucherid", Saved(true));
        }

        /// <summary>Keeps the account set's costing order: "index,id" pairs of the warehouses, then of the product receipts (from 3001).</summary>
        public void SaveWarehouse(string p0)
        {
            lock (Orders)
            {
                Orders[DataSource()] = p0 ?? string.Empty;
            }
        }

        public void RestartCosting(string whereOQL)
        {
            throw new NotSupportedException(NotRebuilt);
        }

        public int RestartCostingCheck(string whereOQL, out string dateMessage)
        {
            throw new NotSupportedException(NotRebuilt);
        }

        public void CalcCostBySaleDeliveryID(object iD)
        {
            throw new NotSupportedException(NotRebuilt);
        }
    }
}
