// Stand-in for Ufida.T.AA.DTO.InventoryPriceDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class InventoryPriceDTO
    {
        public object Idunit { get; set; }
        public decimal? RetailPriceNew { get; set; }

        public string InvLSPrice { get; set; }
    }
}
