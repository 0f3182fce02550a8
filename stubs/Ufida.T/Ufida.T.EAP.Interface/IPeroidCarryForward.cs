// Stand-in for Ufida.T.EAP.Interface.IPeroidCarryForward, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IPeroidCarryForward
    {
        void ClearCarryForwordState();

        Ufida.T.EAP.ErrorInfo.CarryForwardStateInf GetCarryForwordState();

        void PeroidCarryForward(Ufida.T.EAP.DataStruct.Context.AccountStruct accStruct, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO originalPeriodInfo, Ufida.T.EAP.DataStruct.Context.AccountStruct changedAccountInfo, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodInfo, out string state, bool cfWithGLD, bool cfWithArapD, bool p7, bool p8, bool p9, string p10, System.Security.Principal.WindowsIdentity winIdentity, string hostAndPort);

        bool PeroidValidate(Ufida.T.EAP.DataStruct.Context.AccountStruct accStruct, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO originalPeriodInfo);

        bool UnPeroidCarryForward(Ufida.T.EAP.DataStruct.Context.AccountStruct actStruct, out string state);
    }
}
