/*
 * Drives these pages as a browser would: Web.Get fetches a page's HTML, Web.Ajax and
 * WebSession.Ajax call a page's AjaxPro method and read the JSON reply's "value" or "error", and
 * WebSession.SignIn gives later calls a signed-in user. Names built by Unique keep saved settings,
 * users and keys apart from those of earlier runs. Rows that a test needs are written with Web.Sql
 * under an id drawn at random and deleted in a finally block, so a failed assertion still removes
 * them. Some tests call in a set order, as when a right is checked before and after it is granted.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Part 008's root, DST, GZQ, Portal, UA, UFAQD and WorkFlow pages through the page handler and AjaxPro.</summary>
    public class PagesPortalTests
    {
        /// <summary>
        /// Returns the first ten of the 32 hex digits of a new GUID, so each call gives a fresh
        /// business code, user name or key id with no dashes in it.
        /// </summary>
        private static string Unique()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        [Fact]
        public void RootPagesOpenAndTheLogLevelIsSet()
        {
            Assert.Contains("id=\"OutPutInfo\"", Web.Get("/cache_statistic.aspx"));
            Assert.Contains("id=\"Resources.Login.Login1043\"", Web.Get("/ChangePassword.aspx"));
            // The reply's value holds Code and Data; "3" lies inside the 0 to 5 range that the
            // next test probes, so Code is "0" and Data echoes the level that was set.
            var answer = Web.Ajax("cache", "SetDailyLevel", new { logLevel = "3" })["value"];
            Assert.Equal("0", (string)answer["Code"]);
            Assert.Equal("日志等级设置为3", (string)answer["Data"]);
        }

        [Fact]
        public void LogLevelOutsideZeroToFiveOrNotANumberIsRefused()
        {
            // Two refusals with two messages, read from value.Message: "9" parses but falls
            // outside 0 to 5, while "x" does not parse as a number at all.
            Assert.Equal("请输入0-5之间的数字！", (string)Web.Ajax("cache", "SetDailyLevel", new { logLevel = "9" })["value"]["Message"]);
            Assert.Equal("请输入数字", (string)Web.Ajax("cache", "SetDailyLevel", new { logLevel = "x" })["value"]["Message"]);
        }

        [Fact]
        public void DstPageOpensAndAnswersWhetherItIsOpened()
        {
            Assert.Contains("id=\"aDst2\"", Web.Get("/DST/OpenDSTTWO.aspx"));
            // Called with no signed-in session, the DST check answers false.
            Assert.False((bool)Web.Ajax("DSTTWOAjax", "IsOpenedDST", null)["value"]);
        }

        [Fact]
        public void GzqPagesOpenAndAnUnknownReportStatusHasNoRemainingDays()
        {
            Assert.Contains("id=\"hidfrommenu\"", Web.Get("/GZQ/SubscribeRpt.aspx"));
            Assert.Contains("id=\"divErrorDes\"", Web.Get("/GZQ/StartOrgRetF.aspx"));
            // A report status of 0 gives the string "0" for the remaining days, not a failure.
            Assert.Equal("0", (string)Web.Ajax("SubscribeRpt", "GetRptRemainderDays", new { rptStatus = 0 })["value"]);
            Assert.Contains("开通失败，未知错误", Web.Get("/GZQ/RegistOrgRetF.aspx"));
            Assert.Contains("id=\"divLastConnectTime\"", Web.Get("/GZQ/ConfigOrg.aspx"));
            // The collaboration cloud can't be reached here: the check answers unconnected, with no time.
            Assert.Equal(new[] { "0", "" }, Web.Ajax("ConfigOrg", "GetCheckConnectionRet", null)["value"].ToObject<string[]>());
        }

        [Fact]
        public void PortalSettingPagesOpenAndAnEmptyPendingCodeIsAnsweredAsGiven()
        {
            Assert.Contains("id=\"cmbAllModules\"", Web.Get("/Portal/Setting.aspx"));
            Assert.Contains("id=\"tabRelaReport\"", Web.Get("/Portal/WorkPlanForm/ListSetting.aspx"));
            Assert.Contains("id=\"results\"", Web.Get("/Portal/IDesktop/Appmarket.aspx"));
            Assert.Contains("id=\"TongGrid1\"", Web.Get("/Portal/PendingBiz.aspx"));
            // An empty menu id comes back as an empty string, neither null nor an error.
            Assert.Equal("", (string)Web.Ajax("_PendingBiz", "GetCode", new { mId = "" })["value"]);
        }

        [Fact]
        public void AuditSettingKeepsWhatItSaved()
        {
            Assert.Contains("id=\"label1\"", Web.Get("/UA/CommonPage/MultiBatch.aspx"));
            Assert.Contains("id=\"results\"", Web.Get("/UA/VoucherTypeSetting/AuditSetting.aspx"));
            Assert.Contains("id=\"gridAudit\"", Web.Get("/UA/VoucherTypeSetting/VoucherAuding.aspx"));
            // A fresh business code, so no setting saved by an earlier run can answer for it.
            string biz = "BIZ" + Unique();
            string json = JsonConvert.SerializeObject(new { CanUpdateVoucher = "1" });
            // The settings travel as a JSON string holding only CanUpdateVoucher "1"; the save
            // answers true.
            Assert.True((bool)Web.Ajax("AuditSetting", "SaveSetting", new { bizCode = biz, json })["value"]);
            Assert.True((bool)Web.Ajax("AuditSetting", "CanUpdateVoucher", new { bizCode = biz })["value"]);
            // CanUpdateVoucherDelRows was never put in the saved JSON, so it reads as false while
            // CanUpdateVoucher reads "1" as true.
            Assert.False((bool)Web.Ajax("AuditSetting", "CanUpdateVoucherDelRows", new { bizCode = biz })["value"]);
        }

        [Fact]
        public void AuditSettingWithSettingsThatAreNotJsonIsRefused()
        {
            // Text that isn't JSON makes the call fail, so the reply carries "error" rather than a
            // false value.
            Assert.NotNull(Web.Ajax("AuditSetting", "SaveSetting", new { bizCode = "BIZ" + Unique(), json = "not json" })["error"]);
        }

        /// <summary>
        /// Builds the key record that KeyRegister's save and edit take; only KeyID and LockToAdmin
        /// vary between calls, with "true" giving the key the administrator function and an empty
        /// string leaving it without.
        /// </summary>
        private static object Key(string keyId, string lockToAdmin)
        {
            return new
            {
                KeyID = keyId, tKeySign = "", tUserName = "u", AdminKey = "", tURL = "", tServURL = "", tBookSelect = "", tBookCode = "",
                LockToComputer = "", LockToAdmin = lockToAdmin, LockToAccount = "", LockToUser = "", BookSelectUser = "", VersionNo = "v1"
            };
        }

        [Fact]
        public void KeyIsRegisteredAndItsAdminRightCannotBeTakenAway()
        {
            Assert.Contains("id=\"results\"", Web.Get("/UFAQD/KeyRegister.aspx"));
            var admin = new WebSession().SignIn("admin");
            string keyId = Unique();
            // Here Code "1" means saved; the edit below answers "0" for a refusal, unlike
            // SetDailyLevel, where "0" means success.
            Assert.Equal("1", (string)admin.Ajax("KeyRegister", "SaveKeyInfo", Key(keyId, "true"))["value"]["Code"]);
            // The same key saved again with LockToAdmin empty would take the administrator
            // function off it, and the edit is refused with a message asking for a key with that
            // function to be registered first.
            var refused = admin.Ajax("KeyRegister", "SaveEditKeyInfo", Key(keyId, ""))["value"];
            Assert.Equal("0", (string)refused["Code"]);
            Assert.Equal("请先注册一个有企业管理员盾功能的盾！", (string)refused["Message"]);
        }

        [Fact]
        public void KeyIsRegisteredOnlyByAnAdministratorWhoIsSignedIn()
        {
            // Not signed in, or signed in as a user who administers nothing: the key is refused, and so is its edit.
            Assert.NotNull(Web.Ajax("KeyRegister", "SaveKeyInfo", Key(Unique(), "true"))["error"]);
            // A new user name, so this user holds no administrator rights.
            var user = new WebSession().SignIn("ku-" + Unique());
            Assert.NotNull(user.Ajax("KeyRegister", "SaveKeyInfo", Key(Unique(), "true"))["error"]);
            Assert.NotNull(user.Ajax("KeyRegister", "SaveEditKeyInfo", Key(Unique(), "true"))["error"]);
        }

        [Fact]
        public void WorkFlowPagesOpenAndTheVoucherListWantsItsBusinessCode()
        {
            Assert.Contains("id=\"lblDes2\"", Web.Get("/WorkFlow/BatchAudit.aspx"));
            Assert.Contains("id=\"grid\"", Web.Get("/WorkFlow/AuditProgressList.aspx"));
            System.Net.HttpStatusCode status;
            // The status is taken but not checked; only the body's complaint about the missing
            // BizCode argument is.
            Assert.Contains("No Argument: BizCode", Web.Get("/WorkFlow/AuditingVoucherList.aspx", out status));
        }

        [Fact]
        public void AuditPageShowsAnEntitysHistoryAndRefusesOneWithoutItsEntity()
        {
            string biz = "BIZ" + Unique();
            // The entityID given in the query, here "e1", is written into the page's hidden field.
            Assert.Contains("id=\"hidEntityID\" type=\"hidden\" value=\"e1\"", Web.Get("/WorkFlow/Audit.aspx?bizCode=" + biz + "&entityID=e1"));
            // No workflow is defined for the business type: no next node to choose.
            Assert.Equal(0, (int)Web.Ajax("Audit", "GetNextSelNodeIDCount", new { bizCode = biz, entityID = "e1", action = 1 })["value"]);
            System.Net.HttpStatusCode status;
            // Without entityID the page fails with status 500, and its body carries that text.
            Assert.Contains("WF_rand7", Web.Get("/WorkFlow/Audit.aspx?bizCode=" + biz, out status));
            Assert.Equal(System.Net.HttpStatusCode.InternalServerError, status);
        }

        [Fact]
        public void AssociatedSaleOrderOpensTheTrackingOfSeveralOrdersAsAStockVoucher()
        {
            // Two order ids, 7 and 8, with IsMultiSaleOrder set and VoucherType left empty.
            var request = Web.Request("/UA/CommonPage/AssociateSaleOrder.aspx?SaleOrderCode=SO" + Unique()
                + "&SaleOrderID=7,8&IsMultiSaleOrder=true&SourceVoucherType=SA8006&VoucherType=", new System.Net.CookieContainer());
            // Redirects are not followed, so the 302 and the body that names its target can be
            // checked.
            request.AllowAutoRedirect = false;
            System.Net.HttpStatusCode status;
            string body = Web.Send(request, null, out status);
            Assert.Equal(System.Net.HttpStatusCode.Found, status);
            // The sale order's source type SA8006 becomes ST1001 in the tracking URL, and the ids
            // 7,8 pass through unchanged.
            Assert.Contains("VoucherTracking.aspx?sysId=SA&mId=SA03&RelationName=SA03_associate&SourceVoucherType=ST1001&SourceVoucherID=7,8&", body);
        }

        [Fact]
        public void InitNavigationShowsWhetherItOpensAtSignInAsSet()
        {
            var session = new WebSession().SignIn("admin");
            // IsShowInit stores the flag and answers true; false is set first and true last, so
            // the admin ends with the navigation shown at sign-in.
            Assert.True((bool)session.Ajax("_InitNavigation", "IsShowInit", new { isShow = false })["value"]);
            // The regex takes only the input tag that holds cbx_IsShowInit, so a "checked"
            // elsewhere on the page can't make the assertion pass or fail.
            Assert.DoesNotContain("checked", Regex.Match(session.Get("/Portal/Init/InitNavigation.aspx"), "<input[^>]*cbx_IsShowInit[^>]*>").Value);
            Assert.True((bool)session.Ajax("_InitNavigation", "IsShowInit", new { isShow = true })["value"]);
            Assert.Contains("checked", Regex.Match(session.Get("/Portal/Init/InitNavigation.aspx"), "<input[^>]*cbx_IsShowInit[^>]*>").Value);
            // A step name the navigation doesn't know gives a null value.
            Assert.Equal(JTokenType.Null, session.Ajax("_InitNavigation", "GetItem", new { ItemName = "NoSuchStep" })["value"].Type);
        }

        [Fact]
        public void InitializationImportShowsTheTabsOfItsVoucherAndRefusesAnImportWithoutAFile()
        {
            var session = new WebSession().SignIn("admin");
            string page = session.Get("/Portal/Init/Initialization/InitializationImportExprot.aspx?VoucherName=AccountPeriodBegin");
            // Opened for AccountPeriodBegin, the page's download control carries
            // AccountAuxPeriodBeginDetail as its voucher name.
            Assert.Contains("id=\"InitializationDown3_voucherName\" type=\"hidden\" value=\"AccountAuxPeriodBeginDetail\"", page);
            // The import is started with no file uploaded in the session, so it answers Code "999"
            // and the message that at least one file must be uploaded.
            var refused = session.Ajax("Lanmeria.EAP.RWS.UIP.Portal.Init.Initialization.InitializationImport", "ButtImport_Click", null)["value"];
            Assert.Equal("999", (string)refused["Code"]);
            Assert.Equal("至少上传一个文件！", (string)refused["Message"]);
        }

        [Fact]
        public void BusinessDiagramsFollowTheEditionAndModule()
        {
            var session = new WebSession().SignIn("admin");
            // The edition given as VersionType picks the diagram: cgtstd gives cgtstd_busi.
            Assert.Contains("data-diagram=\"cgtstd_busi\"", session.Get("/Portal/Modules/BusiDiagrame.aspx?VersionType=cgtstd"));
            // The module code is matched without regard to case: "qm" opens the QM diagram.
            Assert.Contains("data-diagram=\"QM\"", session.Get("/Portal/Modules/SpecificBusiDiagrame.aspx?Code=qm"));
            var lists = (JObject)session.Ajax("_SpecificBusiDiagrame", "GetWorkPlanForm", new { name = "sa" })["value"];
            // Assert.Equal compares the sequences in order, so the three lists must come as Basic,
            // Voucher, Report.
            Assert.Equal(new[] { "Basic", "Voucher", "Report" }, lists.Properties().Select(p => p.Name));
        }

        [Fact]
        public void BusinessDiagramWithAnUnknownModuleOrAFilteredNameIsRefused()
        {
            var session = new WebSession().SignIn("admin");
            // An unknown module code makes session.Get throw InvalidOperationException instead of
            // returning a page.
            Assert.Throws<InvalidOperationException>(() => session.Get("/Portal/Modules/SpecificBusiDiagrame.aspx?Code=nosuch"));
            // A name holding a quote and "--" is answered with an error, not with lists.
            Assert.NotNull(session.Ajax("_SpecificBusiDiagrame", "GetWorkPlanForm", new { name = "sa';--" })["error"]);
        }

        [Fact]
        public void ImportDataOpensWithItsUploadForTheVoucher()
        {
            // Its import's result waits in the pages' cache under the key that FI's ImportData polls too: not run here.
            string page = new WebSession().SignIn("admin").Get("/UA/ImportExport/ImportData.aspx?voucherName=Inventory");
            Assert.Contains("id=\"UpLoadControl1\"", page);
            Assert.Contains("id=\"btnImport\"", page);
        }

        /// <summary>
        /// Signed in as a new user, so the account-manager flag is false and the steps are that
        /// user's.
        /// </summary>
        [Fact]
        public void InitNavigationPopOpensLoadsItsStepsAndMakesNoTemplateForNoVoucher()
        {
            const string ns = "Lanmeria.EAP.RWS.UIP.Portal.Init.InitNavigationPop";
            var session = new WebSession().SignIn("pop-" + Unique());
            Assert.Contains("id=\"cbx_IsShowInit\"", session.Get("/Portal/Init/InitNavigationPop.aspx"));
            JToken data = session.Ajax(ns, "LoadAllInfoData", null)["value"];
            Assert.False((bool)data["IsAccountManager"]);
            // The left menu's keys are checked in order: options, users, base archives, then
            // period data.
            Assert.Equal(new[] { "IsFinishOptionSetting", "IsFinishCreateUser", "IsFinishBaseArch", "IsFinishPeriodData" },
                ((JObject)data["GetPopLeftMenu"]).Properties().Select(p => p.Name));
            // An empty voucher name gives an empty template.
            Assert.Equal("", (string)session.Ajax(ns, "GeneratePopTemplate", new { voucher = "", title = "t" })["value"]);
        }

        [Fact]
        public void SystemPasswordRecoveryKeepsItsAddressShowsItMaskedAndRefusesAWrongPasswordOrCode()
        {
            Assert.Contains("id=\"divRecoverSet\"", Web.Get("/RecoverPasswordSet.aspx"));
            string name = "r" + Unique();
            // The address is built from the unique name, so GetEmail reads back this run's value.
            Assert.True((bool)Web.Ajax("_RecoverPasswordSet", "ChangeSystemPwdRecoverSet", new { email = name + "@example.com" })["value"]);
            Assert.Equal(name + "@example.com", (string)Web.Ajax("_RecoverPasswordSet", "GetEmail", null)["value"]);
            Assert.Equal("r*****example.com", (string)Web.Ajax("_RecoverPassword", "GetEmail", null)["value"]);
            Assert.False((bool)Web.Ajax("_RecoverPasswordSet", "ValidPwd", new { pwd = "wrong" + Unique() })["value"]);
            // No code was sent in this session: the code is refused and the password isn't set.
            Assert.Equal("验证码已失效，请重新获取", (string)Web.Ajax("_RecoverPassword", "ChkVerCode", new { userVerCode = "123456" })["value"]);
            // Since the code is refused, the new password isn't set and the call answers false.
            Assert.False((bool)Web.Ajax("_RecoverPassword", "SetNewPwd", new { userVerCode = "123456", pwdNew = "p" })["value"]);
        }

        [Fact]
        public void CollaborationPagesOpenWithNoOrganisationJoined()
        {
            // A new user, who has joined no organisation.
            var session = new WebSession().SignIn("gzq-" + Unique());
            // The cloud application isn't enabled: anyone may open it, and the user has joined none.
            Assert.Contains("var canOpenOrg=1; var isJoined=0;", session.Get("/GZQ/RegistOrg.aspx"));
            string home = session.Get("/GZQ/CollaborationDefault.aspx");
            Assert.Contains("id=\"orgName\"", home);
            // With no organisation joined, the home page offers no invitation link.
            Assert.DoesNotContain("hySendInvitation", home);
            Assert.Contains("id=\"gridInvitationPerson\"", session.Get("/GZQ/SendInvitation.aspx"));
            // No subscription report is offered or bought here.
            Assert.Contains("没有可用的报表可以订阅", (string)session.Ajax("SubscribeRpt", "GetWholeDivString", null)["value"]);
            // No report has been bought, so the count answers 0.
            Assert.Equal(0, (int)session.Ajax("SubscribeRpt", "IsBuyCountMoreThanFunctionAuth", null)["value"]);
        }

        [Fact]
        public void OptionSettingsAreEditableByTheAdministratorAndByAUserOnlyOnceGrantedTheRight()
        {
            const string ns = "Lanmeria.EAP.RWS.UIP.Portal.Init.InitNavigationPop";
            var admin = new WebSession().SignIn("admin");
            string name = "opt-" + Unique();
            var user = new WebSession().SignIn(name);
            // The administrator holds the right from the start, and the new user does not until
            // the grant below.
            Assert.True((bool)admin.Ajax(ns, "IsHasOptionSettingEditAuth", null)["value"]);
            Assert.True((bool)admin.Ajax("SubscribeRpt", "IsAdmin", null)["value"]);
            Assert.False((bool)user.Ajax("SubscribeRpt", "IsAdmin", null)["value"]);
            Assert.False((bool)user.Ajax(ns, "IsHasOptionSettingEditAuth", null)["value"]);
            // The admin grants the right, given as that authority string, to the user by name; the
            // check that follows only passes because it runs after this grant.
            Assert.True((bool)admin.Ajax("SM_Privilege_ControlPage", "SaveData", new { AuthArray = "op1_Fun_SYS0404_0", tags = "", ActorID = name, actorType = "User", IsControlField = false })["value"]);
            Assert.True((bool)user.Ajax(ns, "IsHasOptionSettingEditAuth", null)["value"]);
        }

        [Fact]
        public void InvitationGridsListTheUsersAndTheEmployeesWithTheirDepartments()
        {
            // Ids from 910000000001 up stay above the 900000000000-based ids seeded elsewhere,
            // whose largest is 902147483647.
            long id = 910000000000L + new Random().Next(1, int.MaxValue);
            // The person row points at the department through iddepartment, which the grid's
            // department column reads.
            Web.Sql("insert into AA_Department(id, code, name) values (@id, 'D', 'Dept' || @id);"
                + "insert into AA_Person(id, code, name, iddepartment, mobilephone) values (@id, 'P', 'Person' || @id, @id, '13800000000')", id);
            try
            {
                string name = "inv-" + Unique();
                var session = new WebSession().SignIn(name);
                // The user grid must hold a row for the signed-in user, whose id and account are
                // both the sign-in name.
                Assert.Contains(session.Ajax("SendInvitation", "AjaxGetDataSource", null)["value"], r => (string)r["userid"] == name && (string)r["useraccount"] == name);
                // Single requires exactly one employee row with the seeded id, so a duplicate
                // would fail here too.
                JToken person = session.Ajax("SendInvitation", "AjaxGetPersonDataSource", null)["value"].Single(r => (string)r["userid"] == id.ToString());
                Assert.Equal(new[] { "Person" + id, "Dept" + id, "13800000000" }, new[] { (string)person["username"], (string)person["department"], (string)person["usermobile"] });
            }
            finally
            {
                // The person goes before the department it points at.
                Web.Sql("delete from AA_Person where id = @id; delete from AA_Department where id = @id", id);
            }
        }
    }
}
