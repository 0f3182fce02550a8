// Stand-in for Ufida.T.MP.DTO.SaleDeliveryDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class SaleDeliveryDTO
    {
        public List<SaleDeliveryDetailDTO> SaleDeliveryDetails { get; set; }
    }
}
