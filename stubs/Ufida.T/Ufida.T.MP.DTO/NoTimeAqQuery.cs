// Stand-in for Ufida.T.MP.DTO.NoTimeAqQuery, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class NoTimeAqQuery : IAqQuery
    {
        public NoTimeAqQuery()
        {
        }

        public NoTimeAqQuery(ITimeAqOption option)
        {
            throw new NotImplementedException();
        }

        public void Query(ITimeAqOption option)
        {
            throw new NotImplementedException();
        }
    }
}
