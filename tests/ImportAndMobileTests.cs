using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Xunit;

namespace Tests
{
    /// <summary>The sales imports through the import engine, the mobile sale order, the opening balances import.</summary>
    [Collection("Shared archive rows")]
    public class ImportAndMobileTests
    {
        /// <summary>
        /// Ids for the inserted archive rows. The remainder lies between -999,999,999 and
        /// 999,999,999, so Math.Abs cannot overflow. The result always falls in 1,000,000,000 to
        /// 1,999,999,999.
        /// </summary>
        private static long NewId()
        {
            return Math.Abs(Guid.NewGuid().GetHashCode() % 1000000000) + 1000000000L;
        }

        /// <summary>A customer and an inventory in the archives for the test's vouchers; their ids.</summary>
        private static long[] Archives(string customer, string inventory)
        {
            // ids[0] is the customer and ids[1] the inventory. DropArchives and the
            // IdsettleCustomer assertions depend on that order.
            long[] ids = { NewId(), NewId() };
            Web.Sql("insert into AA_Partner (id, code, name) values (@id, '" + customer + "', 'Test customer')", ids[0]);
            Web.Sql("insert into AA_Inventory (id, code, name) values (@id, '" + inventory + "', 'Test inventory')", ids[1]);
            return ids;
        }

        private static void DropArchives(long[] ids)
        {
            Web.Sql("delete from AA_Partner where id = @id", ids[0]);
            Web.Sql("delete from AA_Inventory where id = @id", ids[1]);
        }

        /// <summary>Whether the sale order of the code is found (AssociateSaleOrder opens its card).</summary>
        private static bool OrderFound(string code)
        {
            HttpStatusCode status;
            var request = (HttpWebRequest)WebRequest.Create(Web.BaseUrl + "/UA/CommonPage/AssociateSaleOrder.aspx?SaleOrderCode=" + code + "&SourceVoucherType=SA03&VoucherType=");
            // Redirects are not followed, so the 302 itself is seen. Any other status, an error
            // page included, counts as not found.
            request.AllowAutoRedirect = false;
            Web.Send(request, null, out status);
            return status == HttpStatusCode.Found;
        }

        private const string SaleImport = "Lanmeria.EAP.RWS.UIP.UA.ImportExport.ImportData";

        [Fact]
        public void ASaleOrderWorkbookMakesItsOrdersAndAnOrderAboveTheTaxRateIsRefused()
        {
            // Eight hex characters make every code of this run new, since the archive tables are
            // shared with the other tests of the collection.
            string flag = Guid.NewGuid().ToString("N").Substring(0, 8);
            long[] archives = Archives("C" + flag, "I" + flag);
            try
            {
                var session = new WebSession().SignIn("admin");
                string[] captions = { "单据编号", "客户编码", "存货编码", "数量", "含税单价", "税率" };
                // Rows with the same voucher code form one order. The four rows make three orders:
                // a with two lines, b with one, and c, whose rate 1.13 is above 1.
                byte[] file = Web.Workbook(captions,
                    new[] { "SO" + flag + "a", "C" + flag, "I" + flag, "2", "113", "0.13" },
                    new[] { "SO" + flag + "a", "C" + flag, "I" + flag, "1", "56.5", "0.13" },
                    new[] { "SO" + flag + "b", "C" + flag, "I" + flag, "3", "10", "0" },
                    new[] { "SO" + flag + "c", "C" + flag, "I" + flag, "1", "10", "1.13" });
                JObject started = session.Upload(SaleImport + ".ashx?voucherName=SaleOrder", "btnImport_Click", "UpLoadControl1", "orders.xlsx", file);
                Assert.Equal("0", (string)started["value"]["Code"]);
                Assert.Contains("ImportOperateLog.aspx", session.UploadResult(SaleImport));

                string log = session.Get("/SM/DTS/ImportOperateLog.aspx?needlog=false");
                // The log counts orders, not rows: a and b succeed and c fails.
                Assert.Contains("LabelSucceed\">2<", log);
                Assert.Contains("LabelFail\">1<", log);
                Assert.True(OrderFound("SO" + flag + "a"));
                Assert.True(OrderFound("SO" + flag + "b"));
                Assert.False(OrderFound("SO" + flag + "c"));
            }
            finally
            {
                // Only the archives are removed, even when an assertion fails. The imported orders
                // stay in place.
                DropArchives(archives);
            }
        }
    
        /// <summary>An order as the import engine hands it on: its workbook code, its customer's code and one line.</summary>
        private static SaleOrderDTO ImportedOrder(string code, string customer, string inventory, decimal taxRate)
        {
            var order = new SaleOrderDTO { Code = code };
            // The workbook codes travel as dynamic fields, and the import looks up OLD_Customer
            // and OLD_Inventory in the archives.
            order.SetDynamicFieldValue("ImportVoucherCode", code);
            order.SetDynamicFieldValue("OLD_Customer", customer);
            // The line holds 2 at 11.30 with tax. The amounts are left for the import to compute.
            var line = new SaleOrderDetailDTO { Quantity = 2, OrigTaxPrice = 11.3m, TaxRate = taxRate };
            line.SetDynamicFieldValue("OLD_Inventory", inventory);
            order.SaleOrderDetails.Add(line);
            return order;
        }

        [Fact]
        public void TheSaleOrderImportComputesAGoodOrdersAmountsAndItsChecksRefuseARateAboveOneAndAnUnknownCustomer()
        {
            string flag = Guid.NewGuid().ToString("N").Substring(0, 8);
            long[] archives = Archives("C" + flag, "I" + flag);
            try
            {
                // The result maps each refused order's code to its exceptions. An accepted order
                // has no entry.
                var refused = new SaleOrderImport().ImportVoucher(new List<Ufida.T.EAP.Domains.DTO>
                {
                    ImportedOrder("SO" + flag + "g", "C" + flag, "I" + flag, 0.13m),
                    ImportedOrder("SO" + flag + "r", "C" + flag, "I" + flag, 1.13m),
                    ImportedOrder("SO" + flag + "u", "X" + flag, "I" + flag, 0.13m),
                }, new Dictionary<string, object> { { "VoucherTypeCode", "SA03" }, { "VoucherName", "SaleOrder" } });

                // A rate above one gives exactly one exception, a BusinessException.
                BusinessException rate = Assert.IsType<BusinessException>(Assert.Single((IEnumerable<Exception>)refused["SO" + flag + "r"]));
                Assert.Equal("SA04076", rate.ErrorCode);
                Assert.Contains((IEnumerable<Exception>)refused["SO" + flag + "u"], e => e.Message == "Customer不存在：X" + flag);
                // A refused order is not saved at all.
                Assert.Null((ServiceFactory.getService() as ISaleOrderService).FindByCode("SO" + flag + "r"));
                // 2 at 11.30 with tax at 13%: 22.60 with tax, 20.00 without, the customer's order in the native currency.
                SaleOrderDTO good = (ServiceFactory.getService() as ISaleOrderService).FindByCode("SO" + flag + "g");
                Assert.Equal(22.6m, good.SaleOrderDetails[0].OrigTaxAmount);
                Assert.Equal(20m, good.SaleOrderDetails[0].OrigDiscountAmount);
                Assert.Equal(10m, good.SaleOrderDetails[0].OrigDiscountPrice);
                Assert.Equal(archives[0].ToString(), good.IdsettleCustomer);
                Assert.Equal("RMB", good.Currency.Code);
                Assert.False(refused.ContainsKey("SO" + flag + "g"));
            }
            finally
            {
                DropArchives(archives);
            }
        }

        [Fact]
        public void AMobileBookingMakesASaleOrderForItsCustomerAndOneForAnUnknownCustomerIsRefused()
        {
            // CreateYYSaleOrder runs outside a web session, so a user is put on the context when
            // none is set. Its session id is new each time.
            if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", UserName = "admin", SessionID = "mb-" + Guid.NewGuid() });
            long customer = NewId();
            // The partner code is made from the id with ||, so it is as unique as the id.
            Web.Sql("insert into AA_Partner (id, code, name) values (@id, 'MB' || @id, 'Booking customer')", customer);
            try
            {
                var mobile = new MBSaleOrderBP();
                // The customer id goes into the JSON as a string. The line carries only the
                // quantity, the price and the amount with tax.
                var made = mobile.CreateYYSaleOrder("{\"Idcustomer\":\"" + customer + "\",\"SaleOrderDetails\":[{\"Quantity\":2,\"TaxPrice\":10,\"TaxAmount\":20}]}");

                Assert.StartsWith("SA03-", made.Code);
                SaleOrderDTO saved = (ServiceFactory.getService() as ISaleOrderService).FindByCode(made.Code);
                Assert.Equal(customer.ToString(), saved.IdsettleCustomer);
                Assert.Equal("15", (string)saved.BusinessType.Code);
                Assert.Equal("RMB", saved.Currency.Code);
                Assert.Equal("00", (string)saved.VoucherState.Code);
                // -1 lies outside the range NewId gives, so no partner inserted here has it.
                BusinessException refused = Assert.Throws<BusinessException>(() => mobile.CreateYYSaleOrder("{\"Idcustomer\":\"-1\",\"SaleOrderDetails\":[{\"Quantity\":1}]}"));
                Assert.Equal("SA_MB_NoCustomer", refused.ErrorCode);
            }
            finally
            {
                Web.Sql("delete from AA_Partner where id = @id", customer);
            }
        }
    
        private const string BalanceImport = "Lanmeria.EAP.RWS.UIP.Portal.Init.Initialization.InitializationImport";

        /// <summary>Imports the opening balances (account, name, balance) from the start-up import; the answer's script.</summary>
        private static string ImportBalances(WebSession session, params string[][] rows)
        {
            JToken answer = session.Upload(BalanceImport + ".ashx?vName=AccountPeriodBegin", "ButtImport_Click", "FileUpload1", "balances.xlsx",
                Web.Workbook(new[] { "科目编码", "科目名称", "期初余额" }, rows))["value"];
            // This handler answers "1" for a started import, where the sale import above answers
            // "0". Data is a script that names the log page.
            Assert.Equal("1", (string)answer["Code"]);
            return (string)answer["Data"];
        }

        /// <summary>Whether the opening balances' trial balance passes (the check page's icon).</summary>
        private static bool TrialBalanced(WebSession session)
        {
            JToken data = session.Ajax("Lanmeria.EAP.RWS.UIP.FI.GL.PeriodBegin.AccountPeriodBegin.AccountCheckInfo", "btnAccountCheck_Click", null)["value"]["Data"];
            // The check page reports the result only through the icon's file name.
            return ((string)data["CheckAlgorithmSource"]).EndsWith("checked.gif");
        }

        [Fact]
        public void AnOpeningBalancesWorkbookSetsTheAccountsBalancesAndARowWithoutANumberIsRefused()
        {
            var session = new WebSession().SignIn("admin");
            string flag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // "abc" is no number, so its row fails: 2 rows succeed and 1 fails. The remaining 500
            // and -500 offset each other.
            Assert.Contains("ImportOperateLog.aspx", ImportBalances(session,
                new[] { "1001" + flag, "库存现金", "500" }, new[] { "2001" + flag, "短期借款", "-500" }, new[] { "3001" + flag, "实收资本", "abc" }));
            string log = session.Get("/SM/DTS/ImportOperateLog.aspx");
            Assert.Contains("LabelSucceed\">2<", log);
            Assert.Contains("LabelFail\">1<", log);
            Assert.True(TrialBalanced(session));

            // A second import replaces the account's balance: the debits no longer equal the credits.
            ImportBalances(session, new[] { "2001" + flag, "短期借款", "-400" });
            Assert.False(TrialBalanced(session));
            // Putting -500 back leaves the two accounts offsetting again, so later runs start from
            // a passing trial balance.
            ImportBalances(session, new[] { "2001" + flag, "短期借款", "-500" });
            Assert.True(TrialBalanced(session));
        }
    }
}
