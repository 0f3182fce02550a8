// Stand-in for Ufida.T.EAP.Domains.DTOInfo, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Domains
{
    public class DTOInfo
    {
        public List<Ufida.T.EAP.Domains.DTOPropertyInfo> propertyList { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }
        public string Title { get; set; }

        public dynamic FindPropertyByName(string strFieldName)
        {
            throw new NotImplementedException();
        }
    }
}
