// Stand-in for Ufida.T.EAP.Account.Interface.IUpdate, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Account.Interface
{
    public interface IUpdate
    {
        Ufida.T.EAP.Aop.BackupFileAdditionalInfo GetLocalBackupFileAdditionalInfo(string tempPath, string p1);

        Ufida.T.EAP.Aop.BackupFileAdditionalInfo GetBackupFileAdditionalInfo(string orgPath, string p1, string zid);

        Dictionary<string, string> GetDirectoryInfoList(string path);

        Dictionary<string, string> GetServerDirectory();

        Dictionary<string, string> GetZipFileInfos(string path);
    }
}
