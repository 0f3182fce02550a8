// Stand-in for the platform's period setting service (IPeriodService), which no part holds: the account set's
// periods are the months of the calendar year, from January of the year of its enable period (the account option
// EnablePeriod, yyyy-MM); a period's ID is yyyyMM. The periods that the terminal (period-end) processing of each kind has
// done run on from the enable period, kept in memory (SetTerminalProcessed, which the terminal process service calls).
using System;

namespace Ufida.T.SM.PeriodSetting.Interface
{
    public class PeriodService : IPeriodService
    {
        /// <summary>The period in which the account set was enabled: the account option EnablePeriod ("yyyy-MM").</summary>
        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetEnablePeriodInfo()
        {
            var options = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>();
            string text = Convert.ToString(options.GetAccValue(null, "EnablePeriod"));
            DateTime enabled;
            if (!DateTime.TryParseExact(text, "yyyy-MM", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out enabled))
            {
                throw new InvalidOperationException("The account option EnablePeriod (yyyy-MM) is not set.");
            }
            return Period(enabled.Year, enabled.Month);
        }

        /// <summary>The month of the year as a period; its ID is yyyyMM.</summary>
        private static Ufida.T.SM.PeriodSetting.DTO.PeriodDTO Period(int year, int month)
        {
            var begin = new DateTime(year, month, 1);
            return new Ufida.T.SM.PeriodSetting.DTO.PeriodDTO
            {
                ID = year * 100 + month,
                CurrentYear = year,
                CurrentPeriod = month,
                ICurrentYear = year,
                IID = month,
                DBegin = begin,
                BeginDate = begin,
                EndDate = begin.AddMonths(1).AddDays(-1)
            };
        }

        /// <summary>The period of an ID (yyyyMM), or null where the ID is none.</summary>
        private static Ufida.T.SM.PeriodSetting.DTO.PeriodDTO PeriodOfId(object id)
        {
            int value;
            return int.TryParse(Convert.ToString(id), out value) && value % 100 >= 1 && value % 100 <= 12 ? Period(value / 100, value % 100) : null;
        }

        /// <summary>Whether the kind's terminal processing ("Biz", "FI") has done the period (month) of the date.</summary>
        public bool IsTerminalProcess(DateTime voucherDate, string p1)
        {
            int latest = LatestTerminal(p1);
            return latest != 0 && voucherDate.Year * 100 + voucherDate.Month <= latest;
        }

        /// <summary>The year of the date: the periods are the months of the calendar year.</summary>
        public int GetYear(DateTime loginDate)
        {
            return loginDate.Year;
        }

        /// <summary>The period of the year and month, with whether the business processing has closed it.</summary>
        public void GetPeriodInfo(short p0, short p1, ref Ufida.T.SM.PeriodSetting.DTO.PeriodDTO periodDTO)
        {
            periodDTO = WithTerminalState("Biz", Period(p0, p1));
        }

        /// <summary>The account set's years, one row each (column CurrentYear): from the enable period's year to this
        /// year, or to the enable year where that is later.</summary>
        public dynamic GetYears()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("CurrentYear", typeof(int));
            int first = GetEnablePeriodInfo().CurrentYear;
            for (int year = first; year <= Math.Max(first, DateTime.Today.Year); year++)
            {
                table.Rows.Add(year);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>The period (month) that holds the date.</summary>
        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetPeriodInfo(DateTime loginDate)
        {
            return Period(loginDate.Year, loginDate.Month);
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetPrevPeriodInfo(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO currentPeriodInfo)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetFirstPeriodInfo()
        {
            throw new NotImplementedException();
        }

        /// <summary>The enable period as "year.period" (2025.3).</summary>
        public string GetEnableYearAndPeriod()
        {
            var enabled = GetEnablePeriodInfo();
            return enabled.CurrentYear + "." + enabled.CurrentPeriod;
        }

        /// <summary>The periods (months) of the year, each coded by its ID (yyyyMM); none for a year before the account
        /// set's first (the enable period's).</summary>
        public System.Collections.Generic.IList<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> GetPeriodOnlyList(object enableYear)
        {
            int year = Convert.ToInt32(enableYear);
            var periods = new System.Collections.Generic.List<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO>();
            for (int month = 1; year >= GetEnablePeriodInfo().CurrentYear && year <= 9999 && month <= 12; month++)
            {
                var period = Period(year, month);
                period.Code = period.ID.ToString();
                periods.Add(period);
            }
            return periods;
        }

        /// <summary>The period (month) of the date.</summary>
        public int GetPeriod(object loginDate)
        {
            return Convert.ToDateTime(loginDate).Month;
        }

        /// <summary>The period of the year and month: 0 and the period where the month is one (1-12), else -1 and null.</summary>
        public int GetPeriodInfo(int p0, int p1, out Ufida.T.SM.PeriodSetting.DTO.PeriodDTO aPeriodInfo)
        {
            aPeriodInfo = p0 >= 1 && p0 <= 9999 && p1 >= 1 && p1 <= 12 ? Period(p0, p1) : null;
            return aPeriodInfo == null ? -1 : 0;
        }

        /// <summary>The period of the ID (yyyyMM); null where the ID is none.</summary>
        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO FindDTOByID(string accountDSName, string value)
        {
            return PeriodOfId(value);
        }

        public System.Collections.Generic.List<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> GetTerminalProcessedPeriods(string accountDSName, string periodType)
        {
            throw new NotImplementedException();
        }

        /// <summary>The period (month) after the given one.</summary>
        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetNextPeriodInfo(string accountDSName, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO p1)
        {
            DateTime next = new DateTime(p1.CurrentYear, p1.CurrentPeriod, 1).AddMonths(1);
            return Period(next.Year, next.Month);
        }

        /// <summary>The latest period (yyyyMM) that the terminal (period-end) processing of each kind ("FI", "Biz") has
        /// done; the done periods run on from the enable period. One account set of one marketing organ: the periods
        /// that the terminal process service hands in name no organ.</summary>
        private readonly System.Collections.Generic.Dictionary<string, int> latestTerminal = new System.Collections.Generic.Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private int LatestTerminal(string kind)
        {
            int latest;
            lock (latestTerminal)
            {
                return latestTerminal.TryGetValue(kind ?? string.Empty, out latest) ? latest : 0;
            }
        }

        /// <summary>The period with its terminal states: FiTerminalState 1 where the kind's processing has done it,
        /// IsBizTerminalClosing where the business processing ("Biz") has (none before the enable period).</summary>
        private Ufida.T.SM.PeriodSetting.DTO.PeriodDTO WithTerminalState(string kind, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO period)
        {
            bool started = period.ID >= GetEnablePeriodInfo().ID;
            period.FiTerminalState = started && period.ID <= LatestTerminal(kind) ? 1 : 0;
            period.IsBizTerminalClosing = started && period.ID <= LatestTerminal("Biz");
            return period;
        }

        /// <summary>Marks the period done by the kind's terminal processing (it must be the first not done), or, undone,
        /// the kind's latest done period as not done (the period before it becomes the latest).</summary>
        public void SetTerminalProcessed(string kind, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO period, bool done)
        {
            lock (latestTerminal)
            {
                if (done)
                {
                    latestTerminal[kind] = period.ID;
                }
                else
                {
                    var before = GetPreNumPeriodInfo(period, 1);
                    latestTerminal[kind] = before == null || before.ID < GetEnablePeriodInfo().ID ? 0 : before.ID;
                }
            }
        }

        /// <summary>The first period that the kind's terminal processing has not done: the enable period where it has done none.</summary>
        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetFirstNoTerminalPeriodByMarketOrg(string p0, int _selectedMarketingOrganId)
        {
            int latest = LatestTerminal(p0);
            return WithTerminalState(p0, latest == 0 ? GetEnablePeriodInfo() : GetNextPeriodInfo(null, PeriodOfId(latest)));
        }

        /// <summary>The latest period that the kind's terminal processing has done; null where it has done none.</summary>
        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetLatestTerminalPeriodByMarketingOrgan(string p0, int _selectedMarketingOrganId)
        {
            int latest = LatestTerminal(p0);
            return latest == 0 ? null : WithTerminalState(p0, PeriodOfId(latest));
        }

        /// <summary>The periods of the year, a row each: currentperiod, begindate, enddate and FiTerminalState (1 where the
        /// financial terminal processing has done the period, else 0).</summary>
        public Ufida.T.EAP.Data.UFTable GetPeriodInfoByMarketingOrgan(string dataSource, int currentYear, int currentMarketingID)
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("currentperiod", typeof(int));
            table.Columns.Add("begindate", typeof(DateTime));
            table.Columns.Add("enddate", typeof(DateTime));
            table.Columns.Add("FiTerminalState", typeof(int));
            foreach (var period in GetPeriodOnlyList(currentYear))
            {
                table.Rows.Add(period.CurrentPeriod, period.BeginDate, period.EndDate, WithTerminalState("FI", period).FiTerminalState);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>The period the number of periods before the given one; null where that falls before the account set's
        /// first year (the enable period's), whose periods the account set holds.</summary>
        public Ufida.T.SM.PeriodSetting.DTO.PeriodDTO GetPreNumPeriodInfo(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO lastPeriodDTO, int p1)
        {
            DateTime month = new DateTime(lastPeriodDTO.CurrentYear, lastPeriodDTO.CurrentPeriod, 1).AddMonths(-p1);
            return month.Year < GetEnablePeriodInfo().CurrentYear ? null : Period(month.Year, month.Month);
        }

        /// <summary>The periods from the one of the first ID to the one of the second, both included.</summary>
        public System.Collections.Generic.IList<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO> GetIntervalPeriod(object p0, object p1)
        {
            var periods = new System.Collections.Generic.List<Ufida.T.SM.PeriodSetting.DTO.PeriodDTO>();
            var begin = PeriodOfId(p0);
            var end = PeriodOfId(p1);
            for (var period = begin; period != null && end != null && period.DBegin <= end.DBegin; period = Period(period.DBegin.AddMonths(1).Year, period.DBegin.AddMonths(1).Month))
            {
                periods.Add(period);
            }
            return periods;
        }
    }
}
