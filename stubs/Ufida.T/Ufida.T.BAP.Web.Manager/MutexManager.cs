// Stand-in for Ufida.T.BAP.Web.Manager.MutexManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Manager
{
    public class MutexManager
    {
        public MutexManager()
        {
        }

        public MutexManager(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public bool ExistMutex(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
