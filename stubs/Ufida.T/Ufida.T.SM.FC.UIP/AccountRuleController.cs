// Stand-in for Ufida.T.SM.FC.UIP.AccountRuleController, which no part holds: written from its callers.

namespace Ufida.T.SM.FC.UIP
{
    public class AccountRuleController : Ufida.T.BAP.Web.Base.IController
    {
    }
}
