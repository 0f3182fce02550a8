// Stand-in for Ufida.T.AA.DTO.ReplenishmentPriorityLevelDTO, which no part holds: written from its callers. A row of the
// replenishment priority grid (its table layout ReplenishmentPriorityLevelTable): a customer or a store, the warehouse it
// is replenished into, and its priority level.
using System;

namespace Ufida.T.AA.DTO
{
    public class ReplenishmentPriorityLevelDTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public string ID { get; set; }
        public PartnerDTO Customer { get; set; }
        public Ufida.T.AA.DR.DTO.StoreDTO Store { get; set; }
        public WarehouseDTO InWarehouse { get; set; }
        public int? PriorityLevel { get; set; }
    }
}
