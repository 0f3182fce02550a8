// Stand-in for Ufida.T.SA.Interface.IMBSaleOrderService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface IMBSaleOrderService
    {
        Ufida.T.SA.DTO.SaleOrderDTO CreateYYSaleOrder(Ufida.T.SA.DTO.SaleOrderDTO redDto);
    }
}
