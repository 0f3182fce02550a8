// Stand-in for Ufida.T.SA.DTO.SaleOptionBP, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleOptionBP
    {
        public Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetPriceStrategy(object department, object customer, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, DateTime voucherDate, decimal? quantity, string iD, object priceResult)
        {
            throw new NotImplementedException();
        }
    }
}
