// Stand-in for Ufida.T.SM.Login.Interface.IAQDService, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SM.Login.Interface
{
    public interface IAQDService
    {
        DataTable GetComputersInfo(int pageSize, int curPage, out int totalRecord);

        DataTable GetServer();

        DataTable GetAllAccount();

        DataTable GetAccountUser(string zt);

        DataTable GetKeyInfo(string versionNo);

        void saveEditKeyInfo(string keyID, string tUserName, string adminKey, string tServURL, string tBookSelect, string tBookCode, string lockToComputer, string lockToAdmin, string lockToAccount, string lockToUser, string bookSelectUser, string versionNo);

        DataTable GetKey(string keyId);

        DataTable GetKeysInfo(int pageSize, int curPage, out int totalRecord, string zt, string user);

        void DeleteKey(string keyID);

        void DeleteComputerInfoByKeyID(string keyID);

        void AddKeysInfo(string keyID, string tKeySign, string tUserName, string adminKey, string tURL, string tBookSelect, string tBookCode, string lockToComputer, string lockToAdmin, string lockToAccount, string lockToUser, string bookSelectUser, string versionNo);
    }
}
