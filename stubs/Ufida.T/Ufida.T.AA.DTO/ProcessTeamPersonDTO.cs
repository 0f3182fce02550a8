// Stand-in for Ufida.T.AA.DTO.ProcessTeamPersonDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class ProcessTeamPersonDTO
    {
        public dynamic Person { get; set; }
        public decimal PieceworkDistributionRate { get; set; }
    }
}
