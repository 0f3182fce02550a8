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
            // Each workbench asks 006's SaleDeliveryForCyvaRia for its search plan (the store's day-end plan,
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
            // The calling voucher stores the rows over the highest price in the session; none, and the page refuses.
            HttpStatusCode status;
            string body = Web.Get("/OM/HighestPriceControl/HighestPriceControl.aspx?ControlMode=tip", out status);
            Assert.Equal(HttpStatusCode.InternalServerError, status);
            Assert.Contains("Session Control Is Null", body);
        }

        [Fact]
        public void InstallmentPlanPageOpensAndItsAjaxMethodsRefuseWhatTheyAreNotGiven()
        {
            // The plan's grid; no plan lines give no amounts, and a default action for no menu is not kept.
            Assert.Contains("id=\"grid_div\"", Page("/SA/SaleOrder/InstallmentPlan.aspx"));
            const string ajax = "Lanmeria.EAP.RWS.UIP.SA.SaleOrder.InstallmentPlan";
            Assert.Equal(JTokenType.Null, Web.Ajax(ajax, "GetPreAmount", new { planList = new object[0] })["value"].Type);
            Assert.False((bool)Web.Ajax(ajax, "SetBtnDefaultAction", new { menuCode = "", operationName = "Save", action = "1" })["value"]);
        }

        [Fact]
        public void QuickSettingDialogsGiveTheSignedInUsersLoginDateInTheirOwnForm()
        {
            // The multi-input dialog writes the login date as year-month-day, the batch update as that and the time.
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
            // The trace tool keeps its grids in the browser session's cache; a grid not kept there prints nothing.
            var session = new WebSession().SignIn("trace-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("id=\"helpContainer\"", session.Get("/SA/Report/SaleOrderTraceTool/SaleOrderTrace.aspx"));
            var data = new { columnName = "Code", gridName = "grid-" + Guid.NewGuid().ToString("N") };
            Assert.Equal("", (string)session.Ajax("SA_SaleOrderTraceTool", "GetPrintData", new { action = "print", data })["value"]);
        }

        [Fact]
        public void SaleOrderTraceOpenedAtItsOwnPathGivesItsTreeTheSearchsOrders()
        {
            // Opened with no source (its URL names no trace handler), the tree reads the search plan's orders.
            var session = new WebSession().SignIn("trace-" + Guid.NewGuid().ToString("N"));
            session.Get("/SA/Report/SaleOrderTraceTool/SaleOrderTrace.aspx");
            Assert.IsType<JArray>(session.Ajax("SaleOrderTraceTree", "GetTreeNodesData", new { nodeType = "Root", id = "" })["value"]);
        }

        [Fact]
        public void SaleOrderTraceGridAndTreeWithNoSignedInUserShowTheirFailure()
        {
            // With no user in the session the pages' load fails; the failure is shown, not dropped.
            Assert.Contains("alert('", Web.Get("/SA/Report/SaleOrderTraceTool/SaleOrderTraceGrid.aspx"));
            Assert.Contains("alert('", Web.Get("/SA/Report/SaleOrderTraceTool/SaleOrderTraceTree.aspx"));
        }

        [Fact]
        public void SaleOrderTraceGridRefreshedBeforeAnySearchShowsNoFailure()
        {
            var session = new WebSession().SignIn("trace-" + Guid.NewGuid().ToString("N"));
            Assert.DoesNotContain("alert(", session.Get("/SA/Report/SaleOrderTraceTool/SaleOrderTraceGrid.aspx?EventType=ReportRefresh"));
        }

        [Fact]
        public void SalesPagesOpen()
        {
            Page("/SA/Report/SaleOrderTraceTool/SaleOrderTraceBody.aspx");
            Page("/SA/Report/SaleOrderTraceTool/SaleOrderTraceTree.aspx");
            Page("/MP/Report/ManufactureOrderTraceTool/ManufactureOrderTraceTree.aspx");
            Page("/SA/SaleInvoice/ExportSaleInvoiceList.aspx");
            Page("/SA/Common/QuotationPriceQuery.aspx");
        }

        [Fact]
        public void ProductionSplitOpensAndGivesTheBomChangeOfALineWithNoBom()
        {
            // The split dialog's hidden fields; a line with no BOM expands one level and keeps its code; a BOM id
            // that isn't a number is looked up nowhere.
            Assert.Contains("id=\"isMadeSelf\"", Page("/MP/MrpPra/Wizard/MultiIntoProduction/MipSplit.aspx"));
            JToken line = Web.Ajax("MipSplitHelper", "GetBomChangeDTO", new { id = "", code = "L-1" })["value"][0];
            Assert.Equal("L-1", (string)line["Code"]);
            Assert.Equal("SingleLevel", (string)line["BomExpandType"]["Name"]);
            Assert.Equal(JTokenType.Null, line["Bom"].Type);
            Assert.Empty(Web.Ajax("MipSplitHelper", "GetProduceTypeEnumTypeChangeData",
                new { produceTypeEnumType = "ProduceTypeEnumType.00", idBom = "1x", idInventory = "" })["value"]);
        }

        [Fact]
        public void ControlDialogsOpenAndRefuseAControlPasswordThatIsNotTheSetOne()
        {
            // The credit dialog opens without a failed check to show; the credit, lowest price and
            // outsourcing highest price passwords are checked against the account set's, and no other one passes.
            var session = new WebSession().SignIn("credit-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("id=\"PasswordTextBox\"", session.Get("/SA/Common/CreditContorl.aspx"));
            var wrong = new { password = "wrong-" + Guid.NewGuid().ToString("N") };
            Assert.False((bool)Web.Ajax("SAHelper", "CustomerCreditControlValidatePassword", wrong)["value"]);
            Assert.False((bool)Web.Ajax("SAHelper", "UserCreditControlValidatePassword", wrong)["value"]);
            Assert.False((bool)Web.Ajax("LowestPriceControl", "LowPriceControlValidatePassword", wrong)["value"]);
            Assert.False((bool)Web.Ajax("Lanmeria.EAP.RWS.UIP.OM.HighestPriceControl.HighestPriceControl", "PasswordCorrect", wrong)["value"]);
        }

        [Fact]
        public void PraRunReportsTheStepsThatItsContextSetUp()
        {
            // Setting up the run records its five steps, none started, and no step has failed.
            var session = new WebSession().SignIn("pra-" + Guid.NewGuid().ToString("N"));
            session.Ajax("PraProgressBar", "SetAlgorithmContext", new { });
            Assert.Equal("0;0;0;0;0;", (string)session.Ajax("PraProgressBar", "GetStatus", new { })["value"]);
        }

        [Fact]
        public void ManufacturingAndPriceDialogsOpen()
        {
            // The finish date dialog opens at the login date and checks the dates typed into it.
            var session = new WebSession().SignIn("mpc-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("id=\"DateDropDown1\"", session.Get("/MP/Common/FinishDate.aspx"));
            Assert.False((bool)session.Ajax("MP_FinishDate", "ValidateDate", new { date = "2025-02-30" })["value"]);
            Assert.True((bool)session.Ajax("MP_FinishDate", "ValidateDate", new { date = "2025-02-28" })["value"]);
            Assert.Contains("id=\"results\"", session.Get("/MP/Common/GetData.aspx?type=1"));
            // No outsourcing expense voucher holds the inventory, so every figure of its price history is 0;
            Assert.Contains("id=\"lblHighestPrice\" style=\"color: #FF00FF;\">0.0<",
                session.Get("/OM/PriceSearch/PriceQuery.aspx?InventoryID=" + new Random().Next(1000000000, int.MaxValue) + "&UnitID=1"));
            // Nor does any sale invoice hold a customer of a new name.
            string query = "/SA/Common/SAPriceQuery.aspx?customer=" + Guid.NewGuid().ToString("N") + "&inventory=1&unit=1";
            string prices = session.Get(query);
            Assert.Contains("id=\"lblMostPrice\" style=\"color:red;\">0<", prices);
            // The price may be looked at with the right to it, which the account set's administrator holds.
            Assert.Contains("id=\"hdnCanLookPrice\" name=\"hdnCanLookPrice\" value=\"False\"", prices);
            Assert.Contains("id=\"hdnCanLookPrice\" name=\"hdnCanLookPrice\" value=\"True\"", new WebSession().SignIn("admin").Get(query));
        }

        [Fact]
        public void PartnerAddressesAndTheSplitDialogsReadTheArchives()
        {
            // A customer's delivery addresses with their regions, and the cities of a province; the person
            // that a split line names.
            long id = 900000000000L + new Random().Next(1, int.MaxValue);
            string customer = "c" + id;
            Web.Sql("insert into AA_Region(id, code, name, idparent) values (@id, 'P', 'Province' || @id, -7), (@id + 1, 'C', 'City' || @id, @id);"
                + "insert into AA_PartnerAddress(id, code, isDefaultAddress, IdProvince, IdCity, shipmentAddress, idpartner) values (@id, '0001', 1, @id, @id + 1, 'Road' || @id, '" + customer + "');"
                + "insert into AA_Person(id, code, name) values (@id, 'P1', 'Person' || @id)", id);
            try
            {
                var session = new WebSession().SignIn("addr-" + Guid.NewGuid().ToString("N"));
                string page = session.Get("/SA/Common/PatnerAddress.aspx?customer=" + customer);
                Assert.Contains("Road" + id, page);
                Assert.Contains("Province" + id, page);
                Assert.Equal((id + 1) + "_City" + id, (string)session.Ajax("PatnerAddress", "GetCityList", new { idprovince = id.ToString() })["value"]);
                Assert.Equal("Person" + id, (string)session.Ajax("MrpSplitHelper", "GetPersonChangeChangeData", new { idPerson = id.ToString() })["value"]["Name"]);
            }
            finally
            {
                Web.Sql("delete from AA_Region where id in (@id, @id + 1); delete from AA_PartnerAddress where id = @id; delete from AA_Person where id = @id", id);
            }
        }

        [Fact]
        public void ANewPartnerAddressSavedWithoutACodeIsNumbered()
        {
            long id = 900000000000L + new Random().Next(1, int.MaxValue);
            Web.Sql("insert into AA_Partner(id, code, name) values (@id, 'C' || @id, 'Customer')", id);
            try
            {
                string addresses = Newtonsoft.Json.JsonConvert.SerializeObject(new[] { new { Code = "", Idpartner = id.ToString(), IsDefaultAddress = true, ShipmentAddress = "Road " + id } });
                Assert.Equal("", (string)new WebSession().SignIn("admin").Ajax("PatnerAddress", "SavePartner", new { partnerAddressList = addresses })["value"]);
                Assert.Equal("0002", PagesBusinessStandInTests.Scalar("select code from AA_PartnerAddress where idpartner = @id::text", id));
            }
            finally
            {
                Web.Sql("delete from AA_PartnerAddress where idpartner = @id::text; delete from AA_Partner where id = @id", id);
            }
        }
    }
}
