// Stand-in for Ufida.T.SM.Interface.IPBCCommon, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Interface
{
    public interface IPBCCommon
    {
        void CheckExpression(string vouchername, string formula, out string errorInfo);
    }
}
