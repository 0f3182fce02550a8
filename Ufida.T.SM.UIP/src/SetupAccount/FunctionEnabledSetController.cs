using AjaxPro;
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.DTO.Account;
using Ufida.T.SM.FunctionEnableSetting.Interface;

namespace Ufida.T.SM.UIP.SetupAccount
{
    /// <summary>
    /// 功能启用设置controller: the wizard's first step (SM/SetupAccount/FunctionEnabledSet.aspx, view
    /// SetupAccountFunctionEnabledSetView). It lists the functions to enable and keeps the ones chosen for the steps that
    /// follow: FunctionEnabledMain picks the next step from them (AccountEnum.MultiOption), FunctionEnabledOptions and
    /// FunctionEnabledFinishPage read and save them (AccountEnum.Function).
    /// </summary>
    [AjaxNamespace("FunctionEnabledSetController")]
    public class FunctionEnabledSetController
    {
        /// <summary>
        /// The functions that the wizard's steps act on, by the names of their account options.
        /// </summary>
        private static readonly string[] FunctionNames = { "StdAccount", "StdIERP", "PS", "Stock", "Ledger", "Asset", "TUFO", "Retail" };

        private IFunctionEnable functionEnableService = ServiceFactory.getService<IFunctionEnable>();

        /// <summary>
        /// 加载数据: "Functions", each function with its enabling (Value "1": enabled) as this wizard last chose it, else
        /// as the account set holds it.
        /// </summary>
        [AjaxMethod]
        public Dictionary<string, Object> LoadData()
        {
            IList<AccInformationDTO> chosen = AccountValue.GetAccount(AccountEnum.Function) ?? new List<AccInformationDTO>();
            List<AccInformationDTO> functions = FunctionNames
                .Select(name => chosen.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))
                    ?? functionEnableService.GetAccountInfo(string.Empty, name))
                .ToList();
            return new Dictionary<string, Object> { { "Functions", functions } };
        }

        /// <summary>
        /// 下一步: keeps the functions as the grid gives them (each with its Value, "1" to enable, and its period) for the
        /// steps that follow. A function that the wizard doesn't know is refused.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public bool NextStepMethod(List<AccInformationDTO> functions)
        {
            if (functions == null)
            {
                throw new ArgumentNullException("functions");
            }
            AccInformationDTO unknown = functions.FirstOrDefault(f => !FunctionNames.Contains(f.Name, StringComparer.OrdinalIgnoreCase));
            if (unknown != null)
            {
                throw new ArgumentException("No function " + unknown.Name + ".");
            }
            AccountValue.SaveAccount(AccountEnum.Function, functions);
            AccountValue.SaveAccount(AccountEnum.MultiOption, functions);
            return true;
        }
    }
}
