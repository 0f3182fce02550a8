// Stand-in for Ufida.T.ARAP.Report.Interface.IArapAgeAnalysisSumRpt, which no part holds: written from its callers.
using System;

namespace Ufida.T.ARAP.Report.Interface
{
    public interface IArapAgeAnalysisSumRpt
    {
        void UpdateInterval(System.Collections.ArrayList arList, int isArFlag);

        System.Collections.ArrayList GetInterval(int isArFlag);

        System.Collections.ArrayList GetIntervalName(System.Collections.ArrayList daysList);
    }
}
