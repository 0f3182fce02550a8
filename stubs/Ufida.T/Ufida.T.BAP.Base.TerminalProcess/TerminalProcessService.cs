// Stand-in for the platform's terminal (period-end) process service (ITerminalProcessService), which no part holds: in
// memory, the processing of a kind ("FI") does the periods one after another from the enable period, as the period
// service (PeriodService) keeps them; each run's state, with the errors that refused it, is kept for GetExcuteState.
using System;
using System.Collections.Generic;
using Ufida.T.SM.PeriodSetting.DTO;

namespace Ufida.T.BAP.Base.TerminalProcess
{
    public class TerminalProcessService : ITerminalProcessService
    {
        private readonly Dictionary<string, TerminalProcessState> states = new Dictionary<string, TerminalProcessState>();

        private static Ufida.T.SM.PeriodSetting.Interface.PeriodService Periods
        {
            get { return (Ufida.T.SM.PeriodSetting.Interface.PeriodService)Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.PeriodSetting.Interface.IPeriodService>(); }
        }

        /// <summary>The errors that refuse processing the period: it must be the first that the kind has not done.</summary>
        private static List<string> ValidateProcess(string kind, PeriodDTO period)
        {
            var errors = new List<string>();
            PeriodDTO first = Periods.GetFirstNoTerminalPeriodByMarketOrg(kind, 1);
            if (period == null || period.ID != first.ID)
            {
                errors.Add("The period to process is not " + Label(first) + ", the first not yet processed.");
            }
            return errors;
        }

        // The period as the page shows it: year.period (2025.03).
        private static string Label(PeriodDTO period)
        {
            return period.CurrentYear + "." + period.CurrentPeriod.ToString().PadLeft(2, '0');
        }

        private void Keep(string kind, bool isTerminalProcess, string code, List<string> errors)
        {
            lock (states)
            {
                states[kind + "|" + isTerminalProcess] = new TerminalProcessState
                {
                    StateCode = code + (errors.Count == 0 ? "Succeed" : "Failed"),
                    ValidateErrorCodes = new List<string>(),
                    ValidateErrorMessages = errors
                };
            }
        }

        /// <summary>Checks that the period can be processed (the ledger's window then goes on with it); processes nothing.</summary>
        public void TerminalProcessValidate(bool p0, string p1, PeriodDTO currentPeriod, Dictionary<string, bool> conditionsOption)
        {
            Keep(p1, true, "TerminalProcessValidate", ValidateProcess(p1, currentPeriod));
        }

        /// <summary>Marks the period done where it is the first that the kind has not done.</summary>
        public void TerminalProcess(string p0, PeriodDTO currentPeriod, Dictionary<string, bool> conditionsOption)
        {
            List<string> errors = ValidateProcess(p0, currentPeriod);
            if (errors.Count == 0)
            {
                Periods.SetTerminalProcessed(p0, currentPeriod, true);
            }
            Keep(p0, true, "TerminalProcess", errors);
        }

        /// <summary>The state of the kind's last processing (or undoing); null where none ran.</summary>
        public TerminalProcessState GetExcuteState(string p0, bool isTerminalProcess)
        {
            lock (states)
            {
                TerminalProcessState state;
                return states.TryGetValue(p0 + "|" + isTerminalProcess, out state) ? state : null;
            }
        }

        /// <summary>Undoes the kind's latest done period, where the period given is it.</summary>
        public void UnTerminalProcess(string p0, PeriodDTO latestTerminalPeriodDTO, Dictionary<string, bool> conditionsOption)
        {
            var errors = new List<string>();
            PeriodDTO latest = Periods.GetLatestTerminalPeriodByMarketingOrgan(p0, 1);
            if (latest == null || latestTerminalPeriodDTO == null || latest.ID != latestTerminalPeriodDTO.ID)
            {
                errors.Add(latest == null ? "No period has been processed." : "The period to undo is not " + Label(latest) + ", the latest processed.");
            }
            else
            {
                Periods.SetTerminalProcessed(p0, latest, false);
            }
            Keep(p0, false, "UnTerminalProcess", errors);
        }
    }
}
