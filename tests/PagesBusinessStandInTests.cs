using System;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The business module pages (B2BMall, BaseInfo, CM, DR) run on the stand-ins and tables that
    /// a user fills (db/schema.sql), each from its page through AjaxPro.
    /// </summary>
    /// <remarks>The detail price generation regenerates every agreement price's details, which the mobile price test (SalesVouchersAndWhatReadsThemTests) reads.</remarks>
    [Collection("Current stock rebuilds")]
    public class PagesBusinessStandInTests
    {
        /// <summary>
        /// One generator for the whole class, so successive NewId calls give a run of values, not
        /// the same value drawn from a fresh time seed.
        /// </summary>
        private static readonly Random random = new Random();

        private static int NewId()
        {
            // The bounds leave room for the tests' id - 1 and id + 1 without going below the range
            // or overflowing int.
            return random.Next(100000, int.MaxValue - 10);
        }

        private static WebSession Admin()
        {
            return new WebSession().SignIn("admin");
        }

        /// <summary>An AjaxPro namespace called with the page's query string (the handler ignores the trailing .ashx).</summary>
        private static string WithQuery(string ajaxNamespace, string query)
        {
            // E.g. WithQuery("BatchUpdate", "flag=store") gives "BatchUpdate.ashx?flag=store&_=".
            return ajaxNamespace + ".ashx?" + query + "&_=";
        }

        internal static string Scalar(string sql, long id)
        {
            using (var connection = new Npgsql.NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString))
            using (var command = new Npgsql.NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("id", id);
                connection.Open();
                // Convert.ToString turns null and DBNull into "", which tests compare against for
                // an empty column.
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        [Fact]
        public void UploadListSearchesTheArchiveOfItsTypeAndTheMallOpensNoOrganisationThatWasNotJoined()
        {
            int id = NewId();
            Web.Sql("insert into AA_Partner(id, code, name) values (@id, 'UP' || @id, 'Upload customer')", id);
            var session = Admin();
            var data = session.Ajax(WithQuery("B2BMallAJax", "docType=customer"), "Search1_Click", null)["value"]["Data"];
            Assert.Contains(((JArray)data["UFData"]["DataTable"]), row => (string)row["Code"] == "UP" + id);
            // The count reported equals the rows returned.
            Assert.Equal(((JArray)data["UFData"]["DataTable"]).Count, (int)data["Count"]);
            // A type without an archive list fails with a message naming it.
            Assert.Contains("bankaccount", session.Ajax(WithQuery("B2BMallAJax", "docType=bankaccount"), "Search1_Click", null)["error"]["Message"].ToString());
            var open = session.Ajax("B2BMallAjax", "Open", new { orgId = "org-" + id })["value"];
            Assert.False((bool)open["flg"]);
        }

        [Fact]
        public void ECodeSettingKeepsTheSavedSegmentsAndColumnImportKeepsTheChosenColumn()
        {
            var session = Admin();
            var saved = session.Ajax("EcodeSetingAjax", "SaveButton_Click",
                new { CodingType = "57002", IsGetInvCode = "true", Prefixion0 = "57021", Length0 = "6", InterceptMode = "57030" })["value"];
            Assert.Equal("0", (string)saved["Code"]);
            string html = session.Get("/BaseInfo/ECodeSeting.aspx");
            Assert.Matches("id=\"Prefixion0\">(?:(?!</select>)[\\s\\S])*<option value=\"57021\" selected=\"selected\">", html);
            Assert.Contains("data-value=\"6\" id=\"Length0\"", html);
            Assert.Contains("name=\"IsGetInvCode\" checked=\"checked\"", html);
            // A free item in use (its enumeration marked so) can be added as a segment.
            int id = NewId();
            // Marked in use, the free item makes the page offer the Add button; the row is removed
            // in the finally.
            Web.Sql("insert into eap_Enum(id, name, customuse) values (@id, 'enumfreeitem9', 1)", id);
            try
            {
                Assert.Contains("id=\"AddButton\"", session.Get("/BaseInfo/ECodeSeting.aspx"));
            }
            finally
            {
                Web.Sql("delete from eap_Enum where id = @id", id);
            }
            var column = session.Ajax(WithQuery("ColumnImport", "VoucherName=InventoryColumnImport"), "DownLoadTempButton_Click", new { ImportColumnNameEnum = "57041" })["value"];
            Assert.Equal("UA/ImportExport/DownloadTemplate.aspx?voucherName=InventoryColumnImport", (string)column["Data"][0]);
        }

        [Fact]
        public void FreeItemValuesThatTheInventorysECommerceGoodsTakeCantBeLeftOut()
        {
            int inventory = NewId();
            Web.Sql("insert into DST_Product(id, idinventory, freeitem0) values (@id, @id, 'Red' || @id)", inventory);
            try
            {
                string tip = (string)Web.Ajax("FreeitemsEnum", "Validate", new { inventoryID = inventory.ToString(), idenumfreeitem = "0", hiddenFielvalue1 = "" })["value"];
                // The tip ends with the value that the e-commerce goods take.
                Assert.EndsWith("Red" + inventory, tip);
                // The previous ID has no goods, so there is nothing to warn about.
                Assert.Equal(JTokenType.Null, Web.Ajax("FreeitemsEnum", "Validate", new { inventoryID = (inventory - 1).ToString(), idenumfreeitem = "0", hiddenFielvalue1 = "" })["value"].Type);
            }
            finally
            {
                Web.Sql("delete from DST_Product where id = @id", inventory);
            }
        }

        [Fact]
        public void TotalCopyBomSavesTheBomWithItsLinesUnderTheNewVersionAndRefusesAVersionTheInventoryHas()
        {
            int id = NewId();
            Web.Sql("insert into AA_Inventory(id, code, name) values (@id, 'BI' || @id, 'Bike'), (@id + 1, 'BW' || @id, 'Wheel');"
                + "insert into AA_BOM(id, idinventory, code, version, isdefaultbom, voucherstate) values (@id, @id, 'B' || @id, '1', 1, '189');"
                + "insert into AA_BOMChild(id, idbom, idinventory) values (@id, @id, @id + 1)", id);
            var session = new WebSession().SignIn(NewId().ToString());
            var copy = new { Inventory = id.ToString(), Inventory_Code = id.ToString(), ChildBOM = id.ToString(), NewVersion = "2" };
            Assert.Equal("MessageBox.Alert('d','TotalCopyBomOK',ClickCancel);", (string)session.Ajax("TotalCopyBOM", "CopyButton_Click", copy)["value"]["Data"][0]);
            Assert.Equal("0|" + (id + 1), Scalar("select b.isdefaultbom || '|' || c.idinventory from AA_BOM b join AA_BOMChild c on c.idbom = b.id where b.idinventory = @id and b.version = '2'", id));
            // The same new version a second time is refused, since the inventory now has it.
            Assert.Equal("MessageBox.Alert('d','TotalCopyBOMVersionDiff');", (string)session.Ajax("TotalCopyBOM", "CopyButton_Click", copy)["value"]["Data"][0]);
        }

        [Fact]
        public void LocationCopyFindsNothingToCopyInAWarehouseWithoutLocations()
        {
            // The copy itself, with the reference boxes' values and texts posted: PagesHostPostbacksAndMenusTests.
            int id = NewId();
            Web.Sql("insert into AA_Warehouse(id, code, name, hasposition) values (@id, 'W' || @id, 'Empty', 1)", id);
            // The target is the previous ID, which has no warehouse row here.
            var args = new { refTxtBoxSrc = "AA_Warehouse:" + id, refTxtBoxTarget = "AA_Warehouse:" + (id - 1) };
            Assert.Equal("MessageBox.Alert('d','AA130190');", (string)Admin().Ajax("Lanmeria.EAP.RWS.UIP.BaseInfo.InvLocationCopy", "btnOK_Click", args)["value"]["Data"][0]);
        }

        [Fact]
        public void ChangeCardGivesTheMemberItsNewCardAndCodeAndExpiryIsExtended()
        {
            int id = NewId();
            Web.Sql("insert into AA_DR_Member(id, code, name, cardcode, ts) values (@id, 'M' || @id, 'Ann', 'C' || @id, 3), (@id + 1, 'N' || @id, 'Bob', 'D' || @id, 0)", id);
            var session = Admin();
            // The page is opened with the member's current ts of 3; the change below raises it to
            // 4.
            Assert.Contains("value=\"C" + id + "\" id=\"Member_CardCode\"", session.Get("/BaseInfo/DR/Member/ChangeCard.aspx?id=" + id + "&ts=3"));
            string card = WithQuery("MemberChangeCard", "id=" + id + "&ts=3");
            // Bob already holds card D, so the change is refused with code 999.
            var taken = session.Ajax(card, "btnOK_Click", new { Member_Code = "M" + id, NewCardCode = "D" + id, NewCode = "" })["value"];
            Assert.Equal("999", (string)taken["Code"]);
            var changed = session.Ajax(card, "btnOK_Click", new { Member_Code = "M" + id, NewCardCode = "E" + id, NewCode = "X" + id })["value"];
            Assert.Equal("window.returnValue = eval({CardCode:'E" + id + "',Code:'X" + id + "',Ts:'4'})", (string)changed["Data"][1]);
            Assert.Equal("X" + id, (string)session.Ajax("MemberChangeCard", "GetMemberCodeFromCardCode", new { cardcode = "E" + id })["value"]);
            Assert.True((bool)session.Ajax("ExtendExpiryDate", "ExtendExpiryDateToDate", new { ids = id + "," + (id + 1), toDate = "2031-05-01" })["value"]);
            Assert.True((bool)session.Ajax("ExtendExpiryDate", "ExtendExpiryDateMoreDays", new { ids = id.ToString(), moreDays = 10 })["value"]);
            // 2031-05-01 plus the 10 more days is 2031-05-11.
            Assert.Equal("2031-05-11", Scalar("select to_char(expirydate, 'YYYY-MM-DD') from AA_DR_Member where id = @id", id));
        }

        [Fact]
        public void DetailPricesAreGeneratedAtTheDiscountForTheTiersAndAFormulaIsKept()
        {
            int id = NewId();
            // Two prices of inventory 1: type 1 for the fixed amounts, type 0 for the formula.
            Web.Sql("insert into AA_InventoryPrice(id, pricetype, idinventory) values (@id, 1, 1), (@id + 1, 0, 1)", id);
            var session = Admin();
            const string ns = "BaseInfo_PriceStrategy_GenerateDetailPrice";
            Assert.Equal(9, (int)session.Ajax(ns, "GetPriceIntDigits", null)["value"]);
            var single = new { priceType = 1, agreementPrice = "10", agreementPriceHidden = "", agreementDiscount = 0.9, transactionPrice = "", transactionPriceHidden = "", dtStartDate = "2026-01-01", dtEndDate = "2026-06-30", updateAll = 1 };
            Assert.Equal("", (string)session.Ajax(ns, "Execute1", single)["value"]);
            // The transaction price is the agreement price at the discount: 10 * 0.9 = 9.00.
            Assert.Equal("10.00|9.00|2026-06-30", Scalar("select round(agreementprice, 2) || '|' || round(transactionprice, 2) || '|' || effectiveenddate from AA_InventoryPriceDetail where idinventoryprice = @id", id));
            var tiers = new[] { new { quantityFloor = 0, agreementPrice = "10", agreementDiscount = 1.0, transactionPrice = "" }, new { quantityFloor = 10, agreementPrice = "9", agreementDiscount = 0.5, transactionPrice = "4" } };
            session.Ajax(ns, "Execute2", new { priceType = 1, dtoList = tiers, dtStartDate = "2026-01-01", dtEndDate = "2026-06-30", updateAll = 1 });
            // A tier's own transaction price is kept: the second tier has 4, not 9 * 0.5 = 4.5,
            // while the first gets 10 * 1.0 = 10.
            Assert.Equal("0.00:10.00,10.00:4.00", Scalar("select string_agg(round(quantityfloor, 2) || ':' || round(transactionprice, 2), ',' order by quantityfloor) from AA_InventoryPriceDetail where idinventoryprice = @id", id));
            var formula = new { priceType = 0, agreementPrice = "cost*1.2", agreementPriceHidden = "", agreementDiscount = 1, transactionPrice = "", transactionPriceHidden = "", dtStartDate = "2026-01-01", dtEndDate = "2026-06-30", updateAll = 1 };
            session.Ajax(ns, "Execute1", formula);
            // The formula is kept as text, and the agreement price stays null.
            Assert.Equal("cost*1.2|", Scalar("select agreementpriceformula || '|' || coalesce(agreementprice::text, '') from AA_InventoryPriceDetail where idinventoryprice = @id + 1", id));
        }

        [Fact]
        public void BatchUpdatesSetTheDepartmentsVisitFlowAndTheRoutePlansClerkWhoMustBeAPerson()
        {
            int id = NewId();
            Web.Sql("insert into AA_Department(id, code, name) values (@id, 'D' || @id, 'Sales'); insert into AA_Person(id, code, name) values (@id, 'P' || @id, 'Clerk');"
                + "insert into AA_RoutePlan(id, code, name) values (@id, 'R' || @id, 'North')", id);
            var session = Admin();
            var flow = session.Ajax("Lanmeria.EAP.RWS.UIP.CM.OptionSetting.OptionSettingUpdate", "SimpleSearchButton_Click", new { VisitFlow = "F" + id, rbtnUpdateAll = true })["value"];
            Assert.Equal("MessageBox.Alert('d','CM_OptionSetting_OK',WindowsClose);", (string)flow["Data"][0]);
            Assert.Equal("F" + id, Scalar("select visitflow from AA_Department where id = @id", id));
            const string plans = "Lanmeria.EAP.RWS.UIP.CM.RoutePlan.RoutePlanBatchUpdate";
            // The previous ID is no person, so the clerk stays unset.
            var none = session.Ajax(plans, "SimpleSearchButton_Click", new { UpdateItem = "1", Clerk = (id - 1).ToString(), rbtnUpdateAll = true })["value"];
            Assert.Equal("MessageBox.Alert('d','AA_BatchUpdate_Result',WindowsClose);", (string)none["Data"][0]);
            Assert.Equal("", Scalar("select idclerk from AA_RoutePlan where id = @id", id));
            session.Ajax(plans, "SimpleSearchButton_Click", new { UpdateItem = "1", Clerk = id.ToString(), rbtnUpdateAll = true });
            Assert.Equal(id.ToString(), Scalar("select idclerk from AA_RoutePlan where id = @id", id));
        }

        [Fact]
        public void ReplenishmentRulesChangeByTheSearchAndPriorityRowsKeepTheirFields()
        {
            int id = NewId();
            string rule = "R" + id;
            Web.Sql("insert into AA_Inventory(id, code, name) values (@id, 'RI' || @id, 'Tea'); insert into AA_Warehouse(id, code, name) values (@id, 'RW' || @id, 'Shop stock');"
                + "insert into AA_DR_Store(id, code, name, idwarehouse) values (@id, 'S' || @id, 'Shop', @id);"
                + "insert into di_rraruleset_store(id, idstore, idinventory, StoreReplenishmentRule) values (@id, @id, @id, 'R' || @id), (@id + 1, @id, 1, 'R' || @id)", id);
            var session = Admin();
            var byCode = new { ddlReplenishmentRule = "N" + id, rbtnPartInventory = true, Code_Begin = "RI" + id, Code_End = "RI" + id };
            var updated = session.Ajax(WithQuery("BatchUpdate", "flag=store&ReplenishmentRuleObj=2115&ReplenishmentRuleID=" + rule), "btnUpdateClick", byCode)["value"];
            Assert.Equal("batUpdateResult_Y();", (string)updated["Data"][0]);
            // Ordered by id: the first row changed to the new rule, the second kept the old one.
            Assert.Equal("N" + id + "," + rule, Scalar("select string_agg(StoreReplenishmentRule, ',' order by id) from di_rraruleset_store where idstore = @id", id));
            // Deleting by the old rule removes the row that still had it.
            session.Ajax("BatchDelete", "batDeleteServer", new { ReplenishmentRuleID = rule, flag = "store", Part = false });
            Assert.Equal("N" + id, Scalar("select string_agg(StoreReplenishmentRule, ',') from di_rraruleset_store where idstore = @id", id));
            Assert.Equal("RW" + id, (string)session.Ajax("PriorityLevel", "GetStoreWarehouseByStore", new { storeID = id.ToString() })["value"]["Code"]);
            var row = new { Status = "New", Store = new { ID = id.ToString() }, InWarehouse = new { ID = id.ToString() }, PriorityLevel = 7 };
            session.Ajax("PriorityLevel", "Save", new { dtolist = new[] { row } });
            Assert.Contains((JArray)session.Ajax("PriorityLevel", "Select", null)["value"],
                kept => (string)kept.SelectToken("Store.ID") == id.ToString() && (string)kept.SelectToken("InWarehouse.ID") == id.ToString() && (int?)kept["PriorityLevel"] == 7);
            string generate = WithQuery("Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA.Rule", "VoucherTemplateName=RRAGeneratePORule");
            Assert.Equal("window.close();", (string)session.Ajax(generate, "btnOK_Click", new { MergeRule = "57102" })["value"]["Data"][0]);
            Assert.Contains("<option value=\"57102\" selected=\"selected\">", session.Get("/DR/Distributor/RRA/Rule.aspx?VoucherTemplateName=RRAGeneratePORule"));
        }

        [Fact]
        public void MemberQueryFindsByCardAndIntegralClearTakesThePointsHeldAtTheCutoffOnce()
        {
            int id = NewId();
            Web.Sql("insert into AA_DR_Member(id, code, name, cardcode) values (@id, 'Q' || @id, 'Cid', 'K' || @id);"
                + "insert into ME_MemberIntegral(idmember, integral, integraldate) values (@id, 100, '2026-01-05'), (@id, -30, '2026-02-01'), (@id, 50, '2026-06-01')", id);
            var found = (JArray)Web.Ajax("MemberAccuracyQuery", "GetMemberRes", new { codeno = "", cardno = "K" + id, cellphone = "" })["value"];
            Assert.Equal("Q" + id, (string)Assert.Single(found)["Code"]);
            var session = Admin();
            Assert.Contains("id=\"ClearDate\"", session.Get("/DR/Member/MemberIntegral/IntegralClear.aspx"));
            Assert.True((bool)session.Ajax("MemberIntegralClear", "DataCheck", new { ids = new[] { id.ToString() }, isClearAll = false, searchStyle = "Simple" })["value"]);
            var clear = new { ids = new[] { id.ToString() }, dto = new { OprateDate = "2026-07-01", ClearDate = "2026-03-31" }, isClearAll = false, searchStyle = "Simple" };
            Assert.False((bool)session.Ajax("MemberIntegralClear", "IntegralClear_RWS", clear)["value"]);
            // Run a second time; the sum left shows the 70 was taken only once: 120 - 70 = 50.
            session.Ajax("MemberIntegralClear", "IntegralClear_RWS", clear);
            Assert.Equal("50.0000", Scalar("select sum(integral) from ME_MemberIntegral where idmember = @id", id));
            Assert.True((bool)session.Ajax("MemberIntegralClear", "IntegralClear_RWS", new { ids = new[] { (id - 1).ToString() }, clear.dto, isClearAll = false, searchStyle = "Simple" })["value"]);
        }
    }
}
