// Stand-in for Ufida.T.MP.DTO.TimeAqQuery, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class TimeAqQuery : IAqQuery
    {
        public TimeAqQuery()
        {
        }

        public TimeAqQuery(ITimeAqOption option)
        {
            throw new NotImplementedException();
        }

        public void Query(ITimeAqOption option)
        {
            throw new NotImplementedException();
        }
    }
}
