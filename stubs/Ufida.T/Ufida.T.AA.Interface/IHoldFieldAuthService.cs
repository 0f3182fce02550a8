// Stand-in for Ufida.T.AA.Interface.IHoldFieldAuthService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IHoldFieldAuthService
    {
        bool IsHasFieldAuth(object p0, string p1, string p2);
    }
}
