using System;
using Xunit;

namespace Tests
{
    /// <summary>008's message send-time setting (SM/MessageCenter) and export filter (SM/DTS) pages, through the page handler
    /// and AjaxPro, signed in through the sign-in stand-in.</summary>
    public class PagesMessageTests
    {
        [Fact]
        public void SendTimeSettingKeepsTheChosenCycleInTheSessionAndRefusesANonNumericInterval()
        {
            var session = new WebSession().SignIn("admin");
            // A new rule of a search message defaults to 08:00; object 1565 defaults to monthly sending.
            string page = session.Get("/SM/MessageCenter/SendTime/SendTimeSetting.aspx?MessageRule=SearchMessageSetting&MessageObject=1565");
            Assert.Matches("value=\"08:00\"[^>]*id=\"rtpSendTime\"", page);
            Assert.Matches("id=\"rdoByMonth\"[^>]*checked=\"checked\"", page);

            var ok = session.Ajax("SendTimeSetting", "btnOK_Click", new { dddBeginDate = "2026-03-01", dddEndDate = "2026-12-31", txtByDay = "3", rtpSendTime = "8:05" })["value"];
            Assert.Null((string)ok["Code"]);
            // The page reads back the rule that OK left in the session: the dates and the send time zero-padded.
            page = session.Get("/SM/MessageCenter/SendTime/SendTimeSetting.aspx");
            Assert.Contains("value=\"2026-03-01\"", page);
            Assert.Contains("value=\"2026-12-31\"", page);
            Assert.Contains("value=\"08:05\"", page);

            var refused = session.Ajax("SendTimeSetting", "btnOK_Click", new { txtByDay = "x", rtpSendTime = "08:00" })["value"];
            Assert.Equal("999", (string)refused["Code"]);
        }

        [Fact]
        public void ExportFilterAnswersTheConditionOfTheSavedPlanOnlyForASignedInUser()
        {
            string voucher = "V" + Guid.NewGuid().ToString("N");
            var session = new WebSession().SignIn("admin");
            string page = session.Get("/SM/DTS/Filter.aspx?VoucherName=" + voucher);
            Assert.Contains("id=\"ButtOK\"", page);
            Assert.Contains("id=\"btFilterSet\"", page);

            // OK saves the plan as the user's current one and hands its condition (none chosen: 1=1) to the opener.
            // The call's query string (after the namespace; the ".ashx" that follows is a key of its own) reaches the page.
            var ok = session.Ajax("Lanmeria.EAP.RWS.UIP.SM.DTS.Filter.ashx?VoucherName=" + voucher + "&", "ButtOK_Click", null);
            Assert.Equal("0", (string)ok["value"]["Code"]);
            Assert.StartsWith("returnValue=\"1=1\";", (string)ok["value"]["Data"]);

            Assert.Equal("999", (string)Web.Ajax("Lanmeria.EAP.RWS.UIP.SM.DTS.Filter", "ButtOK_Click", null)["value"]["Code"]);
        }
    }
}
