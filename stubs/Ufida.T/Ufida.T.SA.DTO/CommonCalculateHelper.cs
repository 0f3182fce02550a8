// Stand-in for Ufida.T.SA.DTO.CommonCalculateHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class CommonCalculateHelper
    {
        public static decimal? GetPromotionPriceForTaxFlag(Ufida.T.AA.Interface.PriceStrategy.ReturnPriceEntity newDTO, object lastPrice, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO singleCashBackReturnDTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, decimal quantity, bool isPriceWithTax, Ufida.T.EAP.Domains.EnumItem invoiceType, int p7, decimal p8, object customer, ref decimal? amountDecimal)
        {
            throw new NotImplementedException();
        }
    }
}
