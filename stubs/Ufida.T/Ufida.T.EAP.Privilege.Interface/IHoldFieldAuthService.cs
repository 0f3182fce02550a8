// Stand-in for Ufida.T.EAP.Privilege.Interface.IHoldFieldAuthService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IHoldFieldAuthService
    {
        bool IsHasFieldAuth(object p0, string p1, string p2);

        int GetFieldAuthType(string userId, string businessCode, string fieldName);
    }
}
