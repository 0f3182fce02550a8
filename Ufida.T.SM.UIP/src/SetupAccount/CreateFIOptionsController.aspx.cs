/*
 * Serves page-script calls for the financial-options step of account setup, backed by one
 * industry-type service fetched when the controller is created. LoadData wraps the industry list
 * so that a failure is returned to the page instead of thrown. The lookup methods answer dropdown
 * and step-length queries from the same service. NextStepMethod saves the chosen industry DTO
 * under FIOption, then saves the collected financial setting records under FIOptions, in that
 * order.
 */
using AjaxPro;
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.DTO.Account;
using Ufida.T.SM.IndustryType.DTO;
using Ufida.T.SM.IndustryType.Interface;

namespace Ufida.T.SM.UIP.SetupAccount
{
    /// <summary>
    /// 创建财务档案controller
    /// </summary>
    [AjaxNamespace("CreateFIOptionsController")]
    public class CreateFIOptionsController
    {
        /// <summary>
        /// The field initializer fetches this once per controller instance, and every method below
        /// shares it.
        /// </summary>
        private IIndustryType industryTypeService = ServiceFactory.getService<IIndustryType>();

        /// <summary>
        /// 加载数据
        /// </summary>
        [AjaxMethod]
        public Dictionary<string, Object> LoadData()
        {
            Dictionary<string, Object> resultMap = new Dictionary<string, Object>();
            // The result map has a single key, "GetIndustryTypes". Its value is either the
            // industry list or the Exception raised while fetching it, so the page must check
            // which one it received.
            callMethod("GetIndustryTypes", resultMap, delegate ()
            {
                return GetIndustryTypes();
            });
            return resultMap;
        }

        /// <summary>
        /// 获取所有行业
        /// </summary>
        /// <returns></returns>
        private IList<IndustryTypeDTO> GetIndustryTypes()
        {
            return industryTypeService.GetIndustryTypeList();
        }

        /// <summary>
        /// 根据行业Code获取行业DTO
        /// </summary>
        /// <param name="industryTypeCode"></param>
        /// <returns></returns>
        [AjaxMethod]
        public IndustryTypeDTO GetIndustryTypeByCode(String industryTypeCode)
        {
            return industryTypeService.GetIndustryTypeByCode(industryTypeCode);
        }

        /// <summary>
        /// 查找出DropDownList初始化应该选择的项
        /// </summary>
        /// <param name="selectID"></param>
        /// <returns></returns>
        [AjaxMethod]
        public String DropDownListIndustryTypeSelect(String selectID)
        {
            // The industry list is fetched afresh on each call. The search checks each industry,
            // then its subject classes, then their subjects, and returns the owning industry's ID
            // at the first match at any level. IDs are compared as ToString text. Example: a
            // subject with ID 15 under industry 3 turns selectID "15" into "3".
            foreach (IndustryTypeDTO dto in industryTypeService.GetIndustryTypeList())
            {
                if (dto.ID.ToString() == selectID)
                {
                    return dto.ID.ToString();
                }
                foreach (SubjectClassDTO subjectCalssdto in dto.SubjectClass)
                {
                    if (subjectCalssdto.ID.ToString() == selectID)
                    {
                        return dto.ID.ToString();
                    }
                    foreach (SubjectDTO subjectdto in subjectCalssdto.Subject)
                    {
                        if (subjectdto.ID.ToString() == selectID)
                        {
                            return dto.ID.ToString();
                        }
                    }
                }
            }
            // With no match, the input comes back unchanged, including null.
            return selectID;
        }

        /// <summary>
        /// 获取某个行业的步长
        /// </summary>
        /// <param name="selectCode"></param>
        /// <returns></returns>
        [AjaxMethod]
        public String GetStepLength(String selectCode)
        {
            IndustryTypeDTO dto = industryTypeService.GetIndustryTypeByCode(selectCode);
            // An unknown code yields an empty string rather than null.
            if (dto != null)
            {
                return dto.StepLength;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取Control的Visible属性
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public List<Ufida.T.EAP.Domains.EnumItem> GetControlVisibleStatus()
        {
            return OptionsPage.GetControlVisibleStatusByOptions(OptionsPage.GetAccountOptions());
        }
        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="cbNeedApprove"></param>
        /// <param name="cbNeedSign"></param>
        /// <param name="cbIsSetAccountCodingByTradeKind"></param>
        /// <param name="codingLevel"></param>
        /// <param name="industryCode"></param>
        [AjaxMethod]
        public void NextStepMethod(bool cbNeedApprove, bool cbNeedSign, bool cbIsSetAccountCodingByTradeKind, string docType, String codingLevel, String industryCode)
        {
            AccInformationDTO informationDTO;
            IList<AccInformationDTO> lstInfomation = new List<AccInformationDTO>();
            // Only the first four options are gated on names from OptionsPage.GetName(); the
            // coding-level and trade-kind records are always added.
            IList<string> codes = OptionsPage.GetName();

            if (codes.Contains("IsBookkeepOnlyWhenVoucherAudit"))
            {
                informationDTO = new AccInformationDTO
                {
                    SysID = "FI",
                    InfoID = "443",
                    Name = "IsBookkeepOnlyWhenVoucherAudit",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2048"),
                    Type = "bool",
                    Value = cbNeedApprove ? "1" : "0",
                    Default = "0",
                    IsVisible = true,
                    IsEnable = true
                };
                lstInfomation.Add(informationDTO);
            }

            if (codes.Contains("IsPayOnlyWhenCashierSignature"))
            {
                informationDTO = new AccInformationDTO
                {
                    SysID = "FI",
                    InfoID = "444",
                    Name = "IsPayOnlyWhenCashierSignature",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2049"),
                    Type = "bool",
                    Value = cbNeedSign ? "1" : "0",
                    Default = "0",
                    IsVisible = true,
                    IsEnable = true
                };
                lstInfomation.Add(informationDTO);
            }

            if (codes.Contains("IsSetAccountCodingByTradeKind"))
            {
                informationDTO = new AccInformationDTO
                {
                    SysID = "FI",
                    InfoID = "459",
                    Name = "IsSetAccountCodingByTradeKind",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2053"),
                    Type = "bool",
                    Value = cbIsSetAccountCodingByTradeKind ? "1" : "0",
                    Default = "0",
                    IsVisible = true,
                    IsEnable = true
                };
                lstInfomation.Add(informationDTO);
            }

            if (codes.Contains("DocType"))
            {
                informationDTO = new AccInformationDTO
                {
                    SysID = "FI",
                    InfoID = "460",
                    Name = "DocType",
                    Caption = ResourceHelper.GetResourceValue("Account", "Account2059"),
                    Type = "enum",
                    Value = docType,
                    Default = "0",
                    IsVisible = true,
                    IsEnable = true
                };
                lstInfomation.Add(informationDTO);
            }
            informationDTO = new AccInformationDTO
            {
                SysID = "FI",
                InfoID = "442",
                Name = "AccountCodingLevelItemLength",
                Caption = ResourceHelper.GetResourceValue("Account", "Account2057"),
                Type = "string",
                Value = codingLevel,
                Default = "0",
                IsVisible = true,
                IsEnable = true
            };
            lstInfomation.Add(informationDTO);
            // The industry DTO is saved under FIOption before the TradeKind record is built and
            // the FIOptions list is saved, so it stays stored even if that later save fails.
            IndustryTypeDTO industryType = GetIndustryTypeByCode(industryCode);
            AccountValue.SaveAccount(AccountEnum.FIOption, industryType);

            // industryCode is stored as the TradeKind value, in addition to being used for the
            // lookup above.
            informationDTO = new AccInformationDTO
            {
                SysID = "FI",
                InfoID = "458",
                Name = "TradeKind",
                Caption = ResourceHelper.GetResourceValue("Account", "Account2051"),
                Type = "enum",
                Value = industryCode,
                Default = "0",
                IsVisible = true,
                IsEnable = true
            };
            lstInfomation.Add(informationDTO);

            AccountValue.SaveAccount(AccountEnum.FIOptions, lstInfomation);
        }

        #region Help Method

        /// <summary>
        /// Runs method and stores its result under name; if method throws, the exception is stored
        /// under the same key instead. Dictionary.Add rejects duplicate keys. So if name is already
        /// in dic, the Add in the try throws, the Add in the catch throws again, and that second
        /// exception escapes.
        /// </summary>
        private void callMethod(String name, Dictionary<string, Object> dic, Func<Object> method)
        {
            try
            {
                Object result = method.Invoke();
                dic.Add(name, result);
            }
            catch (Exception e)
            {
                dic.Add(name, e);
            }
        }

        #endregion
    }
}
