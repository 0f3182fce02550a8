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

        /// <summary>Each delivery line's cost: its price where given, else its inventory's reference cost (InvSCost), times its
        /// quantity.</summary>
        public static void SetCostPriceAmount(object currentDTO, bool p1)
        {
            foreach (SaleDeliveryDetailDTO line in ((SaleDeliveryDTO)currentDTO).SaleDeliveryDetails)
            {
                SetCostPriceAmount((SaleDeliveryDTO)currentDTO, line, p1);
            }
        }

        /// <summary>The line's cost: its price where given, else its inventory's reference cost, times its quantity.</summary>
        public static void SetCostPriceAmount(SaleDeliveryDTO saleDeliveryDTO, SaleDeliveryDetailDTO saledeliverydetail, bool isAutoSaleOut)
        {
            decimal? price = (decimal?)saledeliverydetail.CostPrice ?? (saledeliverydetail.Inventory == null ? null : saledeliverydetail.Inventory.InvSCost);
            saledeliverydetail.CostPrice = price;
            saledeliverydetail.CostAmount = price == null ? null : (decimal?)Ufida.T.SCM.Base.SCMFormat.FormatAmount(price * saledeliverydetail.Quantity);
        }
    }
}
