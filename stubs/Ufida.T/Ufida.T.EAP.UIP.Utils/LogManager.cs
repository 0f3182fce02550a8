// Stand-in for Ufida.T.EAP.UIP.Utils.LogManager, which no part holds: written from its callers.

namespace Ufida.T.EAP.UIP.Utils
{
    public class LogManager
    {
    }
}
