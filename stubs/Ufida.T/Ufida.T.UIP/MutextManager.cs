// Stand-in for Ufida.T.UIP.MutextManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP
{
    public class MutextManager
    {
        public static void RegisterMutex(string rawUrl, string _mutextLockKey)
        {
            throw new NotImplementedException();
        }

        public static void CancelMutex(string rawUrl, string _mutextLockKey)
        {
            throw new NotImplementedException();
        }
    }
}
