/*
 * Handles page-script calls for the business-options step of account setup. CheckCurrency asks the
 * currency service to validate a code, name and sign, and returns either null or an error text.
 * NextStepMethod first stores the home currency under DefaultCurrency. It then builds setting
 * records only for option names found in OptionsPage.GetName(), plus two records that are always
 * present, and stores that list under BizOptions in one save. GetControlVisibleStatus lets the
 * page show or hide controls based on the option set from OptionsPage.
 */
using AjaxPro;
using System;
using System.Collections.Generic;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.DTO.Account;

namespace Ufida.T.SM.UIP.SetupAccount
{
    /// <summary>
    /// 创建业务档案controller
    /// </summary>
    [AjaxNamespace("CreateBizOptionsController")]
    public class CreateBizOptionsController
    {
        /// <summary>
        /// 检查本币信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <param name="sign"></param>
        [AjaxMethod]
        public String CheckCurrency(String code, String name, String sign)
        {
            // The three strings are copied onto the DTO unchanged; nothing here trims them or
            // checks them for null.
            CurrencyDTO dto = new CurrencyDTO();
            dto.Code = code;
            dto.Name = name;
            dto.CurrencySign = sign;
            // The service is resolved outside the try, so an exception thrown by getService itself
            // is not turned into a message.
            ICurrencyService service = ServiceFactory.getService<ICurrencyService>() as ICurrencyService;

            try
            {
                // Callers see a non-null string only when the service throws; a plain boolean
                // answer ends in null.
                if (service.CheckCurrency(dto))
                {
                    return null;
                }
            }
            catch (BusinessException e)
            {
                // The error code is looked up in the AA resource set to get a localized text for
                // it.
                String value = ResourceHelper.GetResourceValue("AA", e.ErrorCode);
                // Appending string.Empty turns a null lookup into "", so both a null and an empty
                // lookup fall back to e.Message. A text that is found is used as a format string,
                // with e.OperatingValue as its {0} argument.
                if (value + string.Empty != string.Empty)
                {
                    return String.Format(value, e.OperatingValue);
                }
                return e.Message;
            }
            catch (Exception e)
            {
                // Any other exception raised inside the try is also reduced to its message, so
                // service failures come back as text rather than as a thrown error.
                return e.Message;
            }
            return null;
        }



        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="cbPartnerClass"></param>
        /// <param name="cbProjectInfoClass"></param>
        /// <param name="cbInventoryClass"></param>
        /// <param name="cbMultiCurrency"></param>
        /// <param name="rblValuationMode"></param>
        /// <param name="rbValuationTime"></param>
        /// <param name="txtPriceTimeTick"></param>
        /// <param name="DropDownListValuationClass"></param>
        /// <param name="DropDownListValuation"></param>
        [AjaxMethod]
        public void NextStepMethod(String tbCurrencyCode, String tbCurrencyName, String tbCurrencySymbol, bool cbPartnerClass, bool cbProjectInfoClass,
            bool cbInventoryClass, bool cbMultiCurrency, String rblValuationMode, bool rbValuationTime,
            String txtPriceTimeTick, String DropDownListValuationClass, String DropDownListValuation,
            String txtPriceTimeTickForFullMonAvg, String DropDownListValuationClassForFullMonAvg, String DropDownListValuationForFullMonAvg,
            String rcbQuantityNum, String rcbInvoicePriceIntegeration, String rcbInvoiceNum, String rcbExchangeNum, String rcbPriceIntegeration,
            String rcbUnitNum, String rcbConversionNum, String rcbDeprRateDecimalDigits, String rcbfinishedNum, String rcbWearNum, String rcbDiscountRateDecimalDigits)
        {
            // The currency is saved on its own before any option is built. It stays stored even if
            // a later step throws and the BizOptions save never happens.
            CurrencyStruct currencyStruct = new CurrencyStruct();
            currencyStruct.Code = tbCurrencyCode;
            currencyStruct.Name = tbCurrencyName;
            currencyStruct.currencySign = tbCurrencySymbol;
            AccountValue.SaveAccount(AccountEnum.DefaultCurrency, currencyStruct);

            //初始化抽象意义下用到的变量
            IList<string> codes = OptionsPage.GetName();
            // codes holds the option names this account offers. Each block below adds its record
            // only when its own name is in codes, so an absent name silently drops that option and
            // ignores its inputs.
            IList<AccInformationDTO> lstValues = new List<AccInformationDTO>();
            AccInformationDTO accInformationDTO;

            //启用客户往来辅助核算类别 
            if (codes.Contains("IsPartnerClass"))
            {
                // Boolean options map a checked box to "1" and an unchecked one to "0". The
                // inventory, multi-currency and project blocks follow the same pattern.
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "AA",
                    InfoID = "48",
                    Name = "IsPartnerClass",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1323"),
                    Type = "bool",
                    Value = cbPartnerClass ? "1" : "0",
                    Default = "1",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }
            //启用存货辅助核算
            if (codes.Contains("IsInventoryClass"))
            {
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "AA",
                    InfoID = "47",
                    Name = "IsInventoryClass",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1324"),
                    Type = "bool",
                    Value = cbInventoryClass ? "1" : "0",
                    Default = "1",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }
            //启用多币种
            if (codes.Contains("IsMultiCurrency"))
            {
                // The same cbMultiCurrency flag also gates the exchange-rate precision record
                // further down, and it does so even when this record is skipped because the name
                // is absent.
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "UA",
                    InfoID = "1",
                    Name = "IsMultiCurrency",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1325"),
                    Type = "bool",
                    Value = cbMultiCurrency ? "1" : "0",
                    Default = "0",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            // rblValuationMode is stored as the page sent it, as the enum value text.
            if (codes.Contains("PriceMode"))
            {
                //设置取价方式
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "ST",
                    InfoID = "37",
                    Name = "PriceMode",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1307"),
                    Type = "enum",
                    Value = rblValuationMode,
                    Default = "1",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            // All seven timing records depend only on the PriceOpportunity name; their own names
            // are never checked against codes. When rbValuationTime is true, every value is fixed
            // (55="0", 56="00:00", 415="1", 416="1", 368="2", 369="31", 370="23:59") and the text
            // and dropdown inputs are ignored. When it is false, 55 becomes "1" and the other six
            // take the page values. For example, txtPriceTimeTick "08:00" with
            // DropDownListValuationClass "2" stores 56="08:00" and 415="2".
            if (codes.Contains("PriceOpportunity"))
            {
                //设置取价时机
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "ST",
                    InfoID = "55",
                    Name = "PriceOpportunity",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1310"),
                    Type = "enum",
                    Value = rbValuationTime ? "0" : "1",
                    Default = "0",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
                //设置单据驱动计价时间点：
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "ST",
                    InfoID = "56",
                    Name = "PriceTimeTick",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1326"),
                    Type = "string",
                    Value = rbValuationTime ? "00:00" : txtPriceTimeTick,
                    Default = "00:00",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
                //设置单据驱动计价周期类型
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "ST",
                    InfoID = "415",
                    Name = "AccountValueCycleType",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2040"),
                    Type = "enum",
                    Value = rbValuationTime ? "1" : DropDownListValuationClass,
                    Default = "2",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);

                //设置单据驱动计价周期
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "ST",
                    InfoID = "416",
                    Name = "AccountValueCycle",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2041"),
                    Type = "int",
                    Value = rbValuationTime ? "1" : DropDownListValuation,
                    Default = "1",
                    IsVisible = true,
                    IsEnable = true
                };
                // The three full-month-average records that follow use fixed caption text instead
                // of a resource lookup.
                lstValues.Add(accInformationDTO);

                //设置全月平均计价周期类型
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "ST",
                    InfoID = "368",
                    Name = "PriceCycleTypeForFullMonAvg",
                    Caption = "全月平均计价周期类型",
                    Type = "enum",
                    Value = rbValuationTime ? "2" : DropDownListValuationClassForFullMonAvg,
                    Default = "2",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);

                //设置全月平均计价周期
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "ST",
                    InfoID = "369",
                    Name = "PriceCycleForFullMonAvg",
                    Caption = "全月平均计价周期",
                    Type = "int",
                    Value = rbValuationTime ? "31" : DropDownListValuationForFullMonAvg,
                    Default = "31",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);

                //设置全月平均计价时间点
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "ST",
                    InfoID = "370",
                    Name = "PriceTimeTickForFullMonAvg",
                    Caption = "全月计价时间点",
                    Type = "string",
                    Value = rbValuationTime ? "23:59" : txtPriceTimeTickForFullMonAvg,
                    Default = "23:59",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            // Precision and integer-digit values arrive from the page as strings. They are stored
            // unchanged as the Value text, with Type "int".
            if (codes.Contains("QuantityPrecision"))
            {
                //设置数量类小数位数
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "UA",
                    InfoID = "7",
                    Name = "QuantityPrecision",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1297"),
                    Type = "int",
                    Value = rcbQuantityNum,
                    Default = "2",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            // Integer-digit options (576, 575) and decimal-place options (9, 8) are separate
            // records, and each is gated only on its own name.
            if (codes.Contains("InvoicePriceIntegeration"))
            {
                //设置发票单价整数位数
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "UA",
                    InfoID = "576",
                    Name = "InvoicePriceIntegeration",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1300a"),
                    Type = "int",
                    Value = rcbInvoicePriceIntegeration,
                    Default = "7",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            //设置发票价格小数位数
            if (codes.Contains("InvoicePricePrecision"))
            {
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "UA",
                    InfoID = "9",
                    Name = "InvoicePricePrecision",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1300"),
                    Type = "int",
                    Value = rcbInvoiceNum,
                    Default = "4",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            // Exchange-rate precision is written only when its name is offered and multiple
            // currencies are enabled. With cbMultiCurrency false, rcbExchangeNum is ignored. The
            // non-short-circuit & evaluates both sides but yields the same result as &&.
            if (codes.Contains("ExchangeRatePrecision") & cbMultiCurrency)
            {
                //设置汇率小数位数
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "UA",
                    InfoID = "10",
                    Name = "ExchangeRatePrecision",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1301"),
                    Type = "int",
                    Value = rcbExchangeNum,
                    Default = "4",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            if (codes.Contains("PriceIntegeration"))
            {
                //设置商品单价整数位数
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "UA",
                    InfoID = "575",
                    Name = "PriceIntegeration",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1298a"),
                    Type = "int",
                    Value = rcbPriceIntegeration,
                    Default = "7",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            //设置单价小数位数
            if (codes.Contains("PricePrecision"))
            {
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "UA",
                    InfoID = "8",
                    Name = "PricePrecision",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1298"),
                    Type = "int",
                    Value = rcbUnitNum,
                    Default = "2",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            if (codes.Contains("ProportionRatePrecision"))
            {
                //设置换算率小数位数
                accInformationDTO = new AccInformationDTO
                {
                    SysID = "UA",
                    InfoID = "11",
                    Name = "ProportionRatePrecision",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account1299"),
                    Type = "int",
                    Value = rcbConversionNum,
                    Default = "6",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }


            //设置折旧率小数位数
            if (codes.Contains("DeprRateDecimalDigits"))
            {
                accInformationDTO = new AccInformationDTO()
                {
                    SysID = "UA",
                    InfoID = "200",
                    Name = "DeprRateDecimalDigits",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2087"),
                    Type = "int",
                    Value = rcbDeprRateDecimalDigits,
                    Default = "4",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            // IsMultiMarketing and IsQualityPeriodManage are added on every call, regardless of
            // codes, each with Value "0". They are the only records present when codes holds none
            // of the checked names.
            accInformationDTO = new AccInformationDTO()
            {
                SysID = "UA",
                InfoID = "521",
                Name = "IsMultiMarketing",
                Caption = "多机构",
                Type = "bool",
                Value = "0",
                Default = "0",
                IsVisible = true,
                IsEnable = true
            };
            lstValues.Add(accInformationDTO);


            // This record also sets OptionType to 0, which no other record here does.
            accInformationDTO = new AccInformationDTO()
            {
                SysID = "UA",
                InfoID = "3",
                Name = "IsQualityPeriodManage",
                Caption = "存货有效期管理",
                Type = "bool",
                Value = "0",
                Default = "0",
                OptionType = 0,
                IsVisible = true,
                IsEnable = true
            };
            lstValues.Add(accInformationDTO);


            // cbProjectInfoClass is read only by this block, so it has no effect when
            // IsProgramDossier is not offered.
            if (codes.Contains("IsProgramDossier"))
            {
                //项目档案
                accInformationDTO = new AccInformationDTO()
                {
                    SysID = "SM",
                    InfoID = "401",
                    Name = "IsProgramDossier",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2037"),
                    Type = "bool",
                    Value = cbProjectInfoClass ? "1" : "0",
                    Default = "0",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            if (codes.Contains("ProductRateDecimalDigits"))
            {
                //产成品率
                //设置产成品率小数位数
                accInformationDTO = new AccInformationDTO()
                {
                    SysID = "SM",
                    InfoID = "402",
                    Name = "ProductRateDecimalDigits",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2038"),
                    Type = "int",
                    Value = rcbfinishedNum,
                    Default = "2",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            if (codes.Contains("ShrinkageRateDecimalDigits"))
            {
                //损耗率
                //设置损耗率小数位数
                accInformationDTO = new AccInformationDTO()
                {
                    SysID = "SM",
                    InfoID = "403",
                    Name = "ShrinkageRateDecimalDigits",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2039"),
                    Type = "int",
                    Value = rcbWearNum,
                    Default = "2",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }

            // Discount-rate digits use SysID SM with Default "2", whereas the depreciation-rate
            // digits above use UA with Default "4".
            if (codes.Contains("DiscountRateDecimalDigits"))
            {
                accInformationDTO = new AccInformationDTO()
                {
                    SysID = "SM",
                    InfoID = "399",
                    Name = "DiscountRateDecimalDigits",
                    Caption =ResourceHelper.GetResourceValue("Account", "Account2087"),
                    Type = "int",
                    Value = rcbDiscountRateDecimalDigits,
                    Default = "2",
                    IsVisible = true,
                    IsEnable = true
                };
                lstValues.Add(accInformationDTO);
            }
            // The whole list is written in one BizOptions save. This is separate from the earlier
            // DefaultCurrency write, so a failure here leaves the currency stored.
            AccountValue.SaveAccount(AccountEnum.BizOptions, lstValues);
        }

        /// <summary>
        /// 获取Control的Visible属性
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public List<Ufida.T.EAP.Domains.EnumItem> GetControlVisibleStatus()
        {
            // GetOptions supplies the option set here, while the financial-options controller
            // passes GetAccountOptions, so the two pages take visibility from different sources.
            return OptionsPage.GetControlVisibleStatusByOptions(OptionsPage.GetOptions());
        }
    }
}
