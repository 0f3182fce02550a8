// Stand-in for Ufida.T.SA.DTO.AdapterFactory<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class AdapterFactory<T>
    {
        public static DetailAdapter<T> GetAdapter(T saleOrderDetailDTO)
        {
            throw new NotImplementedException();
        }

        public static DetailAdapter<Ufida.T.EAP.Domains.DTO> GetAdapter(SaleDeliveryDetailDTO detail, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
