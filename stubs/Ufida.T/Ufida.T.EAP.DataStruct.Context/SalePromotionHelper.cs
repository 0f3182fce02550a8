// Stand-in for Ufida.T.EAP.DataStruct.Context.SalePromotionHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class SalePromotionHelper
    {
        public static void SetInventoryDynamicValues(Ufida.T.AA.DTO.InventoryDTO inventoryDto)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.BatchDispatchDTO BuildBatchDispatchDTO(object salePromotionInvDto, DateTime dtVoucher)
        {
            throw new NotImplementedException();
        }
    }
}
