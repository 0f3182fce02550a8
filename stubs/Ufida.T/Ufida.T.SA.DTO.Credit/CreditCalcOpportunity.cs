// Stand-in for Ufida.T.SA.DTO.Credit.CreditCalcOpportunity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO.Credit
{
    public class CreditCalcOpportunity
    {
        public static CreditCalcOpportunity Complete { get; set; }
        public static CreditCalcOpportunity SaveVoucher { get; set; }
        public static CreditCalcOpportunity New { get; set; }
        public static CreditCalcOpportunity BeforeUnAudit { get; set; }
        public static CreditCalcOpportunity Audit { get; set; }
        public static CreditCalcOpportunity CreateOrUpdateCalcVariance { get; set; }
        public static CreditCalcOpportunity All { get; set; }
        public static CreditCalcOpportunity Cover { get; set; }
        public static CreditCalcOpportunity Post { get; set; }
    }
}
