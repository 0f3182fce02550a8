// Stand-in for Ufida.T.MP.DTO.SaleDeliveryDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SaleDeliveryDetailDTO
    {
        public object ID { get; set; }
    }
}
