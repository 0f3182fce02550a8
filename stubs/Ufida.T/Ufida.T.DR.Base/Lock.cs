// Stand-in for Ufida.T.DR.Base.Lock, which no part holds: written from its callers.
using System;

namespace Ufida.T.DR.Base
{
    public class Lock
    {
        public Lock()
        {
        }

        public Lock(int p0)
        {
            throw new NotImplementedException();
        }

        public void AddLock(string p0)
        {
            throw new NotImplementedException();
        }

        public void RemoveLock(string p0)
        {
            throw new NotImplementedException();
        }

        public void RemoveTimeOutLock(string p0)
        {
            throw new NotImplementedException();
        }

        public bool HasLock(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
