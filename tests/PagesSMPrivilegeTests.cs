using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>008's privilege pages (SM/Privilege): the reference grid, the rules that the group card and the rights
    /// copy rest on, and the user page's modify form, through the page handler and AjaxPro.</summary>
    public class PagesSMPrivilegeTests
    {
        [Fact]
        public void UserPageOpensAUserToModifyWithItsPasswordBoxesEmpty()
        {
            var admin = new WebSession().SignIn("admin");
            string name = "mu-" + Guid.NewGuid().ToString("N").Substring(0, 20);
            string html = admin.Get("/SM/Privilege/ManageUser.aspx?Action=Modify&UserID=" + admin.AddUserInNewGroup(name, "m", out _));
            Assert.Contains("value=\"" + name + "\" maxlength=\"50\" name=\"tbUserNum\"", html);
            // The kept password is shown to no one: both boxes are empty.
            Assert.Contains("name=\"tbPassword\" id=\"tbPassword\" class=\"textbox_normal\" value=\"\" />", html);
            Assert.Contains("name=\"tbConfirmPassword\" id=\"tbConfirmPassword\" class=\"textbox_normal\" value=\"\" />", html);
        }

        [Fact]
        public void GridRefPageOpensWithItsLayoutAndAnswersTheArchivesRecordOfAReference()
        {
            string page = Web.Get("/SM/Privilege/RefPage/GridRefPage.aspx?refDataSource=RefDepartmentArchTable&refMaxCount=20");
            Assert.Matches("<title>\\s*部门\\s*</title>", page);
            Assert.Contains("<span id=\"RefMaxCount\" data-result=\"ReplaceText\">20</span>", page);
            Assert.Contains("id=\"divGrid_Grid\"", page);
            // The grid's departments come from the department archive; any reference not named otherwise is a partner's.
            long id = 910000000000L + new Random().Next(1, int.MaxValue);
            Web.Sql("insert into AA_Department(id, code, name) values (@id, 'D1', 'Dept' || @id); insert into AA_Partner(id, code, name) values (@id, 'C1', 'Partner' || @id)", id);
            try
            {
                Assert.Equal("Dept" + id, (string)Web.Ajax("GridRefPage", "GetRefInfo", new { id = id.ToString(), dataSourceKey = "RefDepartmentArchTable" })["value"]["Name"]);
                var partner = Web.Ajax("GridRefPage", "GetRefInfo", new { id = id.ToString(), dataSourceKey = "RefPartnerTable" })["value"];
                Assert.Equal("Partner" + id, (string)partner["Name"]);
                Assert.Equal("C1", (string)partner["Code"]);
            }
            finally
            {
                Web.Sql("delete from AA_Department where id = @id; delete from AA_Partner where id = @id", id);
            }
        }

        [Fact]
        public void GroupWithRightsAsksBeforeItsHeadOfficeFlagChangesAndOtherGroupsAreOfferedToCopyFrom()
        {
            var admin = new WebSession().SignIn("admin");
            const string card = "/SM/Privilege/GroupCard.aspx";
            string name = "grp-" + Guid.NewGuid().ToString("N"), other = name + "-b";
            admin.AjaxFrom(card + "?Action=add", "GroupCard", "SaveCard", new { dto = new { action = "add", Name = name, Memo = "m" } });
            admin.AjaxFrom(card + "?Action=add", "GroupCard", "SaveCard", new { dto = new { action = "add", Name = other, Memo = "m" } });
            var nodes = admin.Ajax("First", "LoadTreeNodes", new { value = "root" })["value"];
            string id = ((string)nodes.Single(n => (string)n["Text"] == name)["Value"]).Split('#')[0];
            string otherId = ((string)nodes.Single(n => (string)n["Text"] == other)["Value"]).Split('#')[0];
            var change = new { dto = new { action = "modify", groupid = id, Name = name + "-new", IsHeadQuarters = true } };
            // Without rights the flag changes unasked; the check itself keeps nothing of what it was sent.
            Assert.Equal("", (string)admin.AjaxFrom(card, "GroupCard", "CheckHeadQuarters", change)["value"]);
            Assert.Contains("value=\"" + name + "\" id=\"Name\"", admin.Get(card + "?Action=modify&GroupID=" + id));
            Assert.True((bool)admin.Ajax("SM_Privilege_ControlPage", "SaveData", new { AuthArray = "op1_Fun_SA01_0", tags = "", ActorID = id, actorType = "Group", IsControlField = false })["value"]);
            Assert.StartsWith("confirm:", (string)admin.AjaxFrom(card, "GroupCard", "CheckHeadQuarters", change)["value"]);
            // The rights copy offers the other group as a source, never the target itself.
            var sources = admin.Ajax("CopyAddAuth", "LoadTreeNodes", new { queryString = "AuthType=Group&userID=" + id + "&t=1&uid=" + id, value = "root" })["value"];
            Assert.Contains(otherId + "#Group", sources.Select(n => (string)n["Value"]));
            Assert.DoesNotContain(id + "#Group", sources.Select(n => (string)n["Value"]));
        }
    }
}
