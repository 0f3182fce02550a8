// Stand-in for Ufida.T.MP.DTO.ManufactureReportDetailDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

using Ufida.T.SCM.DTO;

namespace Ufida.T.MP.DTO
{
    public class ManufactureReportDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public DateTime VoucherDate { get; set; }
        public dynamic TaxRate { get; set; }
        public dynamic Partner { get; set; }
        public Ufida.T.AA.DTO.ProcessDTO Process { get; set; }
        public decimal? ProcessSubUnitQuantity { get; set; }
        public dynamic OrigPrice { get; set; }
        public int DiscountRate { get; set; }
        public static dynamic AttributeFields { get; set; }
        public string ID { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic Ts { get; set; }
        public dynamic IdPartner { get; set; }
        public dynamic OutSourceDepartment { get; set; }
        public dynamic IdOutSourceDepartment { get; set; }
        public dynamic OutSourcePerson { get; set; }
        public object IdOutSourcePerson { get; set; }
        public dynamic Currency { get; set; }
        public dynamic IdCurrency { get; set; }
        public dynamic ExchangeRate { get; set; }
        public dynamic LabourPrice { get; set; }
        public decimal? Amount { get; set; }
        public dynamic IdWorkShop { get; set; }
        public object IdPerson { get; set; }
        public string TeamPerson { get; set; }
        public dynamic WorkShop { get; set; }
        public dynamic ProcessTeam { get; set; }
        public dynamic IdProcessTeam { get; set; }
        public dynamic Person { get; set; }
        public dynamic SalaryType { get; set; }
        public dynamic PieceworkBasis { get; set; }
        public Ufida.T.AA.DTO.InventoryDTO Inventory { get; set; }
        public object IdmanufactureReportDTO { get; set; }
        public ManufactureReportDTO ManufactureReport { get; set; }
        public int? OrigTaxPrice { get; set; }
        public int? OrigTaxAmount { get; set; }
        public bool IsProcessNeedQualityInspection { get; set; }
        public bool IsProcessQualityInspection { get; set; }
        public bool IsFirstQualityInspection { get; set; }
        public dynamic FirstQualityInspectionControlTypeSelect { get; set; }
        public object FirstQualityInspectionControlType { get; set; }
        public dynamic FirstQualityInspectionState { get; set; }
        public bool IsRovingInspection { get; set; }
        public dynamic InspectType { get; set; }
        public dynamic InspectionSamplingRate { get; set; }
        public dynamic InspectionReturnReason { get; set; }
        public dynamic IdInspectionReturnReason { get; set; }
        public string MultiInspectionReturnReason { get; set; }
        public dynamic MultiInspectionReturnReasonSelect { get; set; }
        public dynamic ScrapReason { get; set; }
        public dynamic IdScrapReason { get; set; }
        public string MultiScrapReason { get; set; }
        public dynamic MultiScrapReasonSelect { get; set; }
        public dynamic ScrapType { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? UnQualifiedQuantity { get; set; }
        public decimal? QualifiedQuantity { get; set; }
        public decimal? QualifiedRate { get; set; }
        public bool IsDistributionByQuantity { get; set; }
        public bool IsNeedQualityInspection { get; set; }
        public dynamic IsNeedTransfer { get; set; }
        public bool IsAutoTransfer { get; set; }
        public dynamic Batch { get; set; }
        public dynamic TotalInspectionQuantity { get; set; }
        public decimal? TotalReportQuantity { get; set; }
        public decimal? InspectionReturnQuantity { get; set; }
        public decimal? ScrapQuantity { get; set; }
        public string FirstQualityInspectionStateCnyCtlField { get; set; }
        public bool IsUseProcessSubUnit { get; set; }
        public dynamic IdProcessSubUnit { get; set; }
        public dynamic ProcessSubUnitExchangeRate { get; set; }
        public decimal? ProcessSubUnitUnQualifiedQuantity { get; set; }
        public dynamic ProcessSubUnitLabourPrice { get; set; }
        public dynamic ProcessSubUnitOutSourceOrigPrice { get; set; }
        public dynamic ProcessSubUnitOutSourceOrigTaxPrice { get; set; }
        public dynamic ProcessSubUnitOutSourceOrigDiscountPrice { get; set; }
        public decimal? ProcessSubUnitQualifiedQuantity { get; set; }
        public dynamic ProcessSubUnitInspectionReturnQuantity { get; set; }
        public dynamic ProcessSubUnitScrapQuantity { get; set; }
        public dynamic ProcessSubUnitTotalReportQuantity { get; set; }
        public bool IsTraceEquipment { get; set; }
        public dynamic IsTraceProcess { get; set; }
        public dynamic Idunit { get; set; }
        public dynamic Unit { get; set; }
        public dynamic Idunit2 { get; set; }
        public dynamic Unit2 { get; set; }
        public int UnitExchangeRate { get; set; }
        public List<dynamic> ChangedProperty { get; set; }
        public dynamic PriceStrategyTypeId { get; set; }
        public string PriceStrategyTypeName { get; set; }
        public decimal? OrigDiscountAmount { get; set; }
        public dynamic OrigTax { get; set; }
        public string Code { get; set; }
        public List<string> DynamicPropertyKeys { get; set; }
        public dynamic IdWorkCenter { get; set; }
        public string IdEquipment { get; set; }
        public dynamic ProcessWasteQuantity { get; set; }
        public dynamic MaterialWasteQuantity { get; set; }
        public dynamic ProcessSubUnitProcessWasteQuantity { get; set; }
        public dynamic ProcessSubUnitMaterialWasteQuantity { get; set; }
        public dynamic TimeSheetUnit { get; set; }
        public decimal? StandardLabourTime { get; set; }
        public decimal? LabourTime { get; set; }
        public DateTime? StartDate { get; set; }
        public string StartTime { get; set; }
        public DateTime? FinishDate { get; set; }
        public string FinishTime { get; set; }
        public SnAccountDTO SNObject { get; set; }
        public dynamic SNCount { get; set; }
        public dynamic SerialNumbers { get; set; }
        public List<ManufactureReportTeamDetailDTO> ManufactureReportTeamDetails { get; set; }
        public DateTime? ManufactureOrderDate { get; set; }
        public dynamic DocId { get; set; }
        public dynamic WorkCenter { get; set; }
        public dynamic Equipment { get; set; }
        public dynamic ManufactureOrderProcessDetailId { get; set; }
        public dynamic IdsourceVoucherType { get; set; }
        public dynamic SourceVoucherDetailId { get; set; }
        public string FirstQualityInspectionDimensionCheckField { get; set; }
        public dynamic ManufactureOrderId { get; set; }
        public dynamic ManufactureOrderDetailId { get; set; }
        public DateTime CreatedTime { get; set; }
        public Ufida.T.EAP.Domains.EnumItem DataSource { get; set; }
        public dynamic BaseQuantity { get; set; }
        public dynamic BasePrice { get; set; }
        public dynamic BaseEstimatedPrice { get; set; }
        public dynamic EstimateAmount { get; set; }
        public dynamic CurrentEstimateManuAmount { get; set; }
        public dynamic CurrentEstimateManuQuantity { get; set; }
        public decimal CumulativeEstimateAmount { get; set; }
        public decimal CumulativeSettlementAmount { get; set; }
        public decimal CumulativeSettlementBaseQuantity { get; set; }
        public dynamic CumulativeExpenseQuantity { get; set; }
        public decimal CurrentSettleManuAmount { get; set; }
        public decimal CurrentSettleManuQuantity { get; set; }
        public dynamic IdReportDepartment { get; set; }
        public dynamic IdReportPerson { get; set; }
        public dynamic ReportAmount { get; set; }
        public decimal? EffectiveReportQuantity { get; set; }
        public bool IsProcessQualityInspectionFinished { get; set; }
        public dynamic ProcessSubUnitEffectiveReportQuantity { get; set; }
        public dynamic ReportTaxAmount { get; set; }
        public dynamic UnQualifiedBaseQuantity { get; set; }
        public dynamic Quantity2 { get; set; }
        public dynamic SubQuantity { get; set; }
        public dynamic UnQualifiedQuantity2 { get; set; }
        public dynamic UnQualifiedSubQuantity { get; set; }
        public bool IsFinishProcess { get; set; }
        public dynamic Project { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic Idinventory { get; set; }
        public dynamic Routing { get; set; }
        public dynamic Idrouting { get; set; }
        public dynamic IdProcess { get; set; }
        public dynamic Customer { get; set; }
        public dynamic Idcustomer { get; set; }
        public dynamic ManufactureOrderCode { get; set; }
        public dynamic ManufactureOrderWorkShopId { get; set; }
        public dynamic SaleOrderId { get; set; }
        public dynamic SaleOrderCode { get; set; }
        public dynamic SaleOrderDetailId { get; set; }
        public dynamic SourceVoucherId { get; set; }
        public dynamic SourceVoucherCode { get; set; }
        public dynamic SourceVoucherTs { get; set; }
        public dynamic SourceVoucherDetailTs { get; set; }
        public dynamic SourceVoucherCnyCtlFieldVal { get; set; }
        public dynamic SourceVoucherDetailCnyCtlFieldVal { get; set; }
        public dynamic SourceVoucherType { get; set; }
        public dynamic TaxFlag { get; set; }
        public bool IsModifiedPrice { get; set; }
        public dynamic OrigDiscountPrice { get; set; }
        public dynamic TaxPrice { get; set; }
        public dynamic TaxAmount { get; set; }
        public dynamic DiscountPrice { get; set; }
        public dynamic DiscountAmount { get; set; }
        public dynamic Tax { get; set; }
        public dynamic OrigDiscount { get; set; }
        public dynamic Discount { get; set; }
        public dynamic Price { get; set; }
        public decimal? QualifiedQuantity2 { get; set; }
        public dynamic ProcessSubUnit { get; set; }


        public void SetDynamicFieldValue(string p0, string p1)
        {
            base.SetDynamicFieldValue(p0, (object)p1);
        }

        public string GetDynamicFieldValue(string key)
        {
            object value = base.GetDynamicFieldValue(key);
            return value == null ? null : Convert.ToString(value);
        }

        public ManufactureReportDetailDTO Clone()
        {
            return (ManufactureReportDetailDTO)base.Clone();
        }


        public void SetDynamicFieldValue(string p0, object snList)
        {
            base.SetDynamicFieldValue(p0, snList);
        }
    }
}
