// Stand-in for Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO.PriceStrategy
{
    public class PriceTraceDTO
    {
        public string PriceSource { get; set; }
        public decimal? TransactionPrice { get; set; }
        public decimal? Discount { get; set; }
        public decimal? UnitPrice { get; set; }
        public decimal? UnitTaxPrice { get; set; }
    }
}
