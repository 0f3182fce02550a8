// Stand-in for Ufida.T.AA.DTO.ResultPromotionPresentDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO
{
    public class ResultPromotionPresentDTO
    {
        public IList<SalePromotionInvsDTO> SalePromotionInvs { get; set; }
        public dynamic PromotionVoucherID { get; set; }
        public object PromotionVoucherCode { get; set; }
        public dynamic QuantityMeet { get; set; }
        public dynamic GiftQuantity { get; set; }
        public dynamic IsMultipleGift { get; set; }
        public dynamic PromotionTypeID { get; set; }
        public dynamic PromotionTypeName { get; set; }
        public dynamic AppQuantity { get; set; }
        public dynamic AppRows { get; set; }
        public dynamic PromotionVoucherTs { get; set; }
        public IList<PromotionPresentsDTO> SelPresents { get; set; }
        public dynamic IsMemberIntegral { get; set; }
        public dynamic IdMeetCondition { get; set; }
        public dynamic DiscountRate { get; set; }
    }
}
