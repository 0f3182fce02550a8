// Stand-in for Ufida.T.SM.PeriodSetting.Interface.IPeriodService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.PeriodSetting.Interface
{
    public interface IPeriodService
    {
        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetEnablePeriodInfo();

        bool IsTerminalProcess(DateTime voucherDate, string p1);

        int GetYear(DateTime loginDate);

        void GetPeriodInfo(short p0, short p1, ref Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodDTO);

        dynamic GetYears();

        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetPeriodInfo(DateTime loginDate);

        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetPrevPeriodInfo(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO currentPeriodInfo);

        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetFirstPeriodInfo();

        string GetEnableYearAndPeriod();

        System.Collections.Generic.IList<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> GetPeriodOnlyList(object enableYear);

        int GetPeriod(object loginDate);

        int GetPeriodInfo(int p0, int p1, out Ufida.T.SM.PeriodSetting.DTO.PeriodDTO aPeriodInfo);

        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO FindDTOByID(string accountDSName, string value);

        System.Collections.Generic.List<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> GetTerminalProcessedPeriods(string accountDSName, string periodType);

        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetNextPeriodInfo(string accountDSName, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO p1);

        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetFirstNoTerminalPeriodByMarketOrg(string p0, int _selectedMarketingOrganId);

        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetLatestTerminalPeriodByMarketingOrgan(string p0, int _selectedMarketingOrganId);

        Ufida.T.EAP.Data.UFTable GetPeriodInfoByMarketingOrgan(string dataSource, int currentYear, int currentMarketingID);

        Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetPreNumPeriodInfo(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO lastPeriodDTO, int p1);

        System.Collections.Generic.IList<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> GetIntervalPeriod(object p0, object p1);
    }
}
