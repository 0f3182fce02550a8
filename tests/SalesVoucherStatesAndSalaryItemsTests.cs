using System;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Xunit;

namespace Tests
{
    /// <summary>A sale order closed, opened and copied, a delivery unaudited and deleted, an intend
    /// sale order copied, and the salary items order page.</summary>
    [Collection("Shared archive rows")]
    public class SalesVoucherStatesAndSalaryItemsTests
    {
        private static void SignIn()
        {
            // The user is set only when none is signed in.
            if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", SessionID = "sa-" + Guid.NewGuid() });
        }

        private static SaleOrderDTO AuditedOrder(SaleOrderDetailDTO line)
        {
            SignIn();
            ISaleOrderService orders = ServiceFactory.getService() as ISaleOrderService;
            var order = new SaleOrderDTO
            {
                BusinessType = new Ufida.T.AA.DTO.BusiTypeDTO { ID = "65", Code = "15" },
                IdsettleCustomer = Guid.NewGuid().ToString("N"),
                SaleOrderDetails = new List<SaleOrderDetailDTO> { line },
            };
            orders.Create(order);
            orders.Audit(order);
            // The order is read back so callers get the saved ID, code and state.
            return orders.FindByCode(order.Code);
        }

        [Fact]
        public void AnAuditedSaleOrderIsClosedOpenedAgainAndCopiedAsANewUnauditedOrder()
        {
            SaleOrderDTO order = AuditedOrder(new SaleOrderDetailDTO { Quantity = 5, TaxPrice = 10m, TaxAmount = 50m });
            var bp = new SaleOrderBP();

            // Closing marks both the order and its lines closed. Open returns the order to
            // Effective.
            bp.Close(order);
            SaleOrderDTO closed = bp.FindByCode(order.Code);
            Assert.Equal(VoucherState.Closed.Code, closed.VoucherState.Code);
            Assert.True(closed.SaleOrderDetails[0].IsClose);
            bp.Open(closed);
            Assert.Equal(VoucherState.Effective.Code, bp.FindByCode(order.Code).VoucherState.Code);

            // The copy is made from a freshly read order. It has no ID and a new code, starts
            // unaudited, and keeps the line amounts.
            SaleOrderDTO copy = bp.Copy(bp.FindByCode(order.Code));
            Assert.Null(copy.ID);
            Assert.NotEqual(order.Code, copy.Code);
            Assert.Equal(VoucherState.Unaudit.Code, copy.VoucherState.Code);
            Assert.Equal(50m, (decimal)copy.SaleOrderDetails[0].TaxAmount);
        }

        [Fact]
        public void ASaleDeliveryIsUnauditedThenDeletedAndGivesBackWhatItExecutedOfTheOrder()
        {
            // The delivery refers to this line by id as an int, so the Guid hash is masked to a
            // non-negative int, e.g. -5 & int.MaxValue = 2147483643.
            var ordered = new SaleOrderDetailDTO { ID = Guid.NewGuid().GetHashCode() & int.MaxValue, Quantity = 5, TaxPrice = 10m, TaxAmount = 50m };
            SaleOrderDTO order = AuditedOrder(ordered);
            var delivery = new SaleDeliveryDTO { IdsettleCustomer = order.IdsettleCustomer };
            delivery.SaleDeliveryDetails.Add(new SaleDeliveryDetailDTO { Quantity = 2, TaxPrice = 10m, TaxAmount = 20m, SourceVoucherType = SCMVoucherType.GetVoucherType("SA03"), IdsourceVoucherType = "SA03", SourceVoucherCode = order.Code, SourceVoucherDetailId = (int)ordered.ID });
            var bp = new SaleDeliveryBP();
            bp.Create(delivery);
            bp.Audit(delivery);

            // Unaudit works on a freshly read delivery.
            bp.Unaudit(bp.FindByCode(delivery.Code));
            SaleDeliveryDTO unaudited = bp.FindByCode(delivery.Code);
            Assert.Equal(VoucherState.Unaudit.Code, unaudited.VoucherState.Code);
            // An unaudited delivery can't be unaudited again.
            Assert.Equal("Unaudit_NotAudited", Assert.Throws<Ufida.T.EAP.ErrorInfo.BusinessException>(() => bp.Unaudit(unaudited)).ErrorCode);

            bp.Delete(bp.FindByCode(delivery.Code));
            Assert.Null(bp.FindByCode(delivery.Code));
            // Deleting the delivery gives back its 2, so the line's executed quantity is 0 again.
            Assert.Equal(0m, (decimal)(ServiceFactory.getService() as ISaleOrderService).FindByCode(order.Code).SaleOrderDetails[0].ExecutedQuantity);
        }

        [Fact]
        public void AnIntendSaleOrderIsCopiedWithANewCodeAndItsLinesAreFoundByItsCode()
        {
            SignIn();
            var bp = new IntendSaleOrderBP();
            var order = new IntendSaleOrderDTO
            {
                Code = Guid.NewGuid().ToString("N"),
                VoucherDate = DateTime.Today,
                IntendSaleOrderDetails = new List<IntendSaleOrderDetailDTO> { new IntendSaleOrderDetailDTO { Status = DTOStatus.New } },
            };
            bp.Create(order);

            // A Guid in "N" form has only hex digits, so it can go inside the quoted condition.
            Assert.Single(bp.FindDetailList("", "IntendSaleOrder.Code = '" + order.Code + "'"));
            IntendSaleOrderDTO copy = bp.Copy(bp.FindById(order.ID));
            Assert.Null(copy.ID);
            Assert.False(string.IsNullOrEmpty(copy.Code));
            Assert.NotEqual(order.Code, copy.Code);
            Assert.Single(copy.IntendSaleOrderDetails);
        }

        [Fact]
        public void TheSalaryItemsOrderPageListsAClasssItemsByTheirOrderAndSavesANewOne()
        {
            // Both items share salaryclassid = id. The second row's key is id + 1.
            long id = 870000000000L + new Random().Next(1, int.MaxValue);
            // B has sequence 1 and A has sequence 2, so the page must list B before A.
            Web.Sql("insert into AA_SalaryItem(id, code, name, salaryclassid, sequencenumber) values (@id, 'A' || @id, 'Basic', @id, 2),"
                + " (@id + 1, 'B' || @id, 'Bonus', @id, 1)", id);
            try
            {
                var session = new WebSession().SignIn("admin");
                string page = "/CommonPage/CardDesigner/SetSalaryItemSequence.aspx?WageClassIDs=" + id;
                string html = session.Get(page);
                Assert.True(html.IndexOf("B" + id) < html.IndexOf("A" + id));

                // The new numbers put A first. Saving returns an empty value.
                var order = new[] { new { ItemCode = "A" + id, ItemNumber = 1 }, new { ItemCode = "B" + id, ItemNumber = 2 } };
                Assert.Equal("", (string)session.Ajax("DragDesign_SetSalaryItemSequence", "SaveItemSequence", new { wageItemNameIds = order })["value"]);
                html = session.Get(page);
                Assert.True(html.IndexOf("A" + id) < html.IndexOf("B" + id));
            }
            finally
            {
                // Deleting by class removes both inserted rows, even when an assertion fails.
                Web.Sql("delete from AA_SalaryItem where salaryclassid = @id", id);
            }
        }
    }
}
