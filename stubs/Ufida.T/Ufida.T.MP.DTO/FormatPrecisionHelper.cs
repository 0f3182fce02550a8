// Stand-in for Ufida.T.MP.DTO.FormatPrecisionHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class FormatPrecisionHelper
    {
        public dynamic FormatPrice(decimal? taxPrice)
        {
            throw new NotImplementedException();
        }

        public dynamic FormatInvoicePrice(decimal? taxPrice)
        {
            throw new NotImplementedException();
        }

        public decimal FormatQuantity(decimal p0)
        {
            throw new NotImplementedException();
        }
    }
}
