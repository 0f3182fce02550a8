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
    /// <summary>Manufacture orders from intend sale orders, closed, opened, deleted and made from
    /// deliveries with their BOM's materials; revised reports; the MRP and PRA rule pages.</summary>
    [Collection("Shared archive rows")]
    public class ManufactureOrdersReportsAndRulesTests : IDisposable
    {
        public void Dispose()
        {
            Web.SignOutCalls();
        }

        /// <summary>A manufacture order of one line of 10 of a new inventory, saved through its BP (audited where asked).</summary>
        private static ManufactureOrderDTO Order(ManufactureOrderBP bp, bool audit, Action<ManufactureOrderDetailDTO> shape = null)
        {
            // Web.NewKey makes the code and the inventory new, so orders of different tests never
            // share them.
            var order = new ManufactureOrderDTO { Code = "MO" + Web.NewKey(), VoucherDate = DateTime.Today, BusiType = new BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>
            {
                new ManufactureOrderDetailDTO
                {
                    Code = "0", Inventory = new InventoryDTO { ID = Web.NewKey(), Code = "P" + Web.NewKey() }, Quantity = 10, PreStartDate = DateTime.Today.AddDays(1),
                    ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { new ManufactureOrderMaterialDetailDTO() },
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                },
            } };
            // shape runs before Create, so whatever it sets is saved with the order.
            if (shape != null) shape(order.ManufactureOrderDetails[0]);
            bp.Create(order);
            // Audit gets a fresh read. The order returned is read again so that it carries the
            // audited state.
            if (audit) bp.Audit(bp.FindById(order.ID));
            return bp.FindById(order.ID);
        }

        [Fact]
        public void AnAuditedIntendSaleOrdersLinesBecomeAManufactureOrdersLinesWithTheirSourceProductAndBom()
        {
            Web.SignInCalls();
            long id = Web.NewKey();
            // The product has the id and its material id + 1. The default BOM asks for 4 of the
            // material per product.
            Web.Sql("insert into AA_Inventory(id, code, name, idunit) values (@id, 'P' || @id, 'Chair', 1), (@id + 1, 'M' || @id, 'Leg', 1);"
                + " insert into AA_BOM(id, idinventory, code, name, isdefaultbom) values (@id, @id, 'B' || @id, 'Chair', 1);"
                + " insert into AA_BOMChild(id, idbom, idinventory, requiredquantity) values (@id, @id, @id + 1, 4);"
                + " insert into AA_BusiType(id, code, name) values (@id, 'PT01', 'Production' || @id)", id);
            try
            {
                // The line keeps its product in Idinventory (its Inventory, a platform DTO, takes no InventoryDTO), in its unit.
                var intend = new IntendSaleOrderBP();
                // A line of 5 with 2 already manufactured leaves 3 to make, and 3 × 4 = 12 of the
                // material.
                var line = new IntendSaleOrderDetailDTO { Status = DTOStatus.New, Idinventory = id, TotalManufactureQuantity = 2m };
                // The quantity and the unit are set only as dynamic fields.
                line.SetDynamicFieldValue("Quantity", 5m);
                line.SetDynamicFieldValue("Idunit", 1);
                var order = new IntendSaleOrderDTO { Code = "IS" + Web.NewKey(), VoucherDate = DateTime.Today, IntendSaleOrderDetails = new List<IntendSaleOrderDetailDTO> { line } };
                intend.Create(order);
                intend.Audit(intend.FindById(order.ID));

                var bp = new ManufactureOrderBP();
                ManufactureOrderDTO made = bp.ConvertFromSourceVoucherId(AAInforHelper.GetVoucherTypeExt("MP01"), order.ID, null);
                ManufactureOrderDetailDTO madeLine = Assert.Single(made.ManufactureOrderDetails);
                Assert.Equal(3m, madeLine.Quantity);
                Assert.Equal(order.Code, madeLine.SourceVoucherCode);
                Assert.Equal(Convert.ToString(line.ID), Convert.ToString(madeLine.SourceVoucherDetailId));
                Assert.Equal(id, Convert.ToInt64(madeLine.Idbom));
                Assert.Equal(12m, Assert.Single(madeLine.ManufactureOrderMaterialDetails).Quantity);
                bp.Create(made);
                ManufactureOrderDetailDTO saved = bp.FindById(made.ID).ManufactureOrderDetails[0];
                Assert.Equal(Convert.ToString(line.ID), Convert.ToString(saved.SourceVoucherDetailId));
                Assert.Equal(id, Convert.ToInt64(saved.Idinventory));
                Assert.Equal("Chair", (string)saved.Inventory.Name);
                Assert.Equal(id, Convert.ToInt64(saved.Idbom));
                // This reads the stored column itself, not only the DTO read back.
                Assert.Equal(id, Convert.ToInt64(Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findValue("select idinventory from MP_ManufactureOrder_b where idmanufactureorderdto = " + made.ID)));

                // Converting chosen line ids into a blank order gives the same source, product and
                // BOM as converting the whole voucher.
                ManufactureOrderDTO chosen = bp.ConvertFromSourceVoucherDetailIds(new ManufactureOrderDTO(), AAInforHelper.GetVoucherTypeExt("MP01"), new List<object> { line.ID }, null);
                ManufactureOrderDetailDTO chosenLine = Assert.Single(chosen.ManufactureOrderDetails);
                Assert.Equal(order.ID, Convert.ToString(chosenLine.SourceVoucherId));
                Assert.Equal(id, Convert.ToInt64(chosenLine.Idinventory));
                Assert.Equal(id, Convert.ToInt64(chosenLine.Idbom));
            }
            finally
            {
                // Both inventory rows, id and id + 1, are removed.
                Web.Sql("delete from AA_Inventory where id in (@id, @id + 1); delete from AA_BOM where id = @id; delete from AA_BOMChild where id = @id; delete from AA_BusiType where id = @id", id);
            }
        }

        [Fact]
        public void AnAuditedManufactureOrderIsClosedAndOpenedAgain()
        {
            Web.SignInCalls();
            var bp = new ManufactureOrderBP();
            ManufactureOrderDTO order = Order(bp, true);
            // Close takes the state from "01" to "02", and Open brings it back.
            bp.Close(order);
            Assert.Equal("02", (string)bp.FindById(order.ID).VoucherState.Code);
            bp.Open(bp.FindById(order.ID));
            Assert.Equal("01", (string)bp.FindById(order.ID).VoucherState.Code);
        }
    
        [Fact]
        public void AManufactureOrderIsDeletedAndOneMadeFromAnMrpSuggestionGivesItsQuantityBack()
        {
            Web.SignInCalls();
            var bp = new ManufactureOrderBP();
            ManufactureOrderDTO plain = Order(bp, false);
            bp.Delete(plain);
            Assert.Null(bp.FindByIdNoAuth(plain.ID));

            // The suggestion has all 10 executed. Deleting the order of 10 made from it gives the
            // 10 back, leaving 0.
            var suggestion = new MRPSuggestionDTO { VoucherCode = "MRP15", IdMRPDTO = Web.NewKey(), Quantity = 10, ExecutedQuantity = 10m, VoucherDate = DateTime.Today };
            new MrpSuggestVoucherBp().Create(suggestion);
            ManufactureOrderDTO order = Order(bp, false, line => { line.SourceVoucherType = AAInforHelper.GetVoucherTypeExt("MRP05"); line.SourceVoucherDetailId = suggestion.ID; });
            bp.Delete(order);
            Assert.Null(bp.FindByIdNoAuth(order.ID));
            Assert.Equal(0m, ((MRPSuggestionDTO)new Ufida.T.EAP.Domains.NewDTOPersister().SearchByID(new MRPSuggestionDTO(), suggestion.ID, null)).ExecutedQuantity);
        }
    
        [Fact]
        public void AManufactureOrderMadeFromADeliveryTakesItsMaterialsFromTheProductsBomAndDispatchesAndReceivesThem()
        {
            Web.SignInCalls();
            long id = Web.NewKey();
            // The default BOM asks for 2 wheels per bike.
            Web.Sql("insert into AA_Inventory(id, code, name) values (@id, 'P' || @id, 'Bike'), (@id + 1, 'M' || @id, 'Wheel');"
                + " insert into AA_BOM(id, idinventory, code, name, isdefaultbom) values (@id, @id, 'B' || @id, 'Bike', 1);"
                + " insert into AA_BOMChild(id, idbom, idinventory, requiredquantity) values (@id, @id, @id + 1, 2);"
                + " insert into AA_BusiType(id, code, name) values (@id, 'PO01', 'Finished' || @id)", id);
            try
            {
                var delivery = new Ufida.T.SA.DTO.SaleDeliveryDTO { IdsettleCustomer = Convert.ToString(id), IdmarketingOrgan = "1", VoucherDate = DateTime.Today, IdbusinessType = "65" };
                // The inventory id is cast to int. The delivery is of 3 bikes.
                delivery.SaleDeliveryDetails.Add(new Ufida.T.SA.DTO.SaleDeliveryDetailDTO { Inventory = new InventoryDTO { ID = (int)id, Code = "P" + id, Name = "Bike", Idunit = 1 }, Idinventory = (int)id, Idunit = 1, Quantity = 3m, TaxPrice = 10m, OrigTaxPrice = 10m, TaxAmount = 30m, OrigTaxAmount = 30m });
                new Ufida.T.SA.BP.SaleDeliveryBP().Create(delivery);
                var service = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.MP.Interface.IManufactureOrder;
                service.AutoCreate(delivery);

                var bp = new ManufactureOrderBP();
                // Orders made from the delivery are found by its id on their lines, and exactly
                // one is expected.
                ManufactureOrderDTO made = (ManufactureOrderDTO)Assert.Single(bp.FindListNoAuth("*", "ManufactureOrderDetails.SaleDeliveryId=" + delivery.ID));
                ManufactureOrderMaterialDetailDTO material = Assert.Single(made.ManufactureOrderDetails[0].ManufactureOrderMaterialDetails);
                // 3 bikes × 2 wheels = 6.
                Assert.Equal(6m, material.Quantity);
                Assert.Equal(made.ID, bp.FindMPOrderDTOByMaterialDetailId(material.ID).ID);
                // Sums the base quantity of the stock record lines of one voucher type code whose
                // source voucher is the order made.
                Func<string, object> dispatched = type => Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findValue("select sum(d.basequantity) from ST_RDRecord_b d join ST_RDRecord h on h.id = d.idRDRecordDTO join SM_VoucherType t on t.id = h.idvouchertype where t.code = '" + type + "' and d.sourcevoucherid = " + made.ID);
                Assert.Equal(6m, Convert.ToDecimal(dispatched("ST1022")));
                // The 6 under ST1022 matches the materials, and the 3 under ST1002 matches the
                // delivery's quantity.
                Assert.Equal(3m, Convert.ToDecimal(dispatched("ST1002")));

                service.AutoDelete(delivery);
                Assert.Empty(bp.FindListNoAuth("*", "ManufactureOrderDetails.SaleDeliveryId=" + delivery.ID));
                // A sum over no rows is null, so null means every ST1022 line went with the order.
                Assert.Null(dispatched("ST1022"));
            }
            finally
            {
                Web.Sql("delete from AA_Inventory where id in (@id, @id + 1); delete from AA_BOM where id = @id; delete from AA_BOMChild where id = @id; delete from AA_BusiType where id = @id", id);
            }
        }
    
        [Fact]
        public void AReportRevisedAndDeletedTakesBackFromItsOrderLineWhatItLastReported()
        {
            Web.SignInCalls();
            var orders = new ManufactureOrderBP();
            ManufactureOrderDTO order = Order(orders, true);
            var report = new ManufactureReportDTO { Code = "MR" + Web.NewKey(), VoucherDate = DateTime.Today, BusinessType = new BusiTypeDTO { Code = "PO01" }, ManufactureReportDetails = new List<ManufactureReportDetailDTO>
            {
                new ManufactureReportDetailDTO
                {
                    Code = "0", Inventory = order.ManufactureOrderDetails[0].Inventory, Quantity = 5, QualifiedQuantity = 5, UnQualifiedQuantity = 0, IdPerson = 7, Unit = new UnitDTO { IsSingleUnit = true },
                    ManufactureOrderId = order.ID, ManufactureOrderDetailId = order.ManufactureOrderDetails[0].ID,
                },
            } };
            var bp = new ManufactureReportBP();
            bp.Create(report);
            // The report first gives 5 and is then revised to 3. The order line shows 3, not 8,
            // because the revision takes back the 5 it last reported.
            ManufactureReportDTO revised = bp.FindById(report.ID);
            revised.ManufactureReportDetails[0].Quantity = 3;
            revised.ManufactureReportDetails[0].QualifiedQuantity = 3;
            revised.ManufactureReportDetails[0].Status = DTOStatus.Modified;
            bp.Update(revised);
            Func<decimal?> reported = () => orders.FindById(order.ID).ManufactureOrderDetails[0].TotalReportQuantity;
            Assert.Equal(3m, reported());

            bp.Delete(bp.FindById(report.ID));
            // Deleting takes back the 3 last reported, leaving 0.
            Assert.Equal(0m, reported());
        }
    
        [Fact]
        public void TheRulePagesOpenWithTheirLayoutsAndSaveAndAPraRuleSavedOnThePageIsReadBack()
        {
            var session = new WebSession().SignIn("admin");
            Assert.Contains("id=\"InventoryClassLev\"", session.Get("/MP/MrpPra/Wizard/MRP/Suggest/MrpRule.aspx?targetVoucherCode=MP05"));
            // Saving with an empty InventoryClassLev answers with the script that closes the
            // window.
            Assert.Equal("window.close();", (string)session.Ajax("MrpRule.ashx?targetVoucherCode=MP05&_=", "btnOK_Click", new { InventoryClassLev = "" })["value"]["Data"][0]);
            Assert.Contains("id=\"voucherContainer_Voucher\"", session.Get("/MP/MrpPra/Wizard/MultiIntoProduction/MipRule.aspx"));
            Assert.Equal("window.close();", (string)session.Ajax("MipRule", "btnOK_Click", null)["value"]["Data"][0]);

            // The same query string is used to save and to open the page, so the page reads back
            // the rule just saved.
            const string rule = "RuleType=PraGeneratePurchaseOrderRuleDTO&VoucherTemplateName=PraGeneratePurchaseOrderRule";
            string page = "Lanmeria.EAP.RWS.UIP.MP.MrpPra.ConvertToDestination.Rule.ashx?" + rule + "&_=";
            Assert.Equal("window.close();", (string)session.Ajax(page, "btnOK_Click", new { MergeRule = "57202" })["value"]["Data"][0]);
            // The saved MergeRule comes back as the selected option.
            Assert.Contains("<option value=\"57202\" selected=\"selected\">", session.Get("/MP/MrpPra/ConvertToDestination/Rule.aspx?" + rule));
        }
    }
}
