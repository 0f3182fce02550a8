using System;
using System.Net;
using Xunit;

namespace Tests
{
    /// <summary>The start: a page through the page handler, an [AjaxMethod] through AjaxPro, the URL rewriting.</summary>
    public class SkeletonTests
    {
        [Fact]
        public void PageOpensWithItsControlsAndResults()
        {
            // The page handler serves the page with its text box, the "Blank" option preselected
            // and the resource span marked with data-result.
            string html = Web.Get("/SM/Privilege/ManageUser.aspx");
            Assert.Contains("id=\"tbUserNum\"", html);
            Assert.Contains("<option value=\"Blank\" selected=\"selected\">", html);
            Assert.Contains("<span id=\"Resources.Privilege.Text_Tips\" data-result=\"ReplaceText\">", html);
        }

        [Fact]
        public void PathWithNoPageClassAnswers404()
        {
            HttpStatusCode status;
            // Only the status is checked; the body is left unread.
            Web.Get("/SM/Privilege/NoSuchPage.aspx", out status);
            Assert.Equal(HttpStatusCode.NotFound, status);
        }

        [Fact]
        public void AjaxMethodRunsOnItsInput()
        {
            // A Guid suffix makes the account name new on every run, so CheckOnly is expected to
            // answer true.
            var answer = Web.Ajax("ManageUser", "CheckOnly", new { UserAccountName = "nobody-" + Guid.NewGuid() });
            Assert.True((bool)answer["value"]);
            Assert.Equal("sessionnull", (string)Web.Ajax("ManageUser", "CheckSessionTimeout", null)["value"]);
            // The same method answers "sessionnotnull" once the session is signed in.
            Assert.Equal("sessionnotnull", (string)new WebSession().SignIn("alice").Ajax("ManageUser", "CheckSessionTimeout", null)["value"]);
        }

        [Fact]
        public void RewritesAsItsCodeSaysWhenUseRwsIsOne()
        {
            // Web.config sets the option UseRWS to 1: the named pages go to the RWS API, the others stay pages.
            HttpStatusCode status;
            // A 404 whose body names the RWS controller path shows that the request was rewritten
            // rather than served as a page.
            string body = Web.Get("/SA/SaleInvoice/DownLoadSaleInvoiceXMLStream.aspx?x=1", out status);
            Assert.Equal(HttpStatusCode.NotFound, status);
            Assert.Contains("No controller action at /erp/tplusapi/RwsApi/DownLoadSaleInvoiceXMLStream", body);
            Assert.Contains("id=\"tbUserNum\"", Web.Get("/SM/Privilege/ManageUser.aspx"));
        }
    }
}
