// Stand-in for Ufida.T.SA.DTO.SCMDST, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMDST
    {
        public void SendDSTDeliveryWhenSaleDeliveryEffect(object saleDeliveryDTO)
        {
            throw new NotImplementedException();
        }
    }
}
