// Stand-in for Ufida.T.EAP.Aop.B2BStockSyncConfigDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class B2BStockSyncConfigDTO
    {
        public List<dynamic> WarehouseIds { get; set; }
        public bool IsStarted { get; set; }
        public bool IsSyncWithNoWarehouse { get; set; }
        public string SyncInterval { get; set; }
        public B2BStockSyncTypeEnum SyncType { get; set; }
    }
}
