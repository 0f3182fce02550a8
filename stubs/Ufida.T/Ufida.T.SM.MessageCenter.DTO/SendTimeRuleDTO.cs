// Stand-in for Ufida.T.SM.MessageCenter.DTO.SendTimeRuleDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.MessageCenter.DTO
{
    public class SendTimeRuleDTO
    {
        public string ID { get; set; }
        public string Week { get; set; }
        public dynamic SendTimeType { get; set; }
        public int PerXDays { get; set; }
        public int PerXWeeks { get; set; }
        public int PerXMonth { get; set; }
        public int Day { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public string SendTime { get; set; }
        public int LeadDays { get; set; }
        public dynamic TimeFormat { get; set; }
    }
}
