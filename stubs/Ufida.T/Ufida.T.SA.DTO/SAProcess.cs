// Stand-in for Ufida.T.SA.DTO.SAProcess, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SAProcess
    {
        public SAProcess()
        {
        }

        public SAProcess(SADTO dto, string voucherTypeCode)
        {
            Dto = dto;
            VoucherTypeCode = voucherTypeCode;
        }

        /// <summary>The voucher that the process fills.</summary>
        protected SADTO Dto { get; set; }

        public dynamic VoucherSettleState { get; set; }
        public string VoucherTypeCode { get; set; }

        protected virtual void SetOtherHeadValues()
        {
            throw new NotImplementedException();
        }

        protected virtual void SetQuantityPrice()
        {
            throw new NotImplementedException();
        }

        protected virtual void SetTaxRate(SaDetailDTO detail)
        {
            throw new NotImplementedException();
        }

        protected virtual void SetCurrency()
        {
            throw new NotImplementedException();
        }

        protected virtual void SetDetailValues(SaDetailDTO detail)
        {
            throw new NotImplementedException();
        }

        public IList<System.Exception> Process()
        {
            throw new NotImplementedException();
        }

        public void CalCulate(List<SaleOrderSubscriptionDTO> subscriptions, Ufida.T.AA.DTO.CurrencyDTO currency, Func<dynamic, dynamic> p2, System.Action<dynamic, dynamic> p3, decimal? exchangeRate)
        {
            throw new NotImplementedException();
        }
    }
}
