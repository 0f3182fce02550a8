// Stand-in for Ufida.T.EAP.Domains.EnumObj, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Domains
{
    public class EnumObj
    {
        public List<EnumItem> Items { get; set; } = new List<EnumItem>();
        public string Id { get; set; }

        public string Title { get; set; }
        public string Name { get; set; }
    }
}
