// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportTemplateFormulasDTO
    {
        public int Sheet { get; set; }
        public string SheetName { get; set; }
        public string TemplateID { get; set; }
        public string UpdateID { get; set; }
        public string FormulaText { get; set; }
        public FormulaState UpdateFlag { get; set; }

        /// <summary>What a template's formula row holds: the report template's own formulas.</summary>
        public enum FormulaState
        {
            ReportTemplateFormula
        }
    }
}
