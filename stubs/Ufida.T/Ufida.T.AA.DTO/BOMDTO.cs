// Stand-in for Ufida.T.AA.DTO.BOMDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO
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
        public List<dynamic> DynamicPropertyKeys { get; set; }
        public int BomDepth { get; set; }

        public dynamic GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetFieldValue(string p0, object empty)
        {
            throw new NotImplementedException();
        }
    }
}
