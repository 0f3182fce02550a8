/*
 * Fills in a sales delivery voucher's head and detail values by overriding the SAProcess hooks,
 * typed to SaleDeliveryDTO through CurrentDTO. The head hook calls the base version first. It then
 * sets the receiving maturity and the settlement amounts, and resets the stock-out and settle
 * states. Each detail gets a copy of the head before the base detail logic runs. After that it
 * gets cost price, refund flag and batch date fixes. The tax rate, currency and quantity/price
 * steps are also replaced with delivery-specific rules.
 */
using System;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.UA.SA;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售发货单
    /// </summary>
    public class SaleDeliveryProcess : SAProcess
    {
        public SaleDeliveryProcess(SADTO dto, string voucherTypeCode) : base(dto, voucherTypeCode)
        { }

        /// <summary>
        /// Returns null when Dto is not a SaleDeliveryDTO, so every override here depends on the
        /// process being built with a delivery DTO.
        /// </summary>
        private SaleDeliveryDTO CurrentDTO
        {
            get { return Dto as SaleDeliveryDTO; }
        }

        protected override void SetOtherHeadValues()
        {
            base.SetOtherHeadValues();
            // A maturity date is only derived for monthly or term receive types, and only when
            // none was given (DateTime.MinValue). A maturity already set by the caller is kept.
            if (CurrentDTO.ReciveType.Code == SaleReciveType.Monthly.Code || CurrentDTO.ReciveType.Code == SaleReciveType.Term.Code)
                if (CurrentDTO.RecivingMaturity == DateTime.MinValue)
                    CurrentDTO.RecivingMaturity = SaleOption.GetRecivingMaturity(CurrentDTO);
            this.SetSettlementsInfo();
            // Each pass marks the voucher as not yet stocked out and not settled, overwriting
            // whatever state the DTO carried in.
            CurrentDTO.IsSaleOut = VoucherOutStockState.UnStockOut;
            CurrentDTO.IsCancel = VoucherSettleState.NoSettle;
            // This voucher type code also fixes the detail cost price type in SetDetailValues.
            if (VoucherTypeCode == "SYS0921")
                CurrentDTO.IsBeforeSystemInuse = true;
        }

        protected override void SetQuantityPrice()
        {
            // Quantity and price work is handed to the shared algorithm, which reads the delivery
            // detail list and uses each detail's sale unit.
            new SCMQuantityPriceAlgorithm(Dto, VoucherTypeCode, a => ((SaleDeliveryDTO)a).SaleDeliveryDetails, (a =>a.UnitBySale)).Algorithm();
        }

        protected override void SetTaxRate(SaDetailDTO detail)
        {
            // Only details with an inventory and no tax rate get a default.
            var inv = detail.Inventory;
            var customer = CurrentDTO.Customer;
            var invoiceType = CurrentDTO.InvoiceType;

            if (inv != null)
            {
                if (!detail.TaxRate.HasValue)
                {
                    // The sources are tried in turn: inventory, then customer, then the invoice
                    // type default. Their text is read as a percentage. For example, a name of
                    // "13" gives 13 / 100 = 0.13. Text that fails to parse leaves temp at 0,
                    // giving a rate of 0.
                    decimal temp = decimal.Zero;
                    if (inv.TaxRate != null)
                    {
                        decimal.TryParse((inv.TaxRate).Name, out temp);
                    }
                    else if (customer.TaxRate != null)
                    {
                        decimal.TryParse((customer.TaxRate).Name, out temp);
                    }
                    else if (invoiceType != null)
                    {
                        // The invoice type is looked up again by Id to get its DefaultValue before
                        // that value is parsed.
                        invoiceType = SaleDeliveryInvoiceType.GetInvoiceType(invoiceType.Id);
                        decimal.TryParse(invoiceType.DefaultValue, out temp);
                    }
                    detail.TaxRate = temp / 100;
                }
            }
        }

        protected override void SetCurrency()
        {
            // Only a voucher with no currency and multi-currency turned off falls back to the
            // native currency at rate 1. Otherwise the currency stays as given.
            if (CurrentDTO.Currency == null && SCMOption.HasMultiCurrency() == false)
            {
                CurrentDTO.Currency = SCMAA.GetNative();
                CurrentDTO.Idcurrency = CurrentDTO.Currency.ID;
                CurrentDTO.ExchangeRate = decimal.One;
            }
        }

        protected void SetSettlementsInfo()
        {
            int ex = 1;
            if (CurrentDTO.SaleDeliverySettlements != null && CurrentDTO.SaleDeliverySettlements.Count > 0)
            {
                // The settlement total in original currency is the sum of the OrigAmount values of
                // all settlement lines.
                CurrentDTO.OrigSettleAmount = CurrentDTO.SaleDeliverySettlements.Sum(a => a.OrigAmount);
            }
            CurrentDTO.DiscountRate = ex;
            if (CurrentDTO.BusinessType != null)
                SAUaUtil.SetCostPriceAmount(CurrentDTO, !SCMOption.HasSAProcessMerge());
            if (CurrentDTO.SaleDeliverySettlements != null && CurrentDTO.Currency != null)
            foreach (var p in CurrentDTO.SaleDeliverySettlements)
            {
                // A line that already has a non-zero local amount is kept. Only null or zero
                // amounts are computed.
                if (p.Amount.HasValue && p.Amount != decimal.Zero)
                    continue;
                // Code "00" multiplies by the exchange rate and any other code divides. For
                // example, OrigAmount 100 at rate 6.5 gives 650 or about 15.38 before formatting.
                // A zero rate under division leaves the amount unset instead of failing.
                if (CurrentDTO.Currency.CalDirection.Code == "00")
                {
                    p.Amount = SCMFormat.FormatAmount(p.OrigAmount * CurrentDTO.ExchangeRate);
                }
                else if (CurrentDTO.ExchangeRate != decimal.Zero)
                {
                    p.Amount = SCMFormat.FormatAmount(p.OrigAmount / CurrentDTO.ExchangeRate);
                }
            }
        }

        protected override void SetDetailValues(SaDetailDTO detail)
        {
            int respPrecision = 1;
            ((SaleDeliveryDetailDTO)detail).SaleDelivery = CurrentDTO.CloneHead() as SaleDeliveryDTO;
            // A detail without an original price starts with a discount rate of 1.
            if (detail.OrigPrice == null)
                detail.DiscountRate = respPrecision;
            base.SetDetailValues(detail);
            if (VoucherTypeCode == "SYS0921")
                detail.CostPriceGetType = EnumUtil.EnumService.getEnumValue("CostPriceGetType", "04");
            if (detail.Inventory.IsLaborCost)
                detail.SetFieldValue("RefundDifferenceFlag", RefundDifferenceFlag.Normal.Id);
            // For lines with a negative quantity, a missing expiry date is derived from the
            // production date first. This lets the next check see the new expiry date.
            if (detail.Quantity < decimal.Zero && detail.ProductionDate != DateTime.MinValue && detail.ExpiryDate == DateTime.MinValue)
            {
                detail.ExpiryDate = SCMDate.SetExpiryDateByProductionDate(detail.Inventory, detail.ProductionDate, detail.ExpiryDate);
            }
            // Negative-quantity lines with an expiry date get their production date derived back,
            // but only when the inventory has Expired set.
            if (detail.Quantity < decimal.Zero && detail.ExpiryDate != DateTime.MinValue && detail.Inventory.Expired != null)
            {
                detail.ProductionDate = SCMDate.SetProductionDateByExpiryDate(detail.Inventory, detail.ExpiryDate, detail.ProductionDate);
            }
        }
    }
}
