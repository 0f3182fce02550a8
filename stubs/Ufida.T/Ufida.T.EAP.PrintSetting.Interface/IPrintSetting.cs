// Stand-in for Ufida.T.EAP.PrintSetting.Interface.IPrintSetting, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.PrintSetting.Interface
{
    public interface IPrintSetting
    {
        bool CheckPwdByVoucherInfoName(string voucherName, string resultPwd);
    }
}
