// Stand-in for Ufida.T.EAP.Aop.WFTask, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class WFTask
    {
        public object EntityID { get; set; }
        public string UserName { get; set; }
        public dynamic ID { get; set; }
        public object CreateTime { get; set; }
        public object EntityCode { get; set; }
    }
}
