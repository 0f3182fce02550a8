// Stand-in for Ufida.T.MP.DTO.RDRecordDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class RDRecordDetailDTO
    {
        public object Quantity { get; set; }
        public object Quantity2 { get; set; }
        public object BaseQuantity { get; set; }
        public object UnitExchangeRate { get; set; }
        public object Idinventory { get; set; }
        public object Idunit { get; set; }
        public object Idunit2 { get; set; }
        public object SourceVoucherId { get; set; }
        public object SourceVoucherDetailId { get; set; }
        public object RetailDeliveryId { get; set; }
        public object RetailDeliveryDetailId { get; set; }
        public object IdsourceVoucherType { get; set; }
    }
}
