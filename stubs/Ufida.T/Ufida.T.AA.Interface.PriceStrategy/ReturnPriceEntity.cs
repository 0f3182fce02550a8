// Stand-in for Ufida.T.AA.Interface.PriceStrategy.ReturnPriceEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class ReturnPriceEntity
    {
        public dynamic OrigPrice { get; set; }
        public dynamic PromotionKey { get; set; }
        public string PromotionSingleVoucherID { get; set; }
        public string Quantity { get; set; }
        public string Price { get; set; }
        public string Amount { get; set; }
        public string PriceStrategyTypeId { get; set; }
        public dynamic PromotionSingleGroupID { get; set; }
        public dynamic InventoryID { get; set; }
        public dynamic UnitID { get; set; }
        public string UnitPrice { get; set; }
        public dynamic PriceStrategyTypeName { get; set; }
        public string ChangeValue { get; set; }
        public dynamic TaxRate { get; set; }
        public string LatestPOrigTaxPrice { get; set; }
        public string LatestSaleOrigTaxPrice { get; set; }
        public string LowestSalePrice { get; set; }
        public string LatestCost { get; set; }
        public string RetailPriceNew { get; set; }
    }
}
