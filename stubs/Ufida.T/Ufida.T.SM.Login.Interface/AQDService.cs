// Stand-in for the security key service (IAQDService): the keys are devices and their server is not rebuilt; this keeps
// the registered keys, and the computers that used them, in memory. No server settings are kept (GetServer is empty).
using System;
using System.Data;
using System.Linq;

namespace Ufida.T.SM.Login.Interface
{
    public class AQDService : IAQDService
    {
        private static readonly string[] KeyColumns = { "KeyID", "KeySign", "UserName", "AdminKey", "URL", "BookSelect", "BookCode",
            "LockToComputer", "LockToAdmin", "LockToAccount", "LockToUser", "BookSelectUser", "VersionNo" };

        private readonly DataTable keys = NewTable(KeyColumns);
        private readonly DataTable computers = NewTable(new[] { "KeyID", "ComputerName", "LoginTime" });

        private static DataTable NewTable(string[] columns)
        {
            var table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(string));
            }
            return table;
        }

        private static DataTable Page(DataTable table, DataRow[] rows, int pageSize, int curPage, out int totalRecord)
        {
            totalRecord = rows.Length;
            DataTable page = table.Clone();
            foreach (DataRow row in rows.Skip(Math.Max(curPage - 1, 0) * pageSize).Take(pageSize))
            {
                page.ImportRow(row);
            }
            return page;
        }

        public DataTable GetComputersInfo(int pageSize, int curPage, out int totalRecord)
        {
            lock (keys)
            {
                return Page(computers, computers.Select(), pageSize, curPage, out totalRecord);
            }
        }

        public DataTable GetServer()
        {
            return NewTable(new[] { "ServerURL", "NoKey" });
        }

        public DataTable GetAllAccount()
        {
            return NewTable(new[] { "AccountNum", "AccountName" });
        }

        public DataTable GetAccountUser(string zt)
        {
            return NewTable(new[] { "UserName" });
        }

        public DataTable GetKeyInfo(string versionNo)
        {
            lock (keys)
            {
                return string.IsNullOrEmpty(versionNo) ? keys.Copy() : Rows(keys.Select().Where(r => (string)r["VersionNo"] == versionNo));
            }
        }

        public DataTable GetKey(string keyId)
        {
            lock (keys)
            {
                return string.IsNullOrEmpty(keyId) ? keys.Copy() : Rows(keys.Select().Where(r => (string)r["KeyID"] == keyId));
            }
        }

        private DataTable Rows(System.Collections.Generic.IEnumerable<DataRow> rows)
        {
            DataTable table = keys.Clone();
            foreach (DataRow row in rows)
            {
                table.ImportRow(row);
            }
            return table;
        }

        public DataTable GetKeysInfo(int pageSize, int curPage, out int totalRecord, string zt, string user)
        {
            lock (keys)
            {
                DataRow[] rows = keys.Select().Where(r => (string.IsNullOrEmpty(zt) || ((string)r["BookCode"] ?? "").Contains(zt))
                    && (string.IsNullOrEmpty(user) || (string)r["UserName"] == user)).ToArray();
                return Page(keys, rows, pageSize, curPage, out totalRecord);
            }
        }

        public void AddKeysInfo(string keyID, string tKeySign, string tUserName, string adminKey, string tURL, string tBookSelect, string tBookCode, string lockToComputer, string lockToAdmin, string lockToAccount, string lockToUser, string bookSelectUser, string versionNo)
        {
            lock (keys)
            {
                keys.Rows.Add(keyID, tKeySign, tUserName, adminKey, tURL, tBookSelect, tBookCode, lockToComputer, lockToAdmin, lockToAccount, lockToUser, bookSelectUser, versionNo);
            }
        }

        public void saveEditKeyInfo(string keyID, string tUserName, string adminKey, string tServURL, string tBookSelect, string tBookCode, string lockToComputer, string lockToAdmin, string lockToAccount, string lockToUser, string bookSelectUser, string versionNo)
        {
            lock (keys)
            {
                foreach (DataRow row in keys.Select().Where(r => (string)r["KeyID"] == keyID))
                {
                    row.ItemArray = new object[] { keyID, row["KeySign"], tUserName, adminKey, tServURL, tBookSelect, tBookCode, lockToComputer, lockToAdmin, lockToAccount, lockToUser, bookSelectUser, versionNo };
                }
            }
        }

        public void DeleteKey(string keyID)
        {
            lock (keys)
            {
                foreach (DataRow row in keys.Select().Where(r => (string)r["KeyID"] == keyID))
                {
                    keys.Rows.Remove(row);
                }
            }
        }

        public void DeleteComputerInfoByKeyID(string keyID)
        {
            lock (keys)
            {
                foreach (DataRow row in computers.Select().Where(r => (string)r["KeyID"] == keyID))
                {
                    computers.Rows.Remove(row);
                }
            }
        }
    }
}
