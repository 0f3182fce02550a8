using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.BE;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Xunit;

namespace Tests
{
    /// <summary>Issue 27, round 5: J9's manufacture orders from intend sale orders, closed, opened, deleted and made from
    /// deliveries with their BOM's materials; J11's revised reports; J61's rule pages.</summary>
    [Collection("Shared archive rows")]
    public class ManufactureRoundFiveTests : IDisposable
    {
        public void Dispose()
        {
            Web.SignOutCalls();
        }

        /// <summary>A manufacture order of one line of 10 of a new inventory, saved through its BP (audited where asked).</summary>
        private static ManufactureOrderDTO Order(ManufactureOrderBP bp, bool audit, Action<ManufactureOrderDetailDTO> shape = null)
        {
            var order = new ManufactureOrderDTO { Code = "MO" + Web.NewKey(), VoucherDate = DateTime.Today, BusiType = new BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>
            {
                new ManufactureOrderDetailDTO
                {
                    Code = "0", Inventory = new InventoryDTO { ID = Web.NewKey(), Code = "P" + Web.NewKey() }, Quantity = 10, PreStartDate = DateTime.Today.AddDays(1),
                    ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { new ManufactureOrderMaterialDetailDTO() },
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                },
            } };
            if (shape != null) shape(order.ManufactureOrderDetails[0]);
            bp.Create(order);
            if (audit) bp.Audit(bp.FindById(order.ID));
            return bp.FindById(order.ID);
        }

        [Fact]
        public void J9AnAuditedIntendSaleOrdersLinesBecomeAManufactureOrdersLinesWithTheirSource()
        {
            Web.SignInCalls();
            var intend = new IntendSaleOrderBP();
            var line = new IntendSaleOrderDetailDTO { Status = DTOStatus.New, Inventory = new DTO { ID = Web.NewKey(), Code = "P1" }, TotalManufactureQuantity = 2m };
            line.SetDynamicFieldValue("Quantity", 5m);
            var order = new IntendSaleOrderDTO { Code = "IS" + Web.NewKey(), VoucherDate = DateTime.Today, IntendSaleOrderDetails = new List<IntendSaleOrderDetailDTO> { line } };
            intend.Create(order);
            intend.Audit(intend.FindById(order.ID));

            var bp = new ManufactureOrderBP();
            long id = Web.NewKey();
            Web.Sql("insert into AA_BusiType(id, code, name) values (@id, 'PT01', 'Production' || @id)", id);
            try
            {
                ManufactureOrderDTO made = bp.ConvertFromSourceVoucherId(AAInforHelper.GetVoucherTypeExt("MP01"), order.ID, null);
                ManufactureOrderDetailDTO madeLine = Assert.Single(made.ManufactureOrderDetails);
                Assert.Equal(3m, madeLine.Quantity);
                Assert.Equal(order.Code, madeLine.SourceVoucherCode);
                Assert.Equal(Convert.ToString(line.ID), Convert.ToString(madeLine.SourceVoucherDetailId));
                madeLine.ManufactureOrderMaterialDetails.Add(new ManufactureOrderMaterialDetailDTO());
                bp.Create(made);
                Assert.Equal(Convert.ToString(line.ID), Convert.ToString(bp.FindById(made.ID).ManufactureOrderDetails[0].SourceVoucherDetailId));
            }
            finally
            {
                Web.Sql("delete from AA_BusiType where id = @id", id);
            }

            ManufactureOrderDTO chosen = bp.ConvertFromSourceVoucherDetailIds(new ManufactureOrderDTO(), AAInforHelper.GetVoucherTypeExt("MP01"), new List<object> { line.ID }, null);
            Assert.Equal(order.ID, Convert.ToString(Assert.Single(chosen.ManufactureOrderDetails).SourceVoucherId));
        }

        [Fact]
        public void J9AnAuditedManufactureOrderIsClosedAndOpenedAgain()
        {
            Web.SignInCalls();
            var bp = new ManufactureOrderBP();
            ManufactureOrderDTO order = Order(bp, true);
            bp.Close(order);
            Assert.Equal("02", (string)bp.FindById(order.ID).VoucherState.Code);
            bp.Open(bp.FindById(order.ID));
            Assert.Equal("01", (string)bp.FindById(order.ID).VoucherState.Code);
        }
    
        [Fact]
        public void J9AManufactureOrderIsDeletedAndOneMadeFromAnMrpSuggestionGivesItsQuantityBack()
        {
            Web.SignInCalls();
            var bp = new ManufactureOrderBP();
            ManufactureOrderDTO plain = Order(bp, false);
            bp.Delete(plain);
            Assert.Null(bp.FindByIdNoAuth(plain.ID));

            var suggestion = new MRPSuggestionDTO { VoucherCode = "MRP15", IdMRPDTO = Web.NewKey(), Quantity = 10, ExecutedQuantity = 10m, VoucherDate = DateTime.Today };
            new MrpSuggestVoucherBp().Create(suggestion);
            ManufactureOrderDTO order = Order(bp, false, line => { line.SourceVoucherType = AAInforHelper.GetVoucherTypeExt("MRP05"); line.SourceVoucherDetailId = suggestion.ID; });
            bp.Delete(order);
            Assert.Null(bp.FindByIdNoAuth(order.ID));
            Assert.Equal(0m, ((MRPSuggestionDTO)new Ufida.T.EAP.Domains.NewDTOPersister().SearchByID(new MRPSuggestionDTO(), suggestion.ID, null)).ExecutedQuantity);
        }
    }
}
