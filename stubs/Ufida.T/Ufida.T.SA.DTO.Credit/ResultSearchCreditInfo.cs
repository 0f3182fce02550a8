// Stand-in for Ufida.T.SA.DTO.Credit.ResultSearchCreditInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO.Credit
{
    public class ResultSearchCreditInfo
    {
        public bool IsNeedControl { get; set; }
        public string ControlType { get; set; }
        public string AccountPwd { get; set; }
        public dynamic CreditQuote { get; set; }
        public string Remark { get; set; }
    }
}
