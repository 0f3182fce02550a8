// Stand-in for Ufida.T.AA.DTO.BusiTypeDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class BusiTypeDTO : Ufida.T.EAP.Domains.DTO
    {
        public string Code { get; set; }
    }
}
