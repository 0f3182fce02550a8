using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Xunit;

namespace Tests
{
    /// <summary>A sale order made from its source order, found by that relation; audited orders found for selection.</summary>
    [Collection("Shared archive rows")]
    public class SaleOrderCallsTests
    {
        private static SaleOrderDTO Order(bool audit, string customer, params decimal[] quantities)
        {
            // The user is set only when none is signed in. Each call gets its own session id.
            if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", SessionID = "sa-" + Guid.NewGuid() });
            // The untyped lookup is cast with 'as', so a service of another type gives null here
            // and fails at Create.
            ISaleOrderService orders = ServiceFactory.getService() as ISaleOrderService;
            var order = new SaleOrderDTO
            {
                BusinessType = new Ufida.T.AA.DTO.BusiTypeDTO { ID = "65", Code = "15" },
                IdsettleCustomer = customer ?? Guid.NewGuid().ToString("N"),
                SaleOrderDetails = quantities.Select(q => new SaleOrderDetailDTO { Quantity = q, TaxPrice = 10m, TaxAmount = 10m * q }).ToList(),
            };
            orders.Create(order);
            if (audit) orders.Audit(order);
            // The order is read back so its line IDs are the saved ones, which later steps pass as
            // source detail ids.
            return orders.FindByCode(order.Code);
        }

        [Fact]
        public void AnOrderMadeFromItsSourceOrderIsSavedAndFoundByThatRelation()
        {
            // An audited source order with quantities 3 and 4 at tax price 10, so the tax amounts
            // are 30 and 40.
            SaleOrderDTO source = Order(true, null, 3m, 4m);
            var bp = new SaleOrderBP();

            SaleOrderDTO made = bp.ConvertFromSourceId(source.ID, VoucherType.SaleOrder);
            Assert.Equal(new[] { 30m, 40m }, made.SaleOrderDetails.Select(l => (decimal)l.TaxAmount));
            Assert.Equal(source.SaleOrderDetails.Select(l => Convert.ToString(l.ID)), made.SaleOrderDetails.Select(l => Convert.ToString(l.SourceVoucherDetailId)));
            Assert.Equal(source.IdsettleCustomer, made.IdsettleCustomer);
            // An unknown source id such as -1 is refused rather than giving an empty order.
            Assert.Throws<BusinessException>(() => bp.ConvertFromSourceId(-1, VoucherType.SaleOrder));
            // Only 'made' is saved, so FindByRelation later returns its lines, 3 and 4. They are
            // sorted because row order isn't asserted.
            bp.Create(made);
            // Only the second source line's id is passed, so the result holds that single line of
            // 40.
            SaleOrderDTO fromLine = bp.ConvertFromSourceDetailIds(new SaleOrderDTO { BusinessType = source.BusinessType }, new object[] { source.SaleOrderDetails[1].ID }, VoucherType.SaleOrder);
            Assert.Equal(40m, (decimal)fromLine.SaleOrderDetails.Single().TaxAmount);
            Assert.Equal(source.IdsettleCustomer, fromLine.IdsettleCustomer);

            DataTable found = bp.FindByRelation(source.ID, VoucherType.SaleOrder, "Quantity", "", "", 0).DataTable;
            Assert.Equal(new[] { 3m, 4m }, found.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0])).OrderBy(q => q));
        }

        [Fact]
        public void FindByRelationRefusesAnOrderThatIsNoListOfFields()
        {
            var bp = new SaleOrderBP();
            // The message is exactly the parameter name.
            Assert.Equal("orderFields", Assert.Throws<ArgumentException>(() => bp.FindByRelation(1, VoucherType.SaleOrder, "Quantity", "", "Quantity; delete", 0)).Message);
        }

        [Fact]
        public void TheAuditedOrdersLinesAreFoundForSelection()
        {
            // A fresh customer key keeps this test's orders apart from other rows in the shared
            // collection. A Guid in "N" form has only hex digits, so it can go inside the quoted
            // condition.
            string customer = Guid.NewGuid().ToString("N");
            SaleOrderDTO audited = Order(true, customer, 6m);
            SaleOrderDTO unaudited = Order(false, customer, 7m);
            // found[0] holds order headers. found[1] holds lines, which carry the header code as
            // SaleOrder_Code.
            Ufida.T.EAP.Data.UFTable[] found = new SaleOrderBP().FindForSelection(VoucherType.SaleDelivery, null, "Code", "Quantity,SaleOrder.ID as IdSaleOrderDTO", "SaleOrder.IdsettleCustomer = '" + customer + "'", new Dictionary<string, object>(), "", "");
            var codes = found[1].DataTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["SaleOrder_Code"])).ToList();
            Assert.Contains(audited.Code, codes);
            Assert.DoesNotContain(unaudited.Code, codes);
            Assert.Equal(new[] { audited.Code }, found[0].DataTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["Code"])));
            // With no condition of the caller's, every audited order is found.
            found = new SaleOrderBP().FindForSelection(VoucherType.SaleDelivery, null, "Code", "Quantity,SaleOrder.ID as IdSaleOrderDTO", "", new Dictionary<string, object>(), "", "");
            Assert.Contains(audited.Code, found[0].DataTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["Code"])));
        }

        [Fact]
        public void ThePortalListsTheOpenLinesOfAuditedOrdersThatAreNotAllDeliveredAndTheirExecutionIsGiven()
        {
            string customer = Guid.NewGuid().ToString("N");
            SaleOrderDTO order = Order(true, customer, 5m, 3m);
            // An unaudited order for the same customer is created so the result can show it is
            // left out.
            Order(false, customer, 7m);
            var delivery = new SaleDeliveryDTO { IdsettleCustomer = customer };
            // The delivery takes 3 of the second line's 3, which leaves only the first line (5)
            // undelivered, so the count is 1.
            delivery.SaleDeliveryDetails.Add(new SaleDeliveryDetailDTO { Quantity = 3, TaxPrice = 10m, TaxAmount = 30m, SourceVoucherType = Ufida.T.SCM.Base.SCMVoucherType.GetVoucherType("SA03"), IdsourceVoucherType = "SA03", SourceVoucherCode = order.Code, SourceVoucherDetailId = Convert.ToInt32(order.SaleOrderDetails[1].ID) });
            var deliveries = new SaleDeliveryBP();
            deliveries.Create(delivery);
            deliveries.Audit(delivery);

            int count;
            DataTable lines = new SaleOrderBP().GetSaleOrderUnDelivery("Quantity", "", 0, 0, "SaleOrder.IdsettleCustomer = '" + customer + "'", out count).DataTable;
            Assert.Equal(1, count);
            Assert.Equal(5m, Convert.ToDecimal(lines.Rows[0]["Quantity"]));

            // The lines' executed quantities, as the deliveries made from them give them.
            new SaleOrderBP().SetExcutedDetailTable(new Dictionary<string, SaleOrderDTO> { { order.Code, order } });
            // The first line has no delivery, so it reads 0. The second reads the delivery's 3.
            Assert.Equal(new[] { 0m, 3m }, order.SaleOrderDetails.Select(l => (decimal)l.ExecutedQuantity));
        }
    }
}
