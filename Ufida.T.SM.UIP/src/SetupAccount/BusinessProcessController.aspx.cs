/*
 * Handles page-script calls for the business-process step of account setup. OnlyCombine scans the
 * GlobalCommon account settings for one entry and reports whether it is switched on.
 * GetCyvaRiaSpecialEditionType passes a question through to the account service. NextStepMethod
 * turns the page's dropdown, checkbox and radio values into six sales (SA) and purchase (PU)
 * setting records and hands them to AccountValue under UpgradeGuide in a single save. The methods
 * share no state, so they can be called in any order.
 */
using AjaxPro;
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.DTO.Account;
using Ufida.T.SM.Interface;

namespace Ufida.T.SM.UIP.SetupAccount
{
    /// <summary>
    /// 业务流程controller
    /// </summary>
    [AjaxNamespace("BusinessProcessController")]
    public class BusinessProcessController
    {
        /// <summary>
        /// 判断是否为合并报表
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.None)]
        public bool OnlyCombine()
        {
            bool result = false;
            // A null result from GetAccount becomes an empty list, so the loop runs zero times and
            // the method returns false.
            IList<AccInformationDTO> iListAccInfo = AccountValue.GetAccount(AccountEnum.GlobalCommon) ?? new List<AccInformationDTO>();
            foreach (AccInformationDTO accInfo in iListAccInfo)
            {
                // Only the first entry whose InfoID matches "321", ignoring case, is examined. The
                // loop breaks after it whether or not it is on, so later entries with the same
                // InfoID are never looked at.
                if (string.Equals(accInfo.InfoID, "321", StringComparison.OrdinalIgnoreCase))
                {
                    // The value must be exactly "1"; any other string, including null, leaves
                    // result false.
                    if (accInfo.Value != "1") break;
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取是否是美团专版
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public bool GetCyvaRiaSpecialEditionType()
        {
            // The service is fetched on each call rather than held in a field, and its boolean
            // goes straight back to the page.
            IAccountService accountService = ServiceFactory.getService<IAccountService>();
            return accountService.IsCyvariaType("");
        }
        /// <summary>
        /// Always builds exactly six records: entries 122 and 123, then two sales and two purchase
        /// workflow entries chosen by the dropdown values. Each branch reads only its own inputs.
        /// cbSalesBusinessMangment and cbSales are ignored unless DropDownListSalesval is "1", and
        /// rb1241 is ignored when it is. The purchase side works the same way, keyed on "3". The
        /// method returns true on every path that reaches the end; an exception from SaveAccount
        /// propagates instead.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.None)]
        public bool NextStepMethod(string DropDownListSalesval, string DropDownListBuyval, bool cbSalesBusinessMangment,
        bool cbBuyBusinessMangment, bool cbSales, bool cbBuy, bool rb1241, bool rb1251)
        {
            AccInformationDTO accInformationDTO;
            List<AccInformationDTO> lstValues = new List<AccInformationDTO>();

            // InfoID 122 is stored inverted against the dropdown. Selecting "1" gives "0", and any
            // other value, including null, gives "1". Entry 123 below does the same with "3".
            accInformationDTO = new AccInformationDTO { SysID = "SA", InfoID = "122", Name = "SAAccount", Caption = ResourceHelper.GetResourceValue("Account", "Account2079"), Type = "enum", Value = DropDownListSalesval == "1" ? "0" : "1", Default = "0", IsVisible = true, IsEnable = true };
            lstValues.Add(accInformationDTO);

            accInformationDTO = new AccInformationDTO { SysID = "PU", InfoID = "123", Name = "PUAccount", Caption = ResourceHelper.GetResourceValue("Account", "Account2080"), Type = "enum", Value = DropDownListBuyval == "3" ? "0" : "1", Default = "0", IsVisible = true, IsEnable = true };
            lstValues.Add(accInformationDTO);

            //业务流程
            if (DropDownListSalesval == "1")
            {
                accInformationDTO = new AccInformationDTO { SysID = "SA", InfoID = "99", Name = "SAWorkflow", Caption = ResourceHelper.GetResourceValue("Account", "Account1327"), Type = "enum", Value = cbSalesBusinessMangment ? "1" : "0", Default = "1", IsVisible = true, IsEnable = true };
                lstValues.Add(accInformationDTO);
                // The checkbox is inverted here: a checked cbSales stores "0", an unchecked one
                // stores "1", which is also the Default.
                accInformationDTO = new AccInformationDTO { SysID = "SA", InfoID = "120", Name = "SADefaultWorkflow", Caption = ResourceHelper.GetResourceValue("Account", "Account1248"), Type = "enum", Value = cbSales ? "0" : "1", Default = "1", IsVisible = true, IsEnable = true };
                lstValues.Add(accInformationDTO);
            }
            else
            {
                // With any other sales value, SAWorkflow is forced to "1" and InfoID 124 replaces
                // 120. Example: DropDownListSalesval "2" with rb1241 true gives 122="1", 99="1",
                // 124="0".
                accInformationDTO = new AccInformationDTO { SysID = "SA", InfoID = "99", Name = "SAWorkflow", Caption = ResourceHelper.GetResourceValue("Account", "Account1327"), Type = "enum", Value = "1", Default = "1", IsVisible = true, IsEnable = true };
                lstValues.Add(accInformationDTO);
                accInformationDTO = new AccInformationDTO { SysID = "SA", InfoID = "124", Name = "SAAccountDefaultWorkflow", Caption = ResourceHelper.GetResourceValue("Account", "Account2081"), Type = "enum", Value = rb1241 ? "0" : "1", Default = "1", IsVisible = true, IsEnable = true };
                lstValues.Add(accInformationDTO);
            }
            if (DropDownListBuyval == "3")
            {
                accInformationDTO = new AccInformationDTO { SysID = "PU", InfoID = "98", Name = "PUWorkflow", Caption = ResourceHelper.GetResourceValue("Account", "Account1328"), Type = "enum", Value = cbBuyBusinessMangment ? "1" : "0", Default = "1", IsVisible = true, IsEnable = true };
                lstValues.Add(accInformationDTO);
                accInformationDTO = new AccInformationDTO { SysID = "PU", InfoID = "121", Name = "PUDefaultWorkflow", Caption = ResourceHelper.GetResourceValue("Account", "Account1249"), Type = "enum", Value = cbBuy ? "0" : "1", Default = "1", IsVisible = true, IsEnable = true };
                lstValues.Add(accInformationDTO);
            }
            else
            {
                // This mirrors the sales else-branch: PUWorkflow is forced to "1", and InfoID 125
                // is taken from rb1251, inverted.
                accInformationDTO = new AccInformationDTO { SysID = "PU", InfoID = "98", Name = "PUWorkflow", Caption = ResourceHelper.GetResourceValue("Account", "Account1328"), Type = "enum", Value = "1", Default = "1", IsVisible = true, IsEnable = true };
                lstValues.Add(accInformationDTO);
                accInformationDTO = new AccInformationDTO { SysID = "PU", InfoID = "125", Name = "PUAccountDefaultWorkflow", Caption = ResourceHelper.GetResourceValue("Account", "Account2082"), Type = "enum", Value = rb1251 ? "0" : "1", Default = "1", IsVisible = true, IsEnable = true };
                lstValues.Add(accInformationDTO);
            }

            // All six records go out in one call after the list is complete, so a failure before
            // this line saves nothing.
            AccountValue.SaveAccount(AccountEnum.UpgradeGuide, lstValues);

            return true;
        }
    }
}
