/*
 * Fills in derived values on a sale invoice before it is checked, by overriding the SAProcess
 * hooks for head values, quantity and price, tax rate, currency and detail rows. Header work sets
 * the receiving maturity, settlement amounts and a not-settled state. Detail work attaches a clone
 * of the header to each row so the base calculations can see header data, then adjusts discount,
 * refund flag and dates. A tax rate, settlement amount or maturity date that is already present is
 * kept rather than recalculated.
 */
using System;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Domains.BP.SA;
using Ufida.T.SCM.Base;
using Ufida.T.SA.DTO.Utils;
using Ufida.T.AA.DTO;
using Ufida.T.PR.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.PR.Interface;

namespace Ufida.T.SA.BP
{
    public class SaleInvoiceProcess : SAProcess
    {
        public SaleInvoiceProcess(SADTO dto, string voucherTypeCode) : base(dto, voucherTypeCode) { }

        private SaleInvoiceDTO CurrentDTO
        {
            get { return Dto as SaleInvoiceDTO; }
        }

        protected override void SetOtherHeadValues()
        {
            base.SetOtherHeadValues();
        
            if (CurrentDTO.SettleCustomer != null)
            {
                // Maturity is computed only for monthly and term receive types that have a
                // settlement customer, and only while the date is still DateTime.MinValue.
                if (CurrentDTO.ReciveType.Code == SaleReciveType.Monthly.Code || CurrentDTO.ReciveType.Code == SaleReciveType.Term.Code)
                {
                    if (CurrentDTO.RecivingMaturity == DateTime.MinValue)
                    {
                        CurrentDTO.RecivingMaturity = SaleOption.GetRecivingMaturity(CurrentDTO);
                    }
                }
            }
            SetSettlementsInfo();
            CurrentDTO.IsCancel = VoucherSettleState.NoSettle;
        }
        protected override void SetQuantityPrice()
        {
            // The shared algorithm receives selectors for the invoice's detail list and for each
            // row's sale unit.
            new SCMQuantityPriceAlgorithm(Dto, this.VoucherTypeCode,
                (a) => ((SaleInvoiceDTO)a).SaleInvoiceDetails,
                (a) => a.UnitBySale).Algorithm();
        }
        protected override void SetTaxRate(SaDetailDTO detail)
        {
            var inventory = detail.Inventory;
            PartnerDTO partner = CurrentDTO.Customer;//客户
            EnumItem invoiceType = CurrentDTO.InvoiceType;//发票类型
            //税率只有在制单时才设置，
            if (inventory != null)
            {
                // A rate is only derived when the row has none, and the inventory's rate takes
                // precedence over the customer's. The Name is parsed as a percentage, so "13"
                // becomes 0.13; if neither has a rate or parsing fails, the row gets 0.
                if (detail.TaxRate == null)
                {
                    decimal taxRate = 0;
                    if (inventory.TaxRate != null)
                    {
                        Decimal.TryParse(inventory.TaxRate.Name, out taxRate);
                    }
                    else if (partner.TaxRate != null)
                    {
                        Decimal.TryParse(partner.TaxRate.Name, out taxRate);
                    }
                    detail.TaxRate = taxRate / 100;
                }
            }
        }
        protected override void SetCurrency()
        {
            //本单不是多币种，除了本位币币种基。所有都自动赋值为本位币
            if ((CurrentDTO.Currency == null)
                && !SCMOption.HasMultiCurrency())
            {
                CurrentDTO.Currency = SCMAA.GetNative();
                CurrentDTO.Idcurrency = CurrentDTO.Currency.ID;
                CurrentDTO.ExchangeRate = 1;
            }
        }

        protected void SetSettlementsInfo()
        {
            // The header discount rate is always reset to 1. OrigSettleAmount is only set when
            // settlement lines exist; with none, it keeps its earlier value.
            int discountRate = 1;
            if (CurrentDTO.SaleInvoiceSettlements != null && CurrentDTO.SaleInvoiceSettlements.Count > 0)
            {
                CurrentDTO.OrigSettleAmount = CurrentDTO.SaleInvoiceSettlements.Sum(a => a.OrigAmount);
            }
            CurrentDTO.DiscountRate = discountRate;
            var businessType = CurrentDTO.BusinessType;
            // Without settlements or a currency, no local amounts are computed.
            if (CurrentDTO.SaleInvoiceSettlements == null || CurrentDTO.Currency == null)
            {
                return;
            }
            foreach (SaleInvoiceSettlementDTO dto in CurrentDTO.SaleInvoiceSettlements)
            {
                //结算金额已有值时不再重新计算
               if (dto.Amount != null && dto.Amount != 0)
               {
                    continue;
                }
                // Code "00" multiplies the original amount by the rate and any other code divides.
                // OrigAmount 100 at rate 6.5 gives 650, or about 15.38, before formatting; a zero
                // rate leaves the amount unset when dividing.
                if (CurrentDTO.Currency.CalDirection.Code == "00")
                {
                    dto.Amount = SCMFormat.FormatAmount(dto.OrigAmount * CurrentDTO.ExchangeRate);
                }
                else
                {
                    if (CurrentDTO.ExchangeRate != 0)
                    {
                        dto.Amount =SCMFormat.FormatAmount( dto.OrigAmount / CurrentDTO.ExchangeRate);
                    }
                }
            }
        }

        protected override void SetDetailValues(SaDetailDTO detail)
        {
            int discountRate = 1;
            ((SaleInvoiceDetailDTO)detail).SaleInvoice = CurrentDTO.CloneHead(); //为了道数量、明细折扣额等计算
            //价格为空时折扣率默认1
            if(detail.OrigPrice == null)
            {
                detail.DiscountRate = discountRate;
            }
            base.SetDetailValues(detail);
            // After the base has filled the row, labor-cost items are always flagged Normal rather
            // than refund-difference.
            if (detail.Inventory.IsLaborCost) 
            {
                detail.SetFieldValue("RefundDifferenceFlag", RefundDifferenceFlag.Normal.Id);
            }
            //如果数量是负的，需要还原失效日期
            if (detail.Quantity < 0)
            {
                // For negative quantities, a production date without an expiry date yields an
                // expiry date. An expiry date then recomputes the production date when the
                // inventory has Expired set.
                if (detail.ProductionDate != DateTime.MinValue && detail.ExpiryDate == DateTime.MinValue)
                {
                    detail.ExpiryDate = SCMDate.SetExpiryDateByProductionDate(detail.Inventory, detail.ProductionDate, detail.ExpiryDate);
                }
                if (detail.ExpiryDate != DateTime.MinValue)
                {
                    if (detail.Inventory.Expired != null)
                    {
                        detail.ProductionDate = SCMDate.SetProductionDateByExpiryDate(detail.Inventory, detail.ExpiryDate, detail.ProductionDate);
                    }
                }
                
            }
            
        }

    }
}
