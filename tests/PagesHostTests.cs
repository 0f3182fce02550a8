using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The page host and the shared stand-ins that the pages of every module stand on (issue 18).</summary>
    public class PagesHostTests
    {
        [Fact]
        public void J39FilterSetBindsAShippedSearchsDefaultPlanAndTakesThePostedGrid()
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
        public void J73WorkPlanListSettingSavesThePostedGridsRowsInTheirOrder()
        {
            var session = new WebSession().SignIn("admin");
            string solution = "J73" + Guid.NewGuid().ToString("N");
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
        public void J37ColumnSetRunsEachColumnSetControlOfItsMultiPage()
        {
            var session = new WebSession().SignIn("cs-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/CommonPage/ColumnSet.aspx?ColumnSetKey=SaleOrder_Grid,SaleOrder_Detail&BussCode=SA01");
            // Each page view's control loads: it puts its grid in its cell.
            Assert.Matches("<div id='ColumnSetCtrl0'>.*<td id=\"td1\"[^>]*><table id=\"sgLanMuSet1\">", html);
            Assert.Matches("<div id='ColumnSetCtrl1'>.*<td id=\"td1\"[^>]*><table id=\"sgLanMuSet2\">", html);
        }
    }
}
