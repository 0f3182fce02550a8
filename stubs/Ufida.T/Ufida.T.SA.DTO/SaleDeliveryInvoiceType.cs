// Stand-in for Ufida.T.SA.DTO.SaleDeliveryInvoiceType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryInvoiceType
    {
        public static dynamic Receipt { get; set; }

        public static dynamic GetInvoiceType(object id)
        {
            throw new NotImplementedException();
        }
    }
}
