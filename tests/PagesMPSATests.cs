using System;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008's manufacturing (MP), outsourcing (OM) and sales (SA) pages: each opens through the page handler, its
    /// [AjaxMethod]s run through AjaxPro, and the sales pages reach part 006's classes through the services they call.
    /// </summary>
    public class PagesMPSATests
    {
        private static string Page(string path)
        {
            string html = Web.Get(path);
            Assert.Contains("id=\"results\"", html);
            return html;
        }

        [Fact]
        public void SaleWorkbenchesOpenOneAfterTheOtherInASignedInSession()
        {
            // J76, J81: each workbench asks 006's SaleDeliveryForCyvaRia for its search plan (the store's day-end plan,
            // or the user's usual one). A page leaves the session's lock behind it, so the second of two pages in one
            // session waits for it no more.
            var session = new WebSession().SignIn("workbench-" + Guid.NewGuid().ToString("N"));
            string normal = session.Get("/SA/Workbench/SaleWorkbench.aspx");
            double r = double.Parse(System.Text.RegularExpressions.Regex.Match(normal, "id=\"r\"[^>]*>([^<]*)<").Groups[1].Value,
                System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(r, 0, 1);
            Assert.Contains("id=\"results\"", session.Get("/SA/CyvariaWorkBenth/SaleWorkbench.aspx"));
        }

        [Fact]
        public void OutsourcingHighestPricePageOpenedWithoutThePricesToShowIsRefused()
        {
            // J63: the calling voucher stores the rows over the highest price in the session; none, and the page refuses.
            HttpStatusCode status;
            string body = Web.Get("/OM/HighestPriceControl/HighestPriceControl.aspx?ControlMode=tip", out status);
            Assert.Equal(HttpStatusCode.InternalServerError, status);
            Assert.Contains("Session Control Is Null", body);
        }

        [Fact]
        public void InstallmentPlanPageOpensAndItsAjaxMethodsRefuseWhatTheyAreNotGiven()
        {
            // J79: the plan's grid; no plan lines give no amounts, and a default action for no menu is not kept.
            Assert.Contains("id=\"grid_div\"", Page("/SA/SaleOrder/InstallmentPlan.aspx"));
            const string ajax = "Lanmeria.EAP.RWS.UIP.SA.SaleOrder.InstallmentPlan";
            Assert.Equal(JTokenType.Null, Web.Ajax(ajax, "GetPreAmount", new { planList = new object[0] })["value"].Type);
            Assert.False((bool)Web.Ajax(ajax, "SetBtnDefaultAction", new { menuCode = "", operationName = "Save", action = "1" })["value"]);
        }

        [Fact]
        public void QuickSettingDialogsGiveTheSignedInUsersLoginDateInTheirOwnForm()
        {
            // J61: the multi-input dialog writes the login date as year-month-day, the batch update as that and the time.
            var session = new WebSession().SignIn("mp-" + Guid.NewGuid().ToString("N"));
            Assert.Matches("id=\"txtLoginDate\" name=\"txtLoginDate\" value=\"\\d{4}-\\d{2}-\\d{2}\"",
                session.Get("/MP/MrpPra/Wizard/MultiIntoProduction/MutiInput.aspx"));
            Assert.Matches("id=\"txtLoginDate\" name=\"txtLoginDate\" value=\"\\d{4}-\\d{2}-\\d{2} \\d{2}:\\d{2}:\\d{2}\"",
                session.Get("/MP/MrpPra/Wizard/MRP/Suggest/BatchUpdate.aspx"));
            Assert.Contains("id=\"voucherContainer\"", session.Get("/MP/MrpPra/QuickSetting/QuickSetting.aspx"));
        }

        [Fact]
        public void SaleOrderTraceOpensAndGivesNoPrintDataForAGridThatTheSessionDoesNotHold()
        {
            // J77: the trace tool keeps its grids in the browser session's cache; a grid not kept there prints nothing.
            var session = new WebSession().SignIn("trace-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("id=\"helpContainer\"", session.Get("/SA/Report/SaleOrderTraceTool/SaleOrderTrace.aspx"));
            var data = new { columnName = "Code", gridName = "grid-" + Guid.NewGuid().ToString("N") };
            Assert.Equal("", (string)session.Ajax("SA_SaleOrderTraceTool", "GetPrintData", new { action = "print", data })["value"]);
        }

        [Fact]
        public void SalesPagesOpen()
        {
            // J77, J78, J62
            Page("/SA/Report/SaleOrderTraceTool/SaleOrderTraceBody.aspx");
            Page("/SA/Report/SaleOrderTraceTool/SaleOrderTraceTree.aspx");
            Page("/MP/Report/ManufactureOrderTraceTool/ManufactureOrderTraceTree.aspx");
            Page("/SA/SaleInvoice/ExportSaleInvoiceList.aspx");
            // J75
            Page("/SA/Common/QuotationPriceQuery.aspx");
        }

        [Fact]
        public void ProductionSplitOpensAndGivesTheBomChangeOfALineWithNoBom()
        {
            // J61: the split dialog's hidden fields; a line with no BOM expands one level and keeps its code; a BOM id
            // that isn't a number is looked up nowhere.
            Assert.Contains("id=\"isMadeSelf\"", Page("/MP/MrpPra/Wizard/MultiIntoProduction/MipSplit.aspx"));
            JToken line = Web.Ajax("MipSplitHelper", "GetBomChangeDTO", new { id = "", code = "L-1" })["value"][0];
            Assert.Equal("L-1", (string)line["Code"]);
            Assert.Equal("SingleLevel", (string)line["BomExpandType"]["Name"]);
            Assert.Equal(JTokenType.Null, line["Bom"].Type);
            Assert.Empty(Web.Ajax("MipSplitHelper", "GetProduceTypeEnumTypeChangeData",
                new { produceTypeEnumType = "ProduceTypeEnumType.00", idBom = "1x", idInventory = "" })["value"]);
        }
    }
}
