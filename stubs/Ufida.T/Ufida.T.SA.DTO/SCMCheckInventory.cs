// Stand-in for Ufida.T.SA.DTO.SCMCheckInventory, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckInventory
    {
        public SCMCheckInventory()
        {
        }

        public SCMCheckInventory(object deliveryDetailDTO, string idVoucherType, string p2)
        {
            throw new NotImplementedException();
        }

        public IList<System.Exception> CheckInventory()
        {
            throw new NotImplementedException();
        }
    }
}
