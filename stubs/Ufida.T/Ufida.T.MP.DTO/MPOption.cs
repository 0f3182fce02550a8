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

        /// <summary>The account set's price precision.</summary>
        public static dynamic GetUnitPriceDecimalDigits()
        {
            return Ufida.T.SCM.Base.SCMFormat.GetPricePrecision();
        }

        /// <summary>True where purchase prices include tax (the account option HasTaxOnPurchase is 1 or true).</summary>
        public static bool HasTaxOnPurchase(object idPartner)
        {
            string value = Convert.ToString(Ufida.T.SCM.Base.SCMFormat.AccountOption("HasTaxOnPurchase"));
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
