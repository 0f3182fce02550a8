// Stand-in for Ufida.T.EAP.Aop.WageItemNumber, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public class WageItemNumber
    {
    }
}
