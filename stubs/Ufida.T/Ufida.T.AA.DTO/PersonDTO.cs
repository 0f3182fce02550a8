// Stand-in for Ufida.T.AA.DTO.PersonDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class PersonDTO : Ufida.T.EAP.Domains.DTO
    {
        public bool IsSalesman { get; set; }
        public dynamic ID { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public object Iddepartment { get; set; }
        public bool IsDriver { get; set; }
        public bool Disabled { get; set; }
        public string Name { get; set; }
        public string MobilePhoneNo { get; set; }
        public string Code { get; set; }
        public string EmailAddr { get; set; }
    }
}
