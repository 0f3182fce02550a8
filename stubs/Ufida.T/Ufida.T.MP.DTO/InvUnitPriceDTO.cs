// Stand-in for Ufida.T.MP.DTO.InvUnitPriceDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class InvUnitPriceDTO
    {
        public dynamic Unit { get; set; }
        public object Idunit { get; set; }

        public object RateOfExchange { get; set; }
    }
}
