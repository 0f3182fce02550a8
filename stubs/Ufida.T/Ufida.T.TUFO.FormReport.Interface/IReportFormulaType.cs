// Stand-in for Ufida.T.TUFO.FormReport.Interface.IReportFormulaType, which no part holds: written from its callers.

namespace Ufida.T.TUFO.FormReport.Interface
{
    public interface IReportFormulaType
    {
        System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaTypeDTO> GetFormulaTypeBySubSysID(string currentSubSys);

        System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaTypeDTO> GetRefFormulaType(Ufida.T.TUFO.FormReport.DTO.ReportSubSysDTO subSys);

        System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaTypeDTO> GetAllFormulaType();
    }
}
