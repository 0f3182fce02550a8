// Stand-in for Ufida.T.BAP.Base.TerminalProcess.ITerminalProcessService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Base.TerminalProcess
{
    public interface ITerminalProcessService
    {
        void TerminalProcessValidate(bool p0, string p1, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO currentPeriod, Dictionary<string, bool> conditionsOption);

        void TerminalProcess(string p0, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO currentPeriod, Dictionary<string, bool> conditionsOption);

        TerminalProcessState GetExcuteState(string p0, bool isTerminalProcess);

        void UnTerminalProcess(string p0, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO latestTerminalPeriodDTO, Dictionary<string, bool> conditionsOption);
    }
}
