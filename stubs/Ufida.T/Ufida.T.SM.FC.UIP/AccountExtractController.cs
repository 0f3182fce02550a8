// Stand-in for Ufida.T.SM.FC.UIP.AccountExtractController, which no part holds: written from its callers.

namespace Ufida.T.SM.FC.UIP
{
    public class AccountExtractController : Ufida.T.BAP.Web.Base.IController
    {
    }
}
