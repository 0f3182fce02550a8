using System;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.BE;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Xunit;

namespace Tests
{
    /// <summary>Manufacture orders made from source vouchers, and the new intend sale order and references.</summary>
    [Collection("Shared archive rows")]
    public class ManufactureCallsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes one instance per test, so the calls are signed out after every test. Each
        /// test signs in again first.
        /// </summary>
        public void Dispose()
        {
            Web.SignOutCalls();
        }

        [Fact]
        public void AManufactureOrderIsMadeFromASaleOrderOfWhatItsLinesHaveLeftToManufacture()
        {
            Web.SignInCalls();
            ISaleOrderService orders = ServiceFactory.getService() as ISaleOrderService;
            // Masking with int.MaxValue clears the sign bit, so the id is never negative.
            var inventory = new Ufida.T.AA.DTO.InventoryDTO { ID = Guid.NewGuid().GetHashCode() & int.MaxValue, Code = "P1" };
            // The first line has 5 - 2 = 3 left to manufacture and the second 3 - 3 = 0. Only the
            // first line becomes a manufacture order line.
            var order = new SaleOrderDTO
            {
                BusinessType = new Ufida.T.AA.DTO.BusiTypeDTO { ID = "65", Code = "15" },
                IdsettleCustomer = Guid.NewGuid().ToString("N"),
                SaleOrderDetails = new List<SaleOrderDetailDTO>
                {
                    new SaleOrderDetailDTO { Inventory = inventory, Quantity = 5, ManufactureQuantity = 2m, TaxPrice = 10m, TaxAmount = 50m, DeliveryDate = DateTime.Today.AddDays(9) },
                    new SaleOrderDetailDTO { Inventory = inventory, Quantity = 3, ManufactureQuantity = 3m, TaxPrice = 10m, TaxAmount = 30m },
                },
            };
            orders.Create(order);
            orders.Audit(order);
            var bp = new ManufactureOrderBP();
            long id = Guid.NewGuid().GetHashCode() & int.MaxValue;
            // The PT01 business type exists only while the order is converted. The finally block
            // drops it.
            Web.Sql("insert into AA_BusiType(id, code, name) values (@id, 'PT01', 'Production' || @id)", id);
            try
            {
                ManufactureOrderDTO made = bp.ConvertFromSourceVoucherId(AAInforHelper.GetVoucherTypeExt("SA03"), order.ID, null);
                ManufactureOrderDetailDTO line = Assert.Single(made.ManufactureOrderDetails);
                Assert.Equal(3m, line.Quantity);
                Assert.Equal(order.Code, line.SaleOrderCode);
                // The finish date comes from the first line's delivery date, nine days out.
                Assert.Equal(DateTime.Today.AddDays(9), line.PreFinishDate);
                Assert.StartsWith("MP05-", (string)made.Code);
                // The converted line is given one empty material line before saving, as every
                // order created in these tests is.
                line.ManufactureOrderMaterialDetails.Add(new ManufactureOrderMaterialDetailDTO());
                bp.Create(made);
                ManufactureOrderDetailDTO saved = bp.FindById(made.ID).ManufactureOrderDetails[0];
                Assert.Equal(Convert.ToString(order.SaleOrderDetails[0].ID), Convert.ToString(saved.SourceVoucherDetailId));
                Assert.Equal(Convert.ToString(inventory.ID), Convert.ToString(saved.Inventory.ID));

                // Vouchers of types that aren't kept here (a purchase arrival) are refused.
                Assert.Throws<NotSupportedException>(() => bp.ConvertFromSourceVoucherDetailIds(made, AAInforHelper.GetVoucherTypeExt("PU01"), new List<object> { 1 }, null));
            }
            finally
            {
                Web.Sql("delete from AA_BusiType where id = @id", id);
            }
        }

        [Fact]
        public void ANewIntendSaleOrderTakesItsBusinessTypeAndItsLinesTheirBomsFromTheArchives()
        {
            Web.SignInCalls();
            long id = Guid.NewGuid().GetHashCode() & int.MaxValue;
            // Two statements run in one call. The BOM shares the business type's id, so one id
            // cleans up both.
            Web.Sql("insert into AA_BusiType(id, code, name) values (@id, '61', 'Intend' || @id); insert into AA_BOM(id, code, name) values (@id, 'B' || @id, 'Bike' || @id)", id);
            try
            {
                var bp = new IntendSaleOrderBP();
                IntendSaleOrderDTO order = bp.GetInstance(null);
                Assert.Equal("61", (string)order.BusiType.Code);
                Assert.Equal(id, Convert.ToInt64(order.IdbusiType));

                var detail = new IntendSaleOrderDetailDTO { Idbom = id };
                // Bom is filled from Idbom alone.
                bp.SyncReferenceProperty(new List<DTO> { detail });
                Assert.Equal("Bike" + id, (string)detail.Bom.Name);
            }
            finally
            {
                Web.Sql("delete from AA_BusiType where id = @id; delete from AA_BOM where id = @id", id);
            }
        }

        [Fact]
        public void AnAuditedManufactureOrderIsFinishedOnItsLinesLatestFinishDateAndAnUnauditedOneIsRefused()
        {
            Web.SignInCalls();
            var finished = ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().getEnumValue("MPFinishStateEnumType", "01");
            var order = new ManufactureOrderDTO { Code = "MO" + Guid.NewGuid().ToString("N"), VoucherDate = DateTime.Today, BusiType = new Ufida.T.AA.DTO.BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>
            {
                new ManufactureOrderDetailDTO
                {
                    Code = "0", Inventory = new Ufida.T.AA.DTO.InventoryDTO { ID = Guid.NewGuid().GetHashCode() & int.MaxValue, Code = "P7" }, Quantity = 10, PreStartDate = DateTime.Today.AddDays(1),
                    ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { new ManufactureOrderMaterialDetailDTO() },
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                },
            } };
            var bp = new ManufactureOrderBP();
            bp.Create(order);
            // Each call reads the order afresh, so nothing from the refused Finish is carried into
            // the one after the audit.
            Func<ManufactureOrderDTO> lineFinished = () =>
            {
                ManufactureOrderDTO saved = bp.FindById(order.ID);
                saved.ManufactureOrderDetails[0].FinishDate = DateTime.Today.AddDays(3);
                saved.ManufactureOrderDetails[0].FinishState = finished;
                return saved;
            };
            // An unaudited order cannot be finished.
            Assert.Equal("MP_UA_00041", Assert.Throws<Ufida.T.EAP.ErrorInfo.BusinessException>(() => bp.Finish(lineFinished())).ErrorCode);

            bp.Audit(bp.FindById(order.ID));
            bp.Finish(lineFinished());
            ManufactureOrderDTO read = bp.FindById(order.ID);
            Assert.Equal("01", (string)read.FinishState.Code);
            // The order takes its only line's finish date, three days out.
            Assert.Equal(DateTime.Today.AddDays(3), read.FinishDate);
        }

        [Fact]
        public void AManufactureOrderCreatedAutomaticallyKeepsItsLinesBatchAndDatesGivenAsFieldsOrAsText()
        {
            Web.SignInCalls();
            var line = new ManufactureOrderDetailDTO
            {
                Code = "0", Inventory = new Ufida.T.AA.DTO.InventoryDTO { ID = Guid.NewGuid().GetHashCode() & int.MaxValue, Code = "P7" }, Quantity = 4, PreStartDate = DateTime.Today.AddDays(1),
                Batch = "B9", ProductionDate = new DateTime(2026, 1, 5),
                ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { new ManufactureOrderMaterialDetailDTO() },
                ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
            };
            // ExpiryDate is given only as text in a dynamic field and is read back as a date.
            line.SetDynamicFieldValue("ExpiryDate", "2026-03-01");
            var order = new ManufactureOrderDTO { Code = "MO" + Guid.NewGuid().ToString("N"), VoucherDate = DateTime.Today, BusiType = new Ufida.T.AA.DTO.BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO> { line } };

            ManufactureOrderDetailDTO made = new ManufactureOrderBP().CreateByAuto(order).ManufactureOrderDetails[0];
            Assert.Equal("B9", made.Batch);
            Assert.Equal(new DateTime(2026, 1, 5), made.ProductionDate);
            Assert.Equal(new DateTime(2026, 3, 1), made.ExpiryDate);
        }

        [Fact]
        public void AnIntendSaleOrderLineUpdatedBackHasExecutedWhatWasManufacturedAndPurchased()
        {
            Web.SignInCalls();
            var bp = new IntendSaleOrderBP();
            var order = new IntendSaleOrderDTO { Code = Guid.NewGuid().ToString("N"), VoucherDate = DateTime.Today, IntendSaleOrderDetails = new List<IntendSaleOrderDetailDTO> { new IntendSaleOrderDetailDTO { Status = DTOStatus.New } } };
            bp.Create(order);
            IntendSaleOrderDetailDTO line = bp.FindById(order.ID).IntendSaleOrderDetails[0];
            // 2 manufactured plus 1.5 purchased make 3.5 executed. A nonzero MRP count sets
            // HasMRP.
            line.TotalManufactureQuantity = 2m;
            line.TotalPurchaseQuantity = 1.5m;
            line.TotalMRPCount = 1;

            bp.UpdateBackDetail(line);
            IntendSaleOrderDetailDTO read = bp.FindById(order.ID).IntendSaleOrderDetails[0];
            Assert.Equal(3.5m, read.TotalExecutedQuantity);
            Assert.True(read.HasMRP);
        }
    }
}
