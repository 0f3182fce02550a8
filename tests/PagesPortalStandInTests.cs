using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The portal, start-up and common UA pages whose work rests on the stand-ins behind them.</summary>
    // Runs apart from the other classes of the collection: one changes rows that another reads whole (multiple units,
    // which the lowest price control asks for; the opening balances, which the balance check adds up).
    [Collection("Shared archive rows")]
    public class PagesPortalStandInTests
    {
        [Fact]
        public void OpeningTheOrderSyncAnswersThatItsBrokerPluginIsNotInstalled()
        {
            // The answer carries an empty download URL alongside the refusal.
            JToken answer = new WebSession().SignIn("admin").Ajax("DSTTWOAjax", "OpenDSTNew", new { orgId = "org1", isClean = false })["value"];
            Assert.False((bool)answer["result"]);
            Assert.StartsWith("电商通订单同步插件未安装", (string)answer["msg"]);
            Assert.Equal("", (string)answer["downUrl"]);
        }

        [Fact]
        public void TheAppMarketListsNoApps()
        {
            var session = new WebSession().SignIn("admin");
            Assert.Empty(session.Ajax("_Appmarket", "GetAppItems", new { appType = "", pageIndex = 1, pageSize = 10, condition = "" })["value"]);
            Assert.Empty(session.Ajax("_Appmarket", "GetAppTypeEnums", null)["value"]);
            Assert.Equal(0, (int)session.Ajax("_Appmarket", "GetAppItemCount", new { condition = "" })["value"]);
        }

        [Fact]
        public void StartUpStepsAreListedByGroupAndKeepWhetherTheyAreFinished()
        {
            var session = new WebSession().SignIn("admin");
            Func<JToken> periodData = () => session.Ajax("_InitNavigation", "GetItem", new { ItemName = "PeriodData" })["value"];
            // The steps come in this set order, not sorted: SYS09102 sits between SYS0912 and
            // SYS09104.
            Assert.Equal(new[] { "SYS0911", "SYS0914", "SYS0912", "SYS09102", "SYS09104", "SYS0913" }, periodData().Select(s => (string)s["Code"]));
            Assert.Equal("AccountPeriodBegin", (string)periodData().Single(s => (string)s["Code"] == "SYS09102")["ImportVoucherName"]);
            // Each check after an update calls GetItem again, so it reads the flag as stored.
            session.Ajax("_InitNavigation", "UpdateIsFinishByCode", new { Code = "SYS0913", IsFinish = true });
            Assert.True((bool)periodData().Single(s => (string)s["Code"] == "SYS0913")["IsFinish"]);
            session.Ajax("_InitNavigation", "UpdateIsFinishByCode", new { Code = "SYS0913", IsFinish = false });
            Assert.False((bool)periodData().Single(s => (string)s["Code"] == "SYS0913")["IsFinish"]);
        }

        [Fact]
        public void ThePopSavesTheAccountOptionsItShows()
        {
            const string ns = "Lanmeria.EAP.RWS.UIP.Portal.Init.InitNavigationPop";
            var session = new WebSession().SignIn("admin");
            Assert.Equal("0", (string)session.Ajax(ns, "GetPopOptions", null)["value"]["BarCodeManage"]);
            try
            {
                // SavePopOptions answers true although one option is unknown; the unknown name is
                // dropped rather than kept.
                Assert.True((bool)session.Ajax(ns, "SavePopOptions", new { options = new[] { "BarCodeManage:1", "NotAnOption:1" } })["value"][0]);
                JToken options = session.Ajax(ns, "GetPopOptions", null)["value"];
                Assert.Equal("1", (string)options["BarCodeManage"]);
                Assert.Equal("0", (string)options["IsBatchNumberManage"]);
                Assert.Null(options["NotAnOption"]);
            }
            finally
            {
                // Finally puts BarCodeManage back to 0 and clears the mutex held under the pop's
                // URL, whatever the asserts did.
                session.Ajax(ns, "SavePopOptions", new { options = new[] { "BarCodeManage:0" } });
                session.Ajax(ns, "ClearMutexAsClose", new { requestUrl = "/Portal/Init/InitNavigationPop.aspx" });
            }
        }

        [Fact]
        public void PendingBusinessIsSelectedByTheBusinessItWaitsOn()
        {
            var session = new WebSession().SignIn("admin");
            string html = session.Get("/Portal/PendingBiz.aspx?mId=MP05");
            // MP05 waits on its own pending business, which the page preselects.
            Assert.Contains("var selectValue = 'MoInWarehousePending';", html);
            // The script is written once inside its own tag, not as a tag within a tag.
            Assert.DoesNotContain("<script language='javascript'>var selectValue", html);
            // A menu id with no pending business gives an empty selection, not an error.
            Assert.Contains("var selectValue = '';", session.Get("/Portal/PendingBiz.aspx?mId=SA01"));
            Assert.Equal("待入库的生产加工单", (string)session.Ajax("_PendingBiz", "GetCode", new { mId = "MoInWarehousePending" })["value"]);
            Assert.Equal("", (string)session.Ajax("_PendingBiz", "GetCode", new { mId = "SA01" })["value"]);
        }

        [Fact]
        public void AWorkbenchListsItsItemsToChooseAndShowsTheChosenOnes()
        {
            var session = new WebSession().SignIn("admin");
            string vouchers = Regex.Match(session.Get("/Portal/WorkPlanForm/ListSetting.aspx?WorkPlanformSolutionName=Sales"),
                "<table id=\"sgRelaVoucher\">.*?</table>", RegexOptions.Singleline).Value;
            Assert.Equal(new[] { "销售订单", "销货单", "销售发票" },
                Regex.Matches(vouchers, "<td data-column=\"Name\">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value));
            // The invoice isn't chosen at the start: the workbench shows the other two.
            JToken shown = session.Ajax("_SpecificBusiDiagrame", "GetWorkPlanForm", new { name = "sa" })["value"];
            // The module name is given in lower case here.
            Assert.Equal(new[] { "SA03", "SA04" }, shown["Voucher"].Select(v => (string)v["Code"]));
        }

        // A unit group of two units, its main unit (rate 1) and a box of 12, each an inventory's unit; the change type by its id.
        private static void WithUnits(int changeType, Action<long, long> test)
        {
            // The base plus an even number from 2 up to 2 * (int.MaxValue - 1); the 2L makes the
            // product a long. Each run's pair is even then odd, so two runs' pairs overlap only on
            // the same draw: a draw of 5 gives 920000000010 and 920000000011.
            long id = 920000000000L + new Random().Next(1, int.MaxValue) * 2L;
            // The main unit's id doubles as the unit group's and the inventory's id; the box is 12
            // of the main unit.
            Web.Sql("insert into AA_Unit (id, code, name, idunitgroup, changeType1, isMainUnit, isSingleUnit, changeRate) values " +
                "(@id, 'pc', '个', @id, " + changeType + ", 1, 0, 1), (@id + 1, 'box', '盒', @id, " + changeType + ", 0, 0, 12);" +
                "insert into AA_InventoryUnitPrice (id, idinventory, idunit, rateOfExchange) values (@id, @id, @id, 1), (@id + 1, @id, @id + 1, 12)", id);
            try
            {
                test(id, id + 1);
            }
            finally
            {
                Web.Sql("delete from AA_Unit where id in (@id, @id + 1); delete from AA_InventoryUnitPrice where idinventory = @id", id);
            }
        }

        [Fact]
        public void AFixedRateCompositionQuantityListsTheUnitsByRateAndSumsThemInBothUnits()
        {
            // Change type 24 shows as 01 and lists the units by rate, the box (12) before the
            // piece (1).
            WithUnits(24, (main, box) =>
            {
                var session = new WebSession().SignIn("admin");
                string page = session.Get("/UA/CommonPage/CompositionQuantity.aspx?InventoryID=" + main + "&UnitID=" + main + "&Unit2ID=" + box);
                Assert.Contains("id=\"changeType\" data-result=\"ReplaceText\">01<", page);
                Assert.Equal(new[] { "盒", "个" }, Regex.Matches(page, "<td data-column=\"Unit_Name\">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value));
                Assert.Contains("data-column=\"MainUnit\">●</td><td data-column=\"Unit_Name\">个<", page);
                // 2 boxes and 5 pieces: 29 pieces, or 29 / 12 boxes.
                var quantities = session.Ajax("CompositionQuantity", "GetQuantity", new { quantityArray = new[] { 2.0, 5.0 }, changeRateArray = new[] { 12.0, 1.0 },
                    unitNameArray = new[] { "盒", "个" }, unitID = main.ToString(), unit2ID = box.ToString() })["value"].ToObject<double[]>();
                Assert.Equal(29.0, quantities[0]);
                // 29 / 12 = 2.41666…, so it is compared to 10 decimal places rather than exactly.
                Assert.Equal(29.0 / 12, quantities[1], 10);
                Assert.True((bool)session.Ajax("CompositionQuantity", "IsMainUnit", new { id = main.ToString() })["value"]);
                Assert.False((bool)session.Ajax("CompositionQuantity", "IsMainUnit", new { id = box.ToString() })["value"]);
            });
        }

        [Fact]
        public void AFloatingRateCompositionQuantityListsTheMainUnitFirst()
        {
            // Change type 23 shows as 00, adds the float tip and puts the main unit first.
            WithUnits(23, (main, box) =>
            {
                string page = new WebSession().SignIn("admin").Get("/UA/CommonPage/CompositionQuantity.aspx?InventoryID=" + main + "&UnitID=" + main + "&Unit2ID=" + box);
                Assert.Contains("id=\"changeType\" data-result=\"ReplaceText\">00<", page);
                Assert.Contains("id=\"lblTip\">FloatQuantityTip<", page);
                Assert.Equal(new[] { "个", "盒" }, Regex.Matches(page, "<td data-column=\"Unit_Name\">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value));
            });
        }

        [Fact]
        public void VoucherTypesThatCanBeAuditedAreListedAndSetByTheIdThePageGives()
        {
            string grid = Regex.Match(new WebSession().SignIn("admin").Get("/UA/VoucherTypeSetting/VoucherAuding.aspx"),
                "<table id=\"gridAudit\">.*?</table>", RegexOptions.Singleline).Value;
            Assert.Contains("<td data-column=\"supMenuName\">销售管理</td><td data-column=\"Name\">销售订单</td>", grid);
            // The type's id cell is posted but hidden from view.
            Assert.Contains("<td data-column=\"id_txt\" style=\"display:none;\">MP05</td>", grid);

            // The page gives a type's ID alone (here its code), which is what the setting is kept by.
            var service = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>();
            try
            {
                service.UpdateIsNeedAudit(new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = "MP05", IsNeedAudit = true });
                Assert.True(service.IsNeedAudit("MP05"));
            }
            finally
            {
                // Finally puts MP05 back to no audit, and the check after confirms it.
                service.UpdateIsNeedAudit(new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = "MP05", IsNeedAudit = false });
            }
            Assert.False(service.IsNeedAudit("MP05"));
        }
    }
}
