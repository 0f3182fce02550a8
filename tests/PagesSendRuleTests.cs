using System;
using Xunit;

namespace Tests
{
    /// <summary>008's pages that send a voucher's or a report's message by hand (SM/MessageCenter), through the page handler
    /// and AjaxPro, signed in through the sign-in stand-in.</summary>
    public class PagesSendRuleTests
    {
        [Fact]
        public void VoucherManualSendSavesTheRuleOfTheGridsReceiversAndRefusesAMailWithoutAnAddress()
        {
            var session = new WebSession().SignIn("admin");
            string query = "VoucherManualSendRule.ashx?menuCode=SA01&id=V" + Guid.NewGuid().ToString("N") + "&voucherCode=SO-1&";
            // The kinds of message to send: the plain notice is chosen; the grid of other receivers is built.
            string page = session.Get("/SM/MessageCenter/VoucherManualSendRule.aspx?menuCode=SA01");
            Assert.Matches("value=\"927\" checked=\"checked\"", page);
            Assert.Contains("id=\"divOtherReceiver_Grid\"", page);

            var sent = session.Ajax(query, "btnOK_Click", new { chkMail = "true", divOtherReceiver_Grid = "[{\"Email\":\"li@example.com\",\"PersonName\":\"Li\"}]" })["value"]["Data"];
            Assert.Matches("^[0-9a-f-]{36}$", (string)sent["RuleID"]);
            Assert.Equal("PageAlert('SM_MessageCenter_SendSuccess');", (string)sent["Scripts"][0]);

            // By mail, a receiver with only a phone is no receiver: nothing is saved.
            var refused = session.Ajax(query, "btnOK_Click", new { chkMail = "true", divOtherReceiver_Grid = "[{\"Phone\":\"13800000000\"}]" })["value"]["Data"];
            Assert.Equal("", (string)refused["RuleID"]);
            Assert.Equal("PageAlertNoClose('SM_MessageCenter_EmailAllNull');", (string)refused["Scripts"][0]);
        }

        [Fact]
        public void ReportManualSendKeepsOneExcelAttachmentAndDropsTheOthers()
        {
            var session = new WebSession().SignIn("admin");
            Assert.Contains("id=\"txtSendTitle\"", session.Get("/SM/MessageCenter/ReportManualSendRule.aspx?menuCode=RPT01&rptName=Sales"));
            string associate = "ReportManualSendMsg_" + Guid.NewGuid().ToString("N");
            string upload = "/CommonPage/VoucherExt/Attachments.aspx?TemplateName=Report&AccessState=edit&m=u&AssociateID=" + associate;
            session.UploadToPage(upload, "file", "notes.txt", "hello");
            session.UploadToPage(upload, "file", "sales.xls", "x");
            Assert.Equal(2, (int)session.Ajax("ReportManualSendRule", "GetAttachmentsNum", new { AssociateID = associate })["value"]);

            // A report's mail carries one Excel file: the page names and deletes the rest.
            Assert.Equal("notes.txt", (string)session.Ajax("ReportManualSendRule", "ValidateAttachments", new { AssociateID = associate })["value"]);
            Assert.Equal(1, (int)session.Ajax("ReportManualSendRule", "GetAttachmentsNum", new { AssociateID = associate })["value"]);

            // A rule that is saved with its send needs the mail settings, which none has saved.
            var refused = session.Ajax("ReportManualSendRule.ashx?menuCode=RPT01&rptName=Sales&", "btnOK_Click", new { dtoState = "true", txtSendTitle = "Sales" })["value"]["Data"];
            Assert.Equal("PageAlertNoClose('SM_MC_EmailNoConnectionConfig');", (string)refused[0]);
        }
    }
}
