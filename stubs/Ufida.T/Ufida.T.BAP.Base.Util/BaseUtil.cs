// Stand-in for Ufida.T.BAP.Base.Util.BaseUtil: the where condition that a reference page is opened with. No page here keeps
// a condition under a key for another to read, so the WhereOql given is the condition itself.
using System;

namespace Ufida.T.BAP.Base.Util
{
    public class BaseUtil
    {
        /// <summary>The condition given; empty where none is given.</summary>
        public static string GetWhereSqlByKey(string whereOql)
        {
            return whereOql ?? string.Empty;
        }
    }
}
