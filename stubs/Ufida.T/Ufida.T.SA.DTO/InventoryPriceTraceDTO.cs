// Stand-in for Ufida.T.SA.DTO.InventoryPriceTraceDTO, which no part holds: an inventory's latest sale price in a unit, a
// row of SA_InventoryPriceTrace (written from its callers: SaleControlBP.SetLastedPrice keeps it, MBInventory reads it).
using System;

namespace Ufida.T.SA.DTO
{
    public class InventoryPriceTraceDTO
    {
        public object ID { get; set; }
        public object Idinventory { get; set; }
        public object Idunit { get; set; }
        public dynamic LatestSalePrice { get; set; }
    }
}
