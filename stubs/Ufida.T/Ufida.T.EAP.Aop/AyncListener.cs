// Stand-in for Ufida.T.EAP.Aop.AyncListener, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public interface AyncListener
    {
    }
}
