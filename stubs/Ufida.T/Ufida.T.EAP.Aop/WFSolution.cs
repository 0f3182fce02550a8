// Stand-in for Ufida.T.EAP.Aop.WFSolution, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class WFSolution
    {
        public List<WFNode> WFNodes { get; set; }
    }
}
