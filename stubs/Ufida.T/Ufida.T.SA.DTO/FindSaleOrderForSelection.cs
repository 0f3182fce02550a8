// Stand-in for the condition that FindSaleOrderFactory gives (no part holds it): written from SaleOrderBP's FindForSelection
// and FindForGeneration.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class FindSaleOrderForSelection
    {
        /// <summary>The order lines that another voucher may be made from (OQL over the lines): those of audited orders
        /// (VoucherState 01, whose Id the tables hold); the line's open state and quantities are the callers' conditions.</summary>
        public string GetFindCondition(IDictionary<string, object> conditions, bool isDistribution = false)
        {
            return "SaleOrder.VoucherState = '" + Ufida.T.SA.DTO.VoucherState.Effective.Id + "'";
        }
    }
}
