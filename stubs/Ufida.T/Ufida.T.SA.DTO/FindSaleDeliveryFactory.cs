// Stand-in for Ufida.T.SA.DTO.FindSaleDeliveryFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class FindSaleDeliveryFactory
    {
        public static Ufida.T.SA.Interface.IFindSaleDelivery GetInstance(object saleDelivery)
        {
            throw new NotImplementedException();
        }
    }
}
