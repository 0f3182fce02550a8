// Stand-in for Ufida.T.SA.DTO.B2BGetExecuteQuantityBySaleDelivery, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class B2BGetExecuteQuantityBySaleDelivery : B2BGetRetrunOrderExecuteQuantity
    {
        public B2BGetExecuteQuantityBySaleDelivery()
        {
        }

        public B2BGetExecuteQuantityBySaleDelivery(object iD)
        {
        }

        public void GetOrderDetailList()
        {
            throw new NotImplementedException();
        }
    }
}
