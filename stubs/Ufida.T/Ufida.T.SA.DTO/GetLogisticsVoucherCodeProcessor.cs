// Stand-in for Ufida.T.SA.DTO.GetLogisticsVoucherCodeProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class GetLogisticsVoucherCodeProcessor
    {
        public dynamic Execute(SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public object Execute(SaleDeliveryDTO dto)
        {
            throw new NotImplementedException();
        }
    }
}
