// Stand-in for Ufida.T.SM.Interface.IRoutePlan, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.Interface
{
    public interface IRoutePlan
    {
        Dictionary<string, object> BatchUpdateClerk(string whereSql, string refId);
    }
}
