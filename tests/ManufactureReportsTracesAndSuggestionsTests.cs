/*
 * Tests of the manufacture and sales business processes against a live database, plus web sessions
 * for the trace pages. Most tests build vouchers through the BPs and services, then check the rows
 * they leave behind with raw SQL through Sql and Web.Sql. OrderAndReport is the shared fixture: it
 * saves and audits a one-line order, then saves a report against it. Each test draws fresh keys
 * from Web.NewKey so its rows don't collide with other tests' rows. Tests that change shared state
 * (an account option, an extra suggestion row) undo it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Xunit;

namespace Tests
{
    /// <summary>A manufacture report's follow-up vouchers, the trace pages' grids over the
    /// kept vouchers, the MRP suggestions kept in MP_MRP_Suggestion, the availability checks' SQL and unaudited BOMs, and
    /// the coding of new vouchers.</summary>
    public class ManufactureReportsTracesAndSuggestionsTests
    {
        private static void SignIn()
        {
            // Signs in only when no user is set, so tests sharing the context keep the first user;
            // the Guid makes each new session's ID unique.
            if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", UserName = "admin", SessionID = "mf-" + Guid.NewGuid(), LoginDate = DateTime.Today });
        }

        /// <summary>
        /// Returns the single value the query yields, so callers convert it themselves (a count, a
        /// sum, a state).
        /// </summary>
        private static object Sql(string sql)
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findValue(sql);
        }

        /// <summary>A manufacture order of one line of 10, audited, and a report of 4 on it (3 qualified, 1 not), saved
        /// through their BPs; the report's line finished with its receipt generated where asked, then shaped as given.</summary>
        private static ManufactureReportDTO OrderAndReport(bool receipt, Action<ManufactureReportDTO> shape = null, Action<ManufactureOrderDetailDTO> orderLine = null)
        {
            // Each call builds a new inventory with fresh key and code, so the order's and
            // report's lines never share an inventory with another test's vouchers.
            SignIn();
            var inventory = new InventoryDTO { ID = (int)Web.NewKey(), Code = "P" + Web.NewKey(), Name = "Product" };
            ManufactureOrderDTO order = new ManufactureOrderDTO { Code = "MO" + Web.NewKey(), VoucherDate = DateTime.Today, BusiType = new BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>
            {
                new ManufactureOrderDetailDTO
                {
                    Code = "0", Inventory = inventory, Quantity = 10, PreStartDate = DateTime.Today.AddDays(1),
                    ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { new ManufactureOrderMaterialDetailDTO() },
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                },
            } };
            // The line hook runs before Create, so whatever it sets (quality tracing, batch
            // method) is saved with the order and seen by the report's checks.
            if (orderLine != null) orderLine(order.ManufactureOrderDetails[0]);
            ManufactureOrderBP orders = new ManufactureOrderBP();
            orders.Create(order);
            // Audits the order as FindById reloads it, so the saved IDs and state are what the
            // audit receives; the report is only made after this.
            orders.Audit(orders.FindById(order.ID));
            ManufactureReportDTO report = new ManufactureReportDTO { Code = "MR" + Web.NewKey(), VoucherDate = DateTime.Today, BusinessType = new BusiTypeDTO { Code = "PO01" }, IsAutoGenerateRecieveVoucher = receipt,
                ManufactureReportDetails = new List<ManufactureReportDetailDTO>
                {
                    new ManufactureReportDetailDTO
                    {
                        // 4 reported, 3 qualified and 1 not; IsFinishProcess follows the receipt
                        // flag, so only a receipt-generating report finishes its line.
                        Code = "0", Inventory = inventory, Quantity = 4, QualifiedQuantity = 3, UnQualifiedQuantity = 1, IdPerson = 7, Unit = new UnitDTO { IsSingleUnit = true },
                        IsFinishProcess = receipt, ManufactureOrderId = order.ID, ManufactureOrderDetailId = order.ManufactureOrderDetails[0].ID,
                    },
                } };
            // The shape hook runs before Create, so added lines and flags go through the report's
            // own save path.
            if (shape != null) shape(report);
            new ManufactureReportBP().Create(report);
            return report;
        }

        private static decimal? Reported(ManufactureReportDTO report)
        {
            // Reloads the order rather than reading the DTO held by the caller, so the total
            // reflects what the report's save or delete wrote.
            return new ManufactureOrderBP().FindById(report.ManufactureReportDetails[0].ManufactureOrderId).ManufactureOrderDetails[0].TotalReportQuantity;
        }

        [Fact]
        public void ASavedReportPushedToAProductReceiptIsRefusedAnUpdate()
        {
            // ValidateUpdate finds the receipt that the report's ID was pushed to (isAutoGenerateByMR 0) and names it.
            ManufactureReportBP bp = new ManufactureReportBP();
            // The first ValidateUpdate runs before any receipt refers to the report, and must pass
            // without throwing.
            ManufactureReportDTO saved = bp.FindById(OrderAndReport(false).ID);
            bp.ValidateUpdate(saved);

            // One key serves as both the header's and the line's id; the header's code is 'RC'
            // followed by that key, which the error message is expected to name.
            long receipt = Web.NewKey();
            Web.Sql("insert into ST_RDRecord (id, code, idvouchertype, isAutoGenerateByMR) values (@id, 'RC' || @id, 1002, 0);"
                + "insert into ST_RDRecord_b (id, idRDRecordDTO, ManufactureReportId) values (@id, @id, " + Convert.ToInt64((object)saved.ID) + ")", receipt);
            // The same saved report is now refused, because a receipt line with isAutoGenerateByMR
            // 0 points at its ID.
            BusinessException e = Assert.Throws<BusinessException>(() => bp.ValidateUpdate(saved));
            Assert.Equal("MP_ManufactureReportUnAudit", e.ErrorCode);
            Assert.Contains("RC" + receipt, e.Message);
        }

        [Fact]
        public void AReportOnAnOrderLineTracedByBatchThatHasNoBatchIsRefused()
        {
            // With quality tracing on, the order line traced by batch needs its batch before it is reported.
            Part005Tests.SetOption("QT", "1");
            try
            {
                // The order line is made to need batch tracing, and the report line gets a
                // process; with the option on, the report's save throws MP_Error_0001.
                BusinessException e = Assert.Throws<BusinessException>(() => OrderAndReport(false, r => r.ManufactureReportDetails[0].Process = new ProcessDTO { Code = "P1" }, line => { line.IsNeedQualityTrace = true; line.QualityTraceMethod = Ufida.T.SCM.Base.SCMEnum.QTStyle.Batch; }));
                Assert.Equal("MP_Error_0001", e.ErrorCode);
            }
            finally
            {
                // Turns the option off again even when the assertion fails, so later tests don't
                // inherit quality tracing.
                Part005Tests.SetOption("QT", "0");
            }
        }

        [Fact]
        public void AReportGeneratesItsProductReceiptAndItsDeleteTakesTheReceiptAndTheReportedQuantityAway()
        {
            // The finished line's 3 qualified go to a receipt of the report and to the order's line; the delete undoes both.
            ManufactureReportDTO report = OrderAndReport(true);
            // Counts only lines whose header the report generated (isAutoGenerateByMR 1), joined
            // to the header through idRDRecordDTO.
            string lines = "from ST_RDRecord_b d join ST_RDRecord h on h.id = d.idRDRecordDTO where h.isAutoGenerateByMR = 1 and d.ManufactureReportId = " + report.ID;
            // The receipt carries the 3 qualified, not the 4 reported.
            Assert.Equal(3m, Convert.ToDecimal(Sql("select sum(d.basequantity) " + lines)));
            Assert.Equal(3m, Reported(report));

            ManufactureReportBP bp = new ManufactureReportBP();
            bp.Delete(bp.FindById(report.ID));
            // After the delete, no generated receipt line refers to the report, and the order
            // line's reported total is back to 0.
            Assert.Equal(0L, Convert.ToInt64(Sql("select count(*) " + lines)));
            Assert.Equal(0m, Reported(report));
        }

        [Fact]
        public void TheSaleOrderTraceGridShowsTheTracedOrdersVouchersByTypeAndItsLinesLazily()
        {
            // The trace opened for an audited order binds its grid; the grid's AJAX calls page through the kept order.
            SignIn();
            var customer = new PartnerDTO { ID = (int)Web.NewKey(), Code = "C" + Web.NewKey(), Name = "Customer" };
            // The settle customer takes the customer's ID as a string, while Idcustomer takes it
            // as it is.
            var order = new Ufida.T.SA.DTO.SaleOrderDTO { Customer = customer, Idcustomer = customer.ID, IdsettleCustomer = Convert.ToString(customer.ID), IdmarketingOrgan = 1, VoucherDate = DateTime.Today };
            // Two lines of quantities 2 and 3 at price 10, each with its own new inventory;
            // TaxAmount is 20 and 30.
            foreach (decimal quantity in new[] { 2m, 3m })
            {
                var inventory = new InventoryDTO { ID = (int)Web.NewKey(), Code = "I" + Web.NewKey(), Name = "Item" + Web.NewKey() };
                order.SaleOrderDetails.Add(new Ufida.T.SA.DTO.SaleOrderDetailDTO { Inventory = inventory, Idinventory = inventory.ID, Idunit = 1, Quantity = quantity, TaxPrice = 10, OrigTaxPrice = 10, TaxAmount = quantity * 10 });
            }
            var orders = ServiceFactory.getService() as Ufida.T.SA.Interface.ISaleOrderService;
            orders.Create(order);
            orders.Audit(order);
            WebSession session = new WebSession().SignIn("admin");
            const string handler = "/tplus/ajaxpro/Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool.SaleOrderTrace,Lanmeria.EAP.RWS.UIP.ashx";
            // Opening the trace with voucherID and from fills the session that the grid page then
            // reads; the grid's page request and AJAX calls below rely on this first request.
            session.Get("/SA/Report/SaleOrderTraceTool/SaleOrderTrace.aspx?FinishSearch=true&voucherID=" + order.ID + "&from=" + handler + "?voucherID=" + order.ID);
            Assert.Contains(">" + order.Code + "<", session.Get("/SA/Report/SaleOrderTraceTool/SaleOrderTraceGrid.aspx"));
            const string grid = "Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool.SaleOrderTraceGrid";
            // Each type change returns rows in value[0]; the parts after the type in the event
            // string stay fixed at x, 10 and 1 here.
            Func<string, JArray> vouchers = type => (JArray)session.Ajax(grid, "TypeChanged", new { e = "VoucherTypeChanged:combSaleVoucherType#" + type + "#x#10#1" })["value"][0];

            // Type 43 gives the order's code twice, once for each of its two lines; type 104 gives
            // nothing for this order.
            Assert.Equal(new[] { (string)order.Code, (string)order.Code }, vouchers("43").Select(r => (string)r["Code"]));
            Assert.Empty(vouchers("104"));
            JToken lazy = session.Ajax(grid, "LoadLazyData", new { gridName = "gridSaleInfo", e = "VoucherTypeChanged:combSaleVoucherType#1#x#1#2" })["value"];
            // With #1#2 the lazy load is expected to return 2 in its second and fourth places and
            // the row of quantity 3, which is the order's second line.
            Assert.Equal(new object[] { 2, 2, 3m }, new object[] { (int)lazy[1], (int)lazy[3], (decimal)lazy[0][0]["SaleOrderDetailDTO_Quantity"] });
        }

        [Fact]
        public void TheManufactureOrderTraceGridShowsTheOrderItsReportsAndTheirReceiptsByType()
        {
            // A tree node's order, the report drawn from its line and the receipt that the report generated.
            ManufactureReportDTO report = OrderAndReport(true);
            WebSession session = new WebSession().SignIn("admin");
            // The tree-node click sets the order whose vouchers the grid's later AJAX calls list.
            session.Get("/MP/Report/ManufactureOrderTraceTool/ManufactureOrderTraceGrid.aspx?EventType=TreeNodeClick&EventValue=ManufactureOrder|" + report.ManufactureReportDetails[0].ManufactureOrderId);
            const string grid = "Lanmeria.EAP.RWS.UIP.MP.Report.ManufactureOrderTraceTool.ManufactureOrderTraceGrid";
            Func<string, JArray> vouchers = type => (JArray)session.Ajax(grid, "TypeChanged", new { e = "VoucherTypeChanged:combProductVoucherType#" + type + "#x#10#1" })["value"][0];

            // Type 1 lists the order (10), the report (3) and the receipt it generated (3), in
            // that order; quantities are parsed invariantly and printed whole, so 10.00 becomes
            // 10.
            Assert.Equal(new[] { "MP05 10", "MR10 3", "ST1002 3" }, vouchers("1").Select(r => r["VoucherType"] + " " + decimal.Parse((string)r["Quantity"], System.Globalization.CultureInfo.InvariantCulture).ToString("0")));
            Assert.Equal(report.Code, (string)Assert.Single(vouchers("MR10"))["Code"]);
            // Switching to the product column set answers with the tab the grid shows it in.
            Assert.Equal("tabProductInfo", (string)session.Ajax(grid, "SetGridByColumnSet", new { columnSetName = "ManufactureOrderTraceRpt-ProductInfor" })["value"]);
        }

        private static MRPSuggestionDTO Suggestion(int mrp, decimal quantity)
        {
            var suggestion = new MRPSuggestionDTO { VoucherCode = "MRP15", IdMRPDTO = mrp, Quantity = quantity, VoucherDate = DateTime.Today };
            // The suggestion type is the enum value that the enum service returns for
            // MRPSuggestionType under MP; Create assigns the code that the tests below compare.
            suggestion.SuggestionType = ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().getEnumValue("MRPSuggestionType", "MP");
            new MrpSuggestVoucherBp().Create(suggestion);
            return suggestion;
        }

        [Fact]
        public void MrpSuggestionsAreKeptNumberedInTurnAndFoundByPageByTheirMrpVoucherAndByTheGivenSql()
        {
            // Two suggestions of one MRP voucher, coded after the highest code kept; the given SQL deletes them.
            SignIn();
            var bp = new MrpSuggestVoucherBp();
            int mrp = (int)Web.NewKey();
            MRPSuggestionDTO first = Suggestion(mrp, 5), second = Suggestion(mrp, 7);
            // Codes are numeric, and the second suggestion takes the first one's number plus one.
            Assert.Equal(int.Parse(first.Code) + 1, int.Parse(second.Code));

            // Page 1 of size 1, filtered to this MRP voucher, holds one row: the second
            // suggestion, of 7.
            MRPSuggestionDTO page = (MRPSuggestionDTO)Assert.Single(bp.FindByPage(new MRPSuggestionDTO(), 1, 1, null, "IdMRPDTO = '" + mrp + "'"));
            Assert.Equal(new object[] { second.Code, 7m }, new object[] { page.Code, page.Quantity });
            // Rows are sorted by quantity before comparing, since FindByRelation's order isn't
            // asserted; under "PU" the same MRP voucher gives no rows.
            Assert.Equal(new[] { 5m, 7m }, bp.FindByRelation(mrp, null, "Quantity", null, 0, "MP").DataTable.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToDecimal(r[0])).OrderBy(q => q));
            Assert.Empty(bp.FindByRelation(mrp, null, "Quantity", null, 0, "PU").DataTable.Rows);

            bp.DeleteByMRPDTOId(mrp);
            Assert.Empty(bp.FindByRelation(mrp, null, "Quantity", null, 0, "MP").DataTable.Rows);
        }

        [Fact]
        public void AnAuditedSuggestionsStateReachesTheUsersCopiesOfIt()
        {
            // SysUserSuggestion's UPDATE SuggestionUser … FROM MP_MRP_Suggestion SuggestionUser JOIN … (the aliased target).
            SignIn();
            var bp = new MrpSuggestVoucherBp();
            MRPSuggestionDTO suggestion = Suggestion((int)Web.NewKey(), 5);
            long copy = Web.NewKey();
            // A user's copy of the suggestion: origsuggestionid points to it and voucherstate
            // starts at 181. The test expects 189 in the copy once the original is audited.
            Web.Sql("insert into MP_MRP_Suggestion (id, origsuggestionid, isgeneratevoucher, iduser, voucherstate) values (@id, " + suggestion.ID + ", 1, 1, 181)", copy);
            try
            {
                bp.Audit(bp.FindById(suggestion.ID));
                Assert.Equal(189, Convert.ToInt32(Sql("select voucherstate from MP_MRP_Suggestion where id = " + copy)));
            }
            finally
            {
                // Deletes the copy whatever the outcome, so MP_MRP_Suggestion keeps no row made by
                // this test.
                Web.Sql("delete from MP_MRP_Suggestion where id = @id", copy);
            }
        }

        [Fact]
        public void TheAvailabilityChecksReadTheAccountOptionsThatTheServiceKeeps()
        {
            // AvailableQualityHelper reads EAP_AccInformation, where the account option service writes the options.
            var options = ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>();
            // Writes the option through the service, while the helper reads EAP_AccInformation; a
            // true result shows that both use the same store.
            options.Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { SysID = "PU", Name = "IsPurchaseOrderAutoStockOrder", Value = "1" });
            try
            {
                Assert.True(AvailableQualityHelper.IsPurchaseOrderAutoStockOrder());
            }
            finally
            {
                options.Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { SysID = "PU", Name = "IsPurchaseOrderAutoStockOrder", Value = "0" });
            }
            // False after the reset shows that the option's value is read on each call, not kept
            // from the earlier one.
            Assert.False(AvailableQualityHelper.IsPurchaseOrderAutoStockOrder());
        }

        [Fact]
        public void AnMrpRunsUnauditedBomsAndDefaultSubstitutesAreFoundInTheirArchives()
        {
            // Of the BOMs and substitutes related to the user's MRP run, the enabled unaudited ones (substitutes: the defaults).
            SignIn();
            long b = Web.NewKey();
            // Of B0 to B3, only B0 qualifies: B1's state is 189 rather than 181, B2 is disabled,
            // and B3's relation belongs to user 2. Of the substitutes, only S0 is enabled, in
            // state 181 and default.
            Web.Sql("insert into AA_BOM (id, code, voucherstate, disabled) values (@id, 'B0', '181', 0), (@id + 1, 'B1', '189', 0), (@id + 2, 'B2', '181', 1), (@id + 3, 'B3', '181', 0);"
                + "insert into AA_Substitute (id, code, voucherstate, disabled, isDefault) values (@id + 10, 'S0', 181, 0, 1), (@id + 11, 'S1', 181, 0, 0), (@id + 12, 'S2', 189, 0, 1);"
                + "insert into MP_BomRelation (id, idUser, voucherTypeID, idBOM, IdSubstituteDTO) values (@id, 1, 51, @id, @id + 10), (@id + 1, 1, 51, @id + 1, @id + 11),"
                + " (@id + 2, 1, 51, @id + 2, @id + 12), (@id + 3, 2, 51, @id + 3, null)", b);
            // With FromBomTree the factory is expected to return the BOM-tree generator; the cast
            // fails the test otherwise. Voucher type 51 and user 1 match the relations above.
            var generator = (InventoryLineFromBomTreeGnerator)AbstractInventoryLineGenerator.GetInventoryLineGenerator(new MRPDTO(),
                new CommonAvailableOptionDTO { VoucherTypeID = "51", IdUser = 1, IsConsiderSubstitute = true }, SourceTypeEnum.FromBomTree);
            // Shifts IDs back by b and keeps offsets 0 to 19, so rows that other tests left in the
            // archives are ignored.
            Func<IEnumerable<object>, long[]> mine = ids => ids.Select(i => Convert.ToInt64(i) - b).Where(i => i >= 0 && i < 20).ToArray();

            Assert.Equal(new[] { 0L }, mine(generator.GetUnAuditBOM(null, "51").Cast<BOMDTO>().Select(d => d.ID)));
            Assert.Equal(new[] { 10L }, mine(generator.GetUnAuditSubstitute(null, "51").Cast<SubstituteDTO>().Select(d => (object)d.ID)));
        }

        [Fact]
        public void ANewManufactureReportAndANewMrpVoucherAreNumberedAfterTheCodesOfTheirType()
        {
            // GetInstance codes the new voucher {type}-{day}-{number}, after the highest code of its type kept.
            string prefix = "MR10-" + DateTime.Today.ToString("yyyyMMdd") + "-";
            // The prefix "MR10-yyyyMMdd-" is 14 characters, so the SQL substring from position 15
            // is the number. held is the highest number kept today, or 0.
            int held = Convert.ToInt32(Sql("select coalesce(max(substring(code from 15)::int), 0) from MP_ManufactureReport where code like '" + prefix + "%'"));
            ManufactureReportDTO kept = OrderAndReport(false);
            // Renames the saved report to held + 5 (held 12 gives 0017), which leaves a gap, so
            // the next code must follow the highest one kept.
            Web.Sql("update MP_ManufactureReport set code = '" + prefix + (held + 5).ToString("0000") + "' where id = @id", Convert.ToInt64((object)kept.ID));
            // Continuing from held 12, the new instance is expected as ...-0018.
            Assert.Equal(prefix + (held + 6).ToString("0000"), new ManufactureReportBP().GetInstance(null).Code);

            var mrp = new MrpVoucherBp();
            // Neither instance is saved, yet the second takes the next number. Index 15 is where
            // the number starts after "MRP05-yyyyMMdd-".
            string first = mrp.GetInstance(null).Code, second = mrp.GetInstance(null).Code;
            Assert.StartsWith("MRP05-" + DateTime.Today.ToString("yyyyMMdd") + "-", first);
            Assert.Equal(int.Parse(first.Substring(15)) + 1, int.Parse(second.Substring(15)));
            Assert.StartsWith("MP05-" + DateTime.Today.ToString("yyyyMMdd") + "-", new ManufactureOrderBP().GetInstance(null).Code);
        }

        [Fact]
        public void AReportsArrivalInspectionAndProcessTransferFollowItsSaveRevisionAndDelete()
        {
            // The finished line that needs inspection goes to an arrival inspection (3 qualified + 1 not), the line that
            // transfers on to a process transfer (its 2 qualified); the report counts both generated; a revision makes
            // them anew from its lines, the delete takes them away.
            ManufactureReportDTO report = OrderAndReport(true, r =>
            {
                // Only the first line needs inspection; the added second line transfers
                // automatically and has 2 qualified.
                ManufactureReportDetailDTO finished = r.ManufactureReportDetails[0];
                finished.IsNeedQualityInspection = true;
                r.ManufactureReportDetails.Add(new ManufactureReportDetailDTO
                {
                    Code = "1", Inventory = finished.Inventory, Quantity = 2, QualifiedQuantity = 2, UnQualifiedQuantity = 0, IdPerson = 7, Unit = new UnitDTO { IsSingleUnit = true },
                    IsAutoTransfer = true, ManufactureOrderId = finished.ManufactureOrderId, ManufactureOrderDetailId = finished.ManufactureOrderDetailId,
                });
            });
            // Substring(3) drops the module prefix, so QM_QualityArrival joins on
            // d.idQualityArrivalDTO and SW_ProcessTransfer on d.idProcessTransferDTO.
            Func<string, decimal> quantity = table => Convert.ToDecimal(Sql("select coalesce(sum(d.quantity), 0) from " + table + "_b d join " + table + " h on h.id = d.id"
                + table.Substring(3) + "DTO where h.isAutoGenerateByMR = 1 and d.ManufactureReportId = " + report.ID));
            Func<decimal[]> generated = () => new[] { quantity("QM_QualityArrival"), quantity("SW_ProcessTransfer") };
            // The inspection carries the finished line's 3 + 1 = 4, and the transfer carries the
            // second line's 2.
            Assert.Equal(new[] { 4m, 2m }, generated());
            // The report counts what it generated by voucher kind, one arrival inspection and one
            // process transfer here.
            var counts = (Dictionary<string, int>)report.GetDynamicFieldValue("AutoGenerateProductReceive");
            Assert.Equal(new[] { 1, 1 }, new[] { counts["QM10_V"], counts["MR20_V"] });

            ManufactureReportBP bp = new ManufactureReportBP();
            ManufactureReportDTO revised = bp.FindById(report.ID);
            // Each line loses one qualified and is marked Modified so Update rewrites it: the
            // inspection becomes 2 + 1 = 3 and the transfer becomes 1.
            revised.ManufactureReportDetails.ForEach(d => { d.QualifiedQuantity -= 1; d.Status = Ufida.T.EAP.Domains.DTOStatus.Modified; });
            bp.Update(revised);
            Assert.Equal(new[] { 3m, 1m }, generated());
            bp.Delete(bp.FindById(report.ID));
            Assert.Equal(new[] { 0m, 0m }, generated());
        }
    }
}
