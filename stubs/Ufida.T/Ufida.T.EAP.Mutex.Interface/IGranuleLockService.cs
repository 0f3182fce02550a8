// Stand-in for Ufida.T.EAP.Mutex.Interface.IGranuleLockService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Mutex.Interface
{
    public interface IGranuleLockService
    {
        bool IsLocked(string key, out string uuid);

        void AddLock(string key, string uuid);

        void ReleaseLock(string key);
    }
}
