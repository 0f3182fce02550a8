// Stand-in for Ufida.T.EAP.Aop.ReportSolution, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class ReportSolution
    {
        public object IdSearchPlan { get; set; }
        public dynamic SearchName { get; set; }
        public System.Collections.Generic.IList<Ufida.T.EAP.Report.DTO.ReportTableCol> TableCols { get; set; }
    }
}
