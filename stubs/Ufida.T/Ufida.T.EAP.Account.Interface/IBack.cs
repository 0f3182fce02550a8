// Stand-in for Ufida.T.EAP.Account.Interface.IBack, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.Account.Interface
{
    public interface IBack
    {
        DataTable GetConfigTable();

        void BackupDatabaseWithImpersonation(string dsName, string destFileName, string shortName, string p3);

        void InsertBackup(string dsName, DateTime time, string accName, string shortName, string backPath, string p5, int p6);

        Ufida.T.EAP.Data.UFTable GetBackupFile(string empty);

        dynamic GetAdditionalInfo(string dsName);
    }
}
