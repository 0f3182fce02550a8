// Stand-in for Ufida.T.EAP.Interface.IGranuleLockService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IGranuleLockService
    {
        bool IsLocked(string lockCode, ref string lockType);

        bool IsLocked(string key, out string uuid, bool unused = false);

        void AddLock(string lockCode, string lockType);

        void ReleaseLock(string lockCode);
    }
}
