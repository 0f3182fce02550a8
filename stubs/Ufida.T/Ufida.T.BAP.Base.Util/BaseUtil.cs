// Stand-in for Ufida.T.BAP.Base.Util.BaseUtil, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base.Util
{
    public class BaseUtil
    {
        public static string GetWhereSqlByKey(string whereOql)
        {
            throw new NotImplementedException();
        }
    }
}
