// Stand-in for Ufida.T.MP.DTO.IAqQuery, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public interface IAqQuery
    {
        void Query(ITimeAqOption option);
    }
}
