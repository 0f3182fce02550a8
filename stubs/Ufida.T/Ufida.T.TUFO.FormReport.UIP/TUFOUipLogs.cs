// Stand-in for Ufida.T.TUFO.FormReport.UIP.TUFOUipLogs, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.UIP
{
    public class TUFOUipLogs
    {
        public TUFOUipLogs()
        {
        }

        public TUFOUipLogs(string p0, string resultFile)
        {
            throw new NotImplementedException();
        }

        public void addContent(string partialString)
        {
            throw new NotImplementedException();
        }

        public void writeLogs()
        {
            throw new NotImplementedException();
        }
    }
}
