/*
 * Copies the price and amount fields of a manufacturing report detail line from a source DTO to a
 * target DTO, then recalculates the target through the algorithm adapter. Which path runs depends
 * on whether the source's OrigTaxPrice is zero, null or some other value. For any other value, all
 * price fields are copied, and the dynamic field PriceAmountChangeName names the field whose
 * recalculation runs. For null, a price strategy may be looked up and applied instead.
 */
using System;
using System.Collections.Generic;

using Ufida.T.SCM.BusinessApplication.Processor;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.AA.DTO.PriceStrategy;
using Ufida.T.Process.Base.Service;
using Ufida.T.Process.Base.Algorithm;
using Ufida.T.AA.DTO;

namespace Ufida.T.MP.BP
{
    public class SetPriceAndAmountProcessor : BaseProcessor
    {
        public SetPriceAndAmountProcessor(Dictionary<string, object> paramsDic) : base(paramsDic)
        { }

        public override void Execute()
        {
            RealExecute();
        }

        private void RealExecute()
        {
            ManufactureReportDetailDTO detailBill = paramsDic["source"] as ManufactureReportDetailDTO;
            ManufactureReportDetailDTO newDetailBill = paramsDic["target"] as ManufactureReportDetailDTO;
            GetServiceAdapter adapter = new GetServiceAdapter();
            MpAlgorithmApapter algorithm = new MpAlgorithmApapter();

            //新价格字段名
            object priceName = detailBill.GetDynamicFieldValue("PriceAmountChangeName");

            #region 设置价格和金额相关
            // Tax flag, strategy, OrigPrice and DiscountRate are copied first, so every branch
            // below starts from these values.
            newDetailBill.TaxFlag = detailBill.TaxFlag;
            newDetailBill.PriceStrategyTypeId = detailBill.PriceStrategyTypeId;
            newDetailBill.PriceStrategyTypeName = detailBill.PriceStrategyTypeName;
            newDetailBill.OrigPrice = detailBill.OrigPrice;
            newDetailBill.DiscountRate = detailBill.DiscountRate;
            // The zero check comes before the null check, and a nullable compared with 0 is false
            // when it is null, so only a real 0 enters here. This branch recalculates from the
            // discounted tax price and returns early, so IsModifiedPrice and the strategy fields
            // are not reset.
            if (detailBill.OrigTaxPrice == 0)
            {
                newDetailBill.OrigTaxPrice = 0;
                algorithm.DiscountTaxPriceChange(newDetailBill);
                return;
            }
            else if (detailBill.OrigTaxPrice == null)
            {

                // The strategy lookup runs only when the dynamic field isnotcalorigtaxamount reads
                // "false". Any other value leaves the copied fields as they are.
                if (detailBill.GetDynamicFieldValue("isnotcalorigtaxamount").ToString() == "false")
                {
                    // The price strategy is fetched for the head and detail views built from the
                    // target row and, when one is found, applied to them.
                    PriceTraceDTO priceStrategy = adapter.OMCommService.GetPriceStrategy(algorithm.GetHeadDto(newDetailBill), algorithm.GetDetailDto(newDetailBill));
                    if (priceStrategy != null)
                    {
                        adapter.IOMPriceStrategy.SetPriceStrategy(algorithm.GetHeadDto(newDetailBill), algorithm.GetDetailDto(newDetailBill), priceStrategy);
                    }
                    else
                    {
                        // When no strategy is found, the strategy fields are cleared and every
                        // price and amount field is set to null.
                        newDetailBill.PriceStrategyTypeId = null;
                        newDetailBill.PriceStrategyTypeName = string.Empty;
                        SetPriceZero(newDetailBill);
                    }
                }
            }
            else
            {
                SetPriceFromSourceDetailDTO(newDetailBill, detailBill);
                // With no changed-field name, the copied prices stand and only the quantity-driven
                // recalculation runs, returning before IsModifiedPrice is set.
                if (priceName == null)
                {
                    SetPriceFromSourceDetailDTO(newDetailBill, detailBill);
                    algorithm.QuantityChange(newDetailBill);
                    return;
                }
                // The name is matched in lower case, so "OrigTaxAmount" selects the tax-amount
                // recalculation. Unknown names fall to default, which recalculates from the tax
                // price just like "origtaxprice".
                switch (priceName.ToString().ToLower())
                {
                    case "origtaxamount":
                        {
                            newDetailBill.OrigTaxAmount = detailBill.OrigTaxAmount;
                            algorithm.AmountTaxChange(newDetailBill);
                            break;
                        }
                    case "origtaxprice":
                        {
                            newDetailBill.OrigTaxPrice = detailBill.OrigTaxPrice;
                            algorithm.DiscountTaxPriceChange(newDetailBill);
                            break;
                        }
                    case "processsubunitoutsourceorigprice":
                        {
                            newDetailBill.ProcessSubUnitOutSourceOrigPrice = detailBill.ProcessSubUnitOutSourceOrigPrice;
                            algorithm.ProcessSubUnitOutSourceOrigPriceChange(newDetailBill);
                            break;
                        }
                    case "processsubunitoutsourceorigtaxprice":
                        {
                            newDetailBill.ProcessSubUnitOutSourceOrigTaxPrice = detailBill.ProcessSubUnitOutSourceOrigTaxPrice;
                            algorithm.ProcessSubUnitOutSourceOrigTaxPriceChange(newDetailBill);
                            break;
                        }
                    default:
                        {
                            newDetailBill.OrigTaxPrice = detailBill.OrigTaxPrice;
                            algorithm.DiscountTaxPriceChange(newDetailBill);
                            break;
                        }
                }
                // After a named recalculation, the row is flagged as having a modified price and
                // its strategy is cleared, so no strategy stays attached to these prices.
                newDetailBill.IsModifiedPrice = true;
                newDetailBill.PriceStrategyTypeId = null;
                newDetailBill.PriceStrategyTypeName = string.Empty;
            }
            #endregion
        }

        /// <summary>
        /// Sets every price, amount, tax and discount field to null rather than 0 and resets
        /// IsModifiedPrice; it is called only when no price strategy is found.
        /// </summary>
        private void SetPriceZero(ManufactureReportDetailDTO detail)
        {
            // 原币含税单价，原币折扣额，折扣率，原币折扣金额，原币税额，本位币含税单价，本位币折扣额，本位币折扣率,本位币折扣金额，本位币税额
            detail.OrigTaxPrice = null;
            detail.OrigTaxAmount = null;
            detail.OrigDiscountPrice = null;
            detail.OrigDiscountAmount = null;
            detail.OrigTax = null;
            detail.TaxPrice = null;
            detail.TaxAmount = null;
            detail.DiscountPrice = null;
            detail.DiscountAmount = null;
            detail.Tax = null;

            // 原币折扣额
            detail.OrigDiscount = null;

            // 折扣率
            detail.Discount = null;

            // 原币无税单价
            detail.OrigPrice = null;

            // 本位币无税单价
            detail.Price = null;
            detail.IsModifiedPrice = false;
        }

        /// <summary>
        /// 设置单价、金额
        /// </summary>
        private void SetPriceFromSourceDetailDTO(ManufactureReportDetailDTO targetDTO, ManufactureReportDetailDTO sourceDTO)
        {
            if (sourceDTO == null)
            {
                return;
            }
            // Copies the same fourteen fields that SetPriceZero clears. IsModifiedPrice is reset
            // so the copy counts as unmodified until the caller flags it.
            targetDTO.OrigTaxPrice = sourceDTO.OrigTaxPrice;
            targetDTO.OrigTaxAmount = sourceDTO.OrigTaxAmount;
            targetDTO.OrigDiscountPrice = sourceDTO.OrigDiscountPrice;
            targetDTO.OrigDiscountAmount = sourceDTO.OrigDiscountAmount;
            targetDTO.OrigTax = sourceDTO.OrigTax;
            targetDTO.TaxPrice = sourceDTO.TaxPrice;
            targetDTO.TaxAmount = sourceDTO.TaxAmount;
            targetDTO.DiscountPrice = sourceDTO.DiscountPrice;
            targetDTO.DiscountAmount = sourceDTO.DiscountAmount;
            targetDTO.Tax = sourceDTO.Tax;
            targetDTO.OrigDiscount = sourceDTO.OrigDiscount;
            targetDTO.Discount = sourceDTO.Discount;
            targetDTO.OrigPrice = sourceDTO.OrigPrice;
            targetDTO.Price = sourceDTO.Price;
            targetDTO.IsModifiedPrice = false;
        }
    }
}
