// Stand-in for Ufida.T.SA.DTO.DetailAdapter<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class DetailAdapter<T>
    {
        public decimal? OrigTaxPrice { get; set; }
        public decimal? OrigDiscountPrice { get; set; }
        public bool TaxFlag { get; set; }
    }
}
