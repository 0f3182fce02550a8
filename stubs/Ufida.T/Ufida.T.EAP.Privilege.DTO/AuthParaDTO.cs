// Stand-in for Ufida.T.EAP.Privilege.DTO.AuthParaDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.DTO
{
    public class AuthParaDTO
    {
        public string Id { get; set; }
        public Ufida.T.EAP.Aop.ArchivesEnum AuthArchivesEnum { get; set; }
        public string Tag { get; set; }
    }
}
