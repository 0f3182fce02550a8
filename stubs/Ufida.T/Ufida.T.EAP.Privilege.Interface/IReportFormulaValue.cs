// Stand-in for Ufida.T.EAP.Privilege.Interface.IReportFormulaValue, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IReportFormulaValue
    {
        bool UpdateReportFormulaValue(string reportId, string formulaTemplateId, string detailContent, int curSheet);
    }
}
