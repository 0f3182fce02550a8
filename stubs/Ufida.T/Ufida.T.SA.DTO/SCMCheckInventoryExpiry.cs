// Stand-in for Ufida.T.SA.DTO.SCMCheckInventoryExpiry, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckInventoryExpiry
    {
        public SCMCheckInventoryExpiry()
        {
        }

        public SCMCheckInventoryExpiry(Ufida.T.SA.DTO.SaleInvoiceDTO currentDTO, Ufida.T.SA.DTO.SaleInvoiceDetailDTO item)
        {
            throw new NotImplementedException();
        }

        public SCMCheckInventoryExpiry(object currentDTO, SaleDeliveryDetailDTO deliveryDetailDTO)
        {
            throw new NotImplementedException();
        }

        public IList<System.Exception> Check()
        {
            throw new NotImplementedException();
        }
    }
}
