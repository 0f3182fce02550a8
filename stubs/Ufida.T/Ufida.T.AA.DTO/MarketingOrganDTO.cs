// Stand-in for Ufida.T.AA.DTO.MarketingOrganDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class MarketingOrganDTO
    {
        public string ID { get; set; }

        public bool IsHeaderQuaters { get; set; }
    }
}
