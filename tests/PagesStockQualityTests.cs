/*
 * Each test seeds its own rows through Web.Sql, keyed by one random id plus small offsets, drives
 * a page or its Ajax methods as a signed-in or anonymous user, asserts on the returned HTML or
 * JSON, and deletes those rows in a finally block so a failed assertion still leaves the tables as
 * they were. Count reads rows back over a separate Npgsql connection with the same parameter name
 * @id. xUnit will not run these tests in parallel with any other class placed in the "Current
 * stock rebuilds" collection.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008's retail, outsourcing, purchase, quality and stock pages: each runs
    /// from its page or its [AjaxMethod]s on master data and vouchers that the test puts in the tables (and takes out).
    /// </summary>
    [Collection("Current stock rebuilds")]
    public class PagesStockQualityTests
    {
        /// <summary>
        /// Gives the base key for a test's rows; tests add up to 4 to it for neighbouring rows.
        /// </summary>
        private static int NewId()
        {
            // Next's upper bound is exclusive, so the largest base is 999999999, and adding 4
            // still fits in an int.
            return new Random().Next(100000, 1000000000);
        }

        private static long Count(string sql, long id)
        {
            using (var connection = new Npgsql.NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString))
            using (var command = new Npgsql.NpgsqlCommand(sql, connection))
            {
                // The name "id" binds the @id placeholders in the SQL text, which can use it more
                // than once, for example "@id + 1".
                command.Parameters.AddWithValue("id", id);
                connection.Open();
                // Convert.ToInt64 turns the boxed scalar into a long; a SQL null would come back
                // as DBNull.
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        [Fact]
        public void RetailDataClearDeletesTheRetailDataUpToTheClosingDateAndBatchUpdHandsBackItsFilters()
        {
            // The retail voucher (with its line) and the settlement of 30 April go, the voucher of 2 May stays; the
            // settlement's batch update gives its opener the inventories and the change chosen.
            int id = NewId();
            // RA is dated 18:00 on the closing date and must still be cleared, so the test also
            // checks that a time after midnight counts as "up to" that day. RB, two days later,
            // must stay. Each voucher has one line with the same id, and one settlement is dated
            // the closing day.
            Web.Sql("insert into RE_Retail(id, code, voucherdate) values (@id, 'RA' || @id, '2026-04-30 18:00'), (@id + 1, 'RB' || @id, '2026-05-02');"
                + "insert into RE_Retail_b(id, idRetailDTO, idinventory, quantity, taxamount) values (@id, @id, 1, 1, 9), (@id + 1, @id + 1, 1, 2, 18);"
                + "insert into RE_RetailSettle(id, code, voucherDate, totaltaxamount) values (@id, 'RS' || @id, '2026-04-30', 9)", id);
            // From here on, the finally block removes the rows even when a call or an assertion
            // throws.
            try
            {
                WebSession session = new WebSession().SignIn("admin");
                // The clear page is reached by its Ajax class name; its Data holds the client
                // scripts it returns, and the message in them names the closing date.
                JToken scripts = session.Ajax("Lanmeria.EAP.RWS.UIP.DR.Retail.Retail.JS.RetailDataClear", "btn_Clear_Click", new { ClosingDate_Begin = "2026-04-30" })["value"]["Data"];
                Assert.Contains("dated up to 2026-04-30.", scripts.ToString());
                // The voucher count and the line count are added, so 0 proves that both RA and its
                // line are gone.
                Assert.Equal(0, Count("select count(*) from RE_Retail where id = @id", id) + Count("select count(*) from RE_Retail_b where id = @id", id));
                Assert.Equal(0, Count("select count(*) from RE_RetailSettle where id = @id", id));
                // RB and its line should both remain: 1 + 1 = 2.
                Assert.Equal(2, Count("select count(*) from RE_Retail where id = @id + 1", id) + Count("select count(*) from RE_Retail_b where id = @id + 1", id));
                // The batch update handler has the same method name but sits on a different class;
                // its filters come back inside the script that opens the next step.
                scripts = session.Ajax("Lanmeria.EAP.RWS.UIP.DR.Retail.RetailSettle.BatchUpd", "btn_Clear_Click",
                    new { Inventory_Code_Begin = "I1", Inventory_Code_End = "I9", Inventory_ProductInfo = "'12','15'", txtChange = "10" })["value"]["Data"];
                // The quoted product list '12','15' comes back unquoted as 12,15. Class and
                // promotion are empty because none was sent.
                Assert.Contains("inventoryBeginValue:'I1',inventoryEndValue:'I9',prode:'12,15',inventoryClass:'',promotion:'',changeValue:'10',isAll:'True'", scripts.ToString());
            }
            finally
            {
                // Each delete covers every row the insert made, including the offset ids.
                Web.Sql("delete from RE_Retail where id in (@id, @id + 1); delete from RE_Retail_b where id in (@id, @id + 1); delete from RE_RetailSettle where id = @id", id);
            }
        }

        [Fact]
        public void RestartCostingListsTheWarehousesAndProductReceiptsInTheSavedOrderAndRefusesTheRun()
        {
            // The costing order saved from the dialog comes back first and ticked; the costing itself isn't rebuilt,
            // and the run says so.
            int id = NewId();
            // WA/North is id and WB/South is id + 1. PR is a product receipt dated now. PL is
            // dated the first day of last month, for example 2026-04-01 00:00 if now is 14 May
            // 2026, so it belongs only to the earlier period.
            Web.Sql("insert into AA_Warehouse(id, code, name) values (@id, 'WA' || @id, 'North'), (@id + 1, 'WB' || @id, 'South');"
                + "insert into SM_VoucherType(id, code, name) values (@id, 'ST1002', 'Product receipt');"
                + "insert into ST_RDRecord(id, code, idvouchertype, voucherdate) values (@id, 'PR' || @id, @id, now()),"
                + " (@id + 1, 'PL' || @id, @id, date_trunc('month', now()) - interval '1 month')", id);
            try
            {
                WebSession session = new WebSession().SignIn("admin");
                string ajax = "Lanmeria.EAP.RWS.UIP.ST.StockTools.RestartCostingVoucher";
                // Nothing has been carried forward yet, which the later restart calls depend on.
                Assert.False((bool)session.Ajax(ajax, "IsCarriedForward", null)["value"]);
                // The saved order lists warehouse 1 and then South (id + 1). isProduct false marks
                // the list as warehouses, not product receipts.
                session.Ajax(ajax, "SaveWarehouse", new { isProduct = false, param = "1," + (id + 1) });
                // Saving for the current period yyyy.MM answers with a script that starts the
                // costing on the client.
                JToken saved = session.Ajax(ajax, "btnSave_Click", new { Period = DateTime.Today.ToString("yyyy.MM") })["value"]["Data"];
                Assert.Contains("RestartCosting();", saved.ToString());
                // The date-change callback lists the receipts from the period chosen, last month's too.
                string lastMonth = DateTime.Today.AddMonths(-1).ToString("yyyy.MM");
                // Changing the period to last month brings back PL, which the current-month page
                // would not show.
                Assert.Contains("PL" + id, session.Ajax(ajax, "OnDateChange", new { period = lastMonth })["value"].ToString());
                string html = session.Get("/ST/StockTools/RestartCostingVoucher.aspx");
                Assert.DoesNotContain("alert(", html);
                Assert.Contains("<td data-column=\"code\">PR" + id + "</td>", html);
                // South must appear before North in the page, because the saved order put it
                // first. IndexOf returns -1 when a code is missing, and the > 0 check catches
                // that.
                int south = html.IndexOf(">WB" + id + "<"), north = html.IndexOf(">WA" + id + "<");
                Assert.True(south > 0 && north > south);
                // Only South, the warehouse that was saved, is ticked; North is listed with a
                // plain checkbox.
                Assert.Contains("checked=\"checked\" /></td><td data-column=\"warehouseCode\">WB" + id, html);
                Assert.Contains("type=\"checkbox\" /></td><td data-column=\"warehouseCode\">WA" + id, html);
                session.Ajax(ajax, "InvenoryRestartCosting", null);
                // The costing is not rebuilt, so the finished-check reports a message that
                // mentions costing instead of a result.
                Assert.Contains("costing", (string)session.Ajax(ajax, "CheckIsFinished", null)["value"]);
            }
            finally
            {
                Web.Sql("delete from AA_Warehouse where id in (@id, @id + 1); delete from SM_VoucherType where id = @id; delete from ST_RDRecord where id in (@id, @id + 1)", id);
            }
        }

        [Fact]
        public void SelectInventoryClassWithNoSignedInUserReportsTheSessionsEnd()
        {
            // Web.Get sends no session, so the page answers with its time-out alert and not an
            // error status.
            Assert.Contains("alert('The session has timed out.');", Web.Get("/ST/StockInnerProcess/SelectInventoryClass.aspx"));
        }

        [Fact]
        public void SelectInventoryClassListsTheClassTreeAndTheClassesAStockCheckChose()
        {
            // The tree comes from the inventory class archive, each class under its parent; isAppend=1 marks the
            // classes that the saved check voucher chose.
            int id = NewId();
            // Metal is a root class (null parent). Steel's parent is Metal. The check voucher row
            // links check voucher id to Steel (id + 1).
            Web.Sql("insert into AA_InventoryClass(id, code, name, idparent) values (@id, 'C' || @id, 'Metal' || @id, null), (@id + 1, 'C' || @id || '01', 'Steel' || @id, @id);"
                + "insert into ST_CheckVoucherInventoryClass(id, idCheckVoucherDTO, idInventoryClass) values (@id, @id, @id + 1)", id);
            try
            {
                WebSession session = new WebSession().SignIn("admin");
                // LoadTree returns an array of roots; its first element holds the top-level
                // classes in Items.
                JToken root = session.Ajax("SelectInventoryClass", "LoadTree", null)["value"][0];
                // Single fails if Metal is missing or listed twice, so this also checks that the
                // class is not duplicated.
                JToken metal = root["Items"].Single(i => (string)i["Text"] == "Metal" + id);
                Assert.Equal("Steel" + id, (string)metal["Items"].Single()["Text"]);
                // With isAppend=1, the page writes the chosen class ids wrapped in # marks, here
                // Steel's id.
                Assert.Contains("value=\"#" + (id + 1) + "#\"", session.Get("/ST/StockInnerProcess/SelectInventoryClass.aspx?isAppend=1&idCheckVoucher=" + id));
            }
            finally
            {
                Web.Sql("delete from AA_InventoryClass where id in (@id, @id + 1); delete from ST_CheckVoucherInventoryClass where id = @id", id);
            }
        }

        [Fact]
        public void InspectProjectDetailFindsProjectsByCodeTheirInspectionsAndTheResults()
        {
            // Inspection projects by code from their archive, a project line's inspections, and the inspection results.
            int id = NewId();
            // Project P is "Length" and Q is "Weight". Two result lines belong to project line id,
            // and they are inserted with sequence 2 before sequence 1.
            Web.Sql("insert into AA_InspectProject(id, code, name) values (@id, 'P' || @id, 'Length'), (@id + 1, 'Q' || @id, 'Weight');"
                + "insert into QM_QualityInspectProject_b(id, idQualityInspectProjectDTO, SequenceNumber, InspectResult) values (@id, @id, 2, '不合格'), (@id + 1, @id, 1, '合格')", id);
            try
            {
                // These calls go through Web.Ajax with no signed-in session.
                JToken project = Web.Ajax("InspectProjectDetailsAjax", "GetInspectProjectDTOByCode", new { inspectProjectCode = "P" + id })["value"];
                Assert.Equal("Length", (string)project["Name"]);
                // A comma-separated code list returns one DTO per code, two here.
                Assert.Equal(2, Web.Ajax("InspectProjectDetailsAjax", "GetInspectProjectDTOsByCode", new { inspectProjectCode = "P" + id + ",Q" + id })["value"].Count());
                JToken details = Web.Ajax("InspectProjectDetailsAjax", "GetInspectProjectDetails", new { idQInspectProjects = id.ToString() })["value"];
                // The results come back in SequenceNumber order, so the sequence-1 line comes
                // first even though it was inserted second.
                Assert.Equal(new[] { "合格", "不合格" }, details.Select(d => (string)d["InspectResult"]));
                Assert.Equal(new[] { "合格", "不合格" }, Web.Ajax("InspectProjectDetailsAjax", "GetAllInspectResultEnumItemValueList", null)["value"].Select(v => (string)v));
            }
            finally
            {
                Web.Sql("delete from AA_InspectProject where id in (@id, @id + 1); delete from QM_QualityInspectProject_b where id in (@id, @id + 1)", id);
            }
        }

        [Fact]
        public void OutsourcingPriceQueryShowsTheHighestLowestAverageAndMostUsedPriceOfThePartnersLines()
        {
            // The partner's lines of the inventory and unit, one row per price: 10 twice and 12 once; another partner's
            // line and a line without quantity don't count.
            int id = NewId();
            // OE belongs to partner id and OF to partner id + 1. OE's lines have discount prices
            // 10, 12 and 10 with quantities 1, 2 and 3, plus a zero-quantity line at 99; OF's line
            // at 50 belongs to the other partner. The prices shown are the discount prices, not
            // the tax prices (11.3, 13.56).
            Web.Sql("insert into OM_OutSourceExpenseVoucher(id, code, voucherdate, idpartner) values (@id, 'OE' || @id, '2026-05-01', @id), (@id + 1, 'OF' || @id, '2026-05-02', @id + 1);"
                + "insert into OM_OutSourceExpenseVoucher_b(id, IdOutSourceExpenseVoucherDTO, idinventory, idunit, quantity, OrigDiscountPrice, OrigTaxPrice) values"
                + " (@id, @id, @id, 7, 1, 10, 11.3), (@id + 1, @id, @id, 7, 2, 12, 13.56), (@id + 2, @id, @id, 7, 3, 10, 11.3), (@id + 3, @id, @id, 7, 0, 99, 99),"
                + " (@id + 4, @id + 1, @id, 7, 1, 50, 56.5)", id);
            try
            {
                string html = new WebSession().SignIn("admin").Get("/OM/PriceSearch/PriceQuery.aspx?InventoryID=" + id + "&UnitID=7&PartnerID=" + id);
                Assert.Contains("<td data-column=\"Code\">OE" + id + "</td>", html);
                // The search starts at the highest-price label, so 12.00 must appear at or after
                // it.
                Assert.Contains(">12.00</span>", html.Substring(html.IndexOf("id=\"lblHighestPrice\"")));
                Assert.Contains("id=\"lblLowestPrice\" style=\"color: blue;\">10.00</span>", html);
                // 11.00 is the mean of the distinct prices 10 and 12; the mean over the three
                // lines, 32 / 3 = 10.67, or weighted by quantity, 64 / 6 = 10.67, would not match.
                Assert.Contains("id=\"lblAvgPrice\">11.00</span>", html);
                // Most used is 10, the price on two of the counted lines.
                Assert.Contains("id=\"lblMostPrice\" style=\"color: red;\">10.00</span>", html);
            }
            finally
            {
                Web.Sql("delete from OM_OutSourceExpenseVoucher where id in (@id, @id + 1); delete from OM_OutSourceExpenseVoucher_b where id between @id and @id + 4", id);
            }
        }

        [Fact]
        public void PurchaseOrderTrackingFiltersTheVendorsAuditedLinesLeftToReceive()
        {
            // Of the vendor's audited order, the line received in part; the one received whole shows only when the
            // executed lines are asked for too; the unaudited order never.
            int id = NewId();
            // PA (state 189) has a line with 4 of 10 received and a line with all 5 received. PB
            // (state 181) is by the same vendor and is never shown.
            Web.Sql("insert into AA_Partner(id, code, name) values (@id, 'V' || @id, 'Vendor'); insert into AA_Inventory(id, code, name) values (@id, 'I' || @id, 'Bolt');"
                + "insert into PU_PurchaseOrder(id, code, voucherdate, idpartner, idmarketingorgan, voucherstate) values (@id, 'PA' || @id, '2026-05-10', @id, 1, 189), (@id + 1, 'PB' || @id, '2026-05-11', @id, 1, 181);"
                + "insert into PU_PurchaseOrder_b(id, idPurchaseOrderDTO, idinventory, quantity, executedquantity) values (@id, @id, @id, 10, 4), (@id + 1, @id, @id, 5, 5), (@id + 2, @id + 1, @id, 3, 0)", id);
            try
            {
                WebSession session = new WebSession().SignIn("admin");
                string ajax = "Lanmeria.EAP.RWS.UIP.PU.Common.OrderTracking";
                // A JObject is used because the filter names are field paths; the grid HTML is the
                // first result's Html.
                string grid = (string)session.Ajax(ajax, "btnFilter_Click", new JObject { ["PurchaseOrder_Partner_Code"] = "V" + id })["value"]["Results"][0]["Html"];
                Assert.Contains("<td data-column=\"PurchaseOrderDetailDTO_ExecutedQuantity\">4.00000000</td>", grid);
                // Both the quantity and the executed quantity of the fully received line are 5, so
                // no 5.00000000 cell at all proves that the line is hidden.
                Assert.DoesNotContain("5.00000000</td>", grid);
                Assert.DoesNotContain("PB" + id, grid);
                // "on" is a ticked checkbox's form value; it adds the fully executed line to the
                // grid.
                grid = (string)session.Ajax(ajax, "btnFilter_Click", new JObject { ["PurchaseOrder_Partner_Code"] = "V" + id, ["bExecuted"] = "on" })["value"]["Results"][0]["Html"];
                Assert.Contains("<td data-column=\"PurchaseOrderDetailDTO_ExecutedQuantity\">5.00000000</td>", grid);
            }
            finally
            {
                Web.Sql("delete from AA_Partner where id = @id; delete from AA_Inventory where id = @id; delete from PU_PurchaseOrder where id in (@id, @id + 1);"
                    + "delete from PU_PurchaseOrder_b where id between @id and @id + 2", id);
            }
        }

        [Fact]
        public void PurchaseOrderTrackingKeepsTheCallersConditionWithinTheMarketingOrgan()
        {
            // The caller's condition names two of today's audited orders; the page shows only the one of its marketing organ.
            int id = NewId();
            // Both orders are audited and dated today, so only the marketing organ tells them
            // apart: PA is organ 2 and PB is organ 1.
            Web.Sql("insert into AA_Partner(id, code, name) values (@id, 'V' || @id, 'Vendor'); insert into AA_Inventory(id, code, name) values (@id, 'I' || @id, 'Bolt');"
                + "insert into PU_PurchaseOrder(id, code, voucherdate, idpartner, idmarketingorgan, voucherstate) values (@id, 'PA' || @id, current_date, @id, 2, 189), (@id + 1, 'PB' || @id, current_date, @id, 1, 189);"
                + "insert into PU_PurchaseOrder_b(id, idPurchaseOrderDTO, idinventory, quantity, executedquantity) values (@id, @id, @id, 10, 0), (@id + 1, @id + 1, @id, 10, 0)", id);
            try
            {
                string where = "PurchaseOrder.Code='PA" + id + "' or PurchaseOrder.Code='PB" + id + "'";
                // The condition is escaped because it contains quotes, spaces and =.
                // IdmarketingOrgan=1 limits the page to PB.
                string page = new WebSession().SignIn("admin").Get("/PU/Common/OrderTracking.aspx?IdmarketingOrgan=1&WhereOql=" + Uri.EscapeDataString(where));
                Assert.Contains(">PB" + id + "</td>", page);
                Assert.DoesNotContain(">PA" + id + "</td>", page);
            }
            finally
            {
                Web.Sql("delete from AA_Partner where id = @id; delete from AA_Inventory where id = @id; delete from PU_PurchaseOrder where id in (@id, @id + 1);"
                    + "delete from PU_PurchaseOrder_b where id in (@id, @id + 1)", id);
            }
        }

        [Fact]
        public void RestartCurrentStockRebuildsTheStockThatTheLocationEntryShows()
        {
            // The rebuild sums the stock records (7 in, 2 out of one location), which the multi-location entry then
            // shows beside the voucher line's own location quantities.
            int id = NewId();
            // Record RD moves stock in (flag 1) with 7 and 1, and RE moves stock out (flag 0) with
            // 2 and 0, both at one location in warehouse id. The multi-location detail gives line
            // id 3 at that location.
            Web.Sql("insert into ST_RDRecord(id, code, idwarehouse, rddirectionflag) values (@id, 'RD' || @id, @id, 1), (@id + 1, 'RE' || @id, @id, 0);"
                + "insert into ST_RDRecord_b(id, idRDRecordDTO, idinventory, idinvlocation, basequantity, quantity2) values (@id, @id, @id, @id, 7, 1), (@id + 1, @id + 1, @id, @id, 2, 0);"
                + "insert into AA_InventoryLocation(id, code, name, idwarehouse) values (@id, 'L' || @id, 'Shelf', @id);"
                + "insert into ST_MultiLocationDetail(id, iddetail, idinvlocation, quantity, quantity2) values (@id, @id, @id, 3, 1)", id);
            try
            {
                WebSession session = new WebSession().SignIn("admin");
                session.Ajax("Lanmeria.EAP.RWS.UIP.ST.StockTools.RestartCurrentStock", "ExecRestartCurrentStock", null);
                // The rebuild is started first; CheckIsFinished returns the string "true" once it
                // has finished.
                Assert.Equal("true", (string)session.Ajax("Lanmeria.EAP.RWS.UIP.ST.StockTools.RestartCurrentStock", "CheckIsFinished", null)["value"]);
                JToken position = session.Ajax("Stock_StockTools_PositionInitMultiLocation", "GetCurrentPosition",
                    new { queryParmDTO = new { Idinventory = id.ToString() }, invlocationids = new[] { id.ToString() } })["value"];
                // The value is keyed by location id. The base quantity comes first (7 − 2 = 5) and
                // then the second quantity (1 − 0 = 1), separated by a newline.
                Assert.Equal("5.00000000\n1.00000000", (string)position[id.ToString()]);
                JToken line = session.Ajax("Stock_StockTools_PositionInitMultiLocation", "GetCurrentLocationDetails", new { detailid = id.ToString() })["value"].Single();
                Assert.Equal("L" + id, (string)line["InvLocation"]["Code"]);
                // 3 comes from the detail row itself, not from the rebuilt stock.
                Assert.Equal(3m, (decimal)line["Quantity"]);
            }
            finally
            {
                // The rebuild wrote ST_CurrentStock rows for this inventory, and they are removed
                // with the seeded rows.
                Web.Sql("delete from ST_RDRecord where id in (@id, @id + 1); delete from ST_RDRecord_b where id in (@id, @id + 1);"
                    + "delete from AA_InventoryLocation where id = @id; delete from ST_MultiLocationDetail where id = @id; delete from ST_CurrentStock where idinventory = @id", id);
            }
        }
    }
}
