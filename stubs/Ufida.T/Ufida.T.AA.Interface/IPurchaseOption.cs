// Stand-in for Ufida.T.AA.Interface.IPurchaseOption, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IPurchaseOption
    {
        bool IsHighestPriceControl();

        string GetHighestPriceControlMode();

        dynamic GetLoginDate();

        dynamic GetUserID();
    }
}
