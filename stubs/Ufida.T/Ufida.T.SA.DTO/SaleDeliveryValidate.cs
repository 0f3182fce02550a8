// Stand-in for Ufida.T.SA.DTO.SaleDeliveryValidate, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryValidate
    {
        public void Validate()
        {
            throw new NotImplementedException();
        }

        /// <summary>Refuses the change of a delivery that a sale dispatch was generated from: no sale dispatch is made here
        /// (Ufida.T.ST.Interface.ISaleDispatch has no class), so none refuses it.</summary>
        public void CheckSaleDispatchVoucherGenDoc(object saleDeliveryDTO, string p1)
        {
        }

        /// <summary>Checks a returning (red) delivery against what it returns: no business type is red here (SCMVoucher.IsRedVoucher_New), so there is none to check.</summary>
        public void ValidateSaleReturn(object saleDeliveryDTO, string p1)
        {
            if (Ufida.T.SCM.Base.SCMVoucher.IsRedVoucher_New(((dynamic)saleDeliveryDTO).IdbusinessType))
            {
                throw new NotImplementedException();
            }
        }

        public void IsExecuting(object saleDeliveryDTO)
        {
            throw new NotImplementedException();
        }
    }
}
