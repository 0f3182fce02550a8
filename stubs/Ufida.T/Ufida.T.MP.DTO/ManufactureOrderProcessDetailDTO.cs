// Stand-in for Ufida.T.MP.DTO.ManufactureOrderProcessDetailDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class ManufactureOrderProcessDetailDTO : SCMVoucherDetailBaseDTO
    {
        public object ID { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic ProcessingType { get; set; }
        public int? TotalDispatchingCount { get; set; }
        public int? TotalTranferCount { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? ProcessSubUnitQuantity { get; set; }
        public List<dynamic> ChangedProperty { get; set; }
        public int TotalReportCount { get; set; }
        public object Idperson { get; set; }
        public object Iddepartment { get; set; }
        public int BaseWorkPrice { get; set; }
        public bool IsProcessInspection { get; set; }
        public bool IsFirstItemInspection { get; set; }
        public List<dynamic> FirstItemInspectionControlType { get; set; }
        public decimal? TotalOutQuantity { get; set; }
        public int TotalInQuantity { get; set; }
        public decimal? TotalDispatchingQuantity { get; set; }
        public dynamic ProcessSubUnitWorkPrice { get; set; }

        public dynamic GetFieldValue(string fieldName)
        {
            throw new NotImplementedException();
        }
    }
}
