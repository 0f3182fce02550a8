using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Ufida.T.PU.Interface;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Xunit;
using DAO = Ufida.T.MP.BP.MRP.DAO.MrpPraDistibuteDAO;

namespace Tests
{
    /// <summary>005: manufacturing business logic.</summary>
    public class Part005Tests
    {
        // A bike takes 2 wheels; a wheel takes 1 rim and 10 spokes.
        private static readonly List<DAO.BomLine> Bom = new List<DAO.BomLine>
        {
            new DAO.BomLine { Parent = "BIKE", Child = "WHEEL", Quantity = 2 },
            new DAO.BomLine { Parent = "WHEEL", Child = "RIM", Quantity = 1 },
            new DAO.BomLine { Parent = "WHEEL", Child = "SPOKE", Quantity = 10 },
        };

        /// <summary>
        /// The demand is 10 bikes, and the expected suggestions below all come from this stock. RIM
        /// holds nothing, so its suggestion always equals its gross need.
        /// </summary>
        private static readonly Dictionary<string, decimal> Stock = new Dictionary<string, decimal>
        {
            { "BIKE", 3 }, { "WHEEL", 4 }, { "RIM", 0 }, { "SPOKE", 25 },
        };

        /// <summary>Runs the voucher type's distributor in the level mode over the BOM, stock and a demand of 10 bikes.</summary>
        private static Dictionary<string, decimal?> Plan(object voucherType, string mode)
        {
            // Each run gets a fresh user id, so its work tables and its distributor's rows are
            // kept apart from those of every other run.
            string user = Guid.NewGuid().ToString("N");
            CommonAvailableOptionDTO option = new CommonAvailableOptionDTO
            {
                IdUser = user,
                VoucherTypeID = Convert.ToString(voucherType),
                SuggestionType = new EnumItem { Code = mode },
                PlanPriorityLevel = PlanPriorityLevel.ManufactureItem,
            };
            new AlgorithmContext().SetInfo();
            // One demand line of 10 bikes, due in 30 days.
            DAO.WorkTables tables = DAO.Load(user, option.VoucherTypeID, Bom, Stock,
                new[] { Tuple.Create("BIKE", 10m, DateTime.Today.AddDays(30)) });
            AvailableQualityDistributorFactory.GetInstance(new MRPDTO { ID = "1" }, option).Distribute();
            // Single() requires exactly one work row per item code. It throws if an item was given
            // none or several.
            return tables.Oskus.ToDictionary(o => o.Key, o => o.Value.Single().SuggestionQuantity);
        }

        private static string Suggestions(Dictionary<string, decimal?> plan)
        {
            // The fixed order reads the plan from the top level down. plan[code] throws if an item
            // has no row, and a null suggestion joins as an empty field.
            return string.Join(" ", new[] { "BIKE", "WHEEL", "RIM", "SPOKE" }.Select(code => plan[code]));
        }

        [Fact]
        public void AnMrpRunSuggestsWhatEachLevelModeNetsFromStock()
        {
            // Worked numbers for each mode, with demand 10. Per level: 10-3=7 bikes, 14-4=10
            // wheels, 10 rims, 100-25=75 spokes. End level only: 10, 20, 20, 200-25=175. No top
            // level: 10, 20-4=16, 16, 160-25=135. Top to end: 10-3=7, 14, 14, 140-25=115.
            object mrp = BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID;

            // Per level: each level nets its own stock from the demand its parent leaves open.
            Assert.Equal("7 10 10 75", Suggestions(Plan(mrp, MPSuggestionComputeTypeEnumType.PerLevelProcessorCode)));
            // End level only: only the bought items net their stock.
            Assert.Equal("10 20 20 175", Suggestions(Plan(mrp, MPSuggestionComputeTypeEnumType.EndLevelOnlyProcessorCode)));
            // No top level: every level but the top nets its stock.
            Assert.Equal("10 16 16 135", Suggestions(Plan(mrp, MPSuggestionComputeTypeEnumType.NoTopLevelProcessorCode)));
            // Top to end: the top and the bought items net their stock.
            Assert.Equal("7 14 14 115", Suggestions(Plan(mrp, MPSuggestionComputeTypeEnumType.Top2EndLevelProcessorCode)));
        }

        [Fact]
        public void AnMrpRunRefusesDemandWhoseParentIsNotPlanned()
        {
            string user = Guid.NewGuid().ToString("N");
            CommonAvailableOptionDTO option = new CommonAvailableOptionDTO
            {
                IdUser = user,
                VoucherTypeID = Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID),
                SuggestionType = new EnumItem { Code = MPSuggestionComputeTypeEnumType.PerLevelProcessorCode },
                PlanPriorityLevel = PlanPriorityLevel.ManufactureItem,
            };
            new AlgorithmContext().SetInfo();
            DAO.WorkTables tables = DAO.Load(user, option.VoucherTypeID, Bom, Stock, new[] { Tuple.Create("BIKE", 10m, DateTime.Today) });
            // Dropping the BIKE lines leaves the wheel demand without its planned parent. The
            // distributor must refuse this rather than plan around it.
            tables.Lines.RemoveAll(line => line.InventoryCode == "BIKE");

            var e = Assert.Throws<Ufida.T.EAP.ErrorInfo.BusinessException>(() => AvailableQualityDistributorFactory.GetInstance(new MRPDTO { ID = "1" }, option).Distribute());
            Assert.Equal("MP_MrpPra_00013", e.ErrorCode);
        }

        [Fact]
        public void APraRunSuggestsWhatEachLevelModeNetsFromStock()
        {
            object pra = BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID;

            // For these two modes a PRA run yields the same suggestions as an MRP run.
            Assert.Equal("7 10 10 75", Suggestions(Plan(pra, MPSuggestionComputeTypeEnumType.PerLevelProcessorCode)));
            Assert.Equal("10 20 20 175", Suggestions(Plan(pra, MPSuggestionComputeTypeEnumType.EndLevelOnlyProcessorCode)));
        }

        [Fact]
        public void AMultiIntoProductionRunSuggestsWhatTheStockLeavesOpen()
        {
            string user = Guid.NewGuid().ToString("N");
            new AlgorithmContext().SetInfo();
            // The demand is due today, not in 30 days as in Plan.
            DAO.WorkTables tables = DAO.Load(user, "MP04", Bom, Stock, new[] { Tuple.Create("BIKE", 10m, DateTime.Today) });

            // No suggestion type is given here, yet the result matches the per-level numbers: 7
            // bikes, 10 wheels, 10 rims, 75 spokes.
            new MipBomAqDistributor(user, "MP04", new CommonAvailableOptionDTO { IdUser = user }).Distribute();

            Assert.Equal("7 10 10 75", Suggestions(tables.Oskus.ToDictionary(o => o.Key, o => o.Value.Single().SuggestionQuantity)));
        }

        internal static void SetOption(string name, string value)
        {
            // Account options take their values as strings, with "1" for on.
            ServiceFactory.getService<IAccountOptionService>().Update(new AccInformationDTO { Name = name, Value = value });
        }

        private static MRPSuggestionDTO Suggestion(DTO inventory, decimal price)
        {
            // The tax price and the discount price are given the same value, so the check against
            // the ceiling gets the same answer whichever of the two it reads.
            MRPSuggestionDTO line = new MRPSuggestionDTO { Unit = new UnitDTO { ID = 1, Name = "pc" }, OrigTaxPrice = price, OrigDiscountPrice = price };
            line.SetFieldValue("Inventory", inventory);
            line.SetFieldValue("Currency", new CurrencyDTO { ExchangeRate = 1 });
            line.SetFieldValue("GenerateVoucher", "pu02");
            return line;
        }

        [Fact]
        public void TheHighestPriceControlFlagsOnlyTheLinesPricedAboveTheCeiling()
        {
            SetOption("IsHighestPriceControl", "1");
            SetOption("HighestPriceControlMode", "Password");
            SetOption("HasTaxOnPurchase", "1");
            DTO rim = new DTO { ID = 9005, Code = "RIM", Name = "Rim" };
            ((PriceStrategyService)ServiceFactory.getService<IPriceStrategyService>()).SetHighestPurchasePrice(null, 9005, 1, 50m, true);

            var control = (MrpHighestPriceControlForPurchaseOrder)HighestPriceControlFactory.Create(typeof(MRPSuggestionDTO));
            UFTable messages;
            string mode;
            // Of 40 and 60.004, only the second lies above the ceiling of 50.
            bool passes = control.MrpPraHighestPriceControl(new List<MRPSuggestionDTO> { Suggestion(rim, 40m), Suggestion(rim, 60.004m) }, out messages, out mode);

            Assert.False(passes);
            Assert.Equal("Password", mode);
            Assert.Equal(1, messages.Count);
            // RowNo counts from 1, so "2" names the second suggestion line. The ceiling comes back
            // as the string "50".
            Assert.Equal("2", messages.DataTable.Rows[0]["RowNo"]);
            Assert.Equal("50", messages.DataTable.Rows[0]["HighPrice"]);
        }

        [Fact]
        public void TheHighestPricePageChecksThePasswordAndTheControlRefusesOtherVouchers()
        {
            SetOption("HighestPricePassword", "s3cret");
            IPurchaseOption options = ServiceFactory.getService<IPurchaseOption>();

            Assert.True(options.VerfiyHighestPricePassWord("s3cret"));
            // The password comparison is case-sensitive.
            Assert.False(options.VerfiyHighestPricePassWord("S3CRET"));
            // The factory only builds a control for MRPSuggestionDTO. Any other type is refused
            // with an MpException.
            Assert.Throws<MpException>(() => HighestPriceControlFactory.Create(typeof(MRPDTO)));
        }

        [Fact]
        public void AnIntendSaleOrderIsSavedLoadedAuditedAndClosedAndRefusesWhatItsStateForbids()
        {
            IntendSaleOrderBP bp = new IntendSaleOrderBP();
            IntendSaleOrderDTO order = new IntendSaleOrderDTO
            {
                Code = Guid.NewGuid().ToString("N"),
                VoucherDate = DateTime.Today,
                IntendSaleOrderDetails = new List<IntendSaleOrderDetailDTO> { new IntendSaleOrderDetailDTO { Status = DTOStatus.New } },
            };
            bp.Create(order);
            IntendSaleOrderDTO loaded = bp.FindById(order.ID);
            Assert.Equal(order.Code, loaded.Code);

            // An unaudited order can't be closed; a closed one can't be deleted.
            Assert.Equal("MP_IntendSaleOrder_00008", Assert.Throws<BusinessException>(() => bp.Close(loaded)).ErrorCode);
            // The audit must come first: closing an unaudited order is refused, as asserted above.
            bp.Audit(loaded);
            bp.Close(loaded);
            // "02" is the closed voucher state.
            Assert.Equal("02", bp.FindById(order.ID).VoucherState.Code);
            Assert.Equal("MP_UA_00035", Assert.Throws<BusinessException>(() => bp.Delete(loaded)).ErrorCode);
        }

        [Fact]
        public void AManufactureOrderIsSavedOnlyWithMaterialOnEachLineThenLoadedAndAudited()
        {
            ManufactureOrderBP bp = new ManufactureOrderBP();
            ManufactureOrderDTO order = new ManufactureOrderDTO { Code = Guid.NewGuid().ToString("N"), VoucherDate = DateTime.Today, BusiType = new BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>() };
            // The first line gets one material and the second gets none.
            foreach (int materials in new[] { 1, 0 })
            {
                order.ManufactureOrderDetails.Add(new ManufactureOrderDetailDTO
                {
                    Code = Convert.ToString(order.ManufactureOrderDetails.Count), Quantity = 5, PreStartDate = DateTime.Today.AddDays(1),
                    ManufactureOrderMaterialDetails = Enumerable.Range(0, materials).Select(m => new ManufactureOrderMaterialDetailDTO()).ToList(),
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                });
            }

            // Without an audit process the save itself wants material on each line: line 2 has none.
            BusinessException e = Assert.Throws<BusinessException>(() => bp.Create(order));
            Assert.Equal("MP_ManufactureOrder_00001", e.ErrorCode);
            // The message carries the number of the failing line, counted from 1.
            Assert.Equal("2", e.Message);
            order.ManufactureOrderDetails[1].ManufactureOrderMaterialDetails.Add(new ManufactureOrderMaterialDetailDTO());
            bp.Create(order);
            ManufactureOrderDTO loaded = bp.FindById(order.ID);
            bp.Audit(loaded);
            // "01" is the audited voucher state.
            Assert.Equal("01", bp.FindById(order.ID).VoucherState.Code);
        }

        [Fact]
        public void AManufactureOrderLineWhosePlannedStartIsLeftUnsetIsSaved()
        {
            ManufactureOrderBP bp = new ManufactureOrderBP();
            ManufactureOrderDTO order = new ManufactureOrderDTO { Code = Guid.NewGuid().ToString("N"), VoucherDate = DateTime.Today, BusiType = new BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>
            {
                new ManufactureOrderDetailDTO
                {
                    // DateTime.MinValue is the default of a DateTime left unassigned.
                    Status = DTOStatus.New, Code = "0", Quantity = 5, PreStartDate = DateTime.MinValue,
                    ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { new ManufactureOrderMaterialDetailDTO() },
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                },
            } };
            bp.Create(order);
            Assert.NotNull(bp.FindById(order.ID));
        }

        /// <summary>A new manufacture order (coded as the run) of one line of 10, and a report of 4 on it by worker 7, 3 of them qualified.</summary>
        private static ManufactureReportDTO OrderAndReport(string run, ManufactureOrderBP orders)
        {
            ManufactureOrderDTO order = new ManufactureOrderDTO { Code = run, VoucherDate = DateTime.Today, BusiType = new BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>
            {
                new ManufactureOrderDetailDTO
                {
                    Code = "0", Quantity = 10, PreStartDate = DateTime.Today.AddDays(1),
                    ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { new ManufactureOrderMaterialDetailDTO() },
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                },
            } };
            orders.Create(order);
            ManufactureReportDetailDTO line = new ManufactureReportDetailDTO
            {
                Code = "0", Quantity = 4, QualifiedQuantity = 3, UnQualifiedQuantity = 0, IdPerson = 7, Unit = new UnitDTO { IsSingleUnit = true },
                ManufactureOrderId = order.ID, ManufactureOrderDetailId = order.ManufactureOrderDetails[0].ID,
            };
            return new ManufactureReportDTO { Code = run, VoucherDate = DateTime.Today, BusinessType = new BusiTypeDTO { Code = "PO01" }, ManufactureReportDetails = new List<ManufactureReportDetailDTO> { line } };
        }

        private static decimal? Reported(ManufactureOrderBP orders, ManufactureReportDTO report)
        {
            // This reloads the order, so the total is the one stored, not the one in memory.
            return orders.FindById(report.ManufactureReportDetails[0].ManufactureOrderId).ManufactureOrderDetails[0].TotalReportQuantity;
        }

        [Fact]
        public void AManufactureReportIsCheckedSavedAndAuditedAndReportsItsQualifiedQuantityBackToItsOrder()
        {
            ManufactureOrderBP orders = new ManufactureOrderBP();
            ManufactureReportBP bp = new ManufactureReportBP();
            ManufactureReportDTO report = OrderAndReport(Guid.NewGuid().ToString("N"), orders);

            // 3 qualified and none unqualified don't make up the 4 reported on line 1.
            BusinessException e = Assert.Throws<BusinessException>(() => bp.Create(report));
            Assert.Equal("MP_ManufactureReportQuantityValidate", e.ErrorCode);
            Assert.Equal("1", e.Message);
            // 3 + 1 = 4, so the quantities now match.
            report.ManufactureReportDetails[0].UnQualifiedQuantity = 1;
            bp.Create(report);

            ManufactureReportDTO loaded = bp.FindById(report.ID);
            bp.Audit(loaded);
            Assert.Equal("01", bp.FindById(report.ID).VoucherState.Code);
            // The line's worker is its team; only the 3 qualified count as reported on the order's line.
            Assert.Equal(7, loaded.ManufactureReportDetails[0].ManufactureReportTeamDetails.Single().IdPerson);
            // The 1 unqualified piece is not counted on the order's line.
            Assert.Equal(3m, Reported(orders, report));
        }

        [Fact]
        public void ARevisedManufactureReportReportsOnlyItsChangeBackToItsOrder()
        {
            ManufactureOrderBP orders = new ManufactureOrderBP();
            ManufactureReportBP bp = new ManufactureReportBP();
            ManufactureReportDTO report = OrderAndReport(Guid.NewGuid().ToString("N"), orders);
            report.ManufactureReportDetails[0].UnQualifiedQuantity = 1;
            bp.Create(report);

            // All 4 turn out qualified: the order's line goes from 3 reported to 4, not 7.
            ManufactureReportDTO revised = (ManufactureReportDTO)report.Clone();
            revised.ManufactureReportDetails[0].QualifiedQuantity = 4;
            revised.ManufactureReportDetails[0].UnQualifiedQuantity = 0;
            revised.SetFieldValue("IsChanged", true);
            bp.Update(revised);
            Assert.Equal(4m, Reported(orders, report));
        }

        [Fact]
        public void ADeletedManufactureReportTakesItsQuantityBackFromItsOrder()
        {
            ManufactureOrderBP orders = new ManufactureOrderBP();
            ManufactureReportBP bp = new ManufactureReportBP();
            ManufactureReportDTO report = OrderAndReport(Guid.NewGuid().ToString("N"), orders);
            report.ManufactureReportDetails[0].UnQualifiedQuantity = 1;
            bp.Create(report);

            bp.Delete(bp.FindById(report.ID));
            Assert.Null(bp.FindByIdNoAuth(report.ID));
            // Deleting the report takes its 3 qualified pieces back off the order's line: 3 - 3 =
            // 0.
            Assert.Equal(0m, Reported(orders, report));
        }

        [Fact]
        public void ANewManufactureReportTakesTheSignedInUserAsMakerAndStartsUnaudited()
        {
            // A user is only set when none is signed in, so a user already in the context is kept.
            if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.User == null)
            {
                Ufida.T.EAP.DataStruct.Context.TPContext.Current.SetUser(new Ufida.T.EAP.DataStruct.Context.UserInfo { UserID = "1", UserName = "mp", LoginDate = DateTime.Today });
            }
            Ufida.T.EAP.DataStruct.Context.UserInfo user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            // The auditor is preset so that clearing it can be seen. The processor must leave a
            // new report unaudited.
            ManufactureReportDTO report = new ManufactureReportDTO { Auditor = "someone", AuditedDate = DateTime.Today };

            new SetManufactureReportDefaultHeadProcessor(new Dictionary<string, object> { { "dto", report } }).Execute();
            // Both the made date and the voucher date take the user's login date. "00" is the
            // unaudited state.
            Assert.Equal(new object[] { user.UserID, user.UserName, user.LoginDate, user.LoginDate, null, "00" },
                new object[] { report.MakerId, report.Maker, report.MadeDate, report.VoucherDate, report.Auditor, report.VoucherState.Code });
        }

        private static List<OpeationSku> Substitute(string strategy)
        {
            Ufida.T.EAP.Interface.IEnumService enums = ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>();
            string run = Guid.NewGuid().ToString("N");
            // The main item needs 10 and has none; substitute A is used 1 for 1 and has 4, B 2 for 1 and has 14.
            List<OpeationSku> oskus = new List<OpeationSku>
            {
                new OpeationSku { IdSku = run + "M", GrossDemand = 10, ActualDemand = 10, OpeningQuantity = 0, MainSubstitutionStrategy = enums.GetEnumItembyCode("SubstitutionStrategy", strategy).Id },
                new OpeationSku { IdSku = run + "A", OpeningQuantity = 4, SubMainItemQuantity = 1, SubSubItemQuantity = 1 },
                new OpeationSku { IdSku = run + "B", OpeningQuantity = 14, SubMainItemQuantity = 1, SubSubItemQuantity = 2 },
            };
            new AlgorithmContext().SetInfo();
            // The first entry is the main item and the rest are its substitutes, in the order they
            // are tried.
            DistributeSubstitutesGeneratorFactory.GetInstance(oskus[0], oskus.Skip(1).ToList()).DistributeSubstitutes();
            return oskus;
        }

        [Fact]
        public void SubstitutesTakeTheWholeDemandOnlyWhereOneCoversItAndShareItWhereThePartStrategyAllows()
        {
            // Whole batch: neither substitute alone covers the demand (B would need 20), so the main item keeps it.
            List<OpeationSku> whole = Substitute("AllSubstitution");
            // When no substitute takes over, SubstituteQuantity stays null, not 0.
            Assert.Null(whole[0].SubstituteQuantity);
            Assert.Equal(6m, whole[2].ActualDemand);

            // Part: A gives its 4, B covers the 6 left with 12 of its own.
            List<OpeationSku> part = Substitute("PartSubstitution");
            Assert.Equal(10m, part[0].SubstituteQuantity);
            // B's 12 is the 6 units left on the main item times its 2-for-1 ratio: 6 * 2 = 12.
            Assert.Equal(new decimal?[] { 4, 12 }, part.Skip(1).Select(o => o.DistributeQuantity).ToArray());
        }

        [Fact]
        public void StockThatASubstituteGivesOneMainItemIsNotGivenAgainToTheNext()
        {
            object strategy = ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().GetEnumItembyCode("SubstitutionStrategy", "PartSubstitution").Id;
            string run = Guid.NewGuid().ToString("N");
            // The context is set once for both main items.
            new AlgorithmContext().SetInfo();
            // Substitute A has 15, used 1 for 1: the first main item's 10 take 10 of it, which leaves 5 for the second's 10.
            List<decimal?> given = new List<decimal?>();
            foreach (string main in new[] { "M1", "M2" })
            {
                // Substitute A is rebuilt with 15 on each pass, yet the second pass only gets 5.
                // So the 10 already given is kept against A's IdSku, not on this object.
                OpeationSku a = new OpeationSku { IdSku = run + "A", OpeningQuantity = 15, SubMainItemQuantity = 1, SubSubItemQuantity = 1 };
                OpeationSku osku = new OpeationSku { IdSku = run + main, GrossDemand = 10, ActualDemand = 10, OpeningQuantity = 0, MainSubstitutionStrategy = strategy };
                DistributeSubstitutesGeneratorFactory.GetInstance(osku, new List<OpeationSku> { a }).DistributeSubstitutes();
                given.Add(a.DistributeQuantity);
            }
            Assert.Equal(new decimal?[] { 10, 5 }, given.ToArray());
        }

        [Fact]
        public void ANewManufactureOrderLineNeedsItsMaterialsRatioAndAMaterialQuantityThatMatchesIt()
        {
            ManufactureOrderBP bp = new ManufactureOrderBP();
            ManufactureOrderMaterialDetailDTO material = new ManufactureOrderMaterialDetailDTO { Status = DTOStatus.New, Code = "0", Quantity = 10, Inventory = new InventoryDTO { IsSingleUnit = true } };
            ManufactureOrderDTO order = new ManufactureOrderDTO { Code = Guid.NewGuid().ToString("N"), VoucherDate = DateTime.Today, BusiType = new BusiTypeDTO { Code = "PT02" }, ManufactureOrderDetails = new List<ManufactureOrderDetailDTO>
            {
                new ManufactureOrderDetailDTO
                {
                    // The line's unit matches its inventory's unit.
                    Status = DTOStatus.New, Code = "0", Quantity = 5, PreStartDate = DateTime.Today.AddDays(1), Idunit = 1, Inventory = new InventoryDTO { Idunit = 1 },
                    ManufactureOrderMaterialDetails = new List<ManufactureOrderMaterialDetailDTO> { material },
                    ManufactureOrderProcessDetails = new List<ManufactureOrderProcessDetailDTO>(),
                },
            } };

            // A material of a new line without its ratio is refused; with 2 of it to 1 product, 5 products need 10, not 7.
            Assert.Equal("MP_ConsignManufactureOrder_00025", Assert.Throws<BusinessException>(() => bp.Create(order)).ErrorCode);
            material.ParentScaleQuantity = 1;
            material.SonScaleQuantity = 2;
            material.SonNeededQuantity = 7;
            BusinessException e = Assert.Throws<BusinessException>(() => bp.Create(order));
            Assert.Equal(new[] { "MP_ManufactureOrder_00033", "1" }, new[] { e.ErrorCode, e.Message });
            material.SonNeededQuantity = 10;
            bp.Create(order);
            // MainQuantity is stored as the matching 10.
            Assert.Equal(10m, bp.FindById(order.ID).ManufactureOrderDetails[0].ManufactureOrderMaterialDetails[0].MainQuantity);
        }
    }
}
