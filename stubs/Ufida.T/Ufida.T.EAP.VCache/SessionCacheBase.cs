// Stand-in for Ufida.T.EAP.VCache.SessionCacheBase, a cache of values by name (the signed-in browser session's, through
// SessionCacheHelper.UserCache), which no part holds: written from its callers. A name that holds nothing reads as null.
using System.Collections.Generic;

namespace Ufida.T.EAP.VCache
{
    public class SessionCacheBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string name]
        {
            get
            {
                lock (values)
                {
                    object value;
                    return values.TryGetValue(name, out value) ? value : null;
                }
            }
            set
            {
                lock (values)
                {
                    values[name] = value;
                }
            }
        }
    }
}
