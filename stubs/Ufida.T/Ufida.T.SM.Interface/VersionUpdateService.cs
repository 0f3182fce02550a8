// Stand-in for the platform's version update service (IVersionUpdate), which no part holds: it keeps the user on whose
// behalf the backup and restore calls that follow run; checking a backup file of another version is not rebuilt.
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

        public int CheckFileIsValidate(string serverFilePath)
        {
            throw new NotImplementedException();
        }
    }
}
