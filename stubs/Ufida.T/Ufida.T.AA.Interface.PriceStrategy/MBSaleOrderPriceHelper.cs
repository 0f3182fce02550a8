// Stand-in for Ufida.T.AA.Interface.PriceStrategy.MBSaleOrderPriceHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class MBSaleOrderPriceHelper
    {
        public static void CaculateByTaxPrice(Ufida.T.SA.DTO.SaleOrderDetailDTO saleOrderDetailDTO, bool p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>The line's tax rate as a fraction: the inventory's rate (its item's name is the percentage), else the
        /// customer's; 0 for an invoice type of code 02 or where neither has one (as 006's CreateInstanceProcessor rules).</summary>
        public static decimal? GetTaxRate(Ufida.T.AA.DTO.InventoryDTO inventoryDTO, object customer, string p2)
        {
            var type = string.IsNullOrEmpty(p2) ? null : Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().getEnumItem(p2) as Ufida.T.EAP.Domains.EnumItem;
            Ufida.T.EAP.Domains.EnumItem rate = (inventoryDTO == null ? null : inventoryDTO.TaxRate) ?? (customer is Ufida.T.AA.DTO.PartnerDTO ? ((Ufida.T.AA.DTO.PartnerDTO)customer).TaxRate as Ufida.T.EAP.Domains.EnumItem : null);
            decimal percent;
            return (type != null && type.Code == "02") || rate == null || !decimal.TryParse(rate.Name, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out percent) ? 0m : percent / 100;
        }

        /// <summary>The price of the line from the price found (with tax, as the prices are kept): as it is where prices are
        /// given with tax, else without the line's tax; rounded to the price precision. priceResult: the amount at that
        /// price less the line's share of a promotion discount.</summary>
        public static decimal? GetPrice(Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO priceTraceDTO, Ufida.T.AA.DTO.InventoryDTO inv, decimal quantity, bool isPriceWithTax, int pricePrecision, string invoiceTypeID, object customer, decimal discountValue, out decimal priceResult)
        {
            priceResult = 0;
            decimal? found = priceTraceDTO == null ? null : (decimal?)priceTraceDTO.LastPrice;
            if (found == null)
            {
                return null;
            }
            decimal price = Math.Round(isPriceWithTax ? found.Value : found.Value / (1 + GetTaxRate(inv, customer, invoiceTypeID).GetValueOrDefault()), pricePrecision, MidpointRounding.AwayFromZero);
            priceResult = Math.Round(price * quantity, 2, MidpointRounding.AwayFromZero) - discountValue;
            return price;
        }

        public static dynamic GetPriceFmWithCoeffient2021(Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO priceTraceDTODTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, decimal? quantity, bool isPriceWithTax, object pricePrecision, string invoiceTypeID, object customer, decimal? p7, out decimal priceResult)
        {
            throw new NotImplementedException();
        }
    }
}
