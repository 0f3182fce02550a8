// Stand-in for Ufida.T.EAP.Domains.DTOPropertyInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Domains
{
    public class DTOPropertyInfo
    {
        public FieldType Type { get; set; }
        public string FieldName { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string IdDto { get; set; }
    }
}
