// Stand-in for Ufida.T.UA.SA.SaleOrder.MBSaleOrderForCreate, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.SA.SaleOrder
{
    public class MBSaleOrderForCreate
    {
        public CreatSaleOrderByReturnEntity CreateSaleOrderYY(Ufida.T.SA.DTO.SaleOrderDTO dto)
        {
            throw new NotImplementedException();
        }
    }
}
