// Stand-in for Ufida.T.SM.UIP.Base.BasePage, which no part holds: written from its callers.

namespace Ufida.T.SM.UIP.Base
{
    public class BasePage : Ufida.T.EAP.UIP.Base.BasePage
    {
    }
}
