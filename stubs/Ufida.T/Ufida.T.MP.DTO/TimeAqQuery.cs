// Stand-in for Ufida.T.MP.DTO.TimeAqQuery, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class TimeAqQuery : IAqQuery
    {
        public TimeAqQuery()
        {
        }

        /// <summary>The query of the option's availability: Query takes the option.</summary>
        public TimeAqQuery(ITimeAqOption option)
        {
        }

        public void Query(ITimeAqOption option)
        {
            throw new NotImplementedException();
        }
    }
}
