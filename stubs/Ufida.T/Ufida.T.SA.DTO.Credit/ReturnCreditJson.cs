// Stand-in for Ufida.T.SA.DTO.Credit.ReturnCreditJson, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO.Credit
{
    public class ReturnCreditJson
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
        public Ufida.T.SA.DTO.ResultInfo resultInfo { get; set; }
    }
}
