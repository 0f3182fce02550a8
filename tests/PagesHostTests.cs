using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The page host and the shared stand-ins that the pages of every module stand on.</summary>
    // Its coding rule test saves voucher coding rules, as PagesSMTests' does: a save holds the function SYS0701,
    // and another session's save at that moment is refused (MutexException), so the two classes run apart.
    [Collection("Voucher coding rule saves")]
    public class PagesHostTests
    {
        [Fact]
        public void FilterSetBindsAShippedSearchsDefaultPlanAndTakesThePostedGrid()
        {
            var session = new WebSession().SignIn("fs-" + Guid.NewGuid().ToString("N"));
            // The shipped search ReplenishmentRuleBatchUpdateCondition: its default plan (PlanID 2) shows its three items.
            string page = "/CommonPage/SearchFilter/RefFilterSet.aspx?planId=2";
            string html = session.Get(page);
            Assert.Contains("SearchName = 'ReplenishmentRuleBatchUpdateCondition'", html);
            Assert.Contains("<td data-column=\"FieldTitle\">idinventoryclass</td>", html);
            string grid = Regex.Match(html, "GridDom = document.getElementById\\('([^']+)'\\)").Groups[1].Value;

            string rows = "{\"Rows\":[{\"ItemID\":\"3\",\"FieldTitle\":\"idinventoryclass\",\"Visible\":true,\"OrderNum\":1},"
                + "{\"ItemID\":\"1\",\"FieldTitle\":\"Code\",\"Visible\":false,\"OrderNum\":\"ORDER\"}]}";
            var saved = session.AjaxFrom(page, "SearchFilter_FilterSet.ashx?planId=2&", "btnSaveData_Click",
                Newtonsoft.Json.Linq.JObject.Parse("{\"" + grid + "\":" + rows.Replace("\"ORDER\"", "2") + "}"));
            Assert.Contains("ret.FilterSetId='", saved.ToString());
            // The choice is read from the rows posted, not from the plan: a position that is no number is refused.
            var refused = session.AjaxFrom(page, "SearchFilter_FilterSet.ashx?planId=2&", "btnSaveData_Click",
                Newtonsoft.Json.Linq.JObject.Parse("{\"" + grid + "\":" + rows + "}"));
            Assert.Equal("System.FormatException", (string)refused["error"]["Type"]);
        }

        [Fact]
        public void WorkPlanListSettingSavesThePostedGridsRowsInTheirOrder()
        {
            var session = new WebSession().SignIn("admin");
            string solution = "WPS" + Guid.NewGuid().ToString("N");
            string rows = "{\"sgBasalArch\":{\"Columns\":[\"Visible\",\"Name\",\"Code\",\"OrderIndex\",\"MustSelect\",\"RequestUrl\"],\"Rows\":["
                + "{\"Visible\":true,\"Name\":\"Warehouse\",\"Code\":\"W1\",\"OrderIndex\":\"7\",\"MustSelect\":\"0\",\"RequestUrl\":\"/a\"},"
                + "{\"Visible\":false,\"Name\":\"Inventory\",\"Code\":\"I1\",\"OrderIndex\":\"3\",\"MustSelect\":\"0\",\"RequestUrl\":\"/b\"}]}}";
            // The page reads its solution's name from the call's query.
            session.Ajax("Lanmeria.EAP.RWS.UIP.Portal.WorkPlanForm.ListSetting.ashx?WorkPlanformSolutionName=" + solution, "btnOK_Click",
                Newtonsoft.Json.Linq.JObject.Parse(rows));
            string html = session.Get("/Portal/WorkPlanForm/ListSetting.aspx?WorkPlanformSolutionName=" + solution + ".ashx");
            Assert.Matches("<td data-column=\"Name\">Warehouse</td><td data-column=\"Code\"[^>]*>W1</td><td data-column=\"OrderIndex\"[^>]*>1</td>", html);
            Assert.Matches("<td data-column=\"Name\">Inventory</td><td data-column=\"Code\"[^>]*>I1</td><td data-column=\"OrderIndex\"[^>]*>2</td>", html);
        }

        [Fact]
        public void RecipientConfigShowsTheGridThatThePageBuildsInItsContainer()
        {
            string html = new WebSession().SignIn("admin").Get("/B2BMall/SubmitOrderMessageRecipientConfig.aspx");
            Assert.Matches("<div id=\"gridContainer1\"><table id=\"grid\">\\s*<tr>\\s*<th data-column=\"UserId\"", html);
        }

        [Fact]
        public void ColumnSetRunsEachColumnSetControlOfItsMultiPage()
        {
            var session = new WebSession().SignIn("cs-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/CommonPage/ColumnSet.aspx?ColumnSetKey=SaleOrder_Grid,SaleOrder_Detail&BussCode=SA01");
            // Each page view's control loads: it puts its grid in its cell.
            Assert.Matches("<div id='ColumnSetCtrl0'>.*<td id=\"td1\"[^>]*><table id=\"sgLanMuSet1\">", html);
            Assert.Matches("<div id='ColumnSetCtrl1'>.*<td id=\"td1\"[^>]*><table id=\"sgLanMuSet2\">", html);
        }
        [Fact]
        public void RestartCostingTitlesItsColumnsFromPart003sResources()
        {
            string html = new WebSession().SignIn("admin").Get("/ST/StockTools/RestartCostingVoucher.aspx");
            // Resources.ST (003's ST.resx) answers its keys; a class that no part holds answers the key.
            Assert.Contains("<th data-column=\"warehouseCode\">单据</th>", html);
            Assert.Contains("id=\"Resources:Common,CommonOK\" data-result=\"ReplaceText\">CommonOK<",
                new WebSession().SignIn("admin").Get("/CommonPage/ColumnSet.aspx?ColumnSetKey=SaleOrder_Grid&BussCode=SA01"));
        }

        [Fact]
        public void ALockEndsWhenItsPageClosesOrItsUserSignsInAgain()
        {
            var alice = new WebSession().SignIn("mx-a" + Guid.NewGuid().ToString("N"));
            string bobName = "mx-b" + Guid.NewGuid().ToString("N");
            var bob = new WebSession().SignIn(bobName);
            // The voucher designer's lock (SYS0704), as UserDefineItems takes it.
            const string page = "CommonPage_CardDesigner_UserDefineItems";
            Assert.Equal("", (string)alice.Ajax(page, "RegisterFunction", new { type = 0 })["value"]);
            Assert.Equal("SYS0704", (string)bob.Ajax(page, "RegisterFunction", new { type = 0 })["value"]);
            // Alice's dialog closes: the functions of its menu that her session holds are released.
            Assert.True((bool)alice.Ajax("SYSImportData", "ClearMutexAsClose", new { mnuCode = "SYS0704", requestUrl = "/erp/SM/UserDefineItem/UserDefineItems.aspx" })["value"]);
            Assert.Equal("", (string)bob.Ajax(page, "RegisterFunction", new { type = 0 })["value"]);
            Assert.Equal("SYS0704", (string)alice.Ajax(page, "RegisterFunction", new { type = 0 })["value"]);
            // Bob signs in again: the lock of his earlier sign-in ends with it.
            bob.SignIn(bobName);
            Assert.Equal("", (string)alice.Ajax(page, "RegisterFunction", new { type = 0 })["value"]);
            alice.Ajax(page, "LogoutFunction", new { type = 0 });
        }

        [Fact]
        public void CodingRulesAreSavedFromTwoSessionsInTurn()
        {
            long id = Web.NewKey();
            string module = "M" + id;
            // Three voucher types of a module of their own, none shown in the coding tree until its rule is saved.
            Web.Sql("insert into SM_VoucherType(id, code, name, moduleName, isCodingVisible) values (@id, 'T' || @id, 'Order', 'M' || @id, 0),"
                + " (@id + 1, 'U' || @id, 'Order', 'M' || @id, 0), (@id + 2, 'V' || @id, 'Order', 'M' || @id, 0)", id);
            try
            {
                var first = new WebSession().SignIn("cr-a" + module);
                var second = new WebSession().SignIn("cr-b" + module);
                int n = 0;
                foreach (var saving in new[] { first, second, first })
                {
                    var rule = new { ID = id + n++, isCodingVisible = 1, displayOrder = 1 };
                    Assert.Equal("true", (string)saving.Ajax("CodingSetting", "Save", new { url = "/SM/CodingSetting/CodingSetting.aspx?type=voucher&r=1", dto = rule })["value"]);
                }
                var types = second.Ajax("Lanmeria.EAP.RWS.UIP.SM.CodingSetting.Main", "LoadTreeNodes", new { value = module, codingType = "voucher" })["value"];
                Assert.Equal(3, types.Count());
            }
            finally
            {
                Web.Sql("delete from SM_VoucherType where id between @id and @id + 2", id);
            }
        }

        [Fact]
        public void AUserDefinedItemsSaveAnswersOnlyTheSessionThatSaved()
        {
            var saver = new WebSession().SignIn("ud-" + Guid.NewGuid().ToString("N"));
            var other = new WebSession().SignIn("ud-" + Guid.NewGuid().ToString("N"));
            const string page = "CommonPage_CardDesigner_UserDefineItems";
            string voucher = "NoLayout" + Guid.NewGuid().ToString("N");
            saver.Ajax(page, "SaveUserDefineIteData", new { voucherName = voucher, dtoName = "X", tabName = "t", udtType = "TabInfo", canEditPub = 1, tableIndex = "0", dtAjax = new { } });
            string result = "";
            for (int i = 0; i < 50 && result == ""; i++)
            {
                // The save's result waits in its own session's cache: another session finds none.
                Assert.Equal("", (string)other.Ajax(page, "GetResult", null)["value"]);
                result = (string)saver.Ajax(page, "GetResult", null)["value"];
                System.Threading.Thread.Sleep(100);
            }
            Assert.NotEqual("", result);
        }

        [Fact]
        public void MenusThatThePagesNameGiveTheirLinksTheirNamesAndPages()
        {
            var admin = new WebSession().SignIn("admin");
            // The sale price menu's page, opened on its purchase tab under the purchase title.
            Assert.Contains("relativeURL=\"SA/Common/SAPriceQuery.aspx?menuCode=AA4005&amp;tabPage=purchase\" tabTitle=\"AA4010_025\"",
                admin.Get("/BaseInfo/PriceSettings/PUPriceSettings.aspx"));
            Assert.Contains("href=\"../../SA/Common/SAPriceQuery.aspx?menuCode=AA1111\"", admin.Get("/BaseInfo/PriceSettings/OutSourcedPriceSettings.aspx"));
            // The promotion guide names its menu; the print limit names its voucher's menu.
            Assert.Contains("menuCode=\"PR0509\" menuName=\"PR0509\"", admin.Get("/DR/Promotion/PromotionGuide/PRPromotionGuide.aspx"));
            Assert.Contains("id=\"tips\"", admin.Get("/BAPView/PrintPswCheck.aspx?code=SA01&count=3"));
        }

        [Fact]
        public void MrpPagesOpenWithoutThePlatformsControllers()
        {
            var session = new WebSession().SignIn("admin");
            Assert.Contains("id=\"lblGenerate\"", session.Get("/MP/MrpPra/Wizard/MRP/MrpProgressBarForGenerate.aspx?Action=MrpProgressBarForGenerateController"));
            Assert.Contains("id=\"voucherContainer\"", session.Get("/MP/Common/AvailableOptionPage/MRPAvailableOptionSolution.aspx?Action=MRPAvailableOptionSolutionController"));
        }
        [Fact]
        public void OpeningSyncStepRunsItsOwnController()
        {
            // The step's controller (the page's own code) runs as its base declares: Init, its scripts, StepLoad. With no
            // module's opening balances to sync (no ledger enabled), StepLoad hides each module's box.
            string html = new WebSession().SignIn("admin").Get("/FI/FC/PeriodBeginSync/OpeningSyncStep1.aspx");
            Assert.Contains("src=\"/erp/FI/FC/PeriodBeginSync/JS/OpeningSyncStep1.js\"", html);
            Assert.DoesNotContain("id=\"chkCashBank\"", html);
            Assert.DoesNotContain("id=\"chkAM\"", html);
        }
    }
}
