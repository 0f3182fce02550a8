// Stand-in for the platform's period carry-forward service (IPeroidCarryForward), which no part holds: it keeps the state
// of the carry-forward that the pages poll and checks a carry-forward's (or its cancelling's) account set and period against
// the account and period services; the carry-forward itself (a new account set from an old one's data) is an
// engine that is not rebuilt.
using System;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.EAP.Interface
{
    public class PeroidCarryForwardService : IPeroidCarryForward
    {
        private CarryForwardStateInf state = new CarryForwardStateInf { Message = string.Empty, Success = false, OccurException = false };

        /// <summary>No carry-forward running: no message, not succeeded, no fault.</summary>
        public void ClearCarryForwordState()
        {
            state = new CarryForwardStateInf { Message = string.Empty, Success = false, OccurException = false };
        }

        public CarryForwardStateInf GetCarryForwordState()
        {
            return new CarryForwardStateInf { Message = state.Message, Success = state.Success, OccurException = state.OccurException };
        }

        public void PeroidCarryForward(AccountStruct accStruct, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO originalPeriodInfo, AccountStruct changedAccountInfo, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodInfo, out string state, bool cfWithGLD, bool cfWithArapD, bool p7, bool p8, bool p9, string p10, System.Security.Principal.WindowsIdentity winIdentity, string hostAndPort)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the period (year IYear, period IID) can be carried forward from the account set of the number:
        /// the account set is one the account service holds, not yet carried forward, and the period is one of its months.</summary>
        public bool PeroidValidate(AccountStruct accStruct, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO originalPeriodInfo)
        {
            var accounts = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.CommonInterface.SystemManagement.IAccount>();
            AccountStruct account = accounts.GetAccountByAccNum(accStruct.AccountNum.ToString());
            if (account == null || accounts.IsCarryPerioded(account.DsName))
            {
                return false;
            }
            int period = Convert.ToInt32((object)originalPeriodInfo.IID);
            return period >= 1 && period <= 12 && Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.PeriodSetting.Interface.IPeriodService>()
                .FindDTOByID(account.DsName, (originalPeriodInfo.IYear * 100 + period).ToString()) != null;
        }

        /// <summary>Whether the carry-forward of the account set's data source can be cancelled: only where it was carried
        /// forward (the state then empty; else it says why not).</summary>
        public bool UnPeroidCarryForward(AccountStruct actStruct, out string state)
        {
            bool carried = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.CommonInterface.SystemManagement.IAccount>().IsCarryPerioded(actStruct.DsName);
            state = carried ? string.Empty : "The account set has not been carried forward.";
            return carried;
        }
    }
}
