// Stand-in for Ufida.T.AA.DTO.SMSTemplateDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class SMSTemplateDTO
    {
        public dynamic ID { get; set; }
        public string SelectFields { get; set; }
        public Ufida.T.EAP.Domains.EnumItem MessageType { get; set; }
    }
}
