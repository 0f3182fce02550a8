// Stand-in for Ufida.T.SM.FC.UIP.DocSummaryRuleController, which no part holds: written from its callers.

namespace Ufida.T.SM.FC.UIP
{
    public class DocSummaryRuleController : Ufida.T.BAP.Web.Base.IController
    {
    }
}
