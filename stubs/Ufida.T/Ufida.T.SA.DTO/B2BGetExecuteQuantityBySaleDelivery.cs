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

        /// <summary>Reads the lines of the delivery's B2B mall orders before the change (UpdateStockQuantity hands their
        /// executed quantities on): the mall's orders are not here, so there are none.</summary>
        public void GetOrderDetailList()
        {
        }
    }
}
