// Stand-in for Ufida.T.SA.DTO.SaleQuotationDetailDTO, which no part holds: written from its callers.
using System;
using System.Data;

using Ufida.T.AA.DTO;

namespace Ufida.T.SA.DTO
{
    public class SaleQuotationDetailDTO : SaDetailDTO
    {
        public dynamic Status { get; set; }

        public object Clone()
        {
            throw new NotImplementedException();
        }

        public dynamic LatestPOrigTaxPrice { get; set; }
        public dynamic LatestSaleOrigTaxPrice { get; set; }
        public dynamic LowestSalePrice { get; set; }
        public dynamic LatestCost { get; set; }
        public dynamic Ts { get; set; }
        public InventoryDTO Inventory { get; set; }
        public dynamic InventoryBarCode { get; set; }
        public dynamic PartnerInventoryCode { get; set; }
        public dynamic PartnerInventoryName { get; set; }
        public int IdsaleQuotationDTO { get; set; }
        public SaleQuotationDTO SaleQuotation { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic Quantity { get; set; }
        public dynamic TaxRate { get; set; }
        public dynamic OrigPrice { get; set; }
        public dynamic OrigDiscountAmount { get; set; }
        public decimal? OrigTaxAmount { get; set; }
        public dynamic OrigDiscount { get; set; }
        public dynamic OrigTax { get; set; }
        public dynamic DiscountAmount { get; set; }
        public dynamic TaxAmount { get; set; }
        public dynamic Discount { get; set; }
        public dynamic Tax { get; set; }
        public dynamic TaxFlag { get; set; }
        public dynamic IsPresent { get; set; }
        public dynamic UnitExchangeRate { get; set; }
        public dynamic Unit2 { get; set; }
        public dynamic DetailMemo { get; set; }
        public dynamic Price { get; set; }
        public dynamic BaseQuantity { get; set; }
        public dynamic RetailPrice { get; set; }
        public UnitDTO Unit { get; set; }
        public bool IsPromotionPresent { get; set; }
        public dynamic CostPrice { get; set; }
        public dynamic CostAmount { get; set; }
        public dynamic Idwarehouse { get; set; }
        public string Batch { get; set; }

        public int GetFieldValue(string p0)
        {
            return (int)base.GetFieldValue(p0);
        }

        public dynamic DynamicPropertyKeys { get; set; }
    }
}
