// Stand-in for Ufida.T.TUFO.FormReport.Interface.IReportFormulaEngine, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public interface IReportFormulaEngine
    {
        dynamic CalculateFormula(string formula);

        void RegFormula(List<Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO> srcDto, object gL);

        List<Dictionary<string, string[]>> AnalyseFormula(string formula, object gL);

        List<Dictionary<string, string[]>> AnalyseFormula(string strFormula);

        string CalculateReport(string templateId, List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keywordsList, int sheetIndex, out Dictionary<string, string> dicFormulaValue);

        string CalculateReport(Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO formulas, List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyWordsList, out Dictionary<string, string> dicFormulaValue);
    }
}
