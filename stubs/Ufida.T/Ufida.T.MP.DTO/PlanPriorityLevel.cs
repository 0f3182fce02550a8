// Stand-in for Ufida.T.MP.DTO.PlanPriorityLevel, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class PlanPriorityLevel
    {
        public static dynamic ManufactureItem { get; set; }
        public static dynamic OutSourceItem { get; set; }
    }
}
