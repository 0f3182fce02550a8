// Stand-in for Ufida.T.SA.DTO.SAProcess, which no part holds: the processing of a sales voucher that an import made,
// before its checks (006's SaleOrderProcess, SaleDeliveryProcess and SaleInvoiceProcess override its steps).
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

        public string VoucherTypeCode { get; set; }

        /// <summary>The head's defaults: the customer settles (where no settling customer is given), the receive type is
        /// the customer's settle style, else "others".</summary>
        protected virtual void SetOtherHeadValues()
        {
            if (Dto.GetFieldValue("SettleCustomer") == null && Dto.Customer != null)
            {
                Dto.SetFieldValue("SettleCustomer", (object)Dto.Customer);
                Dto.SetFieldValue("IdsettleCustomer", Convert.ToString(Dto.Customer.ID));
            }
            if (Dto.GetFieldValue("ReciveType") == null)
            {
                var customer = Dto.Customer as Ufida.T.EAP.Domains.DTO;
                Dto.SetFieldValue("ReciveType", (customer == null ? null : customer.GetFieldValue("SaleSettleStyle")) ?? SaleReciveType.Others);
            }
        }

        /// <summary>The lines' quantities, prices and amounts, from their price with tax (or without) and rate.</summary>
        protected virtual void SetQuantityPrice()
        {
            new SCMQuantityPriceAlgorithm(Dto, VoucherTypeCode, d => ((Ufida.T.SCM.DTO.SCMVoucherBaseDTO)d).GetDetails(), i => i.UnitBySale).Algorithm();
        }

        /// <summary>A line's tax rate: as given (the vouchers' processes take a missing one from their archives).</summary>
        protected virtual void SetTaxRate(SaDetailDTO detail)
        {
        }

        /// <summary>The native currency at rate 1, where the voucher names none.</summary>
        protected virtual void SetCurrency()
        {
            if (Dto.GetFieldValue("Currency") == null)
            {
                Ufida.T.AA.DTO.CurrencyDTO native = Ufida.T.SCM.Base.SCMAA.GetNative();
                Dto.SetFieldValue("Currency", native);
                Dto.SetFieldValue("Idcurrency", native.ID);
                Dto.SetFieldValue("ExchangeRate", (decimal?)decimal.One);
            }
        }

        /// <summary>A line's number: its place among the voucher's lines (from 0), where it has none.</summary>
        protected virtual void SetDetailValues(SaDetailDTO detail)
        {
            if (string.IsNullOrEmpty(detail.Code))
            {
                detail.Code = Dto.GetDetails().IndexOf(detail).ToString();
            }
        }

        /// <summary>Runs the steps: the currency, the head, each line's tax rate and values, the quantities and prices. A
        /// step's refusal comes back in the list.</summary>
        public IList<System.Exception> Process()
        {
            var errors = new List<Exception>();
            try
            {
                SetCurrency();
                SetOtherHeadValues();
                foreach (SaDetailDTO detail in Dto.GetDetails())
                {
                    SetTaxRate(detail);
                    SetDetailValues(detail);
                }
                SetQuantityPrice();
            }
            catch (Exception e)
            {
                errors.Add(e);
            }
            return errors;
        }

        /// <summary>Each item's amount in the native currency from its original amount: times the rate where the currency's
        /// direction is "00", else divided by it.</summary>
        public void CalCulate(List<SaleOrderSubscriptionDTO> subscriptions, Ufida.T.AA.DTO.CurrencyDTO currency, Func<dynamic, dynamic> p2, System.Action<dynamic, dynamic> p3, decimal? exchangeRate)
        {
            foreach (SaleOrderSubscriptionDTO item in subscriptions)
            {
                decimal? amount = p2(item);
                bool multiply = currency == null || currency.CalDirection == null || currency.CalDirection.Code == "00";
                decimal? local = multiply ? amount * exchangeRate : exchangeRate == decimal.Zero ? null : amount / exchangeRate;
                p3(item, local == null ? (decimal?)null : Ufida.T.SCM.Base.SCMFormat.FormatAmount(local));
            }
        }
    }
}
