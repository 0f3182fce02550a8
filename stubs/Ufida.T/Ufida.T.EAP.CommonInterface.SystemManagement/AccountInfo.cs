// Stand-in for Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.CommonInterface.SystemManagement
{
    public class AccountInfo
    {
        public Ufida.T.EAP.DataStruct.Context.AccountInfoDTO GetAccountInfo(string empty, string p1)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetFirstNoTerminalProcessedPeriod()
        {
            throw new NotImplementedException();
        }

        public void Update(Ufida.T.EAP.DataStruct.Context.AccountInfoDTO dto)
        {
            throw new NotImplementedException();
        }

        public int GetQuantityDecimalDigits(string p0)
        {
            throw new NotImplementedException();
        }

        public int GetConRateDecimalDigits(string p0)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO getChildDto(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
