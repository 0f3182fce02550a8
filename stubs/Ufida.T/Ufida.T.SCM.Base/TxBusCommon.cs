// Stand-in for the platform's implementation of ITxBusCommon: a user's function rights (the function right service's), field
// rights (none are set up here, so every field is seen, as SCMAuth answers) and the rounding of a value to its digits.
using System;

namespace Ufida.T.SCM.Base
{
    public class TxBusCommon : ITxBusCommon
    {
        /// <summary>Whether the user holds the voucher's function right (the function right service's answer).</summary>
        public bool IsHaveOperatAuth(string userID, string vchCode_ManufactureReport, string p2)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService>().IsHasAuth(userID, vchCode_ManufactureReport, p2);
        }

        public bool IsHaveFieldAuth(string userID, string vchCode_ManufactureReport, string p2)
        {
            return SCMAuth.IsHaveFieldAuth(vchCode_ManufactureReport, p2);
        }

        public decimal FormatToDecimal(decimal dealproductQuantity, int digits)
        {
            return Math.Round(dealproductQuantity, digits, MidpointRounding.AwayFromZero);
        }
    }
}
