/*
 * Collects the answers from the account-setup pop-up page and saves them through
 * AccountValue.SaveAccount in four separate calls: currency, system options, industry type, and
 * account-set parameters. NextStepMethod is exposed to browser script through AjaxPro. It builds
 * an AccInformationDTO record for an optional setting only when that setting's name appears in the
 * list from OptionsPage.GetName, so the page's option list decides which submitted values are
 * kept. GetIndustryTypeByCode turns the industry code into a DTO through a service taken from
 * ServiceFactory before it is saved. GetControlVisibleStatus, also callable from script, works out
 * control visibility from the options returned by OptionsPage.GetPopOptions.
 */
using AjaxPro;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.DTO.Account;
using Ufida.T.EAP.Domains;
using Ufida.T.SM.UIP.SetupAccount;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.IndustryType.DTO;
using Ufida.T.SM.IndustryType.Interface;
using Ufida.T.EAP.Aop;

namespace Ufida.T.SM.UIP.SetupAccount
{
    /// <summary>
    /// 弹出页设帐控制器。
    /// </summary>
    [AjaxNamespace("CreatePopOptionsController")]
    public class CreatePopOptionsController
    {
        /// <summary>
        /// 下一步方法。
        /// </summary>
        /// <param name="tbCurrencyCode">币种代码。</param>
        /// <param name="tbCurrencyName">币种名称。</param>
        /// <param name="tbCurrencySymbol">币符。</param>
        /// <param name="rblValuationMode">计价方式。</param>
        /// <param name="rcbQuantityNum">数量精度。</param>
        /// <param name="rcbUnitNum">单价精度。</param>
        /// <param name="rcbConversionNum">换算率精度。</param>
        /// <param name="cbIsSetAccountCodingByTradeKind">是否按行业设置科目编码。</param>
        /// <param name="docType">选择单据大小。</param>
        /// <param name="codingLevel">科目编码级次。</param>
        /// <param name="industryCode">行业代码。</param>
        /// <param name="rcbDiscountRateDecimalDigits">折扣率精度。</param>
        [AjaxMethod]
        public void NextStepMethod(
            string tbCurrencyCode, string tbCurrencyName, string tbCurrencySymbol,string rblValuationMode,
            string rcbQuantityNum, string rcbUnitNum, string rcbConversionNum,
            bool cbIsSetAccountCodingByTradeKind, string docType, string codingLevel, string industryCode, string rcbDiscountRateDecimalDigits)
        {
            // The currency is saved first and without any condition, before the option list is
            // read; the code, name and sign are copied from the page as they arrive, with no
            // checks.
            CurrencyStruct tempCurrencyStruct = new CurrencyStruct();
            tempCurrencyStruct.Code = tbCurrencyCode;
            tempCurrencyStruct.Name = tbCurrencyName;
            tempCurrencyStruct.currencySign = tbCurrencySymbol;
            AccountValue.SaveAccount(AccountEnum.Currency, tempCurrencyStruct);  //保存币种设置
            // optionsNameList gates every conditional block below, including those in the account
            // parameter region. If a setting's name is not in this list, the value the page sent
            // for it is dropped without any error.
            IList<string> optionsNameList = OptionsPage.GetName();
            //创建账套时需要保存的系统参数，全部在此列表中保存，统一调用AccountValue.SaveAccount方法进行保存。
            IList<AccInformationDTO> accInformationList = new List<AccInformationDTO>();
            // Each block fills the same shape: subsystem id, info id, name, localized caption,
            // type, the submitted string as Value, a default, and IsVisible and IsEnable both
            // true. Value is stored unchanged and is not parsed against Type.
            if (optionsNameList.Contains("PriceMode"))
            {
                AccInformationDTO tempAccInfoDTO = new AccInformationDTO();
                tempAccInfoDTO.SysID = "ST";
                tempAccInfoDTO.InfoID = "37";
                tempAccInfoDTO.Name = "PriceMode";
                tempAccInfoDTO.Caption = ResourceHelper.GetResourceValue("Account", "Account1307");
                tempAccInfoDTO.Type = "enum";
                tempAccInfoDTO.Value = rblValuationMode;
                tempAccInfoDTO.Default = "1";
                tempAccInfoDTO.IsVisible = true;
                tempAccInfoDTO.IsEnable = true;
                accInformationList.Add(tempAccInfoDTO);
            }
            // The quantity, price and discount rate precisions default to "2". The block below
            // stores rcbUnitNum under PricePrecision.
            if (optionsNameList.Contains("QuantityPrecision"))
            {
                AccInformationDTO tempAccInfoDTO = new AccInformationDTO();
                tempAccInfoDTO.SysID = "UA";
                tempAccInfoDTO.InfoID = "7";
                tempAccInfoDTO.Name = "QuantityPrecision";
                tempAccInfoDTO.Caption = ResourceHelper.GetResourceValue("Account", "Account1297");
                tempAccInfoDTO.Type = "int";
                tempAccInfoDTO.Value = rcbQuantityNum;
                tempAccInfoDTO.Default = "2";
                tempAccInfoDTO.IsVisible = true;
                tempAccInfoDTO.IsEnable = true;
                accInformationList.Add(tempAccInfoDTO);
            }
            if (optionsNameList.Contains("PricePrecision"))
            {
                AccInformationDTO tempAccInfoDTO = new AccInformationDTO();
                tempAccInfoDTO.SysID = "UA";
                tempAccInfoDTO.InfoID = "8";
                tempAccInfoDTO.Name = "PricePrecision";
                tempAccInfoDTO.Caption = ResourceHelper.GetResourceValue("Account", "Account1298");
                tempAccInfoDTO.Type = "int";
                tempAccInfoDTO.Value = rcbUnitNum;
                tempAccInfoDTO.Default = "2";
                tempAccInfoDTO.IsVisible = true;
                tempAccInfoDTO.IsEnable = true;
                accInformationList.Add(tempAccInfoDTO);
            }
            // The conversion rate precision defaults to "6" rather than the "2" used by the other
            // precision entries.
            if (optionsNameList.Contains("ProportionRatePrecision"))
            {
                AccInformationDTO tempAccInfoDTO = new AccInformationDTO();
                tempAccInfoDTO.SysID = "UA";
                tempAccInfoDTO.InfoID = "11";
                tempAccInfoDTO.Name = "ProportionRatePrecision";
                tempAccInfoDTO.Caption = ResourceHelper.GetResourceValue("Account", "Account1299");
                tempAccInfoDTO.Type = "int";
                tempAccInfoDTO.Value = rcbConversionNum;
                tempAccInfoDTO.Default = "6";
                tempAccInfoDTO.IsVisible = true;
                tempAccInfoDTO.IsEnable = true;
                accInformationList.Add(tempAccInfoDTO);
            }
            // The discount rate digits entry is filed under subsystem SM, while the other system
            // options here use ST or UA.
            if (optionsNameList.Contains("DiscountRateDecimalDigits"))
            {
                AccInformationDTO tempAccInfoDTO = new AccInformationDTO();
                tempAccInfoDTO.SysID = "SM";
                tempAccInfoDTO.InfoID = "399";
                tempAccInfoDTO.Name = "DiscountRateDecimalDigits";
                tempAccInfoDTO.Caption = ResourceHelper.GetResourceValue("Account", "Account2087");
                tempAccInfoDTO.Type = "int";
                tempAccInfoDTO.Value = rcbDiscountRateDecimalDigits;
                tempAccInfoDTO.Default = "2";
                tempAccInfoDTO.IsVisible = true;
                tempAccInfoDTO.IsEnable = true;
                accInformationList.Add(tempAccInfoDTO);
            }
            // This save runs even when none of the checked names were present, in which case the
            // list passed in is empty.
            AccountValue.SaveAccount(AccountEnum.AccSys, accInformationList);  //保存系统参数设置项

            #region 账套参数
            // A second list collects the account-set parameters, which are saved under
            // AccountEnum.AccSetUp rather than AccSys.
            IList<AccInformationDTO> accInformationList1 = new List<AccInformationDTO>();
            IList<string> optionsNameList1 = OptionsPage.GetName();
            if (optionsNameList.Contains("IsSetAccountCodingByTradeKind"))
            {
                AccInformationDTO tempAccInfoDTO = new AccInformationDTO();
                tempAccInfoDTO.SysID = "FI";
                tempAccInfoDTO.InfoID = "459";
                tempAccInfoDTO.Name = "IsSetAccountCodingByTradeKind";
                tempAccInfoDTO.Caption = ResourceHelper.GetResourceValue("Account", "Account2053");
                tempAccInfoDTO.Type = "bool";
                // The checkbox value becomes a string flag, so true is stored as "1" and false as
                // "0", matching the "0" default.
                tempAccInfoDTO.Value = cbIsSetAccountCodingByTradeKind ? "1" : "0";
                tempAccInfoDTO.Default = "0";
                tempAccInfoDTO.IsVisible = true;
                tempAccInfoDTO.IsEnable = true;
                accInformationList1.Add(tempAccInfoDTO);
            }
            if (optionsNameList.Contains("DocType"))
            {
                AccInformationDTO tempAccInfoDTO = new AccInformationDTO();
                tempAccInfoDTO.SysID = "FI";
                tempAccInfoDTO.InfoID = "460";
                tempAccInfoDTO.Name = "DocType";
                tempAccInfoDTO.Caption = ResourceHelper.GetResourceValue("Account", "Account2059");
                tempAccInfoDTO.Type = "enum";
                tempAccInfoDTO.Value = docType;
                tempAccInfoDTO.Default = "0";
                tempAccInfoDTO.IsVisible = true;
                tempAccInfoDTO.IsEnable = true;
                accInformationList1.Add(tempAccInfoDTO);
            }
            // The coding level entry is added unconditionally; the braces that follow only group
            // its assignments and do not test anything. codingLevel is stored as a plain string.
            AccInformationDTO codingLevelAccInfoDTO = new AccInformationDTO();
            {
                codingLevelAccInfoDTO.SysID = "FI";
                codingLevelAccInfoDTO.InfoID = "442";
                codingLevelAccInfoDTO.Name = "AccountCodingLevelItemLength";
                codingLevelAccInfoDTO.Caption = ResourceHelper.GetResourceValue("Account", "Account2057");
                codingLevelAccInfoDTO.Type = "string";
                codingLevelAccInfoDTO.Value = codingLevel;
                codingLevelAccInfoDTO.Default = "0";
                codingLevelAccInfoDTO.IsVisible = true;
                codingLevelAccInfoDTO.IsEnable = true;
                accInformationList1.Add(codingLevelAccInfoDTO);
            }

            // 保存行业类型。
            IndustryTypeDTO industryTypeDto = GetIndustryTypeByCode(industryCode);
            // The industry type is looked up and saved before accInformationList1 is saved. If the
            // lookup or this save fails, the currency and system options are already stored but no
            // account-set parameters are.
            AccountValue.SaveAccount(AccountEnum.IndustryType, industryTypeDto);

            // TradeKind is added unconditionally and stores the raw industryCode string, the same
            // code just used for the industry type lookup. The saved list therefore always holds
            // at least the coding level and trade kind entries.
            AccInformationDTO tradeKindAccInfoDTO = new AccInformationDTO();
            tradeKindAccInfoDTO.SysID = "FI";
            tradeKindAccInfoDTO.InfoID = "458";
            tradeKindAccInfoDTO.Name = "TradeKind";
            tradeKindAccInfoDTO.Caption = ResourceHelper.GetResourceValue("Account", "Account2051");
            tradeKindAccInfoDTO.Type = "enum";
            tradeKindAccInfoDTO.Value = industryCode;
            tradeKindAccInfoDTO.Default = "0";
            tradeKindAccInfoDTO.IsVisible = true;
            tradeKindAccInfoDTO.IsEnable = true;
            accInformationList1.Add(tradeKindAccInfoDTO);

            // The AccSetUp list holds the optional IsSetAccountCodingByTradeKind and DocType
            // entries when their names were offered, plus the two entries that are always added.
            AccountValue.SaveAccount(AccountEnum.AccSetUp, accInformationList1);  // 保存账套参数中的值
            #endregion
        }

        /// <summary>
        /// 根据行业代码获取行业类型。
        /// </summary>
        /// <param name="industryTypeCode">行业代码。</param>
        /// <returns>返回行业类型数据传输对象。</returns>
        private IndustryTypeDTO GetIndustryTypeByCode(string industryTypeCode)
        {
            // The service returned by ServiceFactory is cast to IIndustryType with as, and the
            // lookup by code is handed to that service.
            IIndustryType industryType = ServiceFactory.getService() as IIndustryType;
            return industryType.GetIndustryTypeByCode(industryTypeCode);
        }

        /// <summary>
        /// 获取页面控件的可见状态。
        /// </summary>
        /// <returns>返回根据弹出页参数得到的控件可见状态列表。</returns>
        [AjaxMethod]
        public List<EnumItem> GetControlVisibleStatus()
        {
            // The pop-up options are passed straight to OptionsPage, which produces the visibility
            // list returned to the page.
            IList<OptionsPage> optionsDTO = OptionsPage.GetPopOptions();
            return OptionsPage.GetControlVisibleStatusByOptions(optionsDTO);
        }
    }
}
