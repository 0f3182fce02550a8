// Stand-in for Ufida.T.AA.DTO.ProcessTeamDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO
{
    public class ProcessTeamDTO
    {
        public List<dynamic> ProcessTeamPersonDTOs { get; set; }
    }
}
