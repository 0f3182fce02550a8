// Stand-in for Ufida.T.AA.DTO.PriceStrategy.OutSourcedPriceSourceDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO.PriceStrategy
{
    public class OutSourcedPriceSourceDTO
    {
        public string Code { get; set; }
        public bool IsInUse { get; set; }
    }
}
