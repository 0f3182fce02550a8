// Stand-in for Ufida.T.EAP.DataStruct.Context.PromotionHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class PromotionHelper
    {
        public static string GetPromotionBatchMemo(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public static string GetPromotionField()
        {
            throw new NotImplementedException();
        }

        public static void UpdateUsePromotionTimes(object saleDeliveryDTO, object oldDTO, string p2, object p3)
        {
            throw new NotImplementedException();
        }
    }
}
