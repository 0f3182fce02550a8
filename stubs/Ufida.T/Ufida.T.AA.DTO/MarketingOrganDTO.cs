// Stand-in for Ufida.T.AA.DTO.MarketingOrganDTO, which no part holds: written from its callers (a row of AA_MarketingOrgan).
using System;

namespace Ufida.T.AA.DTO
{
    public class MarketingOrganDTO
    {
        public string ID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public bool IsHeaderQuaters { get; set; }

        public bool Disabled { get; set; }
    }
}
