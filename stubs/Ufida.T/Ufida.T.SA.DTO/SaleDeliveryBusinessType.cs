// Stand-in for Ufida.T.SA.DTO.SaleDeliveryBusinessType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryBusinessType
    {
        public static dynamic Return { get; set; }
        public static dynamic Common { get; set; }
    }
}
