// Stand-in for Ufida.T.SA.DTO.SaleDelivery, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDelivery
    {
        public bool HasAudit(object dto)
        {
            throw new NotImplementedException();
        }

        public void SetDefaultValue(object dto)
        {
            throw new NotImplementedException();
        }
    }
}
