/*
 * Fills in a sales delivery DTO and returns the same instance, with header defaults and per-line
 * units, quantities, prices, tax, warehouse and cost all set. GetInstanceSaleDelivery drives the
 * work. It applies header defaults through SetDefaultVlaue and puts back the caller's currency,
 * exchange rate and discount. It runs the settle-customer, member and promotion processors once
 * for the header. It then walks each detail line in a fixed order. Later steps read what earlier
 * ones wrote: SetUnit sets Unit2 and UnitExchangeRate, which the quantity steps need. Services
 * come from ServiceFactory.getService cast to the needed interface. The class keeps no state
 * between calls.
 */
namespace Ufida.T.SA.BP
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ufida.T.AA.DTO;
    using Ufida.T.AA.DTO.PriceStrategy;
    using Ufida.T.AA.Interface;
    using Ufida.T.AA.Interface.PriceStrategy;
    using Ufida.T.BAP.Base;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.EAP.Privilege.Interface;
    using Ufida.T.SA.BE;
    using Ufida.T.SA.DTO;
    using Ufida.T.SCM.Base;
    using Ufida.T.SCM.Base.Algorithm;
    using Ufida.T.SCM.Base.Util;
    using Ufida.T.SCM.DTO;
    using Ufida.T.UA.SA;
    using Ufida.T.SA.Interface;

    /// <summary>
    /// Has no fields; every method works only on the DTOs passed to it and on services fetched per
    /// call, so one instance can be reused across documents.
    /// </summary>
    public class CreateInstanceProcessor
    {
        #region 构建实例
        /// <summary>
        /// 构建实例
        /// </summary>
        /// <param name="dto">销售出库单DTO</param>
        /// <returns></returns>
        public SaleDeliveryDTO GetInstanceSaleDelivery(DTO dto)
        {

            // Multiplier used in the discount-price comparisons further down; at 1 it leaves those
            // comparisons unchanged.
            int iPrecisionInt = 1;
            BusinessUser user = BusinessContext.Current.UserInfo;
            // The 'as' cast returns the same object the caller passed, so every change below
            // mutates the caller's DTO. If dto is not a SaleDeliveryDTO the result is null and the
            // next line throws NullReferenceException.
            SaleDeliveryDTO saleDeliveryDTO = dto as SaleDeliveryDTO;
            ICurrencyService currencyService = ServiceFactory.getService() as ICurrencyService;
            // The caller's currency, exchange rate and discount rate are captured before
            // SetDefaultVlaue runs. For a new document, SetNewCode resets DiscountRate to 1 after
            // applying defaults, so the captured values are needed to restore what the caller
            // sent.
            CurrencyDTO currencyDTO = saleDeliveryDTO.Currency;
            decimal? exchangeRateDTO = saleDeliveryDTO.ExchangeRate;
            decimal? DiscountRateDTO = saleDeliveryDTO.DiscountRate;
            SetDefaultVlaue(saleDeliveryDTO);
            // Restores the caller's discount only when it is set and non-zero. For example, 0.9 is
            // put back, while null or 0 keeps whatever the defaults left, which is 1 for a new
            // document.
            if (DiscountRateDTO != null && DiscountRateDTO != 0)
            {
                saleDeliveryDTO.DiscountRate = DiscountRateDTO;
            }

            // Copies the business type's ID into the foreign-key field, so the key matches the
            // attached object.
            if (saleDeliveryDTO.BusinessType != null)
            {
                saleDeliveryDTO.IdbusinessType = saleDeliveryDTO.BusinessType.ID;
            }

            // With no currency from the caller, the currency left by the defaults is kept, or the
            // native currency is used when none is left. A currency from the caller is replaced by
            // the record the service returns for its ID. Either way Idcurrency is synced to the
            // chosen object.
            if (currencyDTO == null)
            {
                if (saleDeliveryDTO.Currency == null)
                {
                    saleDeliveryDTO.Currency = SCMAA.GetNative();
                }
                saleDeliveryDTO.Idcurrency = saleDeliveryDTO.Currency.ID;

            }
            else
            {
                currencyDTO = currencyService.FindById(currencyDTO.ID);
                saleDeliveryDTO.Currency = currencyDTO;
                saleDeliveryDTO.Idcurrency = saleDeliveryDTO.Currency.ID;
            }
            // Unlike the discount rate, any non-null exchange rate from the caller is restored,
            // including 0.
            if (exchangeRateDTO != null)
            {
                saleDeliveryDTO.ExchangeRate = exchangeRateDTO;
            }

            // Sets up a non-invoice amount calculation from the price-with-tax option, the header
            // exchange rate and the invoice type code. InvoiceType is read without a null check,
            // so the header must carry one.
            ScmDataParam scmDataParam = new ScmDataParam
            {
                IsInvoice = false//是否为发票金额计算
            };
            bool priceWithTax = SCMOption.IsPriceReportingWithTax();
            scmDataParam.isPriceInTax = SCMOption.IsPriceReportingWithTax();
            scmDataParam.CalDirection = "00";
            scmDataParam.ExchangeRate = saleDeliveryDTO.ExchangeRate;
            scmDataParam.Module = "SA04";
            scmDataParam.InvoiceType = saleDeliveryDTO.InvoiceType.Code;
            AlgorithmHelper<SaleDeliveryDetailDTO> algorithmHelper = new AlgorithmHelper<SaleDeliveryDetailDTO>(scmDataParam);
            IUserService userService = ServiceFactory.getService() as IUserService;
            userService.GetCurrentUser();


            // One PriceAmountUtil serves every detail line in the loop below.
            PriceAmountUtil priceAmountUtil = new PriceAmountUtil();
            // 委托客户匹配
            SetSettleCustomerProcessor setsettlecustomerProcessor = new SetSettleCustomerProcessor();
            // Runs before the detail loop, together with the member and promotion processors, so
            // every line's pricing below follows their header changes. SettleCustomer is
            // dereferenced straight after, so it must be set by this point.
            setsettlecustomerProcessor.Execute(saleDeliveryDTO);
            if (saleDeliveryDTO.SettleCustomer.Disabled)
            {
                throw new BusinessException("SA09073");
            }
            // 会员卡
            MemberProcessor memberProcessor = new MemberProcessor();
            memberProcessor.Execute(saleDeliveryDTO);
            // 促销价匹配
            SetPromotionPriceProcessor setpromotionpriceprocessor = new SetPromotionPriceProcessor();
            setpromotionpriceprocessor.Execute(saleDeliveryDTO);

            // Used to load a line's Unit object when only its Idunit was supplied.
            IUnitService unitService = ServiceFactory.getService() as IUnitService;
            foreach (var saledeliverydetail in saleDeliveryDTO.SaleDeliveryDetails)
            {
                // Later steps dereference Unit without checks, so it is loaded here from Idunit
                // when missing.
                if (saledeliverydetail.Unit == null)
                {
                    saledeliverydetail.Unit = unitService.FindById(saledeliverydetail.Idunit);
                }
                // The unit and secondary-quantity steps run in three cases: the header has no
                // PatchTime, its PatchTime text sorts before the fixed marker, or the unit is
                // multi-unit and its ChangeType1 code is not "00". A null ChangeType1 counts as
                // not "00". Because && binds before ||, a single-unit line with a PatchTime that
                // sorts at or after the marker skips both steps.
                if (saleDeliveryDTO.GetDynamicFieldValue("PatchTime") == null || saleDeliveryDTO.GetDynamicFieldValue("PatchTime").ToString().CompareTo("20200106") < 0 || !saledeliverydetail.Unit.IsSingleUnit && saledeliverydetail.Unit.ChangeType1?.Code != "00")
                {
                    // 换算率单位
                    SetUnit(saledeliverydetail);
                    // 辅计量数量多档 
                    SetQuantity2(saledeliverydetail);
                }

                // 基本计量数量
                CaculateBaseSubQuantity(saledeliverydetail);

                // 组合数量计算
                UpdateCompositionQuantity(saledeliverydetail);

                // 客户商品料号
                SetCustomerInventoryCode(saledeliverydetail);
                // 仓库
                SetInventoryWareHouse(saledeliverydetail, saleDeliveryDTO);


                // 价格金额
                if (saledeliverydetail.OrigTaxPrice == null)
                {
                    // 携带单据表头的扣率
                    if (saleDeliveryDTO.DiscountRate != null && saleDeliveryDTO.DiscountRate != 0)
                    {
                        // This branch handles lines that arrived without OrigTaxPrice. A non-zero
                        // header discount is copied onto the line before the price strategy runs.
                        saledeliverydetail.DiscountRate = saleDeliveryDTO.DiscountRate;
                    }
                    // 带入税率
                    if (saledeliverydetail.TaxRate == null || saledeliverydetail.TaxRate == 0)
                    {
                        // Tax rate is only looked up when the line has none or has 0; a
                        // caller-supplied non-zero rate is kept.
                        SetTaxRate(saleDeliveryDTO, saledeliverydetail);
                    }

                    if (!saledeliverydetail.IsPresent)
                    {
                        // Lines not flagged IsPresent take their full price and amounts from the
                        // price strategy.
                        priceAmountUtil.CarryPriceStrategy(saledeliverydetail);
                    }
                    else
                    {
                        // 原币转本币处理 价格金额
                        if (saledeliverydetail.OrigPrice == null)
                        {
                            // For IsPresent lines without OrigPrice, the strategy runs on a clone
                            // so its discount, tax and amount values do not land on the real line.
                            // Only Price and OrigPrice are copied back.
                            SaleDeliveryDetailDTO tmpSaledeliveryDetail = priceAmountUtil.CloneWithPrice(saledeliverydetail) as SaleDeliveryDetailDTO;
                            priceAmountUtil.CarryPriceStrategy(tmpSaledeliveryDetail);
                            PriceAmountUtil.NativePriceAmountFromOrig(tmpSaledeliveryDetail, false);
                            saledeliverydetail.Price = tmpSaledeliveryDetail.Price;
                            saledeliverydetail.OrigPrice = tmpSaledeliveryDetail.OrigPrice;
                        }
                        else
                        {
                            // An IsPresent line with OrigPrice already set gets the same figure as
                            // its native Price, with no exchange-rate conversion here.
                            saledeliverydetail.Price = saledeliverydetail.OrigPrice;
                        }
                    }
                    // The Pre* reference values are set equal to the line's own strategy result,
                    // and both reminder flags are cleared, because no comparison price exists on
                    // this path.
                    if (!saledeliverydetail.IsPresent)
                    {
                        saledeliverydetail.PreDiscountPrice = saledeliverydetail.OrigDiscountPrice;
                        saledeliverydetail.PrePriceStrategyTypeId = saledeliverydetail.PriceStrategyTypeId;
                        saledeliverydetail.PreTaxPrice = saledeliverydetail.OrigTaxPrice;
                    }
                    saledeliverydetail.DiscountPriceChange = PriceRemind.None;
                    saledeliverydetail.TaxPriceChange = PriceRemind.None;
                }
                else
                {
                    // This branch handles lines that arrived with OrigTaxPrice. IsPresent lines
                    // have every price, amount, tax and discount field zeroed in both original and
                    // native currency.
                    if (saledeliverydetail.IsPresent)
                    {
                        saledeliverydetail.OrigPrice = 0;
                        saledeliverydetail.OrigDiscountPrice = 0;
                        saledeliverydetail.OrigDiscountAmount = 0;
                        saledeliverydetail.OrigTaxPrice = 0;
                        saledeliverydetail.OrigTaxAmount = 0;
                        saledeliverydetail.OrigDiscount = 0;
                        saledeliverydetail.OrigTax = 0;
                        saledeliverydetail.DiscountPrice = 0;
                        saledeliverydetail.DiscountAmount = 0;
                        saledeliverydetail.TaxPrice = 0;
                        saledeliverydetail.TaxAmount = 0;
                        saledeliverydetail.Discount = 0;
                        saledeliverydetail.Tax = 0;
                    }
                    // 基于以后出库的提前处理 因为保存的时候会重新取优惠价
                    if (SCMOption.GetBoolAccValue("SA", "MBAutoGetPrePrice"))
                    {
                        // With the account option on, a line that has no reference price yet gets
                        // one from a clone run through the strategy. The caller's price is then
                        // compared with it. For example, a supplied OrigDiscountPrice of 95
                        // against a strategy price of 100 sets DiscountPriceChange to Increased,
                        // and 105 against 100 sets Decreased. Equal values, or a null on either
                        // side, leave the flag as it was.
                        if ((saledeliverydetail.PreDiscountPrice == null) && !saledeliverydetail.IsPresent)
                        {

                            SaleDeliveryDetailDTO tmpSaledeliveryDetail = priceAmountUtil.CloneWithPrice(saledeliverydetail) as SaleDeliveryDetailDTO;
                            priceAmountUtil.CarryPriceStrategy(tmpSaledeliveryDetail);
                            PriceAmountUtil.NativePriceAmountFromOrig(tmpSaledeliveryDetail, false);
                            saledeliverydetail.PreDiscountPrice = tmpSaledeliveryDetail.OrigDiscountPrice;
                            saledeliverydetail.PrePriceStrategyTypeId = tmpSaledeliveryDetail.PriceStrategyTypeId;
                            saledeliverydetail.PreTaxPrice = tmpSaledeliveryDetail.OrigTaxPrice;
                            //次单若羊消售时适用的优惠后价格
                            if (saledeliverydetail.OrigDiscountPrice * iPrecisionInt > saledeliverydetail.PreDiscountPrice * iPrecisionInt)
                            {
                                saledeliverydetail.DiscountPriceChange = PriceRemind.Decreased;
                            }
                            if (saledeliverydetail.OrigDiscountPrice * iPrecisionInt < saledeliverydetail.PreDiscountPrice * iPrecisionInt)
                            {
                                saledeliverydetail.DiscountPriceChange = PriceRemind.Increased;
                            }

                            // The same comparison for the tax-inclusive price, with no multiplier.
                            if (saledeliverydetail.OrigTaxPrice > saledeliverydetail.PreTaxPrice)
                            {
                                saledeliverydetail.TaxPriceChange = PriceRemind.Decreased;
                            }
                            if (saledeliverydetail.OrigTaxPrice < saledeliverydetail.PreTaxPrice)
                            {
                                saledeliverydetail.TaxPriceChange = PriceRemind.Increased;
                            }

                        }
                    }
                    // 金额长度校验
                    if (SCMFormat.FormatAmount(saledeliverydetail.OrigTaxAmount).ToString().Length > 14
                        || SCMFormat.FormatAmount(saledeliverydetail.OrigDiscountAmount).ToString().Length > 14)
                    {
                        // Rejects a line whose formatted tax-inclusive or discounted amount
                        // renders as more than 14 characters. Every character counts, so a decimal
                        // point or sign takes up room as well as digits.
                        throw new BusinessException("SA_MB00013");
                    }
                }
                // Runs for every line, whichever pricing path was taken above.
                SetRetailPrice(saledeliverydetail);

                if (saledeliverydetail.OrigTaxPrice == null || saledeliverydetail.OrigTaxPrice == 0)
                {
                    // A line still without a non-zero OrigTaxPrice, for example when the strategy
                    // found no price, has its price and amount fields zeroed.
                    SetPrice(saledeliverydetail);
                }
                // Cost is computed by SAUaUtil unless the line is flagged IsManualCost. A manual
                // line gets CostPrice × Quantity, for example 2.5 × 4 = 10. If either value is
                // null, CostAmount becomes null.
                if (!saledeliverydetail.IsManualCost)
                {
                    // 计算出库金额
                    SAUaUtil.SetCostPriceAmount(saleDeliveryDTO, saledeliverydetail, saleDeliveryDTO.IsAutoSaleOut);
                }
                else
                {
                    if (saledeliverydetail.CostPrice != null && saledeliverydetail.Quantity != null)
                    {
                        saledeliverydetail.CostAmount = saledeliverydetail.CostPrice * saledeliverydetail.Quantity;
                    }
                    else
                    {
                        saledeliverydetail.CostAmount = null;
                    }
                }

                
            }
                
            // The returned object is the caller's DTO, so the caller sees every change even if it
            // ignores the return value.
            return saleDeliveryDTO;
        }
        #endregion

        /// <summary>
        /// 清空价格金额
        /// </summary>
        /// <param name="detailDTO"></param>
        private void SetPrice(SaleDeliveryDetailDTO detailDTO)
        {
            // Zeroes the tax-inclusive, discounted and tax figures in both currencies. OrigPrice,
            // Price and OrigDiscount are left as they are.
            detailDTO.OrigTaxPrice = 0;
            detailDTO.OrigTaxAmount = 0;
            detailDTO.OrigDiscountAmount = 0;
            detailDTO.OrigTax = 0;
            detailDTO.OrigDiscountPrice = 0;
            detailDTO.DiscountPrice = 0;
            detailDTO.TaxPrice = 0;
            detailDTO.DiscountAmount = 0;
            detailDTO.Tax = 0;
            detailDTO.TaxAmount = 0;
            detailDTO.Discount = 0;
        }

        /// <summary>
        /// 零售价
        /// </summary>
        /// <param name="detail"></param>
        protected void SetRetailPrice(SaleDeliveryDetailDTO detail)
        {
            // RetailPrice is taken from the inventory price row whose unit ID, compared as text,
            // matches the line's Idunit. Each match overwrites the previous one, so the last
            // matching row wins. With no inventory, no price list or no match, RetailPrice keeps
            // its current value.
            InventoryDTO sampleinventoryDTO = detail.Inventory;
            if (sampleinventoryDTO != null)//当商品信息不为空时，才建议往下设置。
            {
                IList inventoryPrices = sampleinventoryDTO.InventoryPriceDTOs;
                if (inventoryPrices != null)//当商品价格信息不为空时，才建议往下设置。
                {
                    foreach (InventoryPriceDTO inventoryPriceDTO in inventoryPrices)
                    {
                        if (inventoryPriceDTO.Idunit != null && detail.Idunit != null &&
                            inventoryPriceDTO.Idunit.ToString() == detail.Idunit.ToString())
                        {
                            detail.RetailPrice = inventoryPriceDTO.RetailPriceNew;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 销售出库明细带入仓库
        /// </summary>
        /// <param name="detailDTO">明细</param>
        /// <param name="saleDeliveryDTO">销售单</param>
        private void SetInventoryWareHouse(SaleDeliveryDetailDTO detailDTO, SaleDeliveryDTO saleDeliveryDTO)
        {
            // Only lines without a warehouse are filled, from the inventory's default warehouse,
            // which may itself be null. The inventory is loaded by ID when not attached.
            IInventoryService inventoryService = ServiceFactory.getService() as IInventoryService;
            IWarehouseService warehouseService = ServiceFactory.getService() as IWarehouseService;
            if (detailDTO.Idwarehouse == null)
            {
                InventoryDTO inventoryDTO = detailDTO.Inventory;
                if (inventoryDTO == null)
                {
                    inventoryDTO = inventoryService.FindById(detailDTO.Idinventory);
                }
                detailDTO.Idwarehouse = inventoryDTO.Idwarehouse;
                // The warehouse object is loaded and stored on the inventory DTO, so lines sharing
                // that DTO reuse it.
                if (inventoryDTO.Idwarehouse != null && inventoryDTO.Warehouse == null)
                {
                    inventoryDTO.Warehouse = warehouseService.FindById(inventoryDTO.Idwarehouse);
                }
                detailDTO.Warehouse = inventoryDTO.Warehouse;
                // The header takes the warehouse of the first line filled here while the header
                // has none. If that value was null, a later line can still set it.
                if (saleDeliveryDTO.Idwarehouse == null)//用于表头
                {
                    saleDeliveryDTO.Idwarehouse=inventoryDTO.Idwarehouse;
                    saleDeliveryDTO.Warehouse=inventoryDTO.Warehouse;
                }
            }
        }


        #region 数量金额相关

        /// <summary>
        /// 取其他单位为单据单位计算时的换算率
        /// </summary>
        /// <param name="detail"></param>
        /// <returns>换算率</returns>
        protected decimal? GetUnitExchangeRate(SaDetailDTO detail)
        {
            // Returns null for a missing or single-unit inventory, or when the line has no Unit2.
            // Otherwise it looks up the conversion rate of whichever unit in the pair is not the
            // main one: Unit2 when the document unit is main, the document unit itself otherwise.
            // The first matching row wins. No match gives null.
            decimal? result = null;
            if (detail.Inventory!=null && !detail.Inventory.IsSingleUnit && detail.Unit2 != null)
            {
                if (detail.Unit.IsMainUnit)
                {
                    foreach (InvUnitPriceDTO invUnitPriceDTO in detail.Inventory.InvUnitPriceDTOs)
                    {

                        if (SCMSystem.IdCompare(invUnitPriceDTO.Idunit, detail.Idunit2))
                        {
                            result = invUnitPriceDTO.RateOfExchange;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (InvUnitPriceDTO invUnitPriceDTO in detail.Inventory.InvUnitPriceDTOs)
                    {

                        if (SCMSystem.IdCompare(invUnitPriceDTO.Idunit, detail.Idunit))
                        {
                            result = invUnitPriceDTO.RateOfExchange;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 计算出库明细基本计量和辅助计量
        /// </summary>
        /// <param name="detailDTO"></param>
        private void CaculateBaseSubQuantity(SaleDeliveryDetailDTO detailDTO)
        {
            // Splits the line into a base quantity and a secondary quantity. Single-unit inventory
            // uses the document unit and quantity as base, clears the secondary side and returns
            // early.
            if (detailDTO.Inventory != null)
            {
                if (detailDTO.Inventory.IsSingleUnit)
                {
                    detailDTO.BaseUnit = detailDTO.Unit;
                    detailDTO.IdbaseUnit = detailDTO.BaseUnit.ID;
                    detailDTO.BaseQuantity = detailDTO.Quantity;
                    detailDTO.SubUnit = null;
                    detailDTO.IdsubUnit = null;
                    detailDTO.SubQuantity = null;
                    return;
                }
                // Deviation units take the main unit of the pair as base and the inventory's sale
                // unit as the secondary unit. When that sale unit is not main, the secondary
                // quantity is base ÷ rate, for example 24 ÷ 12 = 2. A null rate gives a null
                // quantity.
                if (SCMAA.GetInventoryUnitType(detailDTO.Unit).Equals(UnitType.Deviation))
                {
                    //如果是定比换算，就取商品主计量单位的数量
                    if (detailDTO.Unit.IsMainUnit)
                    {
                        detailDTO.BaseUnit = detailDTO.Unit;
                        detailDTO.BaseQuantity = detailDTO.Quantity;
                    }
                    else
                    {
                        detailDTO.BaseUnit = detailDTO.Unit2;
                        detailDTO.BaseQuantity = detailDTO.Quantity2;
                    }
                    detailDTO.SubUnit = detailDTO.Inventory.UnitBySale;
                    if (detailDTO.SubUnit.IsMainUnit)
                    {
                        detailDTO.SubQuantity = detailDTO.BaseQuantity;
                    }
                    else
                    {
                        detailDTO.SubQuantity = detailDTO.BaseQuantity / GetUnitExchangeRate(detailDTO);
                    }
                    if (detailDTO.SubQuantity != null)
                        detailDTO.SubQuantity = detailDTO.SubQuantity.Value;

                }
                else
                {
                    //如果不约定或者固定基本单位的话
                    if (detailDTO.Unit.IsMainUnit)
                    {
                        // Other unit types take the main unit of the pair as base and the other as
                        // secondary, keeping each unit's own quantity without any conversion.
                        detailDTO.BaseUnit = detailDTO.Unit;
                        detailDTO.BaseQuantity = detailDTO.Quantity;
                        detailDTO.SubUnit = detailDTO.Unit2;
                        detailDTO.SubQuantity = detailDTO.Quantity2;
                    }
                    else
                    {
                        detailDTO.BaseUnit = detailDTO.Unit2;
                        detailDTO.BaseQuantity = detailDTO.Quantity2;
                        detailDTO.SubUnit = detailDTO.Unit;
                        detailDTO.SubQuantity = detailDTO.Quantity;
                    }
                }
                // IDs are copied from whichever units were chosen above, so both units must be
                // non-null here.
                detailDTO.IdbaseUnit = detailDTO.BaseUnit.ID;
                detailDTO.IdsubUnit = detailDTO.SubUnit.ID;

            }
            else
            {
                // Without inventory, all four base and secondary values are cleared. The ID fields
                // are left untouched on this path.
                detailDTO.SubUnit = null;
                detailDTO.SubQuantity = null;
                detailDTO.BaseUnit = null;
                detailDTO.BaseQuantity = null;
            }
        }

        /// <summary>
        /// 组合数量计算
        /// </summary>
        /// <param name="detaildto"></param>
        private void UpdateCompositionQuantity(SaDetailDTO detaildto)
        {
            // When the document unit differs from the inventory's main unit, compared by ID text,
            // both must belong to the same unit group. Different groups, or a group on only one
            // side, raise SA_MB00017. The composition quantity is then rebuilt in every case.
            if (detaildto.Unit != null &&
                detaildto.Inventory.Idunit.ToString() != detaildto.Idunit.ToString())
            {
                if (detaildto.Unit.IdunitGroup != null && detaildto.Inventory.Unit.IdunitGroup != null &&
                    detaildto.Unit.IdunitGroup.ToString() != detaildto.Inventory.Unit.IdunitGroup.ToString())
                {
                    throw new BusinessException("SA_MB00017");
                }
                if ((detaildto.Unit.IdunitGroup != null && detaildto.Inventory.Unit.IdunitGroup == null) ||
                   (detaildto.Unit.IdunitGroup == null && detaildto.Inventory.Unit.IdunitGroup != null))
                {
                    throw new BusinessException("SA_MB00017");
                }
            }
            detaildto.CompositionQuantity = QuantityCompositionHelper.GetCompositionQuantity(detaildto);
        }


        #region 内部计算方法
        /// <summary>
        /// 设置客户商品编码，当料号名称和料号都为空是，客户商品编码有值的情况
        /// </summary>
        /// <param name="detail"></param>
        private void SetCustomerInventoryCode(SaleDeliveryDetailDTO detail)
        {
            // Field list passed to the lookup of an existing customer code mapping.
            string strPropName = "InventoryMutiCodeDTO.id,InventoryMutiCodeDTO.Code,InventoryMutiCodeDTO.Name";
            string strIdcustomer = string.Empty;
            // The header customer, inventory and unit IDs are turned into strings, with an empty
            // string standing for null. Both the lookup and the save below skip the work when any
            // of the three is empty. detail.SaleDelivery must be set, because it is read without a
            // check.
            if (detail.SaleDelivery.Idcustomer != null)
            {
                strIdcustomer = detail.SaleDelivery.Idcustomer.ToString();
            }

            string strIdinventory = string.Empty;
            if (detail.Idinventory != null)
            {
                strIdinventory = detail.Idinventory.ToString();
            }

            string strIdunit = string.Empty;
            if (detail.Idunit != null)
            {
                strIdunit = detail.Idunit.ToString();
            }
            // When the line carries both a partner name and a partner code, they are stored as
            // this customer's mapping for the inventory and unit. When it carries neither, an
            // existing mapping is looked up and copied onto the line. When only one of the two is
            // present, nothing happens.
            if ((!string.IsNullOrEmpty(detail.PartnerInventoryName))
                &&
                (!string.IsNullOrEmpty(detail.PartnerInventoryCode)))
            {
                if ((!string.IsNullOrEmpty(detail.PartnerInventoryName))
                    &&
                    (!string.IsNullOrEmpty(detail.PartnerInventoryCode)))
                {
                    GetEmptyCustomerInventoryInputData(detail.PartnerInventoryCode, detail.PartnerInventoryName, strIdcustomer, strIdinventory, strIdunit, null);
                }
            }
            else if ((string.IsNullOrEmpty(detail.PartnerInventoryName))
                  && (string.IsNullOrEmpty(detail.PartnerInventoryCode)))
            {
                ISaleOptionService saleOptionService = ServiceFactory.getService() as ISaleOptionService;
                if (!string.IsNullOrEmpty(strIdcustomer) && !string.IsNullOrEmpty(strIdinventory) && !string.IsNullOrEmpty(strIdunit))
                {
                    InventoryMutiCodeDTO dtoInventoryMutiCode = saleOptionService.GetCustomerInventoryCodeDTO(strIdcustomer, strIdinventory, strIdunit, strPropName);
                    if (dtoInventoryMutiCode != null)
                    {
                        detail.PartnerInventoryName = dtoInventoryMutiCode.Name;
                        detail.PartnerInventoryCode = dtoInventoryMutiCode.Code;
                    }
                }
            }
        }

        /// <summary>
        /// Adds or updates the customer code mapping for a customer, inventory and unit. It does
        /// nothing if any of the three IDs is empty.
        /// </summary>
        public void GetEmptyCustomerInventoryInputData(string partnerInventoryCode, string partnerInventoryName, string idcustomer, string idInventory, string idUnit, string unitName)
        {
            if (string.IsNullOrEmpty(idcustomer) || string.IsNullOrEmpty(idInventory) || string.IsNullOrEmpty(idUnit))
            {
                return;
            }
            IInventoryMutiCodeStrategyService inventoryMutiCode = (IInventoryMutiCodeStrategyService)ServiceFactory.getService();
            // If a mapping already exists for the three IDs, it is loaded and then overwritten
            // with the new code, name and IDs. Otherwise a fresh DTO is filled and saved as new.
            object objExistId = inventoryMutiCode.GetInventoryMutiCodeExist(idcustomer, idInventory, idUnit);
            InventoryMutiCodeDTO dtoInventoryMutiCode = new InventoryMutiCodeDTO();
            IUnitService unitService = ServiceFactory.getService() as IUnitService;
            if (objExistId != null)
                dtoInventoryMutiCode = inventoryMutiCode.FindById(objExistId);
            dtoInventoryMutiCode.Code = partnerInventoryCode;
            dtoInventoryMutiCode.Name = partnerInventoryName;
            dtoInventoryMutiCode.Idinventory = idInventory;
            dtoInventoryMutiCode.Idcustomer = idcustomer;
            dtoInventoryMutiCode.Idunit = idUnit;
            // Missing references are filled with objects that carry only their ID, so the saved
            // mapping always has customer and inventory objects.
            if (dtoInventoryMutiCode.Customer == null)
            {
                PartnerDTO dtoPartner = new PartnerDTO();
                dtoPartner.ID = idcustomer;
                dtoInventoryMutiCode.Customer = dtoPartner;
            }
            if (dtoInventoryMutiCode.Inventory == null)
            {
                InventoryDTO dtoInventory = new InventoryDTO();
                dtoInventory.ID = idInventory;
                dtoInventoryMutiCode.Inventory = dtoInventory;
            }
            if (dtoInventoryMutiCode.Unit == null)
            {
                UnitDTO dtoUnit = new UnitDTO();
                // Without a unit name, as in the call from SetCustomerInventoryCode, the full unit
                // is loaded by ID. With a name, a unit holding just that ID and name is built.
                if (string.IsNullOrEmpty(unitName))
                {
                    dtoUnit = unitService.FindById(idUnit);
                    dtoInventoryMutiCode.Unit = dtoUnit;
                }
                else
                {
                    dtoUnit.ID = idUnit;
                    dtoUnit.Name = unitName;
                    dtoInventoryMutiCode.Unit = dtoUnit;
                }
            }
            // The status set here must agree with the service call: Modified with Modify for an
            // existing row, New with Add for a fresh one.
            if (objExistId != null)
            {
                dtoInventoryMutiCode.Status = DTOStatus.Modified;
                inventoryMutiCode.Modify(dtoInventoryMutiCode);
            }
            else
            {
                dtoInventoryMutiCode.Status = DTOStatus.New;
                inventoryMutiCode.Add(dtoInventoryMutiCode);
            }
        }

        /// <summary>
        /// 根据计量单位和数量，计算数量2
        /// 数量 = 数量2*换算率
        /// 数量2 = 数量/换算率
        /// </summary>
        /// <param name="detail"></param>
        protected void SetQuantity(SaleDeliveryDetailDTO detail)
        {
            // Derives Quantity from Quantity2, the reverse of SetQuantity2. It is reached from
            // SetQuantity2 when the line carries isHaveQuantity2 = "True". A true IsScanInv field
            // makes the variable-rate branches keep the quantities and only derive the rate.
            UnitDTO unitDTO = detail.Unit;
            bool isScanInv = false; //是否由扫码入库
            if (detail.GetFieldValue("IsScanInv") != null)
            {
                isScanInv = (bool)detail.GetFieldValue("IsScanInv");
            }
            if (detail.Inventory.IsSingleUnit)
            {
                return;
            }

            // With a fixed rate and a main document unit, Quantity = Quantity2 × rate, for example
            // 3 × 12 = 36. A zero result leaves Quantity unchanged. With a non-main unit, Quantity
            // = Quantity2 ÷ rate, and a zero result sets Quantity to null. A zero rate changes
            // nothing.
            if (SCMAA.IsFixChangeRate(detail.Inventory.Unit))
            {

                decimal? formatQuantity = 0;
                if (detail.UnitExchangeRate.GetValueOrDefault() != 0)
                {
                    //当前单据计量单位等于商品主计量单位
                    if (unitDTO.IsMainUnit)
                    {
                        formatQuantity = SCMFormat.FormatQuantity(detail.Quantity2 * detail.UnitExchangeRate);
                        if (formatQuantity.GetValueOrDefault() != 0)
                        {
                            detail.Quantity = formatQuantity;
                            return;
                        }
                    }
                    else
                    {
                        // 当前单据计量单位等于商品辅计量单位
                        formatQuantity = SCMFormat.FormatQuantity(detail.Quantity2 / detail.UnitExchangeRate);
                        if (formatQuantity.GetValueOrDefault() != 0)
                        {
                            detail.Quantity = formatQuantity;
                            return;
                        }
                        else
                        {
                            detail.Quantity = null;
                            return;
                        }
                    }
                }
            }
            else
            {
                // 当前单据计量单位等于商品主计量单位
                if (unitDTO.IsMainUnit)
                {
                    // With a variable rate, Quantity is recomputed only when a non-zero rate
                    // exists and the line was not scanned. Otherwise, when both quantities are
                    // non-zero, the rate is recalculated as Quantity ÷ Quantity2, for example 36 ÷
                    // 3 = 12.
                    if (detail.UnitExchangeRate.GetValueOrDefault() != 0 && !isScanInv)
                    {
                        decimal? formatQuantity = SCMFormat.FormatQuantity(detail.Quantity2 * detail.UnitExchangeRate);
                        if (formatQuantity.GetValueOrDefault() != 0)
                        {
                            detail.Quantity = formatQuantity;
                            return;
                        }
                    }
                    else
                    {
                        //本地保存的时候，如果辅助计量数量和数量同时有值，就计算换算率，不去改变数量
                        if ((detail.Quantity.GetValueOrDefault() != 0) && (detail.Quantity2.GetValueOrDefault() != 0))
                        {
                            detail.UnitExchangeRate = SCMFormat.FormatExchangeRate(detail.Quantity / detail.Quantity2);
                            return;
                        }

                    }
                }
                else
                {
                    // For a non-main document unit, a zero or missing Quantity2 clears Quantity
                    // instead of dividing.
                    if (detail.UnitExchangeRate.GetValueOrDefault() != 0 && !isScanInv)
                    {
                        if (detail.Quantity2.GetValueOrDefault() == 0)
                        {
                            detail.Quantity = null;
                            return;
                        }
                        else
                        {
                            detail.Quantity = SCMFormat.FormatQuantity(detail.Quantity2 / detail.UnitExchangeRate);
                            return;
                        }
                    }
                    else
                    {
                        //本地保存的时候，如果辅助计量数量和数量同时有值，就计算换算率，不去改变数量
                        if ((detail.Quantity.GetValueOrDefault() != 0) && (detail.Quantity2.GetValueOrDefault() != 0))
                        {
                            detail.UnitExchangeRate = SCMFormat.FormatExchangeRate(detail.Quantity / detail.Quantity2);
                            return;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 从数量推算辅助计量数量
        /// </summary>
        /// <param name="detail"></param>
        protected void SetQuantity2(SaleDeliveryDetailDTO detail)
        {
            // The current Quantity is saved in the PreQuantity field before anything can change
            // it. Lines flagged isHaveQuantity2 "True" go the other way through SetQuantity and
            // return.
            UnitDTO unitDTO = detail.Unit;
            detail.SetDynamicFieldValue("PreQuantity", detail.Quantity);
            if (detail.GetDynamicFieldValue("isHaveQuantity2") != null && detail.GetDynamicFieldValue("isHaveQuantity2").ToString() == "True")
            {//有辅助账存量的表头
                SetQuantity(detail);
                return;
            }
            // Single-unit inventory has no secondary quantity or rate, so both are cleared.
            if (detail.Inventory.IsSingleUnit)
            {
                detail.Quantity2 = null;
                detail.UnitExchangeRate = null;
                return;
            }

            // With a fixed rate and a non-zero rate, a main document unit gets Quantity2 =
            // Quantity ÷ rate, for example 36 ÷ 12 = 3. Any other unit gets Quantity × rate. A
            // null Quantity gives a null Quantity2. A zero rate changes nothing.
            if (SCMAA.IsFixChangeRate(detail.Inventory.Unit))
            {

                decimal? formatQuantity = 0;
                if (detail.UnitExchangeRate.GetValueOrDefault() != 0)
                {
                    //当前单据计量单位等于商品主计量单位
                    if (unitDTO.IsMainUnit)
                    {
                        formatQuantity = SCMFormat.FormatQuantity(detail.Quantity / detail.UnitExchangeRate);
                        detail.Quantity2 = formatQuantity;
                        return;

                    }
                    else
                    {
                        // 当前单据计量单位等于商品辅计量单位
                        formatQuantity = SCMFormat.FormatQuantity(detail.Quantity * detail.UnitExchangeRate);
                        detail.Quantity2 = formatQuantity;
                        return;
                    }
                }
            }
            else
            {
                // 当前单据计量单位等于商品主计量单位
                if (unitDTO.IsMainUnit)
                {
                    // With a variable rate, a non-zero rate recomputes Quantity2 as in the fixed
                    // case. Without a rate, when both quantities are non-zero, the rate is derived
                    // as Quantity ÷ Quantity2 and the quantities are kept.
                    if (detail.UnitExchangeRate.GetValueOrDefault() != 0)
                    {
                        decimal? formatQuantity = SCMFormat.FormatQuantity(detail.Quantity / detail.UnitExchangeRate);
                        detail.Quantity2 = formatQuantity;
                        return;
                    }
                    else
                    {
                        //本地保存的时候，如果辅助计量数量和数量同时有值，就计算换算率，不去改变数量
                        if ((detail.Quantity.GetValueOrDefault() != 0) && (detail.Quantity2.GetValueOrDefault() != 0))
                        {
                            detail.UnitExchangeRate = SCMFormat.FormatExchangeRate(detail.Quantity / detail.Quantity2);
                            return;
                        }
                    }

                }
                else
                {
                    if (detail.UnitExchangeRate.GetValueOrDefault() != 0)
                    {
                        // For a non-main document unit, a zero or missing Quantity clears
                        // Quantity2 rather than producing a zero.
                        if (detail.Quantity.GetValueOrDefault() == 0)
                        {
                            detail.Quantity2 = null;
                            return;
                        }
                        else
                        {
                            detail.Quantity2 = SCMFormat.FormatQuantity(detail.Quantity * detail.UnitExchangeRate);
                            return;
                        }
                    }
                    else
                    {
                        //本地保存的时候，如果辅助计量数量和数量同时有值，就计算换算率，不去改变数量
                        if ((detail.Quantity.GetValueOrDefault() != 0) && (detail.Quantity2.GetValueOrDefault() != 0))
                        {
                            detail.UnitExchangeRate = SCMFormat.FormatExchangeRate(detail.Quantity / detail.Quantity2);
                            return;
                        }
                    }
                }
            }

        }

        #endregion 内部计算方法


        /// <summary>
        /// 根据商品和计量单位id获取线下计量单位
        /// </summary>
        /// <param name="detail"></param>
        private void SetUnit(SaDetailDTO detail)
        {
            // Loads the document unit when only its ID is present. Inventory is dereferenced
            // straight after without a check, so every line must carry one.
            if (detail.Inventory != null && detail.Unit == null)
            {
                detail.Unit = GetUnit(detail.Idunit);
            }
            if (!detail.Inventory.IsSingleUnit)
            {
                // Unit2 and Idunit2 must be assigned before GetUnitExchangeRate runs, because it
                // returns null without Unit2 and matches rows against Idunit2. If no other unit is
                // found, the existing Unit2 and rate are kept.
                UnitDTO unitDTO = GetOtherUnit(detail.Inventory, detail.Idunit.ToString());
                if (unitDTO != null)
                {
                    detail.Unit2 = unitDTO;
                    detail.Idunit2 = unitDTO.ID;
                    detail.UnitExchangeRate = GetUnitExchangeRate(detail);
                }
            }
            else
            {
                // Single-unit inventory clears every second-unit field and the composition text.
                detail.Unit2 = null;
                detail.Idunit2 = null;
                detail.Quantity2 = null;
                if (detail is SaleDeliveryDetailDTO)
                {
                    //详细表是销售出库时才算出库累计辅助数量
                    detail.SetFieldValue("SaleOutQuantity2", null);
                }
                detail.UnitExchangeRate = null;
                detail.CompositionQuantity = string.Empty;
            }
        }

        /// <summary>
        /// Loads a unit by ID from the unit service.
        /// </summary>
        private UnitDTO GetUnit(object p)
        {
            return (ServiceFactory.getService() as IUnitService).FindById(p);
        }

        /// <summary>
        /// 获取商品的另外计量单位
        /// </summary>
        /// <param name="inventory"></param>
        /// <param name="idUnit"></param>
        /// <returns></returns>
        protected UnitDTO GetOtherUnit(InventoryDTO inventory, string idUnit)
        {
            // A document unit other than the inventory's main unit pairs with the main unit. The
            // main unit pairs with the sale unit, unless the sale unit is the main unit too.
            IUnitService service = ServiceFactory.getService() as IUnitService;

            if (inventory.IsSingleUnit)
            {
                return null;
            }

            if (idUnit == inventory.Idunit.ToString())
            {
                if (idUnit == inventory.IdUnitBySale.ToString())
                {
                    if (idUnit == inventory.IdUnitBySale.ToString())
                    {
                        // In that case the first other unit in the same unit group is queried.
                        // Single quotes in both values are doubled before they go into the filter
                        // text. For example, with main and sale unit U1 and group members U1 and
                        // U2, the result is U2.
                        return service.FindList("UnitDTO.ID,UnitDTO.Code,UnitDTO.Name,UnitDTO.ChangeRate", " UnitDTO.IdunitGroup='" + Convert.ToString(inventory.IdunitGroup).Replace("'", "''") + "' and UnitDTO.id<>'" + idUnit.Replace("'", "''") + "' ")[0] as UnitDTO;
                    }
                    return inventory.UnitBySale;
                }
                return inventory.UnitBySale;
            }
            return inventory.Unit;
        }
        #endregion


        #region 处理业务默认值
        /// <summary>
        /// 设置明细税率
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="detail"></param>
        private void SetTaxRate(SaleDeliveryDTO dto, SaleDeliveryDetailDTO detail)
        {
            // Rate source order: the inventory's rate, then the customer's, then 0. The customer
            // is only consulted when inventory is present. It is loaded by Idcustomer when not
            // attached and is stored on the header for later lines.
            InventoryDTO inventory = detail.Inventory;
            EnumItem taxRateEnum = null;
            if (inventory != null)
            {
                taxRateEnum = inventory.TaxRate;
                if (taxRateEnum == null)
                {
                    if (dto.Customer == null && dto.Idcustomer != null)
                    {
                        dto.Customer = GetPartner(dto.Idcustomer);
                    }
                    if (dto.Customer != null)
                    {
                        taxRateEnum = dto.Customer.TaxRate;
                    }
                }
            }

            if (taxRateEnum == null)
            {
                //当客户属性中也未设置税率的情况
                detail.TaxRate = 0;
            }
            else
            {
                // The enum name is parsed as a percentage, so "13" becomes 0.13. A name that is
                // not a decimal number makes decimal.Parse throw.
                detail.TaxRate = decimal.Parse(taxRateEnum.Name) / 100;
            }
            // Invoice type "02" forces a zero rate, whatever was found above.
            if (dto.InvoiceType != null && dto.InvoiceType.Code == "02")
            {
                detail.TaxRate = 0;
            }
        }

        /// <summary>
        /// Prepares a new document: it marks the code as not manually changed, sets the
        /// IsAutoCodeByMB and IsPriceTrace flags and applies business defaults.
        /// </summary>
        private void SetNewCode(SaleDeliveryDTO dto)
        {
            int step = 1; //默认步长为1
            SaleDelivery biz = new SaleDelivery();
            dto.IsModifiedCode = false;
            dto.SetFieldValue("IsAutoCodeByMB", true);
            dto.SetFieldValue("IsPriceTrace", true);

            #region BC20150706
            //由于序列化后个性化服务直接修改表头出库日期并不能同步表身出库日期，
            //所以出库日期统一封装到服务层设置，同时还兼容采购的业务场景
            DateTime saleDeliveryVoucherDate = dto.VoucherDate;
            // The caller's voucher date is captured before defaults are applied, and put back when
            // it was set. With no date (MinValue), the default date is cut to midnight.
            biz.SetDefaultValue(dto);
            if (saleDeliveryVoucherDate != DateTime.MinValue)
            {
                dto.VoucherDate = saleDeliveryVoucherDate;
            }
            else
            {
                dto.VoucherDate = dto.VoucherDate.Date;
            }
            #endregion

            // Every new document leaves here with a discount rate of 1. GetInstanceSaleDelivery
            // replaces it only with a non-zero caller value.
            dto.DiscountRate = step;
        }

        /// <summary>
        /// For a modified document, the previous version is read from the __old_dto__ dynamic
        /// field. It decides whether contact details and the receivable due date are defaulted
        /// again.
        /// </summary>
        private void SetDefaultVlaue(SaleDeliveryDTO dto)
        {
            SaleDeliveryDTO olsSendDTO = null;
            SaleDelivery sendDeliveryDTO = new SaleDelivery();
            if (dto.Status == DTOStatus.Modified)
            {
                olsSendDTO = dto.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO;
            }
            if (dto.Status == DTOStatus.New)
            {
                SetNewCode(dto);
            }
            // The customer is always reloaded when Idcustomer is set. Contact defaults apply only
            // for a document with no previous version, or when the customer ID changed, compared
            // as text. They also require address, link man and phone all to be empty, so partial
            // user input is never overwritten.
            if (dto.Idcustomer != null)
            {
                IPartnerService client = ServiceFactory.getService() as IPartnerService;
                dto.Customer = client.FindById(dto.Idcustomer);
                if (olsSendDTO == null || (olsSendDTO != null && olsSendDTO.Idcustomer.ToString() != dto.Idcustomer.ToString()))
                {
                    if (string.IsNullOrEmpty(dto.Address) && string.IsNullOrEmpty(dto.LinkMan) && string.IsNullOrEmpty(dto.ContactPhone))
                    {
                        if (dto.Customer.PartnerAddresDTOs.Count == 0)
                        {
                            dto.LinkMan = null;
                            dto.Address = null;
                            dto.ContactPhone = null;
                        }
                        // The first address flagged as default supplies contact, address and
                        // phones. If no address is flagged, the fields stay empty. A customer with
                        // no addresses gets them set to null.
                        foreach (PartnerAddressDTO PartnerAddress in dto.Customer.PartnerAddresDTOs)
                        {
                            if (PartnerAddress.IsDefaultAddress)
                            {
                                dto.LinkMan = PartnerAddress.Contact;
                                dto.Address = PartnerAddress.ShipmentAddress;
                                // With the option on, the mobile number is preferred and the
                                // telephone number is used when the mobile is null. Otherwise the
                                // telephone number is always used.
                                if (SCMOption.ContactPhoneGetMobilePhone())
                                {
                                    dto.ContactPhone = PartnerAddress.MobilePhone == null ? PartnerAddress.TelephoneNo : PartnerAddress.MobilePhone;
                                }
                                else
                                {
                                    dto.ContactPhone = PartnerAddress.TelephoneNo;
                                }
                                dto.CustomerPhone = PartnerAddress.MobilePhone;
                                // The address's delivery mode fills in only when the header has
                                // none or its Id is empty.
                                if ((dto.DeliveryMode == null) || string.IsNullOrEmpty(dto.DeliveryMode.Id))//如果发货方式为空，则带入客户关联地址中的发货方式，否则以自己的为准
                                {
                                    dto.DeliveryMode = PartnerAddress.DeliveryMode;//客户关联地址.发货方式
                                }
                                break;
                            }
                        }
                    }
                }
            }
            //出库单的主表应收款到期日的默认值应该优先从到期综合规则的到期基准日取值;
            if (olsSendDTO == null && (dto.RecivingMaturity == DateTime.MinValue))
            {
                // The due date is defaulted only when there is no previous version and the date is
                // still MinValue. A MinValue result leaves it unset.
                dto.RecivingMaturity = SetRecivingMaturityByCustomer(dto);
            }
            if (dto.Status == DTOStatus.New)
            {
                //浅拷贝进行赋值，解决结算方式为分期的情况，导致界面上结算方式枚举未定义的问题。
                //预期：结算方式为分期时客户上的默认业务类型为现款
                if (dto.Customer.SaleSettleStyle.Code == SaleReciveType.Installment.Code)
                {
                    dto.ReciveType = SaleReciveType.Others;
                }
                else
                {
                    dto.ReciveType = dto.Customer.SaleSettleStyle;
                }
            }
        }

        /// <summary>
        /// 根据客户ID获取客户
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private PartnerDTO GetPartner(object p)
        {
            // Loads a partner by ID; used by SetTaxRate for a customer not yet attached.
            IPartnerService partnerService = ServiceFactory.getService() as IPartnerService;
            return partnerService.FindById(p);
        }

        /// <summary>
        /// 根据条件表达式的配置与用户选的客户
        /// 计算实际单据上的应收款到期日
        /// </summary>
        /// <param name="sendDTO"></param>
        /// <returns></returns>
        private DateTime SetRecivingMaturityByCustomer(SaleDeliveryDTO sendDTO)
        {
            // The due date is computed only when the customer has a settlement partner. A
            // temporary header with the voucher date, that partner and the partner's settle style
            // is passed to the option service. The result is also written onto sendDTO before
            // being returned. Without a settlement partner, MinValue is returned.
            if (sendDTO.Customer != null && sendDTO.Customer.SettlementPartner != null)
            {
                SaleDeliveryDTO hostDTO = new SaleDeliveryDTO();
                hostDTO.VoucherDate = sendDTO.VoucherDate;
                hostDTO.ReciveType = sendDTO.Customer.SettlementPartner.SaleSettleStyle;
                hostDTO.SettleCustomer = sendDTO.Customer.SettlementPartner;
                hostDTO.IdsettleCustomer = sendDTO.Customer.IdSettlementPartner;
                ISaleOptionService service = ServiceFactory.getService() as ISaleOptionService;
                sendDTO.RecivingMaturity = service.GetRecivingMaturity(hostDTO);
                return sendDTO.RecivingMaturity;
            }
            else
            {
                return DateTime.MinValue;
            }
        }
        #endregion
    }
}
