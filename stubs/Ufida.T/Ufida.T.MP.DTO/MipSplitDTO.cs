// Stand-in for Ufida.T.MP.DTO.MipSplitDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class MipSplitDTO : Ufida.T.EAP.Domains.DTO
    {
        public List<dynamic> MipSplitDetails { get; set; }
        public Ufida.T.EAP.Domains.DTO Inventory { get; set; }
        public dynamic Unit { get; set; }

        public object GetDynamicFieldValue(string fieldName)
        {
            throw new NotImplementedException();
        }
    }
}
