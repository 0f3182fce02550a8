// Stand-in for Ufida.T.SA.DTO.Credit.CreditSaveInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO.Credit
{
    public class CreditSaveInfo
    {
        public dynamic Customer { get; set; }
        public object VoucherID { get; set; }
        public int CreditQuote { get; set; }
        public object DataSource { get; set; }
        public DateTime VoucherDate { get; set; }
        public string ControlCreditIsContinue { get; set; }
    }
}
