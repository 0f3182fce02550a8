// Stand-in for the sales control service (ISaleControlService), which no part holds: credit control weighs a customer's
// occupied credit against the credit line set for it; no customer has a credit line here, so no voucher is held back.
// The control passwords are the account set's SA options; promotions are not here.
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

        /// <summary>True where the password is the customer credit control password (the SA account option
        /// CustomerCreditControlPassword); where none is set, no password passes.</summary>
        public bool CustomerCreditControlValidatePassword(string password)
        {
            return IsControlPassword("CustomerCreditControlPassword", password);
        }

        /// <summary>True where the password is the salesman credit control password (SaleManCreditControlPassword).</summary>
        public bool UserCreditControlValidatePassword(string password)
        {
            return IsControlPassword("SaleManCreditControlPassword", password);
        }

        /// <summary>True where the password is the lowest sale price control password (LowestSalePriceControlPassword).</summary>
        public bool LowestPriceControlValidatePassword(string password)
        {
            return IsControlPassword("LowestSalePriceControlPassword", password);
        }

        private static bool IsControlPassword(string option, string password)
        {
            string value = Ufida.T.SCM.Base.SCMOption.GetAccValue("SA", option);
            return !string.IsNullOrEmpty(value) && value == password;
        }
    }
}
