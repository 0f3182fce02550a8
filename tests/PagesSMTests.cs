using System;
using Xunit;

namespace Tests
{
    /// <summary>008's system management pages (SM), through the page handler and AjaxPro. Sign-in is not rebuilt: over HTTP
    /// no user is signed in, and the pages' checks of one refuse as their code does.</summary>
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
        public void J82BackupPagesSaveOnlyForASignedInUserAndFindNoKey()
        {
            Opens("/SM/BackUpRestore/OptionSwitch.aspx", "IsCollectLog");
            // With no user signed in its code hands the fault to the exception handler and answers "" (not saved).
            Assert.Equal("", (string)Web.Ajax("OptionSwitch", "BtnOK_Click", new { isChecked = true })["value"]);
            // The backup page asks the licence service (007's DogService, through IDogWrapper): no hardware key here.
            Assert.False((bool)Web.Ajax("CommonPage_BackUpRestore_BackTip", "IsHasDog", null)["value"]);
        }

        [Fact]
        public void J83BackupPlanPagesOpen()
        {
            Opens("/SM/BackupPlan/SMList.aspx", "grid", "DropDownComboList");
            Opens("/SM/BackupPlan/InitServices.aspx", "results");
        }

        [Fact]
        public void J90J92J93J96GridPagesOpenWithTheirControls()
        {
            Opens("/SM/MultiCompany/MultiCompany.aspx", "grid", "Resources.Account.NoRevocationSureDel");
            Opens("/SM/PosManage/PosManage.aspx", "Account", "Store", "Status", "grid");
            Opens("/SM/PrintSetting/PrintSetting.aspx", "SettingGrid", "Calculator", "Resources.Voucher.Voucher8135");
            Opens("/SM/SetupAccount/FunctionEnabledSet.aspx", "FunctionEnabledGrid", "ButtonCancel");
        }

        [Fact]
        public void J94PrivilegeFirstPageDeletesGroupsAsItsCodeSays()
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
        public void J95LogSettingBackupPathOpens()
        {
            Opens("/SM/RunManage/LogSettingBackupPath.aspx", "btnOK", "btnCancel");
        }

        [Fact]
        public void J84CodingSettingPagesOpen()
        {
            Opens("/SM/CodingSetting/Main.aspx", "RadTabStrip1", "Tab1", "PageView2", "helpContainer", "Resources:SM,SM_VoucherCoding_title");
            Opens("/SM/CodingSetting/TransferredCode.aspx", "gridTransferredCode");
        }

        [Fact]
        public void J98ConfigUserDefineItemOpensAndRefusesARepeatedKey()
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
        public void J89MessageTemplateSearchOpens()
        {
            Opens("/SM/MessageCenter/SearchTemplate.aspx", "Fliter", "SimpleSearch", "btCancle");
        }

        [Fact]
        public void ExportOperateLogOpensForAnExportSession()
        {
            Opens("/SM/DTS/ExportOperateLog.aspx?sid=" + Guid.NewGuid().ToString("N"), "PanelLog", "ButtDownFile", "BtnLog");
        }
    
        [Fact]
        public void J87EnumPagesOpenForASignedInUser()
        {
            var session = new WebSession().SignIn("alice");
            string html = session.Get("/SM/Enum/RefFreeEnumFiles.aspx");
            Assert.Contains("id=\"tgEnumValues\"", html);
            Assert.Contains("id=\"divPager\"", html);
            Assert.DoesNotContain("Exception", html);
        }
}
}
