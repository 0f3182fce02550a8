// Stand-in for Ufida.T.AA.DTO.BOMDTO, which no part holds: written from its callers. Fields that it doesn't declare
// (the free items, the auditor's) are its dynamic fields; it declares no free item.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO
{
    public class BOMDTO : Ufida.T.EAP.Domains.DTO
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
        public string Code { get; set; }
        public object Name { get; set; }
        public string Version { get; set; }

        public bool IsDefaultBom { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public Ufida.T.EAP.Domains.EnumItem VoucherState { get; set; }
        public dynamic Auditor { get; set; }
        public string Maker { get; set; }
        public int MakerId { get; set; }
        public DateTime MadeDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime Updated { get; set; }
        public dynamic Reviser { get; set; }
        public int ReviserId { get; set; }
        public DateTime ReviserDate { get; set; }
        public dynamic IdsourceVoucherType { get; set; }
        public dynamic SourceVoucherTypeName { get; set; }
        public dynamic SourceVoucherCode { get; set; }
        public dynamic SourceVoucherDetailId { get; set; }
        public dynamic SourceVoucherId { get; set; }
        public List<dynamic> DynamicPropertyKeys { get; set; } = new List<dynamic>();
        public int BomDepth { get; set; }
    }
}
