// Stand-in for Ufida.T.SA.DTO.MBCustomerDebtDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBCustomerDebtDTO
    {
        public string ArrearsTotalAmount { get; set; }
        public string SaleTotalAmount { get; set; }
        public string AdvanceTotalAmount { get; set; }
        public string CreditQuota { get; set; }
        public MBCurrency BaseCurrency { get; set; }
        public MBCurrency Currency { get; set; }
    }
}
