// Stand-in for Ufida.T.SA.DTO.CommonCalculateHelper, which no part holds: a line's promotion price (written from its
// callers, 006 MBInventory.GetInventoryPromotionPrice).
using System;

namespace Ufida.T.SA.DTO
{
    public class CommonCalculateHelper
    {
        /// <summary>The line's price under the promotion, from the last price (with tax, as prices are kept; without the tax
        /// rate p8 where prices are given without tax): a discount way takes the price at the rate (DiscountValue); a cash
        /// back way takes the line's share (DiscountValue) off its amount; else the price stands. amountDecimal: the line's
        /// amount at it.</summary>
        public static decimal? GetPromotionPriceForTaxFlag(Ufida.T.AA.Interface.PriceStrategy.ReturnPriceEntity newDTO, object lastPrice, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO singleCashBackReturnDTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, decimal quantity, bool isPriceWithTax, Ufida.T.EAP.Domains.EnumItem invoiceType, int p7, decimal p8, object customer, ref decimal? amountDecimal)
        {
            decimal price = Convert.ToDecimal(lastPrice);
            if (!isPriceWithTax)
            {
                price = price / (1 + p8);
            }
            Ufida.T.EAP.Domains.EnumItem way = singleCashBackReturnDTO == null ? null : singleCashBackReturnDTO.CashBackWay as Ufida.T.EAP.Domains.EnumItem;
            decimal value = singleCashBackReturnDTO == null ? 0 : singleCashBackReturnDTO.DiscountValue.GetValueOrDefault();
            decimal amount = price * quantity;
            if (way != null && way.Id == CashBackWay.Discount.Id)
            {
                price = price * value;
                amount = price * quantity;
            }
            else if (way != null && (way.Id == CashBackWay.CashBack.Id || way.Id == CashBackWay.DoubledCashBack.Id))
            {
                amount = amount - value;
                price = quantity == 0 ? price : amount / quantity;
            }
            amountDecimal = Ufida.T.SCM.Base.SCMFormat.FormatAmount(amount);
            return Ufida.T.SCM.Base.SCMFormat.FormatPrice((object)price);
        }
    }
}
