// Stand-in for Ufida.T.SA.DTO.ReturnTraceInfoEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class ReturnTraceInfoEntity
    {
        public string Ts { get; set; }
        public dynamic Quantity { get; set; }
        public dynamic DeliveryQuantity { get; set; }
        public dynamic OutStockQuantity { get; set; }
        public dynamic InvoiceQuantity { get; set; }
        public string BackAmount { get; set; }
    }
}
