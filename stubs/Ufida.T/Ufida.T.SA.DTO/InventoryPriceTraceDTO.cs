// Stand-in for Ufida.T.SA.DTO.InventoryPriceTraceDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class InventoryPriceTraceDTO
    {
        public dynamic LatestSalePrice { get; set; }
    }
}
