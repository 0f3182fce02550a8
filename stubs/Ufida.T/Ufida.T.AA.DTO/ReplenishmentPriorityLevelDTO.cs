// Stand-in for Ufida.T.AA.DTO.ReplenishmentPriorityLevelDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class ReplenishmentPriorityLevelDTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public string ID { get; set; }
    }
}
