// Stand-in for Ufida.T.EAP.Privilege.DTO.MenuTreeRelationDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.DTO
{
    public class MenuTreeRelationDTO
    {
        public string MenuCode { get; set; }
        public bool IsControlShowNum { get; set; }
        public int ControlNum { get; set; }
        public string ControlPage { get; set; }
        public string ControlJS { get; set; }
    }
}
