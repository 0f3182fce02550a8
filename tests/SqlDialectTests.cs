using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Xunit;

namespace Tests
{
    /// <summary>The given T-SQL on the program's paths, run on PostgreSQL: dbo. names, [name] quoting, top n and
    /// UPDATE … FROM with the target repeated, each through the page or business class that runs it.</summary>
    public class SqlDialectTests
    {
        private static long NewId()
        {
            // Random.Next(1, int.MaxValue) gives 1 to 2147483646, so ids run from 910000000001 to
            // 912147483646, beyond the int range.
            return 910000000000L + new Random().Next(1, int.MaxValue);
        }

        [Fact]
        public void AnExistingPartnerAddressIsSavedAndReadBack()
        {
            // SavePartner reads the address's version from dbo.AA_PartnerAddress and updates it.
            long id = NewId();
            // || is PostgreSQL concatenation. idpartner takes the id as text, and ts '1' is the
            // version that SavePartner reads.
            Web.Sql("insert into AA_Partner(id, code, name) values (@id, 'C' || @id, 'Customer');"
                + "insert into AA_PartnerAddress(id, code, isDefaultAddress, shipmentAddress, idpartner, ts) values (@id, '0001', 1, 'Old road', @id::text, '1')", id);
            try
            {
                var session = new WebSession().SignIn("addr-" + Guid.NewGuid().ToString("N"));
                string addresses = JsonConvert.SerializeObject(new[] { new { ID = id.ToString(), Code = "0001", Idpartner = id.ToString(), IsDefaultAddress = true, ShipmentAddress = "New road " + id } });

                // The test expects an empty answer from a save that succeeds.
                Assert.Equal("", (string)session.Ajax("PatnerAddress", "SavePartner", new { partnerAddressList = addresses })["value"]);

                string page = session.Get("/SA/Common/PatnerAddress.aspx?customer=" + id);
                Assert.Contains("New road " + id, page);
                Assert.DoesNotContain("Old road", page);
            }
            finally
            {
                // The address is removed before its partner.
                Web.Sql("delete from AA_PartnerAddress where id = @id; delete from AA_Partner where id = @id", id);
            }
        }

        [Fact]
        public void AManufactureReportPushedToAProductReceiptAndAWageSettlementIsInUse()
        {
            // The vouchers that a report was pushed to, by their voucher type's [name] in dbo.SM_VoucherType.
            long id = NewId();
            // Each voucher type name carries the id, so the info string can be matched exactly.
            Web.Sql("insert into SM_VoucherType(id, code, name) values (@id, 'ST1002', 'Receipt' || @id), (@id + 1, 'PW01', 'Wage' || @id);"
                + "insert into ST_RDRecord(id, code, idvouchertype, isAutoGenerateByMR) values (@id, 'R1', @id, 0);"
                + "insert into ST_RDRecord_b(id, idRDRecordDTO, ManufactureReportId, manufactureReportDetailId) values (@id, @id, @id, @id + 5), (@id + 1, @id, @id, @id + 5);"
                + "insert into PW_PieceWageSettleVoucher(id, code, PWVouType) values (@id, 'W1', 56608);"
                + "insert into PW_PieceWageSettleVoucher_b(id, idPieceWageSettleVoucherDTO, ManufactureReportId) values (@id, @id, @id)", id);
            try
            {
                var bp = new ManufactureReportBP();
                var report = new ManufactureReportDTO { ID = id, BusinessType = new Ufida.T.AA.DTO.BusiTypeDTO { Code = "PO01" }, ManufactureReportDetails = new List<ManufactureReportDetailDTO>() };
                string info = null;

                Assert.True(bp.IsExecuting(report, ref info));
                // A full-width colon separates name and code, and <br /> separates the vouchers,
                // with the receipt first.
                Assert.Equal("Receipt" + id + "：R1<br />Wage" + id + "：W1", info);
                Assert.True(bp.IsManufactureReportDetailExecuting((id + 5).ToString()));
                // id + 6 is referenced by no line, so it must read as not executing.
                Assert.False(bp.IsManufactureReportDetailExecuting((id + 6).ToString()));
            }
            finally
            {
                Web.Sql("delete from SM_VoucherType where id in (@id, @id + 1); delete from ST_RDRecord where id = @id; delete from ST_RDRecord_b where idRDRecordDTO = @id;"
                    + "delete from PW_PieceWageSettleVoucher where id = @id; delete from PW_PieceWageSettleVoucher_b where id = @id", id);
            }
        }
    
        [Fact]
        public void AMobileCustomersDebtSalesAdvanceAndCreditLineAreReadFromItsInvoicesAndReceivables()
        {
            // The advance balance comes from dbo.AA_Partner_Receive; the sums from the clerk's customer's audited invoices.
            int id = 1900000000 + new Random().Next(1, 200000000);
            // The slot is freed in finally so it does not carry over to later tests on this
            // thread.
            System.Runtime.Remoting.Messaging.CallContext.SetData("c_u_i_d", "clerk" + id);
            Ufida.T.EAP.Aop.Session.SessionManager.getSession().setAttribute("UserInfo", new UserInfo { UserID = "u" + id, PersonId = id.ToString() });
            // Builds a subquery for an enum item's id from the enum name and item code. Only
            // constants are passed in here.
            Func<string, string, string> item = (name, code) => "(select i.id from eap_EnumItem i join eap_Enum e on e.id = i.idEnum where e.name = '" + name + "' and i.code = '" + code + "')";
            // The "not exists" guards reuse an enum or item that is already present. Cleanup
            // deletes by this test's ids only, so rows that were already there stay.
            Web.Sql("insert into eap_Enum(id, name) select @id, 'VoucherState' where not exists (select 1 from eap_Enum where name = 'VoucherState');"
                + "insert into eap_Enum(id, name) select @id + 1, 'VoucherSettleState' where not exists (select 1 from eap_Enum where name = 'VoucherSettleState');"
                + "insert into eap_EnumItem(id, idEnum, code) select @id, (select id from eap_Enum where name = 'VoucherState'), '01' where not exists " + item("VoucherState", "01") + ";"
                + "insert into eap_EnumItem(id, idEnum, code) select @id + 1, (select id from eap_Enum where name = 'VoucherSettleState'), 'NoSettle' where not exists " + item("VoucherSettleState", "NoSettle") + ";"
                + "insert into AA_Partner(id, code, name, SaleCreditLine) values (@id, 'C' || @id, 'Customer', 1000);"
                + "insert into AA_Partner_Receive(id, idPartner, AdvRBalance) values (@id, @id, 50);"
                + "insert into SA_SaleInvoice(id, voucherdate, voucherstate, iscancel, idcustomer, idclerk, idcurrency, origtaxamount) values (@id, now() - interval '1 day', "
                + item("VoucherState", "01") + ", " + item("VoucherSettleState", "NoSettle") + ", @id, @id, 1, 300);"
                + "insert into SA_SaleInvoice_b(id, idSaleInvoiceDTO, origtaxamount, origsettleamount) values (@id, @id, 200, 50), (@id + 1, @id, 100, 0)", id);
            try
            {
                MBCustomerDebtDTO debt = new MBSaleDeliveryBP().GetCustomerDebtByID(id);

                // 250 = (200 − 50) + (100 − 0); sales 300 is the invoice total; advance 50 is
                // AdvRBalance; the credit quota is SaleCreditLine. All are formatted to two
                // decimals.
                Assert.Equal("250.00", debt.ArrearsTotalAmount);
                Assert.Equal("300.00", debt.SaleTotalAmount);
                Assert.Equal("50.00", debt.AdvanceTotalAmount);
                Assert.Equal("1000.00", debt.CreditQuota);
                Assert.Equal("元", debt.BaseCurrency.Name);
            }
            finally
            {
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot("c_u_i_d");
                // Lines are deleted before their heads, and enum items before their enums.
                Web.Sql("delete from SA_SaleInvoice_b where idSaleInvoiceDTO = @id; delete from SA_SaleInvoice where id = @id; delete from AA_Partner_Receive where id = @id;"
                    + "delete from AA_Partner where id = @id; delete from eap_EnumItem where id in (@id, @id + 1); delete from eap_Enum where id in (@id, @id + 1)", id);
            }
        }

        [Fact]
        public void AnInvoiceWithinItsDeliverysQuantityIsSavedAndTheDeliveryTakesItsLinesInvoicedAmount()
        {
            // The update-back runs UPDATE SA_SaleDelivery … FROM SA_SaleDelivery (the target repeated in FROM).
            if (TPContext.Current.User == null) TPContext.Current.SetUser(new UserInfo { UserID = "1", SessionID = "sa-" + Guid.NewGuid() });
            int id = 1900000000 + new Random().Next(1, 200000000);
            var delivered = new SaleDeliveryDetailDTO { ID = id + 1, Quantity = 2, TaxPrice = 10m, TaxAmount = 20m };
            var delivery = new SaleDeliveryDTO { ID = id, IdsettleCustomer = Guid.NewGuid().ToString("N") };
            delivery.SaleDeliveryDetails.Add(delivered);
            new SaleDeliveryBP().Create(delivery);
            // The delivery's rows, where its keeping hasn't written them: its line has 5 invoiced already.
            Web.Sql("insert into SA_SaleDelivery(id) values (@id) on conflict (id) do nothing;"
                + "insert into SA_SaleDelivery_b(id, idSaleDeliveryDTO, OrigInvoiceTaxAmount) values (@id + 1, @id, 5) on conflict (id) do nothing", id);
            try
            {
                var service = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService;
                // SourceVoucherDetailId ties the invoice line to delivery line id + 1.
                var invoice = new SaleInvoiceDTO { SaleInvoiceDetails = new List<SaleInvoiceDetailDTO> { new SaleInvoiceDetailDTO { Quantity = 2, TaxAmount = 20m, OrigTaxAmount = 20m, SourceVoucherDetailId = id + 1 } } };

                service.Create(invoice);

                Assert.Equal(invoice.ID, service.FindByCode(invoice.Code).ID);
                SaleDeliveryDetailDTO saved = new SaleDeliveryBP().FindById(id).SaleDeliveryDetails.Single(line => Convert.ToInt64(line.ID) == id + 1);
                Assert.Equal(2m, (decimal)saved.InvoiceQuantity);
                Assert.Equal(20m, saved.OrigInvoiceTaxAmount);
                var head = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select ts, OrigInvoiceTaxAmount, (select sum(OrigInvoiceTaxAmount) from SA_SaleDelivery_b where idSaleDeliveryDTO = @id) as lines from SA_SaleDelivery where id = @id",
                    new Dictionary<string, object> { { "@id", id } })[0];
                // The head's amount must equal the sum of its lines, which cannot fall below the 5
                // first written.
                Assert.Equal(head["lines"], head["OrigInvoiceTaxAmount"]);
                Assert.True((decimal)head["lines"] >= 5m);
            }
            finally
            {
                Web.Sql("delete from SA_SaleDelivery_b where idSaleDeliveryDTO = @id; delete from SA_SaleDelivery where id = @id", id);
            }
        }
    
        [Fact]
        public void AnAuditedSaleOrdersCreditIsWrittenToTheCreditLog()
        {
            // WriteCreditLog's INSERT names its columns [bracketed]. The account option that turns credit recording
            // on is set in a domain of its own, so that the other tests' vouchers record none.
            long id = NewId();
            // The new domain shares this domain's setup; the account option set inside it lasts
            // only until the unload in finally.
            AppDomain domain = AppDomain.CreateDomain("credit" + id, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack takes a parameterless delegate, so the id crosses over as domain data
                // and the callback is a static method with nothing captured.
                domain.SetData("id", id);
                domain.DoCallBack(AuditSaleOrderCredit);

                var log = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select * from SA_CreditOccupancyHistory where VoucherID = @id",
                    new Dictionary<string, object> { { "@id", id } });
                Assert.Equal(1, log.Count);
                Assert.Equal(id, log[0]["idcustomer"]);
                Assert.Equal("Audit", log[0]["operationType"]);
                Assert.Equal("SA03-" + id, log[0]["voucherCode"]);
                Assert.Equal(DateTime.Today, log[0]["updated"]);
                // 143 = 113 + (5 − 2) × 10: the first line's whole amount plus the second line's
                // unexecuted quantity at its price.
                Assert.Equal(143m, log[0]["orderunoutamountForAudit"]);
                Assert.Equal("SaleOrderDTO", log[0]["DtoName"]);
            }
            finally
            {
                // The domain is unloaded before the log row is deleted from this domain.
                AppDomain.Unload(domain);
                Web.Sql("delete from SA_CreditOccupancyHistory where VoucherID = @id", id);
            }
        }

        private static void AuditSaleOrderCredit()
        {
            long id = (long)AppDomain.CurrentDomain.GetData("id");
            // Turns credit recording on, in this domain only.
            ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().Update(new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { Name = "IsRecordCreditValue", Value = "1" });
            var order = new SaleOrderDTO { ID = id, Code = "SA03-" + id, IdsettleCustomer = id.ToString(), SaleOrderDetails = new List<SaleOrderDetailDTO>
            {
                new SaleOrderDetailDTO { Quantity = 1, TaxAmount = 113m },
                new SaleOrderDetailDTO { Quantity = 5, TaxPrice = 10m, TaxAmount = 50m, ExecutedQuantity = 2 }
            } };
            // Called with no previous voucher and an empty occupancy list.
            new Ufida.T.SA.BP.Credit.CreditOccupancyBP().CalcVariance(null, order, OperationType.Audit, new List<CreditOccupancyDTO>(), Ufida.T.SA.DTO.Credit.CreditCalcOpportunity.Cover);
        }
    }
}
