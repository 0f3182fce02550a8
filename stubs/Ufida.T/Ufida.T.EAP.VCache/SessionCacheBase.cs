// Stand-in for Ufida.T.EAP.VCache.SessionCacheBase, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.VCache
{
    public class SessionCacheBase
    {
        public string this[string name]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
    }
}
