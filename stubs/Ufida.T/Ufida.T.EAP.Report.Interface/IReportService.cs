// Stand-in for Ufida.T.EAP.Report.Interface.IReportService, the report service: written from its callers.
using System.Collections.Generic;

namespace Ufida.T.EAP.Report.Interface
{
    public interface IReportService
    {
        void ExpressionSyntaxCheck(string sValue, out string result);

        List<string> GetObjFromSession<T>(string sessionID);

        Ufida.T.EAP.Aop.ReportSolution GetReportSolution(string reportId, string empty);

        IList<Ufida.T.EAP.Report.DTO.ReportTableCol> GetOnlyReportTableColsByName(string reportName, object p1, bool p2);
    }
}
