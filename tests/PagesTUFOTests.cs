using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008's form reports (TUFO/FormReport) and BAP views: pages through the page handler, their [AjaxMethod]s through
    /// AjaxPro, on the stand-ins that keep the templates and reports they are given.
    /// </summary>
    public class PagesTUFOTests
    {
        private const string Import = "Lanmeria.EAP.RWS.UIP.TUFO.FormReport.Import";

        [Fact]
        public void BapVoucherAndReportViewsOpenAndThePurchaseOpeningVoucherIsNotLined()
        {
            var session = new WebSession().SignIn("alice");
            Assert.Contains("class=\"t-v-line\"", session.Get("/BAPView/Voucher.aspx"));
            // With sysId=PR the voucher container gets an empty class, where the plain voucher
            // page has t-v-line.
            Assert.Contains("id=\"voucherContainer\" style=\"padding-left:24px;position:relative;height:93%;width:98%;\" class=\"\"", session.Get("/BAPView/Voucher.aspx?sysId=PR"));
            Assert.Contains("id=\"tabChart\"", session.Get("/BAPView/ReportBasic.aspx"));
        }

        [Fact]
        public void ReportImportOffersThePeriodsFromTheEnablePeriodOn()
        {
            var session = new WebSession().SignIn("alice");
            // The account set was enabled in 2025-03 (Web.config): its first year starts at period 3.
            Assert.Contains("&lt;option value=&quot;2025&quot;&gt;", session.Get("/TUFO/FormReport/Import.aspx"));
            var periods = session.Ajax(Import, "GetPeriodList", new { year = "2025" })["value"];
            // Enabled in period 3 of 2025, so periods 3 to 12 give 10. 2026 has all 12.
            Assert.Equal(10, periods.Count());
            Assert.Equal(3, (int)periods[0]["CurrentPeriod"]);
            Assert.Equal(12, session.Ajax(Import, "GetPeriodList", new { year = "2026" })["value"].Count());
        }

        [Fact]
        public void ImportedReportIsFoundByItsKeyWordsAndAnotherPeriodFindsNone()
        {
            var session = new WebSession().SignIn("alice");
            string template = ImportTemplate(session);
            string report = Guid.NewGuid().ToString();
            // Random bytes, so the download can be compared with the upload exactly.
            string file = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            // Empty year and month fall back to the login year and period.
            Assert.True((bool)session.Ajax(Import, "Upload", new { BillData = file, OperatorType = "ReportData", reportName = "r", templateId = template, reportId = report, currentSubSysId = "", sessionId = "", action = "", ImportFlag = "import", year = "", month = "", deptname = "" })["value"]);
            Assert.True((bool)session.Ajax(Import, "UpdateReportData", new { reportId = report, dataSource = "[{\"R\":\"1\",\"C\":\"1\",\"F\":\"\",\"T\":\"5\"}]", cols = 3, rows = 4, curSheet = 0, sheetName = "", updateId = "u" })["value"]);
            // Staged data is saved once: a second save without a new upload is refused.
            Assert.False((bool)session.Ajax(Import, "UpdateReportData", new { reportId = report, dataSource = "", cols = 3, rows = 4, curSheet = 0, sheetName = "", updateId = "u" })["value"]);
            Assert.Equal(file, (string)session.Ajax(Import, "Download", new { ID = report, OperatorType = "ReportData" })["value"]);
            // The reference preview's script asks for a report's layout by the type name Report.
            Assert.Equal(file, (string)session.Ajax("Refmain", "Download", new { ID = report, OperatorType = "Report" })["value"]);

            // Without key words the report is keyed by the login year and period; empty arguments fall back to them.
            string name = (string)session.Ajax(Import, "HasSameReport", new { templateId = template, year = "", month = "", deptName = "" })["value"];
            // The key comes back as year-month-…, split on '-'.
            string[] keys = name.Split('-');
            Assert.Equal(report, (string)session.Ajax(Import, "GetSameReportId", new { templateId = template, year = keys[0], month = keys[1], deptName = "" })["value"]);
            string nextYear = (int.Parse(keys[0]) + 1).ToString();
            // The same template a year on has no report: an empty id, and "false" as a string.
            Assert.Equal("", (string)session.Ajax(Import, "GetSameReportId", new { templateId = template, year = nextYear, month = keys[1], deptName = "" })["value"]);
            Assert.Equal("false", (string)session.Ajax(Import, "HasSameReport", new { templateId = template, year = nextYear, month = keys[1], deptName = "" })["value"]);
        }

        [Fact]
        public void SingleDataFileImportOpensAndRefusesAnImportWithoutAFile()
        {
            var session = new WebSession().SignIn("alice");
            Assert.Contains("id=\"yearSelectHtml\"", session.Get("/TUFO/FormReport/ImportSingleDataFile.aspx"));
            // No file is posted, and the answer is the alert script alone.
            string refusal = (string)session.Ajax("Lanmeria.EAP.RWS.UIP.TUFO.FormReport.ImportSingleDataFile", "Button1_Click", new { })["value"]["Data"];
            Assert.Contains("Talert('至少上传一个文件！',5)", refusal);
        }

        [Fact]
        public void TemplateSavedFromItsCellsKeepsOnlyTheFormulaCellsAsFormulas()
        {
            var session = new WebSession().SignIn("alice");
            string template = ImportTemplate(session);
            // One formula cell (R2, C3, T f) and one plain value cell.
            string cells = "[{\"R\":\"2\",\"C\":\"3\",\"F\":\"A1+B1\",\"T\":\"f\"},{\"R\":\"1\",\"C\":\"1\",\"F\":\"\",\"T\":\"x\"}]";
            Assert.True((bool)session.Ajax(Import, "UpdateAll", new { templateId = template, result = cells, Cols = 3, Rows = 4, CurSheet = 0, theUpdateId = "u", tpVersion = "13.0" })["value"]);
            // Only the formula cell comes back, with its formula lower-cased.
            Assert.Equal(new[] { "[{\"R\":\"2\",\"C\":\"3\",\"F\":\"a1+b1\",\"T\":\"f\"}]" }, session.Ajax("ReportPage", "GetReportTemplateFormulas", new { infoId = template })["value"].ToObject<string[]>());
        }

        [Fact]
        public void ReferenceTreeShowsATemplateUnderItsTypeAsALeafWhenTemplatesAreChosen()
        {
            var session = new WebSession().SignIn("alice");
            // A fresh type name, so the node under it holds this template only.
            string type = "ty" + Guid.NewGuid().ToString("N");
            string template = ImportTemplate(session, type);
            Assert.Contains(session.Ajax("RefLeft", "LoadTreeNodes", new { value = "root", level = 0, valueType = "", CurrentOperatorType = "Template" })["value"], n => (string)n["Value"] == type && !(bool)n["IsLeaf"]);
            var templates = session.Ajax("RefLeft", "LoadTreeNodes", new { value = type, level = 1, valueType = "Type", CurrentOperatorType = "Template" })["value"];
            Assert.Equal(template, (string)templates.Single()["Value"]);
            Assert.True((bool)templates.Single()["IsLeaf"]);
            // Under Report the same node isn't a leaf, as reports hang below the template.
            Assert.False((bool)session.Ajax("RefLeft", "LoadTreeNodes", new { value = type, level = 1, valueType = "Type", CurrentOperatorType = "Report" })["value"].Single()["IsLeaf"]);
        }

        [Fact]
        public void ReportCreatedOnTheReportPageGetsAnIdThatExistsAndAnUnknownIdDoesNot()
        {
            var session = new WebSession().SignIn("alice");
            const string page = "Lanmeria.EAP.RWS.UIP.TUFO.FormReport.ReportPage";
            string report = (string)session.Ajax(page, "CreateReport", new { reportName = "r", templateId = ImportTemplate(session), rows = 4, cols = 3, sheet = 0 })["value"];
            Assert.True((bool)session.Ajax(page, "ExistReport", new { reportId = report, currentOperate = "ShowList" })["value"]);
            Assert.False((bool)session.Ajax(page, "ExistReport", new { reportId = Guid.NewGuid().ToString(), currentOperate = "ShowList" })["value"]);
        }

        [Fact]
        public void SearchCreateExecuteKeepsAQuoteOfTheQueryInsideItsScriptString()
        {
            var session = new WebSession().SignIn("alice");
            string page = "Lanmeria.EAP.RWS.UIP.TUFO.FormReport.SearchCreate_Step2_Hander.ashx?infoId=" + ImportTemplate(session) + "&reportName=O'Brien&KeyMonth=2025-05&_=";
            Assert.Contains("reportName=O\\u0027Brien", (string)session.Ajax(page, "btnExecute_Click", null)["value"]["Data"][0]);
        }

        private static string ImportTemplate(WebSession session, string type = "ty")
        {
            string data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("template " + Guid.NewGuid()));
            // Imports a template with unique content. The answer carries two characters before the
            // template id, and Substring(2) drops them.
            return ((string)session.Ajax("CloudImport", "ImportTemplate", new { templateName = "t.cll", BillData = data, templateTypeId = type })["value"]).Substring(2);
        }
    }
}
