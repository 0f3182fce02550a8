// Stand-in for Ufida.T.MP.DTO.NoTimeAqQuery, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class NoTimeAqQuery : IAqQuery
    {
        public NoTimeAqQuery()
        {
        }

        /// <summary>The query of the option's availability: Query takes the option.</summary>
        public NoTimeAqQuery(ITimeAqOption option)
        {
        }

        public void Query(ITimeAqOption option)
        {
            throw new NotImplementedException();
        }
    }
}
