// Stand-in for Ufida.T.CM.Interface.IRoutePlan, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.CM.Interface
{
    public interface IRoutePlan
    {
        Ufida.T.AA.DTO.RoutePlanDTO FindByIdNoAuth(object idDistributionLine);

        Ufida.T.AA.DTO.RoutePlanDTO FindByCustomerId(object p0);

        Dictionary<string, object> BatchUpdateClerk(string whereSql, string refId);
    }
}
