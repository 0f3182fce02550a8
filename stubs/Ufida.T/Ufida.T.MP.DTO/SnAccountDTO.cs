// Stand-in for Ufida.T.MP.DTO.SnAccountDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class SnAccountDTO
    {
        public List<SnAccountDetailDTO> SnAccountDetails { get; set; }
    }
}
