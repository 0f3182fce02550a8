using Xunit;

namespace Tests
{
    /// <summary>Pages that run through the user's column sets and the dialog page base, signed in.</summary>
    [Collection("Current stock rebuilds")]
    public class PagesColumnSetTests
    {
        [Fact]
        public void OrderTrackingAndRestartCurrentStockPagesOpen()
        {
            var session = new WebSession().SignIn("colset");
            string tracking = session.Get("/SA/Common/OrderTracking.aspx");
            Assert.Contains("id=\"GridDoc1\"", tracking);
            Assert.DoesNotContain("alert(", tracking);
            Assert.Contains("id=\"results\"", session.Get("/ST/StockTools/RestartCurrentStock.aspx"));
            // The rebuild tells the page, its listener, when it ends: the page's polling then finds it done.
            const string page = "Lanmeria.EAP.RWS.UIP.ST.StockTools.RestartCurrentStock";
            session.Ajax(page, "ExecRestartCurrentStock", new { });
            Assert.Equal("true", (string)session.Ajax(page, "CheckIsFinished", new { })["value"]);
        }
    }
}
