using System;
using Xunit;

namespace Tests
{
    /// <summary>008's message rule card (SM/MessageCenter/MessageEditView) and message template card
    /// (SM/MessageCenter/SMSTemplate), through the page handler and AjaxPro, signed in through the sign-in stand-in.</summary>
    public class PagesMessageViewTests
    {
        [Fact]
        public void MessageEditViewOpensOnItsMenuCodeAndItsOKAnswersTheScriptsOfTheSave()
        {
            var session = new WebSession().SignIn("admin");
            string page = session.Get("/SM/MessageCenter/MessageEditView.aspx?MenuCode=SM0101");
            Assert.Contains("id=\"txtMessageCode\"", page);
            Assert.Contains("id=\"rcbMessageType\"", page);
            Assert.Contains("id=\"Resources:SM,MC_MessageCodeNotNull\" data-result=\"ReplaceText\"", page);

            // The message-view engine isn't rebuilt: its save registers no script, so the card answers none and no failure.
            var ok = session.Ajax("MessageEditView.ashx?MenuCode=SM0101&", "btnOK_Click", null)["value"];
            Assert.Null((string)ok["Code"]);
            Assert.Empty(ok["Data"]);
        }

        [Fact]
        public void SMSTemplateKeepsTheTypedTemplateInTheSessionAndRefusesUnmatchedBraces()
        {
            var session = new WebSession().SignIn("admin");
            string query = "fromSource=sms&messageRule=ManualSendRule&MessageObject=" + Guid.NewGuid().ToString("N");
            string page = session.Get("/SM/MessageCenter/SMSTemplate/SMSTemplate.aspx?" + query);
            Assert.Matches("<title>\\s*短信格式", page);
            Assert.DoesNotContain("alert(", page);

            // OK keeps the typed template as the user's SMS template of the session, which the card shows when reopened.
            var ok = session.Ajax("Lanmeria.EAP.RWS.UIP.SM.MessageCenter.SMSTemplate.SMSTemplate.ashx?" + query + "&", "btnOK_Click",
                new { txtVoucher = "单号[编码]，数量{[数量(表体)]}" })["value"];
            Assert.Null((string)ok["Code"]);
            Assert.Contains("PageAlert('SM_MessageCenter_SettingSuccess');", ok["Data"].ToString());
            Assert.Contains("单号[编码]，数量{[数量(表体)]}</textarea>", session.Get("/SM/MessageCenter/SMSTemplate/SMSTemplate.aspx?" + query));

            // A total may stand only outside braces, a detail field only inside them; the braces must pair.
            Func<string, string, string> check = (str, item) => (string)Web.Ajax("SMSTemplate", "GetCheckDetailFormalStr",
                new { str, messageRule = "ManualSendRule", messageObject = "m", objList = new[] { new { ItemKey = item, ItemValue = "x" } } })["value"];
            Assert.Equal("", check("a{[数量(表体)]}", "[数量(表体)]"));
            Assert.Equal("SM_MessageCenter_SMSTemplateSumItemInBraceError", check("{[总金额(表体)]}", "[总金额(表体)]"));
            Assert.Equal("SM_MessageCenter_SMSTemplateVouItemNotInBraceError", check("[数量(表体)]", "[数量(表体)]"));
            // Every use is checked: a third one outside the braces too.
            Assert.Equal("SM_MessageCenter_SMSTemplateVouItemNotInBraceError", check("{[数量(表体)]}{[数量(表体)]}[数量(表体)]", "[数量(表体)]"));
            Assert.Equal("SM_MessageCenter_SMSTemplateBraceCountError", check("{[数量(表体)]", "[数量(表体)]"));
        }
    }
}
