// Stand-in for the stock module's current stock (ICurrentStock): the stock ledger is not rebuilt here (see
// CurrentStockContext), so nothing is in stock: a voucher line's existing and available quantities are 0.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public class CurrentStock : ICurrentStock
    {
        /// <summary>The existing quantity in each location (base and sub unit): nothing is in stock, so 0.</summary>
        public Ufida.T.EAP.Data.UFTable GetCurrentPosition(Ufida.T.ST.DTO.QueryParamDTO queryParmDTO, List<string> invlocationids)
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("IDInvLocation", typeof(string));
            table.Columns.Add("BaseQuantity", typeof(decimal));
            table.Columns.Add("SubQuantity", typeof(decimal));
            foreach (string id in invlocationids ?? new List<string>())
            {
                table.Rows.Add(id, 0m, 0m);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>Rebuilds the ledger's current stock from the stock vouchers: no stock is kept, so there is nothing to rebuild.</summary>
        public void RebuildCurrentStock(string whereSql)
        {
        }

        public void AddJobRebuildCurrentStock(string taskID, string whereSql)
        {
            throw new NotImplementedException();
        }

        /// <summary>The line's existing and available stock, as the ledger holds it: none.</summary>
        public void GetVoucherCurentStock(Ufida.T.ST.DTO.QueryParamDTO paramDTO)
        {
            paramDTO.ExistingQuantity = 0m;
            paramDTO.AvailableQuantity = 0m;
            paramDTO.ExistingCompositionQuantity = 0m;
            paramDTO.AvailableCompositionQuantity = 0m;
        }

        /// <summary>Each line's existing and available stock, as the ledger holds it: none.</summary>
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
