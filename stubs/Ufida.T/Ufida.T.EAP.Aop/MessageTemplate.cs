// Stand-in for Ufida.T.EAP.Aop.MessageTemplate, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class MessageTemplate
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public dynamic Category { get; set; }
    }
}
