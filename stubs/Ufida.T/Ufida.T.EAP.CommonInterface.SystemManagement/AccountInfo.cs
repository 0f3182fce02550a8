// Stand-in for Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo, the account set's option service (an interface:
// the pages get it from ServiceFactory and cast): written from its callers; AccountInfoService implements it.
using System;

namespace Ufida.T.EAP.CommonInterface.SystemManagement
{
    public interface AccountInfo
    {
        Ufida.T.EAP.DataStruct.Context.AccountInfoDTO GetAccountInfo(string empty, string p1);

        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetFirstNoTerminalProcessedPeriod();

        void Update(Ufida.T.EAP.DataStruct.Context.AccountInfoDTO dto);

        int GetQuantityDecimalDigits(string p0);

        int GetConRateDecimalDigits(string p0);

        Ufida.T.SM.CarryForward.DTO.PeriodDTO getChildDto(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO period);
    }
}
