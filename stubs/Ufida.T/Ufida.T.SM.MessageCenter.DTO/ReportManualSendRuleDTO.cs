// Stand-in for Ufida.T.SM.MessageCenter.DTO.ReportManualSendRuleDTO, a report's rule of sending it by mail by hand, which
// no part holds: written from its callers.
using System.Collections.Generic;

namespace Ufida.T.SM.MessageCenter.DTO
{
    public class ReportManualSendRuleDTO
    {
        public object ID { get; set; }
        /// <summary>The report's menu code.</summary>
        public string Code { get; set; }
        /// <summary>The report's name.</summary>
        public string Name { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        /// <summary>The user whom the rule belongs to.</summary>
        public string IduserDTO { get; set; }
        public IList<MessageReceiversDTO> MessageReceiversDTOs { get; set; } = new List<MessageReceiversDTO>();
    }
}
