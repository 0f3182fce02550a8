// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.SearchPlanInfo, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public class SearchPlanInfo
    {
        public DataRow SearchPlanItems { get; set; }
    }
}
