// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportFormulaCheckDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportFormulaCheckDTO
    {
        public string Formulas { get; set; }
        public string ErrDescript { get; set; }
    }
}
