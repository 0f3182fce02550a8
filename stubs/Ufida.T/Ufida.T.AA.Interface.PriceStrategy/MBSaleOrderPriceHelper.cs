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

        public static decimal? GetTaxRate(Ufida.T.AA.DTO.InventoryDTO inventoryDTO, object customer, string p2)
        {
            throw new NotImplementedException();
        }

        public static decimal? GetPrice(Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO priceTraceDTODTO1, Ufida.T.AA.DTO.InventoryDTO inv, decimal quantity1, bool isPriceWithTax1, int pricePrecision1, string invoiceTypeID1, object customer1, decimal discountValue, out decimal priceResult)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetPriceFmWithCoeffient2021(Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO priceTraceDTODTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, decimal? quantity, bool isPriceWithTax, object pricePrecision, string invoiceTypeID, object customer, decimal? p7, out decimal priceResult)
        {
            throw new NotImplementedException();
        }
    }
}
