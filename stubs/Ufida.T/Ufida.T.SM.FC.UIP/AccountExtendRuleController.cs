// Stand-in for Ufida.T.SM.FC.UIP.AccountExtendRuleController, which no part holds: written from its callers.

namespace Ufida.T.SM.FC.UIP
{
    public class AccountExtendRuleController : Ufida.T.BAP.Web.Base.IController
    {
    }
}
