// Stand-in for Ufida.T.AA.DTO.SMSTemplateDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class SMSTemplateDTO
    {
        public dynamic ID { get; set; }
        public string SelectFields { get; set; }
        public Ufida.T.EAP.Domains.EnumItem MessageType { get; set; }

        /// <summary>The template as typed, with its data items' titles.</summary>
        public string SubjectTitle { get; set; }

        /// <summary>The template with its data items as their fields' aliases.</summary>
        public string SubjectValue { get; set; }

        public string BodyTitle { get; set; }

        public string MessageObject { get; set; }

        /// <summary>How many detail rows a voucher's message lists (-1: all).</summary>
        public int SendNum { get; set; }

        /// <summary>The hour that the message is sent at.</summary>
        public int SendTime { get; set; }
    }
}
