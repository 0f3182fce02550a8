// Stand-in for the B2B mall's stock service (the mall is an outside cloud server, not rebuilt): keeps the stock
// upload settings given to it, and a manual upload that runs to its end at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.B2BMall.Interface;
using Ufida.T.EAP.Aop;

namespace Ufida.T.B2BMall.Service
{
    public class B2BStockService : IB2BStock
    {
        private B2BStockSyncConfigDTO config = new B2BStockSyncConfigDTO { WarehouseIds = new List<dynamic>(), SyncInterval = string.Empty };
        private int progress;

        public int GetManualSyncProgress()
        {
            return progress;
        }

        public void ManualSync()
        {
            progress = 100;
        }

        public B2BStockSyncConfigDTO GetConfigDTO()
        {
            return config;
        }

        /// <summary>Keeps the settings, the warehouses' IDs as the numbers that the page looks up (int), however posted.</summary>
        public void SaveConfigDTO(B2BStockSyncConfigDTO dto)
        {
            dto.WarehouseIds = (dto.WarehouseIds ?? new List<dynamic>()).Select(id => (dynamic)Convert.ToInt32((object)id)).ToList();
            config = dto;
        }
    }
}
