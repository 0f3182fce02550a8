// Stand-in for Ufida.T.MP.DTO.ManufactureOrderDetailDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class ManufactureOrderDetailDTO : SCMVoucherDetailBaseDTO
    {
        public IList<ManufactureOrderMaterialDetailDTO> ManufactureOrderMaterialDetails { get; set; }
        public Ufida.T.AA.DTO.BOMDTO Bom { get; set; }
        public object Idbom { get; set; }
        public dynamic BluePrint { get; set; }
        public dynamic TechRequirements { get; set; }
        public string Code { get; set; }
        public dynamic Inventory { get; set; }
        public List<ManufactureOrderProcessDetailDTO> ManufactureOrderProcessDetails { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public object ID { get; set; }
        public DateTime FinishDate { get; set; }
        public bool IsManualFinish { get; set; }
        public Ufida.T.EAP.Domains.EnumItem FinishState { get; set; }
        public string Batch { get; set; }
        public DateTime ProductionDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public int? BaseQuantity { get; set; }
        public decimal? Quantity { get; set; }
        public object Idunit { get; set; }
        public decimal? Quantity2 { get; set; }
        public int TotalStockCount { get; set; }
        public int TotalPackBoxQuantity { get; set; }
        public decimal? TotalReportQuantity { get; set; }
        public int TotalInspectionCount { get; set; }
        public dynamic TotalInspectionQuantity { get; set; }
        public dynamic TotalInspectionQuantity2 { get; set; }
        public dynamic Unit { get; set; }
        public dynamic TotalStockInQuantity { get; set; }
        public dynamic TotalStockInQuantity2 { get; set; }
        public dynamic TotalPackBoxQuantity2 { get; set; }
        public List<dynamic> ChangedProperty { get; set; }
        public int TotalPRACount { get; set; }
        public bool HasPRA { get; set; }
        public int TotalDispatchingCount { get; set; }
        public dynamic BomExpandType { get; set; }
        public dynamic Unit2 { get; set; }
        public dynamic SubUnit { get; set; }
        public dynamic BaseUnit { get; set; }
        public dynamic Routing { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic Idunit2 { get; set; }
        public dynamic UnitExchangeRate { get; set; }
        public dynamic SourceVoucherDetailId { get; set; }
        public dynamic SourceVoucherType { get; set; }
        public dynamic IdsourceVoucherType { get; set; }
        public dynamic SourceVoucherId { get; set; }
        public dynamic SubQuantity { get; set; }
        public object IdmanufactureOrderDTO { get; set; }
        public dynamic SourceCondition { get; set; }
        public string SourceVoucherCode { get; set; }
        public string SaleOrderCode { get; set; }
        public dynamic ManufactureOrder { get; set; }
        public string MipSourceIds { get; set; }
        public dynamic SaleDeliveryDetailId { get; set; }
        public dynamic SaleDeliveryId { get; set; }
        public dynamic IdParentInventory { get; set; }
        public DateTime PreStartDate { get; set; }
        public DateTime PreFinishDate { get; set; }
        public bool IsFromMRP { get; set; }
        public List<dynamic> ManufactureOrderSourceRelations { get; set; }
        public bool IsNeedQualityTrace { get; set; }
        public dynamic QualityTraceMethod { get; set; }

        public object CloneOnlySelf()
        {
            throw new NotImplementedException();
        }
    }
}
