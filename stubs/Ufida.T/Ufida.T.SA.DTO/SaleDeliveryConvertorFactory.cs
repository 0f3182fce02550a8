// Stand-in for Ufida.T.SA.DTO.SaleDeliveryConvertorFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryConvertorFactory
    {
        public static dynamic Instance { get; set; }
    }
}
