// Stand-in for Ufida.T.AA.FI.Interface.IAccountService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.FI.Interface
{
    public interface IAccountService
    {
        int GetAccountMaxDepth();
    }
}
