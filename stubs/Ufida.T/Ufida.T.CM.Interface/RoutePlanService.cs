// Stand-in for the visit management's route plan service (IRoutePlan): the route plans are AA_RoutePlan's rows (named
// RoutePlanDTO in a condition, which is the caller's own, run as given), each with its clerk, a person (AA_Person).
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Dal;

namespace Ufida.T.CM.Interface
{
    public class RoutePlanService : IRoutePlan
    {
        public Ufida.T.AA.DTO.RoutePlanDTO FindByIdNoAuth(object idDistributionLine)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.AA.DTO.RoutePlanDTO FindByCustomerId(object p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>Gives the route plans of the condition the clerk: Success the plans changed; where the clerk isn't a
        /// person of the archive, none is changed and each plan of the condition fails.</summary>
        public Dictionary<string, object> BatchUpdateClerk(string whereSql, string refId)
        {
            var session = DBSessionFactory.getDBSession();
            long clerk;
            if (!long.TryParse(refId, out clerk) || session.findTable("select id from AA_Person where id = @id", new Dictionary<string, object> { { "@id", clerk } }).Count == 0)
            {
                int plans = session.findTable("select RoutePlanDTO.id from AA_RoutePlan RoutePlanDTO where " + whereSql).Count;
                return new Dictionary<string, object> { { "Success", 0 }, { "Fail", plans } };
            }
            int updated = session.findTable("update AA_RoutePlan RoutePlanDTO set idclerk = @clerk where " + whereSql + " returning RoutePlanDTO.id",
                new Dictionary<string, object> { { "@clerk", clerk } }).Count;
            return new Dictionary<string, object> { { "Success", updated }, { "Fail", 0 } };
        }
    }
}
