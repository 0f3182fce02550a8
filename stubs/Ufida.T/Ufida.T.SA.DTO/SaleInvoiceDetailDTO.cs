// Stand-in for Ufida.T.SA.DTO.SaleInvoiceDetailDTO, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class SaleInvoiceDetailDTO : SaDetailDTO
    {
        public dynamic Status { get; set; }

        public object Clone()
        {
            throw new NotImplementedException();
        }

        public decimal? TaxAmount { get; set; }
        public object SourceVoucherDetailId { get; set; }
        public dynamic IdsourceVoucherType { get; set; }
        public dynamic Unit { get; set; }
        public dynamic RefundDifferenceFlag { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic Idwarehouse { get; set; }
        public string Batch { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic Inventory { get; set; }
        public dynamic Unit2 { get; set; }
        public dynamic Quantity2 { get; set; }
        public dynamic DiscountAmount { get; set; }

        public dynamic IdsaleInvoiceDTO { get; set; }
        public System.Collections.Generic.List<dynamic> SaleInvoiceSourceRelations { get; set; }
        public decimal? OrigTaxAmount { get; set; }

        public SaleInvoiceDTO SaleInvoice { get; set; }
    }
}
