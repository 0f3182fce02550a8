using System;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008's card designer pages (CommonPage/CardDesigner): the voucher, table and mobile designers open through the page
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

        [Fact]
        public void VoucherDesignTreeListsACopyWhoseFieldThenTakesAFormula()
        {
            string title = "tree-" + Guid.NewGuid().ToString("N");
            Assert.True((bool)Web.Ajax("CommonPage_CardDesigner_CopyVoucher", "CopyAction", new { selectedValue = "Group", newTitleName = title })["value"]);
            var nodes = (JArray)new WebSession().SignIn("admin").Ajax("DragDesign_VoucherDesign", "LoadTreeNodes", new { value = title })["value"];
            Assert.Single(nodes);
            Assert.True((bool)nodes[0]["IsLeaf"]);
            string name = (string)nodes[0]["Value"];
            Assert.Equal(title, (string)nodes[0]["Text"]);

            // A formula set on the copy's head field is read back; a field the voucher doesn't hold takes none.
            const string ns = "CommonPage_CardDesigner_VoucherDesignRight";
            Assert.True((bool)Web.Ajax(ns, "GetIsFieldCanSetFormula", new { voucherName = name, tabName = "", methodAliName = "", fieldName = "Memo" })["value"]);
            string json = new JObject { ["VoucherName"] = name, ["TabName"] = "", ["FieldName"] = "Memo", ["Formula"] = "[Name]" }.ToString();
            Assert.True((bool)Web.Ajax(ns, "SetCurrentTabFieldFormula", new { json })["value"]);
            Assert.Equal("[Name]", (string)Web.Ajax(ns, "GetCurrentTabFieldFormula", new { voucherName = name, tabName = "", fieldName = "Memo" })["value"]["Formula"]);
            Assert.False((bool)Web.Ajax(ns, "SetCurrentTabFieldFormula", new { json = json.Replace("Memo", "NoSuchField") })["value"]);
        }

        [Fact]
        public void RefVoucherListListsTheVouchersThatHoldAFieldInTheirHeadOrHaveABody()
        {
            Assert.Contains("id=\"sgRefSelect\"", Web.Get("/CommonPage/CardDesigner/RefVoucherList.aspx"));
            var head = (JArray)Web.Ajax("DragDesign_RefVoucherList", "GetVoucherList", new { type = "false", voucherName = "", fieldName = "IsHeadQuarters" })["value"];
            Assert.Contains(head, r => (string)r["Name"] == "Group" && (string)r["IdType"] == "1");
            Assert.DoesNotContain(head, r => (string)r["Name"] == "User");
            // Detail mode lists a voucher with a body as one whole row (it has no MultiDetailsUDI).
            var body = (JArray)Web.Ajax("DragDesign_RefVoucherList", "GetVoucherList", new { type = "true", voucherName = "", fieldName = "" })["value"];
            Assert.Contains(body, r => (string)r["Name"] == "MultiColumnSet" && (string)r["IdType"] == "1");
            Assert.DoesNotContain(body, r => (string)r["Name"] == "Group");
        }

        [Fact]
        public void RefBaseFilePropListsADtosTextOrNumericPropertiesAndNoneOfAnUnknownDto()
        {
            // UrlType "1" lists the text-like properties (each titled "{base file}.{property}"), any other the numeric ones.
            var text = (JArray)Web.Ajax("RefBaseFileProp", "GetrcbBasePropsEnumItems", new { DtoName = "UserDTO", FieldName = "Person", UrlType = "1", rcbBaseFiles_Text = "用户" })["value"];
            var name = JObject.Parse((string)Assert.Single(text, i => (string)i["Name"] == "Name")["Code"]);
            Assert.Equal("用户.Name|Person|Name", name["Title"] + "|" + name["DtoName"] + "|" + name["IdToProperty"]);
            var numeric = (JArray)Web.Ajax("RefBaseFileProp", "GetrcbBasePropsEnumItems", new { DtoName = "UserDTO", FieldName = "Person", UrlType = "", rcbBaseFiles_Text = "用户" })["value"];
            Assert.NotEmpty(numeric);
            Assert.DoesNotContain(numeric, i => (string)i["Name"] == "Name");
            Assert.Equal(JTokenType.Null, Web.Ajax("RefBaseFileProp", "GetrcbBasePropsEnumItems", new { DtoName = "NoSuchDTO", FieldName = "", UrlType = "1", rcbBaseFiles_Text = "" })["value"].Type);
        }
    }
}
