// Stand-in for Ufida.T.TUFO.FormReport.Interface.IReportFormula, which no part holds: written from its callers.

namespace Ufida.T.TUFO.FormReport.Interface
{
    public interface IReportFormula
    {
        System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO> GetAllFormula();

        System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO> GetFormulaByKey(string nameOrTitile);

        System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO> GetFormulaByTypeID(string currentTypeId);

        System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO> GetRefFormulas();

        Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO GetRefFormulaByID(string formulaId);
    }
}
