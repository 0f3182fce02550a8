// Stand-in for Ufida.T.SCM.Base.CacheHelper.CacheHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base.CacheHelper
{
    public class CacheHelper
    {
        public static void RemoveCache(string p0, string p1, string externalCode)
        {
            throw new NotImplementedException();
        }
    }
}
