// Stand-in for Ufida.T.SA.DTO.SaleInvoiceDetailDTO, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class SaleInvoiceDetailDTO
    {
        public dynamic Status { get; set; }
        public DataTable Idinventory { get; set; }
        public DataTable Idunit { get; set; }

        public object Clone()
        {
            throw new NotImplementedException();
        }

        public int? TaxAmount { get; set; }
        public object SourceVoucherDetailId { get; set; }
        public dynamic IdsourceVoucherType { get; set; }
        public dynamic Unit { get; set; }
        public object ID { get; set; }
        public decimal? Quantity { get; set; }
        public bool IsPresent { get; set; }
        public object Code { get; set; }
        public dynamic RefundDifferenceFlag { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic Idwarehouse { get; set; }
        public string Batch { get; set; }
        public DateTime ProductionDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic Inventory { get; set; }
        public dynamic Unit2 { get; set; }
        public decimal? DiscountPrice { get; set; }
        public decimal? TaxPrice { get; set; }
        public decimal? OrigDiscountPrice { get; set; }
        public decimal? OrigTaxPrice { get; set; }
        public dynamic Idunit2 { get; set; }
        public dynamic Quantity2 { get; set; }
        public dynamic DiscountAmount { get; set; }

        public dynamic IdsaleInvoiceDTO { get; set; }
        public System.Collections.Generic.List<dynamic> SaleInvoiceSourceRelations { get; set; }
        public dynamic OrigTaxAmount { get; set; }
        public decimal? TaxRate { get; set; }
    }
}
