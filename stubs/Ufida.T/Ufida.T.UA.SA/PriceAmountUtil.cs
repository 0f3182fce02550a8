// Stand-in for Ufida.T.UA.SA.PriceAmountUtil, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using Ufida.T.SA.DTO;

namespace Ufida.T.UA.SA
{
    public class PriceAmountUtil
    {
        public static void ValidatePriceAmountForConvert<T>(Ufida.T.SA.DTO.SaleOrderDTO entity, object saleOrder, List<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails)
        {
            // The platform's quote dimension rules (quantity, price, amount) are not here: each converted voucher passes.
        }

        public void CarryPriceStrategy(object p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the voucher's prices are given with tax: the account option PriceReportingWithTax.</summary>
        public static bool IsInTax(SADTO p0)
        {
            return Ufida.T.SCM.Base.SCMOption.IsPriceReportingWithTax();
        }

        public static void NativePriceAmountFromOrig(object tmpSaledeliveryDetail, bool p1)
        {
            throw new NotImplementedException();
        }

        public object CloneWithPrice(SaleOrderDetailDTO detailDto)
        {
            throw new NotImplementedException();
        }

        public object CloneWithPrice(Ufida.T.SA.DTO.SaleDeliveryDetailDTO saledeliverydetail)
        {
            throw new NotImplementedException();
        }

        public static void ValidateQuantityPriceAmount<T>(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, object saleDelivery, IList<Ufida.T.SA.DTO.SaleDeliveryDetailDTO> saleDeliveryDetails, object saleDeliveryDetails2)
        {
            // The platform\'s quote dimension rules (quantity, price, amount) are not here: each voucher passes.
        }

        public static void ValidateQuantityPriceAmount<T>(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, object saleOrder, IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails)
        {
            // The platform\'s quote dimension rules (quantity, price, amount) are not here: each voucher passes.
        }

        public static void ValidateQuantityPriceAmount(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, object saleOrder, IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails, IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails2)
        {
            // The platform\'s quote dimension rules (quantity, price, amount) are not here: each voucher passes.
        }

        public static void ValidateOrigPriceAmount<T>(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, object saleDelivery, IList<Ufida.T.SA.DTO.SaleDeliveryDetailDTO> saleDeliveryDetails, object saleDeliveryDetails2)
        {
            throw new NotImplementedException();
        }

        public static void ValidateOrigPriceAmount(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, object saleOrder, IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails)
        {
            throw new NotImplementedException();
        }

        public static void ValidateOrigPriceAmount(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, object saleOrder, IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails, IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails2)
        {
            throw new NotImplementedException();
        }

        public static void ValidateUserDefAmount<T>(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, object saleDelivery, IList<Ufida.T.SA.DTO.SaleDeliveryDetailDTO> saleDeliveryDetails, string fieldname)
        {
            throw new NotImplementedException();
        }

        public static void ValidateUserDefAmount(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, object saleDelivery, IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails, string dimension)
        {
            throw new NotImplementedException();
        }

        public static void ValidatePriceAmountForConvert(Ufida.T.SA.DTO.SaleOrderDTO so, object saleOrder, IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails)
        {
            // The platform's quote dimension rules (quantity, price, amount) are not here: each converted voucher passes.
        }

        public static void ValidatePriceAmountForConvert<T>(Ufida.T.SA.DTO.SaleOrderDTO entity, object saleOrder, IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails)
        {
            // The platform's quote dimension rules (quantity, price, amount) are not here: each converted voucher passes.
        }
    }
}
