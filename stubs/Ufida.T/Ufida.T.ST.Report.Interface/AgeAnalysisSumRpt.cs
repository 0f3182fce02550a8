// Stand-in for the stock age analysis report's IAgeAnalysisSumRpt, which no part holds: keeps each side's day
// boundaries in memory and names each interval from them.
using System.Collections;
using System.Collections.Generic;

namespace Ufida.T.ST.Report.Interface
{
    public class AgeAnalysisSumRpt : IAgeAnalysisSumRpt
    {
        private readonly Dictionary<int, ArrayList> intervals = new Dictionary<int, ArrayList>();

        /// <summary>Keeps the boundaries of one side (isArFlag); the report run and plan that the caller names don't change them.</summary>
        public void UpdateInterval(ArrayList arList, int isArFlag, string taskSessionID, string solutionID)
        {
            lock (intervals)
            {
                intervals[isArFlag] = new ArrayList(arList ?? new ArrayList());
            }
        }

        public ArrayList GetInterval(int isArFlag)
        {
            lock (intervals)
            {
                ArrayList days;
                return intervals.TryGetValue(isArFlag, out days) ? new ArrayList(days) : new ArrayList();
            }
        }

        /// <summary>"1-30", "31-60", ...: each interval runs from the day after the boundary before it to its own.</summary>
        public ArrayList GetIntervalName(ArrayList daysList)
        {
            var names = new ArrayList();
            int from = 1;
            foreach (object day in daysList)
            {
                int to = System.Convert.ToInt32(day);
                names.Add(from + "-" + to);
                from = to + 1;
            }
            return names;
        }
    }
}
