// Stand-in for Ufida.T.AA.DTO.InvUnitPriceDTO, which no part holds: written from its callers.
using System;

using Ufida.T.MP.DTO;

namespace Ufida.T.AA.DTO
{
    public class InvUnitPriceDTO
    {
        public dynamic Unit { get; set; }
        public object Idunit { get; set; }

        public decimal? RateOfExchange { get; set; }
    }
}
