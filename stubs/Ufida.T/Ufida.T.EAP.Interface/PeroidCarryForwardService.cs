// Stand-in for the platform's period carry-forward service (IPeroidCarryForward), which no part holds: it keeps the state
// of the carry-forward that the pages poll; the carry-forward itself (a new account set from an old one's data) is an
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

        public bool PeroidValidate(AccountStruct accStruct, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO originalPeriodInfo)
        {
            throw new NotImplementedException();
        }

        public bool UnPeroidCarryForward(AccountStruct actStruct, out string state)
        {
            throw new NotImplementedException();
        }
    }
}
