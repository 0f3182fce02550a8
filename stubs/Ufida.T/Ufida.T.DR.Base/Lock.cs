// Stand-in for Ufida.T.DR.Base.Lock, which no part holds: written from its callers. A pessimistic lock by name, kept in
// memory for the process, held by one at a time; a lock older than the timeout (ms) given is stale. It is also the
// granule lock service (IGranuleLockService), whose locks by code the pages take around their work on shared files.
using System;
using System.Collections.Generic;

namespace Ufida.T.DR.Base
{
    public class Lock : Ufida.T.EAP.Interface.IGranuleLockService
    {
        private static readonly Dictionary<string, DateTime> held = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        private readonly TimeSpan timeout = TimeSpan.MaxValue;

        public Lock()
        {
        }

        /// <summary>A lock whose holdings older than the milliseconds given are stale.</summary>
        public Lock(int p0)
        {
            timeout = TimeSpan.FromMilliseconds(p0);
        }

        /// <summary>Takes the lock of the name; refused while another holds it.</summary>
        public void AddLock(string p0)
        {
            lock (held)
            {
                if (held.ContainsKey(p0))
                {
                    throw new InvalidOperationException("The lock " + p0 + " is held.");
                }
                held[p0] = DateTime.Now;
            }
        }

        public void RemoveLock(string p0)
        {
            lock (held)
            {
                held.Remove(p0);
            }
        }

        /// <summary>Drops the lock of the name where it is older than this lock's timeout.</summary>
        public void RemoveTimeOutLock(string p0)
        {
            lock (held)
            {
                DateTime taken;
                if (held.TryGetValue(p0, out taken) && DateTime.Now - taken > timeout)
                {
                    held.Remove(p0);
                }
            }
        }

        public bool HasLock(string p0)
        {
            lock (held)
            {
                return held.ContainsKey(p0);
            }
        }

        /// <summary>Whether the lock of the code is held (no holder is told: lockType stays as it is).</summary>
        public bool IsLocked(string lockCode, ref string lockType)
        {
            return HasLock(lockCode);
        }

        public bool IsLocked(string key, out string uuid, bool unused = false)
        {
            uuid = null;
            return HasLock(key);
        }

        public void AddLock(string lockCode, string lockType)
        {
            AddLock(lockCode);
        }

        public void ReleaseLock(string lockCode)
        {
            RemoveLock(lockCode);
        }
    }
}
