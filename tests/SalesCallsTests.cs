using System;
using System.Collections.Generic;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.AA.Interface.PriceStrategy;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 006's calls that stopped in stand-ins: an order's mini-program view (order sharing), the credit a
    /// customer's occupancy takes up, a delivery read for the mobile card.
    /// </summary>
    public class SalesCallsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test runs between this sign-in and
        /// Dispose's sign-out.
        /// </summary>
        public SalesCallsTests()
        {
            Web.SignInCalls();
        }

        public void Dispose()
        {
            Web.SignOutCalls();
        }

        private static InventoryDTO Inventory()
        {
            int id = Web.NewKey();
            // The code and name are built in SQL from the key, e.g. id 42 gives 'I42' and
            // 'Item42', matching the DTO below.
            Web.Sql("insert into AA_Inventory(id, code, name) values (@id, 'I' || @id, 'Item' || @id)", id);
            return new InventoryDTO { ID = id, Code = "I" + id, Name = "Item" + id };
        }

        [Fact]
        public void AnOrdersMiniProgramViewHoldsItsCodeAmountAndLines()
        {
            // The share page reads the view through the adapters' base type (OrderShareTemplate.GetTemplate).
            InventoryDTO inventory = Inventory();
            var orders = ServiceFactory.getService() as ISaleOrderService;
            var unit = new UnitDTO { ID = Web.NewKey(), Name = "box" };
            Web.Sql("insert into AA_Unit(id, code, name) values (@id, 'U' || @id, 'box')", Convert.ToInt64(unit.ID));
            var order = new SaleOrderDTO { IdsettleCustomer = Web.NewKey().ToString(), IdmarketingOrgan = 1, VoucherDate = DateTime.Today, OrigTaxAmount = 60m };
            order.SaleOrderDetails.Add(new SaleOrderDetailDTO { Inventory = inventory, Idinventory = inventory.ID, Unit = unit, Idunit = Convert.ToInt32(unit.ID), Quantity = 3m, TaxPrice = 20m, OrigTaxPrice = 20m, TaxAmount = 60m, OrigTaxAmount = 60m });
            orders.Create(order);
            orders.Audit(order);

            MiniProgramAdapter adapter = new Ufida.T.SA.BP.MB.OrderShare.SaleOrder.SaleOrderMiniProgramAdapter();
            var view = adapter.GetData(orders.FindByCode(order.Code));

            Assert.Equal(order.Code, view.VoucherCode);
            Assert.Equal(1, view.MiniProgramViewModelDetailResponses.Count);
            // The line shows the code in 【】 brackets, directly followed by the name.
            Assert.Equal("【" + inventory.Code + "】" + inventory.Name, view.MiniProgramViewModelDetailResponses[0].InventoryCodeName);
            // The quantity is the number followed by the unit name with no space.
            Assert.Equal("3box", view.MiniProgramViewModelDetailResponses[0].Quantity);
            // The amount is parsed with the invariant culture so the check doesn't depend on the
            // machine's decimal separator.
            Assert.Equal(60m, decimal.Parse(view.MiniProgramViewModelDetailResponses[0].TaxAmount, System.Globalization.CultureInfo.InvariantCulture));
            var shown = new Lanmeria.T.MiniProgram.Model.ViewModelDisplaySolution { items = new List<Lanmeria.T.MiniProgram.Model.ViewModelDisplayItem>
            {
                new Lanmeria.T.MiniProgram.Model.ViewModelDisplayItem { groupCode = "Header", name = "VoucherCode", title = "Code", canDisplay = true, display = true },
            } };
            // Only the display items passed in are rendered. The header item's title and the order
            // code must each appear as element text.
            string page = new OrderShareTemplate("Order").GetTemplate(orders.FindByCode(order.Code), adapter, shown);
            Assert.Contains(">Code<", page);
            Assert.Contains(">" + order.Code + "<", page);
        }

        [Fact]
        public void ACustomersCreditValueIsItsCountedItemsAsAuditedLessItsPreReceipts()
        {
            // With credit controlled on audit and orders, deliveries and pre-receipts counted, the occupancy's audited
            // amounts 80 + 30 - 25; the saved ones and the uncounted invoices' don't count. The options are set in a domain
            // of their own.
            long customer = Web.NewKey();
            // The audited columns are 80, 30 and 25, so 80 + 30 - 25 = 85. The 500s are saved
            // amounts, and the 1000 is invoices, which are not counted.
            Web.Sql("insert into SA_CreditOccupancy(id, idcustomer, orderunoutamount, orderunoutamountforaudit, outunsettleamount, outunsettleamountforaudit, receiveuncancelamountforaudit, salesettleamountforaudit) values (@id, @id, 500, 80, 500, 30, 25, 1000)", customer);
            // The new domain starts from the current one's setup so it can load the same
            // assemblies. Values cross the boundary only through SetData and GetData.
            AppDomain domain = AppDomain.CreateDomain("credit" + customer, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("customer", customer);
                // The callback is a static method with no captured state, so it can run in the
                // other domain. Its input and output travel through domain data.
                domain.DoCallBack(CreditValueOnAudit);
                Assert.Equal(85m, (decimal?)domain.GetData("value"));
            }
            finally
            {
                // The domain is unloaded and the row deleted even when the assertion fails.
                AppDomain.Unload(domain);
                Web.Sql("delete from SA_CreditOccupancy where id = @id", customer);
            }
        }

        private static void CreditValueOnAudit()
        {
            // The new domain has no signed-in user of its own.
            Web.SignInCalls();
            var options = ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>();
            var set = new Dictionary<string, string> { { "CreditControlOccasion", "AUDIT" }, { "IsOrderedButNoSend", "1" }, { "IsSendedButNoBalance", "1" }, { "IsPrepay", "1" } };
            foreach (var option in set) options.Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { SysID = "SA", Name = option.Key, Value = option.Value });
            try
            {
                var credit = (Ufida.T.SA.BP.Credit.CreditOccupancyBP)ServiceFactory.getService<ICreditOccupancyService>();
                AppDomain.CurrentDomain.SetData("value", credit.GetCreditValue(AppDomain.CurrentDomain.GetData("customer")));
            }
            finally
            {
                // The options are reset to empty even if GetCreditValue throws.
                foreach (var option in set) options.Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { SysID = "SA", Name = option.Key, Value = "" });
            }
        }

        [Fact]
        public void AMobileDeliveryIsReadWithItsLinesInventoryAndAnUnknownOneIsRefused()
        {
            InventoryDTO inventory = Inventory();
            var customer = new PartnerDTO { ID = Web.NewKey(), Name = "Customer" };
            var deliveries = (SaleDeliveryBP)ServiceFactory.getService<ISaleDeliveryService>();
            var delivery = new SaleDeliveryDTO
            {
                Customer = customer, Idcustomer = customer.ID, IdsettleCustomer = Convert.ToString(customer.ID), IdmarketingOrgan = "1", VoucherDate = DateTime.Today,
                IdbusinessType = "65", OrigTaxAmount = 40m, Currency = Ufida.T.SCM.Base.SCMAA.GetNative(), Idcurrency = Ufida.T.SCM.Base.SCMAA.GetNative().ID,
            };
            // Quantity 2 at 20 gives 40, which matches the header's OrigTaxAmount.
            delivery.SaleDeliveryDetails.Add(new SaleDeliveryDetailDTO { Idinventory = (int)inventory.ID, Idunit = 1, Quantity = 2m, TaxPrice = 20m, OrigTaxPrice = 20m, TaxAmount = 40m, OrigTaxAmount = 40m });
            deliveries.Create(delivery);

            var read = (SaleDeliveryDTO)new MBSaleDeliveryBP().FindById(delivery.ID.ToString()).VoucherDto;

            Assert.Equal(delivery.Code, read.Code);
            Assert.Equal(inventory.Name, read.SaleDeliveryDetails[0].Inventory.Name);
            // An id with no delivery is refused with a BusinessException rather than returning
            // null.
            Assert.Throws<Ufida.T.EAP.ErrorInfo.BusinessException>(() => new MBSaleDeliveryBP().FindById("-1"));
        }
            [Fact]
        public void AMobileOrderCopiedIsReadWithItsLinesInventory()
        {
            InventoryDTO inventory = Inventory();
            var orders = ServiceFactory.getService() as ISaleOrderService;
            var order = new SaleOrderDTO { IdsettleCustomer = Web.NewKey().ToString(), IdmarketingOrgan = 1, VoucherDate = DateTime.Today, IdbusinessType = "65" };
            order.SaleOrderDetails.Add(new SaleOrderDetailDTO { Idinventory = (int)inventory.ID, Idunit = 1, Quantity = 3m, TaxPrice = 20m, OrigTaxPrice = 20m, TaxAmount = 60m, OrigTaxAmount = 60m });
            orders.Create(order);

            // The copy is returned in a dictionary under the "VoucherDto" key.
            var copy = (SaleOrderDTO)new MBSaleOrderBP().GetSaleOrderDTOForCopy(order.ID.ToString())["VoucherDto"];

            Assert.Equal(inventory.Name, copy.SaleOrderDetails[0].Inventory.Name);
            Assert.Equal(3m, copy.SaleOrderDetails[0].Quantity);
        }

        [Fact]
        public void ADeliveryInvoiceOrQuotationLineBelowItsLowestPriceIsListedAndOneAboveItPasses()
        {
            int inventory = Web.NewKey(), unit = Web.NewKey();
            Web.Sql("insert into AA_Inventory(id, code, name) values (@id, 'lp', 'lp')", inventory);
            var prices = ServiceFactory.getService<IPriceStrategyService>() as PriceStrategyService;
            prices.SetLowestSalePrice(null, inventory, unit, 10m);
            // The account's price precisions, as Web.config sets them for the served program.
            foreach (string precision in new[] { "PricePrecision", "InvoicePricePrecision" })
            {
                // With precision 2, the lowest price is listed as "10.00" below.
                ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { Name = precision, Value = "2" });
            }
            // Every price field gets the same value, so each control sees that price whatever
            // field it reads.
            Func<SaDetailDTO, decimal, SaDetailDTO> line = (made, price) =>
            {
                made.Quantity = 2; made.DiscountPrice = price; made.OrigDiscountPrice = price; made.OrigTaxPrice = price; made.TaxPrice = price;
                // Each voucher's line has its own Inventory and Unit.
                ((dynamic)made).Inventory = new InventoryDTO { ID = inventory, Code = "lp", Name = "lp" }; made.Idinventory = inventory;
                ((dynamic)made).Unit = new UnitDTO { ID = unit, Name = "pc" }; made.Idunit = unit;
                return made;
            };
            var controls = new List<Tuple<ILowestPriceControlBP, Func<decimal, SADTO>>>
            {
                Tuple.Create<ILowestPriceControlBP, Func<decimal, SADTO>>(new SaleDeliveryLowestPriceControlBP(), price =>
                {
                    var made = new SaleDeliveryDTO { IdsettleCustomer = Guid.NewGuid().ToString("N"), MarketingOrgan = new MarketingOrganDTO { IsHeaderQuaters = true } };
                    made.SaleDeliveryDetails.Add((SaleDeliveryDetailDTO)line(new SaleDeliveryDetailDTO(), price));
                    return made;
                }),
                Tuple.Create<ILowestPriceControlBP, Func<decimal, SADTO>>(new SaleInvoiceLowestPriceControlBP(), price => new SaleInvoiceDTO
                {
                    IdsettleCustomer = Guid.NewGuid().ToString("N"), MarketingOrgan = new MarketingOrganDTO { IsHeaderQuaters = true },
                    SaleInvoiceDetails = new List<SaleInvoiceDetailDTO> { (SaleInvoiceDetailDTO)line(new SaleInvoiceDetailDTO(), price) },
                }),
                Tuple.Create<ILowestPriceControlBP, Func<decimal, SADTO>>(new SaleQuotationLowestPriceControlBP(), price => new SaleQuotationDTO
                {
                    MarketingOrgan = new MarketingOrganDTO { IsHeaderQuaters = true },
                    SaleQuotationDetails = new List<SaleQuotationDetailDTO> { (SaleQuotationDetailDTO)line(new SaleQuotationDetailDTO(), price) },
                }),
            };
            foreach (var control in controls)
            {
                System.Data.DataTable table;
                // 8 is below the lowest price of 10. The control's type name is the failure
                // message, so it is clear which one failed.
                Assert.False(control.Item1.Execute(control.Item2(8m), out table).IsPassed, control.Item1.GetType().Name);
                Assert.Equal(1, table.Rows.Count);
                // Column 1 holds the inventory code and the last column holds the lowest price.
                Assert.Equal("lp", table.Rows[0][1]);
                Assert.Equal("10.00", table.Rows[0][table.Columns.Count - 1]);
                // 12 is above 10, so the same line passes.
                Assert.True(control.Item1.Execute(control.Item2(12m), out table).IsPassed);
            }
        }
    }
}
