// Stand-in for Ufida.T.EAP.Aop.CardHelper, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public class CardHelper
    {
    }
}
