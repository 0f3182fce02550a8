// Stand-in for Ufida.T.B2BMall.Interface.IB2BStock, which no part holds: written from its callers.
using System;

namespace Ufida.T.B2BMall.Interface
{
    public interface IB2BStock
    {
        int GetManualSyncProgress();

        void ManualSync();

        Ufida.T.EAP.Aop.B2BStockSyncConfigDTO GetConfigDTO();

        void SaveConfigDTO(Ufida.T.EAP.Aop.B2BStockSyncConfigDTO dto);
    }
}
