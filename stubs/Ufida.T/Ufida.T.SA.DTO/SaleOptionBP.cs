// Stand-in for Ufida.T.SA.DTO.SaleOptionBP, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleOptionBP
    {
        /// <summary>The sale price that the price strategy gives the line (IPriceStrategyService.GetSalePrice).</summary>
        public Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetPriceStrategy(object department, object customer, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, DateTime voucherDate, decimal? quantity, string iD, object priceResult)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.PriceStrategy.IPriceStrategyService>().GetSalePrice(department as Ufida.T.AA.DTO.DepartmentDTO, customer, inventoryDTO, unitDTO, voucherDate, quantity, iD, null, null);
        }
    }
}
