// Stand-in for the sales control service (ISaleControlService), which no part holds: credit control weighs a customer's
// occupied credit against the credit line set for it; no customer has a credit line here, so no voucher is held back.
// Promotions and the control passwords are not here.
using System;

namespace Ufida.T.SA.Interface
{
    public class SaleControlService : ISaleControlService
    {
        public Ufida.T.AA.DTO.SalePromotionInfoDTO GetSinglePromotionPresentInfo(Ufida.T.EAP.Domains.DTO newSaleDTO, string promotionVoucherID)
        {
            throw new NotImplementedException();
        }

        public void LowestSalePriceControlForImport(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>Credit control on save: no credit line is set, so the voucher passes.</summary>
        public void CreditControlNoInteractive(object voucherDTO, object code)
        {
        }

        public void CreditControlForMoblie(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, bool creditSubmit, bool availableSubmit, string opt)
        {
        }

        /// <summary>Credit control on audit: no credit line is set, so the voucher passes.</summary>
        public void IsCreditControlPass(object saleDeliveryDTO, object code)
        {
        }

        public bool CustomerCreditControlValidatePassword(string password)
        {
            throw new NotImplementedException();
        }

        public bool UserCreditControlValidatePassword(string password)
        {
            throw new NotImplementedException();
        }

        public bool LowestPriceControlValidatePassword(string password)
        {
            throw new NotImplementedException();
        }
    }
}
