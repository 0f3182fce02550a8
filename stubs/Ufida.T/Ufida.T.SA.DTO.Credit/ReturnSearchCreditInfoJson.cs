// Stand-in for Ufida.T.SA.DTO.Credit.ReturnSearchCreditInfoJson, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO.Credit
{
    public class ReturnSearchCreditInfoJson
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
        public ResultSearchCreditInfo resultInfo { get; set; }
    }
}
