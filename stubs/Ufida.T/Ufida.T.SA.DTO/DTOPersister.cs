// Stand-in for Ufida.T.SA.DTO.DTOPersister, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class DTOPersister
    {
        public void Update(SaleDeliveryDetailDTO saleDeliveryDetail)
        {
            throw new NotImplementedException();
        }

        public static void SaveMultilayer(SaleOrderDTO dto)
        {
            throw new NotImplementedException();
        }

        public static void Update(SaleOrderDTO dto)
        {
            throw new NotImplementedException();
        }
    }
}
