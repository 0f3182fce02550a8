// Stand-in for Ufida.T.SA.DTO.PriceParamEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class PriceParamEntity
    {
        public string PromotionKey { get; set; }
        public decimal Quantity { get; set; }
        public string PromotionSingleGroupID { get; set; }
        public decimal? DiscountValue { get; set; }
        public string InventoryID { get; set; }
        public string UnitID { get; set; }
        public dynamic WarehouseID { get; set; }
        public decimal? Amount { get; set; }
        public string PreUnitID { get; set; }
        public dynamic QuantityExt { get; set; }
        public string TaxRate { get; set; }
        public dynamic Batch { get; set; }
    }
}
