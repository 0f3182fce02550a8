// Stand-in for Ufida.T.EAP.Aop.RefSetHelper, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public class RefSetHelper
    {
    }
}
