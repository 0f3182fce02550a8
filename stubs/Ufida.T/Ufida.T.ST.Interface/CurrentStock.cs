// Stand-in for the stock module's current stock (ICurrentStock): the current stock (ST_CurrentStock, by inventory, warehouse
// and location) is rebuilt from the stock records (ST_RDRecord and its lines) on demand; vouchers don't update it as they
// are saved (see CurrentStockContext), and a sales voucher line's existing and available quantities stay 0.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public class CurrentStock : ICurrentStock
    {
        /// <summary>The existing quantity of the inventory asked about (all where none) in each location, in the base and the
        /// sub unit, as the current stock holds it.</summary>
        public Ufida.T.EAP.Data.UFTable GetCurrentPosition(Ufida.T.ST.DTO.QueryParamDTO queryParmDTO, List<string> invlocationids)
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("IDInvLocation", typeof(string));
            table.Columns.Add("BaseQuantity", typeof(decimal));
            table.Columns.Add("SubQuantity", typeof(decimal));
            long inventory;
            bool oneInventory = queryParmDTO != null && long.TryParse(Convert.ToString((object)queryParmDTO.Idinventory), out inventory);
            foreach (string id in invlocationids ?? new List<string>())
            {
                long location;
                if (!long.TryParse(id, out location))
                {
                    table.Rows.Add(id, 0m, 0m);
                    continue;
                }
                var parameters = new Dictionary<string, object> { { "@location", location } };
                if (oneInventory)
                {
                    parameters["@inventory"] = long.Parse(Convert.ToString((object)queryParmDTO.Idinventory));
                }
                var row = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select coalesce(sum(basequantity), 0) as b, coalesce(sum(subquantity), 0) as s"
                    + " from ST_CurrentStock where idinvlocation = @location" + (oneInventory ? " and idinventory = @inventory" : string.Empty), parameters).DataTable.Rows[0];
                table.Rows.Add(id, row["b"], row["s"]);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>Rebuilds the current stock from the stock records: each inventory's quantity in each warehouse and
        /// location is what the records bring in (rddirectionflag 1) less what they take out. Only a rebuild of all (no
        /// condition) is done here; one of part of the stock is refused.</summary>
        public void RebuildCurrentStock(string whereSql)
        {
            if (!string.IsNullOrWhiteSpace(whereSql))
            {
                throw new NotSupportedException("Only the whole current stock is rebuilt here, not part of it: " + whereSql);
            }
            Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().executeNonQuery("begin; delete from ST_CurrentStock;"
                + " insert into ST_CurrentStock (idinventory, idwarehouse, idinvlocation, basequantity, subquantity)"
                + " select d.idinventory, h.idwarehouse, d.idinvlocation,"
                + " sum(case when h.rddirectionflag = 1 then 1 else -1 end * coalesce(d.basequantity, 0)),"
                + " sum(case when h.rddirectionflag = 1 then 1 else -1 end * coalesce(d.quantity2, 0))"
                + " from ST_RDRecord_b d join ST_RDRecord h on h.id = d.idRDRecordDTO"
                + " group by d.idinventory, h.idwarehouse, d.idinvlocation; commit;");
        }

        /// <summary>The rebuild as a task (the page's task mode): no task scheduler is here, so the task's one job, the
        /// rebuild, runs at once.</summary>
        public void AddJobRebuildCurrentStock(string taskID, string whereSql)
        {
            RebuildCurrentStock(whereSql);
        }

        /// <summary>The line's existing and available stock: not looked up here, 0.</summary>
        public void GetVoucherCurentStock(Ufida.T.ST.DTO.QueryParamDTO paramDTO)
        {
            paramDTO.ExistingQuantity = 0m;
            paramDTO.AvailableQuantity = 0m;
            paramDTO.ExistingCompositionQuantity = 0m;
            paramDTO.AvailableCompositionQuantity = 0m;
        }

        /// <summary>Each line's existing and available stock: not looked up here, 0.</summary>
        public void GetBatchVoucherCurentStock(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            foreach (Ufida.T.SA.DTO.SaleOrderDetailDTO detail in saleOrderDTO.SaleOrderDetails)
            {
                detail.ExistingQuantity = 0m;
                detail.AvailableQuantity = 0m;
                detail.ExistingCompositionQuantity = 0m;
                detail.AvailableCompositionQuantity = 0m;
            }
        }
    }
}
