// Stand-in for Ufida.T.BAP.Web.Manager.MutexManager, which no part holds: written from its callers; it asks the mutex
// service (MutexService) who holds a function.
using System;

namespace Ufida.T.BAP.Web.Manager
{
    public class MutexManager
    {
        public MutexManager()
        {
        }

        /// <summary>The manager of a function's mutexes (its menu code and title).</summary>
        public MutexManager(string p0, string p1)
        {
        }

        /// <summary>Whether another session holds the function (by its tag), as the mutex service keeps them.</summary>
        public bool ExistMutex(string p0)
        {
            return Ufida.T.EAP.Mutex.Interface.MutexService.IsHeldByAnother(p0);
        }
    }
}
