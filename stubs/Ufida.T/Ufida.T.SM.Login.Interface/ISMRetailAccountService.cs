// Stand-in for Ufida.T.SM.Login.Interface.ISMRetailAccountService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Login.Interface
{
    public interface ISMRetailAccountService
    {
        void UpdateCCAccount(string recordOrgId);
    }
}
