// Stand-in for Ufida.T.SA.DTO.SaleDeliveryPreReceiveDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryPreReceiveDTO : Ufida.T.EAP.Domains.DTO
    {
        public dynamic IdvoucherType { get; set; }
        public dynamic VoucherID { get; set; }
    }
}
