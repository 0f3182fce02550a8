// Stand-in for Ufida.T.SA.DTO.SaleOrderDetailDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderDetailDTO : SaDetailDTO
    {
        public dynamic ExistingQuantity { get; set; }
        public dynamic AvailableQuantity { get; set; }
        public dynamic ExistingCompositionQuantity { get; set; }
        public dynamic AvailableCompositionQuantity { get; set; }
        public SaleOrderDTO SaleOrder { get; set; }
        public List<dynamic> ChangedProperty { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? DeliveryQuantity { get; set; }
        public decimal? SaleOutQuantity { get; set; }
        public bool IsClose { get; set; }
        public decimal? ExecutedQuantity { get; set; }
        public decimal? OrigDiscountAmount { get; set; }
        public decimal? OrigTaxAmount { get; set; }
        public string Idwarehouse { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic Price { get; set; }
        public decimal? PreDiscountPrice { get; set; }
        public dynamic PrePriceStrategyTypeId { get; set; }
        public dynamic PreTaxPrice { get; set; }
        public dynamic DiscountPriceChange { get; set; }
        public dynamic TaxPriceChange { get; set; }
        public dynamic CostPrice { get; set; }
        public dynamic CostAmount { get; set; }
        public decimal? PriceStrategyTypeId { get; set; }
        public dynamic LatestPOrigTaxPrice { get; set; }
        public dynamic LatestSaleOrigTaxPrice { get; set; }
        public dynamic LowestSalePrice { get; set; }
        public dynamic LatestCost { get; set; }
        public dynamic Idproject { get; set; }
        public string Ts { get; set; }
        public dynamic InventoryBarCode { get; set; }
        public dynamic IdsaleOrderDTO { get; set; }
        public dynamic Idreceivewarehouse { get; set; }
        public dynamic DetailMemo { get; set; }
        public dynamic BaseQuantity { get; set; }
        public dynamic DeliveryDate { get; set; }
        public decimal? RetailPrice { get; set; }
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
        public string PromotionPresentVoucherCode { get; set; }
        public string PromotionVoucherCodes { get; set; }
        public string PriceStrategySchemeIds { get; set; }
        public string PriceStrategySchemeNames { get; set; }
        public dynamic PromotionVoucherIds { get; set; }
        public object SourceVoucherDetailId { get; set; }
        public dynamic SourceVoucherCode { get; set; }
        public dynamic SourceVoucherId { get; set; }
        public dynamic SaleOrderSourceRelations { get; set; }
        public dynamic IdbaseUnit { get; set; }
        public decimal? PurchaseQuantity { get; set; }
        public decimal? PurchaseQuantity2 { get; set; }
        public decimal? ManufactureQuantity { get; set; }
        public decimal? ManufactureQuantity2 { get; set; }
        public bool HasPRA { get; set; }
        public bool HasMRP { get; set; }
        public dynamic Unit2 { get; set; }
        public string Batch { get; set; }
        public Ufida.T.EAP.Domains.EnumItem ReturnReason { get; set; }
        public bool IsPlanCostMarkup { get; set; }
        public dynamic Closer { get; set; }
        public dynamic CloseDate { get; set; }
        public dynamic SourceVoucherType { get; set; }
        public decimal? DistributionQuantity { get; set; }
        public decimal? DistributionQuantity2 { get; set; }
        public dynamic DataSource { get; set; }
        public dynamic DiscountAmount { get; set; }
        public decimal? SubQuantity { get; set; }
        public Ufida.T.AA.DTO.UnitDTO BaseUnit { get; set; }
        public Ufida.T.AA.DTO.UnitDTO SubUnit { get; set; }
        public decimal? OrigTax { get; set; }
        public decimal? OrigDiscount { get; set; }
        public decimal? Tax { get; set; }
        public decimal? Discount { get; set; }

        public void SetDynamicFieldValue(object p0, object deliveryCount)
        {
            base.SetDynamicFieldValue(Convert.ToString(p0), deliveryCount);
        }

        public dynamic GetDynamicFieldValue(string p0)
        {
            return (dynamic)base.GetDynamicFieldValue(p0);
        }

        public new void RemoveDynamicFieldValue(string p0)
        {
            base.RemoveDynamicFieldValue(p0);
        }

        public dynamic DeliveryQuantity2 { get; set; }
    }
}
