// Stand-in for Ufida.T.SA.DTO.DetailsEntity, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class DetailsEntity
    {
        public string DetailID { get; set; }
        public dynamic IsScanInv { get; set; }
        public decimal? Quantity2 { get; set; }
        public int InventoryID { get; set; }
        public decimal? Amount { get; set; }
        public dynamic Price { get; set; }
        public List<List<object>> FreeItems { get; set; }
        public dynamic CustomItems { get; set; }
        public string Ts { get; set; }
        public dynamic InventoryBarCode { get; set; }
        public dynamic Idproject { get; set; }
        public string WarehouseID { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? OrigPrice { get; set; }
        public bool IsPresent { get; set; }
        public dynamic UnitID { get; set; }
        public dynamic DetailMemo { get; set; }
        public decimal? PriceStrategyTypeId { get; set; }
        public dynamic IsPromotionPresent { get; set; }
        public dynamic PromotionSingleVoucherID { get; set; }
        public DataTable PromotionPresentTypeID { get; set; }
        public dynamic PromotionPresentGroupID { get; set; }
        public dynamic PromotionPresentBatchInfo { get; set; }
        public dynamic PromotionPresentBatchType { get; set; }
        public DataTable PromotionPresentVoucherID { get; set; }
        public dynamic PromotionPriceBatchInfo { get; set; }
        public dynamic PromotionPriceBatchType { get; set; }
        public dynamic PromotionSingleTypeID { get; set; }
        public dynamic PromotionSingleGroupID { get; set; }
    }
}
