using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>008's system management pages: the message search page, the set-up
    /// wizard's options page and business process step, and the voucher coding tree, through the page handler and
    /// AjaxPro.</summary>
    public class PagesSMWizardSearchAndCodingTreeTests
    {
        [Fact]
        public void MessageSearchPageAsksForAPlanWhereTheRuleHasNoneAndConfirmsTheChoice()
        {
            var session = new WebSession().SignIn("hsm-msgsearch");
            string query = "?messageRule=SearchMessageSetting&MessageObject=obj-" + Guid.NewGuid().ToString("N") + "&menuCode=SM0101";
            // No search plan is tied to the rule's object: the page asks for one to be set up first.
            string page = session.Get("/SM/MessageCenter/SearchPage/MessageSearchPage.aspx" + query);
            Assert.Contains("id=\"btnOK\"", page);
            Assert.Contains("PageAlert('SM_MessageCenter_SearchPlanSetting')", page);
            // OK confirms the page's plan (the call's query string reaches the page, as its own).
            var ok = session.Ajax("MessageSearchPage.ashx" + query + "&", "btnOK_Click", null)["value"];
            Assert.Null((string)ok["Code"]);
            Assert.Contains("PageAlert('SM_MessageCenter_SettingSuccess')", ok["Data"].ToString());
        }

        [Fact]
        public void OptionsPageCodesANewAccountSetByTradeKindAndMovesTheWizardOn()
        {
            var session = new WebSession().SignIn("hsm-options");
            // The options stored say "not yet", but both switches are open, so a new account set is coded by trade kind.
            string page = session.Get("/SM/SetupAccount/FunctionEnabledOptions.aspx");
            Assert.Contains("<input id=\"cbIsSetAccountCodingByTradeKind\" type=\"checkbox\" name=\"cbIsSetAccountCodingByTradeKind\" checked=\"checked\" />", page);
            // The month-end valuation's day list (values 0 to 30) starts on its last day, 31.
            Assert.Contains("<option selected=\"selected\" value=\"30\">31</option>", page);
            var next = session.Ajax("FunctionEnabledOptions", "ButtonNext_Click", null)["value"];
            Assert.Equal("0", (string)next["Code"]);
            Assert.Contains("parent.Next();", next["Data"].ToString());
        }

        [Fact]
        public void OptionsPageListsTheDaysOfAMonthEndValuationAndNoPeriodWhereNothingIsValued()
        {
            var session = new WebSession().SignIn("hsm-valuation");
            var days = session.Ajax("FunctionEnabledOptions", "DropDownListValuationClassForFullMonAvg_SelectedIndexChanged", new { selectedValue = "2" })["value"];
            Assert.True((bool)days["enabled"]);
            Assert.Equal(31, days["collection"].Count());
            Assert.Equal("30", (string)days["collection"]["31"]);
            var none = session.Ajax("FunctionEnabledOptions", "DropDownListValuationClass_SelectedIndexChanged", new { selectedValue = "0" })["value"];
            Assert.False((bool)none["enabled"]);
            Assert.Empty(none["collection"]);
        }

        [Fact]
        public void BusinessProcessSavesTheChosenFlowsAndThePageShowsThem()
        {
            var session = new WebSession().SignIn("hsm-process");
            // Sales in the logistics-account mode, defaulting to the logistics flow; purchases in the purchase-account mode, one integrated flow.
            Assert.True((bool)session.Ajax("CommonPage_SetupAccount_BusinessProcess", "SavePara", new
            {
                ddlSAAccountval = "2", ddlPUAccountval = "3", radSAWorkflow_Divide = "True", radPUWorkflow_Divide = "False",
                cbSales = "True", cbBuy = "True", rb1241 = "False", rb1251 = "False"
            })["value"]);
            string page = session.Get("/SM/SetupAccount/BusinessProcess.aspx");
            Assert.Matches("id=\"radSAAccountDefaultWorkflow_1\"[^>]*checked=\"checked\"", page);
            Assert.Matches("id=\"radPUWorkflow_Unite\"[^>]*checked=\"checked\"", page);
        }

        [Fact]
        public void VoucherCodingTreeListsTheModulesOfTheSavedRulesAndTheirVisibleTypesInOrder()
        {
            var session = new WebSession().SignIn("hsm-codingtree");
            long id = Web.NewKey();
            string module = "M" + id;
            const string page = "Lanmeria.EAP.RWS.UIP.SM.CodingSetting.Main";
            Web.Sql("insert into SM_VoucherType(id, code, name) values (@id, 'C1', 'Order'), (@id + 1, 'C2', 'Quote'), (@id + 2, 'C3', 'Hidden')", id);
            try
            {
                foreach (var rule in new object[]
                {
                    new { ID = id, moduleName = module, isCodingVisible = 1, displayOrder = 2 },
                    new { ID = id + 1, moduleName = module, isCodingVisible = 1, displayOrder = 1 },
                    new { ID = id + 2, moduleName = module, isCodingVisible = 0, displayOrder = 3 }
                })
                {
                    // Saved from the archives' coding page (its own lock, SYS0802, apart from the voucher coding page's).
                    Assert.Equal("true", (string)session.Ajax("CodingSetting", "Save", new { url = "/SM/CodingSetting/CodingSetting.aspx?type=baseInfo&r=1", dto = rule })["value"]);
                }
                var modules = session.Ajax(page, "LoadTreeNodes", new { value = "root", codingType = "voucher" })["value"];
                Assert.Contains(modules, n => (string)n["Value"] == module && !(bool)n["IsLeaf"]);
                var types = session.Ajax(page, "LoadTreeNodes", new { value = module, codingType = "voucher" })["value"];
                Assert.Equal(new[] { "Quote", "Order" }, types.Select(n => (string)n["Text"]).ToArray());
            }
            finally
            {
                Web.Sql("delete from SM_VoucherType where id between @id and @id + 2", id);
            }
        }
    }
}
