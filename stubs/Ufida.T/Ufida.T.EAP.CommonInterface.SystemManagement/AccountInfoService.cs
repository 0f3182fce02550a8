// Stand-in for the platform's implementation of AccountInfo: the account set's options, kept by the account option
// service (IAccountOptionService), so that both see the same values.
using System;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.AccountOption.Interface;

namespace Ufida.T.EAP.CommonInterface.SystemManagement
{
    public class AccountInfoService : AccountInfo
    {
        private static IAccountOptionService Options
        {
            get { return Ufida.T.EAP.Aop.ServiceFactory.getService<IAccountOptionService>(); }
        }

        /// <summary>The option of the name; one with no value where the account set holds none.</summary>
        public AccountInfoDTO GetAccountInfo(string sysID, string name)
        {
            var info = Options.GetAccountInfo(sysID, name);
            return new AccountInfoDTO { SysID = sysID, Name = name, Value = info == null ? null : info.Value };
        }

        public void Update(AccountInfoDTO dto)
        {
            Options.Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { SysID = dto.SysID, Name = dto.Name, Value = dto.Value });
        }

        public int GetQuantityDecimalDigits(string p0)
        {
            return Options.GetQuantityDecimalDigits(p0);
        }

        /// <summary>The digits of a conversion rate that the option of the name (ProportionRatePrecision) sets.</summary>
        public int GetConRateDecimalDigits(string p0)
        {
            return Options.GetPriceDecimalDigits(p0);
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetFirstNoTerminalProcessedPeriod()
        {
            throw new NotImplementedException();
        }

        /// <summary>The carry-forward's period of the same values as the period.</summary>
        public Ufida.T.SM.CarryForward.DTO.PeriodDTO getChildDto(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO period)
        {
            if (period == null)
            {
                return null;
            }
            var child = new Ufida.T.SM.CarryForward.DTO.PeriodDTO();
            foreach (var property in typeof(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO).GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(child, property.GetValue(period, null), null);
                }
            }
            return child;
        }
    }
}
