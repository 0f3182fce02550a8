// Stand-in for Ufida.T.UIP.UA.SCMListPrintHelper, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.UIP.UA
{
    public class SCMListPrintHelper
    {
        public string GetListPrintDataByColumnName(string columnName, string action, DataTable dt)
        {
            throw new NotImplementedException();
        }
    }
}
