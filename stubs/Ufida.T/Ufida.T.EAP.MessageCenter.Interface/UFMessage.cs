// Stand-in for Ufida.T.EAP.MessageCenter.Interface.UFMessage, a message of the message center, which no part holds (in the namespace that all its users import): written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.MessageCenter.Interface
{
    public class UFMessage
    {
        /// <summary>The message's id, which the message center gives it when it is sent.</summary>
        public string ID { get; set; }

        public string Subject { get; set; }
        public string Body { get; set; }
        public Ufida.T.EAP.Aop.MessageType Type { get; set; }
        public Ufida.T.EAP.MessageCenter.Interface.MessagePriority Priority { get; set; }
        public bool IsBodyHtml { get; set; }
        public string Category { get; set; }
        public Ufida.T.EAP.DataStruct.Context.MessageAddress From { get; set; }
        public List<dynamic> To { get; set; } = new List<dynamic>();

        public bool IsNeedReply { get; set; }
        public DateTime SendedDateTime { get; set; }
        public string DsName { get; set; }

        /// <summary>The files attached to the message (a mail's).</summary>
        public List<Ufida.T.BAP.Base.MessageCenter.Attachment> Attachments { get; set; } = new List<Ufida.T.BAP.Base.MessageCenter.Attachment>();
    }
}
