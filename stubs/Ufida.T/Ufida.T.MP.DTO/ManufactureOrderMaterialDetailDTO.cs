// Stand-in for Ufida.T.MP.DTO.ManufactureOrderMaterialDetailDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class ManufactureOrderMaterialDetailDTO : SCMVoucherDetailBaseDTO
    {
        public bool IsNeedQualityTrace { get; set; }
        public Ufida.T.AA.DTO.InventoryDTO Inventory { get; set; }
        public dynamic Idinventory { get; set; }
        public object ID { get; set; }
        public dynamic QualityTraceMethod { get; set; }
        public dynamic SubstituteType { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public string Code { get; set; }
        public string SubstituteGroupID { get; set; }
        public decimal? SonNeededQuantity { get; set; }
        public decimal? SonScaleQuantity { get; set; }
        public decimal? ParentScaleQuantity { get; set; }
        public decimal? Quantity { get; set; }
        public object IsInvertedMaterial { get; set; }
        public object UnitExchangeRate { get; set; }
        public object Idwarehouse { get; set; }
        public dynamic Warehouse { get; set; }
        public object IdBom { get; set; }
        public bool IsFromBom { get; set; }
        public int TotalStockCount { get; set; }
        public int TotalDispatchingCount { get; set; }
        public decimal? Quantity2 { get; set; }
        public int TotalRequisitionedQuantity { get; set; }
        public dynamic TotalRequisitionedQuantity2 { get; set; }
        public int TotalDispatchingMaterialQuantity { get; set; }
        public dynamic TotalDispatchingMaterialQuantity2 { get; set; }
        public List<dynamic> ChangedProperty { get; set; }
        public bool IsClose { get; set; }
        public dynamic Closer { get; set; }
        public dynamic CloseDate { get; set; }
        public decimal? MainQuantity { get; set; }
        public decimal? SubstituteQuantity { get; set; }
        public int SonLossQuantity { get; set; }

        public new object GetFieldValue(string fieldName)
        {
            return base.GetFieldValue(fieldName);
        }

        public object CloneOnlySelf()
        {
            throw new NotImplementedException();
        }
    }
}
