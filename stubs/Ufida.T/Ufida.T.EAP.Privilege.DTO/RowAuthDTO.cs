// Stand-in for Ufida.T.EAP.Privilege.DTO.RowAuthDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.DTO
{
    public class RowAuthDTO
    {
        public bool IsSystem { get; set; }
        public int Category { get; set; }
    }
}
