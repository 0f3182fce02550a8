// Stand-in for Ufida.T.SM.UIP.TConfigrationControler, which no part holds: written from its callers.

namespace Ufida.T.SM.UIP
{
    public class TConfigrationControler
    {
    }
}
