// Stand-in for the retail members' integral service (IMemberIntegral): whether the members to clear are in a state that
// lets their points be cleared, as the member archive (AA_DR_Member) holds them: there, and not disabled.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.QueryExt.DTO;

namespace Ufida.T.ME.Interface
{
    public class MemberIntegralService : IMemberIntegral
    {
        /// <summary>Whether any member is in use.</summary>
        public bool MemberStateAllDataCheck(SearchStyle romSearchStyle)
        {
            return DBSessionFactory.getDBSession().findTable("select id from AA_DR_Member where coalesce(disabled, 0) = 0 limit 1").Count > 0;
        }

        /// <summary>Whether every member of the ids is in the archive and in use.</summary>
        public bool MemberStateSelectDataCheck(string[] ids, SearchStyle romSearchStyle)
        {
            long[] members = (ids ?? new string[0]).Select(long.Parse).Distinct().ToArray();
            return members.Length > 0 && DBSessionFactory.getDBSession().findTable("select id from AA_DR_Member where id = any(@ids) and coalesce(disabled, 0) = 0",
                new Dictionary<string, object> { { "@ids", members } }).Count == members.Length;
        }
    }
}
