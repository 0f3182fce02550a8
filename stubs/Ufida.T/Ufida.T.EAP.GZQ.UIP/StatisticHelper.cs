// Stand-in for Ufida.T.EAP.GZQ.UIP.StatisticHelper, the usage statistics of the collaboration pages (sent to the maker's
// statistics server, which is not rebuilt): the counts of page opens and actions by code, kept in memory.
using System.Collections.Generic;

namespace Ufida.T.EAP.GZQ.UIP
{
    public class StatisticHelper
    {
        private static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

        public static void RecordPageOpen(string p0)
        {
            Record(p0);
        }

        public static void RecordAction(string p0)
        {
            Record(p0);
        }

        private static void Record(string code)
        {
            lock (counts)
            {
                int count;
                counts.TryGetValue(code ?? "", out count);
                counts[code ?? ""] = count + 1;
            }
        }
    }
}
