// Stand-in for Ufida.T.UIP.MutextManager, which no part holds: a page's hold on a function (by its lock key), through
// the mutex service; another session that asks for a held function is refused.
using Ufida.T.EAP.Mutex.Interface;

namespace Ufida.T.UIP
{
    public class MutextManager
    {
        public static void RegisterMutex(string rawUrl, string _mutextLockKey)
        {
            Ufida.T.EAP.Aop.ServiceFactory.getService<IMutex>().RegisterFunction(rawUrl, _mutextLockKey);
        }

        public static void CancelMutex(string rawUrl, string _mutextLockKey)
        {
            Ufida.T.EAP.Aop.ServiceFactory.getService<IMutex>().LogoutFunction(rawUrl, _mutextLockKey);
        }
    }
}
