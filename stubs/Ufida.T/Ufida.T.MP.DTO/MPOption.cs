// Stand-in for Ufida.T.MP.DTO.MPOption, which no part holds: written from its callers; the manufacturing options, also
// as the option service IMPOption.
using System;

namespace Ufida.T.MP.DTO
{
    public class MPOption : Ufida.T.MP.Interface.IMPOption
    {
        /// <summary>The account set's option of the name; one with no value where none is set.</summary>
        public static dynamic GetProperty(string p0, string p1)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().GetAccountInfo(p0, p1)
                ?? new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { SysID = p0, Name = p1 };
        }

        /// <summary>The same, as the manufacturing option service (IMPOption).</summary>
        Ufida.T.SM.AccountInfo.DTO.AccInformationDTO Ufida.T.MP.Interface.IMPOption.GetProperty(string p0, string p1)
        {
            return GetProperty(p0, p1);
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
