/*
 * Static helpers for sales vouchers, all working on the DTOs passed in and changing them in place,
 * with no shared state between calls. They recompute a line's price, amount, tax and discount
 * fields through AlgorithmHelper. They spread a voucher-level promotion or discount amount over
 * delivery lines, copy a voucher discount rate onto lines, and pick a default tax rate from the
 * inventory and then from the customer. The remaining methods are save-time checks: lowest sale
 * price, credit, delivery date, revenue subcategory and promotion gifts. Several steps expect the
 * caller to have filled fields such as IsPresent, VoucherDate, Quantity and currency.
 */
using System;
using System.Linq;
using System.Collections;
using System.Data;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.UA.SA;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Base.Algorithm;
using Ufida.T.SCM.Base.Algorithm.Adapter;

namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    /// <summary>
    /// 销售订单业务处理类
    /// </summary>
    public class BusinessLogicForSale
    {
        /// <summary>
        /// 【主动】进行数量和金额之间联动计算的公共方法，实现数量计算金额、金额计算数量、原币税额计算不含税原币金额、原币无税金额计算原币税额
        ///         原币折扣金额计算原币折扣、原币价税合计计算价税合计
        ///         原币折扣额(没有实现)以及其他只有发票和应收单上有的字段
        /// </summary>
        /// <param name="voucherDTO">单据DTO</param>
        /// <param name="detail">当前行</param>
        /// <param name="voucherTypeCode">单据类型</param>
        /// <param name="isPriceWithTax">是否是含税价</param>
        public static void CalculateQuantityAndAmount(DTO voucherDTO, DTO detail, string voucherTypeCode, bool isPriceWithTax)
        {
            // Gift lines get every price, amount, tax and discount field set to zero, and no
            // algorithm runs for them. bool.Parse on ToString throws if IsPresent is null or does
            // not print as True/False.
            if (bool.Parse(detail.GetFieldValue("IsPresent").ToString()))
            {
                detail.SetFieldValue("OrigDiscountPrice", 0);
                detail.SetFieldValue("OrigDiscountAmount", 0);
                detail.SetFieldValue("OrigTaxAmount", 0);
                detail.SetFieldValue("OrigTaxPrice", 0);
                detail.SetFieldValue("DiscountPrice", 0);
                detail.SetFieldValue("DiscountAmount", 0);
                detail.SetFieldValue("TaxAmount", 0);
                detail.SetFieldValue("TaxPrice", 0);

                detail.SetFieldValue("Discount", 0);
                detail.SetFieldValue("Tax", 0);

                detail.SetFieldValue("OrigDiscount", 0);
                detail.SetFieldValue("OrigTax", 0);

                detail.SetFieldValue("OrigPrice", 0);


            }
            else
            {
                // The helper is set up from the voucher: the currency's calculation direction, the
                // exchange rate (null unless it is a decimal) and the voucher type as module. The
                // invoice type code is used, or an empty string when no invoice type is set.
                // IsInvoice is fixed to false here.
                AlgorithmHelper<DTO> algorithmHelper = new AlgorithmHelper<DTO>(new ScmDataParam
                {
                    CalDirection = ((CurrencyDTO)voucherDTO.GetFieldValue("currency")).CalDirection.Code,
                    IsInvoice = false,
                    isPriceInTax = isPriceWithTax,
                    ExchangeRate = voucherDTO.GetFieldValue("exchangeRate") as decimal?,
                    Module = voucherTypeCode,
                  InvoiceType= voucherDTO.GetFieldValue("invoiceType")==null?"":((EnumItem)voucherDTO.GetFieldValue("invoiceType")).Code
                });
                // The line is wrapped in an SAAdapter and attached, so the change calls below read
                // and write this line.
                DetailAdapter<DTO> detailAdapter = new SAAdapter<DTO>(detail);
                algorithmHelper.SetVoucherDetail(detailAdapter);
                // The first non-null field in the order checked becomes the driving value.
                // Receipts look at tax-exclusive fields first. For example, if both
                // OrigDiscountAmount and OrigTaxAmount are set, a receipt recomputes from
                // OrigDiscountAmount, while the other branch recomputes from OrigTaxAmount.
                if (algorithmHelper.IsReceipt)
                {
                    if(detail.GetFieldValue("OrigDiscountAmount")!= null)
                    {
                        algorithmHelper.AmountChange();
                    }
                    else if(detail.GetFieldValue("OrigDiscountPrice") != null)
                    {
                        algorithmHelper.DiscountPriceChange();
                    }
                    else if (detail.GetFieldValue("OrigTaxAmount") != null)
                    {
                        // On a receipt, a tax-inclusive amount given alone is copied into the
                        // tax-exclusive amount, so the amount is recomputed as if both were the
                        // same value.
                        detail.SetFieldValue("OrigDiscountAmount", detail.GetFieldValue("OrigTaxAmount"));
                        algorithmHelper.AmountChange();
                    }
                    else if (detail.GetFieldValue("OrigTaxPrice") != null)
                    {
                        // Same copy for a tax-inclusive price given alone: it becomes the
                        // tax-exclusive price before the price-driven recalculation.
                        detail.SetFieldValue("OrigDiscountPrice", detail.GetFieldValue("OrigTaxPrice"));
                        algorithmHelper.DiscountPriceChange();
                    }
                    else
                    {
                        // With no amount or price given, the price strategy fills the price. The
                        // `as` cast yields null when the line is not a SaDetailDTO.
                        var priceAmountUtil = new PriceAmountUtil();
                        priceAmountUtil.CarryPriceStrategy(detail as SaDetailDTO);
                    }
                }
                else
                {
                    // On non-receipts the order is: tax-inclusive amount, tax-exclusive amount,
                    // tax-inclusive price, tax-exclusive price.
                    if (detail.GetFieldValue("OrigTaxAmount") != null)
                    {
                        algorithmHelper.AmountTaxChange();
                    }
                    else if(detail.GetFieldValue("OrigDiscountAmount")!= null)
                    {
                        algorithmHelper.AmountChange();
                    }
                    else if(detail.GetFieldValue("OrigTaxPrice") != null)
                    {
                        
                            algorithmHelper.DiscountTaxPriceChange();
                    }
                    else if (detail.GetFieldValue("OrigDiscountPrice") != null)
                    {
                        algorithmHelper.DiscountPriceChange();
                    }
                    else
                    {
                        var priceAmountUtil = new PriceAmountUtil();
                        priceAmountUtil.CarryPriceStrategy(detail as SaDetailDTO);
                    }
                }
            }
        }

        /// <summary>
        /// 分摊整单优惠金额&整单折扣金额,根据整单优惠金额&整单折扣金额计算表体优惠和折扣金额
        /// </summary>
        /// <param name="voucherDTO"></param>
        /// <param name="voucherTypeCode"></param>
        /// <param name="detailName"></param>
        public static void SetPromotionAmountAndDiscountAmount(
            SaleDeliveryDTO voucherDTO,
            string voucherTypeCode,
            string detailName)
        {
            // A rate of 1 means no voucher-level discount.
            int iDenominator = 1;   //不打折时的整单折扣比例
            //待分摊费用为0的情况不做任何处理
            if (!voucherDTO.DynamicPropertyKeys.Contains("PromotionAmount") && !voucherDTO.DynamicPropertyKeys.Contains("DiscountAmount") && !voucherDTO.DynamicPropertyKeys.Contains("DiscountRate"))
            {
                return;
            }
            decimal? totalAmount = 0.0M;
            decimal? accountAmount = 0.0M;
            int moreindex = 0;
            decimal? quantity;

            decimal? voucherDiffAverageAmount;
            decimal? promotionAmount = 0.0M;
            decimal? discountAmount = 0.0M;
            // A null voucher discount rate is treated as 1.
            decimal? discountRate = voucherDTO.DiscountRate ?? decimal.One;
            BusiTypeDTO busitype = (BusiTypeDTO)voucherDTO.BusinessType;
            bool isReceipt = voucherDTO.InvoiceType == SaleDeliveryInvoiceType.Receipt;
            bool isInTax = PriceAmountUtil.IsInTax(voucherDTO);
            //获取优惠金额

            for (int i = 0; i < voucherDTO.DynamicPropertyKeys.Count; i++)
            {
                // Keys and values are parallel lists read at the same index. A null value counts
                // as zero, and Convert.ToDecimal throws on a non-numeric value.
                if (voucherDTO.DynamicPropertyKeys[i].ToString() == "PromotionAmount")
                {
                    promotionAmount = Convert.ToDecimal(voucherDTO.DynamicPropertyValues[i] == null ? 0 : voucherDTO.DynamicPropertyValues[i]);
                    
                    continue;
                }
              
                if (voucherDTO.DynamicPropertyKeys[i].ToString() == "DiscountAmount")
                {
                    discountAmount = Convert.ToDecimal(voucherDTO.DynamicPropertyValues[i] == null ? 0 : voucherDTO.DynamicPropertyValues[i]);
                  
                    continue;
                }
            }
            // When only a rate is given (not 1, with both amounts zero), the rate is pushed onto
            // each line and the line totals below are skipped. In that case accountAmount,
            // totalAmount and moreindex all stay 0.
            if(discountRate != iDenominator && promotionAmount == 0 && discountAmount == 0)
            {
                SetDetailDiscountRate(voucherDTO, voucherTypeCode, detailName, discountRate);
            }
            else
            {
                for (int i = 0; i < voucherDTO.SaleDeliveryDetails.Count; i++)
                {
                    quantity = voucherDTO.SaleDeliveryDetails[i].Quantity;
                    // Only lines with business type "15" and a positive quantity, or type "16" and
                    // a negative quantity, take part. Gift lines are left out as well.
                    if ((busitype != null && busitype.Code == "15" && quantity > 0)
                        || (busitype != null && busitype.Code == "16" && quantity < 0))
                    {
                        if (!voucherDTO.SaleDeliveryDetails[i].IsPresent)
                        {
                            voucherDiffAverageAmount = 0.0M;
                            if (isReceipt)
                            {
                                // The share base is OrigDiscountAmount on receipts and
                                // OrigTaxAmount otherwise. totalAmount also adds the line's
                                // existing OrigDiscount, while accountAmount does not.
                                voucherDiffAverageAmount = voucherDTO.SaleDeliveryDetails[i].OrigDiscountAmount ?? 0.0M;
                            }
                            else
                            {
                                voucherDiffAverageAmount = voucherDTO.SaleDeliveryDetails[i].OrigTaxAmount ?? 0.0M;
                            }
                            decimal? originDiscount = voucherDTO.SaleDeliveryDetails[i].OrigDiscount ?? 0.0M;
                            // 明细折扣总额累加
                            totalAmount = totalAmount + voucherDiffAverageAmount + originDiscount;
                            // 优惠/折扣总额累加
                            accountAmount = accountAmount + voucherDiffAverageAmount;
                        }
                    }
                    // moreindex ends as the last index of SaleDeliveryDetails, whether or not that
                    // line took part. It stays 0 when the list is empty.
                    moreindex = i;
                }
            }
            // 错误信息
            if (promotionAmount > accountAmount 
                || (promotionAmount == 0 && discountAmount > accountAmount))
            {
                BusinessException be = new BusinessException();
                if (voucherDTO.InvoiceType == SaleDeliveryInvoiceType.Receipt)
                {
                    be.Data.Add("message", "折扣金额大于金额，未进行分摊！");
                }
                else
                {
                    be.Data.Add("message", "折扣金额大于含税金额，未进行分摊！");
                }
                throw be;
            }
            decimal? voucherDiffAmount = decimal.Zero, SummaryAmount = decimal.Zero, sumAmountChange = decimal.Zero;
            // 优惠金额不为0时按优惠金额分摊，否则按折扣金额分摊，剩余金额计入最后一行
            for (int i = 0; i <= moreindex; i++)
            {
                if (!voucherDTO.SaleDeliveryDetails[i].IsPresent)
                {
                    decimal? saleQuantity = voucherDTO.SaleDeliveryDetails[i].Quantity;
                    if ((busitype != null && busitype.Code == "15" && saleQuantity > 0)
                        || (busitype != null && busitype.Code == "16" && saleQuantity < 0))
                    {
                        decimal? originDiscount = voucherDTO.SaleDeliveryDetails[i].OrigDiscount ?? 0.0M;
                        // A fresh helper is built for each line with the SaleDelivery voucher
                        // type, whatever voucherTypeCode was passed.
                        AlgorithmHelper<DTO> algorithmHelper = SCMValidate.GetAlgorithmHelper(voucherDTO, VoucherType.SaleDelivery.Code, isInTax);
                        DetailAdapter<DTO> detailAdapter = AdapterFactory<DTO>.GetAdapter(voucherDTO.SaleDeliveryDetails[i]);
                        
                        if (promotionAmount != 0)
                        {
                            voucherDiffAmount = promotionAmount;
                        }
                        else if (discountAmount != 0)
                        {
                            voucherDiffAmount = discountAmount;
                        }
                        if (promotionAmount != 0 || discountAmount != 0)
                        {
                            if (voucherDTO.InvoiceType == SaleDeliveryInvoiceType.Receipt)
                            {
                                SummaryAmount = (originDiscount + (voucherDTO.SaleDeliveryDetails[i].OrigDiscountAmount ?? 0.0M)) * voucherDiffAmount / totalAmount;
                            }
                            else
                            {
                                SummaryAmount = (originDiscount + (voucherDTO.SaleDeliveryDetails[i].OrigTaxAmount ?? 0.0M)) * voucherDiffAmount / totalAmount;
                            }
                        }
                        // Math.Round on a decimal with two digits uses banker's rounding, so 2.345
                        // becomes 2.34 and 2.355 becomes 2.36.
                        SummaryAmount = Math.Round(SummaryAmount.Value, 2);
                        if (i < moreindex)
                        {
                            // Earlier lines add their rounded share to OrigDiscount, and the share
                            // is accumulated so the last line can take the remainder.
                            voucherDTO.SaleDeliveryDetails[i].OrigDiscount = originDiscount + SummaryAmount;
                            // 用来累计已分摊优惠金额
                            sumAmountChange = sumAmountChange + SummaryAmount;
                        }
                        else //把最后的剩余优惠金额给最后一行的优惠金额
                        {
                            // The last index takes the whole amount minus what was already spread,
                            // and its own computed share is not used.
                            voucherDTO.SaleDeliveryDetails[i].OrigDiscount = originDiscount + voucherDiffAmount - sumAmountChange;
                        }
                        // DiscountChange runs after OrigDiscount is set, so the line's dependent
                        // amounts are recomputed from the new discount.
                        algorithmHelper.SetVoucherDetail(detailAdapter);
                        algorithmHelper.DiscountChange();
                    }
                }
            }
        }

        /// <summary>
        /// 设置明细折扣比例
        /// </summary>
        /// <param name="voucherDTO"></param>
        /// <param name="voucherType"></param>
        /// <param name="detailName"></param>
        /// <param name="discountRate"></param>
        public static void SetDetailDiscountRate(DTO voucherDTO, string voucherType, string detailName, decimal? discountRate)
        {
            // detailName names a collection field on the voucher. The value is cast to IList, so
            // the loop throws if that field is null or not a list.
            bool isInTax = PriceAmountUtil.IsInTax(voucherDTO as SADTO);
            var detailCollections = voucherDTO.GetFieldValue(detailName) as IList;
            foreach (DTO saleOrderDetailDTO in detailCollections.Cast<DTO>())
            {
                // Each non-gift line receives the same rate, and DiscountRateChange recomputes its
                // prices and amounts from it.
                if (!bool.Parse(saleOrderDetailDTO.GetFieldValue("IsPresent").ToString()))
                {
                    saleOrderDetailDTO.SetFieldValue("DiscountRate", discountRate);
                    AlgorithmHelper<DTO> algorithmHelper = SCMValidate.GetAlgorithmHelper(voucherDTO, voucherType, isInTax);
                    DetailAdapter<DTO> detailAdapter = AdapterFactory<DTO>.GetAdapter(saleOrderDetailDTO);
                    algorithmHelper.SetVoucherDetail(detailAdapter);
                    algorithmHelper.DiscountRateChange();
                }
            }
        }

        /// <summary>
        /// 销售保存最低售价控制
        /// </summary>
        /// <param name="voucherDTO"></param>
        /// <param name="voucherTypeCode"></param>
        public static void LowestSalePriceControl(DTO voucherDTO, string voucherTypeCode)
        {
            // The check runs here only when the voucher type needs no audit or the lowest-price
            // option is set to "SAVE". Otherwise this method does nothing.
            var saleOptionApp = ServiceFactory.getService<ISaleOptionService>();
            var needAudit = saleOptionApp.NeedAudit(voucherTypeCode);
            if (!needAudit || SCMOption.LSPriceControlOccasion == "SAVE")
            {
               IsLowestSalePriceControlPass(voucherDTO);
            }
        }

        /// <summary>
        /// Throws SA11011 when SaleControlBP reports the lowest-price check as not passed. The
        /// detail table returned through out is not used.
        /// </summary>
        public static void IsLowestSalePriceControlPass(DTO voucherDTO)
        {
            SaleControlBP bp = new SaleControlBP();
            DataTable dt = null;
            var lclResult = bp.LowestPriceControl(voucherDTO as SADTO, out dt);
            if (!lclResult.IsPassed)
            {
                throw new BusinessException("SA11011");
            }
        }

        /// <summary>
        /// 销售保存信用控制
        /// </summary>
        /// <param name="voucherDTO"></param>
        /// <param name="voucherTypeCode"></param>
        public static void CreditControl(DTO voucherDTO, string voucherTypeCode)
        {
            // The same gating as the price check, driven by the credit option: when it applies,
            // the non-interactive credit check runs with the Add operation code.
            var creditService = ServiceFactory.getService<ISaleControlService>();
            var aoption = ServiceFactory.getService<ISaleOptionService>();
            var needAudit = aoption.NeedAudit(voucherTypeCode);
            var isSave = SCMCredit.CreditControlOccasion == "SAVE";
            if (!needAudit || isSave)
            {
                creditService.CreditControlNoInteractive(voucherDTO, OperationType.Add.Code);
            }
        }

        /// <summary>
        /// 校验明细交货日期不能早于单据日期
        /// </summary>
        /// <param name="voucherDTO"></param>
        /// <param name="detail"></param>
        public static void ValidateDeliveryDate(DTO voucherDTO, DTO detail)
        {
            // VoucherDate is unboxed directly, so it must be a non-null DateTime. A null or
            // MinValue delivery date skips the check.
            DateTime voucherDate = (DateTime)voucherDTO.GetFieldValue("VoucherDate");
            DateTime? deliverDate = detail.GetFieldValue("DeliveryDate") as DateTime?;
            if (deliverDate.HasValue && !deliverDate.Equals(DateTime.MinValue))
            {
                // Only a date strictly earlier throws, so a same-day date passes. Times are
                // compared too, not just the calendar day.
                if (DateTime.Compare((DateTime)deliverDate, voucherDate) < 0)
                {
                    throw new BusinessException("SA_Ext_022"); //交货日期不能早于单据日期
                }
            }
        }

        /// <summary>
        /// 设置明细折扣比例
        /// </summary>
        /// <param name="voucherDTO"></param>
        /// <param name="detail"></param>
        public static void SetDetailDiscountRate(DTO voucherDTO, DTO detail)
        {
            // A rate already on the line is kept. Otherwise the line takes the voucher rate, or 1
            // when the voucher has none.
            if (detail.GetFieldValue("DiscountRate") == null)
            {
                if (voucherDTO.GetFieldValue("DiscountRate") != null)
                {
                    detail.SetFieldValue("DiscountRate", voucherDTO.GetFieldValue("DiscountRate"));
                }
                else
                {
                    detail.SetFieldValue("DiscountRate", 1);
                }

            }
        }

        /// <summary>
        ///  销售单据设置明细税率
        /// </summary>
        /// <param name="voucherDTO"></param>
        /// <param name="detail"></param>
        /// <param name="isReceipt"></param>
        public static void SetDetailTaxRate(SADTO voucherDTO, SaDetailDTO detail,bool isReceipt)
        {
            // Runs only when the line has no tax rate yet. The inventory's rate is tried first,
            // then the customer's. Inventory and customer loaded by id are stored on the DTOs, so
            // later calls reuse them.
            var skInvService = ServiceFactory.getService<IInventoryService>();
            var skPartnerService = ServiceFactory.getService<IPartnerService>();
            if (!detail.TaxRate.HasValue)
            {
                detail.TaxRate = 0;
                EnumItem taxRate = null;
                if (detail.Inventory == null && detail.Idinventory != null)//存货
                {
                    detail.Inventory = skInvService.FindById(detail.Idinventory);
                }
                if (detail.Inventory != null)
                {
                    taxRate = detail.Inventory.TaxRate;
                    if (taxRate == null)
                    {
                        if (voucherDTO.Customer == null && voucherDTO.Idcustomer != null)//客户
                        {
                            voucherDTO.Customer = skPartnerService.FindById(voucherDTO.Idcustomer);
                        }
                        if (voucherDTO.Customer != null)
                        {
                            taxRate = voucherDTO.Customer.TaxRate;
                        }
                    }
                }
                else
                {
                    // In this branch taxRate is still null, so the customer lookup always runs.
                    if (taxRate == null)
                    {
                        if (voucherDTO.Customer == null && voucherDTO.Idcustomer != null)//客户
                        {
                            voucherDTO.Customer = skPartnerService.FindById(voucherDTO.Idcustomer);
                        }
                        if (voucherDTO.Customer != null)
                        {
                            taxRate = voucherDTO.Customer.TaxRate;
                        }
                    }
                }
                // The tax rate item's Name is parsed as a percentage, so "13" becomes 0.13.
                // Receipts always get 0. decimal.Parse throws on a non-numeric Name.
                detail.TaxRate = (taxRate != null && !isReceipt) ? (decimal.Parse(taxRate.Name) / 100) : 0;
            }
        }

        /// <summary>
        /// 使用独立计价的存货，收单必须输入业务收入细类
        /// </summary>
        /// <param name="detail"></param>
        public static void ValidateIndividualPriceForReceiveVoucherCode(DTO detail)
        {
            // Only independently priced inventory keeps a revenue subcategory code. All other
            // lines have it cleared to null.
            bool IsIndividualPrice = Ufida.T.SCM.Base.SCMAA.IsIndividualPrice(detail.GetFieldValue("Inventory") as InventoryDTO);
            if (IsIndividualPrice)
            {
                // Quantity is unboxed as decimal, so a null or non-decimal quantity throws. Return
                // lines get an empty string. When HasSAProcessMerge returns true, a non-blank code
                // is required; otherwise the code is cleared to null.
                bool MergeReceiveVoucher = !SCMOption.HasSAProcessMerge();
                object ReceiveCode = detail.GetFieldValue("ReceiveVoucherCode");
                if ((decimal)detail.GetFieldValue("Quantity") < 0)
                {
                    //退货存货将业务收入细类置为空
                    detail.SetFieldValue("ReceiveVoucherCode", string.Empty);
                }
                else if (!MergeReceiveVoucher)
                {
                    if (ReceiveCode == null || string.IsNullOrWhiteSpace(ReceiveCode.ToString()))
                    {
                        throw new BusinessException("SA_Ext_019"); //{产品}如设定为独立计价，且选项[销售结算合并收单]不合并时，产品界面}必须输入{业务收入细类}
                    }
                }
                else
                {
                    detail.SetFieldValue("ReceiveVoucherCode", null);
                }
            }
            else
            {
                detail.SetFieldValue("ReceiveVoucherCode", null);
            }
        }

        /// <summary>
        /// 校验为促销赠品不允许修改
        /// </summary>
        /// <param name="detail"></param>
        public static void ValidateDetailPromotionPresentForUpdate(DTO detail)
        {
            // Field names a promotion gift may still change, along with anything starting with
            // freeitem, pubuserdef or priuserdef. The comparison is case-sensitive against these
            // lowercase names.
            string[] FREEITEMS = new string[] { 
                "origprice",
                "deliverydate",
                "warehouse",
                "project",
                "detailmemo"
            };

            // Only changed DTOs flagged as promotion presents are checked. The first changed field
            // outside the allowed set throws, with the field's name in the message.
            if (detail.Status == DTOStatus.Changed)
            {
                object value = detail.GetFieldValue("IsPromotionPresent");
                if (value != null && Boolean.Parse(value.ToString()))
                {
                    foreach (var pro in detail.ChangedProperty)
                    {
                        if (!pro.ToString().StartsWith("freeitem") && !pro.ToString().StartsWith("pubuserdef")
                            && !pro.ToString().StartsWith("priuserdef")
                            && !FREEITEMS.Contains(pro.ToString()))
                        {
                            throw new BusinessException(String.Format("促销赠品不允许修改字段{0}", pro.ToString()));
                        }
                    }
                }
            }
        }
    }    
}
