// Stand-in for Ufida.T.EAP.Print.Print4NetPages.PrintTaskMeta, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Print.Print4NetPages
{
    public class PrintTaskMeta
    {
        public PrintTaskMeta()
        {
        }

        public PrintTaskMeta(string printclass, string actionType, string printDirName, string vouchername, string templateid, string taskSessionID, PrintTaskType printTaskType)
        {
            throw new NotImplementedException();
        }
    }
}
