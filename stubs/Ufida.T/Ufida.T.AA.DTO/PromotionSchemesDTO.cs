// Stand-in for Ufida.T.AA.DTO.PromotionSchemesDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO
{
    public class PromotionSchemesDTO
    {
        public List<PromotionPresentsDTO> SchemePresents { get; set; }
        public List<SalePromotionInvsDTO> SalePromotionInvs { get; set; }
        public object PromotionTypeName { get; set; }
        public object PromotionVoucherCode { get; set; }
        public object PromotionVoucherID { get; set; }
        public object PromotionTypeID { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public object PromotionSchemeDesc { get; set; }
        public bool IsSelectScheme { get; set; }
        public string Inventories { get; set; }
        public object IdTrussCondition { get; set; }
        public IList<PromotionPresentsDTO> SelectPresents { get; set; }
        public IList<SalePromotionInvsDTO> SelectPromotionInvs { get; set; }
        public string AppRowsTmp { get; set; }
        public object QuantityMeet { get; set; }
        public object GiftQuantity { get; set; }
        public object IsMultipleGift { get; set; }
        public object AppQuantity { get; set; }
        public object AppAmount { get; set; }
        public object IdMeetCondition { get; set; }
        public dynamic PromotionVoucherTs { get; set; }
        public dynamic IsMemberIntegral { get; set; }
        public dynamic AboveDiscountEffect { get; set; }
    }
}
