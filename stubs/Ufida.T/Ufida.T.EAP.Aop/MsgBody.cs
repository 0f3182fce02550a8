// Stand-in for Ufida.T.EAP.Aop.MsgBody, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class MsgBody
    {
        public MsgBody()
        {
        }

        public MsgBody(object clear, string[] p1, string[] p2, string empty, string empty2, string empty3)
        {
            throw new NotImplementedException();
        }

        public object RuleID { get; set; }
        public object ID { get; set; }
        public object Createtime { get; set; }
        public object KeyType { get; set; }
        public object TemplateParamValues { get; set; }
        public object MsgType { get; set; }
        public object Name { get; set; }
        public object Keys { get; set; }
    }
}
