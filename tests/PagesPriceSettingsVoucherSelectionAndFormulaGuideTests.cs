using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008's price settings, voucher selection and formula guide pages (OutSourcedPriceSettings, PUPriceSettings, SelectVoucher, FormulaGuide with its TFGuide):
    /// each opens through the page handler, and an [AjaxMethod] of it runs through AjaxPro.
    /// </summary>
    public class PagesPriceSettingsVoucherSelectionAndFormulaGuideTests
    {
        [Fact]
        public void OutsourcedPriceSettingsHidesTheLinksTheUserHoldsNoRightForAndItsPreCheckRefuses()
        {
            // The page's Context property hides its namespace alias: TPContext is named in full.
            var session = new WebSession().SignIn("os-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/BaseInfo/PriceSettings/OutSourcedPriceSettings.aspx");
            Assert.Contains("id=\"IsdisplayProcess\" data-result=\"ReplaceText\">none<", html);
            Assert.DoesNotContain("id=\"hl_AA4001_6\"", html);
            var args = new { requestUrl = "BaseInfo/PriceStrategy/PriceStrategy.aspx", menuCode = "AA4001" };
            Assert.Equal("NoFunctionAuth", (string)session.Ajax("UA_PriceSettings_OutSourcedPriceSettings", "PagePreCheck", args)["value"]);
            Assert.Equal("SessionError", (string)Web.Ajax("UA_PriceSettings_OutSourcedPriceSettings", "PagePreCheck", args)["value"]);
        }

        [Fact]
        public void ThePriceSettingsPagesKeepTheSessionsSkinOnAPostback()
        {
            var session = new WebSession();
            session.Get("/signin.ashx?skin=Blue&user=skin-" + Guid.NewGuid().ToString("N"));
            foreach (string page in new[] { "/BaseInfo/PriceSettings/OutSourcedPriceSettings.aspx", "/BaseInfo/PriceSettings/PUPriceSettings.aspx" })
            {
                string html = session.Get(page);
                var form = new Dictionary<string, string> { { "__VIEWSTATE", Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value } };
                string posted = session.Post(page, form);
                Assert.Contains("id=\"currSkin\" data-result=\"ReplaceText\">Blue<", posted);
                Assert.Contains("id=\"transitionColorCss.href\" data-result=\"ReplaceText\">Blue/css/style.css<", posted);
            }
        }

        [Fact]
        public void SourceVoucherSelectionOpensWithItsGrids()
        {
            string html = Web.Get("/DR/Distributor/RRA/SelectVoucher.aspx");
            Assert.Contains("id=\"bodyList\"", html);
            Assert.Contains("id=\"grid2\"", html);
            Assert.Contains("id=\"ReturnRRAResult\"", html);
        }

        [Fact]
        public void FormulaGuideOpensOnTheCellsOfItsQueryAndItsTreeLoadsFromTheCatalogue()
        {
            var session = new WebSession().SignIn("fg-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/TUFO/FormReport/FormulaGuide.aspx?cols=5&rows=7");
            Assert.Contains("id=\"cols\" data-result=\"ReplaceText\">5<", html);
            Assert.Contains("id=\"formulaTextId\" data-result=\"ReplaceText\">Guider_formulaBox<", html);
            // The guide's list is hidden once, though its preload runs from the page and from its own init.
            Assert.Contains("style=\"height:87px;width:400px;display:none;\"", html);
            // An unknown subsystem falls back to the form reports'; the catalogue holds no formula types.
            Assert.Empty(session.Ajax("TFGuide", "LoadTreeNodes", new { value = "root", data = "", subSys = "GL" })["value"]);
        }
    }
}
