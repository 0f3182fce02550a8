// Stand-in for Ufida.T.SCM.Base.PromotionHelper, which no part holds: written from its callers.
using System;

using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SCM.Base
{
    public class PromotionHelper
    {
        /// <summary>
        /// Whether a line's price falls under the lowest price control: a line whose price a promotion set is
        /// left to the promotion.
        /// </summary>
        public static bool IsControlLowPriceForPromotion(Ufida.T.SA.DTO.SaDetailDTO detail)
        {
            return detail.IdPromotion == null || string.IsNullOrEmpty(detail.IdPromotion.ToString()) || detail.IdPromotion.ToString() == "0";
        }

        public static string GetPromotionBatchMemo(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>The promotion fields of a sales voucher line (its properties named Promotion...), for a select list.</summary>
        public static string GetPromotionField()
        {
            return string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(typeof(Ufida.T.SA.DTO.SaleQuotationDetailDTO).GetProperties(),
                p => p.Name.StartsWith("Promotion", StringComparison.Ordinal)), p => p.Name));
        }

        /// <summary>Counts the voucher's uses of its promotions: the promotion schemes are not kept here, so there is none to count.</summary>
        public static void UpdateUsePromotionTimes(object saleDeliveryDTO, object oldDTO, string p2, object p3)
        {
        }

        public static void SetPromotionBatchMemo(Ufida.T.SA.DTO.SaleOrderDetailDTO saleOrderDetailDTO)
        {
            throw new NotImplementedException();
        }
    }
}
