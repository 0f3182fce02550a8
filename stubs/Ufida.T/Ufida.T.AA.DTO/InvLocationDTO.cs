// Stand-in for Ufida.T.AA.DTO.InvLocationDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class InvLocationDTO
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public bool Disabled { get; set; }

        public dynamic Code { get; set; }
    }
}
