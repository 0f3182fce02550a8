// Stand-in for Ufida.T.EAP.Aop.MsgBody, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class MsgBody
    {
        public MsgBody()
        {
        }

        /// <summary>A cache synchronisation message: what to do, with which keys of which cache.</summary>
        public MsgBody(SyncType syncType, string[] ids, string[] keys, string ruleId, string name, string keyType)
        {
            MsgType = syncType;
            ID = ids;
            Keys = keys;
            RuleID = ruleId;
            Name = name;
            KeyType = keyType;
            Createtime = DateTime.Now;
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
