// Stand-in for Ufida.T.SA.DTO.ArapReceivePaymentDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class ArapReceivePaymentDTO
    {
        public object Code { get; set; }
        public object ID { get; set; }
        public object SaleOrderCode { get; set; }
    }
}
