using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sale orders, deliveries and invoices made through their services, and what reads
    /// them (credit occupancy, the invoice's update-back, the mobile debt, prices and reports, the gross profit query).
    /// </summary>
    [Collection("Current stock rebuilds")]
    public class SalesVouchersAndWhatReadsThemTests : IDisposable
    {
        public SalesVouchersAndWhatReadsThemTests()
        {
            Web.SignInCalls();
        }

        public void Dispose()
        {
            Web.SignOutCalls();
        }

        /// <summary>A new customer and inventory of the archive (AA_Partner, AA_Inventory), as a user gives them.</summary>
        private static Tuple<PartnerDTO, InventoryDTO> Archive(decimal latestCost)
        {
            var customer = new PartnerDTO { ID = Web.NewKey(), Code = "C" + Web.NewKey(), Name = "Customer" };
            var inventory = new InventoryDTO { ID = Web.NewKey(), Code = "I" + Web.NewKey(), Name = "Item" + Web.NewKey() };
            Web.Sql("insert into AA_Partner(id, code, name) values (@id, 'C' || @id, 'Customer')", Convert.ToInt64(customer.ID));
            Web.Sql("insert into AA_Inventory(id, code, name, latestcost) values (@id, 'I' || @id, 'Item' || @id, " + latestCost.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")", Convert.ToInt64(inventory.ID));
            inventory.Name = "Item" + inventory.ID;
            return Tuple.Create(customer, inventory);
        }

        /// <summary>An audited delivery of the quantity at the price with tax (the card's amounts), through the delivery service.</summary>
        private static SaleDeliveryDTO Delivery(PartnerDTO customer, InventoryDTO inventory, decimal quantity, decimal taxPrice, bool audit = true, DateTime? date = null)
        {
            var deliveries = (SaleDeliveryBP)ServiceFactory.getService<ISaleDeliveryService>();
            var delivery = new SaleDeliveryDTO
            {
                Customer = customer, Idcustomer = customer.ID, IdsettleCustomer = Convert.ToString(customer.ID), IdmarketingOrgan = "1", VoucherDate = date ?? DateTime.Today,
                OrigTaxAmount = quantity * taxPrice, IsCancel = VoucherSettleState.NoSettle, Currency = Ufida.T.SCM.Base.SCMAA.GetNative(), Idcurrency = Ufida.T.SCM.Base.SCMAA.GetNative().ID,
            };
            delivery.SaleDeliveryDetails.Add(new SaleDeliveryDetailDTO
            {
                Inventory = inventory, Idinventory = inventory.ID, Idunit = 1, Quantity = quantity, TaxPrice = taxPrice, OrigTaxPrice = taxPrice,
                TaxAmount = quantity * taxPrice, OrigTaxAmount = quantity * taxPrice, DiscountAmount = quantity * taxPrice / 1.13m,
            });
            deliveries.Create(delivery);
            if (audit)
            {
                deliveries.Audit(delivery);
            }
            return delivery;
        }

        /// <summary>An audited invoice of part of the delivery's line, through the invoice service.</summary>
        private static Ufida.T.SA.DTO.SaleInvoiceDTO Invoice(SaleDeliveryDTO delivery, decimal quantity)
        {
            var invoices = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService;
            SaleDeliveryDetailDTO delivered = delivery.SaleDeliveryDetails[0];
            var invoice = new SaleInvoiceDTO
            {
                Customer = delivery.Customer, Idcustomer = delivery.Idcustomer, IdsettleCustomer = delivery.IdsettleCustomer, VoucherDate = delivery.VoucherDate,
                MarketingOrgan = new MarketingOrganDTO { ID = "1" },
                OrigTaxAmount = quantity * delivered.TaxPrice, IsCancel = VoucherSettleState.NoSettle, Currency = Ufida.T.SCM.Base.SCMAA.GetNative(), Idcurrency = Ufida.T.SCM.Base.SCMAA.GetNative().ID, SaleInvoiceDetails = new List<SaleInvoiceDetailDTO>(),
            };
            invoice.SaleInvoiceDetails.Add(new SaleInvoiceDetailDTO
            {
                Inventory = delivered.Inventory, Idinventory = delivered.Idinventory, Idunit = 1, Quantity = quantity, TaxPrice = delivered.TaxPrice, OrigTaxPrice = delivered.OrigTaxPrice,
                TaxAmount = quantity * delivered.TaxPrice, OrigTaxAmount = quantity * delivered.TaxPrice, DiscountAmount = quantity * delivered.TaxPrice / 1.13m,
                IdsourceVoucherType = "SA04", SourceVoucherDetailId = delivered.ID,
            });
            invoice.SetFieldValue("IsPriceTrace", true);
            invoices.Create(invoice);
            invoices.Audit(invoice);
            return invoice;
        }

        [Fact]
        public void ADeliveryChangedThroughItsServiceIsSavedUnsettled()
        {
            // SaleDeliveryBP.Update marks the delivery unsettled (VoucherSettleState.NoSettle, the item of code NoSettle
            // that the given SQL finds in eap_EnumItem) and saves its change.
            var archive = Archive(50m);
            var deliveries = (SaleDeliveryBP)ServiceFactory.getService<ISaleDeliveryService>();
            SaleDeliveryDTO delivery = deliveries.FindById(Delivery(archive.Item1, archive.Item2, 4, 113m, false).ID);
            delivery.IsCancel = null;
            delivery.SaleDeliveryDetails[0].Quantity = 5;
            delivery.SetDynamicFieldValue("__old_dto__", deliveries.FindById(delivery.ID));
            deliveries.Update(delivery);

            SaleDeliveryDTO read = deliveries.FindById(delivery.ID);
            Assert.Equal(5m, read.SaleDeliveryDetails[0].Quantity);
            Assert.Equal("178", Convert.ToString(Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findValue("select iscancel from SA_SaleDelivery where id = " + delivery.ID)));
        }

        [Fact]
        public void AnInvoiceMadeThroughItsServiceUpdatesItsDeliveryAndTheCustomersDebt()
        {
            // A delivery of 4 at 113 and an invoice of 3 of them, both made and audited through their services;
            // the delivery line reads 3 invoiced; the customer owes the invoice's 339 (MBSaleDeliveryBP.GetCustomerDebtByID).
            var archive = Archive(50m);
            SaleDeliveryDTO delivery = Delivery(archive.Item1, archive.Item2, 4, 113m);
            Invoice(delivery, 3);

            SaleDeliveryDTO read = ((SaleDeliveryBP)ServiceFactory.getService<ISaleDeliveryService>()).FindById(delivery.ID);
            Assert.Equal(3m, (decimal)read.SaleDeliveryDetails[0].InvoiceQuantity);
            Assert.Equal(339m, (decimal)read.SaleDeliveryDetails[0].OrigInvoiceTaxAmount);

            MBCustomerDebtDTO debt = new MBSaleDeliveryBP().GetCustomerDebtByID(Convert.ToInt32(archive.Item1.ID));
            Assert.Equal("339.00", debt.SaleTotalAmount);
            Assert.Equal("339.00", debt.ArrearsTotalAmount);
            Assert.Equal("元", debt.BaseCurrency.Name);
        }

        [Fact]
        public void AnAuditedOrdersCreditIsAddedToItsCustomersOccupancy()
        {
            // With credit recording on and orders audited, the customer's occupancy (SA_CreditOccupancy, made through the
            // credit service) gains the order's 2 x 10 + 3 x 20 as saved, then as audited. The options are set in a domain of
            // their own.
            long customer = Web.NewKey();
            AppDomain domain = AppDomain.CreateDomain("credit" + customer, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("customer", customer);
                domain.DoCallBack(AuditOrderWithCreditRecorded);

                var credit = (Ufida.T.SA.BP.Credit.CreditOccupancyBP)ServiceFactory.getService<ICreditOccupancyService>();
                CreditOccupancyDTO occupancy = credit.FindByCustomerId(customer.ToString());
                Assert.Equal(80m, occupancy.OrderUnOutAmount);
                Assert.Equal(80m, occupancy.OrderUnOutAmountForAudit);
                Assert.Equal(0m, occupancy.OutUnSettleAmountForAudit);
            }
            finally
            {
                AppDomain.Unload(domain);
                Web.Sql("delete from SA_CreditOccupancy where id = @id; delete from SA_CreditOccupancyHistory where idcustomer = @id", customer);
            }
        }

        private static void AuditOrderWithCreditRecorded()
        {
            Web.SignInCalls();
            long id = (long)AppDomain.CurrentDomain.GetData("customer");
            ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { Name = "IsRecordCreditValue", Value = "1" });
            ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>().UpdateIsNeedAudit(new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = "SA03", IsNeedAudit = true });
            var credit = (Ufida.T.SA.BP.Credit.CreditOccupancyBP)ServiceFactory.getService<ICreditOccupancyService>();
            credit.CreateByCustomer(null, id.ToString());

            var customer = new PartnerDTO { ID = id, Code = "C" + id, Name = "Customer" };
            SaleOrderDTO order = new SaleOrderDTO { Customer = customer, Idcustomer = customer.ID, IdsettleCustomer = id.ToString(), IdmarketingOrgan = 1, VoucherDate = DateTime.Today };
            foreach (var line in new[] { Tuple.Create(2m, 10m), Tuple.Create(3m, 20m) })
            {
                var inventory = new InventoryDTO { ID = Web.NewKey(), Code = "I" + Web.NewKey(), Name = "Item" };
                order.SaleOrderDetails.Add(new SaleOrderDetailDTO { Inventory = inventory, Idinventory = inventory.ID, Idunit = 1, Quantity = line.Item1, TaxPrice = line.Item2, OrigTaxPrice = line.Item2, TaxAmount = line.Item1 * line.Item2 });
            }
            var orders = ServiceFactory.getService() as ISaleOrderService;
            orders.Create(order);
            orders.Audit(order);
        }

        [Fact]
        public void TheGrossProfitQueryGivesAnInventorysInvoicedAmountAndItsCost()
        {
            // BusinessGrossProfitMax's query (through the mobile report, MBBusinessReport.InventoryCostPirce) over the
            // audited invoices (receivables booked by invoice): 3 invoiced of 4 delivered at 113 with tax (300 without), at the
            // inventory's latest cost of 50 a piece.
            var archive = Archive(50m);
            Invoice(Delivery(archive.Item1, archive.Item2, 4, 113m), 3);

            decimal amount = 0;
            decimal cost = new MBBusinessReport().InventoryCostPirce(Convert.ToString(archive.Item2.ID), ref amount);

            Assert.Equal(150m, cost);
            Assert.Equal(300m, amount);
        }

        [Fact]
        public void TheGrossProfitQuerySumsAnInventorysInvoicesAndRetailSales()
        {
            // The same inventory invoiced (300 without tax, at a cost of 150) and sold at retail (2 for 100, at a cost of
            // 100) gives one row of both.
            var archive = Archive(50m);
            Invoice(Delivery(archive.Item1, archive.Item2, 4, 113m), 3);
            Web.Sql("insert into RE_Retail(id, voucherstate, issaleout) values (@id, " + VoucherState.Effective.Id + ", 15);"
                + "insert into RE_Retail_b(id, idRetailDTO, idinventory, quantity, amount) values (@id, @id, " + archive.Item2.ID + ", 2, 100)", Web.NewKey());

            decimal amount = 0;
            Assert.Equal(250m, new MBBusinessReport().InventoryCostPirce(Convert.ToString(archive.Item2.ID), ref amount));
            Assert.Equal(400m, amount);
        }

        [Fact]
        public void TheMobileReportsSumAPeriodsAuditedInvoicesAndFindTheirBestSeller()
        {
            // MBBusinessReport over a day of its own: one invoice of 3 at 113 (300 without tax, at a cost of 50 each);
            // the inventory's stock of 7 in its unit; MBSaleDeliveryBP.FindHistoryPrice gives the customer's invoiced price;
            // MBInventory.GetWareHourse lists a warehouse of the archive.
            DateTime day = new DateTime(2001, 1, 1).AddDays(Web.NewKey() % 3000);
            string from = "'" + day.ToString("yyyy-MM-dd") + "'", to = "'" + day.AddDays(1).ToString("yyyy-MM-dd") + "'";
            var archive = Archive(50m);
            long unit = Web.NewKey();
            Web.Sql("insert into AA_Unit(id, code, name, isSingleUnit) values (@id, 'U' || @id, 'box', 1); update AA_Inventory set idunit = @id where id = " + archive.Item2.ID + ";"
                + "insert into ST_CurrentStock(idinventory, basequantity) values (" + archive.Item2.ID + ", 3), (" + archive.Item2.ID + ", 4)", unit);
            Invoice(Delivery(archive.Item1, archive.Item2, 4, 113m, true, day), 3);
            var report = new MBBusinessReport();

            Assert.Equal(339m, report.BusinessSaleIncome(from, to));
            Assert.Equal(new object[] { Convert.ToString(archive.Item2.ID), archive.Item2.Name }, report.BusinessSaleAmountN1(from, to));
            Assert.Equal(new object[] { Convert.ToString(archive.Item2.ID), archive.Item2.Name }, report.BusinessSaleQuantityN1(from, to));
            Assert.Equal(archive.Item2.Name, report.InventoryGrossprofitN1(from, to));
            Assert.Equal("7box", report.BusinessStock(Convert.ToString(archive.Item2.ID)));
            Web.Sql("insert into AA_Warehouse(id, code, name) values (@id, 'W' || @id, 'Shop')", unit);
            Assert.Contains(new MBInventory().GetWareHourse(), w => w["ID"] == unit.ToString() && w["Name"] == "Shop");
            Ufida.T.EAP.Data.UFTable prices = new MBSaleDeliveryBP().FindHistoryPrice(Convert.ToString(archive.Item1.ID), Convert.ToString(archive.Item2.ID), "1", true);
            Assert.Equal(113m, Convert.ToDecimal(prices.DataTable.Rows[0]["origtaxprice"]));
        }

        [Fact]
        public void AMobileInventorysPricesGiveTheLatestPriceItWasDeliveredAt()
        {
            // With receivables booked by the delivery (an option set in a domain of its own), a delivery at 9.5 made
            // through its service keeps that price as the inventory's latest (SaleControlBP.SetLastedPrice), and
            // MBInventory.GetInventoryPrices gives it for the unit, with the inventory's retail price of that unit; and an
            // inventory's user-defined item that a user gave shows with its value.
            int inventory = Web.NewKey();
            AppDomain domain = AppDomain.CreateDomain("price" + inventory, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("inventory", inventory);
                domain.DoCallBack(DeliverWithReceivablesByDelivery);

                var prices = new MBInventory().GetInventoryPrices(new InventoryDTO { ID = inventory, InventoryPriceDTOs = new List<InventoryPriceDTO>
                {
                    new InventoryPriceDTO { Idunit = 2, RetailPriceNew = 15m }, new InventoryPriceDTO { Idunit = 1, RetailPriceNew = 12m },
                } }, "1");
                Assert.Equal("9.5", prices["LatestSalePrice"]);
                Assert.Equal("12", prices["RetailPriceNew"]);
                Assert.Equal("Colour=red", domain.GetData("items"));
            }
            finally
            {
                AppDomain.Unload(domain);
                Web.Sql("delete from SA_InventoryPriceTrace where idinventory = @id", inventory);
            }
        }

        private static void DeliverWithReceivablesByDelivery()
        {
            Web.SignInCalls();
            ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { Name = "IsAmountBySaleDelivery", Value = "1" });
            var customer = new PartnerDTO { ID = Web.NewKey(), Code = "C", Name = "Customer" };
            Delivery(customer, new InventoryDTO { ID = (int)AppDomain.CurrentDomain.GetData("inventory"), Code = "I", Name = "Item" }, 2, 9.5m);

            // An inventory's user-defined item that a user gave, with its value (GetInventoryUserDefineItems).
            var voucher = ((Ufida.T.EAP.Interface.IVoucherService)ServiceFactory.getService<Ufida.T.EAP.Interface.IVoucherService>()).getVoucherInfo("Inventory");
            ServiceFactory.getService<Ufida.T.EAP.Interface.IUserDefineService>().SaveUserDefineItems(voucher, voucher.DtoName, new List<Ufida.T.EAP.SystemObject.UserDefineItemInfo>
            {
                new Ufida.T.EAP.SystemObject.UserDefineItemInfo { FieldName = "priuserdefnvc1", Title = "Colour", Visible = true },
            });
            var inventory = new InventoryDTO();
            inventory.SetDynamicFieldValue("priuserdefnvc1", "red");
            AppDomain.CurrentDomain.SetData("items", string.Join(";", new MBInventory().GetInventoryUserDefineItems(inventory).Select(i => i["Title"] + "=" + i["Value"])));
        }

        [Fact]
        public void AMobileOrderLineIsPricedAtTheCustomersAgreementPriceAndItsPromotion()
        {
            // MBInventory.GetInventoryPrice for an order line of 3 in the inventory's unit: the customer's agreement
            // price of 20 (AA_InventoryPrice, a detail for 1 to 10 effective today) gives the line's price and amount; and
            // GetInventoryPromotionPrice takes a cash back off it.
            var archive = Archive(8m);
            long customer = Convert.ToInt64(archive.Item1.ID), inventory = Convert.ToInt64(archive.Item2.ID), unit = Web.NewKey();
            Web.Sql("insert into AA_Unit(id, code, name, isSingleUnit) values (@id, 'U' || @id, 'box', 1);"
                + "insert into AA_InventoryUnitPrice(id, idinventory, idunit, rateofexchange) values (@id, " + inventory + ", @id, 1);"
                + "insert into AA_InventoryPrice(id, pricetype, idpartner, idinventory) values (@id, 0, " + customer + ", " + inventory + ");"
                + "insert into AA_InventoryPriceDetail(idinventoryprice, quantityfloor, quantityceiling, agreementprice, agreementdiscount, transactionprice, effectivestartdate, effectiveenddate)"
                + " values (@id, 1, 10, 25, 0.8, 20, current_date - 1, current_date + 1)", unit);
            // The account's price precision, as Web.config sets it for the served program.
            ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { Name = "PricePrecision", Value = "2" });

            var line = Assert.Single(new MBInventory().GetInventoryPrice(new Ufida.T.AA.Interface.PriceStrategy.GetInventoryPriceParam
            {
                BizCode = "SA03", CustomerID = customer.ToString(), VoucherDate = DateTime.Today.ToString("yyyy-MM-dd"),
                InventoryList = new List<PriceParamEntity> { new PriceParamEntity { InventoryID = inventory.ToString(), UnitID = unit.ToString(), Quantity = 3, PromotionKey = "k" } },
            }).PriceList);

            Assert.Equal(20m, decimal.Parse(line.Price));
            Assert.Equal(60m, decimal.Parse(line.Amount));
            Assert.Equal("CustomerPrice", line.PriceStrategyTypeId);
            Assert.Equal(25m, decimal.Parse(line.UnitPrice));
            Assert.Equal(8m, decimal.Parse(line.LatestCost));

            // A cash back of 10 over two lines of one group (1 and 3 of the inventory) is spread by quantity, 2.5 and 7.5.
            var promoted = new MBInventory().GetInventoryPromotionPrice(new Ufida.T.AA.Interface.PriceStrategy.GetInventoryPromotionPriceParam
            {
                BizCode = "SA03", CustomerID = customer.ToString(), VoucherDate = DateTime.Today.ToString("yyyy-MM-dd"),
                InventoryList = new[] { 1m, 3m }.Select(q => new Ufida.T.AA.Interface.PriceStrategy.PricePromotionCashParamEntity
                {
                    InventoryID = inventory.ToString(), UnitID = unit.ToString(), Quantity = q, PromotionKey = "k" + q, PromotionSingleGroupID = "g",
                    CashbackWayID = CashBackWay.CashBack.Id, DiscountValue = "10",
                }).ToList(),
            }).PriceList;
            Assert.Equal(new[] { 17.5m, 17.5m }, promoted.Select(p => decimal.Parse(p.Price)));
            Assert.Equal(new[] { 17.5m, 52.5m }, promoted.Select(p => decimal.Parse(p.Amount)));
        }
    }
}
