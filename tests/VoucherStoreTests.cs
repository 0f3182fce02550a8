/*
 * Sale orders, their instalment plans and manufacture orders are saved through their services or
 * BPs in this process, then read back through the services, changed by raw SQL through Web.Sql,
 * and read by the running program's pages and ajax handlers. The Orders property puts a user into
 * TPContext before each service lookup, and Order builds a new customer and two new inventories on
 * each call, so no two tests share keys. In each test the voucher is created (and audited where
 * asked) before any page, query or tree is read, and the page tests sign in first through
 * WebSession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The vouchers of 005 and 006, made through their services in this process, kept in PostgreSQL and read
    /// by the running program's pages (and by the given SQL); the BPs as the services that ServiceFactory gives.
    /// </summary>
    public class VoucherStoreTests
    {
        /// <summary>
        /// Every use of Orders re-runs this getter, so the context check and the service lookup
        /// happen again before each Create, Audit or FindByCode.
        /// </summary>
        private static ISaleOrderService Orders
        {
            get
            {
                // A user already set is left as it is; otherwise an admin with a new Guid in its
                // session ID is set, so that the context has a user before the service is fetched.
                if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", UserName = "admin", SessionID = "vs-" + Guid.NewGuid() });
                // Because of the as cast, a service of another type gives null here, and the
                // caller's next call then throws NullReferenceException.
                return ServiceFactory.getService() as ISaleOrderService;
            }
        }

        /// <summary>An order of a new customer for two new inventories (2 at 10, 3 at 20), audited where asked.</summary>
        private static SaleOrderDTO Order(bool audit)
        {
            // The code takes its own Web.NewKey, so the customer's code need not match its ID.
            var customer = new PartnerDTO { ID = Web.NewKey(), Code = "C" + Web.NewKey(), Name = "Customer" };
            SaleOrderDTO order = new SaleOrderDTO { Customer = customer, Idcustomer = customer.ID, IdsettleCustomer = Convert.ToString(customer.ID), IdmarketingOrgan = 1, VoucherDate = DateTime.Today };
            // Line amounts are 2 x 10 = 20 and 3 x 20 = 60, 80 in all with tax; TaxAmount is given
            // and not left to the service.
            foreach (var line in new[] { Tuple.Create(2m, 10m), Tuple.Create(3m, 20m) })
            {
                var inventory = new InventoryDTO { ID = Web.NewKey(), Code = "I" + Web.NewKey(), Name = "Item" + Web.NewKey() };
                // Each line gets its own new inventory, so the page tests can tell the lines apart
                // by inventory name.
                order.SaleOrderDetails.Add(new SaleOrderDetailDTO { Inventory = inventory, Idinventory = inventory.ID, Idunit = 1, Quantity = line.Item1, TaxPrice = line.Item2, OrigTaxPrice = line.Item2, TaxAmount = line.Item1 * line.Item2 });
            }
            // The tests read order.ID, order.Code and the lines' IDs from this same object after
            // Create.
            Orders.Create(order);
            // Unaudited orders serve the where-condition test and the instalment plan test; the
            // others audit.
            if (audit)
            {
                Orders.Audit(order);
            }
            return order;
        }

        [Fact]
        public void TheServicesOf005And006AreTheirBPs()
        {
            // The cast of the delivery service to SaleDeliveryBP in the other tests of this
            // document relies on this resolution.
            Assert.IsType<SaleDeliveryBP>(ServiceFactory.getService<ISaleDeliveryService>());
            Assert.IsType<SaleOrderInstallmentPlanBP>(ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.ISaleOrderInstallmentPlanService>());
            Assert.IsType<ManufactureOrderBP>(ServiceFactory.getService<Ufida.T.MP.Interface.IManufactureOrder>());
            Assert.IsType<MrpSuggestVoucherBp>(ServiceFactory.getService<Ufida.T.MP.Interface.IMrpSuggestVoucherService>());
            Assert.IsType<IntendSaleOrderBP>(ServiceFactory.getService<Ufida.T.EAP.Interface.IIntendSaleOrder>());
        }

        [Fact]
        public void AWhereThatTheOqlStandInCannotRunIsRefusedNotReadAsEveryVoucher()
        {
            SaleOrderDTO order = Order(false);

            // A condition with a subselect must end in NotSupportedException instead of being
            // dropped, which would return every order.
            Assert.Throws<NotSupportedException>(() => new SaleOrderBP().FindList("SaleOrderDTO.ID = (select max(id) from SA_SaleOrder)"));
            // Assert.Single fails on none or on more than one, so the in-list together with the
            // state condition must find exactly the new order.
            Assert.Equal(order.ID, Assert.Single(new SaleOrderBP().FindList("SaleOrderDTO.ID in ('" + order.ID + "') and SaleOrderDTO.VoucherState.Id = '181'").Cast<SaleOrderDTO>()).ID);
        }

        [Fact]
        public void AnOrderMadeThroughItsServiceIsTrackedByTheRunningProgramsPages()
        {
            // The order tracking page lists the audited order's open lines; the associate page sends the browser
            // to the voucher card of the order's ID.
            SaleOrderDTO order = Order(true);
            // SignIn returns the session itself, whose cookies carry the sign-in into the
            // following Get calls.
            WebSession session = new WebSession().SignIn("admin");

            string page = session.Get("/SA/Common/OrderTracking.aspx?IdmarketingOrgan=1&SaleOrderCode=" + order.Code);
            // Wrapping the code in > and < matches it only as an element's whole text, not inside
            // a longer code.
            Assert.Contains(">" + order.Code + "<", page);
            Assert.All(order.SaleOrderDetails, line => Assert.Contains(">" + line.Inventory.Name + "<", page));

            HttpWebRequest request = Web.Request("/erp/UA/CommonPage/AssociateSaleOrder.aspx?SourceVoucherType=SA03&SaleOrderCode=" + order.Code, new CookieContainer());
            // With redirects off, the response is the redirect itself, so its Location header can
            // be read.
            request.AllowAutoRedirect = false;
            HttpStatusCode status;
            Web.Send(request, null, out status);
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                // The ID is matched between & signs so that a longer ID beginning with the same
                // digits does not pass.
                Assert.Contains("&ID=" + order.ID + "&", response.Headers["Location"]);
            }
        }

        [Fact]
        public void TheOrderTrackingKeepsTheCallersConditionWithinTheMarketingOrgan()
        {
            // The caller's condition names the order of the head office; the tracking of another marketing organ lists none.
            SaleOrderDTO order = Order(true);
            WebSession session = new WebSession().SignIn("admin");
            // Only the first half of the condition names a saved order; the second is the code
            // with a trailing dash.
            string where = "SaleOrder.Code='" + order.Code + "' or SaleOrder.Code='" + order.Code + "-'";

            // Order made the order under marketing organ 1, so the same condition lists it here
            // and not under organ 2 below.
            Assert.Contains(">" + order.Code + "<", session.Get("/SA/Common/OrderTracking.aspx?IdmarketingOrgan=1&SaleOrderCode=" + order.Code + "&WhereOql=" + Uri.EscapeDataString(where)));
            Assert.DoesNotContain(">" + order.Code + "<", session.Get("/SA/Common/OrderTracking.aspx?IdmarketingOrgan=2&SaleOrderCode=" + order.Code + "&WhereOql=" + Uri.EscapeDataString(where)));
        }

        [Fact]
        public void AnUpdateBackThatTheGivenSqlMakesShowsInTheOrderAndItsTracking()
        {
            // An order line executed in full by SQL on SA_SaleOrder_b: the service reads it so, and the tracking leaves it out.
            SaleOrderDTO order = Order(true);
            SaleOrderDetailDTO line = order.SaleOrderDetails[0];
            // Only the first line is changed, behind the services' back; its quantity is 2, so its
            // executed quantity becomes 2.
            Web.Sql("update SA_SaleOrder_b set executedquantity = quantity where id = @id", Convert.ToInt64(line.ID));

            string id = Convert.ToString((object)line.ID);
            // Both IDs go through Convert.ToString on object, so they compare as text whatever the
            // ID's type.
            SaleOrderDetailDTO saved = Orders.FindByCode((string)order.Code).SaleOrderDetails.Single(l => Convert.ToString((object)l.ID) == id);
            Assert.Equal(2m, (decimal)saved.ExecutedQuantity);
            string page = new WebSession().SignIn("admin").Get("/SA/Common/OrderTracking.aspx?IdmarketingOrgan=1&SaleOrderCode=" + order.Code);
            // The first line, now executed in full, is gone from the page while the second, still
            // open, stays.
            Assert.DoesNotContain(">" + line.Inventory.Name + "<", page);
            Assert.Contains(">" + order.SaleOrderDetails[1].Inventory.Name + "<", page);
        }

        [Fact]
        public void TheSaleOrderTraceTreeListsTheCustomerItsOrdersAndTheirInventories()
        {
            // The trace opened for an order (its URL names the trace handler, as the platform opens it) and its tree.
            SaleOrderDTO order = Order(true);
            WebSession session = new WebSession().SignIn("admin");
            const string handler = "/tplus/ajaxpro/Lanmeria.EAP.RWS.UIP.SA.Report.SaleOrderTraceTool.SaleOrderTrace,Lanmeria.EAP.RWS.UIP.ashx";
            // The tree calls below come after this page load, in the same session.
            session.Get("/SA/Report/SaleOrderTraceTool/SaleOrderTrace.aspx?FinishSearch=true&voucherID=" + order.ID + "&from=" + handler + "?voucherID=" + order.ID);
            // Each call posts the node type and the ID as text and returns the value array of
            // child nodes.
            Func<string, object, JArray> node = (type, id) => (JArray)session.Ajax("SaleOrderTraceTree", "GetTreeNodesData", new { nodeType = type, id = Convert.ToString(id) })["value"];

            // From the root, a single node with the order's customer; from that customer, its
            // single order; from the order, its inventories in the order's line order, as
            // Assert.Equal compares sequences in order.
            Assert.Equal(order.Customer.Code, (string)Assert.Single(node("Root", "")).Value<string>("SaleOrder_Customer_Code"));
            Assert.Equal(order.Code, (string)Assert.Single(node("Customer", order.Idcustomer))["SaleOrder_Code"]);
            Assert.Equal(order.SaleOrderDetails.Select(l => l.Inventory.Name), node("SaleOrder", order.ID).Select(n => (string)n["Inventory_Name"]));
        }

        [Fact]
        public void TheManufactureOrderTraceTreeListsTheOrdersAndTheirLines()
        {
            // An order made through its BP is a root of the tree, its line the order's node.
            if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", UserName = "admin", SessionID = "vs-" + Guid.NewGuid() });
            var inventory = new InventoryDTO { ID = Web.NewKey(), Code = "I" + Web.NewKey(), Name = "Product" };
            // One line of 4 with one empty material detail and no process details; the order is
            // saved by the BP directly, not through ServiceFactory.
            ManufactureOrderDTO order = new ManufactureOrderDTO { Code = "MO" + Web.NewKey(), VoucherDate = DateTime.Today, BusiType = new BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>
            {
                new ManufactureOrderDetailDTO
                {
                    Inventory = inventory, Quantity = 4, PreStartDate = DateTime.Today.AddDays(1),
                    ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { new ManufactureOrderMaterialDetailDTO() },
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                },
            } };
            new ManufactureOrderBP().Create(order);
            WebSession session = new WebSession().SignIn("admin");

            // Roots may hold orders of other tests, so the new one is picked out by its code;
            // Single throws if that code appears twice.
            JArray roots = (JArray)session.Ajax("ManufactureOrderTraceTree", "GetTreeNodesData", new { nodeType = "Root", id = "" })["value"];
            Assert.Equal(order.ID, Convert.ToString(roots.Single(r => (string)r["ManufactureOrder_code"] == order.Code)["ManufactureOrder_ID"]));
            // The order's node must give exactly one line, the one saved above.
            JToken line = Assert.Single((JArray)session.Ajax("ManufactureOrderTraceTree", "GetTreeNodesData", new { nodeType = "ManufactureOrder", id = order.ID })["value"]);
            Assert.Equal(inventory.Code, (string)line["Inventory_Code"]);
            Assert.Equal(Convert.ToString(order.ManufactureOrderDetails[0].ID), Convert.ToString(line["ID"]));
        }

        [Fact]
        public void ThePriceQueryShowsTheCustomersInvoicedPricesOfAnInventoryWithHowOftenEachWasGiven()
        {
            // Two invoices at 12.5 and one at 14; the price query of the customer and inventory, with tax.
            if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", UserName = "admin", SessionID = "vs-" + Guid.NewGuid() });
            // No archive rows are inserted for these keys; the invoices are created and not
            // audited.
            int customer = Web.NewKey(), inventory = Web.NewKey();
            var invoices = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService;
            // Three invoices give two distinct prices, 12.5 twice and 14 once.
            foreach (decimal price in new[] { 12.5m, 14m, 12.5m })
            {
                invoices.Create(new SaleInvoiceDTO { Idcustomer = customer, IdsettleCustomer = Convert.ToString(customer), VoucherDate = DateTime.Today, SaleInvoiceDetails = new List<SaleInvoiceDetailDTO>
                {
                    new SaleInvoiceDetailDTO { Idinventory = inventory, Idunit = 1, Quantity = 1, TaxPrice = price, OrigTaxPrice = price, TaxAmount = price },
                } });
            }

            string page = new WebSession().SignIn("admin").Get("/SA/Common/SAPriceQuery.aspx?TaxType=withTax&unit=1&customer=" + customer + "&inventory=" + inventory);
            // Each cell's text is taken by its data-column attribute, in page order.
            string[] prices = System.Text.RegularExpressions.Regex.Matches(page, "<td data-column=\"origtaxprice\">([^<]*)<").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToArray();
            string[] counts = System.Text.RegularExpressions.Regex.Matches(page, "<td data-column=\"tracenumber\">([^<]*)<").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToArray();
            // Row order is not checked; the prices are sorted before the comparison.
            Assert.Equal(new[] { 12.5m, 14m }, prices.Select(decimal.Parse).OrderBy(p => p));
            // The count sits at the same index as the 12.5 row; if no such row exists, FindIndex
            // gives -1 and the indexing throws.
            Assert.Equal("2", counts[Array.FindIndex(prices, p => decimal.Parse(p) == 12.5m)]);
        }

        [Fact]
        public void AnOrdersInstalmentPlansAreKeptAndThePageGivesWhatTheReceivablesHoldOfThem()
        {
            // Two stages saved through the plan BP, read through the service that the page's grid calls, latest
            // maturity last, each with its whole amount still to receive (no receivables are kept); the page's amounts.
            SaleOrderDTO order = Order(false);
            // The plans are saved out of maturity order, 02 due in 60 days before 01 due in 30.
            new SaleOrderInstallmentPlanBP().UpdateDtoList(new List<SaleOrderInstallmentPlanDTO>
            {
                new SaleOrderInstallmentPlanDTO { Status = Ufida.T.EAP.Domains.DTOStatus.New, PlanCode = "02", IdsaleOrderDTO = order.ID, ReceivingMaturity = DateTime.Today.AddDays(60), ReceivePlanAmount = 50m },
                new SaleOrderInstallmentPlanDTO { Status = Ufida.T.EAP.Domains.DTOStatus.New, PlanCode = "01", IdsaleOrderDTO = order.ID, ReceivingMaturity = DateTime.Today.AddDays(30), ReceivePlanAmount = 30m },
            }, false);

            IList<SaleOrderInstallmentPlanDTO> plans = (ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.ISaleOrderInstallmentPlanService).FindList(order.ID);
            // The read puts the earlier maturity first, 01 then 02, whatever order they were saved
            // in.
            Assert.Equal(new[] { "01", "02" }, plans.Select(p => p.PlanCode));
            // The balances equal the planned 30 and 50, with nothing received against them.
            Assert.Equal(new decimal?[] { 30m, 50m }, plans.Select(p => p.ReceiveBalance));

            // The plans just read are posted as planList to the page's handler, outside any
            // WebSession, and each returned prepaid amount must be 0.
            JArray amounts = (JArray)Web.Ajax("Lanmeria.EAP.RWS.UIP.SA.SaleOrder.InstallmentPlan", "GetPreAmount", new { planList = plans })["value"];
            Assert.All(amounts, a => Assert.Equal(0m, (decimal)a["PrePayAmount"]));
        }
    }
}
