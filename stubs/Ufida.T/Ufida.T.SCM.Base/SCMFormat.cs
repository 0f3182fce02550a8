// Stand-in for Ufida.T.SCM.Base.SCMFormat, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMFormat
    {
        public static dynamic GetQuantityPrecision()
        {
            throw new NotImplementedException();
        }

        public static decimal? FormatPrice(decimal origTaxPriceValue)
        {
            throw new NotImplementedException();
        }

        public static decimal FormatQuantity(object quantity)
        {
            throw new NotImplementedException();
        }
    }
}
