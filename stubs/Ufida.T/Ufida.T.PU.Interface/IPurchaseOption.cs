// Stand-in for Ufida.T.PU.Interface.IPurchaseOption, which no part holds: the purchase options, as their callers use them.
using System;

namespace Ufida.T.PU.Interface
{
    public interface IPurchaseOption
    {
        bool IsHighestPriceControl();
        bool VerfiyHighestPricePassWord(string password);
        string GetHighestPriceControlMode();
        dynamic GetLoginDate();
        dynamic GetUserID();
    }
}
