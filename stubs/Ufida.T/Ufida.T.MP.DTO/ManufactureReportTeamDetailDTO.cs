// Stand-in for Ufida.T.MP.DTO.ManufactureReportTeamDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ManufactureReportTeamDetailDTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public Ufida.T.AA.DTO.PersonDTO Person { get; set; }
        public object IdPerson { get; set; }
        public dynamic Quantity { get; set; }
        public dynamic Quantity2 { get; set; }
        public dynamic BaseQuantity { get; set; }
        public dynamic SubQuantity { get; set; }
        public dynamic UnQualifiedQuantity { get; set; }
        public dynamic UnQualifiedQuantity2 { get; set; }
        public dynamic UnQualifiedBaseQuantity { get; set; }
        public dynamic UnQualifiedSubQuantity { get; set; }
        public dynamic IsUseProcessSubUnit { get; set; }
        public dynamic ProcessSubUnitQuantity { get; set; }
        public dynamic ProcessSubUnitUnQualifiedQuantity { get; set; }
        public dynamic ProcessSubUnitExchangeRate { get; set; }
        public decimal DistributionRate { get; set; }
        public dynamic LabourTime { get; set; }
        public object ID { get; set; }
        public dynamic IdProcessSubUnit { get; set; }
        public dynamic ProcessSubUnit { get; set; }
        public dynamic Ts { get; set; }
        public string Code { get; set; }
        public dynamic Memo { get; set; }
        public dynamic QualifiedQuantity { get; set; }
        public dynamic InspectionReturnQuantity { get; set; }
        public dynamic ScrapQuantity { get; set; }
        public dynamic ProcessSubUnitQualifiedQuantity { get; set; }
        public dynamic ProcessSubUnitInspectionReturnQuantity { get; set; }
        public dynamic ProcessSubUnitScrapQuantity { get; set; }
        public dynamic InspectionReturnReason { get; set; }
        public dynamic IdInspectionReturnReason { get; set; }
        public dynamic MultiInspectionReturnReason { get; set; }
        public dynamic MultiInspectionReturnReasonSelect { get; set; }
        public dynamic ScrapReason { get; set; }
        public dynamic IdScrapReason { get; set; }
        public dynamic MultiScrapReason { get; set; }
        public dynamic MultiScrapReasonSelect { get; set; }

        public void SetDynamicFieldValue(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public dynamic GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public object GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
