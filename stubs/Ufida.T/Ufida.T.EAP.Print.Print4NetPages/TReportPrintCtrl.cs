// Stand-in for Ufida.T.EAP.Print.Print4NetPages.TReportPrintCtrl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Print.Print4NetPages
{
    public class TReportPrintCtrl
    {
        public TReportPrintCtrl()
        {
        }

        public TReportPrintCtrl(string vouchername)
        {
            throw new NotImplementedException();
        }

        public string RemoveNullData4GLZhangBu(string templateidlist, string userID, string taskSessionID)
        {
            throw new NotImplementedException();
        }
    }
}
