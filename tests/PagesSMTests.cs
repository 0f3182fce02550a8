using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>008's system management pages (SM), through the page handler and AjaxPro. Sign-in is not rebuilt: over HTTP
    /// no user is signed in, and the pages' checks of one refuse as their code does.</summary>
    // Its coding rule test saves voucher coding rules, as PagesHostTests' does: a save holds the function SYS0701,
    // and another session's save at that moment is refused (MutexException), so the two classes run apart.
    [Collection("Voucher coding rule saves")]
    public class PagesSMTests
    {
        private static void Opens(string path, params string[] ids)
        {
            string html = Web.Get(path);
            foreach (string id in ids)
            {
                Assert.Contains("id=\"" + id + "\"", html);
            }
        }

        [Fact]
        public void BackupPagesSaveOnlyForASignedInUserAndFindNoKey()
        {
            Opens("/SM/BackUpRestore/OptionSwitch.aspx", "IsCollectLog");
            // With no user signed in its code hands the fault to the exception handler and answers "" (not saved).
            Assert.Equal("", (string)Web.Ajax("OptionSwitch", "BtnOK_Click", new { isChecked = true })["value"]);
            // The backup page asks the licence service (007's DogService, through IDogWrapper): no hardware key here.
            Assert.False((bool)Web.Ajax("CommonPage_BackUpRestore_BackTip", "IsHasDog", null)["value"]);
        }

        [Fact]
        public void BackupPlanPagesOpen()
        {
            Opens("/SM/BackupPlan/SMList.aspx", "grid", "DropDownComboList");
            Opens("/SM/BackupPlan/InitServices.aspx", "results");
        }

        [Fact]
        public void GridPagesOpenWithTheirControls()
        {
            Opens("/SM/MultiCompany/MultiCompany.aspx", "grid", "Resources.Account.NoRevocationSureDel");
            Opens("/SM/PosManage/PosManage.aspx", "Account", "Store", "Status", "grid");
            Opens("/SM/PrintSetting/PrintSetting.aspx", "SettingGrid", "Calculator", "Resources.Voucher.Voucher8135");
            Opens("/SM/SetupAccount/FunctionEnabledSet.aspx", "FunctionEnabledGrid", "ButtonCancel");
            Opens("/SM/SetupAccount/BusinessProcess.aspx", "radSAWorkflow_Divide", "radPUWorkflow_Divide", "ButtSave");
        }

        [Fact]
        public void PrivilegeFirstPageDeletesGroupsAsItsCodeSays()
        {
            Opens("/SM/Privilege/First.aspx", "GroupAdd", "UserDel", "btnAuth", "Resources.Privilege.UserDelConfirm");
            // Group 15 belongs to the public cloud: refused before the service is asked.
            Assert.Equal(3, (int)Web.Ajax("First", "DeleteGroup", new { GroupID = "15" })["value"]);
            string unknown = "g-" + Guid.NewGuid();
            Assert.Equal(2, (int)Web.Ajax("First", "DeleteGroup", new { GroupID = unknown })["value"]);
            Assert.False((bool)Web.Ajax("First", "ExistedGroupName", new { groupID = unknown })["value"]);
            // The user/group dialog answers the code and name that it was opened with.
            string dialog = Web.Get("/SM/Privilege/UserDialog.aspx?Code=g7&Name=Sales&Action=modify");
            Assert.Contains("<span id=\"Code\" data-result=\"ReplaceText\">g7</span>", dialog);
            Assert.Contains("<span id=\"Name\" data-result=\"ReplaceText\">Sales</span>", dialog);
        }

        [Fact]
        public void LogSettingBackupPathOpens()
        {
            Opens("/SM/RunManage/LogSettingBackupPath.aspx", "btnOK", "btnCancel");
        }

        [Fact]
        public void CodingSettingPagesOpen()
        {
            Opens("/SM/CodingSetting/Main.aspx", "RadTabStrip1", "Tab1", "PageView2", "helpContainer", "Resources:SM,SM_VoucherCoding_title");
            Opens("/SM/CodingSetting/TransferredCode.aspx", "gridTransferredCode");
        }

        [Fact]
        public void ConfigUserDefineItemOpensAndRefusesARepeatedKey()
        {
            Opens("/SM/UserDefineItem/_ConfigUserDefineItem.aspx", "btnSave", "btnCancel");
            // Each key of the list becomes a dictionary key: a repeated one fails before any configuration runs.
            var answer = Web.Ajax("CommonPage_CardDesigner_ConfigUserDefineItem", "ConfigUserDef", new
            {
                fieldName = "priuserdefine1", voucherName = "SA01", dtoName = "SaleOrderDTO", type = "TabInfo",
                jsonStr = "[{\"key\":\"a\",\"value\":true},{\"key\":\"a\",\"value\":false}]"
            });
            Assert.Equal("System.ArgumentException", (string)answer["error"]["Type"]);
        }

        [Fact]
        public void MessageTemplateSearchOpens()
        {
            Opens("/SM/MessageCenter/SearchTemplate.aspx", "Fliter", "SimpleSearch", "btCancle");
        }

        [Fact]
        public void ExportOperateLogOpensForAnExportSession()
        {
            Opens("/SM/DTS/ExportOperateLog.aspx?sid=" + Guid.NewGuid().ToString("N"), "PanelLog", "ButtDownFile", "BtnLog");
        }
    
        [Fact]
        public void EnumPagesOpenForASignedInUser()
        {
            var session = new WebSession().SignIn("alice");
            string html = session.Get("/SM/Enum/RefFreeEnumFiles.aspx");
            Assert.Contains("id=\"tgEnumValues\"", html);
            Assert.Contains("id=\"divPager\"", html);
            Assert.DoesNotContain("Exception", html);
        }
        [Fact]
        public void BackupPlanIsAddedAndAMissingFolderRefused()
        {
            var session = new WebSession().SignIn("hsm-planner");
            Assert.Contains("id=\"tbPlanID\"", session.Get("/SM/BackUpRestore/editplan.aspx"));
            int number = new Random().Next(100000, 999999);
            string id = (string)session.Ajax("EditPlan", "AddPlan", new
            {
                planid = number, planname = "nightly", path = "/tmp", period = "", scheduleType = "daily", occursDays = 1,
                year = 2026, month = 1, day = 2, hour = 3, minute = 4, second = 0, occursHours = 0, saveDays = 7, isActive = true
            })["value"];
            Assert.True((bool)session.Ajax("EditPlan", "CheckExistID", new { id })["value"]);
            Assert.True((bool)session.Ajax("EditPlan", "CheckExistPlanNum", new { num = number.ToString() })["value"]);
            Assert.False((bool)session.Ajax("EditPlan", "CheckExistPlanNum", new { num = (number + 1).ToString() })["value"]);
            // A backup folder that does not exist on the (local) backup server is refused with the page's message.
            Assert.Equal("Account1456", (string)session.Ajax("EditPlan", "CheckPath", new { path = "/no/such/folder" })["value"]);
        }

        [Fact]
        public void DataImportPagesOpenAndAFileOutsideTemplatesIsLeft()
        {
            Opens("/SM/DTS/DownLoadTemplate.aspx", "ButtOk", "ButtCancel");
            Opens("/SM/DTS/ImportOperateLog.aspx", "PanelLog", "BtnDownLog", "BtnClose");
            string outside = System.IO.Path.GetTempFileName();
            Assert.Null(Web.Ajax("DTS_ImportOperateLog", "DeleteFileName", new { fileName = outside })["error"]);
            Assert.True(System.IO.File.Exists(outside));
            System.IO.File.Delete(outside);
        }

        [Fact]
        public void SmsIsNotSentWithoutSmsSettingsAndTheTemplateCardOpens()
        {
            var session = new WebSession().SignIn("hsm-sms");
            string sms = session.Get("/SM/MessageCenter/SMSTemplate/SendSMS.aspx");
            Assert.Contains("id=\"txtReceivedPhoneNo\"", sms);
            Assert.Contains("id=\"txtSendContent\"", sms);
            Assert.Equal("1:msgcenter0167", (string)session.Ajax("SendSMS", "SendMsg", new { phoneNo = "13800000000", content = "hello" })["value"]);
            // The template card takes the first of the comma-separated values that it is opened with.
            string card = session.Get("/SM/MessageCenter/TemplateSetting.aspx?Flag=add,edit&id=7");
            Assert.Contains("<span id=\"this.flag\" data-result=\"ReplaceText\">add</span>", card);
            Assert.Contains("id=\"templateContent\"", card);
        }

        [Fact]
        public void PagesOpenOneAfterAnotherInOneSession()
        {
            // Each page releases the session's lock when it ends: a second page of the same session does not wait for it.
            var session = new WebSession().SignIn("hsm-enum");
            Assert.Contains("<form", session.Get("/SM/Enum/AddFreeEnumFile.aspx"));
            Assert.Contains("id=\"tgEnumValues\"", session.Get("/SM/Enum/RefFreeEnumFiles.aspx"));
        }
        [Fact]
        public void BackupFoldersAndFilesOnTheServerAreListed()
        {
            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hsm-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "empty"));
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "full"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(root, "full", "note.txt"), "x");
            System.IO.File.WriteAllText(System.IO.Path.Combine(root, "001.zip"), "x");
            System.IO.File.WriteAllText(System.IO.Path.Combine(root, "readme.txt"), "x");
            try
            {
                // The backup path tree: each folder, a leaf where it holds nothing.
                var folders = Web.Ajax("SettingBackup", "LoadTreeNodes", new { value = root })["value"];
                Assert.Equal(new[] { "empty:True", "full:False" }, folders.Select(n => n["Text"] + ":" + n["IsLeaf"]).ToArray());
                // The upgrade's backup file choice: the folders, and the backup (zip) files as leaves.
                var files = Web.Ajax("BackupFileOnServer", "LoadTreeNode", new { backpath = root })["value"];
                Assert.Equal(new[] { "empty", "full", "001.zip" }, files.Select(n => (string)n["Text"]).ToArray());
                Assert.True((bool)files.Last()["IsLeaf"]);
            }
            finally
            {
                System.IO.Directory.Delete(root, true);
            }
        }
        [Fact]
        public void FinanceTerminalProcessOpensAndRefusesWithNoUser()
        {
            Opens("/SM/TerminalProcess/FITerminalProcess.aspx", "gridPeriodData", "ddlYear", "lblFirstNoTerminalPeriod", "btnExit");
            // With no user in the session its check answers "6" before any period is read.
            Assert.Equal("6", (string)Web.Ajax("CommonPage_TerminalProcess_FITerminalProcess", "FITerminalProcessCheck",
                new { IsTerminal = true, marketingOrgId = 1 })["value"]);
        }

        [Fact]
        public void FinanceTerminalProcessDoesTheFirstOpenPeriodAndUndoesIt()
        {
            const string ns = "CommonPage_TerminalProcess_FITerminalProcess";
            var session = new WebSession().SignIn("hsm-terminal");
            string page = session.Get("/SM/TerminalProcess/FITerminalProcess.aspx");
            Assert.DoesNotContain("alert(", page);
            // The year that the page selects, and the first period not yet processed that its refresh shows.
            int year = int.Parse(System.Text.RegularExpressions.Regex.Match(page, "<option selected=\"selected\" value=\"(\\d+)\"").Groups[1].Value);
            Func<string, string> period = key => System.Text.RegularExpressions.Regex.Match((string)session.Ajax(ns, "Refresh",
                new { currentYear = year, marketingOrgId = 1 })["value"]["Data"][key], @"\d{4}\.\d\d$").Value;
            string open = period("NoTerminalPeriodText");
            // Nothing processed yet: the undo is refused ("4"); the process passes its check and does the period.
            Func<bool, string> check = terminal => (string)session.Ajax(ns, "FITerminalProcessCheck", new { IsTerminal = terminal, marketingOrgId = 1 })["value"];
            Assert.Equal("4", check(false));
            Assert.Equal("0", check(true));
            var call = new { isAuto = false, url = "http://127.0.0.1/erp/SM/TerminalProcess/FITerminalProcess.aspx?taskid=j97#", marketingOrgId = 1 };
            Assert.Equal("", (string)session.Ajax(ns, "TerminalProcess", call)["value"]);
            Assert.Equal("TerminalProcessSucceed", (string)session.Ajax(ns, "GetState", new { isTerminalProcess = true })["value"]["StateCode"]);
            Assert.Equal(open, period("TerminalPeriodText"));
            Assert.NotEqual(open, period("NoTerminalPeriodText"));
            // Undone, the period is the first open one again.
            Assert.Equal("0", check(false));
            Assert.Equal("", (string)session.Ajax(ns, "UnTerminalProcess", call)["value"]);
            Assert.Equal("", (string)session.Ajax(ns, "GetState", new { isTerminalProcess = false })["value"]["ExcptionMessage"]);
            Assert.Equal(open, period("NoTerminalPeriodText"));
            session.Ajax(ns, "ClearMutexAsClose", new { requestUrl = call.url });
        }

        [Fact]
        public void AccountDownloadRefusesAnEmptyChoice()
        {
            var session = new WebSession().SignIn("hsm-download");
            // A user who is no administrator: the page ends before its controls.
            Assert.DoesNotContain("id=\"AccountGrid\"", session.Get("/SM/SetupAccount/DownloadAccount.aspx"));
            Assert.Equal("AtleastChoiceAnAccount", (string)session.Ajax("DownloadAccount", "DownLoadAccount", new { accounts = " " })["value"]);
            Assert.Equal("", (string)session.Ajax("DownloadAccount", "GetResult", null)["value"]);
        }
        [Fact]
        public void FreeItemDesignOpensAndAsksAnAnonymousCallerToSignIn()
        {
            // With no user the page opens with its controls and an alert to sign in; a signed-in user gets none.
            string anonymous = Web.Get("/SM/FreeItem/CustomVoucherAdvanceDesign.aspx");
            Assert.Contains("id=\"RadTabStrip1\"", anonymous);
            Assert.Contains("Common1001", anonymous);
            var session = new WebSession().SignIn("hsm-freeitem");
            string page = session.Get("/SM/FreeItem/CustomVoucherAdvanceDesign.aspx");
            Assert.Contains("id=\"btnSave\"", page);
            Assert.DoesNotContain("Common1001", page);
            // No other session holds the design: its mutex check answers no error.
            Assert.Equal("", (string)session.Ajax("CommonPage_CardDesigner_CustomVoucherAdvanceDesign", "GetMutexError", null)["value"]);
        }

        [Fact]
        public void PeriodCarryForwardOpensWithNoAccountSetAndRefusesAShortAccount()
        {
            var session = new WebSession().SignIn("hsm-carry");
            string page = session.Get("/SM/PeriodCarryForward/PeriodCarryForward.aspx");
            // No account set: the one item says so, and the new account number is as long as the service's numbers.
            Assert.Contains("<option value=\"0\">", page);
            Assert.Contains("maxlength=\"3\" name=\"tbNewAccountCode\"", page);
            Assert.DoesNotContain("alert(", page);
            // The page cleared the carry-forward state: no message, not done, no fault.
            Assert.Equal(",False,False", (string)session.Ajax("CommonPage_CarryForward_CarryForward", "GetStateMessage", null)["value"]);
            Assert.False((bool)session.Ajax("CommonPage_CarryForward_CarryForward", "ValidateCancelCarryForward", new { accountInfo = "001,a" })["value"]);
            // A carry-forward that fails answers its error: here no period end was done.
            Assert.Equal("未进行过期末处理，不能进行期间结转", (string)session.Ajax("CommonPage_CarryForward_CarryForward", "StartPeriodCarryForward", new { accountCode = "1,a,b,nods",
                newAccountCode = "2", newAccountName = "n", periodID = "1", cfDetailGL = 0, cfDetailArap = 0, hiddenSale = "false", hiddenStock = "false" })["error"]["Message"]);
        }

        [Fact]
        public void BaseFilesSetOpensAndRefusesAnUnknownTabType()
        {
            var session = new WebSession().SignIn("hsm-docset");
            string page = session.Get("/SM/DocSet/BaseFilesSet.aspx");
            Assert.Contains("id=\"rcbBaseFiles\"", page);
            Assert.Contains("id=\"RadTabStrip1\"", page);
            Assert.Equal("", (string)session.Ajax("DragDesign_BaseFilesSet", "GetMutexError", null)["value"]);
            var refused = session.Ajax("DragDesign_BaseFilesSet", "GetVoucherMetaData", new { voucherName = "Inventory", tabName = "t", tabType = "Other" });
            Assert.Equal(JTokenType.Null, refused["value"].Type);
        }

        [Fact]
        public void AdministratorPagesPassTheirCheckAndAPlainUserIsRefused()
        {
            // The sign-in makes the user named admin the system's administrator; the pages refuse anyone else.
            var admin = new WebSession().SignIn("admin");
            Assert.Contains("id=\"AccountGrid\"", admin.Get("/SM/SetupAccount/DownloadAccount.aspx"));
            Assert.Contains("id=\"btnOk\"", admin.Get("/SM/BackUpRestore/AccBackTip.aspx"));
            Assert.False((bool)admin.Ajax("AccBackTip", "IsDechRds", null)["value"]);
            var plain = new WebSession().SignIn("hsm-plain");
            Assert.DoesNotContain("id=\"AccountGrid\"", plain.Get("/SM/SetupAccount/DownloadAccount.aspx"));
            Assert.Equal("Ufida.T.EAP.ErrorInfo.SessionException", (string)plain.Ajax("AccBackTip", "IsDechRds", null)["error"]["Type"]);
            Assert.Equal("Ufida.T.EAP.ErrorInfo.SessionException", (string)plain.Ajax("AccBackTip", "BackAccountAsync", new { backPath = "/tmp/", isOss = false })["error"]["Type"]);
            Assert.Equal("Ufida.T.EAP.ErrorInfo.SessionException", (string)plain.Ajax("DownloadAccount", "DownLoadAccount", new { accounts = "1" })["error"]["Type"]);
        }

        [Fact]
        public void SetupWizardPagesOpenAndThePagesAfterTheOptionsAdvanceByOne()
        {
            var session = new WebSession().SignIn("hsm-wizard");
            Assert.Contains("id=\"StartDate\"", session.Get("/SM/SetupAccount/CreateAccount/CreateAccountDurationEdit.aspx"));
            Assert.Contains("id=\"ButtonPre\"", session.Get("/SM/SetupAccount/FunctionEnabledFinishPage.aspx"));
            Assert.Equal("", (string)session.Ajax("FunctionEnabledFinishPage", "GetResult", null)["value"]);
            Assert.Equal(6, (int)session.Ajax("FunctionEnabledMain", "GetNextPageNum", new { pageNum = 5 })["value"]);
        }

        [Fact]
        public void SetupWizardWithNoFunctionsKeptSkipsTheBusinessProcessAndOptionPages()
        {
            // No function step has kept the chosen functions in this session: no function asks for either page.
            var session = new WebSession().SignIn("hsm-wizard-" + Guid.NewGuid().ToString("N"));
            Assert.Equal(4, (int)session.Ajax("FunctionEnabledMain", "GetNextPageNum", new { pageNum = 1 })["value"]);
            Assert.Equal(1, (int)session.Ajax("FunctionEnabledMain", "GetBackPageNum", new { pageNum = 3 })["value"]);
        }

        [Fact]
        public void MassModifyReceiversOpensAndTellsWhetherTheSessionHasAUser()
        {
            Assert.Contains("id=\"txtNewEmail\"", Web.Get("/SM/MessageCenter/MassModifyReceivers/MassModifyReceivers.aspx"));
            Assert.Equal("sessionnull", (string)Web.Ajax("MassModifyReceivers", "CheckSessionTimeout", null)["value"]);
            var session = new WebSession().SignIn("hsm-receivers");
            Assert.Equal("sessionnotnull", (string)session.Ajax("MassModifyReceivers", "CheckSessionTimeout", null)["value"]);
            // The message card opens empty, with its priority list and title.
            string card = session.Get("/SM/MessageCenter/InternalMessageCard.aspx");
            Assert.Contains("id=\"rcbMessagePriority\"", card);
            Assert.Contains("id=\"txtMessageTitle\"", card);
        }

        [Fact]
        public void UserDefineItemPagesOpenAndTheNewItemRefusesTextThatIsNotJson()
        {
            Opens("/SM/UserDefineItem/UserDefineItems.aspx", "RadTabStrip1", "btnAdd", "btnConfigure", "btnSave");
            Opens("/SM/UserDefineItem/ExtendUserDefineItem.aspx", "ctTitle", "ctFieldType", "RadioPri");
            // The item the page edits comes as JSON: other text is refused before any voucher is looked up.
            var answer = Web.Ajax("CommonPage_CardDesigner_ExtendUserDefineItem", "GetCurrentDTO",
                new { dtoName = "SaleOrderDTO", voucherName = "SA01", jsonStr = "not json" });
            Assert.Equal("Newtonsoft.Json.JsonReaderException", (string)answer["error"]["Type"]);
        }

        [Fact]
        public void UserCardOpensAndWarnsAUserWhoDoesNotManageTheAccountSet()
        {
            string card = new WebSession().SignIn("uc-" + Guid.NewGuid().ToString("N")).Get("/SM/Privilege/UserCard.aspx");
            Assert.Contains("id=\"card\"", card);
            Assert.Contains("$T.Bap.UI.Toolbar.Create('toolbarContainer'", card);
            Assert.Contains("alert('非法操作')", card);
        }

        [Fact]
        public void GroupAndUserCardsOpenForTheAdministratorWithTheirLayouts()
        {
            // The signed-in system administrator manages the account set: both cards pass the privilege pages' check.
            var admin = new WebSession().SignIn("admin");
            string group = admin.Get("/SM/Privilege/GroupCard.aspx?Action=add");
            Assert.Contains("id=\"Memo\"", group);
            // The headquarters field shows only where marketing organisations are set up (IsSetupMarketOrgan: not here).
            Assert.DoesNotContain("id=\"IsHeadQuarters\"", group);
            Assert.Contains("<span id=\"action\" data-result=\"ReplaceText\">add</span>", group);
            // A group or a user that no one holds is refused as the page refuses it.
            Assert.Contains("该组不存在或已经被删除", admin.Get("/SM/Privilege/GroupCard.aspx?Action=modify&GroupID=g-" + Guid.NewGuid().ToString("N")));
            Assert.Contains("该用户不存在或已经被删除", admin.Get("/SM/Privilege/UserCard.aspx?Action=modify&UserID=u-" + Guid.NewGuid().ToString("N")));
            string user = admin.Get("/SM/Privilege/UserCard.aspx");
            Assert.Contains("id=\"IdUserType\"", user);
            Assert.DoesNotContain("非法操作", user);
        }

        [Fact]
        public void EnumItemIsAddedWithTheNextCodeAndARepeatedCodeOrNameIsRefused()
        {
            var session = new WebSession().SignIn("hsm-enumitem");
            string name = "E" + Guid.NewGuid().ToString("N");
            // Opening the item card for an enumeration names it; the card's title is the enumeration's.
            Assert.Matches("<title>\\s*" + name + "\\s*</title>", session.Get("/SM/Enum/RefFreeEnumItemEdit.aspx?EnumName=" + name));
            var saved = session.Ajax("CommonPage_RefFreeEnumItemEdit", "Save", new { strEnumName = name, rtbCode = "", rtbName = "Red" })["value"];
            Assert.Equal("0", (string)saved["Code"]);
            Assert.Contains("strCode='01'", (string)saved["Message"]);
            Assert.Equal("102", (string)session.Ajax("CommonPage_RefFreeEnumItemEdit", "Save", new { strEnumName = name, rtbCode = "01", rtbName = "Blue" })["value"]["Code"]);
            // A full-width name is taken as its half-width twin, and compared without case.
            Assert.Equal("103", (string)session.Ajax("CommonPage_RefFreeEnumItemEdit", "Save", new { strEnumName = name, rtbCode = "", rtbName = "\uFF52\uFF45\uFF44" })["value"]["Code"]);
            Assert.Equal("101", (string)session.Ajax("CommonPage_RefFreeEnumItemEdit", "Save", new { strEnumName = "no-" + name, rtbCode = "", rtbName = "x" })["value"]["Code"]);
            // The enumeration list offers it.
            Assert.Contains(name, session.Get("/SM/Enum/RefEnumFiles.aspx"));
        }

        [Fact]
        public void CodingRuleIsSavedAndReadBackAndAPageUrlWithoutItsArgumentsIsRefused()
        {
            var session = new WebSession().SignIn("hsm-coding");
            long id = Web.NewKey();
            Web.Sql("insert into SM_VoucherType(id, code, name) values (@id, 'T' || @id, 'Sale order')", id);
            try
            {
                var rule = new { ID = id, StartOrdenalNumber = 5 };
                Assert.Equal("true", (string)session.Ajax("CodingSetting", "Save", new { url = "/SM/CodingSetting/CodingSetting.aspx?type=voucher&r=1", dto = rule })["value"]);
                var saved = session.Ajax("CodingSetting", "GetCodingTypeDTO", new { nodeValue = id.ToString() })["value"];
                Assert.Equal("T" + id, (string)saved["Code"]);
                Assert.Equal(5, (int)saved["StartOrdenalNumber"]);
                // The lock's key is cut from the page's URL at its last '&': a URL without one is refused with the fault's text.
                Assert.NotEqual("true", (string)session.Ajax("CodingSetting", "Save", new { url = "/SM/CodingSetting/CodingSetting.aspx", dto = rule })["value"]);
            }
            finally
            {
                Web.Sql("delete from SM_VoucherType where id = @id", id);
            }
        }

        [Fact]
        public void GroupIsSavedFromItsCardAndReadBackAndAnOverlongMemoOrARepeatedNameIsRefused()
        {
            var admin = new WebSession().SignIn("admin");
            string name = "grp-" + Guid.NewGuid().ToString("N");
            const string card = "/SM/Privilege/GroupCard.aspx?Action=add";
            // A memo over 50 characters is refused ("3") before the group service is asked.
            Assert.Equal("3", (string)admin.AjaxFrom(card, "GroupCard", "SaveCard", new { dto = new { action = "add", Name = name, Memo = new string('m', 51) } })["value"]);
            Assert.Equal("1", (string)admin.AjaxFrom(card, "GroupCard", "SaveCard", new { dto = new { action = "add", Name = name, Memo = "first" } })["value"]);
            Assert.Equal("0", (string)admin.AjaxFrom(card, "GroupCard", "SaveCard", new { dto = new { action = "add", Name = name, Memo = "again" } })["value"]);
            // The user tree lists it as a group; its card opens with what was saved.
            var node = admin.Ajax("First", "LoadTreeNodes", new { value = "root" })["value"].Single(n => (string)n["Text"] == name);
            string id = ((string)node["Value"]).Split('#')[0];
            Assert.EndsWith("#Group", (string)node["Value"]);
            string opened = admin.Get("/SM/Privilege/GroupCard.aspx?Action=modify&GroupID=" + id);
            Assert.Contains("value=\"" + name + "\" id=\"Name\"", opened);
            Assert.Contains("value=\"first\" id=\"Memo\"", opened);
            // The privilege main page opens on the group's rights.
            Assert.Contains("<span id=\"lblAuthName\">" + name + "</span>", admin.Get("/SM/Privilege/Main.aspx?Type=Group&ID=" + id));
        }

        [Fact]
        public void NewUserWithAQuoteInItsPersonsNameIsRefusedByTheCard()
        {
            var admin = new WebSession().SignIn("admin");
            string name = "uc-" + Guid.NewGuid().ToString("N").Substring(0, 20);
            // A person's name with a quote is looked up as text, then refused by the card's own check.
            Assert.Equal("姓名包含非法字符“'”", (string)admin.AjaxFrom("/SM/Privilege/UserCard.aspx?Action=add", "UserCard", "SaveCard",
                new { dto = new { action = "add", Code_Name = "o'" + name, Name = name } })["value"]);
        }

        [Fact]
        public void RightsPagesOpenForAnActorAndAnUnpaidAccountSetHasNoUsersToAdd()
        {
            var admin = new WebSession().SignIn("admin");
            string actor = "a-" + Guid.NewGuid().ToString("N");
            string grid = admin.Get("/SM/Privilege/AuthGrid.aspx?treeId=SA&includeField=0&actorType=user&actorID=" + actor);
            Assert.Contains("<span id=\"actorID\" data-result=\"ReplaceText\">" + actor + "</span>", grid);
            Assert.DoesNotContain("alert(", grid);
            string control = admin.Get("/SM/Privilege/ControlPage.aspx?menucode=SA01&actorType=user&actorID=" + actor);
            Assert.Contains("<span id=\"menucode\" data-result=\"ReplaceText\">SA01</span>", control);
            Assert.DoesNotContain("alert(", control);
            // The rights list names the actor it was opened for, HTML-encoded.
            Assert.Contains("：&lt;Bob&gt;", admin.Get("/SM/Privilege/UserAuthList.aspx?ID=" + actor + "&text=%3CBob%3E"));
            // No menu here has a control page of its own.
            Assert.Equal("-1", (string)admin.Ajax("AuthGrid", "CheckControlPage", new { menuCode = "SA01" })["value"]);
            // The purchase licenses no user (billing answers unpaid): none can be added.
            Assert.Equal(0, (int)admin.Ajax("First", "GetUserNum", null)["value"]);
            Assert.Contains("授权用户数：0个", (string)admin.Ajax("First", "GetUserMsg", null)["value"]);
        }

        [Fact]
        public void PagesThatTheRewriteLeavesToTheirOwnClassesOpenAndAMailWithNoAccountSetIsRefused()
        {
            // MustUseAspxPage keeps these pages from the RWS API: the download page answers a file name it doesn't know with its empty form.
            Assert.Contains("action=\"download.aspx?f=x\"", Web.Get("/SM/SetupAccount/download.aspx?f=x"));
            // A mailed message's handler finds no account set for the data source that the mail posts, and says so.
            Assert.Contains(">msgcenter0003</span>", Web.Get("/SM/MessageCenter/Handler.aspx"));
        }

        [Fact]
        public void FactorySettingOpensOnTheSavedSizesAndListsEverySizeOnce()
        {
            var session = new WebSession().SignIn("hsm-factory-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("CommonSaveSuccess", (string)session.Ajax("SM_FactorySetting", "Click",
                new { vouFontName = "1", vouFontSize = "12", rptFontName = "2", rptFontSize = "10.5" })["value"]);
            string page = session.Get("/SM/PrintSetting/FactorySetting.aspx");
            foreach (var list in new[] { new[] { "ddl_IF_VALUE", "12" }, new[] { "ddl_RF_VALUE", "10.5" } })
            {
                string options = System.Text.RegularExpressions.Regex.Match(page, "(?s)<select name=\"" + list[0] + "\".*?</select>").Value;
                Assert.Contains("<option value=\"8\">8</option>", options);
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(options, "value=\"" + list[1] + "\"").Cast<System.Text.RegularExpressions.Match>());
                Assert.Contains("<option selected=\"selected\" value=\"" + list[1] + "\">" + list[1] + "</option>", options);
            }
        }

        [Fact]
        public void FactorySettingSavesThePrintFontsAndOpensWithThem()
        {
            var session = new WebSession().SignIn("hsm-factory");
            // The fonts are kept as account options ("size;name"); the page opens once they hold one.
            Assert.Contains("CommonSaveSuccess", (string)session.Ajax("SM_FactorySetting", "Click",
                new { vouFontName = "1", vouFontSize = "9", rptFontName = "2", rptFontSize = "10" })["value"]);
            string page = session.Get("/SM/PrintSetting/FactorySetting.aspx");
            foreach (string id in new[] { "ddl_IF", "ddl_IF_VALUE", "ddl_RF", "ddl_RF_VALUE", "btn_Submit" })
            {
                Assert.Contains("id=\"" + id + "\"", page);
            }
        }
    }
}
