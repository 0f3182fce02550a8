// Stand-in for Ufida.T.AA.DR.DTO.StoreDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DR.DTO
{
    public class StoreDTO : Ufida.T.EAP.Domains.DTO
    {
        public string ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
