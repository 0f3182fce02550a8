// Stand-in for Ufida.T.SA.DTO.SaleInvoiceSettlementDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleInvoiceSettlementDTO
    {
        public decimal? OrigAmount { get; set; }
        public decimal? Amount { get; set; }
    }
}
