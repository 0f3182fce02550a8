// Stand-in for Ufida.T.MP.DTO.PersonDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class PersonDTO : Ufida.T.EAP.Domains.DTO
    {
        public string Name { get; set; }
        public int ID { get; set; }
    }
}
