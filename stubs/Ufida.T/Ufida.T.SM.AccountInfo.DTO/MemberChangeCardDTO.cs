// Stand-in for Ufida.T.SM.AccountInfo.DTO.MemberChangeCardDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.AccountInfo.DTO
{
    public class MemberChangeCardDTO : Ufida.T.EAP.Domains.DTO
    {
        public string NewCardCode { get; set; }
        public string NewCode { get; set; }
        public dynamic Member { get; set; }
    }
}
