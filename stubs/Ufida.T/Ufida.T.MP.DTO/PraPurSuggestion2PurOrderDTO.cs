// Stand-in for Ufida.T.MP.DTO.PraPurSuggestion2PurOrderDTO, which no part holds: written from its callers.
using System;

using Ufida.T.AA.DTO;

namespace Ufida.T.MP.DTO
{
    public class PraPurSuggestion2PurOrderDTO : Ufida.T.EAP.Domains.DTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic Idpartner { get; set; }
        public PartnerDTO Partner { get; set; }
        public Ufida.T.AA.DTO.UnitDTO Unit { get; set; }
        public decimal? TaxPrice { get; set; }
        public decimal? Price { get; set; }
    }
}
