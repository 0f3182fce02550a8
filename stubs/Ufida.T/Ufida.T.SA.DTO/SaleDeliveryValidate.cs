// Stand-in for Ufida.T.SA.DTO.SaleDeliveryValidate, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryValidate
    {
        public void Validate()
        {
            throw new NotImplementedException();
        }

        public void CheckSaleDispatchVoucherGenDoc(object saleDeliveryDTO, string p1)
        {
            throw new NotImplementedException();
        }

        public void ValidateSaleReturn(object saleDeliveryDTO, string p1)
        {
            throw new NotImplementedException();
        }

        public void IsExecuting(object saleDeliveryDTO)
        {
            throw new NotImplementedException();
        }
    }
}
