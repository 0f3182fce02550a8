// Stand-in for Ufida.T.TUFO.FormReport.Interface.IReportFormulaExtend, which no part holds: written from its callers.

namespace Ufida.T.TUFO.FormReport.Interface
{
    public interface IReportFormulaExtend
    {
    }
}
