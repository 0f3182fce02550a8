// Stand-in for Ufida.T.SM.PeriodSetting.Interface.IPeriodService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.PeriodSetting.Interface
{
    public interface IPeriodService
    {
        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetEnablePeriodInfo();

        bool IsTerminalProcess(DateTime voucherDate, string p1);
    }
}
