// Stand-in for Ufida.T.SA.DTO.PurchaseArrivalDetailDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class PurchaseArrivalDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public List<dynamic> InvLocationDetails { get; set; }
        public dynamic ID { get; set; }
        public string Idwarehouse { get; set; }
        public Ufida.T.AA.DTO.WarehouseDTO Warehouse { get; set; }
        public string InventoryLocation { get; set; }
        public dynamic Project { get; set; }
        public dynamic Idproject { get; set; }
    }
}
