// Stand-in for Ufida.T.TUFO.FormReport.Interface.IFormulaExpert, which no part holds: written from its callers.

namespace Ufida.T.TUFO.FormReport.Interface
{
    public interface IFormulaExpert
    {
    }
}
