// Stand-in for Ufida.T.SA.Interface.ISaleControlService, which no part holds: written from its callers.
using System;

using Ufida.T.AA.Interface;

namespace Ufida.T.SA.Interface
{
    public interface ISaleControlService
    {
        Ufida.T.AA.DTO.SalePromotionInfoDTO GetSinglePromotionPresentInfo(Ufida.T.EAP.Domains.DTO newSaleDTO, string promotionVoucherID);

        void LowestSalePriceControlForImport(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void CreditControlNoInteractive(object voucherDTO, object code);

        void CreditControlForMoblie(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, bool creditSubmit, bool availableSubmit, string opt);

        void IsCreditControlPass(object saleDeliveryDTO, object code);

        bool CustomerCreditControlValidatePassword(string password);

        bool UserCreditControlValidatePassword(string password);

        bool LowestPriceControlValidatePassword(string password);
    }
}
