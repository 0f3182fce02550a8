using System;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008's card designer pages (CommonPage/CardDesigner, J36): the voucher, table and mobile designers open through the page
    /// handler on the layouts that ship (a table layout's columns listed for design), and a voucher is copied under a new
    /// title through AjaxPro; a posted grid (AjaxPro JavaScriptObject) is saved by the tab and mobile designers and read back.
    /// </summary>
    public class PagesCardDesignerTests
    {
        [Fact]
        public void CopyVoucherCopiesALayoutUnderANewTitleThatThenExists()
        {
            Assert.Contains("id=\"refVoucher\"", Web.Get("/CommonPage/CardDesigner/CopyVoucher.aspx?voucherName=Group"));

            string title = "copy-" + Guid.NewGuid().ToString("N");
            Assert.False((bool)Web.Ajax("CommonPage_CardDesigner_CopyVoucher", "IsVoucherTitleExist", new { voucherTitle = title })["value"]);
            Assert.True((bool)Web.Ajax("CommonPage_CardDesigner_CopyVoucher", "CopyAction", new { selectedValue = "Group", newTitleName = title })["value"]);
            Assert.True((bool)Web.Ajax("CommonPage_CardDesigner_CopyVoucher", "IsVoucherTitleExist", new { voucherTitle = title })["value"]);
            // The voucher designer then finds the title taken ("1"), and another one free ("0").
            Assert.Equal("1", (string)Web.Ajax("DragDesign_CustomVoucherDesign", "CheckHasVoucher", new { strVoucherTitle = title })["value"]);
            Assert.Equal("0", (string)Web.Ajax("DragDesign_CustomVoucherDesign", "CheckHasVoucher", new { strVoucherTitle = title + "x" })["value"]);
        }

        [Fact]
        public void DesignerPagesOpenWithTheirGridsAndTabs()
        {
            string design = new WebSession().SignIn("vd-" + Guid.NewGuid().ToString("N")).Get("/CommonPage/CardDesigner/CustomVoucherDesign.aspx?VoucherName=Group");
            Assert.Contains("id=\"TabStrip1\"", design);
            Assert.DoesNotContain("alert(", design);
            Assert.Contains("id=\"grid\"", Web.Get("/CommonPage/CardDesigner/VoucherTabs.aspx?voucherName=Group"));
            Assert.Contains("id=\"seldeflst\"", Web.Get("/CommonPage/CardDesigner/ExpressionComputeHeader.aspx?VoucherName=Group"));
            Assert.Contains("id=\"isBaseFile\"", Web.Get("/CommonPage/CardDesigner/StringExpressionComputeHeader.aspx?VoucherName=Group"));
            // The mobile designer's grid takes its id from ParameterValue, for a column set and for a voucher's head.
            Assert.Contains("id=\"mbcols\"", Web.Get("/CommonPage/CardDesigner/MBVoucherDesignRight.aspx?ParameterName=column&ParameterValue=mbcols"));
            Assert.Contains("id=\"mbhead\"", Web.Get("/CommonPage/CardDesigner/MBVoucherDesignRight.aspx?ParameterName=mbtab&ParameterValue=mbhead&SourceName=s1"));
        }

        [Fact]
        public void MobileColumnSetIsSavedFromThePostedGridAndReadBackInItsDisplayTexts()
        {
            // The grid goes as AjaxPro posts a table, {"Rows":[{column: value}]}; the row's Status is left out of the
            // conversion (its int column would refuse "x").
            string name = "mbcol-" + Guid.NewGuid().ToString("N");
            var rows = new[] { new { ID = 1, Field = "Code", Caption = "编码", ColPos = "1", IsSelected = true, RowWidth = "1/2行", IsNegativeFormat = "显示红字", Status = "x" } };
            Assert.True((bool)Web.Ajax("CommonPage_CardDesigner_MBVoucherDesignRight", "SaveMBColumnSetMetaData",
                new { mbColSolName = name, dtAjax = new { Rows = rows }, separator = ",", mustSelect = true })["value"]);
            var saved = Web.Ajax("CommonPage_CardDesigner_MBVoucherDesignRight", "GetMbColSolDTO", new { mbColSolName = name })["value"]["MBColumnSetDTOs"][0];
            Assert.Equal("50.00", (string)saved["RowWidth"]);
            Assert.True((bool)saved["IsNegativeFormat"]);
            var row = Web.Ajax("CommonPage_CardDesigner_MBVoucherDesignRight", "GetMBColumnSet", new { mbColSolName = name })["value"][0];
            Assert.Equal("Code|编码|1/2行|显示红字", row["Field"] + "|" + row["Caption"] + "|" + row["RowWidth"] + "|" + row["IsNegativeFormat"]);
            // A solution asked for with no name is refused (null), without asking the service.
            Assert.Equal(JTokenType.Null, Web.Ajax("CommonPage_CardDesigner_MBVoucherDesignRight", "GetMbColSolDTO", new { mbColSolName = "" })["value"].Type);
        }

        [Fact]
        public void VoucherTabsSavesABodyTablesTitleThatThePageThenLists()
        {
            // Save reads the posted grid's columns by position (ID, name, visible, title, is-a-tab, ...).
            string title = "t-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var row = new { ID = "MultiColumnSet.MultiColumnSetColumns", OriginalName = "", visible = true, DisplayName = title, isVoucherTab = false, isSumDetail = false, isReadOnly = false };
            Assert.True((bool)Web.Ajax("CommonPage_CardDesigner_VoucherTabs", "Save", new { voucherName = "MultiColumnSet", dtAjax = new { Rows = new[] { row } } })["value"]);
            Assert.Contains("<td data-column=\"DisplayName\">" + title + "</td>", Web.Get("/CommonPage/CardDesigner/VoucherTabs.aspx?voucherName=MultiColumnSet"));
        }

        [Fact]
        public void TableDesignListsATableLayoutsColumnsAndRefusesAMissingTableName()
        {
            var session = new WebSession().SignIn("td-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/CommonPage/CardDesigner/TableDesign.aspx?TableName=PositionInitMultiLocation");
            Assert.Contains("<td data-column=\"Name\" style=\"display:none;\">InvLocation</td><td data-column=\"OriginalTitle\">货位</td>", html);
            Assert.DoesNotContain("alert(", html);
            // A page opened with no table name says so, as its code refuses it.
            Assert.Contains("alert('表格名称不能为空')", session.Get("/CommonPage/CardDesigner/TableDesign.aspx"));
        }
    }
}
