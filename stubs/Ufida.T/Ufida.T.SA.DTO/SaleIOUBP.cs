// Stand-in for Ufida.T.SA.DTO.SaleIOUBP, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleIOUBP
    {
        public void ClearSaleIOU(object saleDeliveryDTO)
        {
            throw new NotImplementedException();
        }
    }
}
