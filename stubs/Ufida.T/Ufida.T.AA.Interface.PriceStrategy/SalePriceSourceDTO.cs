// Stand-in for Ufida.T.AA.Interface.PriceStrategy.SalePriceSourceDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class SalePriceSourceDTO
    {
        public string Code { get; set; }
        public bool IsInUse { get; set; }
    }
}
