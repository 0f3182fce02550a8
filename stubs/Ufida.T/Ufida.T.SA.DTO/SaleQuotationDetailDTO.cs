// Stand-in for Ufida.T.SA.DTO.SaleQuotationDetailDTO, which no part holds: written from its callers.
using System;
using System.Data;

using Ufida.T.AA.DTO;

namespace Ufida.T.SA.DTO
{
    public class SaleQuotationDetailDTO
    {
        public dynamic Status { get; set; }
        public DataTable Idinventory { get; set; }
        public DataTable Idunit { get; set; }

        public object Clone()
        {
            throw new NotImplementedException();
        }

        public dynamic LatestPOrigTaxPrice { get; set; }
        public dynamic LatestSaleOrigTaxPrice { get; set; }
        public dynamic LowestSalePrice { get; set; }
        public dynamic LatestCost { get; set; }
        public object ID { get; set; }
        public dynamic Ts { get; set; }
        public InventoryDTO Inventory { get; set; }
        public dynamic InventoryBarCode { get; set; }
        public dynamic PartnerInventoryCode { get; set; }
        public dynamic PartnerInventoryName { get; set; }
        public int Quantity2 { get; set; }
        public int IdsaleQuotationDTO { get; set; }
        public SaleQuotationDTO SaleQuotation { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic Quantity { get; set; }
        public dynamic TaxRate { get; set; }
        public decimal? OrigTaxPrice { get; set; }
        public dynamic OrigPrice { get; set; }
        public decimal? OrigDiscountPrice { get; set; }
        public dynamic OrigDiscountAmount { get; set; }
        public decimal OrigTaxAmount { get; set; }
        public dynamic OrigDiscount { get; set; }
        public dynamic OrigTax { get; set; }
        public decimal? DiscountPrice { get; set; }
        public dynamic DiscountAmount { get; set; }
        public decimal? TaxPrice { get; set; }
        public dynamic TaxAmount { get; set; }
        public dynamic Discount { get; set; }
        public dynamic Tax { get; set; }
        public dynamic TaxFlag { get; set; }
        public dynamic IsPresent { get; set; }
        public dynamic UnitExchangeRate { get; set; }
        public object Idunit2 { get; set; }
        public dynamic Unit2 { get; set; }
        public dynamic DetailMemo { get; set; }
        public dynamic Price { get; set; }
        public dynamic BaseQuantity { get; set; }
        public DateTime ExpiryDate { get; set; }
        public dynamic RetailPrice { get; set; }
        public string Code { get; set; }
        public UnitDTO Unit { get; set; }
        public bool IsPromotionPresent { get; set; }
        public decimal DiscountRate { get; set; }
        public dynamic CostPrice { get; set; }
        public dynamic CostAmount { get; set; }
        public dynamic Idwarehouse { get; set; }
        public dynamic Batch { get; set; }

        public void SetFieldValue(string p0, object p1)
        {
            throw new NotImplementedException();
        }

        public int GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public object GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, object p1)
        {
            throw new NotImplementedException();
        }

        public dynamic DynamicPropertyKeys { get; set; }
    }
}
