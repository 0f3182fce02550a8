// Stand-in for Ufida.T.SA.DTO.MBCustomerDebtStatement, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBCustomerDebtStatement
    {
        public DateTime VoucherDate { get; set; }
        public object VoucherCode { get; set; }
        public decimal? RorigAmount { get; set; }
        public string CurrencyName { get; set; }
        public decimal? SaleAmount { get; set; }
        public DateTime ReceivablesDate { get; set; }
    }
}
