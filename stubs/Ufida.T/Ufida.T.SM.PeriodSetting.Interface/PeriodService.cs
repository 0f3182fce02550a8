// Stand-in for the platform's period setting service (IPeriodService), which no part holds: the account set's
// periods are the months of the calendar year.
using System;

namespace Ufida.T.SM.PeriodSetting.Interface
{
    public class PeriodService : IPeriodService
    {
        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetEnablePeriodInfo()
        {
            throw new NotImplementedException();
        }

        public bool IsTerminalProcess(DateTime voucherDate, string p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>The year of the date: the periods are the months of the calendar year.</summary>
        public int GetYear(DateTime loginDate)
        {
            return loginDate.Year;
        }

        public void GetPeriodInfo(short p0, short p1, ref Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodDTO)
        {
            throw new NotImplementedException();
        }

        public dynamic GetYears()
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetPeriodInfo(DateTime loginDate)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetPrevPeriodInfo(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO currentPeriodInfo)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetFirstPeriodInfo()
        {
            throw new NotImplementedException();
        }

        public string GetEnableYearAndPeriod()
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> GetPeriodOnlyList(object enableYear)
        {
            throw new NotImplementedException();
        }

        public int GetPeriod(object loginDate)
        {
            throw new NotImplementedException();
        }

        public int GetPeriodInfo(int p0, int p1, out Ufida.T.SM.PeriodSetting.DTO.PeriodDTO aPeriodInfo)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO FindDTOByID(string accountDSName, string value)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.List<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> GetTerminalProcessedPeriods(string accountDSName, string periodType)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetNextPeriodInfo(string accountDSName, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO p1)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetFirstNoTerminalPeriodByMarketOrg(string p0, int _selectedMarketingOrganId)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetLatestTerminalPeriodByMarketingOrgan(string p0, int _selectedMarketingOrganId)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable GetPeriodInfoByMarketingOrgan(string dataSource, int currentYear, int currentMarketingID)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetPreNumPeriodInfo(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO lastPeriodDTO, int p1)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> GetIntervalPeriod(object p0, object p1)
        {
            throw new NotImplementedException();
        }
    }
}
