// Stand-in for Ufida.T.SA.DTO.DTOPersister, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class DTOPersister
    {
        /// <summary>Saves the changed line's delivery.</summary>
        public void Update(SaleDeliveryDetailDTO saleDeliveryDetail)
        {
            new Ufida.T.EAP.Domains.NewDTOPersister().SaveMultilayer((object)saleDeliveryDetail.SaleDelivery ?? saleDeliveryDetail);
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
