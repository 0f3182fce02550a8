// Stand-in for Ufida.T.AA.DTO.PartnerAddressDTO, a partner's address, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    /// <summary>
    /// Adds auto-properties to the platform DTO base, with no checks or logic.
    /// </summary>
    public class PartnerAddressDTO : Ufida.T.EAP.Domains.DTO
    {
        public string Idpartner { get; set; }
        public string Ts { get; set; }
        public bool IsDefaultAddress { get; set; }
        public string MobilePhone { get; set; }
        public string Contact { get; set; }
        public string ShipmentAddress { get; set; }
        public string TelephoneNo { get; set; }
        public dynamic DeliveryMode { get; set; }
        public string IdProvince { get; set; }
        public string IdCity { get; set; }
        public string IdDistrict { get; set; }
        public string Coordinate { get; set; }
    }
}
