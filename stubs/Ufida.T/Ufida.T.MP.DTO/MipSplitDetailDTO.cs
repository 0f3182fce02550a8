// Stand-in for Ufida.T.MP.DTO.MipSplitDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MipSplitDetailDTO
    {
        public dynamic Bom { get; set; }
        public Ufida.T.EAP.Domains.EnumItem BomExpandType { get; set; }
        public string Code { get; set; }

        public object GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
