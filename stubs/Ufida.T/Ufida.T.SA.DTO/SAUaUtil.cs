// Stand-in for Ufida.T.SA.DTO.SAUaUtil, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SAUaUtil
    {
        public static void SetPricePromotionInfo(SaDetailDTO p0)
        {
            throw new NotImplementedException();
        }

        public static void GetPromotePresents(SADTO dto, IList<SaDetailDTO> detailDtoList, string vouchercode)
        {
            throw new NotImplementedException();
        }

        public static void SetCostPriceAmount(object currentDTO, bool p1)
        {
            throw new NotImplementedException();
        }

        public static void SetCostPriceAmount(SaleDeliveryDTO saleDeliveryDTO, SaleDeliveryDetailDTO saledeliverydetail, bool isAutoSaleOut)
        {
            throw new NotImplementedException();
        }
    }
}
