// Stand-in for Ufida.T.SM.FC.DTO.PeriodBeginSync.IPeriodBeginSyncService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.FC.DTO.PeriodBeginSync
{
    public interface IPeriodBeginSyncService
    {
        Ufida.T.EAP.DataStruct.Context.ModuleSyncInfo GetModuleSyncInfo();
    }
}
