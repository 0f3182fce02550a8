using System;
using Xunit;

namespace Tests
{
    /// <summary>008's system management pages that were left out until session 5 (the message search page, the set-up
    /// wizard's options page), through the page handler and AjaxPro.</summary>
    public class PagesSMLeftTests
    {
        [Fact]
        public void J89MessageSearchPageAsksForAPlanWhereTheRuleHasNoneAndConfirmsTheChoice()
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
        public void J96OptionsPageCodesANewAccountSetByTradeKindAndMovesTheWizardOn()
        {
            var session = new WebSession().SignIn("hsm-options");
            // The options stored say "not yet", but both switches are open, so a new account set is coded by trade kind.
            string page = session.Get("/SM/SetupAccount/FunctionEnabledOptions.aspx");
            Assert.Contains("<input id=\"cbIsSetAccountCodingByTradeKind\" type=\"checkbox\" name=\"cbIsSetAccountCodingByTradeKind\" checked=\"checked\" />", page);
            var next = session.Ajax("FunctionEnabledOptions", "ButtonNext_Click", null)["value"];
            Assert.Equal("0", (string)next["Code"]);
            Assert.Contains("parent.Next();", next["Data"].ToString());
        }
    }
}
