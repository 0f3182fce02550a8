// Stand-in for the platform's account update service (IUpdate), a plain one: a backup file's additional information (its
// account set, data source, version) is written into the file by the database backup, which is not rebuilt, so no file
// here holds any and a restore's check of one is refused. The remote backup server's folders are not reached (backups go
// to this server: BackService.GetConfigTable).
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Account.Interface
{
    public class UpdateService : IUpdate
    {
        /// <summary>None: no backup file here holds the additional information.</summary>
        public Ufida.T.EAP.Aop.BackupFileAdditionalInfo GetLocalBackupFileAdditionalInfo(string tempPath, string p1)
        {
            return null;
        }

        /// <summary>None: no backup file here holds the additional information.</summary>
        public Ufida.T.EAP.Aop.BackupFileAdditionalInfo GetBackupFileAdditionalInfo(string orgPath, string p1, string zid)
        {
            return null;
        }

        public Dictionary<string, string> GetDirectoryInfoList(string path) { throw new NotImplementedException(); }
        public Dictionary<string, string> GetServerDirectory() { throw new NotImplementedException(); }
        public Dictionary<string, string> GetZipFileInfos(string path) { throw new NotImplementedException(); }
    }
}
