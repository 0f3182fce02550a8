// Stand-in for Ufida.T.EAP.DataStruct.Context.ModuleSyncInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ModuleSyncInfo
    {
        public bool IsCashBankSync { get; set; }
        public bool IsARAPSync { get; set; }
        public bool IsStockSync { get; set; }
        public bool IsPurRecSync { get; set; }
        public bool IsAMSync { get; set; }
        public bool IsDeliveryInventorySync { get; set; }
    }
}
