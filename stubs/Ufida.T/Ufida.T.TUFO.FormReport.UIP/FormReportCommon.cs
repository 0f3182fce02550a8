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

        /// <summary>Saves a template's sheet from its cells as the page's script sends them (a JSON list of DataItemNew):
        /// the formula cells (type f) as the sheet's formulas, the others as its model.</summary>
        public bool UpdateAll(string templateId, object result, int cols, int rows, int curSheet, string theUpdateId)
        {
            var formulaCells = new System.Collections.Generic.List<DataItemNew>();
            var modelCells = new System.Collections.Generic.List<DataItemNew>();
            foreach (DataItemNew item in Cells(result))
            {
                (string.Equals(item.T, "f", StringComparison.OrdinalIgnoreCase) ? formulaCells : modelCells).Add(item);
            }
            return UpdateTemplateFormula(templateId, StructFormulas(formulaCells, cols, rows, curSheet), cols, rows, curSheet, theUpdateId)
                && UpdateTemplateModel(templateId, Newtonsoft.Json.JsonConvert.SerializeObject(modelCells), cols, rows, curSheet, theUpdateId);
        }

        /// <summary>The cells of the script's JSON list; none where it sends one character or less.</summary>
        private static System.Collections.Generic.List<DataItemNew> Cells(object result)
        {
            string text = Convert.ToString(result);
            return text.Length > 1 ? Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<DataItemNew>>(text) : new System.Collections.Generic.List<DataItemNew>();
        }

        private static Ufida.T.TUFO.FormReport.Interface.ITemplateInterface Templates
        {
            get { return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.TUFO.FormReport.Interface.ITemplateInterface>(); }
        }

        /// <summary>The ids of a comma-separated list, empty ones left out.</summary>
        public static System.Collections.Generic.List<string> DealId(string reportId)
        {
            return new System.Collections.Generic.List<string>((reportId ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>The name that a report's key words make: their values, in their order, joined by "-".</summary>
        public static string CreateKeyReportName(System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyList)
        {
            return string.Join("-", keyList.ConvertAll(k => k.KeyValue ?? string.Empty));
        }

        /// <summary>Saves a kept report's sheet data (the script's cells, as JSON) with its size, name and update id;
        /// false where the report isn't kept.</summary>
        public bool UpdateReportData(string reportId, object dataSource, int cols, int rows, int curSheet, string sheetName, string updateId)
        {
            var reports = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.TUFO.FormReport.Interface.IReportInterface>();
            Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO report = reports.GetReportBasicByID(reportId);
            if (report == null)
            {
                return false;
            }
            var sheets = reports.GetReportDataByID(reportId);
            sheets.RemoveAll(d => d.Sheet == curSheet);
            sheets.Add(new Ufida.T.TUFO.FormReport.DTO.ReportDataDTO { ReportID = reportId, TemplateId = report.TemplateId, ReportData = Newtonsoft.Json.JsonConvert.SerializeObject(Cells(dataSource)), Cols = cols, Rows = rows, Sheet = curSheet, SheetName = sheetName, UpdateID = updateId });
            sheets.Sort((x, y) => x.Sheet.CompareTo(y.Sheet));
            return reports.UpdateReport(report, null, sheets, null);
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

        /// <summary>The company name of the account set that the user works in; empty where there is none.</summary>
        public static string GetCompanyName()
        {
            Ufida.T.EAP.Data.UFTable account = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.CommonInterface.SystemManagement.IAccount>().GetModifyAccount();
            return account.Count > 0 ? Convert.ToString(account.DataTable.Rows[0]["CompanyName"]) : string.Empty;
        }

        /// <summary>Sets the formulas of a kept template's sheet; false where the template isn't kept.</summary>
        public bool UpdateTemplateFormula(string templateId, string formulas, int cols, int rows, int curSheet, string updateId)
        {
            var template = Templates.GetTemplateBasicByID(templateId);
            if (template == null)
            {
                return false;
            }
            var list = Templates.GetTemplateFormulasByID(templateId);
            list.RemoveAll(f => f.Sheet == curSheet);
            list.Add(new Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO { TemplateID = templateId, Sheet = curSheet, SheetName = string.Empty, FormulaText = formulas, UpdateID = updateId, UpdateFlag = Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormulasDTO.FormulaState.ReportTemplateFormula });
            list.Sort((x, y) => x.Sheet.CompareTo(y.Sheet));
            return Templates.UpdateTemplate(template, Templates.GetTemplateFormatByID(templateId), list, Templates.GetTemplateModelByID(templateId));
        }

        /// <summary>Sets the model (style) and size of a kept template's sheet; false where the template isn't kept.</summary>
        public bool UpdateTemplateModel(string templateId, string models, int cols, int rows, int curSheet, string updateId)
        {
            var template = Templates.GetTemplateBasicByID(templateId);
            if (template == null)
            {
                return false;
            }
            var list = Templates.GetTemplateModelByID(templateId);
            list.RemoveAll(m => m.Sheet == curSheet);
            list.Add(new Ufida.T.TUFO.FormReport.DTO.ReportTemplateModelDTO { TemplateID = templateId, Sheet = curSheet, SheetName = string.Empty, TemplateStyle = models, Cols = cols, Rows = rows, UpdateID = updateId });
            list.Sort((x, y) => x.Sheet.CompareTo(y.Sheet));
            return Templates.UpdateTemplate(template, Templates.GetTemplateFormatByID(templateId), Templates.GetTemplateFormulasByID(templateId), list);
        }

        /// <summary>A sheet's formulas as the pages read them: &lt;ReportModel&gt;&lt;Sheet&gt;&lt;Formula Type="Report"&gt;, a Cell
        /// (Row, Col, FormulaText) for each formula cell.</summary>
        public string StructFormulas(object listFormula, int cols, int rows, int curSheet)
        {
            var formula = new System.Xml.Linq.XElement("Formula", new System.Xml.Linq.XAttribute("Type", "Report"));
            foreach (DataItemNew item in (System.Collections.IEnumerable)listFormula)
            {
                formula.Add(new System.Xml.Linq.XElement("Cell", new System.Xml.Linq.XAttribute("Row", item.R ?? "0"), new System.Xml.Linq.XAttribute("Col", item.C ?? "0"), new System.Xml.Linq.XAttribute("FormulaText", item.F ?? string.Empty), item.T ?? string.Empty));
            }
            return new System.Xml.Linq.XElement("ReportModel", new System.Xml.Linq.XElement("Sheet", new System.Xml.Linq.XAttribute("Index", curSheet), new System.Xml.Linq.XAttribute("Rows", rows), new System.Xml.Linq.XAttribute("Cols", cols), formula)).ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }
    }
}
