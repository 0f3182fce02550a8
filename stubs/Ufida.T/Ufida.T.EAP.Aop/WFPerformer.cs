// Stand-in for Ufida.T.EAP.Aop.WFPerformer, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class WFPerformer
    {
        public dynamic PerformerType { get; set; }
        public string PerformerValue { get; set; }
    }
}
