// Stand-in for Ufida.T.SA.DTO.MBSaleDeliveryForSearch, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBSaleDeliveryForSearch
    {
        public SaleDeliveryDetailListEntity ConvertFromDTO(object saleInvoiceDTO)
        {
            throw new NotImplementedException();
        }

        public void SetRefPrice(object soDeliveryDTO)
        {
            throw new NotImplementedException();
        }

        public void GetDetailAvailable(string iD, out object dto)
        {
            throw new NotImplementedException();
        }

        public void GetDetailAvailable(string iD, out SaleDeliveryDTO dto)
        {
            throw new NotImplementedException();
        }
    }
}
