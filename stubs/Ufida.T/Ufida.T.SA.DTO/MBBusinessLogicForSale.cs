// Stand-in for Ufida.T.SA.DTO.MBBusinessLogicForSale, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBBusinessLogicForSale
    {
        public static void SetUnit(object detailDto)
        {
            throw new NotImplementedException();
        }

        public static void SetQuantity2(object detailDto)
        {
            throw new NotImplementedException();
        }

        public static void CaculateBaseSubQuantity(object detailDto)
        {
            throw new NotImplementedException();
        }

        public static void UpdateCompositionQuantity(object detailDto)
        {
            throw new NotImplementedException();
        }

        public static void SetPriceStrageName(SaleOrderDetailDTO label)
        {
            throw new NotImplementedException();
        }

        public static decimal? GetRetailPrice(object saleOrderDetailDTO)
        {
            throw new NotImplementedException();
        }
    }
}
