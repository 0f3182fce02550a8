// Stand-in for Ufida.T.SA.DTO.SaleIOUBP, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleIOUBP
    {
        /// <summary>Clears the IOUs that the delivery generated: none is generated here (the IOU vouchers aren't kept).</summary>
        public void ClearSaleIOU(object saleDeliveryDTO)
        {
        }
    }
}
