// Stand-in for Ufida.T.SA.DTO.SaleDeliveryDetailDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryDetailDTO : SaDetailDTO
    {
        public decimal? OrigTaxAmount { get; set; }
        public decimal? OrigDiscountAmount { get; set; }
        public decimal? OrigTax { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? Discount { get; set; }
        public decimal? RetailPrice { get; set; }
        public string Idwarehouse { get; set; }
        public Ufida.T.AA.DTO.WarehouseDTO Warehouse { get; set; }
        public dynamic BaseUnit { get; set; }
        public dynamic IdbaseUnit { get; set; }
        public decimal? BaseQuantity { get; set; }
        public dynamic SubUnit { get; set; }
        public dynamic IdsubUnit { get; set; }
        public dynamic SubQuantity { get; set; }
        public dynamic SaleDelivery { get; set; }
        public string PartnerInventoryName { get; set; }
        public string PartnerInventoryCode { get; set; }
        public int SourceVoucherDetailId { get; set; }
        public dynamic CounteractQuntity { get; set; }
        public dynamic InvoiceQuantity { get; set; }
        public dynamic SourceVoucherType { get; set; }
        public dynamic InvoiceQuantity2 { get; set; }
        public dynamic CounteractQuntity2 { get; set; }
        public dynamic SaleOutQuantity { get; set; }
        public dynamic SaleOutQuantity2 { get; set; }
        public dynamic LatestPOrigTaxPrice { get; set; }
        public dynamic LatestSaleOrigTaxPrice { get; set; }
        public dynamic LowestSalePrice { get; set; }
        public dynamic LatestCost { get; set; }
        public IList<InventoryLocationDTO> InventoryLocations { get; set; } = new List<InventoryLocationDTO>();
        public int SNCount { get; set; }
        public string SerialNumbers { get; set; }
        public dynamic SNObject { get; set; }
        public dynamic Unit2 { get; set; }
        public dynamic DetailMemo { get; set; }
        public dynamic Project { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic ReceiveVoucherCode { get; set; }
        public dynamic ReceiveVoucherDetailId { get; set; }
        public dynamic ReceiveVoucherId { get; set; }
        public List<dynamic> ChangedProperty { get; set; }
        public string InventoryLocation { get; set; }
        public decimal? VirtualBaseQuantity { get; set; }
        public dynamic VirtualBaseAmount { get; set; }
        public dynamic CostPrice { get; set; }
        public string BoxBarCodes { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public dynamic DataSource { get; set; }
        public bool TaxFlag { get; set; }
        public string Batch { get; set; }
        public decimal? Price { get; set; }
        public string PriceStrategyTypeId { get; set; }
        public string PriceStrategyTypeName { get; set; }
        public decimal? OrigDiscount { get; set; }
        public DataTable SaleDeliverySourceRelations { get; set; }
        public dynamic RefundDifferenceFlag { get; set; }
        public dynamic IsSaleOut { get; set; }
        public decimal? DistributionQuantity { get; set; }
        public object SaleOrderDetailId { get; set; }
        public decimal? OrigInvoiceTaxAmount { get; set; }
        public string SaleOrderCode { get; set; }
        public int SaleOrderId { get; set; }
        public dynamic ChangeRate { get; set; }
        public object IdsourceVoucherType { get; set; }
        public dynamic SourceVoucherCode { get; set; }

        public decimal? PreDiscountPrice { get; set; }
        public string PrePriceStrategyTypeId { get; set; }
        public decimal? PreTaxPrice { get; set; }
        public dynamic DiscountPriceChange { get; set; }
        public dynamic TaxPriceChange { get; set; }
        public bool IsManualCost { get; set; }
        public dynamic CostAmount { get; set; }
        public Ufida.T.EAP.Domains.EnumItem ReturnReason { get; set; }
    }
}
