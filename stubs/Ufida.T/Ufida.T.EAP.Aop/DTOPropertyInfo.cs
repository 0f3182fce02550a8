// Stand-in for Ufida.T.EAP.Aop.DTOPropertyInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class DTOPropertyInfo
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string IdDto { get; set; }
        public dynamic Type { get; set; }
    }
}
