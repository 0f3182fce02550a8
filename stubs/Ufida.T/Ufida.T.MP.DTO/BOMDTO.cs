// Stand-in for Ufida.T.MP.DTO.BOMDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class BOMDTO
    {
        public List<BOMChildDTO> BOMChildDTOs { get; set; }
        public dynamic Idinventory { get; set; }
        public Ufida.T.AA.DTO.InventoryDTO Inventory { get; set; }
        public object Idwarehouse { get; set; }
        public Ufida.T.AA.DTO.WarehouseDTO Warehouse { get; set; }
        public bool Disabled { get; set; }
        public object ID { get; set; }
        public dynamic BluePrint { get; set; }
        public dynamic TechRequirements { get; set; }

        public dynamic Idmanufactureplant { get; set; }
        public object Code { get; set; }
        public object Name { get; set; }
        public object Version { get; set; }
    }
}
