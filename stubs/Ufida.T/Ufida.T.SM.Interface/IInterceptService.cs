// Stand-in for Ufida.T.SM.Interface.IInterceptService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Interface
{
    public interface IInterceptService
    {
        bool InterceptCheck(string formula, int p1);
    }
}
