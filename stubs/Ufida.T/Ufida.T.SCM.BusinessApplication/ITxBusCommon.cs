// Stand-in for Ufida.T.SCM.BusinessApplication.ITxBusCommon, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.BusinessApplication
{
    public interface ITxBusCommon
    {
        bool IsHaveOperatAuth(string userID, string vchCode_ManufactureReport, string p2);

        bool IsHaveFieldAuth(string userID, string vchCode_ManufactureReport, string p2);

        decimal FormatToDecimal(decimal dealproductQuantity, int digits);
    }
}
