// Stand-in for Ufida.T.SA.DTO.MBCustomerDebtStatement, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBCustomerDebtStatement
    {
        public object VoucherDate { get; set; }
        public object VoucherCode { get; set; }
        public object RorigAmount { get; set; }
        public string CurrencyName { get; set; }
        public object SaleAmount { get; set; }
        public object ReceivablesDate { get; set; }
    }
}
