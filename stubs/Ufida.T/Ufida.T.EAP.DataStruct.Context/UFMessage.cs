// Stand-in for Ufida.T.EAP.DataStruct.Context.UFMessage, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class UFMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public Ufida.T.EAP.Aop.MessageType Type { get; set; }
        public Ufida.T.EAP.MessageCenter.Interface.MessagePriority Priority { get; set; }
        public bool IsBodyHtml { get; set; }
        public string Category { get; set; }
        public MessageAddress From { get; set; }
        public List<dynamic> To { get; set; } = new List<dynamic>();

        public bool IsNeedReply { get; set; }
        public DateTime SendedDateTime { get; set; }
        public string DsName { get; set; }
    }
}
