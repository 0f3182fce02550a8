using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The card designer's field lists and its copies, column sets kept and shown again, the free items' grid,
    /// the finance voucher wizard's configuration and the opening balance check, through their pages.
    /// </summary>
    public class PagesDesignerStandInTests
    {
        private const string Designer = "CommonPage_CardDesigner_VoucherDesignRight";

        [Fact]
        public void FieldDesignerSavesACopysHeadFieldsThenTheCopyIsRenamedAndDeleted()
        {
            var session = new WebSession().SignIn("admin");
            string title = "fd-" + Guid.NewGuid().ToString("N");
            Assert.True((bool)session.Ajax("CommonPage_CardDesigner_CopyVoucher", "CopyAction", new { selectedValue = "Group", newTitleName = title })["value"]);
            string name = (string)session.Ajax("DragDesign_VoucherDesign", "LoadTreeNodes", new { value = title })["value"][0]["Value"];

            // The designer shows the copy's head tab and a shipped layout's body table, each as a grid of its fields.
            string page = session.Get("/CommonPage/CardDesigner/VoucherDesignRight.aspx?VoucherName=" + name);
            Assert.Contains("<table id=\"TabHead1\"", page);
            Assert.Contains("id=\"btnDel\"", page);
            Assert.Contains("<table id=\"MultiColumnSetColumns\"", session.Get("/CommonPage/CardDesigner/VoucherDesignRight.aspx?VoucherName=MultiColumnSet"));

            var rows = (JArray)session.Ajax(Designer, "GetVoucherMetaData", new { voucherName = name, tabName = "TabHead1", tabType = "TabInfo" })["value"];
            var memo = rows.Single(r => (string)r["Name"] == "Memo");
            memo["Title"] = "说明";
            memo["Visible"] = false;
            Assert.Equal("1", (string)session.Ajax(Designer, "SaveVoucherMetaData", new { voucherName = name, tabName = "TabHead1", tabType = "TabInfo", dtAjax = new { Rows = rows } })["value"]);
            var saved = ((JArray)session.Ajax(Designer, "GetVoucherMetaData", new { voucherName = name, tabName = "TabHead1", tabType = "TabInfo" })["value"]).Single(r => (string)r["Name"] == "Memo");
            Assert.Equal("说明|False", saved["Title"] + "|" + saved["Visible"]);
            // The layout it was copied from keeps its own.
            var original = ((JArray)session.Ajax(Designer, "GetVoucherMetaData", new { voucherName = "Group", tabName = "TabHead1", tabType = "TabInfo" })["value"]).Single(r => (string)r["Name"] == "Memo");
            Assert.Equal("备注|True", original["Title"] + "|" + original["Visible"]);

            // Renamed: the new title is taken, an empty one or a title in use is refused.
            Assert.Equal("1", (string)session.Ajax(Designer, "SaveVoucherTitle", new { voucherName = name, voucherTitle = title + "r" })["value"]);
            Assert.True((bool)session.Ajax("CommonPage_CardDesigner_CopyVoucher", "IsVoucherTitleExist", new { voucherTitle = title + "r" })["value"]);
            Assert.NotEqual("1", (string)session.Ajax(Designer, "SaveVoucherTitle", new { voucherName = name, voucherTitle = "" })["value"]);
            // A shipped layout isn't deleted; the copy is, and its title is free again.
            Assert.Equal("false", (string)session.Ajax(Designer, "DeleteVoucher", new { voucherName = "Group" })["value"]);
            Assert.Equal("true", (string)session.Ajax(Designer, "DeleteVoucher", new { voucherName = name })["value"]);
            Assert.False((bool)session.Ajax("CommonPage_CardDesigner_CopyVoucher", "IsVoucherTitleExist", new { voucherTitle = title + "r" })["value"]);
        }

        /// <summary>A column set's rows as the column set page posts them (XML), under the key.</summary>
        private static string ColumnSetXml(string key, string caption)
        {
            Func<string, string, bool, string> row = (field, text, display) => "<ColumnSet><Key>" + key + "</Key><Field>" + field + "</Field><Title>" + field
                + "</Title><Caption>" + text + "</Caption><Width>80</Width><Align>0</Align><AlignName>左对齐</AlignName><OrderMode></OrderMode><colPos>0</colPos><idParent></idParent><Display>"
                + display.ToString().ToLower() + "</Display><IsMergeColumn>False</IsMergeColumn><PartType>明细</PartType><CanSetSort>true</CanSetSort><IsTotal>false</IsTotal><issystem>false</issystem></ColumnSet>";
            return "<NewDataSet>" + row("Code", "编号", true) + row("Name", caption, false) + "</NewDataSet>";
        }

        [Fact]
        public void DropDownGridColumnSetIsShownToEveryUserUntilAUserSavesTheirOwn()
        {
            string key = "dd" + Guid.NewGuid().ToString("N");
            var admin = new WebSession().SignIn("admin");
            Assert.True((bool)admin.Ajax("RefControl_DropDownGridColumnSet", "UpdateColumnSetData", new { strSaveData = ColumnSetXml(key, "共用"), strDBAccount = "",
                isShowDetail = false, solutionName = key, isShowDetailControl = false, isShowFistDetailControl = false })["value"]);
            Assert.Contains("<td data-column=\"Caption\">共用</td>", admin.Get("/CommonPage/DropDownGridColumnSet.aspx?ColumnSetKey=" + key));

            // Another user sees the drop-down grid's columns on the column set page, then the ones they saved.
            var user = new WebSession().SignIn("cs-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("<td data-column=\"Caption\">共用</td>", user.Get("/CommonPage/ColumnSet.aspx?ColumnSetKey=" + key + "&BussCode=B1"));
            Assert.True((bool)user.Ajax("RefControl_ColumnSet", "UpdateColumnSetData", new { strSaveData = ColumnSetXml(key, "自己"), strDBAccount = "",
                isShowDetail = false, solutionName = key, isShowDetailControl = false, isShowFistDetailControl = false, bizCode = "B1" })["value"]);
            string reopened = user.Get("/CommonPage/ColumnSet.aspx?ColumnSetKey=" + key + "&BussCode=B1");
            Assert.Contains("<td data-column=\"Caption\">自己</td>", reopened);
            Assert.DoesNotContain("共用", reopened);

            // Rows that name no column set are refused.
            var refused = admin.Ajax("RefControl_DropDownGridColumnSet", "UpdateColumnSetData", new { strSaveData = "<NewDataSet><ColumnSet><Field>Code</Field></ColumnSet></NewDataSet>",
                strDBAccount = "", isShowDetail = false, solutionName = key, isShowDetailControl = false, isShowFistDetailControl = false });
            Assert.NotNull(refused["error"]);
        }

        [Fact]
        public void FreeItemsEditBuildsTheFreeItemsGridFromItsLayout()
        {
            string page = new WebSession().SignIn("fi-" + Guid.NewGuid().ToString("N")).Get("/CommonPage/VoucherExt/FreeItemsEdit.aspx");
            Assert.DoesNotContain("alert(", page);
            Assert.Contains("<table id=\"FreeItemDetailss\"", page);
            // The free items' columns start hidden (the page's script shows those in use); the inventory's code is read-only.
            Assert.Contains("<th data-column=\"freeitem0\" style=\"display:none;\">", page);
            Assert.Matches("<input [^>]*readonly=\"readonly\"[^>]*id=\"Code\"|<input [^>]*id=\"Code\"[^>]*readonly=\"readonly\"", page);
        }

        [Fact]
        public void FcWizardStepOpensForAConfiguredModuleAndRefusesAQueryBreakingNavigator()
        {
            HttpStatusCode status;
            Web.Get("/FI/FC/FcWizard/FcWizardStep2.aspx?sysId=FC&mId=SYS2163&navId=FcWizard&curStep=1", out status);
            Assert.Equal(HttpStatusCode.OK, status);
            // A navigator's name that would change the navigator query is refused, as is a module that isn't configured.
            Web.Get("/FI/FC/FcWizard/FcWizardStep2.aspx?sysId=FC&mId=SYS2163&navId=" + Uri.EscapeDataString("x' or '1'='1") + "&curStep=1", out status);
            Assert.Equal(HttpStatusCode.InternalServerError, status);
            Web.Get("/FI/FC/FcWizard/FcWizardStep2.aspx?sysId=FC&mId=NOSUCH&navId=FcWizard&curStep=1", out status);
            Assert.Equal(HttpStatusCode.InternalServerError, status);
        }

        [Fact]
        public void OpeningBalanceCheckPassesABalancedSetAndReportsWhatDoesNotAddUp()
        {
            const string page = "Lanmeria.EAP.RWS.UIP.FI.GL.PeriodBegin.AccountPeriodBegin.AccountCheckInfo";
            var session = new WebSession().SignIn("admin");
            Func<string> check = () =>
            {
                var data = session.Ajax(page, "btnAccountCheck_Click", new { })["value"]["Data"];
                return string.Join("|", new[] { "CheckAlgorithmSource", "AccountAndAuxaccPeriodSource", "AuxaccPeriodAndAuxDetailSource" }
                    .Select(k => ((string)data[k]).Contains("checked") ? "ok" : "alarm")) + "|" + data["btnDisplayErrorEnabled"];
            };
            long id = DateTime.Now.Ticks % 1000000000;
            try
            {
                // Cash 500 against a payable of 500 kept for two suppliers, one of them with its document.
                Web.Sql("insert into GL_AccountPeriodBegin(Kind, AccountCode, AuxItem, Detail, Amount) values (0, 'A' || @id, '', '', 500), (0, 'B' || @id, '', '', -500), "
                    + "(1, 'B' || @id, 'S1', '', -300), (1, 'B' || @id, 'S2', '', -200), (2, 'B' || @id, 'S1', 'D1', -300)", id);
                Assert.Equal("ok|ok|ok|False", check());
                Web.Sql("update GL_AccountPeriodBegin set Amount = -400 where Kind = 0 and AccountCode = 'B' || @id", id);
                Assert.Equal("alarm|alarm|ok|True", check());
                Web.Sql("update GL_AccountPeriodBegin set Amount = -500 where Kind = 0 and AccountCode = 'B' || @id; update GL_AccountPeriodBegin set Amount = -250 where Kind = 2 and AccountCode = 'B' || @id", id);
                Assert.Equal("ok|ok|alarm|True", check());
            }
            finally
            {
                Web.Sql("delete from GL_AccountPeriodBegin where AccountCode in ('A' || @id, 'B' || @id)", id);
            }
        }
    }
}
