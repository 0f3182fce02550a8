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

        public dynamic LastPrice { get; set; }

        /// <summary>The price's promotion (field promotionprice), which the promotion engine sets: none is kept here.</summary>
        public Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO GetFieldValue(string p0)
        {
            return null;
        }
    }
}
