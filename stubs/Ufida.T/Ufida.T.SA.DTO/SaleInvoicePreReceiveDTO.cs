// Stand-in for Ufida.T.SA.DTO.SaleInvoicePreReceiveDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleInvoicePreReceiveDTO
    {
        public string VoucherID { get; set; }
        public dynamic OrigCancelAmount { get; set; }
    }
}
