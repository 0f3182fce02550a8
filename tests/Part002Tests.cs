using System;
using System.IO;
using System.Net;
using System.Text;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.SearchControl;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 002: the search controls. The report option control renders in-process as the page host renders its controls. The
    /// filter set runs on its page (/CommonPage/SearchFilter/RefFilterSet.aspx), behind sign-in, which is not rebuilt:
    /// over HTTP the control refuses as its code refuses a request with no signed-in user.
    /// </summary>
    public class Part002Tests
    {
        private const string NotSignedIn = "没有登录，无法得到当前用户信息！";

        private static string Render(System.Web.UI.Control control)
        {
            var text = new StringWriter();
            control.RenderControl(new System.Web.UI.HtmlTextWriter(text));
            return text.ToString();
        }

        [Fact]
        public void GroupingEnumsAreWrittenByNameForTheirTwoTypesOnly()
        {
            var converter = new MyEnumConverter();
            var sb = new StringBuilder();

            converter.Serialize(DayOfWeek.Monday, sb);

            Assert.Equal("\"Monday\"", sb.ToString());
            Assert.Equal(new[] { typeof(GroupedFieldType), typeof(DateFieldGroupStyle) }, converter.SerializableTypes);
        }

        [Fact]
        public void ReportOptionControlRendersItsDisplayStyleAsAStyledDivThenItsScript()
        {
            var control = new ReportOptionControl { ID = "opt", DisplayStyleReadOnly = true };
            control.DisplayStyle = 1;

            string html = Render(control);

            Assert.StartsWith("<div id=\"opt\" style=\"font-family:宋体;font-size:12px;padding:4px;\">", html);
            Assert.Contains("value=\"平级显示\" checked=\"checked\"", html);
            Assert.Contains("id=\"opt_displayStyleValue\" name=\"opt$displayStyleValue\" value=\"1\"", html);
            // The script follows the markup, and tells the client the style and that it can't be changed.
            Assert.Contains("</div><script type=\"text/javascript\">window['opt'] = new ReportOptionControl('opt');", html);
            Assert.Contains("window['opt'].DisplayStyle = 1;window['opt'].DisplayStyleReadOnly = true;", html);
        }

        [Fact]
        public void DisplayStyleIsHierarchicalUntilSetAndKeepsAValueThatSelectsNoRadio()
        {
            var control = new ReportOptionControl { ID = "opt" };
            Assert.Equal(0, control.DisplayStyle);

            control.DisplayStyle = 2;

            Assert.Equal(2, control.DisplayStyle);
            Assert.DoesNotContain("checked", Render(control));
        }

        [Fact]
        public void FilterSetPageRefusesWithNoSignedInUser()
        {
            HttpStatusCode status;
            string body = Web.Get("/CommonPage/SearchFilter/RefFilterSet.aspx?planId=P-" + Guid.NewGuid(), out status);

            Assert.Equal(HttpStatusCode.InternalServerError, status);
            Assert.Contains(NotSignedIn, body);
        }

        [Fact]
        public void FilterSetPageOfASignedInUserLooksThePlanUpAndRefusesAnUnknownOne()
        {
            var error = Assert.Throws<InvalidOperationException>(() =>
                new WebSession().SignIn("alice").Get("/CommonPage/SearchFilter/RefFilterSet.aspx?planId=no-such-plan"));
            Assert.Contains("Cache has no item key:no-such-plan", error.Message);
        }
    }
}
