// Stand-in for Ufida.T.SCM.Base.GrossProfitBase, which no part holds: the cost field and the joins of the gross profit
// queries (006 BusinessGrossProfitMax), written from its callers. A line's cost is its quantity in the base unit (else
// its quantity) at its inventory's latest cost (AA_Inventory.latestcost); the sale-out costs aren't kept here.
using System;

namespace Ufida.T.SCM.Base
{
    public class GrossProfitBase
    {
        private const string Cost = ",sum(coalesce({0}, {1}.quantity) * coalesce(Inventory.latestcost, 0)) as CostAmount ";

        public GrossProfitBase()
        {
        }

        /// <summary>The queries over the search plan given (none: every kept voucher that the caller's where takes).</summary>
        public GrossProfitBase(Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo p0)
        {
        }

        /// <summary>The sale lines' cost (CostAmount), over SaleDeliveryDetailDTO and the Inventory of GetSaleJoinSql.</summary>
        public string GetSaleSelectField()
        {
            return string.Format(Cost, "SaleDeliveryDetailDTO.basequantity", "SaleDeliveryDetailDTO");
        }

        /// <summary>The joins that the sale lines' cost reads: their inventory (Inventory).</summary>
        public string GetSaleJoinSql(string from)
        {
            return " left join AA_Inventory Inventory on Inventory.id = SaleDeliveryDetailDTO.idinventory ";
        }

        /// <summary>The retail lines' cost (CostAmount), over the retail lines and their Inventory that the caller joins.</summary>
        public string GetRetailSelectFieldForWechat()
        {
            return string.Format(Cost, "null", "SaleDeliveryDetailDTO");
        }

        /// <summary>None: the retail query joins the inventory itself.</summary>
        public string GetRetailJoinSqlForWechat(string from)
        {
            return string.Empty;
        }
    }
}
