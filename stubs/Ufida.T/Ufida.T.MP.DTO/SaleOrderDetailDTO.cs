// Stand-in for Ufida.T.MP.DTO.SaleOrderDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SaleOrderDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public dynamic ID { get; set; }
        public dynamic SaleOrder { get; set; }
    }
}
