// Stand-in for the platform's customer management report service (ICMCommonService): keeps in memory the interval
// bounds set for each report's field, and names each interval from the bound before it to its own bound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Ufida.T.CM.Interface
{
    public class CMCommonService : ICMCommonService
    {
        private readonly Dictionary<string, ArrayList> intervals = new Dictionary<string, ArrayList>(StringComparer.OrdinalIgnoreCase);

        private static string Key(string reportName, string fieldName)
        {
            return reportName + "\n" + fieldName;
        }

        public void UpdateInterval(ArrayList arList, string reportName, string fieldName)
        {
            lock (intervals)
            {
                intervals[Key(reportName, fieldName)] = new ArrayList(arList ?? new ArrayList());
            }
        }

        public ArrayList GetInterval(string reportName, string fieldName)
        {
            lock (intervals)
            {
                ArrayList list;
                return intervals.TryGetValue(Key(reportName, fieldName), out list) ? new ArrayList(list) : new ArrayList();
            }
        }

        /// <summary>"from-to" for each bound, from the bound before it (0 for the first); devValue 1 counts whole numbers.</summary>
        public ArrayList GetIntervalName(ArrayList daysList, decimal devValue)
        {
            string format = devValue == 1 ? "0" : "0.00";
            var names = new ArrayList();
            decimal from = 0;
            foreach (object bound in daysList)
            {
                decimal to = Convert.ToDecimal(bound, CultureInfo.InvariantCulture);
                names.Add(from.ToString(format, CultureInfo.InvariantCulture) + "-" + to.ToString(format, CultureInfo.InvariantCulture));
                from = to;
            }
            return names;
        }
    }
}
