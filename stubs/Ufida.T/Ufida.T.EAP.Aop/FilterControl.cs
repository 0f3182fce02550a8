// Stand-in for Ufida.T.EAP.Aop.FilterControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class FilterControl
    {
        public dynamic PlanItem { get; set; }
        public object SearcherControl1 { get; set; }
        public object SearcherControl2 { get; set; }
    }
}
