using System;
using System.Collections.Generic;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;

namespace Examples.Vouchers
{
    /// <summary>
    /// The platform's part of a sale and a manufacture, as its voucher cards would do it, on the program's database
    /// (ERP_DB): two sale orders of two lines, one audited, delivered and invoiced; a manufacture order for it, reported in
    /// part. The customer and the two inventories are the archive's rows that it finds or gives (AA_Partner, AA_Inventory).
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            // The user is set before any service or BP runs. The Guid gives each run its own
            // session ID.
            TPContext.Current.SetUser(new UserInfo { UserID = "1", UserName = "admin", LoginDate = DateTime.Today, SessionID = "example-" + Guid.NewGuid() });
            PartnerDTO customer = new PartnerDTO { ID = 9001, Code = "C001", Name = "Example customer" };
            InventoryDTO bike = new InventoryDTO { ID = 9101, Code = "P001", Name = "Bike" };
            InventoryDTO wheel = new InventoryDTO { ID = 9102, Code = "P002", Name = "Wheel" };
            // The archive rows are written before any voucher names these IDs. On a rerun the
            // existing rows stay as they are, so their code and name are not brought up to date.
            Archive("AA_Partner", customer.ID, customer.Code, customer.Name);
            Archive("AA_Inventory", bike.ID, bike.Code, bike.Name);
            Archive("AA_Inventory", wheel.ID, wheel.Code, wheel.Name);
            UnitDTO piece = new UnitDTO { ID = 1, Name = "pc", IsSingleUnit = true };

            // Two sale orders of two lines, through the sale order service; the first is audited.
            ISaleOrderService orders = ServiceFactory.getService() as ISaleOrderService;
            // The first order's lines come to 2 × 1200 = 2400 and 4 × 150 = 600.
            SaleOrderDTO first = Order(customer, Line(bike, piece, 2, 1200m), Line(wheel, piece, 4, 150m));
            SaleOrderDTO second = Order(customer, Line(bike, piece, 1, 1250m), Line(wheel, piece, 2, 155m));
            // If the factory's service is not an ISaleOrderService, orders is null and this call
            // throws NullReferenceException.
            orders.Create(first);
            orders.Create(second);
            // Only the first order is audited, and only its lines are drawn into the delivery
            // below.
            orders.Audit(first);
            Print("sale order", orders.FindByCode(first.Code));
            Print("sale order", orders.FindByCode(second.Code));

            // Its delivery, drawn from the audited order's lines: the bikes in full, half the wheels; audited.
            SaleDeliveryBP deliveries = new SaleDeliveryBP();
            // The marketing organ is given as the string "1" here, while the sale order gives it
            // as the number 1.
            SaleDeliveryDTO delivery = new SaleDeliveryDTO { Customer = customer, Idcustomer = customer.ID, IdsettleCustomer = Convert.ToString(customer.ID), IdmarketingOrgan = "1", VoucherDate = DateTime.Today };
            // Bike lines take the ordered quantity and other lines half of it: 2 bikes and 2 of
            // the 4 wheels, so the wheel line's TaxAmount is 150 × 2 = 300. Order and line IDs are
            // read after Create, so they must be set by then.
            foreach (SaleOrderDetailDTO ordered in first.SaleOrderDetails)
            {
                delivery.SaleDeliveryDetails.Add(new SaleDeliveryDetailDTO
                {
                    Inventory = ordered.Inventory, Idinventory = ordered.Idinventory, Unit = piece, Idunit = 1, Quantity = ordered.Inventory == bike ? ordered.Quantity : ordered.Quantity / 2,
                    TaxPrice = ordered.TaxPrice, OrigTaxPrice = ordered.TaxPrice, TaxAmount = ordered.TaxPrice * (ordered.Inventory == bike ? ordered.Quantity : ordered.Quantity / 2), SourceVoucherType = SCMVoucherType.GetVoucherType("SA03"), IdsourceVoucherType = "SA03",
                    SourceVoucherCode = first.Code, SaleOrderCode = first.Code, SaleOrderId = (int)first.ID, SaleOrderDetailId = ordered.ID, SourceVoucherDetailId = (int)ordered.ID,
                });
            }
            deliveries.Create(delivery);
            deliveries.Audit(delivery);
            // The order is fetched again by code so that it prints as it is stored after the
            // delivery's audit.
            Print("sale order", orders.FindByCode(first.Code));

            // Its invoice, through the sale invoice service: the delivery's lines.
            var invoices = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService;
            SaleInvoiceDTO invoice = new SaleInvoiceDTO { Customer = customer, Idcustomer = customer.ID, IdsettleCustomer = Convert.ToString(customer.ID), VoucherDate = DateTime.Today, SaleInvoiceDetails = new List<SaleInvoiceDetailDTO>() };
            // The lines are copied from the delivery after its Create, since delivered.ID links
            // each invoice line to its delivery line.
            foreach (SaleDeliveryDetailDTO delivered in delivery.SaleDeliveryDetails)
            {
                invoice.SaleInvoiceDetails.Add(new SaleInvoiceDetailDTO
                {
                    Inventory = delivered.Inventory, Idinventory = delivered.Idinventory, Unit = piece, Idunit = 1, Quantity = delivered.Quantity, TaxPrice = delivered.TaxPrice, OrigTaxPrice = delivered.OrigTaxPrice,
                    TaxAmount = delivered.TaxAmount, IdsourceVoucherType = "SA04", SourceVoucherDetailId = delivered.ID,
                });
            }
            // invoices is null if the service is not this interface, and this call then throws.
            invoices.Create(invoice);
            invoices.Audit(invoice);
            Print("sale invoice", invoices.FindByCode(invoice.Code));
            Print("sale delivery", deliveries.FindById(delivery.ID));

            // A manufacture order for the bikes of the first order, audited, and a report of 1 of its 2, qualified.
            ManufactureOrderBP manufactureOrders = new ManufactureOrderBP();
            ManufactureOrderDTO manufacture = new ManufactureOrderDTO
            {
                VoucherDate = DateTime.Today, BusiType = new BusiTypeDTO { Code = "PT02" },
                ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>
                {
                    new ManufactureOrderDetailDTO
                    {
                        // The 2 matches the bikes ordered on the first order.
                        Inventory = bike, Quantity = 2, PreStartDate = DateTime.Today.AddDays(1), SaleOrderCode = first.Code,
                        ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { new ManufactureOrderMaterialDetailDTO { Inventory = wheel } },
                        ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                    },
                },
            };
            SCMVoucherCode codes = new SCMVoucherCode();
            // The manufacture code is set before Create. The sale vouchers above are created
            // without this step.
            codes.SetVoucherCodeForCreate(VoucherTypeConst.VchCode_ManufactureOrder, manufacture);
            manufactureOrders.Create(manufacture);
            // The audit is given the order read back by ID, not the DTO that was built.
            manufactureOrders.Audit(manufactureOrders.FindById(manufacture.ID));
            ManufactureReportBP reports = new ManufactureReportBP();
            ManufactureReportDTO report = new ManufactureReportDTO
            {
                VoucherDate = DateTime.Today, BusinessType = new BusiTypeDTO { Code = "PO01" },
                ManufactureReportDetails = new List<ManufactureReportDetailDTO>
                {
                    new ManufactureReportDetailDTO
                    {
                        // The report covers 1 of the order line's 2, with qualified plus
                        // unqualified equal to the quantity (1 + 0). The order and line IDs are
                        // read from the DTO after its Create.
                        Inventory = bike, Quantity = 1, QualifiedQuantity = 1, UnQualifiedQuantity = 0, IdPerson = 1, Unit = piece,
                        ManufactureOrderId = manufacture.ID, ManufactureOrderDetailId = manufacture.ManufactureOrderDetails[0].ID,
                    },
                },
            };
            codes.SetVoucherCodeForCreate(VoucherTypeConst.VchCode_ManufactureReport, report);
            reports.Create(report);
            reports.Audit(reports.FindById(report.ID));
            Print("manufacture report", reports.FindById(report.ID));
            Print("manufacture order", manufactureOrders.FindById(manufacture.ID));
            // Any failure above throws rather than returning a nonzero code.
            return 0;
        }

        /// <summary>
        /// TaxAmount is quantity × tax price, for example 2 × 1200 = 2400. Delivery is due seven
        /// days from today.
        /// </summary>
        private static SaleOrderDetailDTO Line(InventoryDTO inventory, UnitDTO unit, decimal quantity, decimal taxPrice)
        {
            return new SaleOrderDetailDTO
            {
                Inventory = inventory, Idinventory = inventory.ID, Unit = unit, Idunit = unit.ID, Quantity = quantity,
                TaxPrice = taxPrice, OrigTaxPrice = taxPrice, TaxAmount = quantity * taxPrice, DeliveryDate = DateTime.Today.AddDays(7),
            };
        }

        /// <summary>
        /// The lines are copied into a new list, and the settle customer is the customer's ID as a
        /// string.
        /// </summary>
        private static SaleOrderDTO Order(PartnerDTO customer, params SaleOrderDetailDTO[] lines)
        {
            return new SaleOrderDTO
            {
                Customer = customer, Idcustomer = customer.ID, IdsettleCustomer = Convert.ToString(customer.ID), IdmarketingOrgan = 1,
                BusinessType = BusinessType.Common, VoucherDate = DateTime.Today, SaleOrderDetails = new List<SaleOrderDetailDTO>(lines),
            };
        }

        /// <summary>Gives the archive the row of the DTO where it has none of its ID.</summary>
        private static void Archive(string table, object id, object code, string name)
        {
            // Each call opens and closes its own connection. PostgreSQL needs a unique index or
            // constraint on id for the on-conflict clause.
            using (var connection = new Npgsql.NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString))
            using (var command = new Npgsql.NpgsqlCommand("insert into " + table + " (id, code, name) values (@id, @code, @name) on conflict (id) do nothing", connection))
            {
                // Whatever integer type the ID is, it is converted to Int64 and sent as bigint.
                command.Parameters.AddWithValue("id", Convert.ToInt64(id));
                command.Parameters.AddWithValue("code", Convert.ToString(code));
                command.Parameters.AddWithValue("name", name);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Prints the voucher's code, ID and state, and its lines' quantities as it came back.</summary>
        private static void Print(string kind, Ufida.T.EAP.Domains.DTO voucher)
        {
            dynamic v = voucher;
            string state = v.VoucherState == null ? null : v.VoucherState.Code;
            // State codes other than these three are printed as they are, and a missing state
            // prints as empty.
            Console.WriteLine("{0} {1} (ID {2}): {3}", kind, v.Code, v.ID, state == "00" ? "unaudited" : state == "01" ? "audited" : state == "02" ? "closed" : state);
            // Every detail list name is tried on every voucher, and a null result is taken as
            // empty.
            foreach (string lines in new[] { "SaleOrderDetails", "SaleDeliveryDetails", "SaleInvoiceDetails", "ManufactureOrderDetails", "ManufactureReportDetails" })
            {
                object list = voucher.GetFieldValue(lines);
                // A non-null value that is not enumerable throws InvalidCastException.
                foreach (dynamic line in (System.Collections.IEnumerable)list ?? new object[0])
                {
                    Console.WriteLine("  {0} x {1}{2}", line.Inventory == null ? null : line.Inventory.Name, line.Quantity, Executed(line));
                }
            }
        }

        private static string Executed(Ufida.T.EAP.Domains.DTO line)
        {
            // The first field with a non-null value is the only one shown, so the order of this
            // list matters.
            foreach (string field in new[] { "ExecutedQuantity", "InvoiceQuantity", "TotalReportQuantity", "QualifiedQuantity" })
            {
                object value = line.GetFieldValue(field);
                if (value != null)
                {
                    return ", " + field + " " + value;
                }
            }
            return string.Empty;
        }
    }
}
