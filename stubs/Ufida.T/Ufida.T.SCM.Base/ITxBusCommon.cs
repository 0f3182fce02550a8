// Stand-in for Ufida.T.SCM.Base.ITxBusCommon, which no part holds: written from its callers.
using System;

using Ufida.T.SCM.BusinessApplication;

namespace Ufida.T.SCM.Base
{
    public interface ITxBusCommon
    {
        bool IsHaveOperatAuth(string userID, string vchCode_ManufactureReport, string p2);

        bool IsHaveFieldAuth(string userID, string vchCode_ManufactureReport, string p2);

        decimal FormatToDecimal(decimal dealproductQuantity, int digits);
    }
}
