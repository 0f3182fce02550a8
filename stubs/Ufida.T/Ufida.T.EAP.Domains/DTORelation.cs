// Stand-in for Ufida.T.EAP.Domains.DTORelation, a relation between two DTOs, which no part holds: written from its callers (one class; Aop named it too, its callers all import Domains).
using System;

namespace Ufida.T.EAP.Domains
{
    public class DTORelation
    {
        public string IdFromProperty { get; set; }
        public string IdProperty { get; set; }
        public dynamic IdToDto { get; set; }
    }
}
