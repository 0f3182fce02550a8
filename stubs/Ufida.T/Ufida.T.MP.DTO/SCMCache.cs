// Stand-in for Ufida.T.MP.DTO.SCMCache, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SCMCache
    {
        public static void SetCache(object p0, System.Collections.IList unAuditBomlist)
        {
            throw new NotImplementedException();
        }
    }
}
