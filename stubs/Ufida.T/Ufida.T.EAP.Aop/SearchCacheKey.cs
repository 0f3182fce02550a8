// Stand-in for Ufida.T.EAP.Aop.SearchCacheKey, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class SearchCacheKey
    {
        public static string SearchSqlKey { get; set; }
    }
}
