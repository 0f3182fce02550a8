// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportFormulaDTO
    {
        public dynamic FormulaName { get; set; }

        public string FormulaId { get; set; }
        public dynamic TypeID { get; set; }
        public dynamic FormulaCode { get; set; }
        public dynamic FormulaTitle { get; set; }
        public dynamic FormulaFormat { get; set; }
        public dynamic FormulaDescription { get; set; }
        public dynamic FormulaHelp { get; set; }
        public dynamic Example { get; set; }
        public bool IsHasReference { get; set; }
        public dynamic ReferenceUrl { get; set; }
        public string LinkUrl { get; set; }
        public int ShowIndex { get; set; }
    }
}
