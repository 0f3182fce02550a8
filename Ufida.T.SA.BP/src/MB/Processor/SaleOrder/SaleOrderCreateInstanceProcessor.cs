/*
 * Builds a mobile sale order ready for saving by settling header defaults, customer contact
 * details, currency and exchange rate, then giving each detail line its unit, quantities,
 * warehouse and prices. GetInstance calls SetDefaultVlaue, which for new orders calls
 * SetDefaultValue. SetDefaultValue overwrites currency, rate, voucher date and discount, so the
 * caller's values are captured first and put back afterwards. Line prices come either from the
 * price strategy, with previous-price markers, or from a detail field named by the
 * EqualOrigPriceField option followed by an algorithm recalculation.
 */
using System;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using System.Reflection;
using System.Dynamic;
using Ufida.T.SCM.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base.Algorithm;
using Ufida.T.SCM.Base.Algorithm.Adapter;
using Ufida.T.SA.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.MB.Interface;
using Ufida.T.SCM.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.CS.Interface;
using Ufida.T.CS.DTO;
using Ufida.T.LM.Interface;
using Ufida.T.LM.DTO;
using Ufida.T.UA.SA;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Base.Algorithm.Strategy;
using Ufida.T.SCM.Base.Algorithm.Strategy.Cal;
using Ufida.T.SCM.Base.ExceptionHelpers;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;

namespace Ufida.T.SA.BP.MB.Processor.SaleOrder
{
    using DTO = Ufida.T.EAP.Domains.DTO;
	public class SaleOrderCreateInstanceProcessor
	{
        /// <summary>
        /// 向DTO中注入Instance对象信息
        /// </summary>
        /// <param name="dto">DTO对象</param>
        public SaleOrderDTO GetInstance(DTO dto)
        {

            // Serves as the neutral discount rate of 1 and as a multiplier that leaves compared
            // prices unchanged.
            int one = 1;
            SaleOrderDTO totalDto = dto as SaleOrderDTO;
            bool isPriceReportingWithTax = SCMOption.IsPriceReportingWithTax();
            IInventoryService iis = ServiceFactory.getService() as IInventoryService;
            ICurrencyService ics = ServiceFactory.getService() as ICurrencyService;
            // Captured before SetDefaultVlaue because, for new orders, SetDefaultValue replaces
            // Currency with the native currency and ExchangeRate with 1.
            CurrencyDTO inputCurrency = totalDto.Currency;
            decimal? inputExchangeRate = totalDto.ExchangeRate;
            SetDefaultVlaue(totalDto);
            if (totalDto.BusinessType != null)
            {
                totalDto.IdbusinessType = totalDto.BusinessType.ID;
            }
            // Without a caller currency the defaulted one is kept. It falls back to the native
            // currency when still null, as it can be for orders that are not new.
            if (inputCurrency == null)
            {
                if (totalDto.Currency == null)
                {
                    totalDto.Currency = SCMAA.GetNative();
                }
                totalDto.Idcurrency = totalDto.Currency.ID;
            }
            else
            {
                // Only the ID of the caller's currency is used; the full record is reloaded from
                // the currency service.
                inputCurrency = ics.FindById(inputCurrency.ID);
                totalDto.Currency = inputCurrency;
                totalDto.Idcurrency = totalDto.Currency.ID;
            }
            if (inputExchangeRate.HasValue)
            {
                totalDto.ExchangeRate = inputExchangeRate;
            }
            new SetSettleCustomerProcessor().Execute(totalDto);
            IUserService user = (IUserService)ServiceFactory.getService();
            PriceAmountUtil pUtil = new PriceAmountUtil();
            user.GetCurrentUser();

            MemberProcessor memberProcessor = new MemberProcessor();
            memberProcessor.Execute(totalDto);
            SetPromotionPriceProcessor p = new SetPromotionPriceProcessor();
            p.Execute(totalDto);
            IUnitService unitService = ServiceFactory.getService() as IUnitService;
            foreach (SaleOrderDetailDTO detailDto in totalDto.SaleOrderDetails)
            {
                // The unit must be loaded here because the condition below dereferences it.
                if (detailDto.Unit == null)
                {
                    detailDto.Unit = unitService.FindById(detailDto.Idunit);
                }

                // Units and second quantities are recalculated in three cases: the PatchTime
                // dynamic field is absent, it compares below the fixed string, or the unit is
                // multi-unit with a ChangeType1 code other than "00", where a null ChangeType1
                // counts as other. Otherwise the line keeps the unit values it arrived with.
                if (totalDto.GetDynamicFieldValue("PatchTime") == null || totalDto.GetDynamicFieldValue("PatchTime").ToString().CompareTo("20200106") < 0 || (!detailDto.Unit.IsSingleUnit && detailDto.Unit.ChangeType1?.Code != "00"))
                {
                    MBBusinessLogicForSale.SetUnit(detailDto);

                    MBBusinessLogicForSale.SetQuantity2(detailDto);
                }
                MBBusinessLogicForSale.CaculateBaseSubQuantity(detailDto);
                MBBusinessLogicForSale.UpdateCompositionQuantity(detailDto);

                CustomerInventoryCodeProcessor getCustomerInventoryCode = new CustomerInventoryCodeProcessor();
                getCustomerInventoryCode.Execute(detailDto);
                // A line without a warehouse takes the inventory's default. The header takes the
                // warehouse of the first such line only while its own is still null.
                if (detailDto.Idwarehouse == null || string.IsNullOrEmpty(detailDto.Idwarehouse.ToString()))
                {
                    InventoryDTO inventoryDto = iis.FindById(detailDto.Idinventory);
                    detailDto.Idwarehouse = inventoryDto.Idwarehouse;
                    detailDto.Warehouse = inventoryDto.Warehouse;
                    if (totalDto.Idwarehouse == null)
                    {
                        totalDto.Idwarehouse = inventoryDto.Idwarehouse;
                        totalDto.Warehouse = inventoryDto.Warehouse;
                    }
                }
                // The option is read for each line. Empty selects strategy pricing; anything else
                // is taken as the name of a detail field whose value becomes the original price.
                string priceChangeEqualStyle = SCMOption.GetAccValue("SA", "EqualOrigPriceField");
                if (string.IsNullOrEmpty(priceChangeEqualStyle))
                {
                    // Only lines arriving without a tax-inclusive price are priced here. Lines
                    // that already have one keep it and at most get previous-price markers.
                    if (detailDto.OrigTaxPrice == null)
                    {
                        // A header discount of null or 0 is not copied, so the line keeps its own
                        // rate.
                        if (totalDto.DiscountRate != null && totalDto.DiscountRate != 0 )
                        {
                            detailDto.DiscountRate = totalDto.DiscountRate;
                        }
                        BusinessLogicForSale.SetDetailTaxRate(totalDto, detailDto, false);
                        // Lines that are not present run the strategy directly. Present lines
                        // without OrigPrice get a strategy price computed on the CloneWithPrice
                        // result, and only Price and OrigPrice are copied back. Present lines with
                        // OrigPrice copy it to Price unchanged.
                        if (!detailDto.IsPresent)
                        {
                            pUtil.CarryPriceStrategy(detailDto);
                        }
                        else if (detailDto.OrigPrice == null)
                        {
                            SaleOrderDetailDTO detailWithPriceDTO = pUtil.CloneWithPrice(detailDto) as SaleOrderDetailDTO;
                            pUtil.CarryPriceStrategy(detailWithPriceDTO);
                            PriceAmountUtil.NativePriceAmountFromOrig(detailWithPriceDTO, false);
                            detailDto.Price = detailWithPriceDTO.Price;
                            detailDto.OrigPrice = detailWithPriceDTO.OrigPrice;
                        }
                        else
                        {
                            detailDto.Price = detailDto.OrigPrice;
                        }
                        if (!detailDto.IsPresent)
                        {
                            // The strategy result becomes the baseline that the previous-price
                            // comparisons below use.
                            detailDto.PreDiscountPrice = detailDto.OrigDiscountPrice;
                            detailDto.PrePriceStrategyTypeId = detailDto.PriceStrategyTypeId;
                            detailDto.PreTaxPrice = detailDto.OrigTaxPrice;
                        }
                        // A freshly priced line has no earlier price to compare against, so both
                        // change markers are reset.
                        detailDto.DiscountPriceChange = PriceRemind.Nomal;
                        detailDto.TaxPriceChange = PriceRemind.Nomal;
                    }
                    else if (SCMOption.GetBoolAccValue("SA", "MBAutoGetPrePrice"))
                    {
                        // The baseline is computed once, only when PreDiscountPrice is missing and
                        // the line is not present. The strategy runs on the CloneWithPrice result,
                        // so the caller's prices on the line stay as given.
                        if (detailDto.PreDiscountPrice == null && !detailDto.IsPresent)
                        {
                            SaleOrderDetailDTO detailWithPriceDTO = pUtil.CloneWithPrice(detailDto) as SaleOrderDetailDTO;
                            pUtil.CarryPriceStrategy(detailWithPriceDTO);
                            PriceAmountUtil.NativePriceAmountFromOrig(detailWithPriceDTO, false);
                            detailDto.PreDiscountPrice = detailWithPriceDTO.OrigDiscountPrice;
                            detailDto.PrePriceStrategyTypeId = detailWithPriceDTO.PriceStrategyTypeId;
                            detailDto.PreTaxPrice = detailWithPriceDTO.OrigTaxPrice;
                            // Marks the direction of the caller's price against the strategy
                            // price. OrigDiscountPrice 90 against PreDiscountPrice 100 gives Down;
                            // equal prices, or a null on either side, leave the marker as it was.
                            if (detailDto.OrigDiscountPrice * one >
                                detailDto.PreDiscountPrice * one)
                            {
                                detailDto.DiscountPriceChange = PriceRemind.Up;
                            }
                            if (detailDto.OrigDiscountPrice * one <
                                detailDto.PreDiscountPrice * one)
                            {
                                detailDto.DiscountPriceChange = PriceRemind.Down;
                            }
                            if (detailDto.OrigTaxPrice > detailDto.PreTaxPrice)
                            {
                                detailDto.TaxPriceChange = PriceRemind.Up;
                            }
                            if (detailDto.OrigTaxPrice < detailDto.PreTaxPrice)
                            {
                                detailDto.TaxPriceChange = PriceRemind.Down;
                            }
                        }
                    }
                    // Amounts are formatted to two decimals and rejected beyond 14 characters. For
                    // example, 12345678901.23 is exactly 14 and passes, while 123456789012.34 is
                    // 15 and throws.
                    if (SCMFormat.FormatDecimal(detailDto.OrigTaxAmount, 2).ToString().Length > 14 || SCMFormat.FormatDecimal(detailDto.OrigDiscountAmount, 2).ToString().Length > 14)
                    {
                        throw new BusinessException("SA_MB00013"/*输入的价格含税，折扣额等金额太大，超过了最大值"*/);
                    }
                    // A null or zero tax-inclusive price is handed to SetPriceZeroProcessor after
                    // pricing.
                    if (detailDto.OrigTaxPrice == null|| detailDto.OrigTaxPrice == 0)
                    {
                        SetPriceZeroProcessor setTaxZero = new SetPriceZeroProcessor();
                        setTaxZero.Execute(detailDto);
                    }
                    // Cost amount is cost price times quantity, for example 2.5 × 4 = 10, and is
                    // cleared when either is null.
                    if (detailDto.CostPrice != null && detailDto.Quantity != null)
                    {
                        detailDto.CostAmount = detailDto.CostPrice * detailDto.Quantity;
                    }
                    else
                    {
                        detailDto.CostAmount = null;
                    }
                }
                else
                {
                    // The option value is used as the field name read from the line. A null value
                    // sets both original prices to 0 and skips recalculation.
                    object costValue = detailDto.GetFieldValue(priceChangeEqualStyle);
                    if (costValue == null)
                    {
                        detailDto.OrigPrice = 0;
                        detailDto.OrigTaxPrice = 0;
                    }
                    else
                    {
                        IPriceStrategyService fs = (ServiceFactory.getService() as IPriceStrategyService);
                        // Convert.ToDecimal throws if the field value cannot be converted.
                        detailDto.OrigPrice = Convert.ToDecimal(costValue);
                        decimal? tempDiscountRate = fs.GetCustomerInventoryDiscount(totalDto.Customer, detailDto.Inventory);
                        // The customer-inventory discount is used when non-null and nonzero;
                        // otherwise the rate falls back to 1.
                        if (tempDiscountRate != null && tempDiscountRate != 0)
                        {
                            detailDto.DiscountRate = tempDiscountRate;
                        }
                        else if (tempDiscountRate == null || tempDiscountRate == 0)
                        {
                            detailDto.DiscountRate = one;
                        }
                        detailDto.PriceStrategyTypeId = 11;
                        // The helper is set up with the tax-inclusion option, the header exchange
                        // rate and fixed direction and module codes. SetVoucherDetail must attach
                        // the line adapter before PriceChange runs on it.
                        IAlgorithmHelper<SaleOrderDetailDTO> m = new AlgorithmHelper<SaleOrderDetailDTO>(new ScmDataParam()
                        {
                            IsInvoice = false,
                            isPriceInTax = SCMOption.IsPriceReportingWithTax(),
                            CalDirection = "00",
                            ExchangeRate = totalDto.ExchangeRate,
                            Module = "SA04"
                        });
                        DetailAdapter<SaleOrderDetailDTO> saDetailAdapter = new SAAdapter<SaleOrderDetailDTO>(detailDto);
                        m.SetVoucherDetail(saDetailAdapter);
                        m.PriceChange();
                    }
                }
            }
            // Returns the same object that was passed in, now filled in; no copy is made.
            return totalDto;
        }


        /// <summary>
        /// 预制默认值
        /// </summary>
        /// <param name="dto">DTO</param>
        private void SetDefaultVlaue(SaleOrderDTO dto)
        {
            int one = 1;
            // The business object is only used to load the saved order when updating.
            SaleOrderBP bp = new SaleOrderBP();
            if (dto.Status == DTOStatus.Update)
            {
                object oldDtoObj = dto.GetDynamicFieldValue("__old_dto__");
            }
            // For new orders, the caller's voucher date and discount are saved before
            // SetDefaultValue overwrites them. The date is restored unless it is
            // DateTime.MinValue, which becomes today's date, so the login date that
            // SetDefaultValue sets never survives.
            if (dto.Status == DTOStatus.New)
            {
                dto.IsModifiedCode = false;
                dto.SetFieldValue("IsAutoCodeByMB", true);
                DateTime voucherDate = dto.VoucherDate;
                decimal? discountRate = dto.DiscountRate;
                this.SetDefaultValue(dto);
                if (voucherDate != DateTime.MinValue)
                {
                    dto.VoucherDate = voucherDate;
                }
                else
                {
                    dto.VoucherDate = DateTime.Now.Date;
                }
                // A discount of null or 0 becomes 1; for example, 0.9 is kept.
                if (!(discountRate == null || discountRate == 0))
                {
                    dto.DiscountRate = discountRate;
                }
                else
                {
                    dto.DiscountRate = one;
                }
            }
            if (dto.Idcustomer != null)
            {
                IPartnerService ips = (ServiceFactory.getService() as IPartnerService);
                // The customer is always reloaded by ID, replacing any Customer the caller set.
                dto.Customer = ips.FindById(dto.Idcustomer);
                SaleOrderDTO oldDto = null;
                if (dto.Status == DTOStatus.Update)
                {
                    oldDto = bp.FindById(dto.ID) as SaleOrderDTO;
                }
                // Contact details are filled only for new orders, orders not found when updating,
                // or orders whose customer changed. Even then, they are filled only when address,
                // contact and phone are all empty.
                if (oldDto == null || (oldDto != null && oldDto.Idcustomer.ToString() != dto.Idcustomer.ToString()))
                {
                    if (string.IsNullOrEmpty(dto.Address) && string.IsNullOrEmpty(dto.LinkMan) && string.IsNullOrEmpty(dto.ContactPhone))
                    {
                        // With no customer addresses, the empty fields are normalised to null.
                        if (dto.Customer.PartnerAddresDTOs.Count == 0)
                        {
                            dto.LinkMan = null;
                            dto.Address = null;
                            dto.ContactPhone = null;
                        }
                        // Every address flagged as default is applied, so if several are flagged
                        // the last one wins.
                        foreach (PartnerAddressDTO addressDto in dto.Customer.PartnerAddresDTOs)
                        {
                            if (addressDto.IsDefaultAddress)
                            {
                                dto.LinkMan = addressDto.Contact;
                                dto.Address = addressDto.ShipmentAddress;
                                if (SCMOption.ContactPhoneGetMobilePhone())
                                {
                                    // The mobile phone is preferred; the telephone number is used
                                    // only when the mobile is null.
                                    dto.ContactPhone = addressDto.MobilePhone == null ? addressDto.TelephoneNo : addressDto.MobilePhone;
                                }
                                else
                                {
                                    dto.ContactPhone = addressDto.TelephoneNo;
                                }
                                dto.CustomerPhone = addressDto.MobilePhone;
                            }
                        }
                    }
                }   
            }
            // New orders take their receive type from the customer's settle style, so dto.Customer
            // and that style must be non-null here. Installment is replaced by Others.
            if (dto.Status == DTOStatus.New)
            {
                dto.ReciveType = dto.Customer.SaleSettleStyle;
                if (dto.ReciveType.Id == SaleReciveType.Installment.Id)
                {
                    dto.ReciveType = SaleReciveType.Others;
                }
            }
        }
        /// <summary>
		/// 向DTO中注入Instance对象信息
		/// </summary>
		/// <param name="dto">DTO对象</param>
		public void SetDefaultValue(SaleOrderDTO dto)
		{
			//预制默认值
			int one = 1;
			// Overwrites the header with fixed defaults and marks the order New, discarding any
			// date, currency, rate and discount already on it. GetInstance's path restores the
			// values the caller supplied afterwards.
			dto.VoucherDate = SCMDate.GetLoginDate();
			dto.Currency = SCMAA.GetNative();
			dto.ExchangeRate = one;
			if (dto.BusinessType == null)
			{
				// An existing business type is kept.
				dto.BusinessType = SaleDeliveryBusinessType.Common;
			}

			dto.DiscountRate = one;

			dto.MakerId = SCMSystem.GetUserID();
			dto.Maker = SCMSystem.GetUserName();
			dto.MadeDate = SCMDate.GetLoginDate();
            dto.CreatedTime = DateTime.Now;

			// Earnest money is set to 0.00 only when missing.
			if (!dto.OrigEarnestMoney.HasValue || string.IsNullOrEmpty(dto.OrigEarnestMoney.ToString()))
			{
				dto.OrigEarnestMoney = 0.00m;
			}
			dto.VoucherState = SCMEnum.GetEnumValue("VoucherState", "00");
			dto.IsSaleOut = VoucherOutStockState.UnStockOut;
			dto.IsSaleDelivery = VoucherDeliveryState.UnDelivery;
            dto.Status = DTOStatus.New;
		}
    }
}
