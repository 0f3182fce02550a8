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
                Assert.Equal(5m, intend.FindById(order.ID).IntendSaleOrderDetails[0].TotalManufactureQuantity);
            }
            finally
            {
                Web.Sql("delete from AA_BusiType where id = @id", id);
            }

            ManufactureOrderDTO chosen = bp.ConvertFromSourceVoucherDetailIds(new ManufactureOrderDTO(), AAInforHelper.GetVoucherTypeExt("MP01"), new List<object> { line.ID }, null);
            Assert.Equal(order.ID, Convert.ToString(Assert.Single(chosen.ManufactureOrderDetails).SourceVoucherId));
        }
    }
}
