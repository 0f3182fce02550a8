// Stand-in for Ufida.T.SA.DTO.CyvariaStrategy, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class CyvariaStrategy
    {
        public void ResloveFreeItem(object saleDeliveryDTO)
        {
            throw new NotImplementedException();
        }
    }
}
