// Stand-in for Ufida.T.SA.DTO.SaleInvoiceSourceRelationDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleInvoiceSourceRelationDTO
    {
        public dynamic VoucherId { get; set; }
        public dynamic SaleInvoiceDetail { get; set; }
        public dynamic IdsaleInvoiceDetailDTO { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
    }
}
