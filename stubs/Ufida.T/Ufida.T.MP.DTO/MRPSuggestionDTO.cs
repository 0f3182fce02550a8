// Stand-in for Ufida.T.MP.DTO.MRPSuggestionDTO, which no part holds: written from its callers.
using System;
using System.Data;

using Ufida.T.AA.DTO;

namespace Ufida.T.MP.DTO
{
    public class MRPSuggestionDTO : SCMVoucherDetailBaseDTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic IdPartner { get; set; }
        public PartnerDTO Partner { get; set; }
        public Ufida.T.AA.DTO.UnitDTO Unit { get; set; }
        public decimal? OrigDiscountPrice { get; set; }
        public decimal? OrigTaxPrice { get; set; }
        public dynamic SuggestionType { get; set; }
        public string VoucherCode { get; set; }
        public string Code { get; set; }
        public dynamic VoucherState { get; set; }
        public dynamic ClosedBy { get; set; }
        public DateTime? ClosedTime { get; set; }
        public dynamic ID { get; set; }
        public dynamic Ts { get; set; }
        public object AuditorId { get; set; }
        public object MakerId { get; set; }
        public dynamic IdMRPDTO { get; set; }
        public dynamic ExecutedQuantity { get; set; }
        public decimal? TaxRate { get; set; }
        public DateTime PreStartDate { get; set; }
        public DateTime PreFinishDate { get; set; }
        public bool IsUsingSubstituteForChild { get; set; }
        public dynamic ExecutedQuantity2 { get; set; }
        public dynamic CurrentQuantity { get; set; }
        public decimal? Quantity { get; set; }
        public dynamic CurrentQuantity2 { get; set; }
        public decimal? Quantity2 { get; set; }
        public dynamic BomExpandType { get; set; }
        public dynamic Unit2 { get; set; }
        public bool IsGetSubstituteResults { get; set; }
        public MRPDTO MRP { get; set; }
        public object IdsourceVoucherType { get; set; }
        public object SourceVoucherDetailId { get; set; }
        public object Idunit { get; set; }
        public dynamic DemandingDate { get; set; }
        public dynamic OrigSuggestionID { get; set; }
        public decimal? UnitExchangeRate { get; set; }
        public object Inventory { get; set; }

    }
}
