// Stand-in for the platform's version update service (IVersionUpdate), which no part holds: it keeps the user on whose
// behalf the backup and restore calls that follow run, and checks that a file to restore is a zip archive; checking a
// backup file of another version is not rebuilt.
using System;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SM.Interface
{
    public class VersionUpdateService : IVersionUpdate
    {
        /// <summary>The user last handed on (SetUserInfo).</summary>
        public UserInfo User { get; private set; }

        public void SetUserInfo(UserInfo p0)
        {
            User = p0;
        }

        /// <summary>Whether the file on this server can be a backup to restore: 0 where it is a zip archive (the form of the
        /// backups, RestoreChoose's ".zip"), 1 where there is no such file, 2 where it is no zip archive. Whether the archive
        /// holds a backup of this version is the backup engine's check, not rebuilt.</summary>
        public int CheckFileIsValidate(string serverFilePath)
        {
            if (string.IsNullOrEmpty(serverFilePath) || !System.IO.File.Exists(serverFilePath))
            {
                return 1;
            }
            var head = new byte[4];
            using (var file = System.IO.File.OpenRead(serverFilePath))
            {
                return file.Read(head, 0, 4) == 4 && head[0] == 0x50 && head[1] == 0x4B && head[2] == 3 && head[3] == 4 ? 0 : 2;
            }
        }
    }
}
