using System;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.BE;
using Ufida.T.SA.BP;
using Ufida.T.SA.BP.Credit;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Xunit;
using OperationType = Ufida.T.SA.DTO.OperationType;

namespace Tests
{
    /// <summary>006: sales business logic (the parts of it that compile: see the README).</summary>
    [Collection("Shared archive rows")]
    public class Part006Tests
    {
        [Fact]
        public void OrderSharingSignsItsRequestsWithHmacSha1()
        {
            // A fixed input and key pin the output. It is 40 uppercase hex digits, the 20 bytes of
            // an HMAC-SHA1.
            Assert.Equal("DE7C9B85B8B78AA6BC8A7A36F70A90701C9DB4D9",
                HMACHelper.Encryption("The quick brown fox jumps over the lazy dog", "key"));
        }

        private static SaleOrderDTO Order(params SaleOrderDetailDTO[] lines)
        {
            // A fresh settlement customer per order keeps each test's credit figures apart from
            // the others'.
            return new SaleOrderDTO { IdsettleCustomer = Guid.NewGuid().ToString("N"), SaleOrderDetails = new List<SaleOrderDetailDTO>(lines) };
        }

        [Fact]
        public void ASaleOrderIsCreatedAuditedAndDeletedThroughTheSaleOrderService()
        {
            ISaleOrderService service = ServiceFactory.getService() as ISaleOrderService;
            SaleOrderDTO order = Order(new SaleOrderDetailDTO { Quantity = 2, TaxPrice = 10m, TaxAmount = 20m });

            service.Create(order);
            // Codes take the form SA03-yyyyMMdd- followed by a suffix, dated today.
            Assert.StartsWith("SA03-" + DateTime.Today.ToString("yyyyMMdd") + "-", order.Code);
            SaleOrderDTO saved = service.FindByCode(order.Code);
            Assert.Equal(order.ID, saved.ID);

            service.Audit(saved);
            Assert.Equal("01", saved.VoucherState.Code);
            // An audited order is unaudited before it is deleted.
            BusinessException refused = Assert.Throws<BusinessException>(() => service.Delete(saved));
            // SA03031 is the refusal to delete an audited order.
            Assert.Equal("SA03031", refused.ErrorCode);

            // Unauditing returns the order to "00", after which it can be deleted.
            service.Unaudit(saved);
            Assert.Equal("00", saved.VoucherState.Code);
            service.Delete(saved);
            Assert.Null(service.FindByCode(order.Code));
        }

        [Fact]
        public void ASaleDeliveryFromAnOrderIsSavedAuditedAndExecutesTheOrdersLine()
        {
            // A session id is given along with the user.
            if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", SessionID = "sa-" + Guid.NewGuid() });
            ISaleOrderService orders = ServiceFactory.getService() as ISaleOrderService;
            // Masking with int.MaxValue clears the sign bit, so the ID is never negative: -5 &
            // int.MaxValue = 2147483643.
            SaleOrderDetailDTO ordered = new SaleOrderDetailDTO { ID = Guid.NewGuid().GetHashCode() & int.MaxValue, Quantity = 5, TaxPrice = 10m, TaxAmount = 50m };
            SaleOrderDTO order = Order(ordered);
            orders.Create(order);
            orders.Audit(order);
            var delivery = new SaleDeliveryDTO { IdsettleCustomer = order.IdsettleCustomer };
            // The source voucher type, code and detail id tie this line to the ordered line.
            // Without them no quantity would be executed back to the order.
            delivery.SaleDeliveryDetails.Add(new SaleDeliveryDetailDTO { Quantity = 2, TaxPrice = 10m, TaxAmount = 20m, SourceVoucherType = SCMVoucherType.GetVoucherType("SA03"), IdsourceVoucherType = "SA03", SourceVoucherCode = order.Code, SourceVoucherDetailId = (int)ordered.ID });
            var bp = new SaleDeliveryBP();

            bp.Create(delivery);
            Assert.StartsWith("SA04-" + DateTime.Today.ToString("yyyyMMdd") + "-", delivery.Code);
            // 2 of the 5 ordered are now executed.
            Assert.Equal(2m, orders.FindByCode(order.Code).SaleOrderDetails[0].ExecutedQuantity);

            bp.Audit(delivery);
            Assert.Equal("01", delivery.VoucherState.Code);
            // An audited delivery is not audited twice.
            BusinessException refused = Assert.Throws<BusinessException>(() => bp.Audit(delivery));
            // A second audit of the same delivery is refused.
            Assert.Equal("UA_Common_Biz_Voucher_007", refused.ErrorCode);
        }

        [Fact]
        public void ARefundOnlyReturnOrderWithAGiftLineIsNotCreated()
        {
            ISaleOrderService service = ServiceFactory.getService() as ISaleOrderService;
            SaleOrderDTO order = Order(new SaleOrderDetailDTO { Quantity = 1, TaxAmount = 5m, IsPresent = true });
            // Return order type "00" is the refund-only kind named in this test.
            order.ReturnOrderType = SCMEnum.GetEnumValue("ReturnOrderType", "00");

            BusinessException refused = Assert.Throws<BusinessException>(() => service.Create(order));

            Assert.Equal("SA31006", refused.ErrorCode);
            // A refused create leaves the order without a code.
            Assert.Null(order.Code);
        }

        [Fact]
        public void ASaleOrderOccupiesItsCustomersCreditByWhatIsNotYetExecuted()
        {
            // Without an audit step the order occupies its amount at once; closed and executed parts occupy nothing.
            SaleOrderDTO order = Order(
                new SaleOrderDetailDTO { Quantity = 1, TaxAmount = 113m },
                new SaleOrderDetailDTO { Quantity = 5, TaxPrice = 10m, TaxAmount = 50m, ExecutedQuantity = 2 },
                new SaleOrderDetailDTO { Quantity = 4, TaxPrice = 10m, TaxAmount = 40m, IsClose = true });

            // No old order is passed for an Add, and one customer yields a single occupancy entry.
            CreditOccupancyDTO added = Assert.Single(CreditOccupancyFactory.Instance.Create(null, order, OperationType.Add).GetCreditOccupancyVarianceValue(OperationType.Add));

            Assert.Equal(order.IdsettleCustomer, added.Idcustomer);
            // The 143 is the first line's 113 plus the open part of the second: (5 - 2) * 10 = 30.
            // The closed line adds nothing.
            Assert.Equal(143m, added.OrderUnOutAmount);
            Assert.Equal(143m, added.OrderUnOutAmountForAudit);
        }

        [Fact]
        public void TheRebuildCreditPageReachesTheCreditOccupancyBP()
        {
            ICreditOccupancyService service = ServiceFactory.getService<ICreditOccupancyService>();

            Assert.IsType<CreditOccupancyBP>(service);
        }

        [Fact]
        public void TheImportsTaxRateCheckRefusesARateAboveOne()
        {
            IImportCheck check = new TaxRateCheck();
            var errors = new List<Exception>();
            var invoice = new SaleInvoiceDTO
            {
                SaleInvoiceDetails = new List<SaleInvoiceDetailDTO>
                {
                    new SaleInvoiceDetailDTO { Code = "0", TaxRate = 0.13m },
                    new SaleInvoiceDetailDTO { Code = "1", TaxRate = 1.13m }
                }
            };

            // The check adds its errors to the list instead of throwing them.
            check.Check(invoice, errors);

            // Only line "1", at 1.13, is refused. 0.13 passes.
            BusinessException refused = Assert.IsType<BusinessException>(Assert.Single(errors));
            Assert.Equal("SA04076", refused.ErrorCode);
        }

        [Fact]
        public void LowestPriceControlLeavesGiftsReturnsAndShopLinesOut()
        {
            var bp = new SALowestPriceControlBP();

            // A plain line with a positive quantity is controlled. Gifts, negative (return)
            // quantities and lines from DianShangTong are not.
            Assert.False(bp.IsNotNeedLowestPriceControl(new SaleOrderDetailDTO { Quantity = 2 }));
            Assert.True(bp.IsNotNeedLowestPriceControl(new SaleOrderDetailDTO { Quantity = 2, IsPresent = true }));
            Assert.True(bp.IsNotNeedLowestPriceControl(new SaleOrderDetailDTO { Quantity = -2 }));

            var shopLine = new SaleOrderDetailDTO { Quantity = 2 };
            shopLine.SetFieldValue("DataSource", DataSource.DianShangTong);
            Assert.True(bp.IsNotNeedLowestPriceControl(shopLine));
        }
    

        [Fact]
        public void ASaleInvoiceIsSavedWithItsCodeAuditedOnceAndDeletedThroughTheSaleInvoiceService()
        {
            var service = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService;
            var invoice = new SaleInvoiceDTO { IdsettleCustomer = Guid.NewGuid().ToString("N"), SaleInvoiceDetails = new List<SaleInvoiceDetailDTO> { new SaleInvoiceDetailDTO { Quantity = 3, TaxAmount = 30m } } };

            service.Create(invoice);
            Assert.StartsWith("SA05-" + DateTime.Today.ToString("yyyyMMdd") + "-", invoice.Code);
            Assert.Equal(invoice.ID, service.FindByCode(invoice.Code).ID);

            service.Audit(invoice);
            Assert.Equal("01", invoice.VoucherState.Code);
            // An audited invoice is not audited twice.
            BusinessException refused = Assert.Throws<BusinessException>(() => service.Audit(invoice));
            // As for deliveries, a second audit is refused.
            Assert.Equal("UA_Common_Biz_Voucher_007", refused.ErrorCode);

            // The invoice is unaudited before it is deleted.
            service.Unaudit(invoice);
            service.Delete(invoice);
            Assert.Null(service.FindByCode(invoice.Code));
        }

        [Fact]
        public void AnInvoiceOfMoreThanItsDeliveryLineHoldsIsRefusedAndNotSaved()
        {
            if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", SessionID = "sa-" + Guid.NewGuid() });
            var delivered = new SaleDeliveryDetailDTO { ID = Guid.NewGuid().GetHashCode() & int.MaxValue, Quantity = 2, TaxPrice = 10m, TaxAmount = 20m };
            var delivery = new SaleDeliveryDTO { IdsettleCustomer = Guid.NewGuid().ToString("N") };
            delivery.SaleDeliveryDetails.Add(delivered);
            new SaleDeliveryBP().Create(delivery);
            var service = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService;
            // The invoice asks for 3 against a delivery line of 2.
            var invoice = new SaleInvoiceDTO { SaleInvoiceDetails = new List<SaleInvoiceDetailDTO> { new SaleInvoiceDetailDTO { Quantity = 3, TaxAmount = 30m, SourceVoucherDetailId = delivered.ID } } };

            BusinessException refused = Assert.Throws<BusinessException>(() => service.Create(invoice));

            Assert.Equal("UpdateBack_ExecuteExceed", refused.ErrorCode);
            // The delivery line's invoiced quantity stays at 0, with null read as 0. A refused
            // invoice executes nothing back.
            Assert.Equal(0m, (decimal)(delivered.InvoiceQuantity ?? 0m));
            Assert.Null(service.FindByCode(invoice.Code));
        }

        [Fact]
        public void TheMobileAppReadsASavedOrderWithItsLinesStockAndRefusesAnUnknownOne()
        {
            ISaleOrderService orders = ServiceFactory.getService() as ISaleOrderService;
            SaleOrderDTO order = Order(new SaleOrderDetailDTO { Quantity = 5, TaxPrice = 10m, TaxAmount = 50m, Inventory = new Ufida.T.AA.DTO.InventoryDTO(), Unit = new Ufida.T.AA.DTO.UnitDTO() });
            orders.Create(order);
            var mobile = new MBSaleOrderBP();
            SaleOrderDTO read;

            mobile.GetDetailAvailable(order.ID, out read);
            Assert.Equal(order.Code, read.Code);
            // The line read comes back as Unchanged, and its available quantity is 0.
            Assert.Equal(Ufida.T.EAP.Domains.DTOStatus.Unchanged, read.SaleOrderDetails[0].Status);
            Assert.Equal(0m, read.SaleOrderDetails[0].AvailableQuantity);

            // An ID of -1 matches no order and is refused with SA_MB00012.
            BusinessException refused = Assert.Throws<BusinessException>(() => mobile.GetDetailAvailable(-1, out read));
            Assert.Equal("SA_MB00012", refused.ErrorCode);
        }

        [Fact]
        public void ASaleOrderBelowItsLowestPriceIsRefusedAtAuditAndStaysUnaudited()
        {
            string inventory = Guid.NewGuid().ToString("N");
            var prices = ServiceFactory.getService<Ufida.T.AA.Interface.PriceStrategy.IPriceStrategyService>() as Ufida.T.AA.Interface.PriceStrategy.PriceStrategyService;
            // The lowest price is 10 for this inventory in unit "u1". The order's prices of 8 and
            // 9 are both below it.
            prices.SetLowestSalePrice(null, inventory, "u1", 10m);
            // The account's price precision, as Web.config sets it for the served program.
            ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { Name = "PricePrecision", Value = "2" });
            ISaleOrderService service = ServiceFactory.getService() as ISaleOrderService;
            SaleOrderDTO order = Order(new SaleOrderDetailDTO { Quantity = 2, OrigDiscountPrice = 8m, OrigTaxPrice = 9m, TaxPrice = 9m, TaxAmount = 18m,
                Inventory = new Ufida.T.AA.DTO.InventoryDTO { ID = inventory, Code = "lp", Name = "lp" }, Unit = new Ufida.T.AA.DTO.UnitDTO { ID = "u1", Name = "pc" } });
            order.MarketingOrgan = new Ufida.T.AA.DTO.MarketingOrganDTO { IsHeaderQuaters = true };
            service.Create(order);

            // No control mode is set in the account options: the order is vetoed.
            BusinessException refused = Assert.Throws<BusinessException>(() => service.Audit(order));

            // SA11011 is the lowest-price refusal. The stored order stays unaudited, at "00".
            Assert.Equal("SA11011", refused.ErrorCode);
            Assert.Equal("00", service.FindByCode(order.Code).VoucherState.Code);
        }

        [Fact]
        public void ACustomersOwnInventoryCodeIsAddedThenUpdatedAndIgnoredWithoutAnInventory()
        {
            string customer = Guid.NewGuid().ToString("N");
            var processor = new CreateInstanceProcessor();
            var codes = ServiceFactory.getService() as Ufida.T.AA.Interface.IInventoryMutiCodeStrategyService;

            processor.GetEmptyCustomerInventoryInputData("C-1", "Bolt", customer, "inv1", "u1", "pc");
            // Same customer, inventory and unit as C-1, so this updates that record to C-2 rather
            // than adding a second one.
            processor.GetEmptyCustomerInventoryInputData("C-2", "Bolt M6", customer, "inv1", "u1", "pc");
            // With an empty inventory nothing is saved, so the lookup at the end finds nothing.
            processor.GetEmptyCustomerInventoryInputData("C-3", "Nut", customer, "", "u1", "pc");

            Ufida.T.AA.DTO.InventoryMutiCodeDTO saved = codes.FindById(codes.GetInventoryMutiCodeExist(customer, "inv1", "u1"));
            Assert.Equal("C-2", (string)saved.Code);
            Assert.Equal("inv1", (string)saved.Inventory.ID);
            Assert.Equal("pc", saved.Unit.Name);
            Assert.Null(codes.GetInventoryMutiCodeExist(customer, "", "u1"));
        }

        [Fact]
        public void AnInvoicesGrossProfitIsItsNormalLinesDiscountedAmountLessTheirReferenceCostRoundedPerLine()
        {
            var inventory = new Ufida.T.AA.DTO.InventoryDTO { Code = "gp", Name = "gp", InvSCost = 6.125m };
            (ServiceFactory.getService<Ufida.T.AA.Interface.IInventoryService>() as Ufida.T.AA.Interface.InventoryService).Create(inventory);
            var unit = new Ufida.T.AA.DTO.UnitDTO { Name = "pc", IsSingleUnit = true };
            (ServiceFactory.getService<Ufida.T.AA.Interface.IUnitService>() as Ufida.T.AA.Interface.UnitService).Create(unit);
            // Each line is 3 pieces. Its cost is 3 * 6.125 = 18.375.
            Func<decimal, dynamic, SaleInvoiceDetailDTO> line = (amount, flag) => new SaleInvoiceDetailDTO { Idinventory = (int)inventory.ID, Idunit = (int)unit.ID,
                Quantity = 3, DiscountAmount = amount, RefundDifferenceFlag = flag, Status = Ufida.T.EAP.Domains.DTOStatus.Added };
            var invoice = new SaleInvoiceDTO { IdsettleCustomer = Guid.NewGuid().ToString("N"),
                SaleInvoiceDetails = new List<SaleInvoiceDetailDTO> { line(30m, RefundDifferenceFlag.Normal), line(5m, RefundDifferenceFlag.RefundDifference) } };
            (ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService).Create(invoice);

            FutureGrossProfitVoucherDTO voucher = new Ufida.T.SA.HandleSaleInvoiceFutureGrossProfitVoucher().Execute((object)invoice.ID, new FutureGrossProfitVoucherDTO());

            // 30 - 6.125 * 3 = 11.625, rounded away from zero; the price difference line has no cost and adds nothing.
            Assert.Equal(11.63m, voucher.Account);
            Assert.Equal(invoice.Code, voucher.SourceVoucherCode);
            // The normal line keeps its unrounded cost of 18.375. Only the profit is rounded.
            Assert.Equal(18.375m, (decimal?)voucher.FutureGrossProfitVoucherDetailDTOs[0].CostAccount);
            // The price difference line gets no profit amount at all, not 0.
            Assert.Null((decimal?)voucher.FutureGrossProfitVoucherDetailDTOs[1].Account);
        }
}
}
