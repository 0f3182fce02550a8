// Stand-in for Ufida.T.EAP.Aop.WFNode, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class WFNode
    {
        public List<WFPerformer> WFPerformers { get; set; }
    }
}
