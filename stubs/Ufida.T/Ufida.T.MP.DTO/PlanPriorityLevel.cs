// Stand-in for Ufida.T.MP.DTO.PlanPriorityLevel, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class PlanPriorityLevel
    {
        // The planning run's priority: manufacture or outsource an item that can be both.
        public static dynamic ManufactureItem { get; set; } = new Ufida.T.EAP.Domains.EnumItem { Id = "PlanPriorityLevel.00", Code = "00", Name = "ManufactureItem", EnumId = "PlanPriorityLevel" };
        public static dynamic OutSourceItem { get; set; } = new Ufida.T.EAP.Domains.EnumItem { Id = "PlanPriorityLevel.01", Code = "01", Name = "OutSourceItem", EnumId = "PlanPriorityLevel" };
    }
}
