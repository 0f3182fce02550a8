// Stand-in for the platform's account set service (IAccount), which no part holds: the account sets that it is given,
// kept in memory (none at the start).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.CommonInterface.SystemManagement
{
    public class AccountService : IAccount
    {
        private static readonly List<AccountStruct> Accounts = new List<AccountStruct>();

        /// <summary>The data sources whose account sets have been carried forward to their next year.</summary>
        private static readonly HashSet<string> CarriedForward = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Gives the account set's user its new name in the system's list of users: no list apart from the user
        /// service is kept here (its users, as its Update left them, are the ones that sign in), so nothing else changes.</summary>
        public void UpdateUserName(string userId, string userName)
        {
        }

        /// <summary>The account set of the number, as one row (none where no account set has it).</summary>
        public UFTable GetCurrentAccount(string accountId, string version)
        {
            return GetAccount(accountId);
        }

        public void SetSession(UserInfo user)
        {
            throw new NotImplementedException();
        }

        public List<AccountStruct> GetAccountList(string filter)
        {
            throw new NotImplementedException();
        }

        public void CheckPartnerByOrgId(string dsName, string action, string orgId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the account set of the data source has been carried forward to its next year (SetCarryForwardFlag).</summary>
        public bool IsCarryPerioded(string dataSource)
        {
            lock (CarriedForward)
            {
                return dataSource != null && CarriedForward.Contains(dataSource);
            }
        }

        /// <summary>Changes the system password where the old one (in UserManager.EncryptPass's form, the form in which it is
        /// kept) is the kept one; a recovery address given with it is kept too. False where the old password differs.</summary>
        public bool ChangeSystemPassWord(string userName, string oldPassword, string pwd, string newPassword, string p4)
        {
            lock (LastLogins)
            {
                if (!VerifySystemPassword(oldPassword))
                {
                    return false;
                }
                systemPassword = newPassword;
                if (!string.IsNullOrEmpty(p4))
                {
                    adminEmail = p4;
                }
                return true;
            }
        }

        /// <summary>When each system user last signed in, by name.</summary>
        private static readonly Dictionary<string, DateTime> LastLogins = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        public void UpdateAdminLastLogin(string userName)
        {
            lock (LastLogins)
            {
                LastLogins[userName ?? string.Empty] = DateTime.Now;
            }
        }

        public void RegTenant(string domain, string domain2)
        {
            throw new NotImplementedException();
        }

        /// <summary>The account set that the signed-in user works in, as one row (number, name, and its company name: the
        /// account option CompanyName, empty where unset); no row where the user is in none.</summary>
        public dynamic GetModifyAccount()
        {
            var table = new DataTable();
            foreach (string column in new[] { "cAcc_Num", "cAcc_Name", "CompanyName" })
            {
                table.Columns.Add(column);
            }
            UserInfo user = TPContext.Current.User;
            AccountStruct account = user == null ? null : GetAccountByAccNum(user.AccountNum);
            if (account != null)
            {
                var options = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>();
                table.Rows.Add(account.AccountNum, account.AccountName, Convert.ToString(options.GetAccValue(null, "CompanyName")));
            }
            return new UFTable(table);
        }

        /// <summary>The system administrator's address for password recovery, as last set (none at the start).</summary>
        private static string adminEmail = string.Empty;

        /// <summary>The system administrator's password as the pages encode it; null while none is set (the empty one).</summary>
        private static string systemPassword;

        public string GetAdminEmailAddress()
        {
            return adminEmail;
        }

        public bool RecoverSystemPassword(string pwdNew)
        {
            systemPassword = pwdNew;
            return true;
        }

        public bool VerifySystemPassword(string pwdDes)
        {
            string password = systemPassword;
            if (password == null)
            {
                var login = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.Login.Interface.ILogin>();
                password = login.EncodeBase64(login.EncodeMD5(string.Empty));
            }
            return password == pwdDes;
        }

        public bool ChangeSystemPwdRecoverSet(string email)
        {
            adminEmail = email ?? string.Empty;
            return true;
        }

        public Ufida.T.EAP.Data.UFTable GetAccounts()
        {
            throw new NotImplementedException();
        }

        public dynamic GetAttachInfo()
        {
            throw new NotImplementedException();
        }

        public UFTable GetExistAccount()
        {
            return GetVersionAllAccount(null, null, null);
        }

        public string GetRemoteDBDataPath(string serverName)
        {
            throw new NotImplementedException();
        }

        /// <summary>The folder in which the database server keeps the account sets' databases.</summary>
        public string GetAccountDBPath(string accNum)
        {
            return Convert.ToString(Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().executeScalar("show data_directory"));
        }

        /// <summary>The backup folder that the system is set to (AccountManager.GPath).</summary>
        public Ufida.T.EAP.DataStruct.Account.DefaultBackUpPathInfo GetDefaultBackUpPath()
        {
            return new Ufida.T.EAP.DataStruct.Account.DefaultBackUpPathInfo { BackUpPath = Ufida.T.EAP.Login.AccountManager.GPath };
        }

        /// <summary>Whether the database server, which runs on this machine, can back up into the folder: null where it can;
        /// else why not (the folder is missing or can't be written, or it lies in the server's own data folder).</summary>
        public string CheckDBDataPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !System.IO.Directory.Exists(path) || !HasWriteRight(path))
            {
                return "数据库服务器无法写入该目录：" + path;
            }
            string data = System.IO.Path.GetFullPath(GetAccountDBPath(null)).TrimEnd('/', '\\');
            string full = System.IO.Path.GetFullPath(path).TrimEnd('/', '\\');
            if ((full + "/").StartsWith(data + "/", StringComparison.Ordinal))
            {
                return "不能备份到数据库的数据目录：" + path;
            }
            return null;
        }

        /// <summary>Whether the named database server can back up into its folder (null where it can): only this machine's
        /// server can be reached here, so another one is answered as unreachable.</summary>
        public dynamic CheckRemotePath(string path, string serverName)
        {
            string server = (serverName ?? string.Empty).Split(',', ':')[0].Trim();
            if (server == "." || server == "127.0.0.1" || string.Equals(server, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(server, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                return CheckDBDataPath(path);
            }
            return "无法连接数据库服务器：" + serverName;
        }

        /// <summary>Cloud backup storage is a paid service that can't be had here: no storage is open (false).</summary>
        public object CheckCloudBak(string empty)
        {
            return false;
        }

        /// <summary>Account numbers have three digits ("001").</summary>
        public int GetAccountCodeLength()
        {
            return 3;
        }

        /// <summary>The account set of the number as one row: number, name, id, data source, state, version, and the
        /// company and master columns that the account list doesn't hold (empty); no row where no account set has it.</summary>
        public Ufida.T.EAP.Data.UFTable GetAccount(string accountCode)
        {
            var table = new DataTable();
            foreach (string column in new[] { "cAcc_Num", "cAcc_Name", "ID", "dsName", "cState", "VersionNo", "CompanyAbbre", "cAcc_MasterID" })
            {
                table.Columns.Add(column);
            }
            AccountStruct account = GetAccountByAccNum(accountCode);
            if (account != null)
            {
                table.Rows.Add(account.AccountNum, account.AccountName, account.AccountID, account.DsName, account.State, account.VersionNum);
            }
            return new UFTable(table);
        }

        public void UpdateAccountStatus(string strDsName, string strVersionNo)
        {
            throw new NotImplementedException();
        }

        /// <summary>Marks the account set of the data source as carried forward to its next year.</summary>
        public void SetCarryForwardFlag(string strDsName)
        {
            lock (CarriedForward)
            {
                CarriedForward.Add(strDsName);
            }
        }

        /// <summary>The version of the database server that holds the account sets.</summary>
        public string GetDBServerVersion()
        {
            return Convert.ToString(Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().executeScalar("show server_version"));
        }

        /// <summary>The account sets, one row each (number, name, id, data source, state), in the order of their numbers.</summary>
        public UFTable GetVersionAllAccount(string strVersionNo, string strDBServerVersion, string versionID)
        {
            var table = new DataTable();
            foreach (string column in new[] { "cAcc_Num", "cAcc_Name", "ID", "dsName", "cState" })
            {
                table.Columns.Add(column);
            }
            lock (Accounts)
            {
                foreach (AccountStruct account in Accounts.OrderBy(a => a.AccountNum))
                {
                    table.Rows.Add(account.AccountNum, account.AccountName, account.AccountID, account.DsName, account.State);
                }
            }
            return new UFTable(table);
        }

        public AccountStruct GetAccountByDSName(string dsName)
        {
            lock (Accounts)
            {
                return Accounts.FirstOrDefault(a => a.DsName == dsName);
            }
        }

        public bool CheckIfExistAccount(string accountNum, string strVersion)
        {
            return CheckIfExistAccount(accountNum);
        }

        /// <summary>Whether the account set of the number has been carried forward to its next year.</summary>
        public bool IsCarryPerioded(string versionType, int p1)
        {
            AccountStruct account = GetAccountByAccNum(p1.ToString());
            return account != null && IsCarryPerioded(account.DsName);
        }

        public dynamic GetKeyValue()
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable GetVersionAllAccount(string version)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable GetVersionAccount(int p0, string version)
        {
            throw new NotImplementedException();
        }

        public string GetRemoteDownLoadFile(string downLoadFileName, string dataBaseServer)
        {
            throw new NotImplementedException();
        }

        /// <summary>The account set of the number (its alias on the pages); null when there is none.</summary>
        public AccountStruct GetAccountByAccNum(string accountNum)
        {
            int number;
            if (!int.TryParse(accountNum, out number))
            {
                return null;
            }
            lock (Accounts)
            {
                return Accounts.FirstOrDefault(a => a.AccountNum == number);
            }
        }

        public string GetDBServerVersion(string accnum)
        {
            throw new NotImplementedException();
        }

        public bool CloudBackUpAndUpload(Ufida.T.SM.DTO.AccountInfo.CloudBackUpInfo buInfo, ref string tips)
        {
            throw new NotImplementedException();
        }

        /// <summary>The account sets, one row each (number, name, id, data source, version), in the order of their numbers.</summary>
        public Ufida.T.EAP.Data.UFTable GetTenantVersionAllAccount(string tId, string productFlag, bool p2, bool p3)
        {
            var table = new DataTable();
            foreach (string column in new[] { "cAcc_Num", "cAcc_Name", "ID", "dsName", "Version" })
            {
                table.Columns.Add(column);
            }
            lock (Accounts)
            {
                foreach (AccountStruct account in Accounts.OrderBy(a => a.AccountNum))
                {
                    table.Rows.Add(account.AccountNum, account.AccountName, account.AccountID, account.DsName, account.VersionNum);
                }
            }
            return new UFTable(table);
        }

        public string RestoreFromOss(string id, string p1)
        {
            throw new NotImplementedException();
        }

        public void CreateAccount(Ufida.T.EAP.Aop.BackupFileAdditionalInfo accInfom)
        {
            throw new NotImplementedException();
        }

        public void DeleteAccountDB(string dsName)
        {
            throw new NotImplementedException();
        }

        public void UpdateAccount(string accountNum, Ufida.T.EAP.Aop.BackupFileAdditionalInfo accInfom)
        {
            throw new NotImplementedException();
        }

        public void UpdateProductLine(string dsName)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether an account set has the number ("1" and "001" are one number).</summary>
        public bool CheckIfExistAccount(string accountNum)
        {
            int number;
            if (!int.TryParse(accountNum, out number))
            {
                return false;
            }
            lock (Accounts)
            {
                return Accounts.Any(a => a.AccountNum == number);
            }
        }

        /// <summary>Whether this server may write in the folder: a file is made in it and removed.</summary>
        public bool HasWriteRight(string path)
        {
            try
            {
                string probe = System.IO.Path.Combine(path, "." + Guid.NewGuid().ToString("N"));
                System.IO.File.WriteAllText(probe, string.Empty);
                System.IO.File.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void GetFreeSpaceTips(string fileFullPath, out string msg)
        {
            throw new NotImplementedException();
        }

        public System.Data.DataTable GetAccountsByCardNo(string cardNo)
        {
            throw new NotImplementedException();
        }

        public string GetDBInstance(string doInstanceID)
        {
            throw new NotImplementedException();
        }
    }
}
