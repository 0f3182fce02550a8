// Stand-in for Ufida.T.ST.Report.Interface.IAgeAnalysisSumRpt, the stock age analysis report's interval service, which no part holds: written from its callers.
using System.Collections;

namespace Ufida.T.ST.Report.Interface
{
    public interface IAgeAnalysisSumRpt
    {
        ArrayList GetInterval(int isArFlag);

        ArrayList GetIntervalName(ArrayList daysList);

        void UpdateInterval(ArrayList arList, int isArFlag, string taskSessionID, string solutionID);
    }
}
