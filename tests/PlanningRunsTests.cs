using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;
using Ufida.T.MP.Interface;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Xunit;

namespace Tests
{
    /// <summary>The planning runs, each from its start on a user's BOM and demand, up to the first stored
    /// procedure that it calls (the stored procedures and SQL Server's own client are not here).</summary>
    public class PlanningRunsTests : IDisposable
    {
        public PlanningRunsTests()
        {
            Web.SignInCalls();
        }

        public void Dispose()
        {
            Web.SignOutCalls();
        }

        private static object Sql(string sql)
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findValue(sql);
        }

        private static CommonAvailableOptionDTO Option(object voucherType)
        {
            return new CommonAvailableOptionDTO { IdUser = "1", VoucherTypeID = Convert.ToString(voucherType), SaleOrderQuantity = true };
        }

        private static string Steps(bool isMrp)
        {
            return string.Join(";", ServiceFactory.getService<IPraVoucherService>().QuerySteps(isMrp).Select(s => s.StatusFlag));
        }

        [Fact]
        public void AnMrpVoucherMadeFromAnAuditedSaleOrderMarksItsLinesAndItsRunStopsWhereTheBomRelationsProcedureStops()
        {
            // A sale order of 12 tables on the table's BOM and 5 chairs on none (the chair's default BOM is kept).
            long key = Web.NewKey();
            Web.Sql("insert into AA_BOM (id, idinventory, code, voucherstate, disabled, isdefaultbom) values (@id, @id + 2, 'TABLE', '189', 0, 0), (@id + 1, @id + 3, 'CHAIR', '189', 0, 1)", key);
            var table = new SaleOrderDetailDTO { Inventory = new InventoryDTO { ID = key + 2 }, Quantity = 12, TaxPrice = 10m, TaxAmount = 120m };
            table.SetDynamicFieldValue("Idbom", key);
            var order = new SaleOrderDTO
            {
                BusinessType = new BusiTypeDTO { ID = "65", Code = "15" },
                IdsettleCustomer = Guid.NewGuid().ToString("N"),
                SaleOrderDetails = new List<SaleOrderDetailDTO> { table, new SaleOrderDetailDTO { Inventory = new InventoryDTO { ID = key + 3 }, Quantity = 5, TaxPrice = 10m, TaxAmount = 50m } },
            };
            var orders = ServiceFactory.getService() as ISaleOrderService;
            orders.Create(order);
            orders.Audit(order);
            var bp = new MrpVoucherBp();
            MRPDTO mrp = bp.ConvertFromSourceVoucherId(AAInforHelper.GetVoucherTypeExt("SA03"), order.ID, null);
            Assert.Equal(new[] { (key + 2) + " 12 " + key, (key + 3) + " 5 " + (key + 1) }, mrp.MRPDetails.Select(Line));

            // By the chairs' line's ID, added to the voucher given: saved, read back, and the order line shows its MRP.
            object chairs = order.SaleOrderDetails[1].ID;
            MRPDTO chosen = bp.ConvertFromSourceVoucherDetailIds(bp.GetInstance(null), AAInforHelper.GetVoucherTypeExt("SA03"), new List<object> { chairs }, null);
            bp.Create(chosen);
            Assert.Equal((key + 3) + " 5 " + (key + 1), Line(Assert.Single(bp.FindById(chosen.ID).MRPDetails)));
            Assert.Equal("1 1", Sql("select hasMRP || ' ' || mrprequiretimes from SA_SaleOrder_b where id = " + chairs));

            // The run of the whole order saves its voucher, stops in its first step, deletes the voucher and counts the lines again.
            ServiceFactory.getService<IPraVoucherService>().InitSteps(true);
            var e = Assert.Throws<NotSupportedException>(() => new MrpPraAlgorithm(mrp, SourceTypeEnum.FromForc, Option(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID)).Run());
            Assert.Contains("BOM relations", e.Message);
            Assert.Equal("1;0;0;0;0", Steps(true));
            Assert.Equal(1, AlgorithmContext.MrpPraFalseStep);
            Assert.Equal(0L, Sql("select count(*) from MP_MRP where id = " + mrp.ID));
            Assert.Equal("0 0", Sql("select hasMRP || ' ' || mrprequiretimes from SA_SaleOrder_b where id = " + table.ID));
            Assert.Equal("1 1", Sql("select hasMRP || ' ' || mrprequiretimes from SA_SaleOrder_b where id = " + chairs));
        }

        [Fact]
        public void AnMrpVoucherMadeFromAnIntendSaleOrderCountsItsMrpOnTheIntendLine()
        {
            // An MRP voucher from an intend sale order (MP01), whose line keeps its product in Idinventory and its MRP count in totalMRPCount.
            long key = Web.NewKey();
            Web.Sql("insert into AA_BOM (id, idinventory, code, voucherstate, disabled, isdefaultbom) values (@id, @id, 'CHAIR', '189', 0, 1)", key);
            var line = new IntendSaleOrderDetailDTO { Status = DTOStatus.New, Idinventory = key };
            line.SetDynamicFieldValue("Quantity", 5m);
            var order = new IntendSaleOrderDTO { Code = "IS" + key, VoucherDate = DateTime.Today, IntendSaleOrderDetails = new List<IntendSaleOrderDetailDTO> { line } };
            new IntendSaleOrderBP().Create(order);
            var bp = new MrpVoucherBp();
            MRPDTO mrp = bp.ConvertFromSourceVoucherId(AAInforHelper.GetVoucherTypeExt("MP01"), order.ID, null);
            bp.Create(mrp);
            Assert.Equal(key + " 5 " + key, Line(Assert.Single(bp.FindById(mrp.ID).MRPDetails)));
            Assert.Equal("1 1", Sql("select hasMRP || ' ' || totalMRPCount from MP_IntendSaleOrder_b where id = " + line.ID));
        }

        private static string Line(MRPDetailDTO line)
        {
            return line.Idinventory + " " + (int)line.Quantity + " " + line.Idbom;
        }

        [Fact]
        public void AnMrpRunByTheDefaultBomOptionGivesALineWithoutABomItsInventorysDefaultBomAndStopsAtTheSameProcedure()
        {
            // IsCalculateNullBomByDefaultBom: the sale order line of 12 tables names no BOM; the table's default BOM is kept.
            long key = Web.NewKey();
            Web.Sql("insert into AA_BOM (id, idinventory, code, voucherstate, disabled, isdefaultbom) values (@id, @id + 3, 'TABLE', '189', 0, 1);"
                + "insert into SA_SaleOrder_b (id, idSaleOrderDTO, quantity) values (@id + 1, @id + 2, 12)", key);
            ServiceFactory.getService<IPraVoucherService>().InitSteps(true);
            MRPDTO mrp = new MrpVoucherBp().GetInstance(null);
            mrp.MRPDetails = new List<MRPDetailDTO> { new MRPDetailDTO { Idinventory = key + 3, SourceVoucherId = key + 2, SourceVoucherDetailId = key + 1, IdsourceVoucherType = 43 } };
            CommonAvailableOptionDTO option = Option(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID);
            option.IsCalculateNullBomByDefaultBom = true;

            var e = Assert.Throws<NotSupportedException>(() => new MrpPraAlgorithm(mrp, SourceTypeEnum.FromForc, option).Run());
            Assert.Contains("BOM relations", e.Message);

            // Its voucher was saved with the default BOM (the rollback read its line back from MP_MRP_b), then deleted.
            Assert.Equal("1;0;0;0;0", Steps(true));
            Assert.Equal(key, Convert.ToInt64(mrp.MRPDetails.Single().Idbom));
            Assert.Equal(0L, Sql("select count(*) from MP_MRP where id = " + mrp.ID));
        }

        [Fact]
        public void APraRunKeepsItsVoucherAndStopsAtTheProcedureOrReadOfItsSource()
        {
            // From the service that the run page calls: from manufacture orders it stops at their stored procedure,
            // from sale orders at the check of the BOMs' audit, which reads through SQL Server's client.
            IPraVoucherService service = ServiceFactory.getService<IPraVoucherService>();
            service.InitSteps(false);
            var voucher = new PraVoucherDTO();
            CommonAvailableOptionDTO option = Option(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID);
            var e = Assert.Throws<NotSupportedException>(() => service.RunAlgorithm(voucher, SourceTypeEnum.Maker, option));
            Assert.Equal("The stored procedure MP_SP_PRA_OSKUFromManufacture is not rebuilt.", e.Message);
            Assert.Equal("1;0;0;0;0", Steps(false));
            Assert.Equal(1, service.GetMrpPraErrorStep());
            Assert.Equal(1L, Sql("select count(*) from MP_PraVoucher where id = " + voucher.ID));

            var read = Assert.Throws<InvalidOperationException>(() => service.RunAlgorithm(new PraVoucherDTO(), SourceTypeEnum.Order, option));
            Assert.Contains("InventoryLineFromBomTreeGnerator.CheckAudit", read.StackTrace);
        }

        [Fact]
        public void AMultiIntoProductionRunStartsItsFirstStepAndStopsAtTheConcurrencyProcedure()
        {
            // From the service: the run clears its timing and starts step 1, then checks concurrency through SQL Server's
            // client (MP_SP_Mip_Concurrency), which isn't here; from the page, the BOM relations' procedures stop it first.
            string user = "mip-" + Guid.NewGuid().ToString("N");
            IMipVoucherService service = ServiceFactory.getService<IMipVoucherService>();
            var e = Assert.Throws<InvalidOperationException>(() => service.RunFirstStep(user, new CommonAvailableOptionDTO { IdUser = user }));
            Assert.Contains("CheckConcurrencyForFirstStep", e.StackTrace);
            Assert.Equal(new[] { 1, 0, 0, 0, 0 }, service.QuerySteps(user, "MP04").Select(s => s.StatusFlag));
            Assert.Equal(1, Ufida.T.SCM.Base.SCMSystem.GetCacheValue("MP04" + user, "MrpPraFalseStep"));

            var session = new WebSession().SignIn(user);
            Assert.Contains("BOM relations", (string)session.Ajax("MipProgressBar", "RunAlgorithm", new { })["error"]["Message"]);
        }

        [Fact]
        public void ThePraDeductionOfSaleOrdersStopsOnlyAtItsProcedure()
        {
            // The run's option is the deduction's DTO; the deduction of the sale orders' reservations is a stored procedure.
            var e = Assert.Throws<NotSupportedException>(() => new BomDeductAq(new PraVoucherDTO { ID = 1 }, Option(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID)).GetDeductAq());
            Assert.Equal("The stored procedure MP_SP_PRA_DeductBomAqForSaleOrder is not rebuilt.", e.Message);
        }

        [Fact]
        public void ThePraHighestPriceControlFlagsThePurchaseOrderLinePricedAboveTheCeiling()
        {
            // A PRA suggestion's inventory is read through the DTO's own fields.
            Part005Tests.SetOption("IsHighestPriceControl", "1");
            Part005Tests.SetOption("HighestPriceControlMode", "Password");
            DTO rim = new DTO { ID = 9006, Code = "RIM2", Name = "Rim" };
            ((PriceStrategyService)ServiceFactory.getService<IPriceStrategyService>()).SetHighestPurchasePrice(null, 9006, 1, 50m, true);
            var lines = new[] { 40m, 60m }.Select(price =>
            {
                var line = new PraPurSuggestion2PurOrderDTO { Unit = new UnitDTO { ID = 1, Name = "pc" }, Price = price, TaxPrice = price, Partner = new PartnerDTO { Name = "P" } };
                line.SetFieldValue("Inventory", rim);
                return line;
            }).ToList();

            UFTable messages;
            string mode;
            Assert.False(((PraHighestPriceControlForPurchaseOrder)HighestPriceControlFactory.Create(typeof(PraPurSuggestion2PurOrderDTO))).MrpPraHighestPriceControl(lines, out messages, out mode));
            Assert.Equal(new object[] { "2", "50" }, new[] { messages.DataTable.Rows.Cast<System.Data.DataRow>().Single()["RowNo"], messages.DataTable.Rows[0]["HighPrice"] });
        }
    }
}
