// Stand-in for Ufida.T.UIP.Base.IGetMaxLevelOfBaseInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Base
{
    public interface IGetMaxLevelOfBaseInfo
    {
        int GetMaxLevel(string p0);
    }
}
