// Stand-in for Ufida.T.MP.DTO.PartnerDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class PartnerDTO
    {
        public dynamic ID { get; set; }
        public string Name { get; set; }
    }
}
