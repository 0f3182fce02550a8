using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>008's system management pages of the message center, backup and set-up folders (SM), through the page
    /// handler and AjaxPro, signed in as the administrator where the page asks for a user.</summary>
    public class PagesSMSetupTests
    {
        [Fact]
        public void MessageTemplateIsAddedFoundOpenedAndDeleted()
        {
            var admin = new WebSession().SignIn("admin");
            Assert.Contains("id=\"lanmeria_txtSmsLoginName\"", admin.Get("/SM/MessageCenter/MessageSetting.aspx"));
            string name = "tpl-" + Guid.NewGuid().ToString("N");
            // The card's save reads the template's fields from the request, as the card's form posts them.
            var save = WebRequest.CreateHttp(Web.BaseUrl + "/ajaxpro/TemplateSetting.ashx?Flag=add&templateName=" + name
                + "&templateTitle=Due&templateContent=Pay%20now");
            Assert.Null(Web.Ajax(save, "btnOK_Click", null)["value"]["Code"].ToObject<string>());
            Assert.True((bool)admin.Ajax("MessageTemplateList", "IsExistByName", new { name })["value"]);
            // The list shows the template under its name; its card opens with its content.
            Match row = Regex.Match(admin.Get("/SM/MessageCenter/MessageTemplateList.aspx"),
                "data-column=\"ID\"[^>]*>([^<]+)</td><td data-column=\"Name\">" + name + "</td><td data-column=\"Title\">Due</td>");
            Assert.True(row.Success);
            string id = row.Groups[1].Value;
            Assert.Contains("Pay now</textarea>", admin.Get("/SM/MessageCenter/TemplateSetting.aspx?Flag=edit&id=" + id));
            Assert.True((bool)admin.Ajax("MessageTemplateList", "Del", new { itemId = id + ";" })["value"]);
            Assert.False((bool)admin.Ajax("TemplateSetting", "IsExistByName", new { name })["value"]);
        }

        [Fact]
        public void NewAccountPeriodFollowsTheCarriedForwardPeriod()
        {
            var session = new WebSession().SignIn("hsm-period");
            // The period after December is January of the next year, written year.period with two digits.
            Assert.Equal("2026.01", (string)session.Ajax("CommonPage_CarryForward_CarryForward", "GetNewAccountPeriod",
                new { dsName = "UFTData", AccountCarryForwardPeriod = "202512" })["value"]);
        }

        [Fact]
        public void AnAddedUserDefinedItemCountsForItsDtoAndTellsItsDates()
        {
            string dto = "Dto" + Guid.NewGuid().ToString("N");
            string item = "{\"FieldName\":\"priuserdefnvc9\",\"FieldType\":\"DateTime\",\"Title\":\"Due\"}";
            // "1" is the page's answer for an item that was added (an error's message otherwise).
            Assert.Equal("1", (string)Web.Ajax("CommonPage_CardDesigner_ExtendUserDefineItem", "AddUserDefItem",
                new { dtoName = dto, voucherName = "Group", jsonStr = item, type = "TabInfo", tabName = "t" })["value"]);
            Assert.Equal(1, (int)Web.Ajax("CommonPage_CardDesigner_UserDefineItems", "GetExtendUserDefItemNum", new { dtoName = dto })["value"]);
            Assert.True((bool)Web.Ajax("CommonPage_CardDesigner_UserDefineItems", "IsDateTime", new { idDto = "", fldName = "priuserdefnvc9" })["value"]);
        }

        [Fact]
        public void CarryForwardIsRefusedOverTheLicensedAccountSetsAndForAnAccountSetThatIsNone()
        {
            var session = new WebSession().SignIn("hsm-carry-check");
            // The account sets' number is a licence limit: with no licence key the system is over it.
            Assert.True((bool)session.Ajax("CommonPage_CarryForward_CarryForward", "IsAccountExcessive", null)["value"]);
            Assert.False((bool)session.Ajax("CommonPage_CarryForward_CarryForward", "PeroidValidate",
                new { strOrinalAccount = "998,none", strOrinalAccountPeriod = "2025.12" })["value"]);
        }

        [Fact]
        public void CodePrefixesAreTheReferenceFieldsOfTheVouchersLayout()
        {
            // Each prefix is a row: its field under Id, its title under Name, Code left empty; text fields offer none.
            var rows = (Newtonsoft.Json.Linq.JArray)Web.Ajax("CodingSetting", "GetPrefixionData", new { nodeValue = "User" })["value"];
            Assert.Equal(2, rows.Count);
            Assert.Equal("Code", (string)rows[0]["Id"]);
            Assert.Equal("用户类型", (string)rows[1]["Name"]);
            Assert.Equal("", (string)rows[1]["Code"]);
        }

        [Fact]
        public void AddedItemIsListedAndDeletedAndAPresetItemIsNotDeleted()
        {
            string dto = "Dto" + Guid.NewGuid().ToString("N");
            const string page = "CommonPage_CardDesigner_UserDefineItems";
            string item = "{\"FieldName\":\"priuserdefnvc4\",\"FieldType\":\"String\",\"ValueFrom\":\"UserInput\",\"Title\":\"Lot\",\"MaxLength\":60,\"Width\":100}";
            Assert.Equal("1", (string)Web.Ajax("CommonPage_CardDesigner_ExtendUserDefineItem", "AddUserDefItem",
                new { dtoName = dto, voucherName = "Group", jsonStr = item, type = "TabInfo", tabName = "t" })["value"]);
            var list = new { voucherName = "Group", dtoName = dto, udtType = "TabInfo", canEditPub = 1 };
            Assert.Contains("priuserdefnvc4", Web.Ajax(page, "GetUserDefineItemData", list)["value"].ToString());
            // Only an added item is deleted; a preset one is refused with the page's message.
            Assert.Contains("不能删除", (string)Web.Ajax(page, "DelUserDefItem", new { dtoName = dto, voucherName = "Group", type = "TabInfo", jsonStr = "{\"FieldName\":\"priuserdefnvc4\"}" })["value"]);
            Assert.Equal("1", (string)Web.Ajax(page, "DelUserDefItem", new { dtoName = dto, voucherName = "Group", type = "TabInfo", jsonStr = "{\"FieldName\":\"priuserdefnvc4\",\"IsExtend\":true}" })["value"]);
            Assert.DoesNotContain("priuserdefnvc4", Web.Ajax(page, "GetUserDefineItemData", list)["value"].ToString());
        }

        [Fact]
        public void GridIdsAreTheLayoutsVisibleTables()
        {
            var ids = Web.Ajax("DragDesign_BaseFilesSet", "GetGridIds", new { voucherName = "MultiColumnSet" })["value"];
            Assert.Equal(new[] { "MultiColumnSetColumns" }, ids.ToObject<string[]>());
        }

        [Fact]
        public void BackupWithNoAccountSetAnswersTheFaultAndTheBackgroundBackupKeepsIt()
        {
            var admin = new WebSession().SignIn("admin");
            // The administrator is in no account set: the page answers the backup's fault as its one entry.
            var answer = admin.Ajax("AccBackTip", "BackAccount", new { backPath = "/tmp/", isOss = false })["value"].ToObject<string[]>();
            Assert.Contains("No account set", Assert.Single(answer));
            string key = (string)admin.Ajax("AccBackTip", "BackAccountAsync", new { backPath = "/tmp/", isOss = false })["value"];
            string[] result = null;
            for (int i = 0; i < 50 && result == null; i++)
            {
                System.Threading.Thread.Sleep(100);
                result = admin.Ajax("AccBackTip", "GetResult", new { resultKey = key })["value"].ToObject<string[]>();
            }
            Assert.StartsWith("备份异常：No account set", Assert.Single(result));
        }

        [Fact]
        public void RestorePageOpensForTheAdministratorAndRefusesAnotherUser()
        {
            var admin = new WebSession().SignIn("admin");
            string page = admin.Get("/SM/BackUpRestore/RestoreChoose.aspx");
            Assert.Contains("id=\"TxtBoxCode\"", page);
            // The page writes what went wrong into Label4's script: nothing did.
            Assert.Contains("<span id=\"Label4\"></span>", page);
            Assert.False((bool)admin.Ajax("RestoreChoose", "CheckAccountNum", new { accountNum = "31999" })["value"]);
            var user = new WebSession().SignIn("hsm-restore");
            Assert.Equal("Ufida.T.EAP.ErrorInfo.SessionException",
                (string)user.Ajax("RestoreChoose", "CheckAccountNum", new { accountNum = "1" })["error"]["Type"]);
        }

        [Fact]
        public void RestoreWaitsWhileAnotherUserWorksInTheAccountSet()
        {
            string accNum = new Random().Next(1000, 30000).ToString();
            var user = new WebSession().SignIn("hsm-restore-" + accNum);
            var admin = new WebSession().SignIn("admin");
            Assert.Equal("", (string)user.Ajax("RestoreChoose", "CheckMutex", new { url = "u", accNum, functionTag = "SA0101" })["value"]);
            // The restore (SYS0104) names the function that another session holds in the account set.
            var restore = new { url = "u", accNum, functionTag = "SYS0104" };
            Assert.Equal("SA0101", (string)admin.Ajax("RestoreChoose", "CheckMutex", restore)["value"]);
            user.Ajax("RestoreChoose", "LogOutFunction", new { url = "u", accNum, functionTag = "SA0101" });
            Assert.Equal("", (string)admin.Ajax("RestoreChoose", "CheckMutex", restore)["value"]);
            admin.Ajax("RestoreChoose", "LogOutFunction", restore);
        }

        [Fact]
        public void AccountImageIsUploadedAndAnEmptyUploadRefused()
        {
            var session = new WebSession().SignIn("hsm-image");
            Assert.Contains("id=\"myFileUpload\"", session.Get("/SM/SetupAccount/ImageUpload.aspx"));
            const string page = "Lanmeria.EAP.RWS.UIP.SM.SetupAccount.ImageUpload";
            // A one-pixel PNG is kept under a new name, which the page hands back to its opener.
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");
            var saved = session.Upload(page + ".ashx", "btUpLoad_ServerClick", "f", "logo.png", png)["value"];
            Assert.Equal("0", (string)saved["Code"]);
            Assert.Matches("returnValue = '[0-9a-f-]{36}'", (string)saved["Message"]);
            // With no file the page asks for one before anything is saved.
            var refused = session.Ajax(page, "btUpLoad_ServerClick", null)["value"];
            Assert.Equal("101", (string)refused["Code"]);
            Assert.Contains("请先选上传文件", (string)refused["Message"]);
        }
    }
}
