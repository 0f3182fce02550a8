// Stand-in for Ufida.T.SM.Login.Interface.IMBManagerService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Login.Interface
{
    public interface IMBManagerService
    {
        void CheckYKJAndUpdateAppVersion(string dataSource, string recordOrgId, string empty, string empty2);
    }
}
