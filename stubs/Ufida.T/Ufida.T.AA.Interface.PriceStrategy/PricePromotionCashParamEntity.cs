// Stand-in for Ufida.T.AA.Interface.PriceStrategy.PricePromotionCashParamEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class PricePromotionCashParamEntity
    {
        public string DiscountValue { get; set; }
        public decimal Quantity { get; set; }
        public object InventoryID { get; set; }
        public dynamic UnitID { get; set; }
        public object CashbackWayID { get; set; }
        public object BasePriceID { get; set; }
        public dynamic WarehouseID { get; set; }
        public dynamic Batch { get; set; }
        public string PromotionSingleGroupID { get; set; }
        public string PromotionSingleVoucherID { get; set; }
        public dynamic PromotionKey { get; set; }
    }
}
