// Stand-in for Ufida.T.MP.DTO.MPOption, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MPOption
    {
        public static dynamic GetProperty(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetUnitPriceDecimalDigits()
        {
            throw new NotImplementedException();
        }

        public static bool HasTaxOnPurchase(object idPartner)
        {
            throw new NotImplementedException();
        }
    }
}
