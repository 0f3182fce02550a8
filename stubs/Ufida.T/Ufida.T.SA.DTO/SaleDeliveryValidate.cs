// Stand-in for Ufida.T.SA.DTO.SaleDeliveryValidate, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryValidate
    {
        private bool executed;

        /// <summary>Refuses what the checks before found (Voucher_Executed, this stand-in's code: a line already invoiced or
        /// sent out).</summary>
        public void Validate()
        {
            if (executed)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("Voucher_Executed");
            }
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

        /// <summary>Notes whether a line of the delivery was already invoiced or sent out, which Validate refuses.</summary>
        public void IsExecuting(object saleDeliveryDTO)
        {
            foreach (SaleDeliveryDetailDTO line in ((SaleDeliveryDTO)saleDeliveryDTO).SaleDeliveryDetails)
            {
                executed |= Convert.ToDecimal(line.InvoiceQuantity ?? 0m) != 0m || Convert.ToDecimal(line.SaleOutQuantity ?? 0m) != 0m;
            }
        }
    }
}
