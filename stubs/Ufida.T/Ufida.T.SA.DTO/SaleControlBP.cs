// Stand-in for Ufida.T.SA.DTO.SaleControlBP, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class SaleControlBP
    {
        public dynamic LowestPriceControl(SADTO p0, out DataTable dt)
        {
            throw new NotImplementedException();
        }

        public object GetCustomerMinRecivingMaturity(object settleCustomerId, object p1)
        {
            throw new NotImplementedException();
        }

        public object GetClerkMinRecivingMaturity(object clerkId, object p1)
        {
            throw new NotImplementedException();
        }

        public void SetLastedPrice(object saleDeliveryDTO, object p1)
        {
            throw new NotImplementedException();
        }
    }
}
