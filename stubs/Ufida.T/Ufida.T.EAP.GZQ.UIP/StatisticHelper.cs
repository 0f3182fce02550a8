// Stand-in for Ufida.T.EAP.GZQ.UIP.StatisticHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.GZQ.UIP
{
    public class StatisticHelper
    {
        public static void RecordPageOpen(string p0)
        {
            throw new NotImplementedException();
        }

        public static void RecordAction(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
