// Stand-in for Ufida.T.SA.DTO.MBSaleOrderForSearch, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBSaleOrderForSearch
    {
        /// <summary>Gives each line its reference prices: the inventory's latest sale price in the line's unit
        /// (SA_InventoryPriceTrace), its lowest sale price (the price strategy's), its latest cost, each 0 where there is
        /// none; the latest purchase price is 0 (purchases aren't kept).</summary>
        public void SetRefPrice(SaleOrderDTO soOrderDTO)
        {
            var prices = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.PriceStrategy.IPriceStrategyService>();
            foreach (SaleOrderDetailDTO line in soOrderDTO.SaleOrderDetails)
            {
                var inventory = line.GetFieldValue("Inventory") as Ufida.T.AA.DTO.InventoryDTO;
                object unit = line.GetFieldValue("Idunit");
                var latest = inventory == null ? null : prices.GetSalePrice((Ufida.T.AA.DTO.DepartmentDTO)null, null, inventory, new Ufida.T.AA.DTO.UnitDTO { ID = unit }, DateTime.Today, (decimal?)0m, (string)null, (string)null, null);
                line.LatestPOrigTaxPrice = 0m;
                line.LatestSaleOrigTaxPrice = latest == null ? 0m : (decimal)latest.LastPrice;
                decimal? lowest;
                string compare;
                line.LowestSalePrice = inventory != null && prices.GetLowestSalePriceByTarget(null, (object)soOrderDTO.Customer, inventory, new Ufida.T.AA.DTO.UnitDTO { ID = unit }, prices.GetLowestSalePriceTarget((object)soOrderDTO.Idcustomer, null), out lowest, out compare) ? lowest ?? 0m : 0m;
                line.LatestCost = inventory == null || inventory.LatestCost == null ? 0m : (decimal)inventory.LatestCost;
            }
        }
    }
}
