/*
 * Runs pages on the page host in three ways: full-form postbacks that send back the __VIEWSTATE a
 * GET returned, Ajax button clicks that carry the values of posted controls, and Web.Sql or a
 * direct Npgsql query to set up or read rows. Tests that change shared data insert rows under
 * random ids and undo their changes in finally blocks, so a failed assertion leaves nothing
 * behind. Cells and AuditCheckBox pull rendered grid cells out of the HTML by their data-column,
 * so the assertions compare plain text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The page host and the UI pages on it: a form's postback raises its button's click, a
    /// reference box posts its value and text, the menus that the start-up pop and the workbenches ask for, and the saves
    /// of the voucher audit, user and electronic code pages.</summary>
    public class PagesHostPostbacksAndMenusTests
    {
        /// <summary>
        /// One shared generator for the row ids; the ranges below stop below int.MaxValue, so id +
        /// 1 can't overflow.
        /// </summary>
        private static readonly Random random = new Random();

        private static string Cells(string html, string column)
        {
            // Joins the text of every td with the given data-column in page order: cells Code,
            // ProductInfo and idinventoryclass give "Code,ProductInfo,idinventoryclass", and no
            // match gives "".
            return string.Join(",", Regex.Matches(html, "<td data-column=\"" + column + "\">([^<]*)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void TheRestoreButtonThatTheFormPostsBindsTheSearchsDefaultPlan()
        {
            var session = new WebSession().SignIn("rf-" + Guid.NewGuid().ToString("N"));
            // Plan 2 is the search's default plan; AllowReStoreFilterSet lets the page offer its
            // restore button.
            const string page = "/CommonPage/SearchFilter/RefFilterSet.aspx?planId=2&AllowReStoreFilterSet=true";
            // The GET supplies the view state and the grid's client id that the postback needs.
            string html = session.Get(page);
            // The grid's client id has its underscores turned into dollar signs, the form name
            // under which the page reads the posted rows.
            var form = new Dictionary<string, string>
            {
                { "__VIEWSTATE", Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value },
                // The grid posts the user's rows under its name: one item left.
                { Regex.Match(html, "GridDom = document.getElementById\\('([^']+)'\\)").Groups[1].Value.Replace('_', '$'),
                    "{\"Rows\":[{\"ItemID\":\"3\",\"FieldTitle\":\"idinventoryclass\",\"Visible\":true,\"OrderNum\":1}]}" }
            };
            // Posting only the grid binds just the one row it sent.
            Assert.Equal("idinventoryclass", Cells(session.Post(page, form), "FieldTitle"));
            // The restore button posted with them: its click loads the default plan's three items back.
            form["btnRestore"] = "恢复初始设置";
            // The same form, now with the restore button's value, raises that button's click.
            string restored = session.Post(page, form);
            Assert.Equal("Code,ProductInfo,idinventoryclass", Cells(restored, "FieldTitle"));
            Assert.Contains(";isRestore = true;", restored);
        }

        [Fact]
        public void LocationCopyCopiesAWarehousesTreeByTheReferenceBoxesPostedAndLeavesOutCodesTheTargetHolds()
        {
            int id = random.Next(100000, int.MaxValue - 10);
            // Two warehouses with positions; the source gets L1 and its child L11, whose inid
            // lists the quoted ids of its path, built with PostgreSQL's || concatenation.
            Web.Sql("insert into AA_Warehouse(id, code, name, hasposition, disabled) values (@id, 'W' || @id, 'From', 1, 0), (@id + 1, 'V' || @id, 'To', 1, 0);"
                + "insert into AA_InventoryLocation(id, code, name, idwarehouse, idparent, inid, disabled) values "
                + "(@id, 'L1', 'Shelf', @id, null, '''' || @id || '''', 0), (@id + 1, 'L11', 'Row', @id, @id, '''' || @id || ''',''' || (@id + 1) || '''', 0)", id);
            try
            {
                // Each reference box posts its value and its text, as a postback gives them.
                var boxes = new
                {
                    refTxtBoxSrc = new { Value = "AA_Warehouse:" + id, Text = "From" },
                    refTxtBoxTarget = new { Value = "AA_Warehouse:" + (id + 1), Text = "To" }
                };
                var session = new WebSession().SignIn("admin");
                // Returns the first script of the click's answer.
                Func<string> copy = () => (string)session.Ajax("Lanmeria.EAP.RWS.UIP.BaseInfo.InvLocationCopy", "btnOK_Click", boxes)["value"]["Data"][0];
                Assert.Equal("CopySuccess();", copy());
                // Reads the target warehouse's locations directly, each as code<parent code and
                // ordered by code.
                using (var connection = new Npgsql.NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString))
                using (var command = new Npgsql.NpgsqlCommand("select string_agg(l.code || '<' || coalesce(p.code, ''), ',' order by l.code) from AA_InventoryLocation l "
                    + "left join AA_InventoryLocation p on p.id = l.idparent where l.idwarehouse = @id", connection))
                {
                    command.Parameters.AddWithValue("id", (long)id + 1);
                    connection.Open();
                    // L1 has no parent, giving "L1<"; L11's parent is coded L1, giving "L11<L1":
                    // both the tree and its parent link were copied.
                    Assert.Equal("L1<,L11<L1", command.ExecuteScalar());
                }
                // Copied again: the target's warehouse holds the codes, and the page names what was left out.
                Assert.Equal("MessageBox.Alert('d','AA130131');", copy());
            }
            finally
            {
                // Locations are deleted before their warehouses, for both the source and target
                // ids.
                Web.Sql("delete from AA_InventoryLocation where idwarehouse in (@id, @id + 1); delete from AA_Warehouse where id in (@id, @id + 1)", id);
            }
        }

        [Fact]
        public void TheStartUpPopShowsItsStepsAndTheWorkbenchesOfKnownModulesAreOffered()
        {
            var session = new WebSession().SignIn("admin");
            const string pop = "Lanmeria.EAP.RWS.UIP.Portal.Init.InitNavigationPop";
            // BaseArch answers a list of items with Code and Title, compared here in order.
            JToken archives = session.Ajax(pop, "GetItem", new { ItemName = "BaseArch" })["value"];
            Assert.Equal(new[] { "AA1002:往来单位", "AA1003:存货" }, archives.Select(s => s["Code"] + ":" + s["Title"]));
            Assert.Equal(6, session.Ajax(pop, "GetItem", new { ItemName = "PeriodData" })["value"].Count());
            // The selectedName query marks which workbench option renders as selected.
            string setting = session.Get("/Portal/Setting.aspx?selectedName=Sales");
            // The shipped workbenches, each of a module whose menu is known, come first (solutions that users add follow).
            Assert.Equal(new[] { "Purchase:采购", "Sales:销售", "Stock:库存", "MP:生产" },
                Regex.Matches(setting, "<option (?:selected=\"selected\" )?value=\"([^\"]*)\">([^<]*)</option>").Cast<Match>().Select(m => m.Groups[1].Value + ":" + m.Groups[2].Value).Take(4));
            Assert.Contains("<option selected=\"selected\" value=\"Sales\">", setting);
        }

        /// <summary>
        /// Finds the row whose Name cell is the given text and returns the input tag in its audit
        /// cell, or "" when there is no such row.
        /// </summary>
        private static string AuditCheckBox(WebSession session, string name)
        {
            return Regex.Match(session.Get("/UA/VoucherTypeSetting/VoucherAuding.aspx"),
                "<td data-column=\"Name\">" + name + "</td><td data-column=\"isNeedAudit_b\">(<input[^>]*>)").Groups[1].Value;
        }

        [Fact]
        public void VoucherAuditSavesTheRowsThatThePostedGridChanged()
        {
            var session = new WebSession().SignIn("admin");
            const string page = "Lanmeria.EAP.RWS.UIP.UA.VoucherTypeSetting.VoucherAuding";
            // The grid posts its rows in order; only the manufacture order's row changes.
            Func<bool, object> post = audit => new
            {
                cv = "clickCheckBox",
                gridAudit = new { Rows = new object[] { new { id_txt = "SA03" }, new { id_txt = "SA04" }, new { id_txt = "SA05" }, new { id_txt = "MP05", isNeedAudit_b = audit } } }
            };
            try
            {
                // post(true) sets the audit flag on the MP05 row only; MessageOk('') is the script
                // of a successful save.
                Assert.Equal("MessageOk('');", (string)session.Ajax(page, "btnOK_Click", post(true))["value"]["Data"][0]);
                Assert.Contains("checked", AuditCheckBox(session, "生产加工单"));
                Assert.DoesNotContain("checked", AuditCheckBox(session, "销售订单"));
            }
            finally
            {
                // Clears the flag again even if an assertion failed, so the shared setting goes
                // back to unaudited.
                session.Ajax(page, "btnOK_Click", post(false));
            }
            Assert.DoesNotContain("checked", AuditCheckBox(session, "生产加工单"));
        }

        [Fact]
        public void TheUserCardSavesChangesToAnExistingUser()
        {
            var admin = new WebSession().SignIn("admin");
            // The name is cut to a prefix and 20 hex characters; AddUserInNewGroup reports the new
            // group's id through groupId.
            string name = "ucm-" + Guid.NewGuid().ToString("N").Substring(0, 20), groupId;
            // The user is listed in the group that its card chose.
            string id = admin.AddUserInNewGroup(name, "first", out groupId);
            string card = "/SM/Privilege/UserCard.aspx?Action=modify&UserID=" + id;
            Assert.Contains("value=\"first\" id=\"Memo\"", admin.Get(card));
            // AjaxFrom calls SaveCard as if from the card page; "success" is the answer of a saved
            // card.
            Assert.Equal("success", (string)admin.AjaxFrom(card, "UserCard", "SaveCard",
                new { dto = new { action = "modify", ID = id, Code_Name = name, Name = name, Memo = "second", IdGroupDTOs = groupId } })["value"]);
            Assert.Contains("value=\"second\" id=\"Memo\"", admin.Get(card));
        }

        [Fact]
        public void TheUserCardSavesItsOwnUserWhenAnotherUsersCardWasOpenedAfterIt()
        {
            var admin = new WebSession().SignIn("admin");
            string first = "ucf-" + Guid.NewGuid().ToString("N").Substring(0, 20), second = "ucs-" + Guid.NewGuid().ToString("N").Substring(0, 20), groupId;
            string firstId = admin.AddUserInNewGroup(first, "first", out groupId), secondId = admin.AddUserInNewGroup(second, "second", out _);
            const string card = "/SM/Privilege/UserCard.aspx?Action=modify&UserID=";
            admin.Get(card + firstId);
            // Opening the second card after the first mustn't redirect the first card's save.
            admin.Get(card + secondId);
            Assert.Equal("success", (string)admin.AjaxFrom(card + firstId, "UserCard", "SaveCard",
                new { dto = new { action = "modify", ID = firstId, Code_Name = first, Name = first, Memo = "changed", IdGroupDTOs = groupId } })["value"]);
            Assert.Contains("value=\"changed\" id=\"Memo\"", admin.Get(card + firstId));
            Assert.Contains("value=\"second\" id=\"Memo\"", admin.Get(card + secondId));
        }

        [Fact]
        public void ElectronicCodeSettingAddsAFreeItemSegmentAndDeletesItAgain()
        {
            int id = random.Next(100000, int.MaxValue - 10);
            // The first free item is in use, so its segment can be added.
            Web.Sql("insert into eap_Enum(id, name, customuse) values (@id, 'enumfreeitem0', 1)", id);
            var session = new WebSession().SignIn("admin");
            Func<string> segments = () => string.Join(",", Regex.Matches(session.Get("/BaseInfo/ECodeSeting.aspx"), "id=\"(Prefixion\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
            try
            {
                // Before the add, only segments 0 and 11 exist; adding inserts segment 1 between
                // them.
                Assert.Equal("Prefixion0,Prefixion11", segments());
                Assert.Equal("location.reload();", (string)session.Ajax("EcodeSetingAjax", "AddButton_Click", null)["value"]["Data"][0]);
                Assert.Equal("Prefixion0,Prefixion1,Prefixion11", segments());
            }
            finally
            {
                // Deletes the added segment and then the enum row, so the closing check sees the
                // starting two segments.
                session.Ajax("EcodeSetingAjax", "DelButton_Click", null);
                Web.Sql("delete from eap_Enum where id = @id", id);
            }
            Assert.Equal("Prefixion0,Prefixion11", segments());
        }

        [Fact]
        public void InspectionProjectDetailShowsItsLayoutWithAColumnForEachInspection()
        {
            // InspectDetailCount=3 asks for three detail columns, each headed by its number after
            // the project column.
            string html = new WebSession().SignIn("admin").Get("/QM/QualityInspect/Page/InspectProjectDetail.aspx?InspectDetailCount=3");
            Assert.DoesNotContain("No voucher layout", html);
            Assert.Contains("readonly=\"readonly\" id=\"Code\"", html);
            Assert.Equal(new[] { "检验项目", "检验明细1", "检验明细2", "检验明细3" },
                Regex.Matches(html, "<th data-column=\"(?:InspectProject|detail_\\d)\">([^<]*)</th>").Cast<Match>().Select(m => m.Groups[1].Value));
        }
    }
}
