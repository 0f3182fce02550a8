// Stand-in for the form-report engine's formula catalogue (IReportFormula, IReportFormulaType), which is not rebuilt: the
// engine's formulas and their types aren't in this repository, so the catalogue holds none and knows no formula by its id.
using System.Collections.Generic;
using Ufida.T.TUFO.FormReport.DTO;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public class ReportFormulaService : IReportFormula, IReportFormulaType
    {
        public List<ReportFormulaDTO> GetAllFormula()
        {
            return new List<ReportFormulaDTO>();
        }

        public List<ReportFormulaDTO> GetFormulaByKey(string nameOrTitile)
        {
            return new List<ReportFormulaDTO>();
        }

        public List<ReportFormulaDTO> GetFormulaByTypeID(string currentTypeId)
        {
            return new List<ReportFormulaDTO>();
        }

        public List<ReportFormulaDTO> GetRefFormulas()
        {
            return new List<ReportFormulaDTO>();
        }

        public ReportFormulaDTO GetRefFormulaByID(string formulaId)
        {
            return null;
        }

        public List<ReportFormulaTypeDTO> GetFormulaTypeBySubSysID(string currentSubSys)
        {
            return new List<ReportFormulaTypeDTO>();
        }

        public List<ReportFormulaTypeDTO> GetRefFormulaType(ReportSubSysDTO subSys)
        {
            return new List<ReportFormulaTypeDTO>();
        }

        public List<ReportFormulaTypeDTO> GetAllFormulaType()
        {
            return new List<ReportFormulaTypeDTO>();
        }
    }
}
