// Stand-in for Ufida.T.EAP.QueryExt.DTO.ReportKeyWordsDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class ReportKeyWordsDTO
    {
        public string KeyName { get; set; }
        public string KeyText { get; set; }
    }
}
