// Stand-in for Ufida.T.SM.Interface.ICarryForward, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Interface
{
    public interface ICarryForward
    {
        bool CheckDiskSpace(Ufida.T.EAP.DataStruct.Context.AccountStruct accStruct, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO originalPeriodInfo);
    }
}
