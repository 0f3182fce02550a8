// Stand-in for Ufida.T.SA.DTO.VoucherOutStockState, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class VoucherOutStockState
    {
        public static dynamic UnStockOut { get; set; }
        public static dynamic StockOuted { get; set; }
    }
}
