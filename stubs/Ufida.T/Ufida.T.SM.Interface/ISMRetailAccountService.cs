// Stand-in for Ufida.T.SM.Interface.ISMRetailAccountService, which no part holds: written from its callers.
using System;

using Ufida.T.SM.Login.Interface;

namespace Ufida.T.SM.Interface
{
    public interface ISMRetailAccountService
    {
        void UpdateCCAccount(string recordOrgId);

        string CCRequest(string p0, string retailIDs);

        System.Collections.Generic.Dictionary<string, string> CCAccountUploadRestore(string tempPath, string cCBackupId, string datasource, string accountName, object p4);
    }
}
