// Stand-in for Ufida.T.MP.DTO.FormatPrecisionHelper, which no part holds: rounds values half away from zero to the
// account set's precisions.
using System;

namespace Ufida.T.MP.DTO
{
    public class FormatPrecisionHelper
    {
        public decimal? FormatPrice(decimal? taxPrice)
        {
            return Round(taxPrice, Ufida.T.SCM.Base.SCMFormat.GetPricePrecision());
        }

        public decimal? FormatInvoicePrice(decimal? taxPrice)
        {
            return Round(taxPrice, Ufida.T.SCM.Base.SCMFormat.GetPricePrecision());
        }

        public decimal? FormatQuantity(decimal? p0)
        {
            return Round(p0, (int)Ufida.T.SCM.Base.SCMFormat.GetQuantityPrecision());
        }

        private static decimal? Round(decimal? value, int precision)
        {
            return value.HasValue ? Math.Round(value.Value, precision, MidpointRounding.AwayFromZero) : value;
        }
    }
}
