// Stand-in for Ufida.T.SA.DTO.PartnerAddressDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class PartnerAddressDTO
    {
        public bool IsDefaultAddress { get; set; }
        public string MobilePhone { get; set; }
        public string Contact { get; set; }
        public string ShipmentAddress { get; set; }
        public string TelephoneNo { get; set; }
        public dynamic DeliveryMode { get; set; }
    }
}
