/*
 * Fills in a sales order's head and detail values through the SAProcess hooks, typed to
 * SaleOrderDTO. The head hook totals subscription amounts as earnest money and converts each one
 * to a local amount. The currency hook defaults to the native currency only when multi-currency is
 * off, and rejects a missing currency otherwise. Each detail has its ID cleared and gets a head
 * copy before the base detail logic runs.
 */
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;

namespace Ufida.T.SA.BP
{
    public class SaleOrderProcess : SAProcess
    {
        public SaleOrderProcess(SADTO dto, string voucherTypeCode)
            : base(dto, voucherTypeCode)
        { }

        private SaleOrderDTO CurrentDTO
        {
            get { return Dto as SaleOrderDTO; }
        }

        protected override void SetOtherHeadValues()
        {
            base.SetOtherHeadValues();
            if (CurrentDTO.Subscriptions != null && CurrentDTO.Subscriptions.Count > 0)
            {
                // Earnest money in original currency is the sum of the subscription OrigAmount
                // values. CalCulate then writes each subscription's local Amount from its
                // OrigAmount using the order's currency and exchange rate.
                CurrentDTO.OrigEarnestMoney = CurrentDTO.Subscriptions.Sum(a => a.OrigAmount);
                this.CalCulate(CurrentDTO.Subscriptions, CurrentDTO.Currency, a => a.OrigAmount, (a, b) => a.Amount = b, CurrentDTO.ExchangeRate);
            }
        }

        protected override void SetQuantityPrice()
        {
            new SCMQuantityPriceAlgorithm(Dto, VoucherTypeCode, a => ((SaleOrderDTO)a).SaleOrderDetails, (a =>a.UnitBySale)).Algorithm();
        }

        protected override void SetTaxRate(SaDetailDTO detail)
        {
            var inv = detail.Inventory;
            var customer = Dto.Customer;
            if (inv != null)
            {
                // A tax rate is only filled when missing. The inventory's rate is preferred, then
                // the customer's, and the text is read as a percent. For example, "17" becomes
                // 0.17. With neither source, or with text that fails to parse, the rate is 0.
                if (detail.TaxRate == null)
                {
                    decimal temp = decimal.Zero;
                    if (inv.TaxRate != null)
                    {
                        decimal.TryParse((inv.TaxRate).Name, out temp);
                    }
                    else if (customer != null && customer.TaxRate != null)
                    {
                        decimal.TryParse((customer.TaxRate).Name, out temp);
                    }
                    detail.TaxRate = temp / 100;
                }
            }
        }

        protected override void SetCurrency()
        {
            if (CurrentDTO.Currency == null)
            {
                // With multi-currency on, an order must arrive with a currency. Otherwise it fails
                // with error SA_Ext_042 rather than taking the native currency.
                if (SCMOption.HasMultiCurrency())
                    throw new BusinessException("SA_Ext_042");
                CurrentDTO.Currency = SCMAA.GetNative();
                CurrentDTO.Idcurrency = CurrentDTO.Currency.ID;
                CurrentDTO.ExchangeRate = decimal.One;
            }
        }

        protected override void SetDetailValues(SaDetailDTO detail)
        {
            int respPrecision = 1;
            // The ID is cleared on every detail before the head copy is attached and the base
            // logic runs.
            detail.ID = null;
            (detail as SaleOrderDetailDTO).SaleOrder = CurrentDTO.CloneHead() as SaleOrderDTO;
            if (detail.OrigPrice == null)
                detail.DiscountRate = respPrecision;
            base.SetDetailValues(detail);
        }
    }
}
