// Stand-in for the finance module's opening balance synchronisation service (IPeriodBeginSyncService), which no part
// holds: which modules' opening balances can be carried into the general ledger's, from the functions that the account
// set enabled (IFunctionEnable: the option of the function's name, "1" where enabled). The carrying itself is the finance
// module's platform controllers', not rebuilt.
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.FunctionEnableSetting.Interface;

namespace Ufida.T.SM.FC.DTO.PeriodBeginSync
{
    public class PeriodBeginSyncService : IPeriodBeginSyncService
    {
        /// <summary>With the general ledger enabled (StdAccount or Ledger), each module that is enabled: cash and bank (CS),
        /// receivables and payables (PS or StdIERP), stock with its purchase receipts and delivered goods (Stock), assets
        /// (Asset); none without the ledger.</summary>
        public ModuleSyncInfo GetModuleSyncInfo()
        {
            var functions = Ufida.T.EAP.Aop.ServiceFactory.getService<IFunctionEnable>();
            System.Func<string, bool> enabled = name => functions.GetAccountInfo(string.Empty, name).Value == "1";
            bool ledger = enabled("StdAccount") || enabled("Ledger");
            bool stock = ledger && enabled("Stock");
            return new ModuleSyncInfo
            {
                IsCashBankSync = ledger && enabled("CS"),
                IsARAPSync = ledger && (enabled("PS") || enabled("StdIERP")),
                IsStockSync = stock,
                IsPurRecSync = stock,
                IsDeliveryInventorySync = stock,
                IsAMSync = ledger && enabled("Asset")
            };
        }
    }
}
