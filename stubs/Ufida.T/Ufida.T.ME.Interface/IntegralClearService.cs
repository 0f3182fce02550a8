// Stand-in for the retail members' integral clearing (IIntegralClear): a member's integral points are ME_MemberIntegral's
// rows (gained or used, by date); clearing records, on the clearing's date, the loss of the points gained up to its
// cutoff date that the member still holds. "All" is every member in the archive (the member list's search isn't here).
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.QueryExt.DTO;

namespace Ufida.T.ME.Interface
{
    public class IntegralClearService : IIntegralClear
    {
        /// <summary>A clearing dated today, up to today.</summary>
        public IntegralClearDTO GetInstance(object p0)
        {
            return new IntegralClearDTO { OprateDate = DateTime.Today, ClearDate = DateTime.Today };
        }

        /// <summary>Clears the members of the ids; a member that isn't in the archive is refused, and none is cleared.</summary>
        public void IntegralClear(string[] ids, IntegralClearDTO dto)
        {
            long[] members = (ids ?? new string[0]).Select(long.Parse).Distinct().ToArray();
            int found = DBSessionFactory.getDBSession().findTable("select id from AA_DR_Member where id = any(@ids)", new Dictionary<string, object> { { "@ids", members } }).Count;
            if (members.Length == 0 || found != members.Length)
            {
                throw new ArgumentException("A member to clear isn't in the member archive.");
            }
            Clear("m.id = any(@ids)", members, dto);
        }

        public void IntegralClearAllQuery(IntegralClearDTO dto, SearchStyle romSearchStyle)
        {
            Clear("coalesce(m.disabled, 0) = 0", new long[0], dto);
        }

        /// <summary>What a member still holds of the points gained up to the cutoff: those points less all that were used or
        /// cleared (the oldest points go first).</summary>
        private const string Held = "case when i.integral < 0 or i.integraldate <= @upto then i.integral else 0 end";

        /// <summary>For each member of the condition that still holds points gained up to the cutoff, a row that takes them away.</summary>
        private static void Clear(string members, long[] ids, IntegralClearDTO dto)
        {
            DBSessionFactory.getDBSession().findTable(
                "insert into ME_MemberIntegral(idmember, integral, integraldate, memo) "
                + "select m.id, -sum(" + Held + "), @on, 'IntegralClear' from AA_DR_Member m join ME_MemberIntegral i on i.idmember = m.id "
                + "where " + members + " group by m.id having sum(" + Held + ") > 0 returning id",
                new Dictionary<string, object> { { "@ids", ids }, { "@on", dto.OprateDate }, { "@upto", dto.ClearDate } });
        }
    }
}
