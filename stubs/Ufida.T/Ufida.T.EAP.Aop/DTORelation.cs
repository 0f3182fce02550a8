// Stand-in for Ufida.T.EAP.Aop.DTORelation, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class DTORelation
    {
        public object IdProperty { get; set; }
        public dynamic IdToDto { get; set; }
    }
}
