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
    }
}
