// Stand-in for Ufida.T.EAP.Domains.DTORelation, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Domains
{
    public class DTORelation
    {
        public string IdFromProperty { get; set; }
        public string IdProperty { get; set; }
    }
}
