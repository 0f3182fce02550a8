// Stand-in for Ufida.T.SM.AccountOption.Interface.IESAuthService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.AccountOption.Interface
{
    public interface IESAuthService
    {
        void ClearAliAuthStore(object orgId, string dataSource);
    }
}
