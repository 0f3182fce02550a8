using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>System management's pages that stand on stand-in members and the
    /// user-defined archives' import, through the page handler and AjaxPro.</summary>
    public class PagesSMStandInTests
    {
        /// <summary>
        /// Twelve hex characters of a new GUID, so names made by repeated or parallel runs don't
        /// meet in the shared database.
        /// </summary>
        private static string Unique()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>The folder in which the program's database server keeps its data.</summary>
        private static string DataDirectory()
        {
            // The folder is asked of the database server through the program's own connection
            // string, so the test uses the same folder the backup check has to refuse.
            using (var connection = new Npgsql.NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString))
            using (var command = new Npgsql.NpgsqlCommand("show data_directory", connection))
            {
                connection.Open();
                return (string)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Always for account set "001". The answer is the page's message; an empty string is what
        /// these tests get when the change is accepted.
        /// </summary>
        private static string ChangePassword(WebSession session, string user, string old, string changed)
        {
            return (string)session.Ajax("CommonPage_Login_Images_ChangePassword", "ChangePasswordRWS",
                new { UserName = user, OldPassword = old, NewPassword = changed, AccountNum = "001", PwdRecoverSet = "", from = "", isOrgAdmin = false })["value"];
        }

        [Fact]
        public void TheSystemPasswordChangesFromTheKeptOneAndTheRecoveryFormChecksTheNewOne()
        {
            var admin = new WebSession().SignIn("admin");
            string password = "sys-" + Unique();
            // A wrong old password is refused first. The empty old password that follows is then
            // accepted, so the test expects admin to start with no password.
            Assert.Equal("原密码错误", ChangePassword(admin, "admin", "wrong", password));
            Assert.Equal("", ChangePassword(admin, "admin", "", password));
            try
            {
                // One encoding: the recovery form's check (MD5, Base64) finds the password that the change page kept.
                Assert.True((bool)admin.Ajax("_RecoverPasswordSet", "ValidPwd", new { pwd = password })["value"]);
                Assert.False((bool)admin.Ajax("_RecoverPasswordSet", "ValidPwd", new { pwd = "" })["value"]);
            }
            finally
            {
                // This puts back the empty password even when a check above fails, so the other
                // tests find admin as it was.
                Assert.Equal("", ChangePassword(admin, "admin", password, ""));
            }
        }

        [Fact]
        public void AUserSavedFromTheCardBelongsToTheHeadOfficeAndChangesItsOwnPassword()
        {
            var admin = new WebSession().SignIn("admin");
            string group = "grp-" + Unique(), name = "uc-" + Unique();
            Assert.Equal("1", (string)admin.AjaxFrom("/SM/Privilege/GroupCard.aspx?Action=add", "GroupCard", "SaveCard", new { dto = new { action = "add", Name = group, Memo = "m" } })["value"]);
            // The group's ID is the part of its tree node's Value before '#'. Single fails unless
            // the new group's name is listed exactly once.
            string groupId = ((string)admin.Ajax("First", "LoadTreeNodes", new { value = "root" })["value"].Single(n => (string)n["Text"] == group)["Value"]).Split('#')[0];
            // No organisation is chosen: the card gives the account set's head office (AA_MarketingOrgan), and the user is saved.
            Assert.Equal("success", (string)admin.AjaxFrom("/SM/Privilege/UserCard.aspx?Action=add", "UserCard", "SaveCard",
                new { dto = new { action = "add", Code_Name = name, Name = name, Memo = "m", IdGroupDTOs = groupId, password = "secret1" } })["value"]);
            // A new session signs in as the new user. The four changes run in order: a wrong old
            // password is refused, the right one is accepted, and the replaced one is then
            // refused.
            var user = new WebSession().SignIn(name);
            Assert.Equal("原密码错误", ChangePassword(user, name, "secret2", "secret3"));
            Assert.Equal("", ChangePassword(user, name, "secret1", "secret2"));
            Assert.Equal("原密码错误", ChangePassword(user, name, "secret1", "secret3"));
            Assert.Equal("", ChangePassword(user, name, "secret2", "secret3"));
        }

        [Fact]
        public void RecoveryTriesItsMailAndTheCacheStatisticsListARemovableCache()
        {
            var admin = new WebSession().SignIn("admin");
            Assert.True((bool)admin.Ajax("_RecoverPasswordSet", "ChangeSystemPwdRecoverSet", new { email = "r" + Unique() + "@example.com" })["value"]);
            // The code is made; no mail server is set up, so the mail fails with its reason.
            Assert.StartsWith("邮件发送失败：", (string)admin.Ajax("_RecoverPassword", "SendVerCode", null)["value"]);
            // A wizard step keeps its state in a cache of the session's: the statistics list it, and it is removed by its prefix.
            string before = (string)admin.Ajax("cache", "CacheStatistic", null)["value"]["Data"];
            // An empty function list is enough for the step to make its cache entry.
            Assert.True((bool)admin.Ajax("FunctionEnabledSetController", "NextStepMethod", new { functions = new object[0] })["value"]);
            // Only lines new since the first statistics count. The entry is the session ID
            // followed by "CreateAccount", with 1 after the tab, and the key is the text before
            // the tab.
            string key = ((string)admin.Ajax("cache", "CacheStatistic", null)["value"]["Data"]).Split('\n')
                .Except(before.Split('\n')).Single(l => l == admin.SessionId + "CreateAccount\t1").Split('\t')[0];
            Assert.Contains("CreateAccount\t | System.Collections.Hashtable", (string)admin.Ajax("cache", "GetICache", new { searchKey = key })["value"]["Data"]);
            // Code "0" is the removal's success, and the same key is then answered with the
            // not-existing message.
            Assert.Equal("0", (string)admin.Ajax("cache", "RemoveCacheByProfix", new { profix = key })["value"]["Code"]);
            Assert.Equal("不存在的缓存名！", (string)admin.Ajax("cache", "GetICache", new { searchKey = key })["value"]["Message"]);
        }

        [Fact]
        public void TheFunctionStepKeepsTheChosenFunctionsForTheNextStepsAndTheFinishEnablesThem()
        {
            var admin = new WebSession().SignIn("admin");
            var functions = new[] { new { Name = "TUFO", Value = "1" } };
            Assert.True((bool)admin.Ajax("FunctionEnabledSetController", "NextStepMethod", new { functions })["value"]);
            // The step offers what it was given; a report function goes on to the options page (3).
            Assert.Equal("1", (string)admin.Ajax("FunctionEnabledSetController", "LoadData", null)["value"]["Functions"].Single(f => (string)f["Name"] == "TUFO")["Value"]);
            Assert.Equal(3, (int)admin.Ajax("FunctionEnabledMain", "GetNextPageNum", new { pageNum = 1 })["value"]);
            Assert.Equal("true", (string)admin.Ajax("FunctionEnabledFinishPage", "ToSaveFunctionEnabledSet", null)["value"]);
            // The wizard's choice is cleared; the account set holds the function enabled.
            var fresh = new WebSession().SignIn("admin");
            Assert.Equal("1", (string)fresh.Ajax("FunctionEnabledSetController", "LoadData", null)["value"]["Functions"].Single(f => (string)f["Name"] == "TUFO")["Value"]);
            // A name the account set doesn't know comes back as an error and not a value. It runs
            // last so no check above depends on its state.
            Assert.NotNull(admin.Ajax("FunctionEnabledSetController", "NextStepMethod", new { functions = new[] { new { Name = "NoSuch", Value = "1" } } })["error"]);
        }

        [Fact]
        public void BackupFoldersAreCheckedAndTheOptionsPrintInfoAndRestoreFileCheckAnswer()
        {
            var admin = new WebSession().SignIn("admin");
            string folder = Path.Combine(Path.GetTempPath(), "bak-" + Unique());
            Directory.CreateDirectory(folder);
            try
            {
                const string tip = "CommonPage_BackUpRestore_BackTip";
                // Null is the accepted answer. The backup tip and the plan editor share this
                // check.
                Assert.Null((string)admin.Ajax(tip, "CheckPath", new { path = folder })["value"]);
                Assert.Null((string)admin.Ajax("EditPlan", "CheckPath", new { path = folder })["value"]);
                // The database's own data folder is refused, and so is a folder that isn't there.
                Assert.StartsWith("不能备份到数据库的数据目录", (string)admin.Ajax(tip, "CheckPath", new { path = DataDirectory() })["value"]);
                Assert.Equal("Account1464", (string)admin.Ajax(tip, "CheckPath", new { path = Path.Combine(folder, "none") })["value"]);
                // A restore takes a zip archive that is on this server.
                File.WriteAllText(Path.Combine(folder, "plain.txt"), "not a backup");
                File.WriteAllBytes(Path.Combine(folder, "backup.zip"), new byte[] { 0x50, 0x4B, 3, 4, 20, 0 });
                // The answers seen here are 0 for the .zip, 2 for a text file and 1 for a path
                // that isn't there.
                Assert.Equal(0, (int)admin.Ajax("RestoreChoose", "CheckFileIsValidate", new { serverFilePath = Path.Combine(folder, "backup.zip") })["value"]);
                Assert.Equal(2, (int)admin.Ajax("RestoreChoose", "CheckFileIsValidate", new { serverFilePath = Path.Combine(folder, "plain.txt") })["value"]);
                Assert.Equal(1, (int)admin.Ajax("RestoreChoose", "CheckFileIsValidate", new { serverFilePath = Path.Combine(folder, "none.zip") })["value"]);
            }
            finally
            {
                // The recursive delete also removes the written files. The option checks below
                // don't need the folder.
                Directory.Delete(folder, true);
            }
            Assert.Equal("ok", (string)admin.Ajax("OptionSwitch", "BtnOK_Click", new { isChecked = true })["value"]);
            string info = "print-" + Unique();
            // The value is sent padded with spaces, and the page shows it trimmed.
            Assert.Null(admin.Ajax("SM_PrintAddtionalInfo", "Click", new { isChecked = true, val = " " + info + " " })["error"]);
            Assert.Contains("value=\"" + info + "\"", admin.Get("/SM/BackUpRestore/PrintAddtionalInfo.aspx"));
        }
        [Fact]
        public void TheArchiveLayoutsAreListedAndTheInventorysFreeItemsAreSavedAndReadBack()
        {
            var admin = new WebSession().SignIn("admin");
            string page = admin.Get("/SM/DocSet/BaseFilesSet.aspx");
            Assert.DoesNotContain("alert(", page);
            Assert.Contains("<option value=\"Inventory\">", page);
            var fields = admin.Ajax("DragDesign_BaseFilesSet", "GetVoucherMetaData", new { voucherName = "Inventory", tabName = "Basic", tabType = "TabInfo" })["value"];
            // A field's visibility may be changed where its layout allows it (the specification's), not the code's.
            Assert.True((bool)fields.Single(f => (string)f["Name"] == "Specification")["oVisible"]);
            Assert.False((bool)fields.Single(f => (string)f["Name"] == "Code")["oVisible"]);
            const string ns = "CommonPage_CardDesigner_CustomVoucherAdvanceDesign";
            string title = "t" + Unique();
            // Each row holds one property per name in Columns. The row's ID is "10-" followed by
            // its Name.
            var grid = new
            {
                Columns = new[] { "ID", "Name", "Title", "beUsed", "AutoAdd", "cValueFrom", "FieldType", "MaxLength", "ValueConcrete", "EnumName", "AllowEdit" },
                Rows = new[] { new { ID = "10-Freeitem9", Name = "Freeitem9", Title = title, beUsed = true, AutoAdd = false, cValueFrom = "Voucher8026", FieldType = "Decimal", MaxLength = "20", ValueConcrete = "", EnumName = "", AllowEdit = true } }
            };
            // 0 is a saved list. Freeitem9 lives on in the shared database, so the unique title
            // proves that the read-back shows this save.
            Assert.Equal(0, (int)admin.Ajax(ns, "SaveFreeItemListData", new { dtAjax = grid })["value"]);
            var item = admin.Ajax(ns, "GetFreeItemListData", new { voucherName = "Inventory" })["value"]["DataTable"].Single(r => (string)r["Name"] == "Freeitem9");
            Assert.Equal(title, (string)item["Title"]);
            // MaxLength is sent as the text "20" and comes back as a number.
            Assert.Equal(20, (int)item["MaxLength"]);
            Assert.Equal("Voucher8030", (string)item["cFieldType"]);
            Assert.True((bool)item["beUsed"]);
        }

        [Fact]
        public void ThePrintSettingsListTheFontEnumerations()
        {
            string page = new WebSession().SignIn("admin").Get("/SM/PrintSetting/FactorySetting.aspx");
            // (?s) lets '.' cross line breaks, and the lookahead stops the match at that select's
            // end, so the option must belong to that list.
            Assert.Matches("(?s)<select name=\"ddl_IF_VALUE\"((?!</select>).)*<option value=\"14\">14</option>", page);
            Assert.Matches("(?s)<select name=\"ddl_RF\"((?!</select>).)*<option value=\"黑体\">黑体</option>", page);
        }

        [Fact]
        public void TheLogSettingsAreKeptAndTheClearingTaskWritesTheOlderEntriesToTheBackupFolder()
        {
            var admin = new WebSession().SignIn("admin");
            Assert.DoesNotContain("alert(", admin.Get("/SM/RunManage/LogSetting.aspx"));
            // The folder isn't made here. The save makes it, which is why the cleanup first checks
            // that it exists.
            string folder = Path.Combine(Path.GetTempPath(), "bak-log-" + Unique());
            try
            {
                // Kept for no day: the task at once writes the log (this save's entry too) to a file in the folder.
                Assert.Equal("true", (string)admin.Ajax("LogSetting", "SaveLogSetting", new { bakPath = folder, keepDays = 0, clearMode = "Confirm", takeEffectAfterSave = true })["value"]);
                // Single requires exactly one log file in the folder.
                Assert.Contains("SYS0203", File.ReadAllText(Directory.GetFiles(folder, "OperationLog_*.txt").Single()));
                Assert.Contains("value=\"" + folder + "\"", admin.Get("/SM/RunManage/LogSetting.aspx"));
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void AMailCheckReportsTheFailureOfAServerThatIsNotThere()
        {
            // Nothing is expected to answer on port 9 of this machine, so the check reports a
            // failure.
            string answer = (string)new WebSession().SignIn("admin").Ajax("MessageSetting", "EmailSendCheck", new { server = "127.0.0.1", add = "a@example.com", pwd = "p", smtpPort = "9" })["value"];
            Assert.StartsWith("msgcenter0087<br/>", answer);
            // The failure's own reason follows the code.
            Assert.True(answer.Length > "msgcenter0087<br/>".Length);
        }

        [Fact]
        public void AUserDefinedArchiveIsExportedAndImportedFromItsWorkbook()
        {
            // The ID falls between 1,000,000,000 and 1,999,999,999; ticks ending in 123456789 give
            // 1123456789. The archive and its column share it.
            long id = DateTime.Now.Ticks % 1000000000 + 1000000000;
            string name = "UDA" + id;
            Web.Sql("insert into AA_UserDefineArticleDict (id, name, title, menucode) values (@id, 'UDA' || @id, '档案' || @id, 'UDA01')", id);
            Web.Sql("insert into AA_UserDefineArticleColumn (id, idarticledict, name, title, fieldtype) values (@id, @id, 'Shade', '色调', 'String')", id);
            try
            {
                var admin = new WebSession().SignIn("admin");
                // The head office's user sees the base records, with the archive among them.
                Assert.Contains("<td>档案" + id + "</td><td>" + name + "</td><td>6</td>", admin.Get("/SM/DTS/SYSExportData.aspx?group=BaseRecord"));
                // A template's Value is the archive's name, a comma, then 6.
                Assert.Contains(name + ",6", admin.Ajax("Lanmeria.EAP.RWS.UIP.SM.DTS.DownLoadTemplate", "LoadTemplates", new { value = "BaseRecord" })["value"].Select(n => (string)n["Value"]));
                // Two rows: the second has no name, which each record needs.
                var saved = admin.Upload("Lanmeria.EAP.RWS.UIP.BaseInfo.UserDefineArticle.UDAImportData.ashx?articleName=" + name + "&importType=Article",
                    "btnImport_Click", "UpLoadControl", "colors.xlsx", Web.Workbook(new[] { "编码", "名称", "色调" }, new[] { "01", "Red", "dark" }, new[] { "02", "", "light" }))["value"];
                // The page's message is shown when the code isn't "0".
                Assert.True((string)saved["Code"] == "0", (string)saved["Message"]);
                string log = admin.Get("/SM/DTS/ImportOperateLog.aspx?needlog=false");
                // The quotes around 1 come back HTML-encoded.
                Assert.Contains("returnValue = &#39;1&#39;", log);
            }
            finally
            {
                // The column row goes before the archive row it points to.
                Web.Sql("delete from AA_UserDefineArticleColumn where id = @id", id);
                Web.Sql("delete from AA_UserDefineArticleDict where id = @id", id);
            }
        }

    }
}
