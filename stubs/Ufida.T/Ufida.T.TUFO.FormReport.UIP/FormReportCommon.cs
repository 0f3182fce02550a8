// Stand-in for Ufida.T.TUFO.FormReport.UIP.FormReportCommon, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.UIP
{
    public class FormReportCommon
    {
        /// <summary>A cell of a report sheet as the page's script takes it: row, column, formula and text.</summary>
        public class DataItem
        {
            public string R { get; set; }
            public string C { get; set; }
            public string F { get; set; }
            public string T { get; set; }
        }

        /// <summary>A cell of a report sheet as the newer page script sends it: row, column, formula and type ("f" for a formula).</summary>
        public class DataItemNew
        {
            public string R { get; set; }
            public string C { get; set; }
            public string F { get; set; }
            public string T { get; set; }
        }

        public static bool IsNumberic(object p0)
        {
            throw new NotImplementedException();
        }

        public bool UpdateAll(string templateId, object result, int cols, int rows, int curSheet, string theUpdateId)
        {
            throw new NotImplementedException();
        }

        /// <summary>The ids of a comma-separated list, empty ones left out.</summary>
        public static System.Collections.Generic.List<string> DealId(string reportId)
        {
            return new System.Collections.Generic.List<string>((reportId ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public static string CreateKeyReportName(System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyList)
        {
            throw new NotImplementedException();
        }

        public bool UpdateReportData(string reportId, object dataSource, int cols, int rows, int curSheet, string sheetName, string updateId)
        {
            throw new NotImplementedException();
        }

        public static string CreateReportJson(string xmldata, bool p1)
        {
            throw new NotImplementedException();
        }

        public static string CreateReportJson(string formulaAll)
        {
            throw new NotImplementedException();
        }

        public static string ConvertFormReportXml(string xmlData)
        {
            throw new NotImplementedException();
        }

        public static string GetCompanyName()
        {
            throw new NotImplementedException();
        }

        public bool UpdateTemplateFormula(string templateId, string formulas, int cols, int rows, int curSheet, string updateId)
        {
            throw new NotImplementedException();
        }

        public bool UpdateTemplateModel(string templateId, string models, int cols, int rows, int curSheet, string updateId)
        {
            throw new NotImplementedException();
        }

        public string StructFormulas(object listFormula, int cols, int rows, int curSheet)
        {
            throw new NotImplementedException();
        }
    }
}
