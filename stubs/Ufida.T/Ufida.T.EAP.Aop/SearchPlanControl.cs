// Stand-in for Ufida.T.EAP.Aop.SearchPlanControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class SearchPlanControl
    {
        public Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo SearchPlan { get; set; }
        public bool Enabled { get; set; }
        public object SearchPlanSQLWhere { get; set; }
    }
}
