// Stand-in for Ufida.T.SA.DTO.InventoryLocationDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class InventoryLocationDTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic Quantity { get; set; }
        public dynamic Quantity2 { get; set; }
        public dynamic Unit { get; set; }
        public dynamic Idunit { get; set; }
        public dynamic Unit2 { get; set; }
        public dynamic Idunit2 { get; set; }
        public dynamic UnitExchangeRate { get; set; }
        public Ufida.T.AA.DTO.InvLocationDTO InvLocation { get; set; }
        public string IdinvLocation { get; set; }
        public string ID { get; set; }
        public dynamic IdsaleDeliveryDetailDTO { get; set; }
        public dynamic Code { get; set; }
        public string Name { get; set; }
    }
}
