// Stand-in for Ufida.T.GL.Report.Interface.IAgeAnalysisSumRpt, which no part holds: written from its callers.
using System;

namespace Ufida.T.GL.Report.Interface
{
    public interface IAgeAnalysisSumRpt
    {
        System.Collections.ArrayList GetInterval(int souceType);

        System.Collections.ArrayList GetIntervalName(System.Collections.ArrayList arInterval);

        void UpdateInterval(System.Collections.ArrayList arList, int flag);
    }
}
