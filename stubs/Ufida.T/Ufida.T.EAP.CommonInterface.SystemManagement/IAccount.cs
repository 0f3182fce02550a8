// Stand-in for Ufida.T.EAP.CommonInterface.SystemManagement.IAccount: the account sets of the system.
using Ufida.T.EAP.Data;

namespace Ufida.T.EAP.CommonInterface.SystemManagement
{
    public interface IAccount
    {
        void UpdateUserName(string userId, string userName);

        UFTable GetCurrentAccount(string accountId, string version);
    }
}
