// Stand-in for Ufida.T.EAP.CommonInterface.SystemManagement.IAccount: the account sets of the system.
using System.Collections.Generic;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.CommonInterface.SystemManagement
{
    public interface IAccount
    {
        void UpdateUserName(string userId, string userName);

        UFTable GetCurrentAccount(string accountId, string version);

        /// <summary>Sets the user under whom the following calls run.</summary>
        void SetSession(UserInfo user);

        List<AccountStruct> GetAccountList(string filter);

        void CheckPartnerByOrgId(string dsName, string action, string orgId);

        bool IsCarryPerioded(string dataSource);

        bool ChangeSystemPassWord(string userName, string oldPassword, string pwd, string newPassword, string p4);

        void UpdateAdminLastLogin(string userName);

        void RegTenant(string domain, string domain2);

        dynamic GetModifyAccount();

        string GetAdminEmailAddress();

        bool RecoverSystemPassword(string pwdNew);

        bool VerifySystemPassword(string pwdDes);

        bool ChangeSystemPwdRecoverSet(string email);

        Ufida.T.EAP.Data.UFTable GetAccounts();

        dynamic GetAttachInfo();

        Ufida.T.EAP.Data.UFTable GetExistAccount();

        string GetRemoteDBDataPath(string serverName);

        string GetAccountDBPath(string accNum);

        Ufida.T.EAP.DataStruct.Account.DefaultBackUpPathInfo GetDefaultBackUpPath();

        string CheckDBDataPath(string path);

        dynamic CheckRemotePath(string path, string serverName);

        object CheckCloudBak(string empty);

        int GetAccountCodeLength();

        Ufida.T.EAP.Data.UFTable GetAccount(string accountCode);

        void UpdateAccountStatus(string strDsName, string strVersionNo);

        void SetCarryForwardFlag(string strDsName);

        string GetDBServerVersion();

        Ufida.T.EAP.Data.UFTable GetVersionAllAccount(string strVersionNo, string strDBServerVersion, string versionID);

        AccountStruct GetAccountByDSName(string dsName);

        bool CheckIfExistAccount(string accountNum, string strVersion);

        bool IsCarryPerioded(string versionType, int p1);

        dynamic GetKeyValue();

        Ufida.T.EAP.Data.UFTable GetVersionAllAccount(string version);

        Ufida.T.EAP.Data.UFTable GetVersionAccount(int p0, string version);

        string GetRemoteDownLoadFile(string downLoadFileName, string dataBaseServer);

        Ufida.T.EAP.DataStruct.Context.AccountStruct GetAccountByAccNum(string ss);

        string GetDBServerVersion(string accnum);

        bool CloudBackUpAndUpload(Ufida.T.SM.DTO.AccountInfo.CloudBackUpInfo buInfo, ref string tips);

        Ufida.T.EAP.Data.UFTable GetTenantVersionAllAccount(string tId, string productFlag, bool p2, bool p3);

        string RestoreFromOss(string id, string p1);

        void CreateAccount(Ufida.T.EAP.Aop.BackupFileAdditionalInfo accInfom);

        void DeleteAccountDB(string dsName);

        void UpdateAccount(string accountNum, Ufida.T.EAP.Aop.BackupFileAdditionalInfo accInfom);

        void UpdateProductLine(string dsName);

        bool CheckIfExistAccount(string accountNum);

        bool HasWriteRight(string path);

        void GetFreeSpaceTips(string fileFullPath, out string msg);

        System.Data.DataTable GetAccountsByCardNo(string cardNo);

        string GetDBInstance(string doInstanceID);
    }
}
